/*
 * Drives the screen that manages panorama view cameras and the video cameras assigned to each of
 * them. StartService registers message handlers and requests the unit list. OnGetUnitList fills
 * the panorama camera list, a camera tree used for lookups and the assignment site tree, then asks
 * the server for each panorama camera's assignment info, which OnGetPanoramaAssignInfo caches in
 * lstPanoramaAssignInfo. Selecting a panorama camera rebuilds AssignedCameras from that cache.
 * Assign and Deassign edit the list locally and record pending changes in two dictionaries, which
 * ApplyExecute sends as add and remove requests before asking for the assignment info again. Add,
 * update and delete messages keep the panorama camera list in step with the server.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// One shared instance is reached through Instance. The private constructor resolves services
    /// from the container and keeps the dispatcher of the thread that first reads Instance.
    /// </summary>
    public class LivePanoramaManagementViewModel : ConfigViewModel
    {
        /// <summary>
        /// 서비스를 처리함
        /// </summary>
        private IConfigurationMan configMan = null;
        private IMessengerService messenger = null;
        private IDialogService dialog = null;

        /// <summary>
        /// Captured in the constructor as Dispatcher.CurrentDispatcher, so it belongs to whichever
        /// thread first reads Instance; OnAddUnitList posts its changes to PanoramaCameras through
        /// it.
        /// </summary>
        private Dispatcher mainThreadDispatcher = null;

        #region Property & Field

        /// <summary>
        /// Saved assignment of the selected panorama camera, taken from lstPanoramaAssignInfo, and
        /// the baseline that CheckAssignChanged compares AssignedCameras against.
        /// SetAssignedCameras overwrites it only when a cached entry exists for the selection.
        /// </summary>
        private PanoramaAssignInfo tempAssignInfo = null;

        /// <summary>
        /// The window and its view model go together: FindObjectExcute creates both on first use
        /// and reopens the window with the same view model afterwards, and StopService closes and
        /// disposes both and sets them to null.
        /// </summary>
        private System.Windows.Window findDialog = null;
        private FindObjectViewModel findViewModel = null;

        private static LivePanoramaManagementViewModel instance = null;
        public static LivePanoramaManagementViewModel Instance
        {
            get
            {
                // Created lazily on first read, with no locking.
                if (instance == null)
                    instance = new LivePanoramaManagementViewModel();

                return instance;
            }
        }

        #region Panorama Camera

        private UnitModel selectedPanoramaCamera = null;
        private CameraModel selectedPanoramaCameraInfo = null;

        private bool isMultiSelectTree = false;

        /// <summary>
        /// Tree of plain cameras built in OnGetUnitList. SetAssignedCameras looks up box camera
        /// UIDs in it, so an assignment whose camera is not in this tree is not listed.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> cameras;

        /// <summary>
        /// Pending assignment changes for the selected panorama camera, keyed by box camera UID.
        /// Assign puts an entry here and takes it out of dicDelAssignInfo, and Deassign does the
        /// reverse, so a UID sits in at most one of the two. Both are cleared when the selection
        /// changes and after ApplyExecute sends them.
        /// </summary>
        private Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo> dicAddAssignInfo = new Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo>();
        private Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo> dicDelAssignInfo = new Dictionary<Guid, PanoramaAssignInfo.PanoramaAssignCamInfo>();

        /// <summary>
        /// 파노라마 카메라 할당 정보
        /// </summary>
        private List<PanoramaAssignInfo> lstPanoramaAssignInfo = new List<PanoramaAssignInfo>();

        #endregion

        /// <summary>
        /// Panorama Cameras
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> panoramaCameras = new ObservableCollection<EnhancedTreeViewItem>();

        /// <summary>
        /// Assigned Cameras
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> assignedCameras = new ObservableCollection<EnhancedTreeViewItem>();

        /// <summary>
        /// Assigned Cameras
        /// </summary>
        private ObservableCollection<UnitModel> selectedAssignedCameras = new ObservableCollection<UnitModel>();

        /// <summary>
        /// TreeView for the PanoramaViewCams.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> PanoramaCameras
        {
            get { return panoramaCameras; }
            set
            {
                panoramaCameras = value;

                RaisePropertyChanged("PanoramaCameras");
            }
        }

        /// <summary>
        /// The selected Selected PanoramaViewCams.
        /// </summary>
        public UnitModel SelectedPanoramaCamera
        {
            get { return selectedPanoramaCamera; }
            set
            {
                selectedPanoramaCamera = value;

                // Select Panorama View Cam Info 세팅
                if (selectedPanoramaCamera != null)
                {
                    // A new CameraModel is built for every non-null selection.
                    SelectedPanoramaCameraInfo = new CameraModel((BaseUnit)selectedPanoramaCamera.BaseUnit, null);
                }
                else
                {
                    SelectedPanoramaCameraInfo = null;
                }

                // Select Assgined Cameras 정보 세팅
                RaisePropertyChanged("SelectedPanoramaCamera");

                // Rebuilds AssignedCameras before the pending dictionaries are emptied below. The
                // rebuild reads only lstPanoramaAssignInfo, so any unapplied Assign or Deassign
                // edits for the previous camera are dropped.
                this.ChangeDeviceConnectionInfoView();

                dicAddAssignInfo.Clear();
                dicDelAssignInfo.Clear();
            }
        }

        /// <summary>
        /// The selected Panorama View Cam Info.
        /// </summary>
        public CameraModel SelectedPanoramaCameraInfo
        {
            get { return selectedPanoramaCameraInfo; }
            set
            {
                selectedPanoramaCameraInfo = value;

                RaisePropertyChanged("SelectedPanoramaCameraInfo");
            }
        }

        /// <summary>
        /// Indicating if the IsMultiSelectTree control can support multiple selections.
        /// </summary>
        public bool IsMultiSelectTree
        {
            get
            {
                return isMultiSelectTree;
            }
            set
            {
                isMultiSelectTree = value;

                RaisePropertyChanged("IsMultiSelectTree");
            }
        }


        public ObservableCollection<EnhancedTreeViewItem> AssignedCameras
        {
            get { return assignedCameras; }
            set
            {
                assignedCameras = value;

                RaisePropertyChanged("AssignedCameras");
            }
        }

        /// <summary>
        /// Multi-selection in the assigned list, read by DeassignExecute.
        /// </summary>
        public ObservableCollection<UnitModel> SelectedAssignedCameras
        {
            get { return selectedAssignedCameras; }
            set
            {
                selectedAssignedCameras = value;

                RaisePropertyChanged("SelectedAssignedCameras");
            }
        }

        public bool IsEnabledAssignBtn
        {
            // Caps a panorama camera at four assigned cameras. AssignExecute checks this before
            // each addition, so with 3 assigned and 3 new cameras selected, only one more is
            // added.
            get { return this.AssignedCameras.Count < 4; }
        }

        public bool IsEnabledDeassignBtn
        {
            // Deassign is offered only while at least one camera is listed.
            get { return this.AssignedCameras.Count > 0; }
        }

        /// <summary>
        /// TreeView for the Cameras.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Cameras
        {
            get { return cameras; }
            set
            {
                cameras = value;

                RaisePropertyChanged("Cameras");
            }
        }

        #region SiteTree AssignmentSiteViewModel   

        protected AssignmentSiteViewModel assignmentSiteViewModel = null;
        /// <summary>
        /// Gets or sets the AssignmentSiteViewModel.
        /// </summary>
        public AssignmentSiteViewModel AssignmentSiteViewModel
        {
            get { return assignmentSiteViewModel; }
            set
            {
                assignmentSiteViewModel = value;
                RaisePropertyChanged("AssignmentSiteViewModel"); // This property is assigned to a user control - uses this event to unwire & rewire
            }
        }

        #endregion SiteTree AssignmentSiteViewModel

        public bool IsEnabledMakeMapBtn
        {
            get
            {
                // Needs at least two assigned cameras (Count > 1 already implies Count != 0) and
                // no difference from the saved assignment, so it stays off while edits are
                // unapplied. Example: saved {A,B} with list {A,B} enables it; list {A,B,C} before
                // Apply disables it.
                return this.AssignedCameras.Count != 0 && this.AssignedCameras.Count > 1 && !this.CheckAssignChanged();
            }
        }
        #endregion

        #region Constructor & Member Function(Start & Stop)
        private LivePanoramaManagementViewModel()
        {
            // Services come from the application's Unity container, and the site tree gets a back
            // reference to this view model through baseViewModel.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentSiteViewModel = new AssignmentSiteViewModel(true);
            IsMultiSelectTree = true;
            assignmentSiteViewModel.baseViewModel = this;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public override void StartService()
        {
            // 서버로부터 Response를 받았을 때 자신이 필요한 응답인 경우 처리하기 위해 handler 등록
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);                                  //객체 정보를 받음
            // The GetUnitList handler deregisters itself after its first reply. The handlers
            // registered here stay until StopService. All are registered before the request below,
            // so that its reply finds a handler.
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("GetPanoramaAssignInfo", OnGetPanoramaAssignInfo);
            
            PanoramaCameras.Clear();
            lstPanoramaAssignInfo.Clear();
            
            // Going through the setter rather than the field also empties AssignedCameras,
            // refreshes the button states and clears both pending dictionaries.
            SelectedPanoramaCamera = null;

            // Device 목록을 얻어옴
            configMan.RequestCall(REQ_TYPE.CL_GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT,
                    new List<BaseObj>()
            );
        }

        public override void StopService()
        {
            // Removes every handler this instance registered, including GetUnitList if its reply
            // never arrived.
            messenger.Messenger.DeRegister(this);           //class of type T unregister all actions
            if (findDialog != null)
            {
                findDialog.Close();
                findDialog = null;
            }
            if (findViewModel != null)
            {
                findViewModel.Dispose();
                findViewModel = null;
            }
        }
        #endregion


        /// <summary>
        /// 설정 값의 변경 여부
        /// </summary>
        public override bool CheckModification()
        {
            // Always false, so this screen never reports unsaved settings; unapplied assignment
            // edits are tracked separately by CheckAssignChanged.
            return false;
        }
     

        #region PanoramaViewCam

        public ICommand AddPanoramaCameraCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand around the execute method;
                // every command here follows this pattern.
                return new RelayCommand(() =>
                    AddPanoramaCameraExecute());
            }
        }

        private void AddPanoramaCameraExecute()
        {
            // Both ids are empty. Only the parent (the panorama device), the view-camera subtype
            // and a generated name are set before the add request. PanoramaCameras is not touched
            // here; OnAddUnitList is where new entries are appended.
            PanoramaCamera uiUniy = new PanoramaCamera(Guid.Empty, Guid.Empty);
            uiUniy.ParentUuid = configMan.GetPanoramaDevice().Uuid;
            uiUniy.ChannelSubType = CHANNEL_SUB_TYPE.PANO_VIEW_CAM;
            uiUniy.Name = configMan.GetNewName(uiUniy);

            configMan.RequestCall(REQ_TYPE.CL_ADD_UNIT,
                        SUB_REQ_TYPE.CAMERA,
                            new List<BaseObj>()
                            {
                                 uiUniy
                            }
                            );
        }
        
        public ICommand DeletePanoramaCameraCommand
        {
            get
            {
                return new RelayCommand(() =>
                    DeletePanoramaCameraExecute());
            }
        }

        private void DeletePanoramaCameraExecute()
        {
            // Only a PanoramaCamera with subtype PANO_VIEW_CAM may be deleted. Anything else, or
            // no selection, shows a warning instead. The list itself changes later, in
            // OnDeleteUnitList.
            if (SelectedPanoramaCamera == null || SelectedPanoramaCamera.UnitType != typeof(PanoramaCamera) || ((PanoramaCamera)SelectedPanoramaCamera.BaseUnit).ChannelSubType != CHANNEL_SUB_TYPE.PANO_VIEW_CAM)
            {
                OneBtnMessageViewModel dialogRes = new OneBtnMessageViewModel();
                dialogRes.Message = "삭제할 파노라마 뷰 카메라를 선택하세요.";
                dialogRes.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, dialogRes);
                return;
            }

            TwoBtnMessageViewModel msgbox = new TwoBtnMessageViewModel();
            msgbox.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE");
            msgbox.MessageType = IMAGE_TYPE.WARNING_ICON;
            if (!dialog.ShowDialog(this, msgbox).Value) return; // 삭제 확인 창에서 취소를 누르면 리턴

            // 요청
            configMan.RequestCall(REQ_TYPE.CL_DELETE_UNIT,
                        SUB_REQ_TYPE.CAMERA,
                            new List<BaseObj>()
                            {
                                 SelectedPanoramaCamera.BaseUnit
                            }
                            );
        }

        #endregion


        #region Change Device Connection Info

        /// <summary>
        /// SelectSource 변경에 의한 View 변경
        /// </summary>
        protected void ChangeDeviceConnectionInfoView()
        {
            // Tells the messenger about the new selection first, then rebuilds the assigned list
            // for it.
            messenger.SelectedUnitChanged(SelectedPanoramaCamera);

            SetAssignedCameras();
        }

        private void SetAssignedCameras()
        {
            // The list is cleared and the three button properties are raised first, so the view is
            // consistent even when an early return below leaves the list empty.
            AssignedCameras.Clear();
            RaisePropertyChanged("IsEnabledAssignBtn");
            RaisePropertyChanged("IsEnabledDeassignBtn");
            RaisePropertyChanged("IsEnabledMakeMapBtn");
            if (SelectedPanoramaCamera == null) return;

            //여기서 선택된 pano cam과 관련된 pano boxcam list 를 가져와 camera list를 구성한다.
            PanoramaAssignInfo panoramaAssignInfo = lstPanoramaAssignInfo.Find(a => a.Uuid == this.SelectedPanoramaCamera.UID);
            // With no cached assignment yet, such as before the GetPanoramaAssignInfo reply
            // arrives, the list stays empty; OnGetPanoramaAssignInfo calls back here when a reply
            // for this camera comes.
            if (panoramaAssignInfo == null) return;
            tempAssignInfo = panoramaAssignInfo;

            for (int i = 0; i < panoramaAssignInfo.m_lstPanoramaAssignCamInfo.Count; i++)
            {
                // Each box camera is resolved through the Cameras tree and added as a Copy(). UIDs
                // with no matching camera are skipped silently.
                UnitModel unitModel = CMCommUtil.FindUnitModelByUID(this.Cameras, panoramaAssignInfo.m_lstPanoramaAssignCamInfo[i].m_BoxCamUuid);

                if(unitModel != null)
                {
                    UnitModel tempUnitModel = unitModel.Copy();
                    this.AssignedCameras.Add(tempUnitModel);
                }
            }

            RaisePropertyChanged("IsEnabledAssignBtn");
            RaisePropertyChanged("IsEnabledDeassignBtn");
            RaisePropertyChanged("IsEnabledMakeMapBtn");
        }
      
        /// <summary>
        /// 정보를 할당함
        /// </summary>
        public ICommand AssignCommand
        {
            get
            {
                return new RelayCommand(() =>
                    AssignExecute());
            }
        }

        private void AssignExecute()
        {
            // Every selected unit's UnitType must equal typeof(Camera) exactly; one unit that
            // doesn't match rejects the whole selection.
            if (AssignmentSiteViewModel.SelectedUnits.Count == 0
             || AssignmentSiteViewModel.SelectedUnits.ToList().Exists(u => u.UnitType != typeof(CommonLib.Channels.Camera)))
            {
                OneBtnMessageViewModel dialogRes = new OneBtnMessageViewModel();
                dialogRes.Message = "할당할 카메라를 선택하세요.";
                dialogRes.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, dialogRes);
                return;
            }

            //list with select(할당선택) tree items
            foreach (UnitModel selectedTreeItem in AssignmentSiteViewModel.SelectedUnits)
            {
                // At most four cameras are assigned; the rest of the selection is left out.
                if (!IsEnabledAssignBtn) break;

                // Units already listed are skipped by UID. Every key in dicAddAssignInfo is also
                // in AssignedCameras, so this also keeps dicAddAssignInfo.Add, which throws on a
                // duplicate key, from meeting one.
                bool isSame = false;

                foreach (UnitModel selectedCamItem in AssignedCameras)
                {
                    if (selectedTreeItem.UID == selectedCamItem.UID)
                    {
                        isSame = true;
                        break;
                    }
                }

                if (isSame) continue;

                // The list gets a copy of the tree item, while the pending entry keeps the
                // camera's UID and parent UID for the server request.
                UnitModel tempUnitModel = selectedTreeItem.Copy();
                AssignedCameras.Add(tempUnitModel);

                PanoramaAssignInfo.PanoramaAssignCamInfo pacInfo = new PanoramaAssignInfo.PanoramaAssignCamInfo();
                pacInfo.m_BoxCamUuid = selectedTreeItem.UID;
                pacInfo.m_BoxCamParentUuid = selectedTreeItem.ParentUuid;
                dicAddAssignInfo.Add(pacInfo.m_BoxCamUuid, pacInfo);
                // Assigning a camera that was deassigned earlier cancels its pending removal, so
                // Apply sends only an add for it.
                dicDelAssignInfo.Remove(pacInfo.m_BoxCamUuid);
            }
            RaisePropertyChanged("IsEnabledAssignBtn");
            RaisePropertyChanged("IsEnabledDeassignBtn");
            RaisePropertyChanged("IsEnabledMakeMapBtn");
        }

        /// <summary>
        /// 정보를 할당 해제함
        /// </summary>
        public ICommand DeassignCommand
        {
            get
            {
                return new RelayCommand(() =>
                    DeassignExecute());
            }
        }

        private void DeassignExecute()
        {
            if (SelectedAssignedCameras == null || SelectedAssignedCameras.Count == 0)
            {
                OneBtnMessageViewModel dialogRes = new OneBtnMessageViewModel();
                dialogRes.Message = "할당 해제할 카메라를 선택하세요.";
                dialogRes.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, dialogRes);
                return;
            }

            // Removal is done in a second pass, so SelectedAssignedCameras is not being enumerated
            // while AssignedCameras changes. If the selection collection drops items as they leave
            // the list, changing it inside the foreach would throw.
            List<UnitModel> deletedUnits = new List<UnitModel>();

            foreach (UnitModel unit in SelectedAssignedCameras)
            {
                PanoramaAssignInfo.PanoramaAssignCamInfo pacInfo = new PanoramaAssignInfo.PanoramaAssignCamInfo();
                pacInfo.m_BoxCamUuid = unit.UID;
                pacInfo.m_BoxCamParentUuid = unit.ParentUuid;
                // Mirror of AssignExecute: the removal is recorded and any pending add for the
                // same UID is cancelled. A camera assigned and then deassigned before Apply
                // therefore produces a removal request and no add.
                dicDelAssignInfo.Add(pacInfo.m_BoxCamUuid, pacInfo);
                dicAddAssignInfo.Remove(pacInfo.m_BoxCamUuid);

                deletedUnits.Add(unit);
            }

            foreach (UnitModel unit in deletedUnits)
            {
                AssignedCameras.Remove(unit);
            }

            RaisePropertyChanged("IsEnabledAssignBtn");
            RaisePropertyChanged("IsEnabledDeassignBtn");
            RaisePropertyChanged("IsEnabledMakeMapBtn");
        }

        #endregion

        /// <summary>
        /// The first call builds the find view model over the site tree's root units, with this
        /// view model's view as owner. Later calls close the open window and show a new one for the
        /// same view model.
        /// </summary>
        public void FindObjectExcute()
        {
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this));
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(() =>
                    ApplyExecute());
            }
        }

        private void ApplyExecute()
        {
            if (SelectedPanoramaCamera == null)
            {
                OneBtnMessageViewModel dialogRes = new OneBtnMessageViewModel();
                dialogRes.Message = "업데이트할 파노라마 카메라를 선택하세요.";
                dialogRes.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, dialogRes);
                return;
            }

            //파노라마 카메라 이름 변경 Unit Update
            configMan.RequestCall(REQ_TYPE.CL_UPDATE_UNIT,
                                SUB_REQ_TYPE.CAMERA,
                                    new List<BaseObj>()
                                    {
                                         SelectedPanoramaCamera.Unit
                                    }
                                    );

            // One PanoramaAssignInfo carries the selected camera's ids and is refilled for each
            // request: first with the pending adds, then with the pending removals; an empty list
            // sends nothing. Example: pending adds {C} and removals {B} give one add request with
            // C and one remove request with B.
            PanoramaAssignInfo panoramaAssignInfo = new PanoramaAssignInfo();
            panoramaAssignInfo.Uuid = SelectedPanoramaCamera.UID;
            panoramaAssignInfo.ParentUuid = SelectedPanoramaCamera.ParentUuid;

            panoramaAssignInfo.m_lstPanoramaAssignCamInfo.Clear();
            panoramaAssignInfo.m_lstPanoramaAssignCamInfo.AddRange(dicAddAssignInfo.Values.ToList());
            if (panoramaAssignInfo.m_lstPanoramaAssignCamInfo.Count > 0) configMan.RequestCall(REQ_TYPE.SV_ADD_CAM_PANO_ASSIGN, SUB_REQ_TYPE.NONE, new List<BaseObj>() { panoramaAssignInfo });

            panoramaAssignInfo.m_lstPanoramaAssignCamInfo.Clear();
            panoramaAssignInfo.m_lstPanoramaAssignCamInfo.AddRange(dicDelAssignInfo.Values.ToList());
            if (panoramaAssignInfo.m_lstPanoramaAssignCamInfo.Count > 0) configMan.RequestCall(REQ_TYPE.SV_REMOVE_CAM_PANO_ASSIGN, SUB_REQ_TYPE.NONE, new List<BaseObj>() { panoramaAssignInfo });


            // Asks for the assignment again. Its reply goes through OnGetPanoramaAssignInfo, which
            // refreshes lstPanoramaAssignInfo, tempAssignInfo and the list, so the map button can
            // enable once the reply matches the list.
            configMan.RequestCall(REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, SUB_REQ_TYPE.NONE,
                        new List<BaseObj>()
                        {panoramaAssignInfo
                        });


            // Pending edits are cleared right after sending; AssignedCameras keeps its items until
            // that reply rebuilds it.
            dicAddAssignInfo.Clear();
            dicDelAssignInfo.Clear();
        }

        #region Compare
        private bool CheckAssignChanged()
        {
            // With no saved baseline, any listed camera counts as a change, and an empty list
            // counts as none.
            if (tempAssignInfo == null) return AssignedCameras.Count > 0;

            // check added camera list
            foreach (EnhancedTreeViewItem item in AssignedCameras)
            {
                UnitModel assignedCam = (UnitModel)item;

                // First pass: a listed camera missing from the saved list is an addition. Example:
                // saved {A,B} and listed {A,C} returns true at C.
                var index = tempAssignInfo.m_lstPanoramaAssignCamInfo.FindIndex(a => a.m_BoxCamUuid == assignedCam.UID);

                if (index != -1)
                {
                    continue;
                }
                else
                {
                    return true;
                }
            }

            // check removed camera list
            foreach (PanoramaAssignInfo.PanoramaAssignCamInfo item in tempAssignInfo.m_lstPanoramaAssignCamInfo)
            {
                // Second pass: a saved camera no longer listed is a removal. Example: saved {A,B}
                // and listed {A} passes the first loop and returns true at B.
                bool isRemove = true;

                foreach (UnitModel assignedCam in AssignedCameras)
                {
                    if (item.m_BoxCamUuid == assignedCam.UID)
                    {
                        isRemove = false;
                        break;
                    }
                }

                if (isRemove)
                {
                    return true;
                }
            }

            // Both hold the same set of UIDs, in any order.
            return false;
        }
        #endregion

        #region handler

        /// <summary>
        /// Handles one reply per StartService. The same payload feeds three trees with different
        /// filters, then the handler deregisters itself and requests the assignments.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            //local parameters
            List<Type> treeItemFilter;

            // PanoramaView Camera TreeView 목록
            {
                // The panorama list keeps only PanoramaCamera units whose subtype is
                // PANO_VIEW_CAM.
                treeItemFilter = new List<Type>() { typeof(CommonLib.Channels.PanoramaCamera) }; //스테이트머신에 표시되어야하는 목록만 추가한다
                PanoramaCameras = CMCommUtil.SortUnitListAsUnitModels(
                        (IEnumerable<BaseObj>)message.Payload
                        , new EnhancedTreeViewItem()
                        , treeItemFilter
                        , x => x.UnitType == typeof(CommonLib.Channels.PanoramaCamera) && ((CommonLib.Channels.PanoramaCamera)x.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.PANO_VIEW_CAM  //필터 조건을 만족하면 표시된다(표시할 조건) //sites, buildings, maps, eventinputs, alarminputs, relays, managers 를 제외한 나머지의 목록
                        , null                                                    //doubleclick 하면이기 때문에
                        , null
                        , true
                        );
            }


            // Camera TreeView 목록
            {
                treeItemFilter = new List<Type>() { typeof(CommonLib.Channels.Camera) }; //스테이트머신에 표시되어야하는 목록만 추가한다
                // Cameras keeps every unit whose UnitType is Camera; SetAssignedCameras resolves
                // assigned UIDs here.
                Cameras = CMCommUtil.SortUnitListAsUnitModels(
                        (IEnumerable<BaseObj>)message.Payload
                        , new EnhancedTreeViewItem()
                        , treeItemFilter
                        , x => x.UnitType == typeof(CommonLib.Channels.Camera)  //필터 조건을 만족하면 표시된다(표시할 조건) //sites, buildings, maps, eventinputs, alarminputs, relays, managers 를 제외한 나머지의 목록
                        , null                         //doubleclick 하면
                        , null
                        , true
                        );
            }

            IEnumerable<BaseObj> treeViewSource;
            // The assignment tree gets sites, recorders and cameras whose subtype is VIDEO; the ==
            // VIDEO test already implies the != PANO_VIEW_CAM test.
            treeViewSource = (message.Payload as IEnumerable<BaseObj>)
               .Where	// where is an extension method for payload ienumerable list which is transformed into this anonymous method
                   (e =>
                       // 필터 조건을 만족하면 표시된다 (표시할 조건)   //sites, buildings, maps, eventinputs, alarminputs, relays, managers, 기록서버, PTZ 카메라, 파노라마 뷰 카메라 을 표시, 녹화 상태인 일반카메라
                       (e is CommonLib.Site) || (e is CommonLib.Channels.Recorder) || (e is CommonLib.Channels.Camera && ((CommonLib.Channels.Camera)e).ChannelSubType != CHANNEL_SUB_TYPE.PANO_VIEW_CAM && ((CommonLib.Channels.Camera)e).ChannelSubType == CHANNEL_SUB_TYPE.VIDEO)
                   );

            //populate the treeview
            assignmentSiteViewModel.SetUnits(treeViewSource);

            // Later unit-list messages are ignored by this instance until StartService registers
            // the handler again.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));

            // 파노라마 뷰의 할당 정보를 요청
            foreach (UnitModel panoCam in PanoramaCameras)
            {
                // One assignment request per panorama camera; the replies arrive separately
                // through OnGetPanoramaAssignInfo.
                PanoramaAssignInfo panoramaAssignInfo = new PanoramaAssignInfo();
                panoramaAssignInfo.Uuid = panoCam.UID;
                panoramaAssignInfo.ParentUuid = panoCam.ParentUuid;

                configMan.RequestCall(REQ_TYPE.SV_GET_CAM_PANO_ASSIGN_INFO, SUB_REQ_TYPE.NONE,
                            new List<BaseObj>()
                                {panoramaAssignInfo
                                });
            }
        }

        protected void OnGetPanoramaAssignInfo(Message message)
        {
            // The payload is a RequestObj. A reply with no items, or whose first item is not
            // exactly a PanoramaAssignInfo, is ignored.
            RequestObj reqObj = (RequestObj)message.Payload;

            if (reqObj.m_lstData.Count == 0 || reqObj.m_lstData[0].GetType() != typeof(PanoramaAssignInfo)) return;

            PanoramaAssignInfo assignInfo = (PanoramaAssignInfo)reqObj.m_lstData[0];

            // Upsert by panorama camera UUID, so a repeated reply replaces the cached entry
            // instead of adding a second one. The list is then rebuilt only if that camera is the
            // one selected.
            int idx = lstPanoramaAssignInfo.FindIndex(a => a.Uuid == assignInfo.Uuid);
            if (idx == -1) lstPanoramaAssignInfo.Add(assignInfo);
            else lstPanoramaAssignInfo[idx] = assignInfo;


            // 파노라마 할당 정보가 갱신되면 선택되어 있는 파노라마 카메라의 할당 정보를 다시 세팅해준다.
            if (SelectedPanoramaCamera != null && SelectedPanoramaCamera.UID == assignInfo.Uuid) SetAssignedCameras();
        }

        private void OnResponse(Message message)
        {
        }

        private void OnAddUnitList(Message message)
        {
            IEnumerable<BaseObj> _AddedUnits = (IEnumerable<BaseObj>)message.Payload;

            ObservableCollection<EnhancedTreeViewItem> addUnits = new ObservableCollection<EnhancedTreeViewItem>();

            // PanoramaView Camera TreeView 목록
            {
                List<Type> treeItemFilter = new List<Type>() { typeof(CommonLib.Channels.PanoramaCamera) }; //스테이트머신에 표시되어야하는 목록만 추가한다
                // Filters on the PanoramaCamera type only, without the PANO_VIEW_CAM subtype test
                // used in OnGetUnitList.
                addUnits = CMCommUtil.SortUnitListAsUnitModels(
                        (IEnumerable<BaseObj>)message.Payload
                        , new EnhancedTreeViewItem()
                        , treeItemFilter
                        , x => x.UnitType == typeof(CommonLib.Channels.PanoramaCamera) //필터 조건을 만족하면 표시된다(표시할 조건) //sites, buildings, maps, eventinputs, alarminputs, relays, managers 를 제외한 나머지의 목록
                        , null                                                    //doubleclick 하면이기 때문에
                        , null
                        , true
                        );
            }

            // The collection is changed through the dispatcher captured in the constructor and
            // queued with BeginInvoke, so the entries appear after this handler returns.
            mainThreadDispatcher.BeginInvoke((Action)(() =>
            {
                foreach (UnitModel unit in addUnits)
                {
                    this.PanoramaCameras.Add(unit);
                }
            }));
        }

        private void OnUpdateUnitList(Message message)
        {
            // Lazy query of exact PanoramaCamera instances with subtype PANO_VIEW_CAM; it is
            // evaluated again by the foreach and by Count().
            IEnumerable<BaseObj> _updatedUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(CommonLib.Channels.PanoramaCamera) && ((CommonLib.Channels.PanoramaCamera)e).ChannelSubType == CHANNEL_SUB_TYPE.PANO_VIEW_CAM).Select(e => (BaseUnit)e);

            foreach (BaseUnit baseUnit in _updatedUnits)
            {
                UnitModel old = CMCommUtil.FindUnitModelByUID(this.PanoramaCameras, baseUnit.Uuid);
                // Only the existing item's name and header strings are refreshed; UIDs not in the
                // list are ignored.
                if (old != null)
                {
                    old.Name = baseUnit.Name;
                    old.UpdateTreeViewItemHeaderImageStrings();
                }
            }

            // The completion dialog appears once per message that holds at least one panorama view
            // camera.
            if (_updatedUnits.Count() > 0)
            {
                OneBtnMessageViewModel dialogRes = new OneBtnMessageViewModel();
                dialogRes.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                dialogRes.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, dialogRes);
            }

            // The site tree is then updated with the recorders and panorama cameras from the same
            // payload.
            _updatedUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(CommonLib.Channels.Recorder) || e.GetType() == typeof(CommonLib.Channels.PanoramaCamera)).Select(e => (BaseUnit)e);
            //populate the treeview
            assignmentSiteViewModel.UpdateUnitList(_updatedUnits);
        }

        private void OnDeleteUnitList(Message message)
        {
            IEnumerable<BaseObj> _deletedUnits = (IEnumerable<BaseObj>)message.Payload;
            // Materialised once, so the filter below can search it for parents.
            List<BaseObj> deletedUnits = _deletedUnits.ToList();

            ObservableCollection<EnhancedTreeViewItem> deleteUnits = new ObservableCollection<EnhancedTreeViewItem>();

            // PanoramaView Camera TreeView 목록
            {
                List<Type> treeItemFilter = new List<Type>() { typeof(CommonLib.Channels.PanoramaCamera) }; //스테이트머신에 표시되어야하는 목록만 추가한다
                // Keeps units whose parent is not itself in the deleted set, so only the top of
                // each deleted subtree is matched.
                deleteUnits = CMCommUtil.SortUnitListAsUnitModels(
                        _deletedUnits
                        , new EnhancedTreeViewItem()
                        , treeItemFilter
                        , x => !(deletedUnits.Exists(y => ((BaseUnit)y).Uuid == x.ParentUuid))  //필터 조건을 만족하면 표시된다(표시할 조건) //sites, buildings, maps, eventinputs, alarminputs, relays, managers 를 제외한 나머지의 목록
                        , null                                                    //doubleclick 하면이기 때문에
                        , null
                        , true
                        );
            }

            // Matches are removed by UID. The inner loop breaks right after Remove because
            // continuing a foreach over a modified ObservableCollection throws.
            foreach (UnitModel unitModel in deleteUnits)
            {
                foreach (UnitModel cam in this.PanoramaCameras)
                {
                    if (unitModel.UID == cam.UID)
                    {
                        this.PanoramaCameras.Remove(cam);
                        break;
                    }
                }
            }

            // The selection is reset only when the list becomes empty.
            if (this.PanoramaCameras.Count == 0) this.SelectedPanoramaCamera = null;
        }

        private void OnChangeUseDeviceNameOption(Message message)
        {
        }

        private void OnChangeLanguage(Message message)
        {
        }
        #endregion
    }
}
