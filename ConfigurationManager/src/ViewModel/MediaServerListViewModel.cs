/*
 * Keeps the media server configuration page in step with the server: it registers handlers for
 * messenger notifications, sends requests through the configuration manager, and feeds the replies
 * into the nested assignment view model and into the disk list of the selected server.
 * StartService must run before any replies can arrive, and StopService removes every handler
 * again. Choosing a server in the tree asks for its recording info, camera list and disk list.
 * Apply sends the recording settings, the disks that are not detached and the SSL configuration.
 * The recording key is encrypted before sending and decrypted on arrival, and a loading overlay
 * stays up until the SSL update comes back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;
using LogLib;
using System.Windows.Threading;
using DataManMS.Enumerations;
using System.Windows;

namespace ConfigurationManager.ViewModel
{
    public class MediaServerListViewModel : ConfigViewModel
    {
        /// <summary>
        /// Services resolved from the application container in the constructor; every request and
        /// notification in this class goes through them.
        /// </summary>
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Owns the server tree and the current selection; its selection-change callback is wired
        /// to this class in the constructor.
        /// </summary>
        AssignmentMediaServerViewModel assignmentMediaServerViewModel;
        /// <summary>
        /// Disks of the current server as shown in the view. The message handlers edit this list in
        /// place or replace it, and they count only its disks that are not detached when building a
        /// request.
        /// </summary>
        List<MediaServerModel> disksOfSelectedMediaServer;
        bool ssmUseSSL;
        public AssignmentMediaServerViewModel AssignmentMediaServerViewModel { 
            get { return assignmentMediaServerViewModel; } 
            set { 
                assignmentMediaServerViewModel= value;
                RaisePropertyChanged("AssignmentMediaServerViewModel");
            }
        }
        public List<MediaServerModel> DisksOfSelectedMediaServer
        {
            get { return disksOfSelectedMediaServer; }
            set
            {
                disksOfSelectedMediaServer = value;
                RaisePropertyChanged("DisksOfSelectedMediaServer");
            }
        }
        
        public bool IsRecordingEncryption
        {
            // Re-checks the license on every read, so the value follows the license state and is
            // never cached.
            get { return CommonLib.LicenseHandler.CheckActivation(LICENSE_CAP.RECORDING_ENCRYPTION); }
        }

        /// <summary>
        /// Filled only by ResGetSSLOption: the first SSLInformation entry with option 0 gives
        /// false, and any other value gives true.
        /// </summary>
        public bool SSMUseSSL
        {
            get { return ssmUseSSL; }
            set
            {
                ssmUseSSL = value;
                RaisePropertyChanged("SSMUseSSL");
            }
        }

        private static MediaServerListViewModel instance;
        /// <summary>
        /// Creates one shared instance on first access. The constructor is public, though, so other
        /// instances can still be made.
        /// </summary>
        public static MediaServerListViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new MediaServerListViewModel();

                return instance;
            }
        }
        public ICommand RefreshCommand
        {
            // Each read wraps RefreshExecute in a new RelayCommand.
            get { return new RelayCommand(RefreshExecute); }
        }

        /// <summary>
        /// Needs a current server, since its Unit is read without a null check. The shown list is
        /// emptied right away, and the disk list request is answered through the messenger rather
        /// than returned here.
        /// </summary>
        void RefreshExecute()
        {
            DisksOfSelectedMediaServer = new List<MediaServerModel>();
            List<BaseObj> baseObjs = new List<BaseObj>();
            baseObjs.Add(assignmentMediaServerViewModel.CurrentMediaServer.Unit);
            configMan.RequestCall(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_RS_GET_MS_DISK_LIST, (IEnumerable<BaseObj>)baseObjs);
        }

        public override void StartService()
        {
            // Handlers are registered before the requests below go out, so their replies have a
            // receiver.
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("GetMediaServerDiskInfo", OnGetMediaServerDiskInfo);
            messenger.Messenger.Register<Message>("GetMediaServerRecordInfo", OnGetMediaServerRecordingInfo);
            messenger.Messenger.Register<Message>("GetMediaServerCameraList", OnGetMediaServerCameraList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("GetMediaServerInfoFromRepository", OnGetMediaServerInfoFromRepository);
            messenger.Messenger.Register<Message>("EventOfMsCamInfo", OnEventOfRsCamInfo);
            messenger.Messenger.Register<Message>("EventOfRsDiskInfo", OnEventOfRsDiskInfo);
            messenger.Messenger.Register<Message>("OnUpdateRSDiskInfo", OnUpdateRecordingServerDiskInfo);
            messenger.Messenger.Register<Message>("ResGetSSLOption", ResGetSSLOption);
            messenger.Messenger.Register<Message>("UpdateRecordingServerSSLoption", OnUpdateRecordingServerSSLoption);

           
            // Asks for the common options and then for the SSL option; the SSL reply comes back as
            // "ResGetSSLOption".
            configMan.RequestCall(REQ_TYPE.CM_MS, SUB_REQ_TYPE.GET_ALL_COMMON_OPTION, new List<BaseObj>());

            configMan.RequestCall(REQ_TYPE.TL_EXT_SSM, (SUB_REQ_TYPE)GUI.SSM.Common.SUB_REQ_TYPE.TL_GET_SSL_OPTION, new List<BaseObj>());
        }

        public override void StopService()
        {
            // Removes every registration this instance made, all the handlers from StartService
            // included.
            messenger.Messenger.DeRegister(this);
        }
        /// <summary>
        /// Number of disk updates still awaited from the server. Apply and
        /// OnUpdateRecordingServerDiskInfo set it to the count of disks that are not detached, and
        /// each "OnUpdateRSDiskInfo" message lowers it by one.
        /// </summary>
        uint countOfRSDiskUpdateRequest = 0;
        /// <summary>
        /// Set when Apply sends disks, and cleared when the SSL option update arrives, which also
        /// closes the loading overlay.
        /// </summary>
        bool isLoading = false;
        /// <summary>
        /// Records the RecInfo object whose key was last encrypted, together with the encrypted
        /// string, so the same key is not encrypted a second time.
        /// </summary>
        RecordInfo encryptedRecInfo;
        string encryptedRecKey;

        private bool IsRecKeyEncrypted(RecordInfo recInfo)
        {
            // True only when this exact object was encrypted before and its key still equals the
            // stored result. A new RecInfo, or a key edited since then, counts as plain text.
            return ReferenceEquals(recInfo, encryptedRecInfo) && recInfo.RecEncryptKey == encryptedRecKey;
        }
        public MediaServerListViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentMediaServerViewModel = new AssignmentMediaServerViewModel();
            
            assignmentMediaServerViewModel.DoSomethingWhenSelectionChange = RefreshDisksOnSelectionChangeOfMediaServer;
            // Records the dispatcher of the thread that builds the view model.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public override bool CheckModification()
        {
            // Always reports no pending changes.
            return false;
        }

        /// <summary>
        /// Callback run by the assignment view model when the selection changes. A node can be a
        /// server, a disk or a camera, so both the old and the new node are walked up through
        /// Parent until the ROOT model is reached. Servers are then compared by UID. For example,
        /// moving from a disk of server A to a camera of server A finds the same root and sends no
        /// request. Moving to server B requests its record info, camera list and disk list.
        /// Clearing the selection only empties the disk list.
        /// </summary>
        public object RefreshDisksOnSelectionChangeOfMediaServer(MediaServerModel oldValue, MediaServerModel newValue)
        {
            MediaServerModel oldRootModel = oldValue;
            MediaServerModel newRootModel = newValue;
            bool isSelectedMediaServerChanged = false;
            // A null new selection counts as a change, so the shown disks are cleared.
            if (newRootModel == null) isSelectedMediaServerChanged = true;
            else
            {
                if (oldRootModel != null)
                {
                    while (oldRootModel.modelType != MediaServerModel.ModelType.ROOT) // root를 찾아감
                        oldRootModel = oldRootModel.Parent as MediaServerModel;
                }
                while (newRootModel.modelType != MediaServerModel.ModelType.ROOT) // root를 찾아감
                    newRootModel = newRootModel.Parent as MediaServerModel;

                // With no earlier selection there is nothing to compare against, so the new root
                // is always loaded.
                if (oldRootModel == null) isSelectedMediaServerChanged = true;
                else if (oldRootModel.UID != newRootModel.UID) isSelectedMediaServerChanged = true;
            }
            if(isSelectedMediaServerChanged)
            {
                if (newRootModel != null)
                {
                    configMan.RequestCall(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO, new List<BaseObj>() { newRootModel.Unit });
                    configMan.RequestCall(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_ALL_GET_CAMERA_LIST, new List<BaseObj>() { newRootModel.Unit });
                    RefreshExecute();
                }
                else
                {
                    DisksOfSelectedMediaServer = new List<MediaServerModel>();
                }
            }
            return null;
        }
        /// <summary>
        /// Builds the server models from the unit list, and once servers exist it asks the
        /// repository for their stored disk and camera data. It then deregisters itself, so only
        /// the first unit list is handled; later changes arrive through "UpdateUnitList".
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            List<BaseObj> baseObjs = message.Payload as List<BaseObj>;

            if (baseObjs != null)
            {
                assignmentMediaServerViewModel.SetMediaServerModels(baseObjs);
            }
            if (assignmentMediaServerViewModel.MediaServers != null)
            {
                configMan.RequestCall(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_GET_MS_LIST_FROM_REPOSITORY, new object());
            }
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Applies the repository data for each server entry and skips null entries. Empty disk or
        /// camera arrays leave the models as they are.
        /// </summary>
        private void OnGetMediaServerInfoFromRepository(Message message)
        {
            List<ObjectList> list = message.Payload as List<ObjectList>;
            if (list == null)
            {
                return;
            }

            foreach (ObjectList objectList in list)
            {
                if (objectList == null)
                {
                    continue;
                }

                if (objectList.DiskInfo != null && objectList.DiskInfo.Length > 0)
                {
                    // Only disks whose status is in this list are taken into the models.
                    assignmentMediaServerViewModel.SetDiskInfoModels(objectList.DiskInfo,
                                                                     new List<DISK_STATUS>
                                                                         {
                                                                             DISK_STATUS.STORAGE_STATUS_OK,
                                                                             DISK_STATUS.STORAGE_STATUS_WARNING,
                                                                             DISK_STATUS.STORAGE_STATUS_CRITICAL,
                                                                             DISK_STATUS.NOT_FORMAT,
                                                                             DISK_STATUS.STORAGE_STATUS_DETACH,
                                                                             DISK_STATUS.NEED_DEFRAG
                                                                         });
                }

                if (objectList.MsCamera != null && objectList.MsCamera.Length > 0)
                {
                    assignmentMediaServerViewModel.SetCameraModels(objectList.MsCamera);
                }
            }
        }

        /// <summary>
        /// Sends nothing until the last outstanding disk update has arrived. When the counter
        /// reaches zero, it builds the same payload as ApplyExecute, so the counter is reset to the
        /// count of disks that are not detached. It then sends a record info request to the
        /// recording server instead of a settings request.
        /// </summary>
        private void OnUpdateRecordingServerDiskInfo(Message message)
        {
            countOfRSDiskUpdateRequest--;
            if (countOfRSDiskUpdateRequest == 0)
            {
                if (assignmentMediaServerViewModel.CurrentMediaServer != null)
                {
                    ObjectList objectList = new ObjectList();

                    if (assignmentMediaServerViewModel.CurrentMediaServer.RecInfo != null)
                    {
                        objectList.RecordInfo = new RecordInfo[] { assignmentMediaServerViewModel.CurrentMediaServer.RecInfo };
                        // Encrypts the key in place only when it is not already the stored
                        // encrypted value, so repeated rounds do not encrypt it twice.
                        if (!IsRecKeyEncrypted(assignmentMediaServerViewModel.CurrentMediaServer.RecInfo))
                        {
                        string dup_Enc_Pos = assignmentMediaServerViewModel.CurrentMediaServer.RecInfo.RecEncryptKey.Copy();
                        CommonLib.StrongPW StrongPw = new CommonLib.StrongPW();
                        byte[] _setbuffer = StrongPw.EncryptPW(dup_Enc_Pos);
                        assignmentMediaServerViewModel.CurrentMediaServer.RecInfo.RecEncryptKey = BitConverter.ToString(_setbuffer);
                        encryptedRecInfo = assignmentMediaServerViewModel.CurrentMediaServer.RecInfo;
                        encryptedRecKey = encryptedRecInfo.RecEncryptKey;
                        }
                        
                    }
                    
                    if (disksOfSelectedMediaServer != null)
                    {
                        if (disksOfSelectedMediaServer.Count > 0)
                        {
                            countOfRSDiskUpdateRequest = 0;
                            // The array is sized for every disk, but detached disks are skipped,
                            // so their slots stay null at the end. For example, with three disks
                            // of which one is detached, the counter ends at 2 and the third slot
                            // is null.
                            DiskInfo[] diskInfos = new DiskInfo[disksOfSelectedMediaServer.Count];
                            foreach (MediaServerModel mediaServerModel in disksOfSelectedMediaServer)
                            {
                                if (mediaServerModel.diskInfo.DiskStatus == (uint)DISK_STATUS.STORAGE_STATUS_DETACH)
                                {
                                    continue;
                                }
                                else
                                {
                                    diskInfos[countOfRSDiskUpdateRequest] = mediaServerModel.diskInfo;
                                    countOfRSDiskUpdateRequest++;
                                }
                            }
                            objectList.DiskInfo = diskInfos;
                        }
                        
                    }

                    if (assignmentMediaServerViewModel.CurrentMediaServer.MsSSLCfg != null)
                    {
                        objectList.MsSSLCfg = new MsSSLCfg[] { assignmentMediaServerViewModel.CurrentMediaServer.MsSSLCfg };
                    }

                    configMan.RequestCall(REQ_TYPE.CM_RS, SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO, objectList);
                }
            }
        }


        /// <summary>
        /// Forwards the "use device name" change so the tree can relabel its devices and cameras.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message message)
        {
            assignmentMediaServerViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
        }

        private void ResGetSSLOption(Message message)
        {
            // The payload is cast directly rather than with as, so any other payload type throws
            // here.
            RequestObj requestObj = (RequestObj)message.Payload;

            if (requestObj.m_lstData != null && requestObj.m_lstData.Count > 0)
            {
                SSLInformation info = (SSLInformation)requestObj.m_lstData[0];
                if (info.m_nOption == 0)
                    this.SSMUseSSL = false;
                else
                    this.SSMUseSSL = true;
            }
        }

        /// <summary>
        /// Finds the server by the DbGuid in the payload and stores its SSL configuration. The same
        /// value is also set on the current selection when it is that server. This message also
        /// ends an Apply: when loading is active, the overlay is closed and a "finished" dialog is
        /// shown.
        /// </summary>
        private void OnUpdateRecordingServerSSLoption(Message message)
        {
            var objectList = message.Payload as ObjectList;
            if (objectList != null && objectList.MsSSLCfg != null)
            {
                var sslCfg = objectList.MsSSLCfg[0];
                var mediaServerModel = AssignmentMediaServerViewModel.MediaServers.FirstOrDefault(m => m.UID == Guid.Parse(objectList.DbGuid.ToString()));
                if (mediaServerModel != null)
                {
                    mediaServerModel.MsSSLCfg = sslCfg;

                    if (AssignmentMediaServerViewModel.CurrentMediaServer != null)
                    {
                        if (mediaServerModel.UID == AssignmentMediaServerViewModel.CurrentMediaServer.UID)
                        {
                            AssignmentMediaServerViewModel.CurrentMediaServer.MsSSLCfg = sslCfg;
                        }
                    }
                }
            }

            if (isLoading)
            {
                // Clears the flag and passes false in one step, so the dialog is shown only once
                // per Apply.
                messenger.DoLoading(isLoading = false);

                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
            }
        }

        /// <summary>
        /// Merges a changed unit list into the tree; payloads that are not a BaseObj sequence are
        /// ignored.
        /// </summary>
        protected void OnUpdateUnitList(Message message)
        {
            IEnumerable<BaseObj> unitList = message.Payload as IEnumerable<BaseObj>;

            if (unitList != null)
            {
                assignmentMediaServerViewModel.UpdateUnitList(unitList);
            }
        }

        /// <summary>
        /// Pushes the event's disks into the tree. When the event is for the current server, it
        /// also brings the shown list in line by disk name. Disks missing from the event are
        /// removed, and new ones are copied in at the index they hold in the event. For example,
        /// event [D0, D1, D2] against shown [D0, D2] inserts D1 at index 1.
        /// </summary>
        protected void OnEventOfRsDiskInfo(Message message)
        {
            ObjectList objectList = message.Payload as ObjectList;

            if (objectList != null)
            {
                if (objectList.DiskInfo != null)
                {
                    assignmentMediaServerViewModel.UpdateDiskModels(objectList);

                    if (assignmentMediaServerViewModel.CurrentMediaServer != null)
                    {
                        if (assignmentMediaServerViewModel.CurrentMediaServer.UID == Guid.Parse((string)objectList.DbGuid.ToString()))
                        {
                            var asssinged = disksOfSelectedMediaServer.FindAll(d => objectList.DiskInfo.FirstOrDefault(m => d.diskInfo.DiskName == m.DiskName) == null);
                            foreach (var value in asssinged)
                            {
                                disksOfSelectedMediaServer.Remove(value);
                            }

                            IEnumerable<MediaServerModel> added =
                           objectList.DiskInfo
                                                 .Where(e => disksOfSelectedMediaServer.FirstOrDefault(d => d.diskInfo.DiskName == e.DiskName) == null)
                                                .Select(e => new MediaServerModel(e.Copy()));

                            foreach (MediaServerModel newDisk in added)
                            {
                                disksOfSelectedMediaServer.Insert(objectList.DiskInfo.ToList().FindIndex(d => d.DiskName == newDisk.diskInfo.DiskName), newDisk);
                            }
                            // An empty list is assigned first, so the two change notifications
                            // carry different objects and the view rebuilds from the edited list.
                            List<MediaServerModel> copied = disksOfSelectedMediaServer;

                            DisksOfSelectedMediaServer = new List<MediaServerModel>();

                            DisksOfSelectedMediaServer = copied;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the disk list reply as an ObjectList so that it goes through the same
        /// UpdateDiskModels path as disk events. When the reply is for the current server, the
        /// shown list is replaced with copies of that server's child models, sorted by Name. The
        /// copies mean edits in the view do not touch the tree models until they are applied.
        /// </summary>
        protected void OnGetMediaServerDiskInfo(Message message)
        {
            DiskInfoList diskInfosForMediaServers = message.Payload as DiskInfoList;

            if (diskInfosForMediaServers == null) return;

            ObjectList objectList = new ObjectList();
            objectList.DbGuid = diskInfosForMediaServers.DbParentGuid;
            objectList.DiskInfo = diskInfosForMediaServers.DiskInfo;
            assignmentMediaServerViewModel.UpdateDiskModels(objectList);

            MediaServerModel mediaServerModel = assignmentMediaServerViewModel.MediaServers.FirstOrDefault(m => m.UID == Guid.Parse((string)diskInfosForMediaServers.DbParentGuid.ToString()));
            if (mediaServerModel == null)
            {
                return;
            }

            if (assignmentMediaServerViewModel.CurrentMediaServer != null)
            {
                if (assignmentMediaServerViewModel.CurrentMediaServer.UID == mediaServerModel.UID)
                {
                    List<MediaServerModel> copied = new List<MediaServerModel>();

                    foreach (MediaServerModel item in mediaServerModel.Children)
                    {
                        copied.Add(item.Copy());
                    }

                    DisksOfSelectedMediaServer = copied.OrderBy(x => x.Name).ToList();
                }
            }
        }
        /// <summary>
        /// Applies camera updates to the tree. Any exception is caught and logged with the camera
        /// count and the stack trace, so a failed update does not leave the handler by throwing.
        /// </summary>
        protected void OnEventOfRsCamInfo(Message message)
        {
            ObjectList objectList = message.Payload as ObjectList;

            try
            {
                if (objectList != null)
                {
                    if (objectList.MsCamera != null)
                    {
                        if (objectList.MsCamera.Length > 0)
                        {
                            assignmentMediaServerViewModel.UpdateCameraModels(objectList.MsCamera);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.OutputDebugString(1, this, string.Format("MediaServerListViewModel.OnUpdateMediaServerCameraInfo() objectList.MsCamera count: {0}",
                    objectList.MsCamera.Count().ToString()), SUB_LOG_TYPE.CM_COMMON);
                LogManager.OutputDebugString(1, this, string.Format("MediaServerListViewModel.OnUpdateMediaServerCameraInfo() Stack Trace" + e.StackTrace.ToString(), SUB_LOG_TYPE.CM_COMMON));
            }
        }

        /// <summary>
        /// Finds the owning server by DbParentGuid and stores the record info on it. For the
        /// current server, a non-empty key is decrypted in place before the info is assigned. The
        /// tree model holds the same object, so it also ends up with the plain key. The payload is
        /// read without a null check.
        /// </summary>
        protected void OnGetMediaServerRecordingInfo(Message message)
        {
            RecordInfo recInfo = message.Payload as RecordInfo;

            MediaServerModel mediaServerModel = assignmentMediaServerViewModel.MediaServers.FirstOrDefault(m => m.UID == Guid.Parse((string)recInfo.DbParentGuid.ToString()));
            if (mediaServerModel != null)
            {
                mediaServerModel.RecInfo = recInfo;

                if (assignmentMediaServerViewModel.CurrentMediaServer != null)
                {
                    if (mediaServerModel.UID == assignmentMediaServerViewModel.CurrentMediaServer.UID)
                    {
                        CommonLib.StrongPW StrongPw = new CommonLib.StrongPW();
                        string dup_get_Enc_Pos = recInfo.RecEncryptKey.Copy();
                        if (dup_get_Enc_Pos != "" && dup_get_Enc_Pos != null)
                            recInfo.RecEncryptKey = StrongPw.DecryptPW(StrongPw.GetByte(dup_get_Enc_Pos));
                        assignmentMediaServerViewModel.CurrentMediaServer.RecInfo = recInfo;
                    }
                }
            }
        }

        protected void OnGetMediaServerCameraList(Message message)
        {
            ObjectList objectList = message.Payload as ObjectList;

            if (objectList != null)
            {
                if (objectList.MsCamera != null)
                {
                    if (objectList.MsCamera.Length > 0)
                    {
                        assignmentMediaServerViewModel.SetCameraModels(objectList.MsCamera);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one settings request for the current server: the recording info with its key
        /// encrypted, the disks that are not detached, and the SSL configuration. Only when disks
        /// are included does it set the update counter and show the loading overlay; the overlay is
        /// ended later by OnUpdateRecordingServerSSLoption.
        /// </summary>
        protected void ApplyExecute()
        {
            if (assignmentMediaServerViewModel.CurrentMediaServer != null)
            {
                ObjectList objectList = new ObjectList();

                if (assignmentMediaServerViewModel.CurrentMediaServer.RecInfo != null)
                {
                    objectList.RecordInfo = new RecordInfo[] { assignmentMediaServerViewModel.CurrentMediaServer.RecInfo };

                    // Encrypts only a key that is not already the remembered encrypted value, so
                    // pressing Apply twice without editing keeps a single layer of encryption.
                    if (!IsRecKeyEncrypted(assignmentMediaServerViewModel.CurrentMediaServer.RecInfo))
                    {
                    string dup_Enc_Pos = assignmentMediaServerViewModel.CurrentMediaServer.RecInfo.RecEncryptKey.Copy();
                    CommonLib.StrongPW StrongPw = new CommonLib.StrongPW();
                    byte[] _setbuffer = StrongPw.EncryptPW(dup_Enc_Pos);
                    assignmentMediaServerViewModel.CurrentMediaServer.RecInfo.RecEncryptKey = BitConverter.ToString(_setbuffer);
                    encryptedRecInfo = assignmentMediaServerViewModel.CurrentMediaServer.RecInfo;
                    encryptedRecKey = encryptedRecInfo.RecEncryptKey;
                    }
                    
                }

                if (disksOfSelectedMediaServer != null)
                {
                    if (disksOfSelectedMediaServer.Count > 0)
                    {
                        countOfRSDiskUpdateRequest = 0;
                        DiskInfo[] diskInfos = new DiskInfo[disksOfSelectedMediaServer.Count];
                        foreach (MediaServerModel mediaServerModel in disksOfSelectedMediaServer)
                        {
                            if (mediaServerModel.diskInfo.DiskStatus == (uint)DISK_STATUS.STORAGE_STATUS_DETACH)
                            {
                                continue;
                            }
                            else
                            {
                                diskInfos[countOfRSDiskUpdateRequest] = mediaServerModel.diskInfo;
                                countOfRSDiskUpdateRequest++;
                            }
                        }
                        objectList.DiskInfo = diskInfos;

                        // Sets the loading flag and passes true in the same expression.
                        messenger.DoLoading(isLoading = true);
                    }
                }



                if (assignmentMediaServerViewModel.CurrentMediaServer.MsSSLCfg != null)
                {
                    objectList.MsSSLCfg = new MsSSLCfg[] { assignmentMediaServerViewModel.CurrentMediaServer.MsSSLCfg };
                }

                configMan.RequestCall(REQ_TYPE.CM_RS, SUB_REQ_TYPE.MS_REQUEST_SETTING, objectList);

            }
        }
        public ICommand ApplyCommand
        {
            // Each read wraps ApplyExecute in a new RelayCommand.
            get { return new RelayCommand(ApplyExecute); }
        }
    }
}
