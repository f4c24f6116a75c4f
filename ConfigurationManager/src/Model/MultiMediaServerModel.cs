/*
 * Holds the shared recording settings of several cameras as places in choice lists rather than
 * values. Each Index property reads or writes one dictionary entry keyed by the property's own
 * name and raises PropertyChanged for it. A setting never set reads as -1, the same as for cameras
 * that differ. The constructor builds the frame-rate, retention and pre-event lists, and the
 * pre-event list grows with maxPreRec. updatingDatagridItems is a plain flag that this class never
 * reads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// The recording settings of several cameras edited at once: the place in its choice list
    /// of each setting (-1 when the cameras differ), and the choice lists themselves.
    /// </summary>
    public class MultiMediaServerModel : ObservableObject
    {
        /// <summary>
        /// The keys are property names, so GetIndex and SetIndex must get the same string that is
        /// raised to the bindings.
        /// </summary>
        private readonly Dictionary<string, int> m_dicIndex = new Dictionary<string, int>();

        /// <summary>
        /// Set while the page copies the selected cameras' settings in, so that the index
        /// changes are not written back to them.
        /// </summary>
        public bool updatingDatagridItems;

        /// <summary>
        /// With 0 as the maximum, the pre-event list stops at "15sec".
        /// </summary>
        public MultiMediaServerModel()
            : this(0)
        {
        }

        /// <summary>
        /// The pre-event choices go up to what the server can keep before an event (maxPreRec
        /// seconds).
        /// </summary>
        public MultiMediaServerModel(uint maxPreRec)
        {
            // This gives 8 entries: 1fps, 3fps, then 5fps to 30fps in steps of 5, so index 2 is
            // "5fps".
            RecordingFps = new ObservableCollection<string> { "1fps", "3fps" };
            for (int i = 5; i <= 30; i += 5)
                RecordingFps.Add(i + "fps");
            // "∞" sits at index 0 and "1" to "365" follow, so index n means n days; there are 366
            // entries.
            LstRetensions = new ObservableCollection<string> { "\u221E" };
            for (int i = 1; i <= 365; i++)
                LstRetensions.Add(i.ToString());
            PreEventRecDuration = new ObservableCollection<string> { "Off", "5sec", "10sec", "15sec" };
            // The thresholds add up: a maxPreRec of 45 gives 7 entries (up to "30sec"), 60 gives
            // 10 (up to "1min"), and 120 or more gives 11 (up to "2min").
            if (maxPreRec >= 30)
                foreach (string s in new[] { "20sec", "25sec", "30sec" }) PreEventRecDuration.Add(s);
            if (maxPreRec >= 60)
                foreach (string s in new[] { "40sec", "50sec", "1min" }) PreEventRecDuration.Add(s);
            if (maxPreRec >= 120)
                PreEventRecDuration.Add("2min");
        }

        /// <summary>
        /// These plain properties raise no notification, so they must be set before the page binds
        /// them.
        /// </summary>
        public string Name { get; set; }
        public bool IsRS00 { get; set; }
        public bool HasAudioCap { get; set; }
        public bool HasVACap { get; set; }
        public string ExpectedRetension { get; set; }

        public ObservableCollection<string> OnOff { get; set; } = new ObservableCollection<string> { "On", "Off" };
        public ObservableCollection<string> FrameTypes { get; set; } = new ObservableCollection<string> { "All", "I-Frame" };
        public ObservableCollection<string> RecordingFps { get; set; }
        public ObservableCollection<string> LstRetensions { get; set; }
        public ObservableCollection<string> PreEventRecDuration { get; set; }
        /// <summary>
        /// This list is fixed at 10 entries and does not depend on maxPreRec.
        /// </summary>
        public ObservableCollection<string> PostEventRecDuration { get; set; } = new ObservableCollection<string>
        {
            "Off", "5sec", "10sec", "20sec", "30sec", "1min", "3min", "5min", "10min", "20min"
        };

        /// <summary>
        /// Each index points into its matching list; nothing here checks that it is in range.
        /// </summary>
        public int AudioRecIndex { get { return GetIndex("AudioRecIndex"); } set { SetIndex("AudioRecIndex", value); } }
        public int NormalMpegIndex { get { return GetIndex("NormalMpegIndex"); } set { SetIndex("NormalMpegIndex", value); } }
        public int EventMpegIndex { get { return GetIndex("EventMpegIndex"); } set { SetIndex("EventMpegIndex", value); } }
        public int NormalMjpegIndex { get { return GetIndex("NormalMjpegIndex"); } set { SetIndex("NormalMjpegIndex", value); } }
        public int EventMjpegIndex { get { return GetIndex("EventMjpegIndex"); } set { SetIndex("EventMjpegIndex", value); } }
        public int RetensionIndex { get { return GetIndex("RetensionIndex"); } set { SetIndex("RetensionIndex", value); } }
        public int VideoLossIndex { get { return GetIndex("VideoLossIndex"); } set { SetIndex("VideoLossIndex", value); } }
        public int MotionPreIndex { get { return GetIndex("MotionPreIndex"); } set { SetIndex("MotionPreIndex", value); } }
        public int SensorPreIndex { get { return GetIndex("SensorPreIndex"); } set { SetIndex("SensorPreIndex", value); } }
        public int AudioPreIndex { get { return GetIndex("AudioPreIndex"); } set { SetIndex("AudioPreIndex", value); } }
        public int VAPreIndex { get { return GetIndex("VAPreIndex"); } set { SetIndex("VAPreIndex", value); } }
        public int MotionPostIndex { get { return GetIndex("MotionPostIndex"); } set { SetIndex("MotionPostIndex", value); } }
        public int SensorPostIndex { get { return GetIndex("SensorPostIndex"); } set { SetIndex("SensorPostIndex", value); } }
        public int AudioPostIndex { get { return GetIndex("AudioPostIndex"); } set { SetIndex("AudioPostIndex", value); } }
        public int VAPostIndex { get { return GetIndex("VAPostIndex"); } set { SetIndex("VAPostIndex", value); } }
        public int EdgeStorageBackupIndex { get { return GetIndex("EdgeStorageBackupIndex"); } set { SetIndex("EdgeStorageBackupIndex", value); } }
        public int RecordingEncryptionIndex { get { return GetIndex("RecordingEncryptionIndex"); } set { SetIndex("RecordingEncryptionIndex", value); } }
        public int EventRecordingProfileIndex { get { return GetIndex("EventRecordingProfileIndex"); } set { SetIndex("EventRecordingProfileIndex", value); } }

        private int GetIndex(string strName)
        {
            int nIndex;
            // A key that was never set gives -1.
            return m_dicIndex.TryGetValue(strName, out nIndex) ? nIndex : -1;
        }

        private void SetIndex(string strName, int nIndex)
        {
            // Any int is stored, -1 included, and the change is raised even when the value is the
            // same.
            m_dicIndex[strName] = nIndex;
            RaisePropertyChanged(strName);
        }
    }
}
