/*
 * Runs the layout management screen. It keeps a tree of camera layouts and layout groups and keeps
 * that tree in step with unit lists that arrive as messenger messages. A full list ("GetUnitList")
 * rebuilds three things: the tree under rootItem, the UID lookup in linearDevices, and the
 * map-layout list held by EditLayoutViewModel. Add, delete and update messages then patch those
 * same structures in place, and RefreshView reapplies hiding and coloring for the logged-in user
 * group. The add and delete commands do not change the tree themselves; they only send set or
 * delete requests through configMan, and the message handlers change the tree. StartService must
 * run before any handler fires, and StopService or Dispose removes every registration.
 */
using System.Windows.Input;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib.Channels;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Unity;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Media;
using CamLayout = CommonLib.Channels.Layout;
namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Screen view model used through the lazy Instance singleton or built with injected services.
    /// The injected constructor registers four handlers at once, while the singleton waits for
    /// StartService.
    /// </summary>
    public class LayoutManagementViewModel : ConfigViewModel
    {
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Thread that built this object; OnUpdateUnitList posts its child-sync work back onto this
        /// dispatcher.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Maps a UID to every UnitModel in the layout tree with that UID; the value is a list so
        /// one UID can map to several tree models. It is refilled from Layouts after deletes and
        /// child syncs, and merged into after adds.
        /// </summary>
        private Dictionary<Guid, List<UnitModel>> linearDevices;

        /// <summary>
        /// Supplied from outside. CheckModification calls it with no null check, so it must be
        /// assigned before a non-group layout is selected and checked.
        /// </summary>
        public delegate bool DeleCheckXScreenChanges();
        public DeleCheckXScreenChanges CheckXScreenChanges;

        private static LayoutManagementViewModel instance;
        /// <summary>
        /// Created on first read through the private constructor, which resolves services but
        /// registers no handlers and sends no request.
        /// </summary>
        public static LayoutManagementViewModel Instance
        {
            get { if (instance == null) instance = new LayoutManagementViewModel(); return instance; }
        }

        #region code behind 에서 접근하기 위한 Model 정의 부분

        /// <summary>
        /// Hidden root of the layout tree. Its Children collection is Layouts, and top-level items
        /// added later get it as their Parent.
        /// </summary>
        protected EnhancedTreeViewItem rootItem;

        /// <summary>
        /// Resolves the services from the application container. Messenger registration is left to
        /// StartService.
        /// </summary>
        private LayoutManagementViewModel()
            : base()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            // Both construction paths share the EditLayoutViewModel singleton, so the selection
            // set here shows up in the edit panel.
            EditLayoutViewModel = EditLayoutViewModel.Instance;
            rootItem = new EnhancedTreeViewItem();
        }

        public LayoutManagementViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            EditLayoutViewModel= EditLayoutViewModel.Instance;
            rootItem = new EnhancedTreeViewItem();
            // The handlers are registered before the list request goes out, so a reply delivered
            // during RequestCall can already reach OnGetUnitList.
            messenger.Messenger.Register<Infrastructure.Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("UpdateUnitList", OnUpdateUnitList);
            configMan.RequestCall(REQ_TYPE.REQUEST_GET, SUB_REQ_TYPE.REQUEST_LIST, new List<BaseObj>());
        }

        /// <summary>
        /// Registers all seven handlers, including full-screen, device-name and language messages,
        /// then asks configMan for the full unit list. That list arrives through OnGetUnitList.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Infrastructure.Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Infrastructure.Message>("LayoutFullScreen", LayoutFullScreen);
            messenger.Messenger.Register<Infrastructure.Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Infrastructure.Message>("ChangeLanguage", OnChangeLanguage);
            configMan.RequestCall(REQ_TYPE.REQUEST_GET, SUB_REQ_TYPE.REQUEST_LIST, new List<BaseObj>());
            // Re-translates the coordinate labels in the edit panel when the screen is shown
            // again, because language changes made while stopped were not received.
            if (editLayoutViewModel != null)
                editLayoutViewModel.RefreshLongitudeAndLatitudeLanguage();
        }

        public override void StopService()
        {
            // Removes every registration of this instance, so no list messages are handled until
            // StartService runs again.
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Compares the edited copy held in SelectedUnit with the tree item of the same UID. It
        /// returns false when nothing is selected or when the UID is no longer in the tree. It
        /// returns true on a name or description change, on an ownership change for layouts not
        /// inside a group, or when CheckXScreenChanges reports a change for a non-group layout.
        /// </summary>
        public override bool CheckModification()
        {
            if (SelectedUnit == null)
                return false;

            else
            {
                // Uses the field rather than the property; both hold the same copy.
                UnitModel shownUnit = CMCommUtil.FindUnitModelByUID(Layouts, selectedUnit.UID);
                if (shownUnit != null)
                {
                    if (SelectedUnit.Name != shownUnit.Name || SelectedUnit.Description != shownUnit.Description)
                        return true;

                    if ((SelectedUnit.UnitType == typeof(CamLayout) && shownUnit.UnitType == typeof(CamLayout)))
                    {
                        // Stays true for top-level layouts and for layouts whose parent is not a
                        // MULTILAYOUT group. For example, a layout under group G sees G's mode as
                        // MULTILAYOUT and skips the owner check, because OnAddUnitList copies a
                        // group's owner onto every child it adds.
                        bool isOnBottom = true;

                        var parent = SelectedUnit.Parent as UnitModel;
                        if (parent != null)
                        {
                            var lay = parent.Unit as CamLayout;
                            if (lay != null)
                            {
                                if (lay.m_nScreenMode == SCREEN_MODE.MULTILAYOUT)
                                    isOnBottom = false;
                            }
                        }
                        if (isOnBottom)
                        {
                            if (((CamLayout)SelectedUnit.Unit).m_nOwnerShip != ((CamLayout)shownUnit.Unit).m_nOwnerShip)
                                return true;
                        }


                    }
                    // Group layouts are compared only by name, description and owner. The extra
                    // delegate check runs only for plain layouts.
                    if (SelectedUnit.UnitType == typeof(CamLayout) && ((CamLayout)SelectedUnit.Unit).m_nScreenMode != SCREEN_MODE.MULTILAYOUT)
                        if (CheckXScreenChanges())
                            return true;

                }
                return false;
            }

        }


        public override void Dispose()
        {
            // Registrations are removed before base disposal so that no message reaches a disposed
            // object.
            messenger.Messenger.DeRegister(this);
            GC.Collect();
            base.Dispose();
        }
        /// <summary>
        /// Alias for rootItem.Children. Assigning it replaces the whole top level and raises change
        /// notification for bindings.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Layouts
        {
            get
            {
                return rootItem.Children;
            }
            set
            {
                rootItem.Children = value;
                RaisePropertyChanged("Layouts");
            }
        }

        private UnitModel selectedUnit;
        /// <summary>
        /// The setter stores a copy, so edits in the panel do not touch the tree item;
        /// CheckModification later compares the two. The copy's Parent is set from the original so
        /// that parent-based checks in CheckModification and AddLayoutExecute still see the tree
        /// position. The edit panel gets the copy as SelectedLayout and the original as
        /// SelectedOriginLayout, and null clears both.
        /// </summary>
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value == null ? null : value.Copy();
                if (value != null)
                    selectedUnit.Parent = value.Parent;
                RaisePropertyChanged("SelectedUnit");

                this.EditLayoutViewModel.SelectedLayout = selectedUnit;
                this.EditLayoutViewModel.SelectedOriginLayout = value;
            }
        }


        private EditLayoutViewModel editLayoutViewModel;
        public EditLayoutViewModel EditLayoutViewModel
        {
            get { return editLayoutViewModel; }
            set
            {
                editLayoutViewModel = value;
                RaisePropertyChanged("EditLayoutViewModel");
            }
        }


        private bool isEnableDelete = true;
        public bool IsEnableDelete
        {
            get { return isEnableDelete; }
            set
            {
                isEnableDelete = value;
                RaisePropertyChanged("IsEnableDelete");
            }
        }

        /// <summary>
        /// Set from the "LayoutFullScreen" message payload; ColumnIndexforFullScreen follows it.
        /// </summary>
        private bool isUnCheckedFullScreen = true;
        public bool IsUnCheckedFullScreen
        {
            get
            {
                return isUnCheckedFullScreen;
            }
            set
            {
                isUnCheckedFullScreen = value;
                RaisePropertyChanged("IsUnCheckedFullScreen");
            }
        }

        /// <summary>
        /// Asks the license handler on every read; the result is not cached.
        /// </summary>
        public bool HasPanoramaLicense
        {
            get { return LicenseHandler.CheckActivation(CommonLib.LICENSE_CAP.PANORAMA); }

        }

        /// <summary>
        /// 1 by default and whenever the full-screen flag is true, 0 when it is false.
        /// </summary>
        private int columnIndexforFullScreen = 1;
        public int ColumnIndexforFullScreen
        {
            get { return columnIndexforFullScreen; }
            set
            {
                columnIndexforFullScreen = value;
                RaisePropertyChanged("ColumnIndexforFullScreen");
            }
        }
        #endregion


        #region
        /// <summary>
        /// Forwards to the user-group assignment panel, which decides whether the group has this
        /// layout assigned.
        /// </summary>
        private bool IsUserGroupContainsLayout(Guid groupID, Guid layoutID)
        {
            return EditLayoutViewModel.AssignmentUserGroupViewModel.IsUserGroupContainsLayout(groupID, layoutID);
        }

        /// <summary>
        /// Works in two passes over the tree. For a non-admin login it first drops top-level items
        /// that are neither assigned to nor owned by the login group. It then colors every
        /// top-level item and every CamLayout below it according to its owner. RefreshView only
        /// removes items and never adds them back, so a full rebuild needs OnGetUnitList.
        /// </summary>
        private void RefreshView()
        {
            // The login counts as admin only when its group UID equals DEFAULT_USER_GROUP_UID.
            bool bIsAdmin = (App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID);
            Guid loginUid = App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid;

            //로그인 사용자가 admin이 아닐 경우
            //현재 그룹에 할당되지 않거나 소유자가 아닌 레이아웃은 제거 한다.
            if (!bIsAdmin)
            {
                // Walks backwards so that RemoveAt does not shift the items still to be checked.
                // Only top-level items are tested, so a group that is kept keeps all its children.
                for (int i = Layouts.Count - 1; i >= 0; i--)
                {
                    
                    if (!IsUserGroupContainsLayout(loginUid, ((UnitModel)Layouts[i]).UID))
                    {
                        // Every top-level item is cast to a CamLayout here, since the tree is
                        // built from layout units only.
                        Guid owner = ((CamLayout)((UnitModel)Layouts[i]).Unit).m_nOwnerShip;

                        if(loginUid != owner)
                            Layouts.RemoveAt(i);
                    }
                }
                
            }

            // Flattens the tree into one list: each top-level item plus all its CamLayout
            // descendants, found through EnhancedTreeView.GetAllChild.
            var layoutCamLayouts = new List<UnitModel>();
            for (int i = 0; i < Layouts.Count; i++)
            {
                //Layout group or layout add
                layoutCamLayouts.Add(Layouts[i] as UnitModel);

                //Layout add
                var childUnits = EnhancedTreeView.GetAllChild(Layouts[i] as UnitModel);
                for (int j = 0; j < childUnits.Count; j++)
                {
                    if (childUnits[j].UnitType == typeof(CamLayout))
                        layoutCamLayouts.Add(childUnits[j]);
                }

            }

            foreach (var item in layoutCamLayouts)
            {

                // Skips entries whose "as UnitModel" cast gave null.
                if (item == null)
                    continue;

                // Coloring rules: a layout with no owner is black for admin and gray for everyone
                // else. A layout owned by the login group is black. Any other layout is gray. Only
                // black items get their font style reset to normal. For example, a non-admin group
                // G viewing an assigned layout owned by the admin group sees it gray.
                Guid owner = ((CamLayout)item.Unit).m_nOwnerShip;

                var Blackbrush = Brushes.Black;
                var Graybrush = Brushes.LightSlateGray;

                //레이아웃 소유자가 없을 경우 (유효하지 않은 레이아웃)
                //관리자그룹이 아닌 그룹에서 함부로 못쓰도록 회색처리
                if (owner == Guid.Empty)
                {
                    if (bIsAdmin)
                    {
                        item.Foreground = Blackbrush;
                        item.FontStyle = FontStyles.Normal;
                    }
                    else
                    {
                        item.Foreground = Graybrush;
                    }
                }
                else
                {
                    if (loginUid == owner)
                    {
                        item.Foreground = Blackbrush;
                        item.FontStyle = FontStyles.Normal;
                    }
                    else
                    {
                        if (bIsAdmin)
                        {
                            if (IsUserGroupContainsLayout(loginUid, item.UID))
                            {
                                item.Foreground = Graybrush;
                            }
                            else
                            {
                                item.Foreground = Graybrush;
                            }
                        }
                        else
                        {
                            item.Foreground = Graybrush;
                        }
                    }

                }
                

            }
        }
        #endregion

        /// <summary>
        /// Rebuilds everything from a full unit list. It clears the selection, builds the layout
        /// tree, fills linearDevices, feeds the two assignment panels and applies RefreshView.
        /// Last, it builds the map-layout list from the items that survive RefreshView.
        /// </summary>
        protected void OnGetUnitList(Infrastructure.Message message)
        {
            // Cleared first, so the edit panel never holds a model from the old tree while the new
            // one is built.
            SelectedUnit = null;
            linearDevices = new Dictionary<Guid, List<UnitModel>>();
            Layouts = CMCommUtil.SortUnitListAsUnitModelsForLayoutTree(message.Payload as IEnumerable<BaseObj>, rootItem);
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);
            // The site tree gets only sites, recorders, non-PTZ cameras, sensors and relays. The
            // user-group tree gets the whole payload.
            IEnumerable<BaseUnit> onlyDevices = (message.Payload as IEnumerable<BaseObj>)
                .Where(e => (e.GetType() == typeof(Site) || e.GetType() == typeof(Recorder) || (e is Camera && ((Camera)e).ChannelSubType != CHANNEL_SUB_TYPE.PTZ) || e.GetType() == typeof(Sensor) || e.GetType() == typeof(Relay)))
                .Select(e => (BaseUnit)e);
            EditLayoutViewModel.SetUnitsForSiteTree(onlyDevices);
            EditLayoutViewModel.SetUnitsForUserGroupTree(message.Payload as IEnumerable<BaseObj>);

            // Runs before the map list is built, so layouts hidden from a non-admin group never
            // enter MapLayouts.
            RefreshView();


            // The map list holds every top-level ALARM, SINGLELAYOUT or PANORAMALAYOUT layout,
            // every group, and each group's direct children of those three modes. For example,
            // group G with children S (SINGLELAYOUT) and C (CAMERALAYOUT) contributes G and S but
            // not C.
            List<EnhancedTreeViewItem> mapLayoutList = new List<EnhancedTreeViewItem>();
            for (int i = 0; i < Layouts.Count; i++)
            {
                UnitModel layout = (UnitModel)Layouts[i];
                if ((((CamLayout)layout.Unit).m_nScreenMode == SCREEN_MODE.ALARM || ((CamLayout)layout.Unit).m_nScreenMode == SCREEN_MODE.SINGLELAYOUT) ||
                    ((CamLayout)layout.Unit).m_nScreenMode == SCREEN_MODE.PANORAMALAYOUT)
                {
                    mapLayoutList.Add(layout);
                    continue;
                }
                else if (((CamLayout)layout.Unit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT)
                {
                    mapLayoutList.Add(layout);

                    for (int j = 0; j < layout.Children.Count; j++)
                    {
                        UnitModel childLayout = (UnitModel)layout.Children[j];

                        if ((((CamLayout)childLayout.Unit).m_nScreenMode == SCREEN_MODE.ALARM || ((CamLayout)childLayout.Unit).m_nScreenMode == SCREEN_MODE.SINGLELAYOUT) ||
                            ((CamLayout)childLayout.Unit).m_nScreenMode == SCREEN_MODE.PANORAMALAYOUT)
                            mapLayoutList.Add(childLayout);
                    }
                }
                

            }
            this.EditLayoutViewModel.MapLayouts = mapLayoutList;
            

            // Unregisters itself after the first full list, so later GetUnitList messages are
            // ignored until StartService registers the handler again.
            messenger.Messenger.DeRegister("GetUnitList", new Action<Infrastructure.Message>(OnGetUnitList));
        }

        /// <summary>
        /// Updates the coordinate labels of the edit panel in the new language.
        /// </summary>
        private void OnChangeLanguage(Infrastructure.Message message)
        {
            editLayoutViewModel.RefreshLongitudeAndLatitudeLanguage();
        }


        /// <summary>
        /// Merges newly created units into the tree. Only CamLayout units are turned into models.
        /// Top-level ones are appended to Layouts, and the others are attached to the top-level
        /// MULTILAYOUT group whose UID matches their ParentUuid. Matching new models are also added
        /// to MapLayouts, and then the coloring is reapplied.
        /// </summary>
        private void OnAddUnitList(Infrastructure.Message message)
        {
            IEnumerable<BaseObj> addedUnits = (IEnumerable<BaseObj>)message.Payload;

            List<BaseObj> addedUnitList = addedUnits.ToList<BaseObj>();

            ObservableCollection<EnhancedTreeViewItem> newUnit = new ObservableCollection<EnhancedTreeViewItem>();

            List<Type> layoutUnitTypes = new List<Type> { typeof(CamLayout) };
            newUnit = CMCommUtil.SortUnitListAsUnitModels(addedUnits, new EnhancedTreeViewItem(), layoutUnitTypes, x => x.UnitType == typeof(CamLayout), null, null, true);
            // New models go into the existing lookup rather than a rebuilt one, so models already
            // in the tree keep their entries.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(newUnit, ref linearDevices);

            foreach (UnitModel rootModel in newUnit)
            {
                // DEFAULT_MGMT_UID as a parent marks a top-level layout or group.
                if (rootModel.ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                {
                    Layouts.Add(rootModel);
                    rootModel.Parent = rootItem;

                }
                else
                {
                    // The parent is searched among top-level groups only, since groups are never
                    // nested.
                    UnitModel parentModel = (UnitModel)Layouts.FirstOrDefault(l => ((UnitModel)l).UID == rootModel.ParentUuid && ((CamLayout)((UnitModel)l).Unit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT);

                    if (parentModel != null)
                    {
                        parentModel.AddChild(rootModel);
                        rootModel.Parent = parentModel;

                        // A child takes its group's owner, and the change is sent back through an
                        // update request so that the stored layout carries the same owner as the
                        // tree model.
                        if (rootModel.Unit is CamLayout && parentModel.Unit is CamLayout)
                            (rootModel.Unit as CamLayout).m_nOwnerShip = (parentModel.Unit as CamLayout).m_nOwnerShip;
                        configMan.RequestCall(REQ_TYPE.REQUEST_UPDATE, SUB_REQ_TYPE.REQUEST_ALL, new List<BaseObj> { rootModel.Unit });

                    }
                }

                // The add rule lists MULTILAYOUT too, so a new group enters MapLayouts just as in
                // OnGetUnitList.
                if ((((CamLayout)rootModel.Unit).m_nScreenMode == SCREEN_MODE.ALARM || ((CamLayout)rootModel.Unit).m_nScreenMode == SCREEN_MODE.SINGLELAYOUT || ((CamLayout)rootModel.Unit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT) ||
                    ((CamLayout)rootModel.Unit).m_nScreenMode == SCREEN_MODE.PANORAMALAYOUT)
                {
                    // The list is changed in place and then assigned as null and back again, so
                    // MapLayouts' setter runs with a changed value instead of the same reference.
                    var oneMapLayouts = this.EditLayoutViewModel.MapLayouts;
                    oneMapLayouts.Add(rootModel);

                    this.EditLayoutViewModel.MapLayouts = null;
                    this.EditLayoutViewModel.MapLayouts = oneMapLayouts;
                }
            }//end loop for root units of newUnit

            RefreshView();
        }

        /// <summary>
        /// Removes deleted layouts in two stages. It first drops their entries, and those of a
        /// deleted group's children, from MapLayouts and clears SelectedMapLink when it points at
        /// one of them. It then removes their models from the tree and rebuilds linearDevices.
        /// </summary>
        private void OnDeleteUnitList(Infrastructure.Message message)
        {
            IEnumerable<BaseObj> deletedUnits = (IEnumerable<BaseObj>)message.Payload;

            List<BaseObj> deletedUnitList = deletedUnits.ToList<BaseObj>();

            ObservableCollection<EnhancedTreeViewItem> oldRootModel = new ObservableCollection<EnhancedTreeViewItem>();
            List<Type> layoutUnitTypes = new List<Type> { typeof(CamLayout) };
            // Builds models of the deleted layouts only to learn their UID and parent; the tree
            // items removed later are found by those values.
            oldRootModel = CMCommUtil.SortUnitListAsUnitModels(deletedUnits, new EnhancedTreeViewItem(), layoutUnitTypes, x => x.UnitType == typeof(CamLayout), null, null, true);


            for (int i = 0; i < deletedUnitList.Count; i++)
            {
                BaseObj deletedUnit = deletedUnitList[i];

                // Deleted units that are not layouts, such as cameras, need no map-list change.
                if (deletedUnit.GetType() != typeof(CamLayout))
                    continue;

                if ((((CamLayout)deletedUnit).m_nScreenMode == SCREEN_MODE.ALARM || ((CamLayout)deletedUnit).m_nScreenMode == SCREEN_MODE.SINGLELAYOUT) ||
                    ((CamLayout)deletedUnit).m_nScreenMode == SCREEN_MODE.PANORAMALAYOUT)
                {
                    //이 부분에서 UnitModel로 처리 했는데 Compare가 되지 않았다. Unit을 직접 비교해서 같은 경우 처리함.
                    int idx = this.EditLayoutViewModel.MapLayouts.FindIndex(m => ((UnitModel)m).UID == deletedUnit.Uuid);
                    if (idx < 0)
                        continue;

                    var oneMapLayouts = this.EditLayoutViewModel.MapLayouts;
                    oneMapLayouts.RemoveAt(idx);

                    this.EditLayoutViewModel.MapLayouts = null;
                    this.EditLayoutViewModel.MapLayouts = oneMapLayouts;

                    if (this.EditLayoutViewModel.SelectedMapLink != null)
                    {
                        if (this.EditLayoutViewModel.SelectedMapLink.UID == deletedUnit.Uuid)
                            this.EditLayoutViewModel.SelectedMapLink = null;
                    }
                }

                // The group must be found before the tree removal below, because its children are
                // read from the tree model. Each child's map entry is removed first, then the
                // group's own entry.
                if (((CamLayout)deletedUnit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT)
                {
                    UnitModel deletedLayout = (UnitModel)Layouts.FirstOrDefault(l => ((UnitModel)l).UID == deletedUnit.Uuid);
                    if (deletedLayout != null)
                    {
                        if (deletedLayout.Children.Count > 0)
                        {
                            foreach (UnitModel childOfDeletedLayout in deletedLayout.Children)
                            {
                                int idx_child = this.EditLayoutViewModel.MapLayouts.FindIndex(m => ((UnitModel)m).UID == childOfDeletedLayout.UID);
                                if (idx_child < 0)
                                    continue;

                                var oneMapLayouts = this.EditLayoutViewModel.MapLayouts;
                                oneMapLayouts.RemoveAt(idx_child);

                                this.EditLayoutViewModel.MapLayouts = null;
                                this.EditLayoutViewModel.MapLayouts = oneMapLayouts;

                                if (this.EditLayoutViewModel.SelectedMapLink != null)
                                {
                                    if (this.EditLayoutViewModel.SelectedMapLink.UID == childOfDeletedLayout.UID)
                                        this.EditLayoutViewModel.SelectedMapLink = null;
                                }
                            }
                        }//end if deletedLayout.Children.Count>0

                        int idx = this.EditLayoutViewModel.MapLayouts.FindIndex(m => ((UnitModel)m).UID == deletedUnit.Uuid);
                        // A group with no map entry is skipped here; its tree model is still
                        // removed in the loop that follows.
                        if (idx < 0)
                            continue;

                        var oneMapLayouts2 = this.EditLayoutViewModel.MapLayouts;
                        oneMapLayouts2.RemoveAt(idx);

                        this.EditLayoutViewModel.MapLayouts = null;
                        this.EditLayoutViewModel.MapLayouts = oneMapLayouts2;

                        if (this.EditLayoutViewModel.SelectedMapLink != null)
                        {
                            if (this.EditLayoutViewModel.SelectedMapLink.UID == deletedUnit.Uuid)
                                this.EditLayoutViewModel.SelectedMapLink = null;
                        }

                    }
                }

            }//end for loop deleted Units

            // Top-level models are removed from rootItem, and children from the top-level group
            // named by their ParentUuid. A model not found in the tree is left alone.
            foreach (UnitModel rootModel in oldRootModel)
            {
                EnhancedTreeViewItem target = null;
                UnitModel oldRootModel2 = null;
                if (rootModel.ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                {
                    oldRootModel2 = (UnitModel)Layouts.FirstOrDefault(l => ((UnitModel)l).UID == rootModel.UID);
                    target = rootItem;
                }
                else
                {
                    target = (UnitModel)Layouts.FirstOrDefault(l => ((UnitModel)l).UID == rootModel.ParentUuid);

                    if (target != null)
                    {
                        oldRootModel2 = (UnitModel)target.Children.FirstOrDefault(l => ((UnitModel)l).UID == rootModel.UID);
                    }
                }

                if (target != null && oldRootModel2 != null)
                    target.Children.Remove(oldRootModel2);
            }
            // Rebuilt from scratch rather than patched, since removing a group also removes every
            // child it holds.
            linearDevices.Clear();
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);
            // The selection is cleared only when the tree becomes empty; a selected copy of a
            // deleted layout otherwise stays in SelectedUnit.
            if (Layouts.Count == 0)
                SelectedUnit = null;
        }


        /// <summary>
        /// Applies changed units to the screen. Both assignment panels get the filtered units
        /// first. Then every tree model with a matching UID is renamed, and for a plain layout its
        /// camera children are brought in line with the layout's camera and map lists. If any
        /// layout was in the payload, a finished message is shown.
        /// </summary>
        private void OnUpdateUnitList(Infrastructure.Message message)
        {
            // Unlike the site-tree filter, this one keeps every camera (PTZ included), layouts and
            // Epos units.
            IEnumerable<BaseObj> updatedUnits = (message.Payload as IEnumerable<BaseObj>)
                .Where(e => ((e.GetType() == typeof(CamLayout) || e.GetType() == typeof(Recorder) || e is Camera || e.GetType() == typeof(Sensor) || e.GetType() == typeof(Relay) || e.GetType() == typeof(Epos))))
                .Select(e => (BaseObj)e);

            EditLayoutViewModel.AssignmentSiteViewModel.UpdateUnitList(updatedUnits);
            EditLayoutViewModel.AssignmentUserGroupViewModel.UpdateUnitList(updatedUnits);

            foreach (BaseObj updatedUnit in updatedUnits)
            {
                // Units that are not in the layout tree only update the assignment panels.
                if (linearDevices.ContainsKey(updatedUnit.Uuid))
                {
                    List<UnitModel> findUnits = linearDevices[updatedUnit.Uuid];
                    foreach (UnitModel unit in findUnits)
                    {
                        if (unit != null)
                        {
                            // With the device-name option on, recorders and cameras show Name2;
                            // layouts always show Name.
                            if (App.GetUseDeviceName())
                                unit.Name = updatedUnit.GetType() == typeof(CamLayout) ? ((CamLayout)updatedUnit).Name :
                                updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name2 :
                                updatedUnit is Camera ? ((Camera)updatedUnit).Name2 : ((BaseUnit)updatedUnit).Name;
                            else
                                unit.Name = updatedUnit.GetType() == typeof(CamLayout) ? ((CamLayout)updatedUnit).Name :
                                updatedUnit.GetType() == typeof(Recorder) ? ((Recorder)updatedUnit).Name :
                                updatedUnit is Camera ? ((Camera)updatedUnit).Name : ((BaseUnit)updatedUnit).Name;

                            unit.UpdateTreeViewItemHeaderImageStrings();
                        }
                    }

                    if (updatedUnit.GetType() == typeof(CamLayout) && ((CamLayout)updatedUnit).m_nScreenMode != SCREEN_MODE.MULTILAYOUT)
                    {
                        // The child sync below needs exactly one tree model for the layout.
                        if (findUnits.Count != 1)
                            return;

                        UnitModel findUnit = findUnits[0];
                        ((CamLayout)findUnit.Unit).m_PanoramaInfo = ((CamLayout)updatedUnit).m_PanoramaInfo.Copy<CamLayout.Panorama>();

                        // Queued with BeginInvoke onto the construction dispatcher, so it runs
                        // later on that thread rather than inline. The RefreshView call below may
                        // therefore run before the children change.
                        Action action = (Action)(() =>
                        {
                            // Adds each camera in the layout's camera list that is not already a
                            // child and is known to cameraSiteDictionary. The model is taken from
                            // that site entry's children and disabled before it is added.
                            for (int i = 0; i < ((CamLayout)updatedUnit).m_lstCamGUID.Length; i++)
                            {
                                Guid camUID = ((CamLayout)updatedUnit).m_lstCamGUID[i];
                                if (camUID != Guid.Empty)
                                {
                                    if (!findUnit.Children.ToList().Exists(c => ((UnitModel)c).UID == camUID) && EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey(camUID))
                                    {
                                        UnitModel camera = CMCommUtil.FindUnitModelByUID(EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary[camUID].Children, camUID);
                                        if (camera != null)
                                        {
                                            camera.IsEnabled = false;
                                            findUnit.AddChild(camera as UnitModel);
                                        }
                                    }
                                }

                            }
                            // Map entries bring in cameras the same way, so a camera placed only
                            // on a map also appears under the layout.
                            for (int i = 0; i < ((CamLayout)updatedUnit).m_lstMap.Count; i++)
                            {
                                for (int j = 0; j < ((CamLayout)updatedUnit).m_lstMap[i].m_lstEntry.Count; j++)
                                {
                                    Guid camUID = ((CamLayout)updatedUnit).m_lstMap[i].m_lstEntry[j].m_nEntryGUID;
                                    if (camUID != Guid.Empty)
                                    {
                                        if (!findUnit.Children.ToList().Exists(c => ((UnitModel)c).UID == camUID))
                                        {
                                            if (EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey(camUID))
                                            {
                                                UnitModel camera = CMCommUtil.FindUnitModelByUID(EditLayoutViewModel.AssignmentSiteViewModel.cameraSiteDictionary[camUID].Children, camUID);
                                                if (camera != null)
                                                {
                                                    camera.IsEnabled = false;
                                                    findUnit.AddChild(camera as UnitModel);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Walks backwards and deletes any child whose UID is in neither the
                            // camera list nor any map entry. For example, children A and B with an
                            // updated camera list of B and C end with B and C.
                            for (int c = findUnit.Children.Count - 1; c >= 0; c--)
                            {
                                UnitModel child = findUnit.Children[c] as UnitModel;
                                if (!((CamLayout)updatedUnit).m_lstCamGUID.ToList().Exists(c_ => c_ == child.UID) &&
                                    !((CamLayout)updatedUnit).m_lstMap.Exists(m => m.m_lstEntry.Exists(e => e.m_nEntryGUID == child.UID)))
                                {
                                    findUnit.DeleteChild(child);
                                }
                            }


                            // Children changed above, so the lookup is refilled from the whole
                            // tree.
                            linearDevices.Clear();
                            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Layouts, ref linearDevices);

                        });

                        

                        mainThreadDispatcher.BeginInvoke(action);

                    }
                }
            }
            RefreshView();

            IEnumerable<BaseObj> updatedLayouts = (message.Payload as IEnumerable<BaseObj>)
                .Where(e => (e.GetType() == typeof(CamLayout)))
                .Select(e => (BaseObj)e);
            // The finished notice appears once per message, whatever the number of layouts in it.
            if (updatedLayouts.Count() > 0)
            {
                OneBtnMessageViewModel oneBtnMessageView = new OneBtnMessageViewModel();
                oneBtnMessageView.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                oneBtnMessageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageView);
            }

        }

        #region 명령 처리

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read. The bool parameter selects
        /// a camera layout (true) or a single layout (false).
        /// </summary>
        public ICommand AddLayoutCommand
        {
            get { return new RelayCommand<bool>(b => AddLayoutExecute(b)); }
        }

        public ICommand AddLayoutGroupCommand
        {
            get { return new RelayCommand(AddLayoutGroupExecute); }
        }

        public ICommand AddPanoramaLayout
        {
            get {
                return new RelayCommand(AddPanoramaExecute); }
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(DeleteExecute); }
        }

        /// <summary>
        /// Picks the parent from the selection, then sends a set request; the tree grows only when
        /// the add message is handled. The rules are: a selected group becomes the parent; a
        /// selected layout inside a group gives its group; a selected top-level layout or no
        /// selection gives top level. For example, selecting S inside G makes the new layout a
        /// sibling of S under G.
        /// </summary>
        private void AddLayoutExecute(bool isCameraLayout)
        {
            CamLayout newLayout = new CamLayout();

            if (selectedUnit != null)
            {
                if (((CamLayout)selectedUnit.Unit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT)
                {
                    newLayout.ParentUuid = selectedUnit.UID;
                }
                else
                {
                    // Reads the restored Parent of the selected copy, set by the SelectedUnit
                    // setter.
                    if (selectedUnit.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID)
                        newLayout.ParentUuid = ((UnitModel)(selectedUnit.Parent)).UID;
                    else
                        newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
                }
            }
            else
            {
                newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            }

            // Camera layouts may only be top-level; one that would go inside a group is refused
            // with a warning and no request is sent.
            if (newLayout.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID)
            {
                if (isCameraLayout)
                {
                    OneBtnMessageViewModel oneBtnMessageView = new OneBtnMessageViewModel();
                    oneBtnMessageView.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_ADD_CAMERA_LAYOUT_TO_LAYOUT_GROUP");
                    oneBtnMessageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnMessageView);
                    return;
                }
                  
            }

            // The name is taken before the screen mode and pattern are set, so GetNewName sees a
            // layout with default mode.
            newLayout.Name = configMan.GetNewName(newLayout);



            if (isCameraLayout)
            {
                newLayout.m_nScreenMode = SCREEN_MODE.CAMERALAYOUT;
                newLayout.m_nPattern = LAYOUT_PATTERN.GRID3;
            }
            else
            {
                newLayout.m_nScreenMode = SCREEN_MODE.SINGLELAYOUT;

                newLayout.m_nPattern = LAYOUT_PATTERN.SINGLE;
            }

            configMan.RequestCall(REQ_TYPE.REQUEST_SET, SUB_REQ_TYPE.REQUEST_ALL, new List<BaseObj> { newLayout });
            
        }

        /// <summary>
        /// A group is allowed only when at least one top-level item is a plain layout; an empty
        /// tree or a tree of groups alone is refused. A new group is always top-level.
        /// </summary>
        private void AddLayoutGroupExecute()
        {
            if (Layouts.Count == 0 || Layouts.FirstOrDefault(l => ((CamLayout)((UnitModel)l).Unit).m_nScreenMode != SCREEN_MODE.MULTILAYOUT) == null)
            {
                OneBtnMessageViewModel oneBtnMessageView = new OneBtnMessageViewModel();
                oneBtnMessageView.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_ADD_LAYOUT_GROUP_WITHOUT_LAYOUT");
                oneBtnMessageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageView);
                return;
            }
             
            CamLayout newLayout = new CamLayout();
            newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;

            newLayout.Name = configMan.GetNewName(newLayout);
            newLayout.m_nScreenMode = SCREEN_MODE.MULTILAYOUT;

            configMan.RequestCall(REQ_TYPE.REQUEST_SET, SUB_REQ_TYPE.REQUEST_ALL, new List<BaseObj> { newLayout });
        }
        /// <summary>
        /// Uses the same parent rules as AddLayoutExecute, but panoramas may also go inside groups.
        /// Its name is requested after the mode and the preset pan and tilt values are set.
        /// </summary>
        private void AddPanoramaExecute()
        {
            CamLayout newLayout = new CamLayout();
           
           
            if (selectedUnit != null)
            {
                if (((CamLayout)selectedUnit.Unit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT)
                {
                    newLayout.ParentUuid = selectedUnit.UID;
                }
                else
                {
                    if (selectedUnit.ParentUuid != DEF_VALUE.DEFAULT_MGMT_UID)
                        newLayout.ParentUuid = ((UnitModel)(selectedUnit.Parent)).UID;
                    else
                        newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
                }
            }
            else
            {
                newLayout.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            }




            newLayout.m_nScreenMode = SCREEN_MODE.PANORAMALAYOUT;
            newLayout.m_nPattern = LAYOUT_PATTERN.SINGLE;

            newLayout.m_PanoramaInfo.m_nStartPanAngle = 100;
            newLayout.m_PanoramaInfo.m_nEndPanAngle = 250;
            newLayout.m_PanoramaInfo.m_nStartTiltAngle = 0;
            newLayout.m_PanoramaInfo.m_nEndTiltAngle = 40;
            newLayout.m_PanoramaInfo.m_nPanMoveValue = 50;
            newLayout.m_PanoramaInfo.m_nTiltMoveValue = 20;
            newLayout.m_PanoramaInfo.m_fHorFov = 0;
            newLayout.m_PanoramaInfo.m_fVerFov = 0;
            
            newLayout.Name = configMan.GetNewName(newLayout);
            configMan.RequestCall(REQ_TYPE.REQUEST_SET, SUB_REQ_TYPE.REQUEST_ALL, new List<BaseObj> { newLayout });
        }

        /// <summary>
        /// Sends a delete request for the selected layout after a yes/no confirmation. A top-level
        /// plain layout cannot be deleted while a group exists if it is the last top-level plain
        /// layout. For example, with top-level items G and L, deleting L is refused because one
        /// plain layout would go and none would remain.
        /// </summary>
        private void DeleteExecute()
        {
            if (SelectedUnit == null || SelectedUnit.UnitType != typeof(CamLayout))
            {
                OneBtnMessageViewModel oneBtnMessageView = new OneBtnMessageViewModel();
                oneBtnMessageView.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_DELETE_LAYOUT");
                oneBtnMessageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageView);
                return;
            }

            // Groups and layouts inside groups skip this rule; only top-level plain layouts are
            // counted.
            if (((CamLayout)SelectedUnit.Unit).m_nScreenMode != SCREEN_MODE.MULTILAYOUT)
            {
                if (((UnitModel)Layouts.FirstOrDefault(l => ((UnitModel)l).UID == SelectedUnit.UID)) != null)
                {
                    if (((UnitModel)Layouts.FirstOrDefault(l => ((CamLayout)((UnitModel)l).Unit).m_nScreenMode == SCREEN_MODE.MULTILAYOUT)) != null)
                    {
                        if (Layouts.ToList().FindAll(l => ((CamLayout)(((UnitModel)l).Unit)).m_nScreenMode != SCREEN_MODE.MULTILAYOUT).Count <= 1)
                        {
                            OneBtnMessageViewModel oneBtnMessageView = new OneBtnMessageViewModel();
                            oneBtnMessageView.Message = Language.GetInstance().GetText("IDS_CMS_LAYOUT_GROUP_CANNOT_BE_ALONE");
                            oneBtnMessageView.MessageType = IMAGE_TYPE.WARNING_ICON;
                            dialog.ShowDialog(this, oneBtnMessageView);
                            return;
                        }
                    }
                }
            }

            TwoBtnMessageViewModel twoBtnMessageView = new TwoBtnMessageViewModel();
            twoBtnMessageView.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE");
            twoBtnMessageView.MessageType = IMAGE_TYPE.WARNING_ICON;
            // The dialog result is cast to bool; anything but true cancels the delete.
            if (!(bool)dialog.ShowDialog(this, twoBtnMessageView)) return;

            // The copy's unit is sent; it carries the same UID as the tree item.
            configMan.RequestCall(REQ_TYPE.REQUEST_DELETE, SUB_REQ_TYPE.REQUEST_ALL, new List<BaseObj> { SelectedUnit.Unit });
        }

        /// <summary>
        /// The payload must be a bool. False moves the layout area to column 0, and true keeps it
        /// at column 1.
        /// </summary>
        private void LayoutFullScreen(Infrastructure.Message message)
        {
            bool isChecked = (bool)message.Payload;

            IsUnCheckedFullScreen = isChecked;

            if (isUnCheckedFullScreen == false)
                ColumnIndexforFullScreen = 0;
            else
                ColumnIndexforFullScreen = 1;


        }

        /// <summary>
        /// Renames devices in both assignment panels, then passes each top-level tree item to
        /// CMCommUtil.RefreshDeviceAndCameraName.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Infrastructure.Message obj)
        {
            EditLayoutViewModel.AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            EditLayoutViewModel.AssignmentUserGroupViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
            for (int i = 0; i < Layouts.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)Layouts[i]);
            }
        }

        #endregion

    }
}
