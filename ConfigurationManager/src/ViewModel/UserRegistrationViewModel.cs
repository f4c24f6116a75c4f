/*
 * Keeps a two-level tree of user groups and users in step with the configuration service, and
 * edits, adds and deletes its entries through that service. StartService, or the test constructor,
 * registers four messenger handlers and then asks configMan for the user list. The GetUnitList
 * reply builds Users, and later Add, Delete and Update messages patch that tree in place. Picking
 * a node puts a copy into SelectedUnit and swaps in a matching editor view model, which the
 * commands read before sending PUT, POST or DELETE requests. Most tree changes are queued on the
 * dispatcher captured at construction.
 */
using CommonLib;
using CommonLib.Channels;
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
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    public class UserRegistrationViewModel : ConfigViewModel
    {
        /* Common member */
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Taken from the constructing thread, so work queued on it with BeginInvoke runs on that
        /// thread's dispatcher, not on the thread delivering messenger callbacks.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        private ObservableCollection<EnhancedTreeViewItem> users;
        public ObservableCollection<EnhancedTreeViewItem> Users
        {
            get
            {
                return users;
            }
            set
            {
                users = value;
                RaisePropertyChanged("Users");
            }
        }

        private UnitModel selectedUnit;
        public UnitModel SelectedUnit
        {
            get
            {
                return this.selectedUnit;
            }
            // The setter reads value.UnitType right away, so value must not be null. The editor
            // gets what Copy returns rather than the tree node itself, and tree names change only
            // in OnUpdateUnitList.
            set
            {
                // Hold on an editing UserGroup. 
                if (value.UnitType == typeof(UserGroup))
                    selectedUnit = new UnitModel((BaseConfig)((UserGroup)value.BaseConfig).Copy());
                    // Hold on an editing User.
                else
                    selectedUnit = value.Copy();

                RaisePropertyChanged("SelectedUnit");

                // User's information shows starting from selected Unit's info of left side tree.
                ChangeUserInfoView(selectedUnit);
                // Raised after the editor swap because IsSelectedUnit is computed from
                // selectedUnit and has no setter of its own.
                RaisePropertyChanged("IsSelectedUnit");

            }
        }

        /// <summary>
        /// A string, not a bool: it reads "Yes" once any unit has been selected, otherwise "No", so
        /// bindings must compare against that text.
        /// </summary>
        public string IsSelectedUnit
        {
            get
            { return ((selectedUnit != null) ? "Yes" : "No"); }
        }

        private DeviceConnectionInfoBaseViewModel selectedViewModel;
        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get
            {
                return this.selectedViewModel;
            }
            set
            {
                selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
            }
        }

        private UserInfoViewModel addUser;
        public UserInfoViewModel AddUser
        {
            get
            {
                return addUser;
            }
            set
            {
                addUser = value;
                RaisePropertyChanged("AddUser");
            }
        }

        /// <summary>
        /// The lazily created shared instance behind Instance; the public test constructor bypasses
        /// it.
        /// </summary>
        private static UserRegistrationViewModel instance;

        /// <summary>
        /// Starts true; AddUserExecute clears it while the add-user editor is open, and
        /// CloseUserExecute sets it again.
        /// </summary>
        private bool isEnabledUserInfoBaseView = true;


        /* Constructor */
        private UserRegistrationViewModel()
        {
            // All three services come from the application's Unity container here, while the test
            // constructor receives them as arguments instead.
            this.configMan = UnityContainerExtensions.Resolve<IConfigurationMan>(App.GetContainer());
            this.messenger = UnityContainerExtensions.Resolve<IMessengerService>(App.GetContainer());
            this.dialog = UnityContainerExtensions.Resolve<IDialogService>(App.GetContainer());

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public static UserRegistrationViewModel Instance
        {
            get
            {
                // Built on first access and reused afterwards, so every StartService and
                // StopService call acts on the same object and the same Users tree.
                if (instance == null)
                    instance = new UserRegistrationViewModel();

                return instance;
            }
        }

        // Called when ContentControl created as a CM module.
        public override void StartService()
        {
            // The handlers are registered before the list request below so that a reply arriving
            // through the messenger already has a receiver.
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            // An empty argument list is sent with the subscription request; the resulting list
            // comes back through the GetUnitList handler.
            configMan.RequestCall(REQ_TYPE.REQ_COMM_SUB, SUB_REQ_TYPE.RES_USER_LIST, new List<BaseObj>());

        }

        // Called when ContentControl closed as a CM module.
        public override void StopService()
        {
            // Deregisters by recipient, which covers all four handlers at once; StartService must
            // run again before messages are handled.
            messenger.Messenger.DeRegister(this);
        }

        public override bool CheckModification()
        {
            // Always reports no pending changes, since edits are sent immediately by ApplyExecute
            // rather than kept for a later save.
            return false;
        }

        // For Unit test
        public UserRegistrationViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            // Unlike the private constructor, this one registers and requests the list at once, so
            // a test needs no StartService call.
            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            this.messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            configMan.RequestCall(REQ_TYPE.REQ_COMM_SUB, SUB_REQ_TYPE.RES_USER_LIST, new List<BaseObj>());
        }

        public override void Dispose()
        {
            messenger.Messenger.DeRegister(this);
            // Forces a full garbage collection before the base class disposes.
            GC.Collect();
            base.Dispose();
        }

        protected void OnGetUnitList(Message message)
        {
            // The predicate makes every UserGroup a root of the tree, with users nested under
            // their groups; the result replaces Users whole, not through the dispatcher.
            Users = CMCommUtil.SortUnitListAsUnitModels(
                message.Payload as IEnumerable<BaseObj>,
                new EnhancedTreeViewItem(),
                new List<Type> { typeof(UserGroup), typeof(User) },
                (x) => x.UnitType == typeof(UserGroup),
                null, null, true);

            // Each root is cast to UserGroup on the strength of the root predicate above. Only the
            // first LDAP group found is removed, because the loop breaks right after the removal,
            // which also avoids skipping an item after an index shift.
            for (int i = 0; i < Users.Count; i++)
                if (((UserGroup)((UnitModel)Users[i]).BaseConfig).m_userGroupType == USER_GROUP_TYPE.LDAP)
                {
                    Users.Remove(Users[i]);
                    break;
                }

            // The handler removes itself after one list, so a later GetUnitList message is ignored
            // until StartService registers it again.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        private void OnAddUnitList(Message message)
        {
            var addingUnitsAsBaseObj = (IEnumerable<BaseObj>)message.Payload;
            // Materialized so the root predicate below can call Exists on a list instead of
            // re-enumerating the payload for every unit.
            var addingUnits = addingUnitsAsBaseObj.ToList();
            ObservableCollection<EnhancedTreeViewItem> addUnits = new ObservableCollection<EnhancedTreeViewItem>();

            // A unit is a root of the added subtree when its parent is not in the same payload.
            // Example: a payload of group G plus user U whose parent is G yields one root, G,
            // already carrying U as a child, so only G is inserted below.
            addUnits = CMCommUtil.SortUnitListAsUnitModels(
                addingUnitsAsBaseObj,
                new EnhancedTreeViewItem(),
                new List<Type> { typeof(UserGroup), typeof(User) },
                (x) => (addingUnits.Exists(y => ((BaseConfig)y).Uuid == x.ParentUuid) == false),
                null, null, true);

            // Both rootModel and parentModel are scoped to a single iteration, so each queued
            // lambda keeps its own pair even though it runs after the loop ends.
            foreach (UnitModel rootModel in addUnits)
            {
                UnitModel parentModel = null;
                // add / delete 하려는 UnitModel의 Parent UID가 지금 Treeview에 없으면 root인 Users에 추가한다.
                if ((parentModel = CMCommUtil.FindUnitModelByUID(Users, rootModel.ParentUuid)) == null)
                {
                    // Queued rather than run in place, so Users changes on the captured dispatcher
                    // after this handler has returned.
                    Action action = (() => Users.Add(rootModel));
                    mainThreadDispatcher.BeginInvoke(action);
                }
                else
                {
                    // add / delete 하려는 UnitModel의 Parent UID가 지금 Treeview에 있고, TreeView에 해당 UID로 UnitModel을 찾을 수 있다면.. (resursive search programming)
                    Action action = (() => parentModel.AddChild(rootModel));
                    // Adds under an existing node, like root-level adds above, are queued to the
                    // captured dispatcher and run after this handler returns.
                    mainThreadDispatcher.BeginInvoke(action);
                }
            }
        }

        private void OnDeleteUnitList(Message message)
        {
            var deletedUnitsAsBaseObj = (IEnumerable<BaseObj>)message.Payload;

            var deletedUnits = deletedUnitsAsBaseObj.ToList();
            ObservableCollection<EnhancedTreeViewItem> deleteUnits = new ObservableCollection<EnhancedTreeViewItem>();

            // Roots are chosen the same way as in OnAddUnitList: deleting a group together with
            // its users only needs the group node removed.
            deleteUnits = CMCommUtil.SortUnitListAsUnitModels(
                deletedUnitsAsBaseObj,
                new EnhancedTreeViewItem(),
                new List<Type> { typeof(UserGroup), typeof(User) },
                (x) => (deletedUnits.Exists(y => ((BaseConfig)y).Uuid == x.ParentUuid) == false),
                null, null, true);

            foreach (UnitModel rootModel in deleteUnits)
            {
                UnitModel parentModel = null;
                // A null parent means the unit sits at root level, or is not in the tree at all,
                // in which case nothing below changes.
                if ((parentModel = CMCommUtil.FindUnitModelByUID(Users, rootModel.ParentUuid)) == null)
                {
                    int index = -1;
                    // ToList keeps the order of Users, so the index found is valid for RemoveAt; a
                    // miss yields -1 and leaves Users untouched. This root-level removal runs at
                    // once, unlike the queued child removal below.
                    if ((index = Users.ToList().FindIndex(u => ((UnitModel)u).UID == rootModel.UID)) >= 0)
                        Users.RemoveAt(index);
                }
                else
                {
                    // add / delete 하려는 UnitModel의 Parent UID가 지금 Treeview에 있고, TreeView에 해당 UID로 UnitModel을 찾을 수 있다면.. (resursive search programming)
                    Action action = (() => parentModel.DeleteChild(rootModel));
                    mainThreadDispatcher.BeginInvoke(action);
                }
            }
        }

        private void OnUpdateUnitList(Message message)
        {
            // Lazy query: GetType equality keeps only exact UserGroup and User instances, and the
            // source is enumerated again by the foreach and by Count below.
            var updatingSubUnits = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(UserGroup) || e.GetType() == typeof(User)).Select(e => (BaseConfig)e);
            foreach (var updatedUnit in updatingSubUnits)
            {
                // Searches the whole tree by Uuid; units not present are skipped without error.
                UnitModel foundSubUnit = CMCommUtil.FindUnitModelByUID(Users, updatedUnit.Uuid);
                if (foundSubUnit != null)
                {
                    // Only Name is copied onto the tree node; no other field of the updated unit
                    // reaches the tree here.
                    foundSubUnit.Name = updatedUnit.Name;
                }
            }
            // The notice shows whenever the payload held a group or user, even if none of them was
            // found in the tree.
            if (updatingSubUnits.Count() > 0)
            {
                var oneBtnVM = new OneBtnMessageViewModel();
                oneBtnVM.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
            }
        }

        // Change to other view according to the selected Unit. (Region View Model <-> UnitInfoView etc..)
        protected void ChangeUserInfoView(UnitModel selectedUnit)
        {
            // Groups get a group editor and users a user editor; any other type leaves
            // SelectedViewModel null.
            SelectedViewModel = selectedUnit.UnitType == typeof(UserGroup) ? (DeviceConnectionInfoBaseViewModel)new UserGroupInfoViewModel(selectedUnit, dialog) :
                                selectedUnit.UnitType == typeof(User) ? (DeviceConnectionInfoBaseViewModel)new UserInfoViewModel(selectedUnit, dialog, configMan) : null;
            // A user editor is reset so that saving requires a fresh ID check and a password
            // confirmation; IsForAddUser false marks it as editing an existing user rather than
            // adding one.
            if (selectedUnit.UnitType == typeof(User))
            {
                ((UserInfoViewModel)selectedViewModel).IsIDChanged = false;
                ((UserInfoViewModel)selectedViewModel).IsPasswordConfirmed = false;
                ((UserInfoViewModel)selectedViewModel).IsValidPassword = false;
                ((UserInfoViewModel)selectedViewModel).ConfirmPassword = string.Empty;
                ((UserInfoViewModel)selectedViewModel).IsForAddUser = false;
            }
        }

        /* Apply Command */
        public ICommand ApplyCommand
        {
            get
            {
                // A new RelayCommand is created on each read of the property, with no CanExecute,
                // so the command can always fire and ApplyExecute does its own checks.
                return new RelayCommand(ApplyExecute);
            }
        }

        private void ApplyExecute()
        {
            if (this.SelectedUnit == null)
            {
                var oneBtnVM = new OneBtnMessageViewModel();
                // The group and user labels are joined as "group / user" and placed into the
                // translated select-a-unit message.
                string userGroupUserMessage = string.Format("{0} / {1}", (string)TranslationManager.Instance.Translate("IDS_CMS_USERGROUP"), (string)TranslationManager.Instance.Translate("IDS_CMS_USER"));
                oneBtnVM.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_UPDATE_UNIT2"), userGroupUserMessage);
                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
            }
            else
            {
                Type type = SelectedUnit.UnitType;
                // Maps the selected type to a request subtype; any other type falls through to
                // NONE.
                SUB_REQ_TYPE subReqType = type == typeof(UserGroup) ? SUB_REQ_TYPE.RES_USER_GROUP :
                                        type == typeof(User) ? SUB_REQ_TYPE.RES_USER : SUB_REQ_TYPE.NONE;

                if (subReqType == SUB_REQ_TYPE.RES_USER)
                {
                    // Users must pass validation first; groups skip it and are sent as they are.
                    if (CheckUserInfoValidity((UserInfoViewModel)selectedViewModel) != true)
                        return;
                    ((User)SelectedUnit.Unit).m_strPassword = ((UserInfoViewModel)SelectedViewModel).Password;
                    ((User)selectedUnit.Unit).m_bEncryption = false;
                }
                // Sends the selected copy's BaseConfig, which now carries the editor's password
                // for a user, as an update request.
                configMan.RequestCall(REQ_TYPE.REQ_COMM_PUT, subReqType, new List<BaseObj> { SelectedUnit.BaseConfig });
            }
        }

        private bool CheckUserInfoValidity(UserInfoViewModel userInfo)
        {
            // Checked in a fixed order: the ID check, then password confirmation, then password
            // strength; the first failing step shows its warning and returns false.
            if (userInfo.IsIDChanged || ((User)userInfo.SelectedUnit.BaseConfig).Name.Equals(string.Empty))
            {
                var oneBtnVM = new OneBtnMessageViewModel();
                oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CHECK_DUPLICATE_ID");
                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
                return false;
            }
            else if (!userInfo.IsPasswordConfirmed && !userInfo.IsLDAPUser)
            {
                var oneBtnVM = new OneBtnMessageViewModel();
                oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PW");
                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
                return false;
            }
            else
            {
                SecurityManager.PasswordStrength passwordStrength = SecurityManager.CheckPasswordStrength(userInfo.Password);
                // A password equal to the user name is forced to Similar whatever the strength
                // check said. Example: name "operator" with password "operator" is rejected below
                // even if CheckPasswordStrength rated it strong.
                if (((User)userInfo.SelectedUnit.BaseConfig).Name == userInfo.Password) passwordStrength = SecurityManager.PasswordStrength.Similar;
                // An LDAP user may keep an empty password. An empty name was already rejected
                // above, so the Similar override cannot replace this Invalid_Empty result.
                if (userInfo.IsLDAPUser && passwordStrength == SecurityManager.PasswordStrength.Invalid_Empty)
                {
                    return true;
                }
                switch (passwordStrength)
                {
                    case SecurityManager.PasswordStrength.Invalid_Empty:
                    case SecurityManager.PasswordStrength.Similar:
                    case SecurityManager.PasswordStrength.Invalid_OnlyDigit:
                    case SecurityManager.PasswordStrength.Invalid_TooLong:
                    case SecurityManager.PasswordStrength.Invalid_ContinuousCharacter:
                    case SecurityManager.PasswordStrength.Invalid_AllCharacterTypeMissing:
                    case SecurityManager.PasswordStrength.Invalid_IncludesUserID:
                    // Weak but valid passwords are refused along with the invalid ones; only
                    // results not listed here reach default and pass.
                    case SecurityManager.PasswordStrength.Valid_Weak:
                        {

                            var oneBtnVM = new OneBtnMessageViewModel();
                            // All rejected cases share one combined message that lists every rule,
                            // rather than naming the one that failed.
                            oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW1") + "\n\n- "
                                + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW2") + "\n- "
                                + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW3_NEW") + "\n- "
                                + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW5") + "\n- "
                                + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW6") + "\n- "
                                + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW7") + "\n- "
                                + (string)TranslationManager.Instance.Translate("IDS_CMS_PW_LOW8");
                            oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                            dialog.ShowDialog(this, oneBtnVM);
                        }
                        return false;

                    default:
                        break;
                }
                return true;
            }
        }

        /* AddUserGroup Command */
        public ICommand AddUserGroupCommand
        {
            get { return new RelayCommand(AddUserGroupExecute); }
        }

        private void AddUserGroupExecute()
        {
            // Empty Guids are given to the new group, and its parent is set to the default
            // management unit.
            UserGroup newUserGroup = new UserGroup(Guid.Empty, Guid.Empty);
            newUserGroup.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            newUserGroup.Name = configMan.GetNewName(newUserGroup);
            newUserGroup.m_nPermission = USER_CAP.VIEW_LIVE;
            // Users is left unchanged here; the new group enters the tree only through
            // OnAddUnitList.
            configMan.RequestCall(REQ_TYPE.REQ_COMM_POST, SUB_REQ_TYPE.RES_USER_GROUP, new List<BaseObj> { newUserGroup });
        }

        public bool IsEnabledUserInfoBaseView
        {
            get { return isEnabledUserInfoBaseView; }
            set
            {
                isEnabledUserInfoBaseView = value;
                RaisePropertyChanged("IsEnabledUserInfoBaseView");
            }
        }

        /* AddUser Command */
        public ICommand AddUserCommand
        {
            // The command parameter is the UIElement that triggered it; AddUserExecute casts it to
            // CheckBox when rejecting.
            get { return new RelayCommand<UIElement>(UIElement => AddUserExecute(UIElement)); }
        }

        private void AddUserExecute(UIElement targetUI)
        {
            // A null parameter does nothing at all, not even the warning.
            if (targetUI == null)
                return;

            // A user can only be added under a selected group; otherwise the triggering check box
            // is unchecked again, so the parameter must be a CheckBox.
            if (selectedUnit == null || selectedUnit.UnitType != typeof(UserGroup))
            {
                ((CheckBox)targetUI).IsChecked = false;
                var oneBtnVM = new OneBtnMessageViewModel();
                oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_USERGROUP");
                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
            }
            else
            {
                // Starts the add-user editor on a blank user and disables the main info view until
                // CloseUserExecute runs.
                AddUser = new UserInfoViewModel(new UnitModel(new User(Guid.Empty, Guid.Empty)), dialog, configMan);
                IsEnabledUserInfoBaseView = false;
            }
        }

        /* CloseUser Command */
        public ICommand CloseUserCommand
        {
            get { return new RelayCommand(CloseUserExecute); }
        }

        private void CloseUserExecute()
        {
            // Only re-enables the main view; AddUser and its contents are kept for the next time
            // the panel opens.
            IsEnabledUserInfoBaseView = true;
        }

        /* Register Command */
        public ICommand RegisterCommand
        {
            get { return new RelayCommand(RegisterExecute); }
        }

        private void RegisterExecute()
        {
            // The group to add under is read from SelectedUnit at register time, so it must still
            // be a group here.
            if (selectedUnit == null || selectedUnit.UnitType != typeof(UserGroup))
            {
                var oneBtnVM = new OneBtnMessageViewModel();
                oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_USERGROUP");
                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
            }
            else
            {
                // Validates the add-user editor with the same rules used when editing an existing
                // user.
                if (CheckUserInfoValidity(AddUser) != true)
                    return;
                var newUser = (User)AddUser.SelectedUnit.BaseConfig;
                // The new user takes its permission and parent from the selected group, and its
                // password from the add-user editor.
                newUser.m_nPermission = ((UserGroup)SelectedUnit.BaseConfig).m_nPermission;
                newUser.ParentUuid = SelectedUnit.UID;
                newUser.m_strPassword = AddUser.Password;
                configMan.RequestCall(REQ_TYPE.REQ_COMM_POST, SUB_REQ_TYPE.RES_USER, new List<BaseObj> { newUser });

                // After the request is sent, the editor is pointed at a fresh blank user and its
                // password fields are cleared, ready for another entry.
                AddUser.SelectedUnit = new UnitModel(new User(Guid.Empty, Guid.Empty));
                AddUser.Password = string.Empty;
                AddUser.ConfirmPassword = string.Empty;
            }
        }

        /* Delete Command */
        public ICommand DeleteCommand
        {
            get { return new RelayCommand(DeleteExecute); }
        }

        private void DeleteExecute()
        {
            // The guards run in order: nothing selected, the default group, a unit named exactly
            // "admin", then the logged-in user; the first that matches shows its warning and
            // nothing is deleted.
            if (SelectedUnit == null)
            {
                var oneBtnVM = new OneBtnMessageViewModel();
                string userGroupUserMessage = string.Format("{0} / {1}", (string)TranslationManager.Instance.Translate("IDS_CMS_USERGROUP"), (string)TranslationManager.Instance.Translate("IDS_CMS_USER"));
                oneBtnVM.Message = string.Format((string)TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2"), userGroupUserMessage);

                oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnVM);
            }
            else
            {
                if (selectedUnit.UID == DEF_VALUE.DEFAULT_USER_GROUP_UID)
                {
                    var oneBtnVM = new OneBtnMessageViewModel();
                    oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_GROUP");
                    oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnVM);
                }
                else if (selectedUnit.Name == "admin")
                {
                    var oneBtnVM = new OneBtnMessageViewModel();
                    oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_ADMINUSER");
                    oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnVM);
                }
                else if (selectedUnit.UID == configMan.GetLoginUser().Uuid)
                {
                    var oneBtnVM = new OneBtnMessageViewModel();
                    oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_LOGINUSER");
                    oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnVM);
                }
                else
                {
                    Type type = SelectedUnit.UnitType;
                    SUB_REQ_TYPE subReqType = type == typeof(UserGroup) ? SUB_REQ_TYPE.RES_USER_GROUP :
                                            type == typeof(User) ? SUB_REQ_TYPE.RES_USER : SUB_REQ_TYPE.NONE;
                    // Only known types get the confirmation dialog; declining it returns before
                    // any request is sent.
                    if (subReqType != SUB_REQ_TYPE.NONE)
                    {
                        var oneBtnVM = new TwoBtnMessageViewModel();
                        oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE");
                        oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;

                        if ((bool)dialog.ShowDialog(this, oneBtnVM) == false)
                        {
                            return;
                        }
                    }

                    /** 선택된 그룹의 아래에 속해 있는 사용자들을 모두 지워준다. */
                    if (subReqType == SUB_REQ_TYPE.RES_USER_GROUP)
                    {
                        // The group is looked up among the root nodes of Users only, and only its
                        // direct children are collected.
                        UnitModel rootUnitModel = (UnitModel)Users.ToList().Find(u => ((UnitModel)u).UID == SelectedUnit.UID);
                        if (rootUnitModel != null)
                        {
                            if (rootUnitModel.Children.Count > 0)
                            {
                                List<BaseObj> subUnitModels = new List<BaseObj> { };

                                foreach (UnitModel subUnitModel in rootUnitModel.Children)
                                {
                                    subUnitModels.Add(subUnitModel.BaseConfig);
                                }

                                // Example: a group with three users sends one DELETE listing those
                                // three users, then the DELETE for the group itself below.
                                configMan.RequestCall(REQ_TYPE.REQ_COMM_DELETE, SUB_REQ_TYPE.RES_USER, subUnitModels);
                            }
                        }
                    }
                    // Sent for both groups and users once the guards and the confirmation have
                    // passed; the tree changes only when OnDeleteUnitList runs.
                    configMan.RequestCall(REQ_TYPE.REQ_COMM_DELETE, subReqType, new List<BaseObj> { SelectedUnit.BaseConfig });
                }
            }
        }
    }
}
