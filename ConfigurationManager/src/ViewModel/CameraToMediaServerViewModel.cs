/*
 * Runs the configuration screen that assigns cameras to the recording disks of media servers,
 * keeping a media server tree (held by AssignmentMediaServerViewModel) and a camera table for the
 * currently selected server in step with server replies. StartService registers messenger handlers
 * and then queries recorders. Replies chain onward: the unit list triggers a camera list query,
 * and disk info triggers a per-server camera info query. Camera lists are cached per server in
 * dicMsCameras, and the camera table is rebuilt from that cache whenever the selection moves to a
 * different server. The assign and deassign commands edit each camera's Disk bitmask and send an
 * UPDATE request, with the loading indicator shown until the OnUpdateMSCameraInfo reply.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using LogLib;
using CommonLib;
using CommonLib.Channels;
using Unity;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using System.Windows;
using System.Collections.Generic;
using DataManMS.Enumerations;

namespace ConfigurationManager.ViewModel
{
    public class CameraToMediaServerViewModel : ConfigViewModel
    {
        #region Attributes

        /// <summary>
        /// Media server tree view model; its selection callback is wired to
        /// OnChangeMediaServerModelSelection in the constructor, which is what drives rebuilding of
        /// the camera table.
        /// </summary>
        AssignmentMediaServerViewModel assignmentMediaServerViewModel;

        /// <summary>
        /// Backing field for Instance, created on the first read of that property.
        /// </summary>
        static CameraToMediaServerViewModel instance;
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        System.Windows.Threading.Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Camera info lists keyed by the parent media server's Guid; OnGetMediaServerCameraList
        /// replaces a server's entry with each new list, and GetCamerasForSelectedMediaServer reads
        /// it to fill camInfo on table rows.
        /// </summary>
        Dictionary<Guid, MsCamera[]> dicMsCameras; 
        /// <summary>
        /// Root node that owns the camera table: its Children collection is the table, and every
        /// row placed there is given this node as Parent.
        /// </summary>
        MediaServerModel rootCameraModel;
        /// <summary>
        /// Cameras picked in the camera table; AssignExecute assigns these to the selected disk.
        /// </summary>
        ObservableCollection<MediaServerModel> selectedCameras; //select assign table

        ObservableCollection<MediaServerModel> tempSelectedCameras;
        /// <summary>
        /// Last assign request, sent again as an UPDATE when the user answers the 1097 dialog with
        /// false.
        /// </summary>
        ObjectList tempSelectedCams;
        #endregion

        #region Properties
        public AssignmentMediaServerViewModel AssignmentMediaServerViewModel
        {
            get
            {
                return assignmentMediaServerViewModel;
            }
            set
            {
                assignmentMediaServerViewModel = value;
                RaisePropertyChanged("AssignmentMediaServerViewModel");
            }
        }

        public static CameraToMediaServerViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new CameraToMediaServerViewModel();
                return instance;
            }
        }

        //Model for camera table
        public ObservableCollection<EnhancedTreeViewItem> CamerasForSelectedMediaServer
        {
            get
            {
                return rootCameraModel.Children;
            }
            set
            {
                rootCameraModel.Children = value;
                RaisePropertyChanged("CamerasForSelectedMediaServer");
            }
        }
        
        public ObservableCollection<MediaServerModel> SelectedCameras
        {
            get
            {
                return selectedCameras;
            }
            set
            {
                selectedCameras = value;
                RaisePropertyChanged("SelectedCameras");
            }
        }
        #endregion


        #region Command
        /// <summary>
        /// Handlers are registered before the recorder query at the end is sent, so replies to it
        /// find their handlers in place.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerDiskInfo", OnGetMediaServerDiskInfo);
            messenger.Messenger.Register<Message>("GetMediaServerCameraList",
                                    x => OnGetMediaServerCameraList(x.Payload as ObjectList));
            // The payload must be a two-element array of the returned ObjectList and a RES_CODE;
            // any other shape is ignored. SUCCESS applies the update and clears the loading
            // indicator, code 1097 asks the user first, and other codes are not handled here.
            messenger.Messenger.Register<Message>("OnUpdateMSCameraInfo", m =>
            {
                object[] rd = m.Payload as object[];
                if(rd != null && rd.Length == 2)
                {
                    if((RES_CODE)rd[1] == RES_CODE.SUCCESS)
                    {
                        OnUpdateMediaServerCameraInfo((ObjectList)rd[0]);
                        messenger.DoLoading(false);
                    }
                    else if((int)(RES_CODE)rd[1] == 1097)
                    {
                        TwoBtnMessageViewModel vm = new TwoBtnMessageViewModel();
                        vm.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_ARB_RECORDING_PERFORMANCE_POPUP");
                        vm.MessageType = IMAGE_TYPE.INFO_ICON;
                        // True applies rd[0] like a success. False resends the stored
                        // tempSelectedCams and keeps loading on while waiting for that reply.
                        bool result = dialog.ShowDialog(this, vm).Value;
                        if (!result)
                        {
                            // Nothing is resent when the stored request is null or holds no
                            // cameras.
                            if(tempSelectedCams != null 
                                && tempSelectedCams.MsCamera.Count() != 0)
                            {
                                configMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.RS_MS_CAN_INFO, tempSelectedCams);
                                messenger.DoLoading(true);
                            }
                        }
                        else
                        {
                            OnUpdateMediaServerCameraInfo((ObjectList)rd[0]);
                            messenger.DoLoading(false);
                        }
                    }
                }
            });
            
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", OnGetMediaServerInfoFromRepository);
            messenger.Messenger.Register<Message>("EventOfMsCamInfo", m =>
            {
                OnUpdateMediaServerCameraInfo(m.Payload as ObjectList);
            });
            messenger.Messenger.Register<Message>("EventOfRsDiskInfo", OnEventOfRsDiskInfo);
            messenger.Messenger.Register<Message>("OnUpdateRSDiskInfo", OnUpdateRecordingServerDiskInfo);

            // Fresh temporary state on each start, so a resend never uses a request from an
            // earlier session.
            tempSelectedCameras = new ObservableCollection<MediaServerModel>();
            tempSelectedCams = new ObjectList();
            configMan.RequestCall(REQ_TYPE.QUERY, SUB_REQ_TYPE.RECORDER, new List<BaseObj>());
        }

        /// <summary>
        /// Removes this view model's messenger registrations, so no replies reach it until
        /// StartService runs again.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Resolves the services from the application container and creates the tree view model
        /// with its selection callback. The root model wraps a recorder with an empty Guid and is
        /// built with isCamera false.
        /// </summary>
        public CameraToMediaServerViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentMediaServerViewModel = new AssignmentMediaServerViewModel();
            assignmentMediaServerViewModel.DoSomethingWhenSelectionChange = this.OnChangeMediaServerModelSelection;
            dicMsCameras = new Dictionary<Guid, MsCamera[]>();
            mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            selectedCameras = new ObservableCollection<MediaServerModel>();
            rootCameraModel = new MediaServerModel(new Recorder(Guid.Empty), isCamera: false);
            tempSelectedCameras = new ObservableCollection<MediaServerModel>();
            tempSelectedCams = new ObjectList();
        }

        /// <summary>
        /// Always false, because assign and deassign changes are sent to the server as soon as the
        /// commands run, leaving nothing pending to save.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Builds the server tree from the unit list. When at least one media server results, it
        /// asks for the RS camera list, whose replies arrive through GetMediaServerCameraList. It
        /// then deregisters itself, so later GetUnitList messages are ignored until StartService
        /// registers it again.
        /// </summary>
        void OnGetUnitList(Message message)
        {
            var units = message.Payload as List<BaseObj>;
            if (units != null) assignmentMediaServerViewModel.SetMediaServerModels(units);

            if (assignmentMediaServerViewModel.MediaServers != null)
            {
                if (assignmentMediaServerViewModel.MediaServers.Count > 0)
                {
                    configMan.RequestCall(REQ_TYPE.QUERY, SUB_REQ_TYPE.RS_CAMERA_LIST, new object());
                }
            }

            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Loads cached repository data for each server: only disks with status VNDS_CURRENT go
        /// into the tree, and camera lists go through the same path as live
        /// GetMediaServerCameraList replies. Null entries and empty arrays are skipped.
        /// </summary>
        void OnGetMediaServerInfoFromRepository(Message message)
        {
            var objectLists = message.Payload as List<ObjectList>;
            if (objectLists != null)
            {
                foreach (var objectList in objectLists)
                {
                    if (objectList != null)
                    {
                        if (objectList.DiskInfo != null && objectList.DiskInfo.Count() != 0)
                            assignmentMediaServerViewModel.SetDiskInfoModels(objectList.DiskInfo,
                                                                                new List<DataManMS.Enumerations.DISK_STATUS>
                                                                                    {DataManMS.Enumerations.DISK_STATUS.VNDS_CURRENT});

                        if (objectList.MsCamera != null && objectList.MsCamera.Count() != 0)
                            OnGetMediaServerCameraList(objectList);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a server's disk children in step with a single disk status change. A VNDS_USEABLE
        /// disk is removed by name, and a VNDS_CURRENT disk is added if it is absent; other
        /// statuses are ignored. The parent is found by comparing its UID with DbParentGuid parsed
        /// from its string form.
        /// </summary>
        void OnUpdateRecordingServerDiskInfo(Message message)
        {
            var diskInfo = message.Payload as DiskInfo;
            if (diskInfo != null)
            {
                var parentModel = (MediaServerModel)assignmentMediaServerViewModel.MediaServers.FirstOrDefault(r => ((MediaServerModel)r).UID == Guid.Parse(diskInfo.DbParentGuid.ToString()));
                if (parentModel != null)
                {
                    if (diskInfo.DiskStatus == (uint)DISK_STATUS.VNDS_USEABLE)
                    {
                        var updateModel = (MediaServerModel)parentModel.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName == diskInfo.DiskName);
                        if (updateModel != null)
                        {
                            parentModel.Children.Remove(updateModel);
                        }
                    }
                    else if (diskInfo.DiskStatus == (uint)DISK_STATUS.VNDS_CURRENT)
                    {
                        var updateModel = (MediaServerModel)parentModel.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName == diskInfo.DiskName);
                        if (updateModel == null)
                        {
                            updateModel = new MediaServerModel(diskInfo);
                            // Keeps disks ordered by the first character of their names. With
                            // children "C:" and "E:", a new "D:" finds "E:" at index 1 and is
                            // inserted there. With "F:", no child is greater, IndexOf(null) gives
                            // -1, and the disk is appended.
                            int replaceIndex = parentModel.Children.IndexOf(parentModel.Children.FirstOrDefault(d => ((MediaServerModel)d).diskInfo.DiskName.ToCharArray()[0] > diskInfo.DiskName.ToCharArray()[0]));
                            if (replaceIndex >= 0)
                                parentModel.Children.Insert(replaceIndex,updateModel);
                            else
                                parentModel.Children.Add(updateModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies changed camera info to the server tree first. Rows in the camera table are only
        /// touched when the first row's ParentUuid equals the ObjectList's DbGuid, so updates for
        /// other servers leave the table alone. Rows are matched by UID and get the new camInfo
        /// plus a name refresh. Exceptions are logged as two debug lines and swallowed.
        /// </summary>
        protected void OnUpdateMediaServerCameraInfo(ObjectList objList)
        {
            
            try
            {
                if (objList != null)
                {
                    if (objList.MsCamera != null && objList.MsCamera.Count() != 0)
                    {
                        assignmentMediaServerViewModel.UpdateCameraModels(objList.MsCamera);
                        if (CamerasForSelectedMediaServer.Count > 0)
                        {
                            if (Guid.Parse(objList.DbGuid.ToString()) == ((MediaServerModel)CamerasForSelectedMediaServer[0]).ParentUuid)
                            {
                                foreach (MediaServerModel cameraForSelectedMediaServer in CamerasForSelectedMediaServer)
                                {
                                    MsCamera changeCam = objList.MsCamera.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == cameraForSelectedMediaServer.UID);
                                    if (changeCam != null) 
                                    {
                                        cameraForSelectedMediaServer.camInfo = changeCam;
                                        cameraForSelectedMediaServer.RefreshName();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, string.Format("CameraToMediaServerViewModel.OnUpdateMediaServerCameraInfo() objectList.MsCamera count: {0}", objList.MsCamera.Count().ToString()), SUB_LOG_TYPE.IMPORTANT);
                LogManager.OutputDebugString(1, this, string.Format("CameraToMediaServerViewModel.OnUpdateMediaServerCameraInfo() Stack Trace" + ex.StackTrace.ToString(), SUB_LOG_TYPE.IMPORTANT));
            }


        }

        /// <summary>
        /// Narrows the payload's DiskInfo to VNDS_CURRENT disks, replacing the array on the
        /// received object itself, before the tree updates its disk models.
        /// </summary>
        protected void OnEventOfRsDiskInfo(Message message)
        {
            var receiveObj = message.Payload as ObjectList;
            if (receiveObj != null)
            {
                if (receiveObj.DiskInfo != null)
                {
                    receiveObj.DiskInfo = receiveObj.DiskInfo.Where(e => e.DiskStatus == (uint)DISK_STATUS.VNDS_CURRENT).ToArray();
                    assignmentMediaServerViewModel.UpdateDiskModels(receiveObj);
                }
            }
        }
        /// <summary>
        /// Passes renamed or changed units to the server tree. Then, for each Camera unit, the
        /// matching row in the camera table takes the new name and refreshes its header images.
        /// </summary>
        protected void OnUpdateUnitList(Message message)
        {
            var units = message.Payload as IEnumerable<BaseObj>;
            if(units != null)
            {
                assignmentMediaServerViewModel.UpdateUnitList(units);
            }
            var cameras = from e in units where e is Camera select e;
            foreach(BaseUnit u in cameras)
            {
                var inUnit = CMCommUtil.FindUnitModelByUID(CamerasForSelectedMediaServer, u.Uuid);
                if(inUnit != null)
                {
                    inUnit.Name = u.Name;
                    inUnit.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }

        /// <summary>
        /// Stores the server's current disks, then queries camera info for just that server
        /// (RS_MS_CAN_INFO_EACH) once it is found in the tree. This is the step that chains disk
        /// info to camera info.
        /// </summary>
        protected void OnGetMediaServerDiskInfo(Message message)
        {
            var diskInfosForMediaServers = message.Payload as DiskInfoList;
            if (diskInfosForMediaServers == null) return;
            assignmentMediaServerViewModel.SetDiskInfoModels(diskInfosForMediaServers.DiskInfo,
                                                                        new List<DataManMS.Enumerations.DISK_STATUS> { DataManMS.Enumerations.DISK_STATUS.VNDS_CURRENT });
            var mediaServerModel = assignmentMediaServerViewModel.MediaServers.FirstOrDefault(m =>
                                                                                ((MediaServerModel)m).UID == Guid.Parse(diskInfosForMediaServers.DbParentGuid.ToString()));
            if (mediaServerModel != null)
            {
                configMan.RequestCall(REQ_TYPE.QUERY, SUB_REQ_TYPE.RS_MS_CAN_INFO_EACH, new List<BaseObj>() { mediaServerModel.Unit });
            }
        }

        /// <summary>
        /// Treats every camera in the list as belonging to the server in MsCamera[0].DbParentGuid,
        /// which is used as the cache key. Rows already in the table receive the new camInfo. The
        /// table is built from the cache only when that server is the current one and the table is
        /// still empty.
        /// </summary>
        protected void OnGetMediaServerCameraList(ObjectList objectList)
        {
            if (objectList != null)
            {
                if (objectList.MsCamera != null && objectList.MsCamera.Count() != 0)
                {
                    assignmentMediaServerViewModel.SetCameraModels(objectList.MsCamera);

                    foreach(var msCamera in objectList.MsCamera)
                    {
                        MediaServerModel camModel = CamerasForSelectedMediaServer.FirstOrDefault(c => ((MediaServerModel)c).UID == Guid.Parse(msCamera.DbGuid.ToString())) as MediaServerModel;
                        if(camModel != null)
                        {
                            camModel.camInfo = msCamera;
                        }
                    }

                    // Removing and then adding overwrites the server's entry, so Add never meets
                    // an existing key.
                    if (dicMsCameras.ContainsKey(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()))) dicMsCameras.Remove(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                    dicMsCameras.Add(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()), objectList.MsCamera);
                    if (assignmentMediaServerViewModel.CurrentMediaServer != null)
                    {
                        if (assignmentMediaServerViewModel.CurrentMediaServer.UID == Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()))
                        {
                            if (CamerasForSelectedMediaServer.Count == 0)
                            {
                                CamerasForSelectedMediaServer = GetCamerasForSelectedMediaServer(Guid.Parse(objectList.MsCamera[0].DbParentGuid.ToString()));
                                foreach (MediaServerModel child in CamerasForSelectedMediaServer)
                                {
                                    child.Parent = rootCameraModel;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the camera table only when the selected media server changes. Both the old and
        /// new nodes climb the Parent chain to their MEDIASERVER ancestor, so moving from disk C of
        /// server A to a camera under disk D of A compares A with A and keeps the table. The return
        /// value is always null.
        /// </summary>
        object OnChangeMediaServerModelSelection(MediaServerModel oldModel, MediaServerModel newModel)
        {
            MediaServerModel oldTemp = oldModel;
            MediaServerModel newTemp = newModel;
            bool isParentChanged = false;

            // With nothing selected the table is cleared, because cams stays an empty collection.
            if (newTemp == null) isParentChanged = true;
            else
            {
                while (newTemp.modelType != MediaServerModel.ModelType.MEDIASERVER) newTemp = (MediaServerModel)newTemp.Parent;
                if (oldTemp == null) isParentChanged = true;
                else
                {
                    while (oldTemp.modelType != MediaServerModel.ModelType.MEDIASERVER) oldTemp = (MediaServerModel)oldTemp.Parent;
                    if (oldTemp.UID != newTemp.UID) isParentChanged = true;
                }
            }

            if (isParentChanged)
            {
                var cams = new ObservableCollection<EnhancedTreeViewItem>();
                
                if (newTemp != null)
                {
                    cams = GetCamerasForSelectedMediaServer(newTemp.UID);
                }

                CamerasForSelectedMediaServer = cams;
                foreach (MediaServerModel child in CamerasForSelectedMediaServer)
                {
                    child.Parent = rootCameraModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds new table rows for a server, sorted by CreateTime. The server must be in both the
        /// tree's dicCamerasInMediaServers and the local dicMsCameras cache, otherwise an empty
        /// collection is returned. Each row gets the cached MsCamera whose DbGuid matches its UID.
        /// Callers set Parent on the returned rows.
        /// </summary>
        ObservableCollection<EnhancedTreeViewItem> GetCamerasForSelectedMediaServer(Guid UID)
        {
            var collection = new ObservableCollection<EnhancedTreeViewItem>();
            if (assignmentMediaServerViewModel.dicCamerasInMediaServers.ContainsKey(UID))
            {
                if (dicMsCameras.ContainsKey(UID))
                {
                    var camResult = (from e in assignmentMediaServerViewModel.dicCamerasInMediaServers[UID] orderby e.CreateTime select new MediaServerModel(e, true));
                    collection = new ObservableCollection<EnhancedTreeViewItem>(camResult);

                    var msCamList = dicMsCameras[UID];
                    foreach (EnhancedTreeViewItem child in collection)
                    {
                        var cameraModel = (MediaServerModel)child;
                        MsCamera item = null;
                        if ((item = msCamList.FirstOrDefault(c => Guid.Parse(c.DbGuid.ToString()) == cameraModel.UID)) != null) cameraModel.camInfo = item;
                    }
                }
            }
            return collection;
        }
        /// <summary>
        /// Reapplies the device-name option to both the server tree and every row of the camera
        /// table.
        /// </summary>
        void OnChangeUseDeviceNameOption(Message message)
        {
            assignmentMediaServerViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int index = 0; index < CamerasForSelectedMediaServer.Count; ++index)
            {
                var cam = (UnitModel)CamerasForSelectedMediaServer[index];
                CMCommUtil.RefreshDeviceAndCameraName(cam);
            }
        }

        #endregion

        #region ICommand
        /// <summary>
        /// Requires a DISK node to be selected and at least one camera to be picked; otherwise a
        /// warning dialog is shown and nothing is sent. Cameras already under the chosen disk are
        /// left out, and the request is sent only when some camera remains.
        /// </summary>
        void AssignExecute()
        {
            if (assignmentMediaServerViewModel.SelectedMediaServerModel == null || 
                assignmentMediaServerViewModel.SelectedMediaServerModel.modelType != MediaServerModel.ModelType.DISK)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_MEDIASERVER_DISK_SELECT");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else if (selectedCameras.Count == 0)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else
            {
                var cs = new ObjectList();
                //the selected camera is not in the mediaserver's children list
                cs.MsCamera = (from e in selectedCameras where CMCommUtil.FindUnitModelByUID(assignmentMediaServerViewModel.SelectedMediaServerModel.Children, e.UID) == null select e.camInfo.Copy<MsCamera>()).ToArray();
                tempSelectedCams = cs.Copy<ObjectList>();
                if (cs.MsCamera.Count() != 0)
                {
                    for (int ii = 0; ii < cs.MsCamera.Count(); ++ii)
                    {
                        // Searches the 26 drive bits for the first VNPE_DRIVE_INDEX whose name
                        // occurs in the disk's name and ORs that bit into the camera's mask; index
                        // 3, for example, gives value 8. If no name matches, the mask stays as it
                        // is.
                        for (int index = 0; index < 26; ++index)
                        {
                            VNPE_DRIVE_INDEX drive = (VNPE_DRIVE_INDEX)(1 << index);
                            if (assignmentMediaServerViewModel.SelectedMediaServerModel.diskInfo.DiskName.Contains(drive.ToString()))
                            {
                                cs.MsCamera[ii].Disk |= (uint)drive;
                                break;
                            }
                        }
                    }

                    configMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.RS_MS_CAN_INFO, cs);
                    messenger.DoLoading(true);
                }
            }
        }
        /// <summary>
        /// Accepts only a non-empty selection made up entirely of CAMERA nodes whose ParentUuid is
        /// the same, with a distinct warning for each failure. The nested FirstOrDefault finds any
        /// selected node for which some other selected node has a different ParentUuid.
        /// </summary>
        void DeassignExecute()
        {
            if (assignmentMediaServerViewModel.SelectedMediaServerModels.Count == 0)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_NO_CAMERA_SELECT");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else if (assignmentMediaServerViewModel.SelectedMediaServerModels.FirstOrDefault(m => m.modelType != MediaServerModel.ModelType.CAMERA) != null)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_ONLY_CAMERA_CAN_DEASSIGN");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else if (assignmentMediaServerViewModel.SelectedMediaServerModels.Count > 1 && 
                        assignmentMediaServerViewModel.SelectedMediaServerModels.FirstOrDefault(m =>
                                                                                                assignmentMediaServerViewModel.SelectedMediaServerModels.FirstOrDefault(c => c.ParentUuid != m.ParentUuid) != null) != null)
            {
                var vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_ONLY_ONE_MEDIASERVER_CAN_DEASSIGN");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else
            {
                var cs = new List<MsCamera>();
                // A camera selected under several disks is found again in cs by DbGuid, so all of
                // its disk bits are toggled on the same MsCamera object.
                foreach (var deassignCamera in assignmentMediaServerViewModel.SelectedMediaServerModels)
                {
                    MsCamera temp = null;
                    if ((temp = cs.FirstOrDefault(c => c.DbGuid == deassignCamera.camInfo.DbGuid)) == null)
                    {
                        temp = deassignCamera.camInfo;
                    }
                    for (int index = 0; index < 26; ++index)
                    {
                        VNPE_DRIVE_INDEX drive = (VNPE_DRIVE_INDEX)(1 << index);
                        if (((MediaServerModel)deassignCamera.Parent).diskInfo.DiskName.Contains(drive.ToString()))
                        {
                            // XOR toggles the bit of the disk the camera sits under, which removes
                            // the camera from that disk in its mask.
                            temp.Disk ^= (uint)drive;
                            cs.Add(temp);
                            break;
                        }
                    }
                }

                var objList = new ObjectList();
                objList.MsCamera = cs.ToArray();
                configMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.RS_MS_CAN_INFO, objList);
                messenger.DoLoading(true);
            }
        }

        /// <summary>
        /// Each read creates a new RelayCommand. All checks happen inside AssignExecute, which
        /// reports problems through dialogs.
        /// </summary>
        public ICommand AssignCommand
        {
            get
            {
                return new RelayCommand(AssignExecute);
            }
        }


        /// <summary>
        /// Works like AssignCommand, with DeassignExecute performing its own checks.
        /// </summary>
        public ICommand DeassignCommand
        {
            get
            {
                return new RelayCommand(DeassignExecute);
            }
        }
        #endregion
    }
}
