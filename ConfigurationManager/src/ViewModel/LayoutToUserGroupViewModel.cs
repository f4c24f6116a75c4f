/*
 * Keeps a page for assigning layouts to user groups and removing them. It holds two trees: one
 * tree of layouts built from a unit list, and an assignment tree of user groups and their layouts
 * held by an AssignmentUserGroupViewModel. StartService registers message handlers and requests
 * the user group and layout table. The first "GetUnitList" message builds both trees, indexes the
 * layout nodes by UUID in linearDevices, and then unregisters its handler. Later "UpdateUnitList"
 * messages rename indexed nodes and apply added or deleted layout tables to the assignment tree on
 * the captured dispatcher, after which SetLayoutEnableByUserGroup prunes and enables the layout
 * list. The Assign and Deassign commands validate the selections and send a LayoutTableInfo with
 * Add or Delete through the configuration manager.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib.Channels;
using CommonLib.Control;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using Unity;
using ConfigurationManager.Interface;
using LogLib;
using System.Windows;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Only one instance is ever created, through the Instance property, because the constructor is
    /// private.
    /// </summary>
    public class LayoutToUserGroupViewModel : ConfigViewModel
    {
        #region Variable
        /// <summary>
        /// These three services are resolved from the application container in the constructor.
        /// configMan sends requests, messenger carries named messages, and dialog shows message
        /// boxes and windows.
        /// </summary>
        private Interface.IConfigurationMan configMan = null;
        private Interface.IMessengerService messenger = null;
        private IDialogService dialog = null;
        /// <summary>
        /// This is the dispatcher of the thread that constructed the instance; OnUpdateUnitList
        /// queues its tree changes on it with BeginInvoke.
        /// </summary>
        private Dispatcher mainThreadDispatcher = null;

        //Dialog
        FindObjectViewModel findViewModel = null;
        /// <summary>
        /// This holds the open find window, or null. FindUserGroupObjectExcute uses null to choose
        /// between opening and reopening, and StopService closes the window and clears the field.
        /// </summary>
        Window findDialog = null;
        /// <summary>
        /// The assignment tree on the other side of the page; the constructor points its
        /// baseViewModel back at this instance.
        /// </summary>
        protected AssignmentUserGroupViewModel assignmentUserGroupViewModel;
        /// <summary>
        /// An invisible root node whose Children collection is what the Layouts property exposes.
        /// </summary>
        protected EnhancedTreeViewItem rootItem;
        /// <summary>
        /// Holds the layouts picked in the layout tree; AssignExecute reads it as the set of
        /// layouts to assign.
        /// </summary>
        private ObservableCollection<UnitModel> selectedUnits;
        /// <summary>
        /// Maps a unit UUID to every node in the Layouts tree that shows that unit, because one
        /// unit can appear at several places. It stays null until the first GetUnitList message
        /// builds it.
        /// </summary>
        public Dictionary<Guid, List<UnitModel>> linearDevices;
        #endregion

        #region Property
        public AssignmentUserGroupViewModel AssignmentUserGroupViewModel
        {
            get
            {
                return assignmentUserGroupViewModel;
            }
            set
            {
                assignmentUserGroupViewModel = value;
                RaisePropertyChanged("AssignmentUserGroupViewModel");
            }
        }

        // 소속하는 Layout 목록
        public ObservableCollection<EnhancedTreeViewItem> Layouts
        {
            get
            {
                // Layouts is a view onto rootItem.Children, so setting Layouts replaces the root's
                // children and raises the change notification.
                return rootItem.Children;
            }
            set
            {
                rootItem.Children = value;
                RaisePropertyChanged("Layouts");
            }
        }

        public ObservableCollection<UnitModel> SelectedUnits
        {
            get
            {
                return selectedUnits;
            }
            set
            {
                selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");
            }
        }
        #endregion

        private static LayoutToUserGroupViewModel instance;

        /// <summary>
        /// Supplies each user group's layout table, which SetLayoutEnableByUserGroup uses to decide
        /// which layouts are already assigned.
        /// </summary>
        DataCenter m_DataCenter = DataCenter.GetInstance();

        private LayoutToUserGroupViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            // The assignment view model is created once here and is filled with units only later,
            // in OnGetUnitList.
            assignmentUserGroupViewModel = new AssignmentUserGroupViewModel(messenger, true, true, true, true);
            selectedUnits = new ObservableCollection<UnitModel>();
            rootItem = new EnhancedTreeViewItem();

            // The instance is created lazily, so this captures the dispatcher of whichever thread
            // first reads Instance.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            assignmentUserGroupViewModel.baseViewModel = this;
        }

        /// <summary>
        /// The instance is created on first read and the same one is returned afterwards.
        /// </summary>
        public static LayoutToUserGroupViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new LayoutToUserGroupViewModel();
                return instance;
            }
        }


        #region MessageHandler Methods

        /// <summary>
        /// Registers handlers keyed by message name, then asks the configuration manager for the
        /// user group and layout table.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            // The lambda casts the payload to UnitModel, so this message must carry a UnitModel or
            // null.
            messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignUserGroupTree", x => SetLayoutEnableByUserGroup((UnitModel)x.Payload));
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.W_USER_GROUP_W_LAYOUT_TABLE, new List<BaseObj>());
        }

        /// <summary>
        /// DeRegister(this) drops this instance's message registrations. The find window and its
        /// view model are then closed, disposed and reset to null, so the next find starts fresh.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);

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
        /// Always returns false, so the page never reports pending changes; assignments are sent as
        /// soon as a command runs.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Builds both trees from one payload of units. The login group decides whether the
        /// assignment tree is rooted at user groups: it is unless the login group is the default
        /// user group.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            UserGroup loginUserGroup = (UserGroup)App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup();

            bool isDefaultUserGroup = loginUserGroup.Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID ? true : false;

            this.AssignmentUserGroupViewModel.IsVisibleLayout = true;
            this.AssignmentUserGroupViewModel.RootItemIsUserGroup = !isDefaultUserGroup;
            this.AssignmentUserGroupViewModel.ShowfederationInfo = true;

            // The selection and the index are reset before the tree is rebuilt, so that nothing
            // points at nodes of the previous tree.
            SelectedUnits = new ObservableCollection<UnitModel>();
            linearDevices = new Dictionary<Guid, List<UnitModel>>();
            // Builds the layout tree from the payload under rootItem and installs it as Layouts;
            // the next line indexes this new tree, so the two steps must stay in this order.
            Layouts = CMCommUtil.SortUnitListAsUnitModelsForLayoutTree((IEnumerable<BaseObj>)message.Payload, rootItem);
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);
            this.AssignmentUserGroupViewModel.SetUnits((IEnumerable<BaseObj>)message.Payload);
            // Unregisters its own handler, so only the first GetUnitList message after
            // StartService is handled.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Handles the message in two passes. The first pass keeps exact UserGroup, Site, Recorder
        /// and Layout objects, plus Camera and any type derived from it, and renames matching tree
        /// nodes. The second pass applies LayoutTableInfo entries to the assignment tree.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            //1. Update Units in AssignmentViewModel
            IEnumerable<BaseObj> updatedUnits = from e in message.Payload as IEnumerable<BaseObj> where e.GetType() == typeof(UserGroup) ||
                                                                                                        e.GetType() == typeof(Site) ||
                                                                                                        e.GetType() == typeof(Recorder) ||
                                                                                                        e is Camera ||
                                                                                                        e.GetType() == typeof(Layout) select e;

            assignmentUserGroupViewModel.UpdateUnitList(updatedUnits);            

            //Refresh tree views.  (Update names of tree items.)
            foreach (var updatedUnit in updatedUnits)
            {
                // Units that have no node in the layout tree get an empty list here and are
                // skipped.
                List<UnitModel> linearDevicesByUUID = new List<UnitModel>();
                if (linearDevices.ContainsKey(updatedUnit.Uuid))
                    linearDevicesByUUID = linearDevices[updatedUnit.Uuid];
                foreach (var device in linearDevicesByUUID)
                {
                    if (device != null)
                    {
                        // When the device-name option is on, Recorder and Camera nodes take Name2;
                        // otherwise they take Name. Layouts always use Name, and every other unit
                        // is read through BaseUnit.Name. For example, a Camera with the option on
                        // shows its Name2.
                        if (App.GetUseDeviceName())
                            device.Name = updatedUnit.GetType() == typeof(Layout) ? ((Layout)updatedUnit).Name : updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name2 : updatedUnit is Camera ? ((Camera)updatedUnit).Name2 : ((BaseUnit)updatedUnit).Name;
                        else
                            device.Name = updatedUnit.GetType() == typeof(Layout) ? ((Layout)updatedUnit).Name : updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name : updatedUnit is Camera ? ((Camera)updatedUnit).Name : ((BaseUnit)updatedUnit).Name;

                        // Rebuilds the header strings after the name change, so the tree shows the
                        // new name.
                        device.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }

            //2. If updatedUnits contains LayoutTableInfo (Newly Registered Layout), update it in LayoutAssignmentViewModel
            updatedUnits = (from e in message.Payload as IEnumerable<BaseObj> where e.GetType() == typeof(LayoutTableInfo) select e as BaseCommand).ToList();
            // Each entry here is a layout table change for one user group; only Add and Delete
            // operations are acted on.
            foreach (BaseObj obj in updatedUnits)
            {
                LayoutTableInfo updatedUnit = (LayoutTableInfo)obj;
                if (updatedUnit.Operation == LayoutTableInfo.OPERATION.Add || updatedUnit.Operation == LayoutTableInfo.OPERATION.Delete)
                {
                    // Looks up the assignment tree root whose UID equals the table's Uuid, meaning
                    // the user group the table belongs to; the result is null when no root has
                    // that UID.
                    UnitModel findUnit = (UnitModel)assignmentUserGroupViewModel.RootUnits.ToList().FirstOrDefault(x => ((UnitModel)x).UID == updatedUnit.Uuid);

                    // The tree change is queued on the captured dispatcher and runs later, so this
                    // handler returns before the tree has changed.
                    mainThreadDispatcher.BeginInvoke((Action)delegate ()
                    {
                        if (updatedUnit.Operation == LayoutTableInfo.OPERATION.Add)
                        {
                            UnitModel parentUnitModel = null;
                            foreach (LayoutTableInfo.LayoutAssignInfo assignInfo in updatedUnit.LayoutAssignList)
                            {
                                // A ParentNodeGuid of DEFAULT_MGMT_UID attaches the layout
                                // directly under the user group; any other value is looked up as a
                                // parent layout inside that group's subtree.
                                if (assignInfo.ParentNodeGuid == DEF_VALUE.DEFAULT_MGMT_UID)
                                    parentUnitModel = findUnit;
                                else
                                    parentUnitModel = findUnit == null ? null : CMCommUtil.FindUnitModelByUID(findUnit.Children, assignInfo.ParentNodeGuid);

                                // An entry whose parent node cannot be found is skipped entirely,
                                // including its dictionary update.
                                if (parentUnitModel != null)
                                {
                                    // Records that this user group now holds the layout, creating
                                    // the layout's list on first use.
                                    if (assignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(assignInfo.NodeGuid) == false)
                                    {
                                        assignmentUserGroupViewModel.LayoutUserGroupDictionary[assignInfo.NodeGuid] = new List<UnitModel>();
                                    }
                                    assignmentUserGroupViewModel.LayoutUserGroupDictionary[assignInfo.NodeGuid].Add(findUnit);

                                    // Builds the new node from the first tree node already indexed
                                    // for this layout, in this page's index or else in the
                                    // assignment tree's index. A layout found in neither is not added.
                                    List<UnitModel> sourceModels;
                                    if ((linearDevices.TryGetValue(assignInfo.NodeGuid, out sourceModels) && sourceModels.Count > 0) ||
                                        (assignmentUserGroupViewModel.linearDevices.TryGetValue(assignInfo.NodeGuid, out sourceModels) && sourceModels.Count > 0))
                                    {
                                        // The new node wraps the same Unit object as the indexed
                                        // source node and is linked both ways to its parent.
                                        UnitModel addedUnitModel = new UnitModel(sourceModels[0].Unit);
                                        addedUnitModel.Parent = parentUnitModel;
                                        parentUnitModel.AddChild(addedUnitModel);

                                        // A layout added under a play-list layout is marked as
                                        // emphasized.
                                        if (parentUnitModel.UnitType == typeof(CommonLib.Channels.Layout))
                                        {
                                            if (((Layout)parentUnitModel.Unit).m_nScreenMode == SCREEN_MODE.SCREEN_MODE_PLAY_LIST)
                                                addedUnitModel.IsEmphasized = true;
                                        }
                                    }
                                }
                            }
                        }
                        else if (updatedUnit.Operation == LayoutTableInfo.OPERATION.Delete)
                        {
                            // Each removed layout is taken out of the layout-to-group dictionary
                            // and detached from the group's subtree.
                            foreach (LayoutTableInfo.LayoutAssignInfo assignInfo in updatedUnit.LayoutAssignList)
                            {
                                if(assignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(assignInfo.NodeGuid))
                                {
                                    List<UnitModel> singleLayoutUserGroupList = assignmentUserGroupViewModel.LayoutUserGroupDictionary[assignInfo.NodeGuid];
                                    // Removes this user group's entry from the layout's list, and
                                    // the last line drops the key once the list is empty.
                                    singleLayoutUserGroupList.RemoveAt(singleLayoutUserGroupList.FindIndex(u => u.UID == updatedUnit.Uuid));
                                    if (singleLayoutUserGroupList.Count == 0)
                                        assignmentUserGroupViewModel.LayoutUserGroupDictionary.Remove(assignInfo.NodeGuid);
                                }

                                // Finds the node for NodeGuid inside the group's subtree and
                                // detaches it from its parent; a node without a parent is left in
                                // place.
                                UnitModel deletedParent = findUnit == null ? null : (UnitModel)CMCommUtil.FindUnitModelByUID(findUnit.Children, assignInfo.NodeGuid);
                                if (deletedParent != null)
                                    if(deletedParent.Parent != null)
                                        ((UnitModel)deletedParent.Parent).DeleteChild(deletedParent);
                            }
                        }

                        // The assignment index is rebuilt after every Add or Delete, so that later
                        // updates find the nodes that were just added and no longer find removed
                        // ones.
                        assignmentUserGroupViewModel.linearDevices.Clear();
                        CMCommUtil.GetLinearUnitModelsFromRootUnitModels(assignmentUserGroupViewModel.RootUnits, ref assignmentUserGroupViewModel.linearDevices);
                        // Reapplies the layout filtering and enabled states for the affected
                        // group.
                        SetLayoutEnableByUserGroup(findUnit);

                    });
                }
            }
        }

        /// <summary>
        /// Works out which layouts in the list can still be assigned to the user group that
        /// contains the given unit. A null unit, or one with no UserGroup ancestor, changes
        /// nothing.
        /// </summary>
        private void SetLayoutEnableByUserGroup(UnitModel unit)
        {
            //오른쪽 소유여부 창에서 내 소유여부가 아닌 UserGroup을 선택한 후
            //왼쪽 배치창에서 Layout Group을 누르면 IsEnabled false.
            //아닌 상태로 돌림

            UnitModel pr = unit;

            // Walks up from the unit itself to the nearest UserGroup node.
            while (pr != null)
            {
                if (pr.UnitType == typeof(UserGroup))
                {
                    break;
                }
                pr = (UnitModel)pr.Parent;
            }


            if (pr != null)
            {
                if (pr.UnitType == typeof(UserGroup))
                {
                    Guid currentUserGroup = App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid;
                    bool isDefaultUserGroup = currentUserGroup == DEF_VALUE.DEFAULT_USER_GROUP_UID ? true : false;
                    // For a login group other than the default group, top-level layouts are
                    // removed when the login group does not own them and the chosen group does not
                    // hold them. Walking backwards keeps RemoveAt from skipping items, and removed
                    // layouts stay out until GetUnitList rebuilds the list.
                    if(!isDefaultUserGroup)
                    {
                        for (int i = Layouts.Count - 1; i >= 0; i--)
                        {
                            // Each top-level item is cast to Layout.
                            Layout layoutData = (Layout)((UnitModel)Layouts[i]).Unit;
                            if (currentUserGroup != layoutData.m_nOwnerShip && !this.AssignmentUserGroupViewModel.IsUserGroupContainsLayout(pr.UID, layoutData.Uuid))
                            {
                                Layouts.RemoveAt(i);
                            }
                        }
                    }

                    // A layout is disabled if it is already in the group's layout table, and
                    // enabled otherwise. It is then disabled anyway when the login group does not
                    // own it. For example, a layout owned by the login group and absent from the
                    // table ends up enabled.
                    for (int i = Layouts.Count-1; i >= 0; i--)
                    {
                        UnitModel layout = (UnitModel)Layouts[i];
                        // When the group's table is null, the skip is logged and the layout keeps
                        // its previous IsEnabled value.
                        LayoutTable layoutTable = m_DataCenter.GetLayoutList(pr.UID);
                        if (layoutTable == null)
                        {
                            LogManager.OutputDebugString(1, this, String.Format("[SetLayoutEnableByUserGroup] [ usergroup ({0}) 's layout table returns null] : TIME({1})", pr.UID , System.DateTime.Now), SUB_LOG_TYPE.STARTUP);
                            continue;
                        }
                        if (layoutTable.List.Exists(l => l.m_Uuid == layout.UID))
                            layout.IsEnabled = false;
                        else
                            layout.IsEnabled = true;

                        if (((Layout)layout.Unit).m_nOwnerShip != currentUserGroup)
                            layout.IsEnabled = false;
                    }
                }
            }
        }

        #region Commands
        //AssignCommand
        public ICommand AssignCommand
        {
            // Each read returns a new RelayCommand wrapping AssignExecute.
            get { return new RelayCommand(AssignExecute); }
        }

        /// <summary>
        /// Checks run in order, and the first failing check shows a warning and stops. The order
        /// is: more than one target selected; no target, or a target that is neither a UserGroup
        /// nor a Layout; a play-list layout as target; no layouts picked; a pick that is not a
        /// Layout; a pick whose parent is a play-list layout.
        /// </summary>
        private void AssignExecute()
        {
            Language lang = Language.GetInstance();
            if (assignmentUserGroupViewModel.SelectedUnits.Count > 1)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = lang.GetText("IDS_CMS_SELECT_ONE_UNIT_TO_ASSIGN_LAYOUT"); ;
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }

            else if (assignmentUserGroupViewModel.SelectedUnit == null ||
                        (assignmentUserGroupViewModel.SelectedUnit.UnitType != typeof(UserGroup) &&
                        assignmentUserGroupViewModel.SelectedUnit.UnitType != typeof(CommonLib.Channels.Layout)))
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = lang.GetText("IDS_CMS_SELECT_UNIT_TO_ASSIGN_LAYOUT");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }

            else if (assignmentUserGroupViewModel.SelectedUnit.UnitType == typeof(Layout) &&
                    ((Layout)assignmentUserGroupViewModel.SelectedUnit.Unit).m_nScreenMode == SCREEN_MODE.SCREEN_MODE_PLAY_LIST)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = lang.GetText("IDS_CMS_CANNOT_ASSIGN_TO_LAYOUT_GROUP"); ;
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }

            else if (selectedUnits.Count == 0)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = lang.GetText("IDS_CMS_SELECT_LAYOUT_TO_ASSIGN");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }
            else
            {
                if (selectedUnits.ToList().Exists(u => u.UnitType != typeof(CommonLib.Channels.Layout)))
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = lang.GetText("IDS_CMS_CAN_ASSIGN_LAYOUT");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                }
                else if (selectedUnits.ToList().Exists(u => u.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID && u.Parent != null &&
                                                           ((Layout)((UnitModel)u.Parent).Unit).m_nScreenMode == SCREEN_MODE.SCREEN_MODE_PLAY_LIST))
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = lang.GetText("IDS_CMS_CANNOT_ASSIGN_CHILD_OF_LAYOUT_GROUP"); ;
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                }
                else
                {
                    //UseGroup이 선택됭 있으면 userGroup은 본인이고, 상위 Root도 본인이다.
                    //Layout이 선택되어 있으면 userGroup은 상위 root가 된다.
                    UnitModel selectedUserGroup = assignmentUserGroupViewModel.SelectedUnit;
                    //만약 Layout이 선택되어 있으면 Root인 UserGroup을 찾고
                    while (selectedUserGroup.UnitType != typeof(UserGroup))
                    {
                        // Walks up from the selected target to its UserGroup; if the target is
                        // itself a user group, the loop does not run.
                        selectedUserGroup = (UnitModel)selectedUserGroup.Parent;
                    }
                    // Wraps a copy of the group's unit in a new UnitModel; only its UID is read
                    // from here on.
                    selectedUserGroup = new UnitModel((BaseConfig)((UserGroup)selectedUserGroup.Unit).Copy());

                    /// 상위 레이아웃이 선택된 레이아웃 리스트에 존재할 경우 하위 레이아웃은 배치표 수정에서 제외한다.    

                    ////////////////////////////////////////////////////////////////
                    // Assign 
                    ////////////////////////////////////////////////////////////////
                    List<UnitModel> layouts = selectedUnits.ToList();
                    // Drops every picked layout whose parent is also picked, so each subtree is
                    // sent once through its top layout. For example, picking A and its child B
                    // leaves only A.
                    List<UnitModel> layoutForAssigns = selectedUnits.Where(e => !selectedUnits.ToList().Exists(u => u.UID == e.ParentUuid)).ToList();
                    LayoutTableInfo layoutTable = new LayoutTableInfo();
                    layoutTable.Operation = LayoutTableInfo.OPERATION.Add;
                    // The table is addressed to the target's UID when the target is a UserGroup,
                    // and otherwise to the UID of the group found above.
                    layoutTable.Uuid = assignmentUserGroupViewModel.SelectedUnit.Unit.GetType() == typeof(UserGroup) ?
                                                                    assignmentUserGroupViewModel.SelectedUnit.UID : selectedUserGroup.UID;

                    foreach (UnitModel layout in layoutForAssigns)
                    {
                        // A play-list layout is sent together with each of its direct children,
                        // and those children name the play-list layout as their parent.
                        if (((Layout)layout.Unit).m_nScreenMode == SCREEN_MODE.SCREEN_MODE_PLAY_LIST)
                        {
                            bool is_proper_check = true;
                            // The layout is sent only if LayoutUserGroupDictionary does not yet
                            // list this group for it; layouts the group already holds are left
                            // out.
                            if (!this.AssignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(layout.UID))
                                is_proper_check = false;
                            else if(this.AssignmentUserGroupViewModel.LayoutUserGroupDictionary[layout.UID].Find(u => u.UID == selectedUserGroup.UID) == null)
                                is_proper_check = false;
                                
                            if(!is_proper_check)
                            {
                                LayoutTableInfo.LayoutAssignInfo assignInfo = new LayoutTableInfo.LayoutAssignInfo();
                                //자기 자신이 user group 일경우에 default uuid 값을 전송 
                                assignInfo.ParentNodeGuid = assignmentUserGroupViewModel.SelectedUnit.Unit.GetType() == typeof(UserGroup) ?
                                                                            DEF_VALUE.DEFAULT_MGMT_UID : assignmentUserGroupViewModel.SelectedUnit.UID;
                                assignInfo.NodeGuid = layout.UID;
                                layoutTable.LayoutAssignList.Add(assignInfo);

                                foreach (UnitModel childLayout in layout.Children)
                                {
                                    LayoutTableInfo.LayoutAssignInfo childInfo = new LayoutTableInfo.LayoutAssignInfo();
                                    childInfo.ParentNodeGuid = layout.UID;
                                    childInfo.NodeGuid = childLayout.UID;
                                    layoutTable.LayoutAssignList.Add(childInfo);
                                }
                            }
                        }
                        else
                        {
                            bool is_proper_check = true;
                            if (!this.AssignmentUserGroupViewModel.LayoutUserGroupDictionary.ContainsKey(layout.UID))
                                is_proper_check = false;
                            else if (this.AssignmentUserGroupViewModel.LayoutUserGroupDictionary[layout.UID].Find(u => u.UID == selectedUserGroup.UID) == null)
                                is_proper_check = false;

                            if (!is_proper_check)
                            {
                                LayoutTableInfo.LayoutAssignInfo assignInfo = new LayoutTableInfo.LayoutAssignInfo();
                                assignInfo.NodeGuid = layout.UID;
                                //자기 자신이 user group 일경우에 default uuid 값을 전송 
                                assignInfo.ParentNodeGuid = assignmentUserGroupViewModel.SelectedUnit.Unit.GetType() == typeof(UserGroup) ?
                                                                            DEF_VALUE.DEFAULT_MGMT_UID : assignmentUserGroupViewModel.SelectedUnit.UID;
                                layoutTable.LayoutAssignList.Add(assignInfo);
                            }
                        }
                    }

                    // The request is sent even when every layout was left out and the list is
                    // empty.
                    configMan.RequestCall(REQ_TYPE.ADD, SUB_REQ_TYPE.W_LAYOUT_TABLE_INFO, new List<BaseObj>() { layoutTable });
                }
            }
        }
        #endregion

        #region Commands
        //DeassignCommand
        public ICommand DeassignCommand
        {
            // Each read returns a new RelayCommand wrapping DeassignExecute.
            get { return new RelayCommand(DeassignExecute); }
        }
        /// <summary>
        /// Works on the layouts selected in the assignment tree. It warns and stops if nothing is
        /// selected, if any selection is not a Layout, or if any selection is a child of a
        /// play-list layout.
        /// </summary>
        private void DeassignExecute()
        {
            List<UnitModel> layouts = this.AssignmentUserGroupViewModel.SelectedUnits.ToList();
            if (layouts.Count == 0)
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_SELECT_LAYOUT_TO_CANCEL_ASSIGN");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }
            else if (layouts.Exists(u => u.UnitType != typeof(CommonLib.Channels.Layout)))
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_CAN_CANCEL_ASSIGN_LAYOUT");
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }
            else if (layouts.Exists(u => u.Parent != null && ((UnitModel)u.Parent).UnitType == typeof(Layout) &&
                                        ((Layout)((UnitModel)u.Parent).Unit).m_nScreenMode == SCREEN_MODE.SCREEN_MODE_PLAY_LIST))
            {
                OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                viewModel.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_CANNOT_ASSIGN_CHILD_OF_LAYOUT_GROUP"); ;
                viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, viewModel);
            }
            else
            {
                //UseGroup이 선택됭 있으면 userGroup은 본인이고, 상위 Root도 본인이다.
                //Layout이 선택되어 있으면 userGroup은 상위 root가 된다.
                UnitModel pr = this.AssignmentUserGroupViewModel.SelectedUnit;
                //만약 Layout이 선택되어 있으면 Root인 UserGroup을 찾고
                while (pr.UnitType != typeof(UserGroup))
                {
                    // Climbs from the assignment tree's current selection to its UserGroup, whose
                    // UID addresses the delete request.
                    pr = (UnitModel)pr.Parent;
                }
                /// 상위 레이아웃이 선택된 레이아웃 리스트에 존재할 경우 하위 레이아웃은 배치표 수정에서 제외한다.    

                ////////////////////////////////////////////////////////////////
                // Deassign
                ////////////////////////////////////////////////////////////////
                List<LayoutTableInfo.LayoutAssignInfo> assignInfoList = new List<LayoutTableInfo.LayoutAssignInfo>();

                // Each selected layout contributes itself and all of its descendants through the
                // recursive helper.
                for (var i = 0; i < this.AssignmentUserGroupViewModel.SelectedUnits.Count; i++)
                {
                    assignInfoList.AddRange(MakeLayoutAssignTableByParentLayoutForDeassign(this.AssignmentUserGroupViewModel.SelectedUnits[i]));
                }

                // If no entries were produced, no request is sent.
                if (assignInfoList == null || assignInfoList.Count == 0)
                    return;

                LayoutTableInfo layoutTable = new LayoutTableInfo();
                layoutTable.Operation = LayoutTableInfo.OPERATION.Delete;
                layoutTable.Uuid = pr.UID;
                layoutTable.LayoutAssignList.AddRange(assignInfoList);

                // Deletion is carried by the table's Delete operation, even though the request
                // type is ADD.
                configMan.RequestCall(REQ_TYPE.ADD, SUB_REQ_TYPE.W_LAYOUT_TABLE_INFO, new List<BaseObj>() { layoutTable });
            }
        }

        /// <summary>
        /// Lists a layout and all layouts beneath it, children first. Each entry names its parent
        /// layout, or DEFAULT_MGMT_UID when the parent is a UserGroup or there is no parent. For
        /// group G holding L1, which holds L2, calling it on L1 gives (L2, parent L1) and then (L1,
        /// parent DEFAULT_MGMT_UID).
        /// </summary>
        private List<LayoutTableInfo.LayoutAssignInfo> MakeLayoutAssignTableByParentLayoutForDeassign(UnitModel parentLayout)
        {
            List<LayoutTableInfo.LayoutAssignInfo> assignInfoList = new List<LayoutTableInfo.LayoutAssignInfo>();
            // One entry is made for this layout itself and is appended after its descendants'
            // entries.
            LayoutTableInfo.LayoutAssignInfo childInfo = new LayoutTableInfo.LayoutAssignInfo();

            foreach (UnitModel child in parentLayout.Children)
            {
                assignInfoList.AddRange(this.MakeLayoutAssignTableByParentLayoutForDeassign(child));
            }
            
            childInfo.NodeGuid = parentLayout.UID;
            childInfo.ParentNodeGuid = (parentLayout.Parent != null && ((UnitModel)parentLayout.Parent).UnitType != typeof(UserGroup)) ? ((UnitModel)parentLayout.Parent).UID : DEF_VALUE.DEFAULT_MGMT_UID;

            assignInfoList.Add(childInfo);

            return assignInfoList;
        }
        #endregion

        
        /// <summary>
        /// When the device-name option changes, names are refreshed in the assignment tree and then
        /// under each top-level layout of this page's tree.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message obj)
        {
            this.AssignmentUserGroupViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();

            for (var i = 0; i < Layouts.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName(Layouts[i]);
            }
        }

        #region Utilities

        /// <summary>
        /// Toggles the find window. When none is open it opens one; otherwise it closes the current
        /// one, replaces the view model with a fresh one over the current user group roots, and
        /// opens again.
        /// </summary>
        public void FindUserGroupObjectExcute()
        {
            if (findDialog == null)
            {
                // The search covers the assignment tree's root units and passes "UserGroup" to the
                // find view model.
                findViewModel = new FindObjectViewModel(assignmentUserGroupViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "UserGroup");
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = null;
                if (findViewModel != null)
                {
                    findViewModel.Dispose();
                    findViewModel = null;
                    findViewModel = new FindObjectViewModel(assignmentUserGroupViewModel.RootUnits, this, dialog.GetViewFromViewModel(this), "UserGroup");
                }

                findDialog = dialog.ShowWindow(this, findViewModel);
            }
        }

        #endregion

    }
}
