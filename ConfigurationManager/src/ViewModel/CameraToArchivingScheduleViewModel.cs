/*
 * Lets the user add cameras of a media server to that server's archiving schedule and take them
 * off again. It works alongside a nested MediaServerArchivingScheduleViewModel, which shows
 * servers and schedules, and keeps a flat camera list for whichever server is selected there.
 * StartService registers messenger handlers and asks the configuration service for repository
 * data. The replies arrive as messages that fill the schedule tree and a cache of MsCamera records
 * keyed by each record's parent server GUID. When the nested selection moves to another server,
 * the callback wired in the constructor rebuilds the camera list from that cache. Assign and
 * Deassign each rebuild one schedule's full camera UID list and send it in a Set request.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using DllMediaMan;
using Unity;
using System.Collections.Generic;

namespace ConfigurationManager.ViewModel
{
    public class CameraToArchivingScheduleViewModel : ConfigViewModel
    {
        /// <summary>
        /// Filled from the application container in the constructor and used by every handler and
        /// command below.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private Dispatcher mainThreadDispatcher;

        //mediaServerArchivingScheduleViewModel와 동일한 id를 가진 MediaServer 기준으로 Camera를 찾기 위한 Dictionary
        private Dictionary<Guid, MsCamera[]> dicMsCameras;
        //기존의 곳에서 사용하던 ArchivingScheduleViewModel을 MediaServerArchivingScheduleViewModel으로 옮김.
        private MediaServerArchivingScheduleViewModel mediaServerArchivingScheduleViewModel;
        /// <summary>
        /// The setter raises change notification but does not set DoSomethingWhenSelectionChange;
        /// only the instance created in the constructor is given OnChangeMediaServerModelSelection
        /// by this class.
        /// </summary>
        public MediaServerArchivingScheduleViewModel MediaServerArchivingScheduleViewModel
        {
            get
            {
                return this.mediaServerArchivingScheduleViewModel;
            }
            set
            {
                this.mediaServerArchivingScheduleViewModel = value;
                RaisePropertyChanged("MediaServerArchivingScheduleViewModel");
            }
        }

        private static CameraToArchivingScheduleViewModel instance = null;
        /// <summary>
        /// Created on first access of this property. The constructor stays public, so instances
        /// made directly with new are separate from this one.
        /// </summary>
        public static CameraToArchivingScheduleViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new CameraToArchivingScheduleViewModel();
                return instance;
            }
        }

        private MediaServerModel rootCameraModel;
        /// <summary>
        /// The displayed cameras live in the Children of rootCameraModel, a media-server model
        /// built on a recorder with empty GUIDs. For that reason each camera's Parent is set to
        /// that root whenever the list is replaced.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> CamerasForSelectedMediaServer
        {
            get
            {
                return this.rootCameraModel.Children;
            }
            set
            {
                this.rootCameraModel.Children = value;
                RaisePropertyChanged("CamerasForSelectedMediaServer");
            }
        }
        private ObservableCollection<MediaServerModel> selectedCameras;
        /// <summary>
        /// Cameras the user has picked in the camera list. AssignExecute reads them and requires at
        /// least one.
        /// </summary>
        public ObservableCollection<MediaServerModel> SelectedCameras
        {
            get
            {
                return this.selectedCameras;
            }
            set
            {
                this.selectedCameras = value;
                RaisePropertyChanged("SelectedCameras");
            }
        }

        /// <summary>
        /// All handlers are registered before the repository request is sent, so the handler for
        /// its reply is already in place.
        /// </summary>
        public override void StartService()
        {
            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            // The payload is cast with as, so a payload of another type arrives as null and
            // OnGetMediaServerCameraList then does nothing.
            this.messenger.Messenger.Register<Message>("GetMediaServerCameraList", (x) => OnGetMediaServerCameraList(x.Payload as ObjectList));
            this.messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            this.messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", OnGetMediaServerInfoFromRepository);
            this.messenger.Messenger.Register<Message>("SelectedUnitChanged", OnSelectedUnitChanged);
            this.messenger.Messenger.Register<Message>("GetArchivingSchedule", OnGetArchivingSchedule);
            this.messenger.Messenger.Register<Message>("UpdateArchivingSchedule", OnUpdateArchivingSchedule);
            tempSelectedCams = new ObjectList();
            this.configMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.GetMediaServerInfoFromRepository, new List<BaseObj>());
        }

        public override void StopService()
        {
            this.messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Resolves the three services and hooks OnChangeMediaServerModelSelection into the nested
        /// view model, so every selection change there is reported back here.
        /// </summary>
        public CameraToArchivingScheduleViewModel()
            : base()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();
            mediaServerArchivingScheduleViewModel = new MediaServerArchivingScheduleViewModel(true);
            mediaServerArchivingScheduleViewModel.DoSomethingWhenSelectionChange = OnChangeMediaServerModelSelection;
            dicMsCameras = new Dictionary<Guid, MsCamera[]>();
            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            selectedCameras = new ObservableCollection<MediaServerModel>();
            // Must exist before CamerasForSelectedMediaServer is first read, because that property
            // goes straight to its Children.
            rootCameraModel = new MediaServerModel(new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.MEDIASERVER), false);
            tempSelectedCams = new ObjectList();
        }

        /// <summary>
        /// Always reports no pending changes. Assign and Deassign send their requests immediately
        /// instead of holding them for a later save.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Handles the unit list once. It fills the nested view model's media servers and asks for
        /// camera lists when MediaServers is set. It then deregisters itself, so later GetUnitList
        /// messages are ignored here.
        /// </summary>
        private void OnGetUnitList(Message message)
        {
            List<BaseObj> unitList = message.Payload as List<BaseObj>;
            if (unitList != null) this.MediaServerArchivingScheduleViewModel.SetMediaServerModels(unitList);
            if (this.MediaServerArchivingScheduleViewModel.MediaServers != null)
            {
                this.configMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.GetMediaServerCameraList, new object());
            }
            this.messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Reply to the request sent in StartService. Schedules are initialised from all lists
        /// first; then each list that carries at least one MsCamera goes through
        /// OnGetMediaServerCameraList, the same path as a live camera-list message.
        /// </summary>
        private void OnGetMediaServerInfoFromRepository(Message message)
        {
            List<ObjectList> objectLists = message.Payload as List<ObjectList>;
            if (objectLists != null)
            {
                this.MediaServerArchivingScheduleViewModel.InitArchivingSchedules(objectLists);
                foreach (var objectList in objectLists)
                {
                    if (objectList != null)
                    {
                        if (objectList.MsCamera != null)
                            if (objectList.MsCamera.Length != 0)
                                OnGetMediaServerCameraList(objectList);

                    }
                }
            }
        }

        //하나의 미디어서버를 기준으로 보여줄 카메라들을 가져오는 함수
        private void OnSelectedUnitChanged(Message message)
        { 
            var unitModel = message.Payload as UnitModel;
            // With nothing selected in the nested view model there is no schedule to look up.
            if (this.MediaServerArchivingScheduleViewModel.SelectedItem == null)
                return;
            ArchivingScheduleModel copiedModel = new ArchivingScheduleModel(
                this.MediaServerArchivingScheduleViewModel.SelectedItem.BaseConfig.Copy<BaseConfig>()
                );
            // Only a selected archiving-schedule item triggers a request. It asks for the camera
            // registration of the current media server, identified by that server's UID string in
            // DbGuid.
            if (this.MediaServerArchivingScheduleViewModel.SelectedItem.BaseUnit.ChannelType == CHANNEL_TYPE.ARCHIVING_SCHEDULE)
            {
                ObjectList objectList = new ObjectList() { DbGuid = mediaServerArchivingScheduleViewModel.CurrentMediaServer.UID.ToString() };
                List<BaseObj> baseObjList = new List<BaseObj>() { mediaServerArchivingScheduleViewModel.CurrentMediaServer.Unit };
                this.configMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.GetArchivingScheduleCameraReg, objectList);
            }
        }

        /// <summary>
        /// The payload is wrapped in a one-element list because InitArchivingSchedules takes a
        /// list.
        /// </summary>
        private void OnGetArchivingSchedule(Message message)
        {
            var objectList = message.Payload as ObjectList;
            var objectLists = new List<ObjectList>();
            objectLists.Add(objectList);
            if (objectList != null && objectList.MsArchivingSchedule != null)
            {
                
                // Only the first schedule's parent GUID is read, so every schedule in the payload
                // is treated as belonging to that one server.
                string idx = objectList.MsArchivingSchedule[0].DbParentGuid;
                if (mediaServerArchivingScheduleViewModel.CurrentMediaServer != null)
                {
                    // The matching server's Children are cleared before InitArchivingSchedules
                    // rebuilds them, so entries missing from the reply are not left behind.
                    // Guid.Parse needs DbParentGuid to hold a GUID string.
                    var unitModel = mediaServerArchivingScheduleViewModel.MediaServers.ToList().FirstOrDefault(u => (u as UnitModel).UID == Guid.Parse(idx.ToString())) as UnitModel;
                    if (unitModel != null)
                    {
                        unitModel.Children.Clear();
                    }
                }
                this.MediaServerArchivingScheduleViewModel.InitArchivingSchedules(objectLists);
            }
            // Runs even when the payload has no schedules. Each displayed camera is disabled when
            // its UID appears in CameraUidListForRecordingserver and enabled otherwise, so a
            // camera already in that list cannot be picked for assignment.
            foreach (MediaServerModel camera in CamerasForSelectedMediaServer)
            {
                if (mediaServerArchivingScheduleViewModel.CameraUidListForRecordingserver.Exists(a => Guid.Parse(a.ToString()) == camera.UID))
                    camera.IsEnabled = false;
                else
                    camera.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same camera enabling as OnGetArchivingSchedule, but the schedules are merged through
        /// UpdateArchivingSchedules and no server's children are cleared first.
        /// </summary>
        private void OnUpdateArchivingSchedule(Message message)
        {
            var objectList = message.Payload as ObjectList;
            var objectLists = new List<ObjectList>();
            objectLists.Add(objectList);
            this.MediaServerArchivingScheduleViewModel.UpdateArchivingSchedules(objectLists);
            foreach (MediaServerModel camera in CamerasForSelectedMediaServer)
            {
                if (mediaServerArchivingScheduleViewModel.CameraUidListForRecordingserver.Exists(a => Guid.Parse(a.ToString()) == camera.UID))
                    camera.IsEnabled = false;
                else
                    camera.IsEnabled = true;
            }
        }

        /// <summary>
        /// Builds a new camera list only when both the nested view model's camera dictionary and
        /// dicMsCameras hold this UID; otherwise it returns an empty collection. Each camera gets
        /// the MsCamera whose DbGuid parses to its UID. Example: the dictionary lists cameras A and
        /// B but dicMsCameras holds only A's record, so both are returned and only A has camInfo
        /// set.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> GetCamerasForSelectedMediaServer(Guid UID)
        {
            ObservableCollection<EnhancedTreeViewItem> correspondingCameras = new ObservableCollection<EnhancedTreeViewItem>();
            if (mediaServerArchivingScheduleViewModel.dicCamerasInMediaServers.ContainsKey(UID))
            {
                if (dicMsCameras.ContainsKey(UID))
                {
                    var tempList = mediaServerArchivingScheduleViewModel.dicCamerasInMediaServers[UID].Select(e => new MediaServerModel(e, true));
                    correspondingCameras = new ObservableCollection<EnhancedTreeViewItem>(tempList);
                    MsCamera[] msCameras = dicMsCameras[UID];
                    foreach (MediaServerModel cameraModel in correspondingCameras)
                    {
                        MsCamera targetCamera = null;
                        if ((targetCamera = msCameras.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == cameraModel.UID)) != null)
                            cameraModel.camInfo = targetCamera;
                    }
                }
            }
            return correspondingCameras;
        }

        //OnUpdateUnitList와 OnGetUnitList는 원래 RecorderManagementViewModel에서 existing 레벨로 공유하는 메세지.
        //단순히 초기 구동시에 UpdateContainer를 위해 만들어진 메세지일 뿐이고, 이 프로그램에서 사용하는 Recorder들은 단 1개이며 video나 event에 조사되지 않으므로
        //이 프로그램 내 에서만 영향을 미침.
        protected void OnUpdateUnitList(Message message)
        {
            // Unit updates go to the nested view model first. Then only Camera entries are matched
            // by Uuid against the displayed list, and the matches receive the new name and
            // refreshed header images.
            var unitList = message.Payload as IEnumerable<BaseObj>;
            if (unitList != null)
            {
                mediaServerArchivingScheduleViewModel.UpdateUnitList(unitList);
            }
            if (unitList == null)
                return;

            var cameraList = unitList.Where(e => e is Camera);
            foreach (BaseUnit camera in cameraList)
            {
                UnitModel targetUnitModel = CMCommUtil.FindUnitModelByUID(CamerasForSelectedMediaServer, camera.Uuid);
                //TargetCameraModel이 null일 수 있는 경우가 많음. 원격지 카메라들도 모두 가져오지만, 일단 CamerasForSelectedMediaServer의 Source가 MediaServer의 Camera인 예외처리 해줌.
                if (targetUnitModel != null)
                {
                    targetUnitModel.Name = camera.Name;
                    targetUnitModel.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }

        /// <summary>
        /// Attaches each incoming record to the displayed camera whose UID matches its DbGuid, then
        /// caches the whole array under the DbParentGuid of its first record. That assumes every
        /// record in the array belongs to one server.
        /// </summary>
        protected void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if (objectList != null)
            {
                if (objectList.MsCamera != null)
                {
                    if (objectList.MsCamera.Length != 0)
                    {
                        foreach (var msCamera in objectList.MsCamera)
                        {
                            var targetUnitModel = CamerasForSelectedMediaServer.FirstOrDefault(c => (c as MediaServerModel).UID == Guid.Parse(msCamera.DbGuid.ToString())) as MediaServerModel;
                            if (targetUnitModel != null)
                            {
                                targetUnitModel.camInfo = msCamera;
                            }
                        }
                        // The old entry is removed first because Dictionary.Add throws on a
                        // duplicate key, so a repeated list for the same server replaces the
                        // cached array.
                        if (dicMsCameras.ContainsKey(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString())))
                            dicMsCameras.Remove(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                        dicMsCameras.Add(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()), objectList.MsCamera);
                        if (mediaServerArchivingScheduleViewModel.CurrentMediaServer != null)
                        {
                            if (mediaServerArchivingScheduleViewModel.CurrentMediaServer.UID == Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()))
                            {
                                // A list that already holds cameras is left as it is, since the
                                // loop above has updated those models' camInfo in place. Only an
                                // empty list for the current server is built from the cache.
                                if (CamerasForSelectedMediaServer.Count == 0)
                                {
                                    CamerasForSelectedMediaServer = GetCamerasForSelectedMediaServer(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                                    foreach (MediaServerModel camera in CamerasForSelectedMediaServer)
                                    {
                                        camera.Parent = rootCameraModel;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the nested view model applies the use-device-name option, each displayed camera is
        /// refreshed too. These models are separate objects built in
        /// GetCamerasForSelectedMediaServer.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            mediaServerArchivingScheduleViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < CamerasForSelectedMediaServer.Count; i++)
            {
                UnitModel unitModel = CamerasForSelectedMediaServer[i] as UnitModel;
                CMCommUtil.RefreshDeviceAndCameraName(unitModel);
            }
        }

        /// <summary>
        /// Requires a selected item, at least one picked camera and no more than one selected item;
        /// the last check reuses the no-camera message. Each failure shows a one-button warning and
        /// stops.
        /// </summary>
        private void AssignExecute()
        {
            if (mediaServerArchivingScheduleViewModel.SelectedItem == null)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_MEDIASERVER_DISK_SELECT");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, viewModel);
                return;
            }
            if (selectedCameras.Count == 0)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();                
                viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, viewModel);
                return;
            }
            if (mediaServerArchivingScheduleViewModel.SelectedItems.Count > 1)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, viewModel);
                return;
            }


            ObjectList objectList = new ObjectList();
            // Picked cameras that are already children of the selected item are left out. The rest
            // supply their camInfo records, so a camera already under that item is not added
            // again.
            objectList.MsCamera = selectedCameras.Where(e => CMCommUtil.FindUnitModelByUID(mediaServerArchivingScheduleViewModel.SelectedItem.Children, e.UID) == null).Select(e => e.camInfo.Copy<MsCamera>()).ToArray();
            tempSelectedCams = objectList.Copy<ObjectList>();
            // When every picked camera is already assigned, the array is empty and nothing is
            // sent, with no message to the user.
            if (objectList.MsCamera.Length != 0)
            {
                //옛날 방식으로는, MsArchiving Schedule에 copy된 uid 리스트에 선택된 카메라의 uid를 더하므로
                //ArchivingTargetRange가 파란색이 된다면 기존에 할당된 카메라들 - 선택한 모든 카메라 가 동시에 할당 되어버림.
                //따라서 관리 서버(CM)에게는 원래 있는 것에서 선택한 카메라를 새로 추가하여 모든 카메라들로 미디어서버의 아카이빙 스케줄을 만들어 MS에게 보냄.
                objectList.MsArchivingSchedule = new MsArchivingSchedule[4];
                // Only index 0 of the four-slot array is filled, with the selected schedule's
                // MsArchivingSchedule; the other three slots stay null.
                objectList.MsArchivingSchedule[0] = (mediaServerArchivingScheduleViewModel.SelectedItem as ArchivingScheduleModel).MsArchivingSchedule;
                List<Guid> mediaServerNewCameraUidList = new List<Guid>();
                if (objectList.MsArchivingSchedule[0].MsArchivingCameraUid == null)
                {
                    objectList.MsArchivingSchedule[0].MsArchivingCameraUid = new MsArchivingCameraUid[objectList.MsCamera.Length];
                }
                else
                {
                    // Existing UIDs are read in order, and reading stops at the first null entry.
                    // Entries after a null are therefore not carried into the rebuilt list.
                    List<MsArchivingCameraUid> copiedExistingCamera = objectList.MsArchivingSchedule[0].MsArchivingCameraUid.ToList().Copy<List<MsArchivingCameraUid>>();
                    foreach (MsArchivingCameraUid camOPM in copiedExistingCamera)
                    {
                        if (camOPM == null)
                        {
                            break;
                        }
                        mediaServerNewCameraUidList.Add(Guid.Parse(camOPM.DbCamGuid.ToString()));
                    }
                }
                
                foreach (MsCamera addedCamera in objectList.MsCamera)
                {
                    mediaServerNewCameraUidList.Add(Guid.Parse(addedCamera.DbGuid.ToString()));
                }
                // Example: existing entries A, B, null plus new camera C give the list A, B, C. A
                // three-element array is then rebuilt from new MsArchivingCameraUid objects
                // holding each GUID's string form.
                objectList.MsArchivingSchedule[0].MsArchivingCameraUid = new MsArchivingCameraUid[mediaServerNewCameraUidList.Count()];
                int index = 0;
                foreach (Guid uid in mediaServerNewCameraUidList)
                {
                    MsArchivingCameraUid msArchivingCameraUid = new MsArchivingCameraUid();
                    msArchivingCameraUid.DbCamGuid = uid.ToString();
                    objectList.MsArchivingSchedule[0].MsArchivingCameraUid[index++] = msArchivingCameraUid;
                }
                // Sent as a Set under the same sub-request type that OnSelectedUnitChanged uses
                // with Get.
                this.configMan.RequestCall(REQ_TYPE.Set, SUB_REQ_TYPE.GetArchivingScheduleCameraReg, objectList);
            }
            
        }
        
        //assign과 거의 유사함.
        private void DeassignExecute()
        {


            // Requires a selection in which every selected item is a CAMERA channel; the
            // no-selection case reuses the no-camera message.
            if (mediaServerArchivingScheduleViewModel.SelectedItem == null)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, viewModel);
                return;
            }

            if (mediaServerArchivingScheduleViewModel.SelectedItems.FirstOrDefault(m => !(m.BaseUnit.ChannelType == CHANNEL_TYPE.CAMERA)) != null)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_ONLY_CAMERA_CAN_DEASSIGN");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, viewModel);
                return;
            }

            MsArchivingSchedule[] array = new MsArchivingSchedule[4];
            // The schedule comes from the parent of SelectedItem alone. Selected cameras are
            // removed only from that schedule's list, and UIDs not found in it have no effect.
            array[0] = (mediaServerArchivingScheduleViewModel.SelectedItem.Parent as ArchivingScheduleModel).MsArchivingSchedule;
            List<MsArchivingCameraUid> msArchivingCameraUid = new List<MsArchivingCameraUid>();
            List<string> deassignCamUids = new List<string>();
            // Selected items are cast to ArchivingScheduleModel and collected until the first
            // null. Their UIDs become strings through Guid.ToString, which gives the lowercase
            // hyphenated form.
            foreach (ArchivingScheduleModel selectedModel in mediaServerArchivingScheduleViewModel.SelectedItems)
            {
                if (selectedModel == null)
                {
                    break;
                }
                deassignCamUids.Add(selectedModel.UID.ToString());
            }
            List<string> copiedCameraUidList = new List<string>();
            foreach (MsArchivingCameraUid archivingCameraUid in (mediaServerArchivingScheduleViewModel.SelectedItem.Parent as ArchivingScheduleModel).MsArchivingSchedule.MsArchivingCameraUid)
            {
                if (archivingCameraUid == null)
                {
                    break;
                }
                copiedCameraUidList.Add(archivingCameraUid.DbCamGuid);
            }
            // Removal compares strings exactly, so a stored DbCamGuid matches only when its text
            // equals that form. Example: stored a, b, c with b selected leaves a, c, and a
            // two-element array is rebuilt.
            copiedCameraUidList.RemoveAll(a => a == deassignCamUids.FirstOrDefault(b => (b == a)));
            array[0].MsArchivingCameraUid = new MsArchivingCameraUid[copiedCameraUidList.Count];
            for (int i = 0; i < copiedCameraUidList.Count; i++)
            {
                array[0].MsArchivingCameraUid[i] = new MsArchivingCameraUid();
                array[0].MsArchivingCameraUid[i].DbCamGuid = copiedCameraUidList[i];
            }
            
            // Unlike AssignExecute, the request carries only the schedule array and no MsCamera
            // records.
            ObjectList objectList = new ObjectList();
            objectList.MsArchivingSchedule = array;
            this.configMan.RequestCall(REQ_TYPE.Set, SUB_REQ_TYPE.GetArchivingScheduleCameraReg, objectList);
            
        }

        private ObjectList tempSelectedCams;
        /// <summary>
        /// Called by the nested view model on each selection change. Both models are walked up
        /// through Parent until modelType equals the enum's default value, which gives their
        /// server-level ancestors. The camera list is rebuilt only when either side is null or the
        /// two ancestors have different UIDs, so moving between items under the same server leaves
        /// the list as it is. It always returns null.
        /// </summary>
        private object OnChangeMediaServerModelSelection(MediaServerModel oldModel, MediaServerModel newModel)
        {
            MediaServerModel originOldModel = oldModel;
            MediaServerModel originNewModel = newModel;
            bool bModelChanged = false;
            if (originNewModel == null)
                bModelChanged = true;
            else
            {
                while (originNewModel.modelType != default(MediaServerModel.MEDIASERVERMODELTYPE))
                {
                    originNewModel = originNewModel.Parent as MediaServerModel;
                }

                if (originOldModel == null)
                    bModelChanged = true;
                else
                {
                    while (originOldModel.modelType != default(MediaServerModel.MEDIASERVERMODELTYPE))
                    {
                        originOldModel = originOldModel.Parent as MediaServerModel;
                    }
                    if (originOldModel.UID != originNewModel.UID)
                        bModelChanged = true;
                }

            }

            if (bModelChanged)
            {
                ObservableCollection<EnhancedTreeViewItem> tmpVal = new ObservableCollection<EnhancedTreeViewItem>();
                // A null new selection replaces the list with an empty collection.
                if (originNewModel != null)
                {
                    tmpVal = GetCamerasForSelectedMediaServer(originNewModel.UID);
                }

                CamerasForSelectedMediaServer = tmpVal;

                // Re-parents each camera to rootCameraModel, as OnGetMediaServerCameraList does
                // after building a list.
                foreach (MediaServerModel camera in CamerasForSelectedMediaServer)
                {
                    camera.Parent = rootCameraModel;
                }


            }

            return null;
        }

        #region Command
        /// <summary>
        /// Each read of AssignCommand or DeassignCommand builds a new RelayCommand around the
        /// matching execute method, with no can-execute check supplied here.
        /// </summary>
        public ICommand AssignCommand
        {
            get { return new RelayCommand(AssignExecute); }
        }

        public ICommand DeassignCommand
        {
            get { return new RelayCommand(DeassignExecute); }
        }

        #endregion
    }
}
