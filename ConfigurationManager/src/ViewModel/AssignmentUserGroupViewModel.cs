/*
 * Builds and maintains the tree shown on the user group assignment screen: each user group becomes
 * a root whose children are system-level site models, nested sites, devices and their channels,
 * and, when IsVisibleLayout is set, the group's layouts. SetUnits rebuilds the whole tree from the
 * DataCenter tables through SortUnitListAsUnitModel, assigns it to RootUnits and then flattens it
 * into linearDevices, which UpdateUnitList later uses to rename each model of a changed unit.
 * While building, it also fills CameraSiteListDictionary (channel to user groups) and
 * cameraSiteDictionary (channel to site model). Selection changes are forwarded to the messenger,
 * and the sort commands reorder the existing tree through SortEnhancedTree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Windows.Data;
using DllSystemMan;
using System.Windows.Controls;
using ConfigurationManager.Model;
using LogLib;
using Unity;

/// <summary>
/// 사용자 그룹에 배치를 위한 사이트, 카메라, 레이아웃 리스트를 생성
/// </summary>
namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// AssignUserGroup화면의 corporateviewmodel
    /// </summary>
    /// 
    public class AssignmentUserGroupViewModel : ObservableObject
    {
        #region Field
        // Service
        private readonly IMessengerService messenger = null;
        /// <summary>
        /// Resolved from the application container in the constructor.
        /// </summary>
        IDialogService dialog;

        // Common

        /// <summary>
        /// Indicates whether layouts are included in the tree.
        /// </summary>
        public bool IsVisibleLayout { get; set; }

        /// <summary>
        /// When true, SortUnitListAsUnitModel disables each layout whose m_nOwnerShip differs from
        /// the logged-in user's group.
        /// </summary>
        public bool IsDisableLayoutNoOwnerShip { get; set; }

        /// <summary>
        /// Determines whether the outermost user group appears on the userGroup tree or site tree
        /// </summary>
        public bool RootItemIsUserGroup { get; set; }

     

        /// <summary>
        /// Process-wide DataCenter instance; the tree is built from its user group list, site
        /// tables, site list, channels and layout lists rather than from the units passed to
        /// SetUnits.
        /// </summary>
        private CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();

        /// <summary>
        /// Resolved from the application container in the constructor; used to turn node UIDs into
        /// configuration or unit objects.
        /// </summary>
        private IConfigurationMan configMan = null;

        // Find Object
        private bool showFederationInfo = false;

        /// <summary>
        /// Only holds the window reference; the search itself is delegated to baseViewModel in
        /// FindObjectExcute.
        /// </summary>
        private Window findDialog;
        public Window FindDialog
        {
            get { return findDialog; }
            set { findDialog = value; }
        }

        private FindObjectViewModel findViewModel;
  
        //Control
        public ConfigViewModel baseViewModel;

        // Binding
        private ObservableCollection<EnhancedTreeViewItem> rootUnits;
        /// <summary>
        /// Backing field; set through SelectedUnit so the messenger is notified.
        /// </summary>
        private UnitModel selectedUnit;

        private ObservableCollection<UnitModel> selectedUnits;

        /// <summary>
        /// Maps a channel UID to the site model it was placed under. Cleared once per rebuild, not
        /// per user group, so a channel met in several groups keeps the site model of the last one
        /// written.
        /// </summary>
        public ConcurrentDictionary<Guid, UnitModel> cameraSiteDictionary = new ConcurrentDictionary<Guid, UnitModel>();

        protected Dictionary<Guid, HashSet<Guid>> cameraSiteListDictionary;


        /// <summary>
        /// 현재 UserGroup의 하위에 존재하는 Corporate와 매핑
        /// List는 중복되지 않음. 삭제를 하려면 삭제 후 list를 Assignment해주어야 함.
        /// </summary>
        public Dictionary<Guid, HashSet<Guid>> CameraSiteListDictionary
        {
            // Keyed by channel UID; each HashSet holds the UIDs of the user groups whose site
            // table contains that channel, so one group is recorded once even if the channel
            // appears repeatedly.
            get { return cameraSiteListDictionary; }
            set
            {
                cameraSiteListDictionary = value;
            }
        }

        /// <summary>
        /// Per user group scratch map from a site node UID to its non-site child nodes; cleared at
        /// the start of each group in SortUnitListAsUnitModel, so it only ever reflects the last
        /// group processed.
        /// </summary>
        public Dictionary<Guid, List<CommonLib.Channels.SiteTable.ChannelNode>> siteTableChannelsDictionary = new Dictionary<Guid, List<CommonLib.Channels.SiteTable.ChannelNode>>();

        protected Dictionary<Guid, List<UnitModel>> siteUserGroupDictionary;
        /// <summary>
        /// Cleared on every rebuild; setting a new dictionary raises a change notification, while
        /// changes inside the dictionary do not.
        /// </summary>
        public Dictionary<Guid, List<UnitModel>> SiteUserGroupDictionary
        {
            get { return siteUserGroupDictionary; }
            set
            {
                siteUserGroupDictionary = value;
                RaisePropertyChanged("SiteUserGroupDictionary");
            }
        }

        public bool ShowfederationInfo
        {
            get { return showFederationInfo; }
            set
            {
                showFederationInfo = value;
            }
        }

        /// <summary>
        /// 현재 UserGroup의 하위에 존재하는 Layout과 매핑
        /// </summary>
        protected Dictionary<Guid, List<UnitModel>> layoutUserGroupDictionary;
        public Dictionary<Guid, List<UnitModel>> LayoutUserGroupDictionary
        {
            get { return layoutUserGroupDictionary; }
            set
            {
                layoutUserGroupDictionary = value;
                RaisePropertyChanged("LayoutUserGroupDictionary");
            }
        }

        /// <summary>
        /// Maps a unit UID to every UnitModel built for it, since the same device or channel can
        /// appear under several user groups. Recreated empty by SetUnits before the tree is
        /// flattened into it.
        /// </summary>
        public ConcurrentDictionary<Guid, List<UnitModel>> linearDevices;

        private bool isMultiSelectTree;
        public bool IsMultiSelectTree
        {
            get { return isMultiSelectTree; }
            set
            {
                isMultiSelectTree = value;
                RaisePropertyChanged("IsMultiSelectTree");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the lookup dictionaries up front so SortUnitListAsUnitModel can clear them
        /// without null checks. The flags only shape later tree building; changing them afterwards
        /// takes effect on the next SetUnits call.
        /// </summary>
        public AssignmentUserGroupViewModel(IMessengerService messenger, bool isMultiSelectTree = false, bool isVisibleLayout = true, bool isDisableLayoutNoOwnerShip = false, bool rootItemIsUserGroup = false)
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            cameraSiteListDictionary = new Dictionary<Guid, HashSet<Guid>>();
            siteUserGroupDictionary = new Dictionary<Guid, List<UnitModel>>();
            layoutUserGroupDictionary = new Dictionary<Guid, List<UnitModel>>();
            selectedUnits = new ObservableCollection<UnitModel>();

            this.isMultiSelectTree = isMultiSelectTree;
            this.messenger = messenger;
            IsVisibleLayout = isVisibleLayout;
            IsDisableLayoutNoOwnerShip = isDisableLayoutNoOwnerShip;
            RootItemIsUserGroup = rootItemIsUserGroup;

            dialog = App.GetContainer().Resolve<IDialogService>();
        }
        #endregion
        #region Property Binding

        /// <summary>
        /// tree viewitem을 나타내기 위함
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> RootUnits
        {
            get
            {
                return rootUnits;
            }
            set
            {
                rootUnits = value;
                // The first root is auto-selected only when nothing is selected yet; going through
                // SelectedUnit also notifies the messenger. The assigned collection must not be
                // null because its Count is read.
                if (SelectedUnit == null && rootUnits.Count > 0)
                    SelectedUnit = rootUnits[0] as UnitModel;
                RaisePropertyChanged("RootUnits");
            }
        }

        public UnitModel SelectedUnit
        {
            get
            {
                return selectedUnit;
            }
            set
            {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");

                // Called on every assignment, including null, after the change notification.
                messenger.AfterSelectedUnitFromAssignUserGroupTree(selectedUnit);
            }
        }

        /// <summary>
        /// Multi Select Tree에서 현재 checked된 unit
        /// </summary>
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

        /// <summary>
        /// Looks up the layout first and then scans its group list linearly; returns false when the
        /// layout has no entry or no group in the list has the given UID.
        /// </summary>
        public bool IsUserGroupContainsLayout(Guid groupID, Guid layoutID)
        {
            if (LayoutUserGroupDictionary.ContainsKey(layoutID))
            {
                foreach (UnitModel user in LayoutUserGroupDictionary[layoutID])
                {
                    if (user.UID == groupID) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Dictionary Centric으로 수정
        /// </summary>
        public void SetUnits(IEnumerable<BaseObj> units)
        {
            // The order matters: linearDevices is emptied first, the tree is built and published,
            // and only then flattened from RootUnits, so it always matches the tree currently
            // shown.
            linearDevices = new ConcurrentDictionary<Guid, List<UnitModel>>();
            RootUnits = SortUnitListAsUnitModel(units);
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(RootUnits, ref linearDevices);
        }
        
        /// <summary>
        /// 각 UserGroup에 대해 UserGroup>Site>Recorder>Camera or UserGroup>Layout 의 구조로 생성
        /// 또한 CameraSiteListDictionary를 채우기 위해 호출됨.
        /// 
        /// 순서
        /// 1. UserGroup을 순회하면서 각 UserGroup에 대한 EnhancedTreeViewItem을 userModel로써 생성
        /// 2. Site를 채우면서 각 Site의 채널을 dictionary에 저장하고 EnhancedTreeViewItem을 userModel로써 생성
        /// 3. 각 device를 Site에 매핑하고 CameraSiteListDictionary에 값 추가
        /// 4. Camera를 device에 매핑
        /// 5. Layout을 userGroup에 매핑
        /// 6. UserGroup등을 이름순으로 정렬
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel(IEnumerable<BaseObj> units)
        {
            // Entry trace; a matching end trace is written just before returning.
            LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"----------------------------AssignmentUserGroupViewModel  [SortUnitListAsUnitModel] [function start] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);

            // tree로 바인딩 할 리스트
            var tempUnits = new ObservableCollection<EnhancedTreeViewItem>();

            // 초기화
            cameraSiteListDictionary.Clear();
            // All mapping dictionaries are reset so a rebuild never keeps entries from the
            // previous tree.
            siteUserGroupDictionary.Clear();
            layoutUserGroupDictionary.Clear();
            cameraSiteDictionary.Clear();

            // User group UID to its root model; kept so the layout pass after the site loop can
            // attach layouts to the same roots. Add throws if two user groups share a UID.
            Dictionary<Guid, UnitModel> tempUserGroupUnits = new Dictionary<Guid, UnitModel>();
               
            // 주 관리구간내 user group 순회
            IEnumerable<UserGroup> userGroups;
            // ToArray snapshots the configuration list before the cast, so the loop works on a
            // fixed copy.
            userGroups = m_DataCenter.GetConfigList(CONFIGURATION_TYPE.UserGroup).ToArray().Cast<UserGroup>();
            
            ObservableCollection<EnhancedTreeViewItem> siteUserGroups;
            foreach (UserGroup userGroup in userGroups)
            {
                // site들을 이루는 tree를 userGroup별로 초기화
                siteUserGroups = new ObservableCollection<EnhancedTreeViewItem>();
                // The site-to-channels scratch map is per user group, because each group has its
                // own site table.
                siteTableChannelsDictionary.Clear();

                UnitModel tempModel;
                // userGroup 저장
                tempModel = new UnitModel(configMan.GetConfigWithUID(userGroup.Uuid));
                // The group is registered and added as a root before its site table is checked, so
                // a group without a default site node or without children still appears in the
                // tree and still receives layouts.
                tempUserGroupUnits.Add(userGroup.Uuid, tempModel);

                // user group별 tempModel을 추가
                tempUnits.Add(tempModel);

                // Each user group has its own site table; DEFAULT_SITE_UID is its entry node.
                var tSiteTable = m_DataCenter.GetSiteTable(userGroup.Uuid);
                var tSiteNode = tSiteTable.GetNode(DEF_VALUE.DEFAULT_SITE_UID);
                // No default node means this group gets no site branch; processing moves on to the
                // next group.
                if (tSiteNode == null)
                {
                    continue;
                }

                List<CommonLib.Channels.SiteTable.ChannelNode> tempNodes = CMCommUtil.GetAllChildrenFromASite(tSiteNode);
                // An empty subtree under the default node likewise leaves the group without sites
                // or devices.
                if (tempNodes == null || tempNodes.Count == 0)
                {
                    continue;
                }

                List<CommonLib.Channels.SiteTable.ChannelNode> siteNodes = new List<CommonLib.Channels.SiteTable.ChannelNode>();
                // Collects every SITE node in the table, not only direct children of the default
                // node.
                siteNodes = tSiteTable.List.Where(x => x.m_nChannelType == CHANNEL_TYPE.SITE).ToList();

                foreach (var node in siteNodes)
                {
                    // Direct non-site children of each site; the first list stored for a site UID
                    // is kept.
                    var tempList = node.m_lstChild.Where(x => x.m_nChannelType != CHANNEL_TYPE.SITE).ToList();
                    if (tempList != null)
                    {
                        if(!siteTableChannelsDictionary.ContainsKey(node.m_Uuid)) siteTableChannelsDictionary[node.m_Uuid] = tempList;
                    }
                }


                // site 리스트 구성
                List<UnitModel> UnitModels = m_DataCenter.GetConfigList(CONFIGURATION_TYPE.Site).Select(e => new UnitModel(e)).ToList();

                // Every site configuration is wrapped anew for each user group, so each group root
                // owns separate model objects. Add throws if two sites share a UID.
                Dictionary<Guid, UnitModel> UnitModelDictionary = new Dictionary<Guid, UnitModel>();
                foreach (UnitModel item in UnitModels)
                {
                    UnitModelDictionary.Add(item.Unit.Uuid, item);
                    // The local system entry hangs directly under the user group; every other
                    // entry is attached to the model whose UID equals its ParentUuid, found by a
                    // linear scan over the whole list, so n sites cost about n² comparisons. An
                    // entry with no matching parent stays detached.
                    if( item.Unit.Uuid == CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID)
                    {
                        item.Parent = tempModel;
                        tempModel.Children.Add(item);
                    }
                    else
                    {
                        foreach (UnitModel kv in UnitModels)
                        {
                            if (item.ParentUuid == kv.Unit.Uuid)
                            {
                                item.Parent = kv;
                                kv.Children.Add(item);
                            }
                        }
                    }
                }


                // Models for the site nodes of this group's table, keyed by UID; ToDictionary
                // throws if the table lists the same site twice.
                Dictionary<Guid, UnitModel> unitModelDict = siteNodes.Select(e => new UnitModel(configMan.GetUnitWithUID(e.m_Uuid))).ToDictionary(x => x.UID, x => x);

                LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"----------------------------AssignmentUserGroupViewModel  [AssignChannelsOfASite for loop start] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);
                foreach (CommonLib.Channels.SiteTable.ChannelNode channelNode in siteNodes)
                {
                    var site = configMan.GetUnitWithUID(channelNode.m_Uuid) as Site;
                    UnitModel siteModel = unitModelDict[channelNode.m_Uuid];
                    // Always present, since the loop above stored a list for every site node.
                    var tempSiteList = siteTableChannelsDictionary[siteModel.UID];
                    if (tempSiteList == null)
                    {
                        continue;
                    }

                    foreach (var siteItem in tempSiteList)
                    {
                        // Each direct child channel is pointed at this site model so the channel
                        // pass below can find where to hang it.
                        cameraSiteDictionary[siteItem.m_Uuid] = siteModel;
                    }

                    // A top site is attached under the system-level model whose UID equals its
                    // SystemGuid; any other site goes under its parent site from this table. If no
                    // parent is found the site stays unattached and does not appear in the tree.
                    if (site.IsTopSite)
                    {
                        UnitModel umodel = null;
                        if (UnitModelDictionary.TryGetValue(((Site)siteModel.Unit).SystemGuid, out umodel))
                        {
                            umodel.Children.Add(siteModel);
                            siteModel.Parent = umodel;
                        }
                    }
                    else
                    {
                        UnitModel umodel = null;
                        if (unitModelDict.TryGetValue(siteModel.ParentUuid, out umodel))
                        {
                            umodel.Children.Add(siteModel);
                            siteModel.Parent = umodel;
                        }
                    }
                }
                LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"----------------------------AssignmentUserGroupViewModel  [AssignChannelsOfASite for loop end] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);
                foreach (EnhancedTreeViewItem item in siteUserGroups)
                {
                    item.Parent = tempModel;
                    tempModel.AddChild(item as UnitModel);
                }

                // Only channel nodes are placed here; sites were handled above.
                IEnumerable<CommonLib.Channels.SiteTable.ChannelNode> channelsNodes = tempNodes.Where(e => e.m_nChannelType != CHANNEL_TYPE.SITE).ToList();

                // Device models per site, keyed by "siteUuid_deviceUuid"; for example site S and
                // device D give "S_D", so the same device under two sites gets two models while
                // channels of one device under one site share a model. Rebuilt for each user
                // group.
                Dictionary<string, UnitModel> deviceUDictionary = new Dictionary<string, UnitModel>();

                LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"----------------------------AssignmentUserGroupViewModel  [channelsNodes for loop start] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);
                foreach (CommonLib.Channels.SiteTable.ChannelNode channelNode in channelsNodes)
                {
                    // cameraSiteListDictionary에 camera에 해당하는 UserGroup의 Uuid를 넣음.
                    HashSet<Guid> tempSitesUuids = null;
                    // Records this group for the channel in CameraSiteListDictionary whether or
                    // not a site is found below.
                    if (!CameraSiteListDictionary.TryGetValue(channelNode.m_Uuid, out tempSitesUuids))
                    {
                        tempSitesUuids = new HashSet<Guid>();
                        cameraSiteListDictionary.Add(channelNode.m_Uuid, tempSitesUuids);
                    }
                    tempSitesUuids.Add(tempModel.UID);
                    var tempBaseUnit = configMan.GetUnitWithUID(channelNode.m_Uuid);

                    var tempUnitModel = new UnitModel(tempBaseUnit);

                    UnitModel usiteModel = null;
                    // A channel is placed only when the site pass mapped it to a site; otherwise
                    // it is logged and left out of the tree.
                    if (cameraSiteDictionary.TryGetValue(tempUnitModel.UID, out usiteModel))
                    {
                        UnitModel deviceModel = null;
                        var gKey = usiteModel.Unit.Uuid.ToString() + "_" + tempUnitModel.ParentUuid.ToString();
                        // The device model is created from the channel's parent on first use and
                        // attached under the site; later channels of the same device reuse it.
                        if (!deviceUDictionary.TryGetValue(gKey, out deviceModel))
                        {
                            deviceModel = new UnitModel(m_DataCenter.GetChannel(tempUnitModel.ParentUuid));                                
                            deviceUDictionary.Add(gKey, deviceModel);
                            usiteModel.Children.Add(deviceModel);
                            deviceModel.Parent = usiteModel;
                        }

                        var order = new Site.Ordering();
                        // The device takes its OrderingNumber from the site's ordering list when
                        // an entry matches its UID; otherwise it keeps its default value, which
                        // affects sort orders 1 and 2.
                        order = ((Site)usiteModel.Unit).m_lstOrdering.FirstOrDefault(a =>a.m_nDeviceID == deviceModel.UID);
                        if(order != null)
                            deviceModel.OrderingNumber = (int)order.m_nOrderingNumber;

                        deviceModel.Children.Add(tempUnitModel);
                        tempUnitModel.Parent = deviceModel;

                        // The child collection is replaced by a CreateTime-ordered copy after each
                        // insertion, so the device's channels are always in creation order.
                        deviceModel.Children = new ObservableCollection<EnhancedTreeViewItem>(deviceModel.Children.OrderBy(x => ((UnitModel)x).CreateTime));
                    }
                    else
                    {
                        LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"[SortUnitListAsUnitModel] [could not find Channel{tempUnitModel.UID} 's parent Site ] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);
                    }


                }
                LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"----------------------------AssignmentUserGroupViewModel  [channelsNodes for loop end] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);

            }
            // Layouts are attached after all groups are built, using the roots saved in
            // tempUserGroupUnits.
            if (IsVisibleLayout)
            {
                foreach (UnitModel userGroup in tempUserGroupUnits.Values)
                {
                    var ltable = m_DataCenter.GetLayoutList(userGroup.UID);
                    // A group without a layout list keeps only its site branch.
                    if (ltable == null)
                    {
                        continue;
                    }
                    // Layout prepare
                    var tempUserGroupUnitDictionary = new Dictionary<Guid, UnitModel>();
                    var layoutTempDictionary = new Dictionary<Guid, Guid>();

                    // First pass builds a model for every layout and remembers its parent UID, so
                    // parents can be found in the second pass regardless of list order. Nodes
                    // whose configuration is missing are logged and skipped; Add throws on
                    // duplicate layout UIDs.
                    foreach (var layouttablenode in ltable.List)
                    {
                        var tempLayout = configMan.GetConfigWithUID(layouttablenode.m_Uuid) as Layout;
                        if (tempLayout == null)
                        {
                            LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"[SortUnitListAsUnitModel_IsVisibleLayout] [could not find Layout{layouttablenode.m_Uuid} 's parent Site ] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);
                            continue;
                        }
                        UnitModel tUserGroupUnit = new UnitModel(tempLayout);
                        tempUserGroupUnitDictionary.Add(layouttablenode.m_Uuid, tUserGroupUnit);
                        layoutTempDictionary.Add(layouttablenode.m_Uuid, layouttablenode.m_parentUuid);
                    }

                    // layout 트리 구성
                    foreach (var layouttablenode in ltable.List)
                    {
                        UnitModel tempUnit = null;
                        // A null model means the layout's configuration was missing in the first
                        // pass, so the node is ignored.
                        tempUserGroupUnitDictionary.TryGetValue(layouttablenode.m_Uuid, out tempUnit);
                        if (tempUnit != null)
                        {
                            // '레이아웃 수정 권한 설정' 옵션에 따른 레이아웃 설정 가능 여부 업데이트
                            if (IsDisableLayoutNoOwnerShip == true)
                            {
                                // The login user group is compared with the layout's ownership; a
                                // mismatch only disables the item and it is still attached. If the
                                // layout cannot be reloaded, continue skips attaching it at all.
                                var configMans = App.GetContainer().Resolve<IConfigurationMan>();
                                var userGroupId = configMans.GetLoginUserGroup().Uuid;
                                var editingLayout = App.GetContainer().Resolve<IConfigurationMan>().GetConfigWithUID(tempUnit.UID) as Layout;
                                if (editingLayout == null) continue;

                                if (userGroupId != editingLayout.m_nOwnerShip) tempUnit.IsEnabled = false;
                            }

                            // 상위 유닛 매핑
                            if (layouttablenode.m_parentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                            {
                                // A parent of DEFAULT_MGMT_UID makes the layout a direct child of
                                // the user group.
                                tempUnit.Parent = userGroup;
                                userGroup.Children.Add(tempUnit);
                            }
                            else
                            {
                                // The parent UID comes from the first pass; if that parent layout
                                // has no model, the layout is left unattached.
                                Guid layoutParentTempUid = Guid.Empty;
                                layoutTempDictionary.TryGetValue(layouttablenode.m_Uuid, out layoutParentTempUid);
                                UnitModel layoutParentModel = null;
                                tempUserGroupUnitDictionary.TryGetValue(layoutParentTempUid, out layoutParentModel);
                                if (layoutParentModel != null)
                                {
                                    layoutParentModel.Children.Add(tempUnit);
                                    tempUnit.Parent = layoutParentModel;

                                    // Children of a VIDEO_WALL layout are marked emphasized.
                                    if (((Layout)layoutParentModel.Unit).m_nScreenMode == SCREEN_MODE.VIDEO_WALL)
                                        tempUnit.IsEmphasized = true;
                                }

                            }

                        }
                    }

                }
            }
            // Roots are ordered by name, then each subtree uses sort mode 2, the same mode
            // OrderByUIDExecute uses plus a reordering of device and layout children.
            tempUnits = new ObservableCollection<EnhancedTreeViewItem>(tempUnits.OrderBy(x => ((UnitModel)x).Name));
            foreach (EnhancedTreeViewItem unit in tempUnits)
                SortEnhancedTree(unit, 2);

            LogManager.OutputDebugString(LOG_LEVEL.TRACE, this, $"----------------------------AssignmentUserGroupViewModel  [SortUnitListAsUnitModel] [function end] : TIME({DateTime.Now})", SUB_LOG_TYPE.FLOW_START_END);
            return tempUnits;
        }

        /// <summary>
        /// Renames every model that shares a UID with an updated unit, using linearDevices, so
        /// SetUnits must have run first. Units with no models are skipped.
        /// </summary>
        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            foreach (var item in updatedUnits)
            {
                List<UnitModel> unitModelList = new List<UnitModel>();
                if(linearDevices.ContainsKey(item.Uuid)) unitModelList = linearDevices[item.Uuid];

                foreach (var sameUnitModel in unitModelList)
                {
                    if (sameUnitModel != null)
                    {
                        // When App.GetUseDeviceName() is set, recorders (exact type only) and
                        // cameras (including subtypes) show Name2, otherwise Name; layouts always
                        // use Name. Anything else is cast to BaseUnit, so a unit of another kind
                        // throws InvalidCastException.
                        if (App.GetUseDeviceName())
                            sameUnitModel.Name = item.GetType() == typeof(Layout) ? ((Layout)item).Name :
                                                 item.GetType() == typeof(Recorder) ? ((Recorder)item).Name2 :
                                                 item is Camera ? ((Camera)item).Name2 :
                                                 ((BaseUnit)item).Name;
                        else
                            sameUnitModel.Name = item.GetType() == typeof(Layout) ? ((Layout)item).Name :
                                                 item.GetType() == typeof(Recorder) ? ((Recorder)item).Name :
                                                 item is Camera ? ((Camera)item).Name :
                                                 ((BaseUnit)item).Name;

                        sameUnitModel.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
            
        }

        /// <summary>
        /// Delegates the refresh to CMCommUtil for each root, after the device-name option changes.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            for (int k = 0; k < RootUnits.Count; k++)
            {
                var cUnit = RootUnits[k] as UnitModel;
                CMCommUtil.RefreshDeviceAndCameraName(cUnit);
            }
        }

        /// <summary>
        /// Dispatches on the exact runtime type of baseViewModel; a subclass or any other type does
        /// nothing, and a null baseViewModel throws.
        /// </summary>
        public void FindObjectExcute()
        {
            // configViewInterface의 findObjectExecute 호출 (Window 생성 책임 분리)
            if (baseViewModel.GetType() == typeof(DeviceToSiteViewModel))
            {
                ((DeviceToSiteViewModel)baseViewModel).FindObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(SiteToUserGroupViewModel))
            {
                ((SiteToUserGroupViewModel)baseViewModel).FindUserGroupObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(LayoutToUserGroupViewModel))
            {
                ((LayoutToUserGroupViewModel)baseViewModel).FindUserGroupObjectExcute();
            }
        }

        /// <summary>
        /// A new RelayCommand is created on every read; the same holds for the two sort commands
        /// below.
        /// </summary>
        public ICommand FindObjectCommand
        {
            get
            {
                return new RelayCommand(FindObjectExcute);
            }
        }

        public ICommand OrderByUIDCommand
        {
            get
            {
                return new RelayCommand(OrderByUIDExecute);
            }
        }

        /// <summary>
        /// Uses sort mode 1: sites and groups by name, then recorders by OrderingNumber and
        /// CreateTime, then layouts by name; it does not sort by UID.
        /// </summary>
        public void OrderByUIDExecute()
        {
            for (int i = 0; i < RootUnits.Count(); i++)
                SortEnhancedTree(RootUnits[i], 1);
        }

        public ICommand OrderByNameCommand
        {
            get
            {
                return new RelayCommand(OrderByNameExecute);
            }
        }

        /// <summary>
        /// Uses sort mode 0: sites and groups by name, then recorders and layouts by name.
        /// </summary>
        public void OrderByNameExecute()
        {
            for (int i = 0; i < RootUnits.Count(); i++)
                SortEnhancedTree(RootUnits[i], 0);
        }

        /// <summary>
        /// site안의 unit을 이름순 혹은 UID순으로 정렬하는 코드
        /// </summary>
        private void SortEnhancedTree(EnhancedTreeViewItem rootItem, int orderType)
        {
            // Only nodes whose unit is a Site, UserGroup or FederationSiteInfo are reordered;
            // others are left as they are. Mode 0 sorts by name, modes 1 and 2 order recorders by
            // OrderingNumber then CreateTime, and mode 2 also sorts the grandchildren; any other
            // mode leaves order as is but still recurses.
            if (((UnitModel)rootItem).Unit as Site == null && ((UnitModel)rootItem).Unit as UserGroup == null && ((UnitModel)rootItem).Unit as FederationSiteInfo == null)
            {
                // Normal case
            }
            else
            {
                if (rootItem.Children != null)
                {
                    if (orderType == 0)
                    {
                        // Group-like children come first by name, then recorders and layouts
                        // together by name; children of any other kind are left out of the new
                        // collection.
                        ObservableCollection<EnhancedTreeViewItem> collection = new ObservableCollection<EnhancedTreeViewItem>(
                            rootItem.Children.Where(x => ((UnitModel)x).Unit as UserGroup != null || ((UnitModel)x).Unit as Site != null || ((UnitModel)x).Unit as FederationSiteInfo != null).OrderBy(y => ((UnitModel)y).Name)
                            .Concat(rootItem.Children.Where(x => ((UnitModel)x).Unit as Recorder != null || ((UnitModel)x).Unit as Layout != null).OrderBy(y => ((UnitModel)y).Name))
                            );
                        rootItem.Children = collection;
                      
                    }
                    else if (orderType == 1)
                    {
                        // Only recorders with ChannelType OUT_MAIN_SYSTEM are kept in the recorder
                        // segment; other recorders and children of any other kind are left out of
                        // the new collection.
                        ObservableCollection<EnhancedTreeViewItem> collection = new ObservableCollection<EnhancedTreeViewItem>(
                            rootItem.Children.Where(x => ((UnitModel)x).Unit as UserGroup != null || ((UnitModel)x).Unit as Site != null || ((UnitModel)x).Unit as FederationSiteInfo != null).OrderBy(y => ((UnitModel)y).Name)
                            .Concat(rootItem.Children.Where(x => ((UnitModel)x).Unit as Recorder != null && ((BaseUnit)((UnitModel)x).Unit).ChannelType == CHANNEL_TYPE.OUT_MAIN_SYSTEM).OrderBy(y => ((UnitModel)y).OrderingNumber).ThenBy(y => ((UnitModel)y).CreateTime))
                            .Concat(rootItem.Children.Where(x => ((UnitModel)x).Unit as Layout != null).OrderBy(y => ((UnitModel)y).Name))
                            );
                        rootItem.Children = collection;  
                    }
                    else if(orderType == 2)
                    {
                        // For example, children [Site B, Recorder order 2, Site A, Layout Z,
                        // Recorder order 1] become [Site A, Site B, Recorder order 1, Recorder
                        // order 2, Layout Z].
                        ObservableCollection<EnhancedTreeViewItem> collection = new ObservableCollection<EnhancedTreeViewItem>(
                            rootItem.Children.Where(x => ((UnitModel)x).Unit as UserGroup != null || ((UnitModel)x).Unit as Site != null || ((UnitModel)x).Unit as FederationSiteInfo != null).OrderBy(y => ((UnitModel)y).Name)
                            .Concat(rootItem.Children.Where(x => ((UnitModel)x).Unit as Recorder != null && ((BaseUnit)((UnitModel)x).Unit).ChannelType == CHANNEL_TYPE.OUT_MAIN_SYSTEM).OrderBy(y => ((UnitModel)y).OrderingNumber).ThenBy(y => ((UnitModel)y).CreateTime))
                            .Concat(rootItem.Children.Where(x => ((UnitModel)x).Unit as Layout != null).OrderBy(y => ((UnitModel)y).Name))
                            );

                        // Mode 2 also orders each recorder's channels by CreateTime and each
                        // layout's children by name, since the recursion below does not reorder
                        // them.
                        foreach(var childRootItem in collection)
                        {
                            if (((UnitModel)childRootItem).Unit as Recorder != null)
                                childRootItem.Children = new ObservableCollection<EnhancedTreeViewItem>(childRootItem.Children.OrderBy(x => ((UnitModel)x).CreateTime));
                            else if (((UnitModel)childRootItem).Unit as Layout != null)
                                childRootItem.Children = new ObservableCollection<EnhancedTreeViewItem>(childRootItem.Children.OrderBy(x => ((UnitModel)x).Name));
                        }
                        rootItem.Children = collection;
                    }
                    
                    for (int i = 0; i < rootItem.Children.Count; i++)
                    {
                        var child = rootItem.Children[i];
                        // Layout children reach this call too but fall into the empty branch at
                        // the top, so only site, group and federation nodes are reordered further
                        // down.
                        if(((UnitModel)child).Unit as UserGroup != null || ((UnitModel)child).Unit as Site != null || ((UnitModel)child).Unit as FederationSiteInfo != null|| ((UnitModel)child).Unit as Layout != null)
                            SortEnhancedTree(child, orderType);
                    }
                        
                }
            }
        }

    }
}
