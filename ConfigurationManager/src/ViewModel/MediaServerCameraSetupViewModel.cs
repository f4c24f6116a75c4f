/*
 * Drives a settings screen that shows the per-camera recording options of a recorder (media
 * server) in a grid, where one row or several rows can be edited at a time. StartService registers
 * messenger handlers and asks configMan for the unit list, and OnGetUnitList fills the tree.
 * Selecting a unit in the tree makes OnSelectedUnitChanged request that recorder's camera list,
 * and OnGetMediaServerCameraList turns the reply into grid rows plus a snapshot in
 * tempMediaServerCameras. Grid selection flows through DataGridSelectedItems into
 * SelectedMultiMediaServerCamera, and setAudioRec writes the chosen indexes back to every selected
 * row. ApplyExecute sends the rows' camera info, and OnResponse ends the loading state and may
 * resend the snapshot after a confirmation dialog.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using CommonLib;
using Unity;
using CommonLib.Channels;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Overrides StartService, StopService and CheckModification from ConfigViewModel. Recorder
    /// units in the tree carry a RecordInfo in their Tag, and its MaxPreRec decides how many
    /// pre-event durations are offered.
    /// </summary>
    public class MediaServerCameraSetupViewModel : ConfigViewModel
    {
        #region CTOR

        /// <summary>
        /// Resolves its three services from the application container, so IConfigurationMan,
        /// IMessengerService and IDialogService must already be registered when the first instance
        /// is built. No messenger handlers are registered here; that happens only in StartService.
        /// </summary>
        public MediaServerCameraSetupViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();            
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mediaServerCameraViewModel = new MediaServerCameraViewModel();
            // Limits the tree to a single selected unit, because every handler below reads one
            // SelectedItem.
            mediaServerCameraViewModel.IsMultiSelectTree = false;
            tempMediaServerCameras = new ObservableCollection<MediaServerModel>();
            mediaServerCameras = new ObservableCollection<MediaServerModel>();
            // Captures the dispatcher of the thread that runs this constructor. For Instance, that
            // is whichever thread first reads the property.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<MediaServerModel>();
            // Starts with a default model, so the single-row path of
            // InitSelectedMultiMediaServerCamera has an object to write into before any
            // multi-selection replaces it.
            selectedMultiMediaServerCamera = new MultiMediaServerModel();
            isLoading = false;
        }

        #endregion //CTOR

        #region Members

        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        Dispatcher mainThreadDispatcher;
        private static MediaServerCameraSetupViewModel instance;
        private ObservableCollection<MediaServerModel> mediaServerCameras;
        /// <summary>
        /// Pre-event duration choices for the current recorder, rebuilt from its MaxPreRec by
        /// OnGetMediaServerCameraList and OnEventMediaServerRecordInfo. Rows and the editing model
        /// keep the collection instance that existed when they were built, so a later reassignment
        /// of this field does not reach them.
        /// </summary>
        private ObservableCollection<string> preEventRecDuration;
        private MediaServerCameraViewModel mediaServerCameraViewModel;
        /// <summary>
        /// Snapshot of the current unit's rows, with camInfo passed through Copy.
        /// OnSelectedUnitChanged clears it and OnGetMediaServerCameraList fills it only while it is
        /// empty, so it is taken once per unit selection. OnResponse sends these entries when the
        /// performance dialog is answered negatively.
        /// </summary>
        private ObservableCollection<MediaServerModel> tempMediaServerCameras;
        /// <summary>
        /// Mirror of the grid selection, kept as one instance for the life of the object: the
        /// DataGridSelectedItems setter clears and refills it instead of replacing it.
        /// </summary>
        public ObservableCollection<MediaServerModel> dataGridSelectedItems;
        /// <summary>
        /// Editing model for the selected rows. Its ...Index properties are positions in the shared
        /// option lists, and setAudioRec reads them when updating rows.
        /// </summary>
        private MultiMediaServerModel selectedMultiMediaServerCamera;
        /// <summary>
        /// Set when a SET_RECORDING_ARB_CONFIG request is sent and cleared by the next RES_CODE
        /// response. Every change is passed to messenger.DoLoading.
        /// </summary>
        bool isLoading;
        #endregion

        #region Properties

        /// <summary>
        /// Created on first read and reused afterwards. The constructor is still public, so other
        /// instances with their own state can exist beside this one.
        /// </summary>
        public static MediaServerCameraSetupViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new MediaServerCameraSetupViewModel();

                return instance;
            }
        }

        /// <summary>
        /// Registers nine message handlers, then resets the snapshot and requests the unit list.
        /// Registration comes first so that a reply delivered on one of these channels already has
        /// a handler.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("SelectedUnitChanged", OnSelectedUnitChanged);
            // The payload is cast with as, so a payload that is not an ObjectList arrives as null
            // and OnGetMediaServerCameraList does nothing.
            messenger.Messenger.Register<Message>("GetMediaServerCameraList", (x) => OnGetMediaServerCameraList(x.Payload as ObjectList));
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", OnGetMediaServerInfoFromRepository);
            messenger.Messenger.Register<Message>("EventMediaServerRecordInfo", OnEventMediaServerRecordInfo);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);


            tempMediaServerCameras = new ObservableCollection<MediaServerModel>();
            // OnGetUnitList removes its own registration after the first GetUnitList message it
            // handles. Calling StartService again registers it anew.
            configMan.RequestCall(REQ_TYPE.Config, SUB_REQ_TYPE.GetUnitList, new List<BaseObj>());
        }

        public override void StopService()
        {            
            // Passes this instance to DeRegister, the counterpart of the registrations made in
            // StartService.
            messenger.Messenger.DeRegister(this);
        }

        public override bool CheckModification()
        {
            // Always reports no unsaved changes, whatever has been edited in the grid. Rows reach
            // the server only through ApplyCommand or OnResponse.
            return false;
        }

        public MediaServerCameraViewModel MediaServerCameraViewModel
        {
            get { return mediaServerCameraViewModel; }
            set
            {
                mediaServerCameraViewModel = value;
                RaisePropertyChanged("MediaServerCameraViewModel");
            }
        }

        public ObservableCollection<MediaServerModel> MediaServerCameras
        {
            get { return mediaServerCameras; }
            set
            {
                mediaServerCameras = value;
                RaisePropertyChanged("MediaServerCameras");
            }
        }

        /// <summary>
        /// Typed as object so it can accept a non-generic IList, such as a grid's selected items.
        /// The value must be non-null, and every element must be a MediaServerModel, because the
        /// foreach casts each element.
        /// </summary>
        public object DataGridSelectedItems
        {
            get { return dataGridSelectedItems; }
            set
            {
                System.Collections.IList list = (System.Collections.IList)value;
                dataGridSelectedItems.Clear();
                foreach (MediaServerModel item in list)
                    dataGridSelectedItems.Add(item);
                // The editing model is rebuilt before the change is raised, so bindings that react
                // to the notification already read a model matching the new selection.
                InitSelectedMultiMediaServerCamera();
                RaisePropertyChanged("DataGridSelectedItems");
            }
        }

        public MultiMediaServerModel SelectedMultiMediaServerCamera
        {
            get { return selectedMultiMediaServerCamera; }
            set
            {
                selectedMultiMediaServerCamera = value;
                RaisePropertyChanged("SelectedMultiMediaServerCamera");
            }
        }

        public bool IsRecordingEncryption
        {
            // Read from the license on every access. No change notification is raised for this
            // property here.
            get { return LicenseHandler.CheckActivation(LICENSE_CAP.RECORDING_ENCRYPTION); }
        }

        public bool ISSelectedUnitIsRS00
        {
            // True when the selected recorder's name contains RS00, or when the selected camera's
            // parent (cast to UnitModel) has such a name. False when nothing is selected or for
            // other unit types. Example: a camera under a recorder named RS00-Main yields true.
            get
            {
                return (mediaServerCameraViewModel.SelectedItem != null && mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Recorder) && mediaServerCameraViewModel.SelectedItem.Name.Contains("RS00")) ||
                    (this.MediaServerCameraViewModel.SelectedItem != null && this.MediaServerCameraViewModel.SelectedItem.UnitType == typeof(Camera) && ((UnitModel)this.MediaServerCameraViewModel.SelectedItem.Parent).Name.Contains("RS00"));
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Shapes SelectedMultiMediaServerCamera from dataGridSelectedItems in three cases: no
        /// rows, one row, or several rows.
        /// </summary>
        public void InitSelectedMultiMediaServerCamera()
        {
            // With no selection, only the name is cleared; the index values from the previous
            // selection stay on the model.
            if (dataGridSelectedItems.Count() == 0)
            {
                SelectedMultiMediaServerCamera.Name = "";
            }
            else if (dataGridSelectedItems.Count() == 1)
            {
                // With one row, the existing model is filled in place. Each of the row's display
                // strings becomes a list position through getExactIndex, and a string that is not
                // found gives -1.
                this.SelectedMultiMediaServerCamera.Name = this.dataGridSelectedItems[0].Name;
                this.SelectedMultiMediaServerCamera.AudioRecIndex = this.getExactIndex("AudioRecording", this.dataGridSelectedItems[0].AudioRecording);
                this.SelectedMultiMediaServerCamera.NormalMpegIndex = this.getExactIndex("NormalMPEG", this.dataGridSelectedItems[0].NormalMPEG);
                this.SelectedMultiMediaServerCamera.EventMpegIndex = this.getExactIndex("EventMPEG", this.dataGridSelectedItems[0].EventMPEG);
                this.SelectedMultiMediaServerCamera.NormalMjpegIndex = this.getExactIndex("NormalMJPEG", this.dataGridSelectedItems[0].NormalMJPEG);
                this.SelectedMultiMediaServerCamera.EventMjpegIndex = this.getExactIndex("EventMJPEG", this.dataGridSelectedItems[0].EventMJPEG);
                // ExpectedRetension, HasAudioCap and HasVACap are copied as plain values rather
                // than looked up as positions.
                this.SelectedMultiMediaServerCamera.ExpectedRetension = dataGridSelectedItems[0].ExpectedRetension;
                this.SelectedMultiMediaServerCamera.RetensionIndex = this.getExactIndex("Retension", this.dataGridSelectedItems[0].Retension);
                this.SelectedMultiMediaServerCamera.VideoLossIndex = this.getExactIndex("VideoLossPre", this.dataGridSelectedItems[0].VideoLossPre);
                this.SelectedMultiMediaServerCamera.MotionPreIndex = this.getExactIndex("MotionPre", this.dataGridSelectedItems[0].MotionPre);
                this.SelectedMultiMediaServerCamera.SensorPreIndex = this.getExactIndex("SensorPre", this.dataGridSelectedItems[0].SensorPre);
                this.SelectedMultiMediaServerCamera.AudioPreIndex = this.getExactIndex("AudioPre", this.dataGridSelectedItems[0].AudioPre);
                this.SelectedMultiMediaServerCamera.HasAudioCap = dataGridSelectedItems[0].HasAudioCap;
                this.SelectedMultiMediaServerCamera.MotionPostIndex = this.getExactIndex("MotionPost", this.dataGridSelectedItems[0].MotionPost);
                this.SelectedMultiMediaServerCamera.SensorPostIndex = this.getExactIndex("SensorPost", this.dataGridSelectedItems[0].SensorPost);
                this.SelectedMultiMediaServerCamera.AudioPostIndex = this.getExactIndex("AudioPost", this.dataGridSelectedItems[0].AudioPost);
                this.SelectedMultiMediaServerCamera.HasVACap = dataGridSelectedItems[0].HasVACap;
                this.SelectedMultiMediaServerCamera.VAPreIndex = this.getExactIndex("VAPre", this.dataGridSelectedItems[0].VAPre);
                this.SelectedMultiMediaServerCamera.VAPostIndex = this.getExactIndex("VAPost", this.dataGridSelectedItems[0].VAPost);
                this.SelectedMultiMediaServerCamera.EdgeStorageBackupIndex = this.getExactIndex("EdgeStorageBackup", this.dataGridSelectedItems[0].EdgeStorageBackup);
                this.SelectedMultiMediaServerCamera.RecordingEncryptionIndex = this.getExactIndex("RecordingEncryptionOn", this.dataGridSelectedItems[0].RecordingEncryptionOn);
                this.SelectedMultiMediaServerCamera.EventRecordingProfileIndex = this.getExactIndex("EventRecordingProfile", this.dataGridSelectedItems[0].EventRecordingProfile);
            }
            else if (dataGridSelectedItems.Count() != 1)
            {
                 // With two or more rows, MaxPreRec comes from the tree selection's RecordInfo
                 // only when a recorder with a Tag is selected. With a camera selected, or with no
                 // Tag, it stays 0, even if the parent recorder has record info.
                 UnitModel selectedUnit = this.mediaServerCameraViewModel.SelectedItem;
                 uint maxPreRec = 0;
                 if (selectedUnit != null && selectedUnit.UnitType == typeof(Recorder) && selectedUnit.Tag != null)
                 {
                     maxPreRec = ((RecordInfo)selectedUnit.Tag).MaxPreRec;
                 }
                // A fresh model replaces the old one, so the list instances that
                // OnGetMediaServerCameraList assigned to the previous model are not carried over
                // by this line.
                this.SelectedMultiMediaServerCamera = new MultiMediaServerModel(maxPreRec);
                this.SelectedMultiMediaServerCamera.IsRS00 = ISSelectedUnitIsRS00;
                // Arms the one-shot write-back in setAudioRec: the first property applied to the
                // rows afterwards also stores its index on this model and clears the flag.
                this.SelectedMultiMediaServerCamera.updatingDatagridItems = true;
            }
        }

        /// <summary>
        /// Maps a row's display string to its position in the option list that title selects. It
        /// searches a throwaway model built with 120, the highest MaxPreRec threshold used in this
        /// class, rather than the current rows' lists. Titles not in the switch, and strings not in
        /// the list, return -1, since IndexOf reports -1 for no match.
        /// </summary>
        public int getExactIndex(string title, string item)
        {
            int index = -1;
            MultiMediaServerModel dummy = new MultiMediaServerModel(120);
            // Side effect: refreshes IsRS00 on the current editing model on every call, which
            // happens once per property during single-row initialisation.
            this.SelectedMultiMediaServerCamera.IsRS00 = ISSelectedUnitIsRS00;
            switch (title)
            {
                case "AudioRecording":
                    index = dummy.OnOff.IndexOf(item);
                    break;
                case "NormalMPEG":
                    index = dummy.FrameTypes.IndexOf(item);
                    break;
                case "EventMPEG":
                    index = dummy.FrameTypes.IndexOf(item);
                    break;
                case "NormalMJPEG":
                    index = dummy.RecordingFps.IndexOf(item);
                    break;
                case "EventMJPEG":
                    index = dummy.RecordingFps.IndexOf(item);
                    break;
                case "Retension":
                    // For RS00 units the found position is shifted down by one, because the RS00
                    // retention list built in OnGetMediaServerCameraList starts at 1 without the
                    // leading ∞ entry. A string found at position 5 becomes 4, and a missing
                    // string becomes -2 instead of -1.
                    if (ISSelectedUnitIsRS00)
                        index = dummy.LstRetensions.IndexOf(item) - 1;
                    else
                        index = dummy.LstRetensions.IndexOf(item);
                    break;
                case "VideoLossPre":
                    index = dummy.PreEventRecDuration.IndexOf(item);
                    break;
                case "MotionPre":
                    index = dummy.PreEventRecDuration.IndexOf(item);
                    break;
                case "SensorPre":
                    index = dummy.PreEventRecDuration.IndexOf(item);
                    break;
                case "AudioPre":
                    index = dummy.PreEventRecDuration.IndexOf(item);
                    break;
                case "MotionPost":
                    index = dummy.PostEventRecDuration.IndexOf(item);
                    break;
                case "SensorPost":
                    index = dummy.PostEventRecDuration.IndexOf(item);
                    break;
                case "AudioPost":
                    index = dummy.PostEventRecDuration.IndexOf(item);
                    break;
                case "VAPre":
                    index = dummy.PreEventRecDuration.IndexOf(item);
                    break;
                case "VAPost":
                    index = dummy.PostEventRecDuration.IndexOf(item);
                    break;
                case "EdgeStorageBackup":
                    index = dummy.OnOff.IndexOf(item);
                    break;
                case "RecordingEncryptionOn":
                    index = dummy.OnOff.IndexOf(item);
                    break;
                case "EventRecordingProfile":
                    index = dummy.OnOff.IndexOf(item);
                    break;
            }
            return index;
        }

        /// <summary>
        /// Despite its name, writes whichever setting title names (one of the editing model's
        /// ...Index property names) to every selected row. Each row's value is taken from that
        /// row's own option list at the editing model's index, so the index must lie inside that
        /// list or ElementAt throws ArgumentOutOfRangeException. With no rows selected, or an
        /// unknown title, nothing changes.
        /// </summary>
        public void setAudioRec(string title)
        {
            // All indexes are read once before the loop, so every row receives the same position
            // even if writing a row alters the editing model.
            int indexHelper = this.selectedMultiMediaServerCamera.AudioRecIndex;
            int indexHelper1 = this.selectedMultiMediaServerCamera.NormalMpegIndex;
            int indexHelper2 = this.selectedMultiMediaServerCamera.EventMpegIndex;
            int indexHelper3 = this.selectedMultiMediaServerCamera.NormalMjpegIndex;
            int indexHelper4 = this.selectedMultiMediaServerCamera.EventMjpegIndex;

            int indexHelper7 = this.selectedMultiMediaServerCamera.RetensionIndex;

            int indexHelper10 = this.selectedMultiMediaServerCamera.VideoLossIndex;
            int indexHelper11 = this.selectedMultiMediaServerCamera.MotionPreIndex;
            int indexHelper12 = this.selectedMultiMediaServerCamera.SensorPreIndex;
            int indexHelper13 = this.selectedMultiMediaServerCamera.AudioPreIndex;

            int indexHelper18 = this.selectedMultiMediaServerCamera.MotionPostIndex;
            int indexHelper19 = this.selectedMultiMediaServerCamera.SensorPostIndex;
            int indexHelper20 = this.selectedMultiMediaServerCamera.AudioPostIndex;

            int indexHelper25 = this.selectedMultiMediaServerCamera.VAPreIndex;
            int indexHelper26 = this.selectedMultiMediaServerCamera.VAPostIndex;

            int indexHelper30 = this.selectedMultiMediaServerCamera.EdgeStorageBackupIndex;
            int indexHelper31 = this.selectedMultiMediaServerCamera.RecordingEncryptionIndex;
            int indexHelper32 = this.selectedMultiMediaServerCamera.EventRecordingProfileIndex;

            for (int i = 0; i < dataGridSelectedItems.Count(); i++)
            {
                // The title is compared on every pass, so only one branch runs per call and the
                // chosen branch repeats for each row.
                if (title == "AudioRecIndex")
                {
                    this.dataGridSelectedItems[i].AudioRecording = this.dataGridSelectedItems[i].OnOff.ElementAt(indexHelper);
                    // On the last row, and only while updatingDatagridItems is set, the flag is
                    // cleared first and then the index is written back. Clearing it first limits
                    // this to one property per multi-selection, and a write-back that triggers
                    // another call cannot repeat it.
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.AudioRecIndex = indexHelper;
                        }
                    }
                }
                else if (title == "NormalMpegIndex")
                {
                    this.dataGridSelectedItems[i].NormalMPEG = this.dataGridSelectedItems[i].FrameTypes.ElementAt(indexHelper1);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.NormalMpegIndex = indexHelper1;
                        }
                    }
                }
                else if (title == "EventMpegIndex")
                {
                    this.dataGridSelectedItems[i].EventMPEG = this.dataGridSelectedItems[i].FrameTypes.ElementAt(indexHelper2);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.EventMpegIndex = indexHelper2;
                        }
                    }
                }
                else if (title == "NormalMjpegIndex")
                {
                    this.dataGridSelectedItems[i].NormalMJPEG = this.dataGridSelectedItems[i].RecordingFps.ElementAt(indexHelper3);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.NormalMjpegIndex = indexHelper3;
                        }
                    }
                }
                else if (title == "EventMjpegIndex")
                {
                    this.dataGridSelectedItems[i].EventMJPEG = this.dataGridSelectedItems[i].RecordingFps.ElementAt(indexHelper4);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.EventMjpegIndex = indexHelper4;
                        }
                    }
                }
                else if (title == "RetensionIndex")
                {
                    // Retention rows index their own LstRetensions. Because rows and the editing
                    // model share the lists built in OnGetMediaServerCameraList, the RS00 offset
                    // handled in getExactIndex does not apply here.
                    this.dataGridSelectedItems[i].Retension = this.dataGridSelectedItems[i].LstRetensions.ElementAt(indexHelper7);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.RetensionIndex = indexHelper7;
                        }
                    }
                }
                else if (title == "VideoLossIndex")
                {
                    this.dataGridSelectedItems[i].VideoLossPre = this.dataGridSelectedItems[i].PreEventRecDuration.ElementAt(indexHelper10);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.VideoLossIndex = indexHelper10;
                        }
                    }
                }
                else if (title == "MotionPreIndex")
                {
                    this.dataGridSelectedItems[i].MotionPre = this.dataGridSelectedItems[i].PreEventRecDuration.ElementAt(indexHelper11);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.MotionPreIndex = indexHelper11;
                        }
                    }
                }
                else if (title == "SensorPreIndex")
                {
                    this.dataGridSelectedItems[i].SensorPre = this.dataGridSelectedItems[i].PreEventRecDuration.ElementAt(indexHelper12);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.SensorPreIndex = indexHelper12;
                        }
                    }
                }
                else if (title == "AudioPreIndex")
                {
                    // Audio pre-event values are written only to rows with HasAudioCap; other rows
                    // keep their value. The write-back also requires the last row to have the
                    // capability.
                    if (dataGridSelectedItems[i].HasAudioCap)
                    {
                        this.dataGridSelectedItems[i].AudioPre = this.dataGridSelectedItems[i].PreEventRecDuration.ElementAt(indexHelper13);
                        if (i == dataGridSelectedItems.Count - 1)
                        {
                            if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                            {
                                this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                                this.SelectedMultiMediaServerCamera.AudioPreIndex = indexHelper13;
                            }
                        }
                    }
                }
                else if (title == "MotionPostIndex")
                {
                    this.dataGridSelectedItems[i].MotionPost = this.dataGridSelectedItems[i].PostEventRecDuration.ElementAt(indexHelper18);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.MotionPostIndex = indexHelper18;
                        }
                    }
                }
                else if (title == "SensorPostIndex")
                {
                    this.dataGridSelectedItems[i].SensorPost = this.dataGridSelectedItems[i].PostEventRecDuration.ElementAt(indexHelper19);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.SensorPostIndex = indexHelper19;
                        }
                    }
                }
                else if (title == "AudioPostIndex")
                {
                    // Same rule as AudioPre: rows without HasAudioCap are skipped, including for
                    // the last-row write-back.
                    if (dataGridSelectedItems[i].HasAudioCap)
                    {
                        this.dataGridSelectedItems[i].AudioPost = this.dataGridSelectedItems[i].PostEventRecDuration.ElementAt(indexHelper20);
                        if (i == dataGridSelectedItems.Count - 1)
                        {
                            if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                            {
                                this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                                this.SelectedMultiMediaServerCamera.AudioPostIndex = indexHelper20;
                            }
                        }
                    }
                }
                else if (title == "VAPreIndex")
                {
                    // Video analytics pre-event values go only to rows with HasVACap, and the last
                    // row must have it for the write-back to happen.
                    if (dataGridSelectedItems[i].HasVACap)
                    {
                        this.dataGridSelectedItems[i].VAPre = this.dataGridSelectedItems[i].PreEventRecDuration.ElementAt(indexHelper25);
                        if (i == dataGridSelectedItems.Count - 1)
                        {
                            if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                            {
                                this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                                this.SelectedMultiMediaServerCamera.VAPreIndex = indexHelper25;
                            }
                        }
                    }
                }
                else if (title == "VAPostIndex")
                {
                    // Same HasVACap rule as VAPre, applied to the post-event list.
                    if (dataGridSelectedItems[i].HasVACap)
                    {
                        this.dataGridSelectedItems[i].VAPost = this.dataGridSelectedItems[i].PostEventRecDuration.ElementAt(indexHelper26);
                        if (i == dataGridSelectedItems.Count - 1)
                        {
                            if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                            {
                                this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                                this.SelectedMultiMediaServerCamera.VAPostIndex = indexHelper26;
                            }
                        }
                    }
                }
                else if (title == "EdgeStorageBackupIndex")
                {
                    this.dataGridSelectedItems[i].EdgeStorageBackup = this.dataGridSelectedItems[i].OnOff.ElementAt(indexHelper30);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.EdgeStorageBackupIndex = indexHelper30;
                        }
                    }
                }
                else if (title == "RecordingEncryptionIndex")
                {
                    this.dataGridSelectedItems[i].RecordingEncryptionOn = this.dataGridSelectedItems[i].OnOff.ElementAt(indexHelper31);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.RecordingEncryptionIndex = indexHelper31;
                        }
                    }
                }
                else if (title == "EventRecordingProfileIndex")
                {
                    this.dataGridSelectedItems[i].EventRecordingProfile = this.dataGridSelectedItems[i].OnOff.ElementAt(indexHelper32);
                    if (i == dataGridSelectedItems.Count - 1)
                    {
                        if (this.SelectedMultiMediaServerCamera.updatingDatagridItems)
                        {
                            this.SelectedMultiMediaServerCamera.updatingDatagridItems = false;
                            this.SelectedMultiMediaServerCamera.EventRecordingProfileIndex = indexHelper32;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles every RES_CODE response. Payloads of any other type are ignored.
        /// </summary>
        void OnResponse(Message message)
        {
            if (message.Payload == null || message.Payload.GetType() != typeof(RES_CODE))
                return;

            var result = (RES_CODE)message.Payload;

            // Any RES_CODE response ends a pending loading state, whether or not it answers a
            // request sent from this screen.
            if (isLoading)
            {
                isLoading = false;
                messenger.DoLoading(isLoading);
            }
            // RECORDING_SCHEDULE_UPDATED shows a modal two-button info dialog with a localised
            // message.
            if (result == RES_CODE.RECORDING_SCHEDULE_UPDATED)
            {
                TwoBtnMessageViewModel vm = new TwoBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_ARB_RECORDING_PERFORMANCE_POPUP");
                vm.MessageType = IMAGE_TYPE.INFO_ICON;
                bool dialogResult = dialog.ShowDialog(this, vm).Value;
                ObjectList objectList = new ObjectList();
                // The array is built before the answer is checked, from snapshot entries that have
                // camInfo. Entries without camInfo are left out.
                objectList.MsCamera = this.tempMediaServerCameras.Where(e => e.camInfo != null).Select(e => e.camInfo).ToArray<MsCamera>();
                // When the dialog returns false, the snapshot's camInfo copies are sent with
                // SET_RECORDING_ARB_CONFIG and loading starts again. A true answer sends nothing.
                if (!dialogResult)
                {
                    configMan.RequestCall(REQ_TYPE.GetSet, SUB_REQ_TYPE.SET_RECORDING_ARB_CONFIG, objectList);
                    this.isLoading = true;
                    messenger.DoLoading(isLoading);
                }
            }
        }

        /// <summary>
        /// Rebuilds the editing model and replays the current tree selection as a
        /// SelectedUnitChanged message. That empties the grid and requests the camera list again,
        /// so rows are rebuilt from a fresh reply.
        /// </summary>
        void OnChangeLanguage(Message message)
        {
            var lang = Language.GetInstance();
            SelectedMultiMediaServerCamera = new MultiMediaServerModel();
            SelectedMultiMediaServerCamera.IsRS00 = ISSelectedUnitIsRS00;
            Message m = new Message("SelectedUnitChanged");
            m.Payload = mediaServerCameraViewModel.SelectedItem;
            this.OnSelectedUnitChanged(m);
        }

        /// <summary>
        /// One-shot handler: loads the tree from the payload, and requests local record info only
        /// when at least one media server exists. It then removes its own registration, so later
        /// GetUnitList messages are ignored until StartService runs again.
        /// </summary>
        void OnGetUnitList(Message message)
        {
            List<BaseObj> list = message.Payload as List<BaseObj>;

            this.mediaServerCameraViewModel.SetMediaServerModels(list);
            List<BaseObj> copyList = list.Copy<List<BaseObj>>();
            
            if (mediaServerCameraViewModel.MediaServers != null)
            {
                if (mediaServerCameraViewModel.MediaServers.Count > 0)
                {
                    configMan.RequestCall(REQ_TYPE.Config, SUB_REQ_TYPE.GetLocalMediaServerRecordInfo, new object());
                }
            }
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Attaches RecordInfo to tree recorders. For each entry with a non-empty RecordInfo array,
        /// the recorder whose UID equals the entry's DbGuid gets the first element as its Tag.
        /// Entries without a matching recorder are skipped, and a null payload does nothing.
        /// </summary>
        void OnGetMediaServerInfoFromRepository(Message message)
        {
            List<ObjectList> objectList = message.Payload as List<ObjectList>;

            if (objectList != null)
            {
                foreach (ObjectList objList in objectList)
                {
                    if (objList.RecordInfo.Length != 0)
                    {
                        // DbGuid is compared through Guid.Parse of its string form. Guid.Parse
                        // throws FormatException if that string is not a GUID.
                        UnitModel recorder = (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(u => ((UnitModel)u).UID == Guid.Parse(objList.DbGuid.ToString()));
                        if (recorder != null)
                        {
                            recorder.Tag = objList.RecordInfo[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames tree items and grid rows after unit data changes. Only objects of exactly type
        /// Recorder, or of Camera including subclasses, are considered. The payload must be a
        /// non-null IEnumerable&lt;BaseObj&gt;, since Where is called on the result of the as cast.
        /// </summary>
        void OnUpdateUnitList(Message message)
        {
            IEnumerable<BaseUnit> list = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(Recorder) || e is Camera).Select(e => (BaseUnit)e);
            foreach (BaseUnit baseUnit in list)
            {
                UnitModel unit = CMCommUtil.FindUnitModelByUID(mediaServerCameraViewModel.MediaServers, baseUnit.Uuid);
                if (unit != null)
                {
                    // With the use-device-name option on, Name2 is shown; otherwise Name is used.
                    if (App.GetUseDeviceName())
                        unit.Name = baseUnit.GetType() == typeof(Recorder) ? ((Recorder)baseUnit).Name2 : (baseUnit is Camera ? ((Camera)baseUnit).Name2 : baseUnit.Name);
                    else
                        unit.Name = baseUnit.Name;
                    // Tree items also refresh their header image strings; the grid rows below get
                    // only the new name.
                    unit.UpdateTreeViewItemHeaderImageStrings();
                }

                unit = CMCommUtil.FindUnitModelByUID(this.mediaServerCameras.OfType<EnhancedTreeViewItem>(), baseUnit.Uuid);
                if (unit != null)
                {
                    if (App.GetUseDeviceName())
                        unit.Name = baseUnit.GetType() == typeof(Recorder) ? ((Recorder)baseUnit).Name2 : (baseUnit is Camera ? ((Camera)baseUnit).Name2 : baseUnit.Name);
                    else
                        unit.Name = baseUnit.Name;
                }
            }
        }

        /// <summary>
        /// Stores a record-info update on the matching recorder's Tag. If the tree selection is
        /// that recorder or one of its cameras, preEventRecDuration is then rebuilt from MaxPreRec.
        /// </summary>
        void OnEventMediaServerRecordInfo(Message message)
        {
            RecordInfo recInfo = message.Payload as RecordInfo;

            if (recInfo != null)
            {
                UnitModel recorder = (UnitModel)mediaServerCameraViewModel.MediaServers.FirstOrDefault(r => ((UnitModel)r).UID == Guid.Parse(recInfo.DbParentGuid.ToString()));
                if (recorder != null)
                {
                    recorder.Tag = recInfo;
                }

                if (mediaServerCameraViewModel.SelectedItem != null)
                {
                    bool isCorrectUnit = false;
                    // A selected camera is matched through its parent's UID, so an update for its
                    // recorder counts as well.
                    if (mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Recorder))
                    {
                        if (mediaServerCameraViewModel.SelectedItem.UID == Guid.Parse(recInfo.DbParentGuid.ToString()))
                        {
                            isCorrectUnit = true;
                        }
                    }
                    else if (mediaServerCameraViewModel.SelectedItem.UnitType == typeof(Camera))
                    {
                        if (((UnitModel)mediaServerCameraViewModel.SelectedItem.Parent).UID == Guid.Parse(recInfo.DbParentGuid.ToString()))
                        {
                            isCorrectUnit = true;
                        }
                    }

                    if (isCorrectUnit)
                    {
                        // Options grow with MaxPreRec. Below 30 the list is Off, 5sec, 10sec,
                        // 15sec. At 30 or more, 20sec to 30sec are added; at 60 or more, 40sec to
                        // 1min; at 120 or more, 2min. MaxPreRec 45 gives seven entries ending at
                        // 30sec, and 120 gives eleven.
                        this.preEventRecDuration = new ObservableCollection<string>();
                        preEventRecDuration.Add("Off");
                        preEventRecDuration.Add("5sec");
                        preEventRecDuration.Add("10sec");
                        preEventRecDuration.Add("15sec");
                        if (recInfo.MaxPreRec >= 30)
                        {
                            preEventRecDuration.Add("20sec");
                            preEventRecDuration.Add("25sec");
                            preEventRecDuration.Add("30sec");
                        }
                        if (recInfo.MaxPreRec >= 60)
                        {
                            preEventRecDuration.Add("40sec");
                            preEventRecDuration.Add("50sec");
                            preEventRecDuration.Add("1min");
                        }
                        if (recInfo.MaxPreRec >= 120)
                        {
                            preEventRecDuration.Add("2min");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always replaces MediaServerCameras with a new empty collection, so the grid empties even
        /// for a null payload. Clearing the snapshot lets OnGetMediaServerCameraList take a new one
        /// for this unit.
        /// </summary>
        void OnSelectedUnitChanged(Message message)
        {
            MediaServerCameras = new ObservableCollection<MediaServerModel>();

            UnitModel selectedUnit = message.Payload as UnitModel;

            if (selectedUnit != null)
            {
                tempMediaServerCameras.Clear();

                // A recorder requests its own camera list, and a camera requests its parent
                // recorder's list. Other unit types request nothing.
                if (selectedUnit.UnitType == typeof(Recorder))
                    configMan.RequestCall(REQ_TYPE.Config, SUB_REQ_TYPE.GET_MS_CAM_LIST, new List<BaseObj>() { selectedUnit.Unit });
                else if (selectedUnit.UnitType == typeof(Camera))
                    configMan.RequestCall(REQ_TYPE.Config, SUB_REQ_TYPE.GET_MS_CAM_LIST, new List<BaseObj>() { ((UnitModel)selectedUnit.Parent).Unit });
            }
        }

        /// <summary>
        /// Builds grid rows from a camera list reply. Nothing changes unless the reply has at least
        /// one MsCamera and a tree item is selected.
        /// </summary>
        void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if (objectList != null)
            {
                if (objectList.MsCamera != null)
                {
                    if (objectList.MsCamera.Length > 0)
                    {
                        if (MediaServerCameraViewModel.SelectedItem != null)
                        {
                            UnitModel selectedUnit = MediaServerCameraViewModel.SelectedItem;
                            // Retention choices: for RS00, the strings 1 to 16 (16 entries, with 1
                            // at index 0). Otherwise ∞ followed by 1 to 365 (366 entries, with 1
                            // at index 1). getExactIndex compensates for this one-place offset.
                            ObservableCollection<string> lstRetensions = new ObservableCollection<string>();
                            if (ISSelectedUnitIsRS00)
                            {
                                for (int i = 1; i <= 16; i++)
                                { 
                                    lstRetensions.Add(string.Format("{0}", i.ToString()));
                                }
                            }
                            else
                            {
                                lstRetensions.Add("∞");
                                for (int i = 1; i <= 365; i++)
                                {
                                    lstRetensions.Add(string.Format("{0}", i.ToString()));
                                }
                            }

                            // On is at index 0 and Off at index 1. getExactIndex and setAudioRec
                            // use these positions for the audio recording, edge storage backup,
                            // encryption and event profile settings.
                            ObservableCollection<string> onOff = new ObservableCollection<string>()
                            {
                                "On",
                                "Off"
                            };

                            // Frame-rate choices: 1fps and 3fps, then 5fps to 30fps in steps of 5,
                            // eight entries in all.
                            ObservableCollection<string> recordingFps = new ObservableCollection<string>();
                            recordingFps.Add(string.Format("{0}fps", 1));
                            recordingFps.Add(string.Format("{0}fps", 3));
                            for (int i = 5; i <= 30; i += 5)
                            {
                                recordingFps.Add(string.Format("{0}fps", i.ToString()));
                            }

                            // Ten post-event choices, from Off to 20min. Unlike the pre-event
                            // list, they do not depend on MaxPreRec.
                            ObservableCollection<string> postEventRecDuration = new ObservableCollection<string>()
                            {
                                "Off",
                                "5sec",
                                "10sec",
                                "20sec",
                                "30sec",
                                "1min",
                                "3min",
                                "5min", 
                                "10min",
                                "20min"
                            };
                            // Pre-event choices start with four entries and are extended below by
                            // the owning recorder's MaxPreRec, using the same thresholds as
                            // OnEventMediaServerRecordInfo. Without a Tag, only these four remain.
                            preEventRecDuration = new ObservableCollection<string>()
                            {
                                "Off",
                                "5sec",
                                "10sec",
                                "15sec"
                            };
                            MediaServerCameras.Clear();
                            if (selectedUnit.UnitType == typeof(Recorder))
                            {
                                // Rows are built only when the first MsCamera belongs to the
                                // selected recorder, so a reply for another recorder leaves the
                                // grid empty.
                                if (Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()) == selectedUnit.UID)
                                {
                                    if (selectedUnit.Tag != null)
                                    {
                                        if (((RecordInfo)selectedUnit.Tag).MaxPreRec >= 30)
                                        {
                                            preEventRecDuration.Add("20sec");
                                            preEventRecDuration.Add("25sec");
                                            preEventRecDuration.Add("30sec");
                                        }
                                        if (((RecordInfo)selectedUnit.Tag).MaxPreRec >= 60)
                                        {
                                            preEventRecDuration.Add("40sec");
                                            preEventRecDuration.Add("50sec");
                                            preEventRecDuration.Add("1min");
                                        }
                                        if (((RecordInfo)selectedUnit.Tag).MaxPreRec >= 120)
                                        {
                                            preEventRecDuration.Add("2min");
                                        }
                                    }
                                    // One row per child of the recorder in the tree, in tree
                                    // order. All rows share the same option list instances.
                                    foreach (UnitModel model in selectedUnit.Children)
                                    {
                                        MediaServerModel mediaServerCameraModel = new MediaServerModel(model.BaseUnit);
                                        mediaServerCameraModel.Parent = selectedUnit;
                                        // camInfo is matched by DbGuid and stays null for a child
                                        // with no entry in the reply. Such rows are left out when
                                        // settings are sent.
                                        mediaServerCameraModel.camInfo = objectList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == mediaServerCameraModel.UID);
                                        mediaServerCameraModel.LstRetensions = lstRetensions;
                                        mediaServerCameraModel.OnOff = onOff;
                                        mediaServerCameraModel.RecordingFps = recordingFps;
                                        mediaServerCameraModel.PostEventRecDuration = postEventRecDuration;
                                        mediaServerCameraModel.PreEventRecDuration = preEventRecDuration;

                                        MediaServerCameras.Add(mediaServerCameraModel);
                                    }
                                }
                            }
                            else if (selectedUnit.UnitType == typeof(Camera))
                            {
                                if (selectedUnit.Parent != null)
                                {
                                    if (selectedUnit.Parent.Tag != null)
                                    {
                                        if (((RecordInfo)selectedUnit.Parent.Tag).MaxPreRec >= 30)
                                        {
                                            preEventRecDuration.Add("20sec");
                                            preEventRecDuration.Add("25sec");
                                            preEventRecDuration.Add("30sec");
                                        }
                                        if (((RecordInfo)selectedUnit.Parent.Tag).MaxPreRec >= 60)
                                        {
                                            preEventRecDuration.Add("40sec");
                                            preEventRecDuration.Add("50sec");
                                            preEventRecDuration.Add("1min");
                                        }
                                        if (((RecordInfo)selectedUnit.Parent.Tag).MaxPreRec >= 120)
                                        {
                                            preEventRecDuration.Add("2min");
                                        }
                                    }
                                }
                                // For a selected camera, only its own entry becomes a row. If the
                                // reply has no entry for it, the grid stays empty.
                                MsCamera msCam = objectList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == selectedUnit.UID);
                                if (msCam != null)
                                {
                                    MediaServerModel mediaServerCameraModel = new MediaServerModel(selectedUnit.BaseUnit);
                                    mediaServerCameraModel.Parent = selectedUnit.Parent;
                                    mediaServerCameraModel.camInfo = msCam;
                                    mediaServerCameraModel.LstRetensions = lstRetensions;
                                    mediaServerCameraModel.OnOff = onOff;
                                    mediaServerCameraModel.RecordingFps = recordingFps;
                                    mediaServerCameraModel.PreEventRecDuration = preEventRecDuration;
                                    mediaServerCameraModel.PostEventRecDuration = postEventRecDuration;

                                    MediaServerCameras.Add(mediaServerCameraModel);
                                }
                            }

                            // The editing model gets the same list instances as the rows, so its
                            // indexes address the same lists that setAudioRec reads from each row.
                            selectedMultiMediaServerCamera.OnOff = onOff;
                            selectedMultiMediaServerCamera.RecordingFps = recordingFps;
                            selectedMultiMediaServerCamera.LstRetensions = lstRetensions;

                            selectedMultiMediaServerCamera.PreEventRecDuration = preEventRecDuration;
                            selectedMultiMediaServerCamera.PostEventRecDuration = postEventRecDuration;

                            // The snapshot is taken only while it is empty, which means on the
                            // first reply after a unit selection. Its rows mirror the grid rows
                            // but take selectedUnit as Parent.
                            if (tempMediaServerCameras.Count() == 0)
                            {
                                foreach (MediaServerModel mediaServerCamera in mediaServerCameras)
                                {
                                    MediaServerModel mediaServerCameraModel = new MediaServerModel(mediaServerCamera.BaseUnit);
                                    mediaServerCameraModel.Parent = selectedUnit;
                                    // camInfo passes through Copy here, whereas the grid rows hold
                                    // the reply's objects directly.
                                    mediaServerCameraModel.camInfo = objectList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == mediaServerCameraModel.UID).Copy<MsCamera>();
                                    mediaServerCameraModel.LstRetensions = lstRetensions;
                                    mediaServerCameraModel.OnOff = onOff;
                                    mediaServerCameraModel.RecordingFps = recordingFps;
                                    mediaServerCameraModel.PostEventRecDuration = postEventRecDuration;
                                    mediaServerCameraModel.PreEventRecDuration = preEventRecDuration;

                                    tempMediaServerCameras.Add(mediaServerCameraModel);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes names in the tree first, then each grid row through
        /// CMCommUtil.RefreshDeviceAndCameraName. The snapshot rows are not renamed.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            this.mediaServerCameraViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < mediaServerCameras.Count; i++ )
            {
                var model = mediaServerCameras[i];
                CMCommUtil.RefreshDeviceAndCameraName(model);
            }
            
        }
        #endregion //Methods

        #region Commands

        /// <summary>
        /// Sends the camInfo of every grid row that has one with SET_RECORDING_ARB_CONFIG, then
        /// shows loading until OnResponse sees a RES_CODE. With an empty grid nothing is sent and
        /// loading is not started.
        /// </summary>
        private void ApplyExecute()
        {
            if (this.mediaServerCameras.Count > 0)
            {
                ObjectList objectList = new ObjectList();
                objectList.MsCamera = this.mediaServerCameras.Where(e => e.camInfo != null).Select(e => e.camInfo).ToArray<MsCamera>();
                configMan.RequestCall(REQ_TYPE.GetSet, SUB_REQ_TYPE.SET_RECORDING_ARB_CONFIG, objectList);
                this.isLoading = true;
                messenger.DoLoading(isLoading);
            }
        }

        #endregion //Commands
        #region CommandImplements

        public ICommand ApplyCommand
        {
            get
            {
                // A new RelayCommand is created on each read. It wraps only ApplyExecute, which
                // guards the empty-grid case itself.
                return new RelayCommand(() => this.ApplyExecute());
            }
        }

        #endregion //CommandImplements
    }
}
