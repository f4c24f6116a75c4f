/*
 * Models one node of the recording-server tree, whose kind is set by the constructor used: the
 * unit constructor gives a camera or server node, the DiskInfo one a disk node. A camera's
 * settings live in camInfo as numbers, and each string property converts them through Number and
 * Text against one choice list. The page binds list texts while camInfo keeps the numeric values.
 * Every such property reads or writes camInfo directly, so camInfo must be assigned before any of
 * them is used. Copy duplicates the unit or disk and camInfo but shares RecInfo, MsSSLCfg and the
 * choice lists with the original.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A node of the recording-server pages: a server, one of its disks or one of its cameras.
    /// A camera's recording settings are read from and written to its MsCamera (camInfo) as the
    /// texts of the choice lists the page gives it.
    /// </summary>
    public class MediaServerModel : UnitModel
    {
        /// <summary>
        /// Neither constructor yields ROOT; a node of that kind only arises when a caller assigns
        /// modelType.
        /// </summary>
        public enum MEDIASERVERMODELTYPE
        {
            ROOT,
            MEDIASERVER,
            DISK,
            CAMERA,
        }

        /// <summary>
        /// The node kinds by the names the pages use.
        /// </summary>
        public static class ModelType
        {
            public const MEDIASERVERMODELTYPE ROOT = MEDIASERVERMODELTYPE.ROOT;
            public const MEDIASERVERMODELTYPE MEDIASERVER = MEDIASERVERMODELTYPE.MEDIASERVER;
            public const MEDIASERVERMODELTYPE DISK = MEDIASERVERMODELTYPE.DISK;
            public const MEDIASERVERMODELTYPE CAMERA = MEDIASERVERMODELTYPE.CAMERA;
        }

        /// <summary>
        /// A public field without change notification; Copy writes it after construction, so a copy
        /// keeps the original's kind, ROOT included.
        /// </summary>
        public MEDIASERVERMODELTYPE modelType;
        /// <summary>
        /// No constructor sets this; every camera setting property dereferences it.
        /// </summary>
        public MsCamera camInfo;
        public DiskInfo diskInfo;

        public MediaServerModel(BaseUnit unit, bool isCamera = true)
            : base(unit)
        {
            // isCamera defaults to true, so new MediaServerModel(unit) makes a camera node.
            modelType = isCamera ? MEDIASERVERMODELTYPE.CAMERA : MEDIASERVERMODELTYPE.MEDIASERVER;
        }

        /// <summary>
        /// No unit is passed to UnitModel here; the node is known by diskInfo alone.
        /// </summary>
        public MediaServerModel(DiskInfo diskInfo)
        {
            this.diskInfo = diskInfo;
            modelType = MEDIASERVERMODELTYPE.DISK;
        }

        public RecordInfo RecInfo { get; set; }
        public MsSSLCfg MsSSLCfg { get; set; }
        /// <summary>
        /// Copy does not assign this list, so a copy starts with a fresh empty one.
        /// </summary>
        public ObservableCollection<string> DiskNameList { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Under Number, "On" maps to 1 and "Off" to 0; in FrameTypes, "All" maps to 0 and
        /// "I-Frame" to 1.
        /// </summary>
        public ObservableCollection<string> OnOff { get; set; } = new ObservableCollection<string> { "On", "Off" };
        public ObservableCollection<string> FrameTypes { get; set; } = new ObservableCollection<string> { "All", "I-Frame" };
        /// <summary>
        /// These lists start empty until the page fills them; with an empty list, Text returns the
        /// bare number (15 gives "15") and Number parses it back.
        /// </summary>
        public ObservableCollection<string> RecordingFps { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> LstRetensions { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> PreEventRecDuration { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> PostEventRecDuration { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// A disk shows its name; a server or camera its unit's.
        /// </summary>
        public new string Name
        {
            get { return diskInfo != null ? diskInfo.DiskName : base.Name; }
            // The setter always writes the unit's name, so on a disk node the getter keeps showing
            // DiskName.
            set { base.Name = value; }
        }

        public bool HasAudioCap
        {
            // Only a HasAudio of exactly 1 counts; a null camInfo reads as false.
            get { return camInfo != null && camInfo.HasAudio == 1; }
        }

        public bool HasVACap
        {
            get { return camInfo != null && camInfo.HasVA == 1; }
        }

        /// <summary>
        /// The retention as the list shows it.
        /// </summary>
        public string ExpectedRetension
        {
            // This property raises no notification of its own: the Retension setter raises
            // "Retension" only.
            get { return Retension; }
        }

        /// <summary>
        /// Setting "On" stores 1 and setting "Off" stores 0; reading 1 finds "On", because
        /// Number("On") is 1.
        /// </summary>
        public string AudioRecording { get { return Text(camInfo.AudioRecording, OnOff); } set { camInfo.AudioRecording = Number(value, OnOff); Raise("AudioRecording"); } }
        public string NormalMPEG { get { return Text(camInfo.NormalMpegFrame, FrameTypes); } set { camInfo.NormalMpegFrame = Number(value, FrameTypes); Raise("NormalMPEG"); } }
        public string EventMPEG { get { return Text(camInfo.EventMpegFrame, FrameTypes); } set { camInfo.EventMpegFrame = Number(value, FrameTypes); Raise("EventMPEG"); } }
        public string NormalMJPEG { get { return Text(camInfo.NormalMjpegFps, RecordingFps); } set { camInfo.NormalMjpegFps = Number(value, RecordingFps); Raise("NormalMJPEG"); } }
        public string EventMJPEG { get { return Text(camInfo.EventMjpegFps, RecordingFps); } set { camInfo.EventMjpegFps = Number(value, RecordingFps); Raise("EventMJPEG"); } }
        /// <summary>
        /// "∞" has no digits and LstRetensions holds no "Off", so it maps to its index 0. 30 days
        /// reads as "30".
        /// </summary>
        public string Retension { get { return Text(camInfo.RetentionDays, LstRetensions); } set { camInfo.RetentionDays = Number(value, LstRetensions); Raise("Retension"); } }
        /// <summary>
        /// "1min" stores 60, and reading 60 gives "1min" again; "Off" stores 0.
        /// </summary>
        public string MotionPre { get { return Text(camInfo.MotionPreRec, PreEventRecDuration); } set { camInfo.MotionPreRec = Number(value, PreEventRecDuration); Raise("MotionPre"); } }
        public string SensorPre { get { return Text(camInfo.SensorPreRec, PreEventRecDuration); } set { camInfo.SensorPreRec = Number(value, PreEventRecDuration); Raise("SensorPre"); } }
        public string VAPre { get { return Text(camInfo.VAPreRec, PreEventRecDuration); } set { camInfo.VAPreRec = Number(value, PreEventRecDuration); Raise("VAPre"); } }
        public string AudioPre { get { return Text(camInfo.AudioPreRec, PreEventRecDuration); } set { camInfo.AudioPreRec = Number(value, PreEventRecDuration); Raise("AudioPre"); } }
        public string VideoLossPre { get { return Text(camInfo.VideoLossPreRec, PreEventRecDuration); } set { camInfo.VideoLossPreRec = Number(value, PreEventRecDuration); Raise("VideoLossPre"); } }
        public string MotionPost { get { return Text(camInfo.MotionPostRec, PostEventRecDuration); } set { camInfo.MotionPostRec = Number(value, PostEventRecDuration); Raise("MotionPost"); } }
        public string SensorPost { get { return Text(camInfo.SensorPostRec, PostEventRecDuration); } set { camInfo.SensorPostRec = Number(value, PostEventRecDuration); Raise("SensorPost"); } }
        public string VAPost { get { return Text(camInfo.VAPostRec, PostEventRecDuration); } set { camInfo.VAPostRec = Number(value, PostEventRecDuration); Raise("VAPost"); } }
        public string AudioPost { get { return Text(camInfo.AudioPostRec, PostEventRecDuration); } set { camInfo.AudioPostRec = Number(value, PostEventRecDuration); Raise("AudioPost"); } }
        public string EdgeStorageBackup { get { return Text(camInfo.EdgeStorageBackup, OnOff); } set { camInfo.EdgeStorageBackup = Number(value, OnOff); Raise("EdgeStorageBackup"); } }
        public string RecordingEncryptionOn { get { return Text(camInfo.RecordingEncryption, OnOff); } set { camInfo.RecordingEncryption = Number(value, OnOff); Raise("RecordingEncryptionOn"); } }
        public string EventRecordingProfile { get { return Text(camInfo.EventRecordingProfile, OnOff); } set { camInfo.EventRecordingProfile = Number(value, OnOff); Raise("EventRecordingProfile"); } }

        public void RefreshName()
        {
            RaisePropertyChanged("Name");
        }

        /// <summary>
        /// A copy of the node with copies of its unit, disk and camera settings.
        /// </summary>
        public new MediaServerModel Copy()
        {
            // The constructor is chosen by diskInfo, and isCamera comes from modelType.
            MediaServerModel copy = diskInfo != null ? new MediaServerModel(diskInfo.Copy()) : new MediaServerModel(BaseUnit.Copy(), modelType == MEDIASERVERMODELTYPE.CAMERA);
            copy.modelType = modelType;
            copy.camInfo = camInfo.Copy();
            // These are assigned, not copied: the copy and the original share RecInfo, MsSSLCfg
            // and the choice lists, so a change to one list shows in both.
            copy.RecInfo = RecInfo;
            copy.MsSSLCfg = MsSSLCfg;
            copy.OnOff = OnOff;
            copy.FrameTypes = FrameTypes;
            copy.RecordingFps = RecordingFps;
            copy.LstRetensions = LstRetensions;
            copy.PreEventRecDuration = PreEventRecDuration;
            copy.PostEventRecDuration = PostEventRecDuration;
            return copy;
        }

        private void Raise(string strPropertyName)
        {
            RaisePropertyChanged(strPropertyName);
        }

        /// <summary>
        /// The number a list text stands for: "On" 1, "Off" and "∞" 0, "15fps" 15, "20sec" 20,
        /// "1min" 60, "30" 30; in the frame type list, the place of the text.
        /// </summary>
        public static uint Number(string strText, ObservableCollection<string> lstChoice)
        {
            // A null text maps to 0, the same as "Off".
            if (strText == null)
                return 0;
            // "On" is tested first because it has no digits and would otherwise fall to the list
            // path.
            if (strText == "On")
                return 1;
            // Only leading digits count: "15fps" gives "15", "20sec" gives "20" and "I-Frame"
            // gives "".
            string strDigits = new string(strText.TakeWhile(char.IsDigit).ToArray());
            uint nValue;
            if (!uint.TryParse(strDigits, out nValue))
                return lstChoice.Contains(strText) && !lstChoice.Contains("Off") ? (uint)lstChoice.IndexOf(strText) : 0;
            // "2min" gives 2 * 60 = 120; other suffixes leave the number as it is.
            return strText.EndsWith("min") ? nValue * 60 : nValue;
        }

        /// <summary>
        /// The list text that stands for the number; the number itself when none does.
        /// </summary>
        public static string Text(uint nValue, ObservableCollection<string> lstChoice)
        {
            // The first text whose Number equals nValue wins: 180 in the post-event list gives
            // "3min", 0 gives "Off" or "∞", and 7 matches none and comes back as "7".
            string strText = lstChoice.FirstOrDefault(s => Number(s, lstChoice) == nValue);
            return strText ?? nValue.ToString();
        }
    }
}
