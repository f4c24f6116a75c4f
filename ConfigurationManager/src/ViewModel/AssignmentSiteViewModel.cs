/*
 * Builds and maintains the site tree shown in a view: sites, the recorders under them, and the
 * Camera, Sensor, Relay and Epos channels under each recorder. SetUnits picks one of two builders
 * depending on ShowfederationInfo. Each builder reads the site table, federation configs and
 * recorder list from the DataCenter singleton, groups channels by site and recorder, attaches
 * queued children to parents and sorts the result, which becomes RootUnits. SetUnits then flattens
 * the tree into linearDevices, which UpdateUnitList later uses to rename every tree copy of a
 * changed object. SortEnhancedTree reorders sites and recorders recursively and backs the ordering
 * commands, while FindObjectCommand forwards to the host view model in baseViewModel.
 */
namespace ConfigurationManager.ViewModel
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ConfigurationManager.Infrastructure;
    using ConfigurationManager.Interface;
    using ConfigurationManager.Model;
    using CommonLib;
    using ChannelNode = CommonLib.Channels.SiteTable.ChannelNode;
    using LogLib;
    using CommonLib.Channels;

    /// <summary>
    /// View model behind a site tree; raises property changes through ObservableObject so a bound
    /// view refreshes when RootUnits, SelectedUnit, SelectedUnits or IsMultiSelectTree are set.
    /// </summary>
    public class AssignmentSiteViewModel : ObservableObject
    {
        /// <summary>
        /// Receives the selected unit when SelectedUnit is set; stays null when the constructor
        /// without a messenger is used, and then selections are not forwarded.
        /// </summary>
        protected IMessengerService messenger;

        /// <summary>
        /// Shared DataCenter instance; both tree builders read the site table, federation site
        /// configs, the NETWORK_DVR channel list and single channels from it.
        /// </summary>
        private CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();

        private ObservableCollection<EnhancedTreeViewItem> rootUnits;

        /// <summary>
        /// Host view model that FindObjectExecute dispatches to by its exact runtime type; it must
        /// be assigned before FindObjectCommand runs.
        /// </summary>
        public ObservableObject baseViewModel;

        private UnitModel selectedUnit;

        private ObservableCollection<UnitModel> selectedUnits;

        private bool isMultiSelectTree;

        private bool selectedUnitIsDevice;

        /// <summary>
        /// Flattened index of the current tree, filled by CMCommUtil from RootUnits at the end of
        /// SetUnits and replaced on every call. It holds a list per Uuid so that every tree copy of
        /// an object can be updated; UpdateUnitList reads it, so SetUnits must run first.
        /// </summary>
        public ConcurrentDictionary<System.Guid, List<UnitModel>> linearDevices;

        /// <summary>
        /// Channel Uuid to the site model under which the channel is shown; cleared and refilled by
        /// each builder. The federation builder can store null when a channel's parent site is not
        /// among the loaded site models.
        /// </summary>
        public ConcurrentDictionary<System.Guid, UnitModel> cameraSiteDictionary;

        /// <summary>
        /// Recorder Uuid to a UnitModel built from each NETWORK_DVR channel in the DataCenter,
        /// refilled by each builder; UpdateUnitList writes site ordering numbers into these models.
        /// </summary>
        public ConcurrentDictionary<System.Guid, UnitModel> deviceDictionary;

        /// <summary>
        /// Filled only by the non-federation builder: base-station Uuid to its direct child nodes
        /// that are not base stations themselves.
        /// </summary>
        public Dictionary<System.Guid, List<ChannelNode>> siteTableChannelsDictionary;

        /// <summary>
        /// Chooses the builder in SetUnits; setting it raises no change notification and does not
        /// rebuild, so it takes effect at the next SetUnits call.
        /// </summary>
        private bool showFederationInfo = false;

        public ObservableCollection<EnhancedTreeViewItem> RootUnits
        {
            get
            {
                return rootUnits;
            }
            set
            {
                rootUnits = value;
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
                // SelectedUnitIsDevice is computed from the selection, so it has to be
                // re-announced whenever the selection changes.
                RaisePropertyChanged("SelectedUnitIsDevice");

                // The messenger is told only when both it and the new selection are non-null, so
                // clearing the selection sends nothing.
                if (messenger != null && selectedUnit != null)
                    messenger.AfterSelectedUnitFromAssignSiteTree(selectedUnit);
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

        public bool ShowfederationInfo
        {
            get
            {
                return showFederationInfo;
            }
            set
            {
                showFederationInfo = value;
            }
        }

        /// <summary>
        /// True only when a unit is selected and its BaseUnit has channel type NETWORK_DVR. The
        /// setter ignores the assigned value: it recomputes the backing field from the selection
        /// and raises the change, and does nothing while no unit is selected.
        /// </summary>
        public bool SelectedUnitIsDevice
        {
            get
            {
                if (SelectedUnit == null) return false;
                else return (SelectedUnit.BaseUnit.ChannelType == CHANNEL_TYPE.NETWORK_DVR);
            }
            set
            {
                if (SelectedUnit == null) return;

                selectedUnitIsDevice = (SelectedUnit.BaseUnit.ChannelType == CHANNEL_TYPE.NETWORK_DVR);
                RaisePropertyChanged("SelectedUnitIsDevice");
            }
        }

        /// <summary>
        /// Creates empty index dictionaries and an empty selection list; RootUnits and
        /// linearDevices stay null until SetUnits runs. Assigning SelectedUnitIsDevice here returns
        /// at once because SelectedUnit is still null.
        /// </summary>
        public AssignmentSiteViewModel(bool isMultiSelectTree = false)
        {
            cameraSiteDictionary = new ConcurrentDictionary<System.Guid, UnitModel>();
            deviceDictionary = new ConcurrentDictionary<System.Guid, UnitModel>();
            this.selectedUnits = new ObservableCollection<UnitModel>();
            this.siteTableChannelsDictionary = new Dictionary<System.Guid, List<ChannelNode>>();

            this.isMultiSelectTree = isMultiSelectTree;
            SelectedUnitIsDevice = false;
        }

        /// <summary>
        /// Same setup as the other constructor, plus the messenger that receives tree selections.
        /// </summary>
        public AssignmentSiteViewModel(IMessengerService messenger, bool isMultiSelectTree = false) : this(isMultiSelectTree)
        {
            this.messenger = messenger;


        }

        /// <summary>
        /// Builds the tree with a default filter. The filter is matched by exact runtime type, and
        /// the builders exclude Site and Recorder units from channel nodes anyway, so in effect it
        /// admits Camera, Sensor, Relay and Epos channels.
        /// </summary>
        public void SetUnits(IEnumerable<BaseObj> units)
        {
            List<Type> typeFilter = new List<Type>
            {
                typeof(Site),
                typeof(Recorder),
                typeof(Camera),
                typeof(Sensor),
                typeof(Relay),
                typeof(Epos),
            };

            SetUnits(units, typeFilter);
        }

        /// <summary>
        /// Rebuilds the whole tree from units and replaces RootUnits. linearDevices is replaced
        /// with an empty dictionary before CMCommUtil fills it from the new roots, so entries from
        /// a previous tree do not remain.
        /// </summary>
        public void SetUnits(IEnumerable<BaseObj> units, List<Type> typeFilter)
        {
            linearDevices = new ConcurrentDictionary<Guid, List<UnitModel>>();

            if (ShowfederationInfo)
                RootUnits = SortUnitListAsUnitModel_With_Federation(units, typeFilter);
            else
                RootUnits = SortUnitListAsUnitModel(units, typeFilter);

            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(RootUnits, ref linearDevices);
        }

        /// <summary>
        /// Returns the Uuids of the Recorder units in the current tree, walking each root
        /// depth-first in pre-order; empty when no tree has been built. A recorder shown under two
        /// sites is listed twice.
        /// </summary>
        public List<Guid> GetDeviceIDList()
        {
            List<Guid> ret = new List<Guid>();
            if (rootUnits == null) return ret;
            for (int i = 0; i < rootUnits.Count; i++)
            {
                ret.AddRange(GetDeviceIDList_Internal(rootUnits[i]));
            }
            return ret;
        }

        /// <summary>
        /// Adds the item's own Uuid first when its unit is a Recorder, then recurses into every
        /// child, so the list follows tree order. Each tree item is cast to UnitModel.
        /// </summary>
        private List<Guid> GetDeviceIDList_Internal(EnhancedTreeViewItem treeItem)
        {
            List<Guid> ret = new List<Guid>();
            if ((treeItem as UnitModel).BaseUnit is CommonLib.Channels.Recorder)
                ret.Add((treeItem as UnitModel).UID);

            for (int i = 0; i < treeItem.Children.Count; i++)
                ret.AddRange(GetDeviceIDList_Internal(treeItem.Children[i]));

            return ret;
        }

        /// <summary>
        /// Builder used when ShowfederationInfo is set. Sites of all systems are placed, with
        /// federation groups from FCWebGroup_Site configs as extra nodes: the default site goes
        /// under the local system's federation node when one exists, and each remote site goes
        /// under its system's node or under its parent site. Channels are then grouped under
        /// per-site recorder nodes, queued children are attached, and the subtrees under the first
        /// root are sorted by ordering number.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel_With_Federation(IEnumerable<BaseObj> units, List<Type> typeFilter)
        {
            ObservableCollection<EnhancedTreeViewItem> enhancedTreeList_federation = new ObservableCollection<EnhancedTreeViewItem>();

            // Site models sorted by name, each starting with an empty child collection.
            IEnumerable<UnitModel> siteModels = units.Where(e => e is Site).OrderBy(e => e.Name).Select(e => new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>()));
            // Channel models ordered Camera, Sensor, Relay, Epos, then anything else; OrderBy is
            // stable, so units of one kind keep their input order. Only exact types listed in
            // typeFilter pass, and Site and Recorder units never become channel nodes.
            IEnumerable<UnitModel> channelModels = units.OrderBy(e => ((e is Camera) ? 3 : ((e.GetType() == typeof(Sensor) ? 4 : ((e.GetType() == typeof(Relay) ? 5 : ((e.GetType() == typeof(Epos) ? 6 : 7)))))))).Where(e => (typeFilter.Exists(t => t == e.GetType()) && !(e is Site) && !(e is Recorder))).Select(e => new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>()));


            // Materialized once so every later pass works on the same UnitModel instances;
            // enumerating the LINQ queries again would create new models.
            List<UnitModel> siteModelList = siteModels.ToList();
            List<UnitModel> deviceModelList = channelModels.ToList();

            // Parent Uuid to the children queued for it. Children are attached only in the final
            // pass, so a site can be queued before its parent has been visited.
            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> siteEnhancedTreeDictionary = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();

            // Both public index dictionaries are rebuilt from scratch for this tree.
            cameraSiteDictionary.Clear();
            deviceDictionary.Clear();


            List<CommonLib.Channels.BaseConfig> federationConfigs = m_DataCenter.GetConfigList(CONFIGURATION_TYPE.FCWebGroup_Site);
            IEnumerable<UnitModel> federationSiteModels = federationConfigs.OrderBy(e => e.Uuid).Select(e => new UnitModel(e));
            List<UnitModel> result_federation = federationSiteModels.ToList();
            // Federation group models join the site list so the placement branches and the attach
            // pass can find them by UID.
            siteModelList.AddRange(result_federation);

            //SiteTable 가져오기
            SiteTable st = m_DataCenter.GetSiteTable(CommonLib.DEF_VALUE.DEFAULT_SITE_UID);
            ChannelNode rootNode = st.GetNode(CommonLib.DEF_VALUE.DEFAULT_SITE_UID);

            //site Dictionary안에 cameraSite 가져오기
            List<ChannelNode> cameraChildren = new List<ChannelNode>();
            // For each base-station node, keeps the nodes CMCommUtil returns for it that are not
            // base stations themselves.
            foreach (ChannelNode site in st.List.Where(a => a.m_nChannelType == CHANNEL_TYPE.BASESTATION))
            {
                cameraChildren.AddRange(CMCommUtil.GetAllChildrenFromASite(site).ToList().Where(x => x.m_nChannelType != CHANNEL_TYPE.BASESTATION));
            }

            List<UnitModel> tempSiteModels = siteModelList.Where(x => (x.UnitType == typeof(Site))).ToList();

            foreach (ChannelNode child in cameraChildren)
            {//camera
                // Maps each collected channel to the site model whose UID equals the node's
                // m_LParentUuid. FirstOrDefault stores null when that site was not passed in, and
                // the channel pass only logs such channels. Later entries for the same channel
                // overwrite earlier ones.
                cameraSiteDictionary[child.m_Uuid] = tempSiteModels.FirstOrDefault(a => a.UID == child.m_LParentUuid);
            }



            // Key "siteUuid_recorderUuid" to the recorder node created for that pair, so a
            // recorder gets one node per site that shows any of its channels.
            Dictionary<string, UnitModel> devicesOrdered = new Dictionary<string, UnitModel>();

            List<BaseUnit> unitList = m_DataCenter.GetChannelList(CHANNEL_TYPE.NETWORK_DVR);

            // deviceDictionary gets a model for every recorder known to the DataCenter, not only
            // those that end up in the tree.
            foreach (Recorder device in unitList)
            {
                deviceDictionary[device.Uuid] = new UnitModel(device);
            }

            // Places Site models only; FederationSiteInfo models get their position through the
            // branches below.
            for (int i = 0; i < siteModelList.Count; i++)
            {

                UnitModel siteModel = siteModelList[i];
                if (siteModel.UnitType == typeof(Site))
                {
                    // The default site becomes a root itself unless a federation config for the
                    // local system exists; then that federation node is the root and the default
                    // site is queued under it.
                    if (siteModel.UID == CommonLib.DEF_VALUE.DEFAULT_SITE_UID)
                    {
                        UnitModel localFederationModel = result_federation.FirstOrDefault(x => x.UID == CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID);
                        var federationSite = localFederationModel != null ? localFederationModel.Unit : null;
                        if (federationSite != null)
                        {
                            List<UnitModel> federationModels = siteModelList.Where(s => s.Unit.GetType() == typeof(FederationSiteInfo)).ToList();
                            UnitModel federationModel = federationModels.First(s => s.UID == federationSite.Uuid);
                            enhancedTreeList_federation.Add(federationModel);

                            if (!siteEnhancedTreeDictionary.ContainsKey(federationModel.UID))
                            {
                                siteEnhancedTreeDictionary[federationModel.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }
                            siteEnhancedTreeDictionary[federationModel.UID].Add(siteModel);
                        }
                        else
                        {
                            enhancedTreeList_federation.Add(siteModel);
                        }
                    }
                    else if (((Site)siteModel.Unit).SystemGuid != CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID)
                    { // federation site
                        // A site whose SystemGuid has no matching federation config is skipped and
                        // left out of the tree.
                        UnitModel systemFederationModel = result_federation.FirstOrDefault(x => x.UID == ((Site)siteModel.Unit).SystemGuid);
                        if (systemFederationModel == null)
                            continue;
                        var federationSite = systemFederationModel.Unit;
                        List<UnitModel> federationModels = siteModelList.Where(s => s.Unit.GetType() == typeof(FederationSiteInfo)).ToList();
                        UnitModel federationModel = federationModels.First(s => s.UID == federationSite.Uuid);

                        // The federation node itself is queued under its own ParentUuid; many
                        // sites of one system pass through here, so the scan below keeps it from
                        // being queued twice.
                        if (!siteEnhancedTreeDictionary.ContainsKey(federationModel.ParentUuid))
                        {
                            siteEnhancedTreeDictionary[federationModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                        }

                        bool alreadyAdded = false;
                        foreach (EnhancedTreeViewItem item in siteEnhancedTreeDictionary[federationModel.ParentUuid])
                        {
                            UnitModel itemModel = item as UnitModel;
                            if (itemModel.UID == federationModel.UID)
                            {
                                alreadyAdded = true;
                                break;
                            }
                        }
                        if (!alreadyAdded)
                            siteEnhancedTreeDictionary[federationModel.ParentUuid].Add(federationModel);

                        // Top sites of a remote system, or sites whose parent is the default site,
                        // hang directly under the federation node; deeper sites are queued under
                        // their parent site.
                        if (((Site)siteModel.Unit).ParentUuid == CommonLib.DEF_VALUE.DEFAULT_SITE_UID || ((Site)siteModel.Unit).IsTopSite)
                        {
                            if (!siteEnhancedTreeDictionary.ContainsKey(federationModel.UID))
                            {
                                siteEnhancedTreeDictionary[federationModel.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }
                            siteEnhancedTreeDictionary[federationModel.UID].Add(siteModel);
                        }
                        else
                        {
                            if (!siteEnhancedTreeDictionary.ContainsKey(siteModel.ParentUuid))
                            {
                                siteEnhancedTreeDictionary[siteModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                            }
                            siteEnhancedTreeDictionary[siteModel.ParentUuid].Add(siteModel);
                        }
                    }
                    else
                    { // localsite
                        // Local sites are queued under their ParentUuid; one whose parent is not
                        // in siteModelList is never attached.
                        if (!siteEnhancedTreeDictionary.ContainsKey(siteModel.ParentUuid))
                        {
                            siteEnhancedTreeDictionary[siteModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                        }
                        siteEnhancedTreeDictionary[siteModel.ParentUuid].Add(siteModel);
                    }
                }
            }

            // Hangs each mapped channel under a recorder node for its site; channels absent from
            // cameraSiteDictionary are left out of the tree.
            for (int i = 0; i < deviceModelList.Count; i++)
            {
                UnitModel deviceModel = deviceModelList[i];

                if (cameraSiteDictionary.ContainsKey(deviceModel.UID))
                {
                    UnitModel siteModel = cameraSiteDictionary[deviceModel.UID];
                    if (siteModel == null)
                    {
                        LogManager.OutputDebugString(LOG_LEVEL.DEBUG, this, string.Format("[SortUnitListAsUnitModel_WithFederation] [could not find Channel{0} 's parent Site ] : TIME({1})", deviceModel.UID, DateTime.Now), SUB_LOG_TYPE.DEBUG);
                    }
                    else
                    {
                        if (!siteEnhancedTreeDictionary.ContainsKey(siteModel.UID))
                        {
                            siteEnhancedTreeDictionary[siteModel.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                        }

                        UnitModel deviceModel2 = null;
                        // The channel's ParentUuid serves as the recorder Uuid. Example: two
                        // cameras of recorder R shown under site S share key "S_R" and one node,
                        // while a camera of R under site T gets a separate node under T.
                        string sKey = siteModel.Unit.Uuid.ToString() + "_" + deviceModel.ParentUuid.ToString();

                        if (!devicesOrdered.TryGetValue(sKey, out deviceModel2))
                        {
                            // The recorder node is built from the DataCenter channel and added to
                            // the site's queue, so the attach pass makes it a child of the site.
                            deviceModel2 = new UnitModel(m_DataCenter.GetChannel(deviceModel.ParentUuid));
                            devicesOrdered.Add(sKey, deviceModel2);
                            siteEnhancedTreeDictionary[siteModel.UID].Add(deviceModel2);
                            siteModel.Children.Add(deviceModel2);
                        }
                        Site.Ordering ordering = new Site.Ordering();
                        // Ordering number comes from the site's m_lstOrdering entry for this
                        // recorder; recorders without an entry keep their default value, which
                        // order type 1 then sorts by.
                        ordering = ((Site)siteModel.Unit).m_lstOrdering.FirstOrDefault(a => a.m_nDeviceID == deviceModel2.UID);

                        if (ordering != null)
                            deviceModel2.OrderingNumber = (int)ordering.m_nOrderingNumber;

                        deviceModel2.Children.Add(deviceModel);
                        deviceModel.Parent = deviceModel2;
                        // The channel list is re-sorted by CreateTime after every addition,
                        // replacing the collection each time.
                        deviceModel2.Children = new ObservableCollection<EnhancedTreeViewItem>(deviceModel2.Children.OrderBy(x => ((UnitModel)x).CreateTime));
                    }
                }
            }

            // Attach pass: each site and federation node takes the collection queued under its UID
            // and becomes the Parent of every item in it. Queues whose key matches no model are
            // dropped with the local dictionary.
            for (int i = 0; i < siteModelList.Count; i++)
            {
                UnitModel siteModel = siteModelList[i];
                if (siteModel.UnitType == typeof(Site) || siteModel.UnitType == typeof(FederationSiteInfo))//public vs federation
                {
                    if (siteEnhancedTreeDictionary.ContainsKey(siteModel.UID))
                    {
                        siteModel.Children = siteEnhancedTreeDictionary[siteModel.UID];
                        foreach (UnitModel name in siteModel.Children)
                        {
                            name.Parent = siteModel;
                        }

                        siteEnhancedTreeDictionary.Remove(siteModel.UID);
                    }
                    else
                    {
                        siteModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                    }
                }
            }

            // Sorts each subtree under the first root with order type 1; the first root's own
            // child list keeps its built order, and the list must hold at least one root.
            for (int i = 0; i < enhancedTreeList_federation[0].Children.Count; i++)
            {
                SortEnhancedTree(enhancedTreeList_federation[0].Children[i] as UnitModel, 1);
            }

            return enhancedTreeList_federation;
        }

        /// <summary>
        /// Builder used when ShowfederationInfo is off. Only sites whose SystemGuid is the local
        /// system are placed, and only those with a base-station entry in the site table; a channel
        /// maps to a site only when it is a direct child of that site's node. Recorder nodes are
        /// grouped per site as in the federation builder, their channels sorted by CreateTime once
        /// at the end, and every root is sorted by ordering number.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModel(IEnumerable<BaseObj> units, List<Type> typeFilter)
        {
            LogManager.OutputDebugString(LOG_LEVEL.DEBUG, this, string.Format("----------------------------AssignmentSiteViewModel  [SortUnitListAsUnitModel] [function start] : TIME({0})", DateTime.Now), SUB_LOG_TYPE.DEBUG);

            ObservableCollection<EnhancedTreeViewItem> enhancedTreeList = new ObservableCollection<EnhancedTreeViewItem>();

            IEnumerable<UnitModel> siteModels = units.Where(e => e is Site).OrderBy(e => e.Name).Select(e => new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>()));
            IEnumerable<UnitModel> channelModels = units.OrderBy(e => ((e is Camera) ? 3 : ((e.GetType() == typeof(Sensor) ? 4 : ((e.GetType() == typeof(Relay) ? 5 : ((e.GetType() == typeof(Epos) ? 6 : 7)))))))).Where(e => (typeFilter.Exists(t => t == e.GetType()) && !(e is Site) && !(e is Recorder))).Select(e => new UnitModel(e, new ObservableCollection<EnhancedTreeViewItem>()));

            List<UnitModel> siteModelList = siteModels.ToList();
            List<UnitModel> deviceModelList = channelModels.ToList();

            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> siteEnhancedTreeDictionary = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();

            cameraSiteDictionary.Clear();
            deviceDictionary.Clear();
            siteTableChannelsDictionary.Clear();

            //SiteTable 가져오기
            SiteTable st = m_DataCenter.GetSiteTable(CommonLib.DEF_VALUE.DEFAULT_SITE_UID);
            ChannelNode rootNode = st.GetNode(CommonLib.DEF_VALUE.DEFAULT_SITE_UID);
            var cameraChildren = CMCommUtil.GetAllChildrenFromASite(rootNode);

            //site Dictionary안에 bastaion Site 가져오기
            cameraChildren = st.List.Where(x => x.m_nChannelType == CHANNEL_TYPE.BASESTATION).ToList();

            // Each base-station node gets the list of its direct children that are not base
            // stations; when a Uuid recurs, the first list is kept.
            foreach (ChannelNode site in cameraChildren)
            {
                var childrensSite = site.m_lstChild.Where(x => x.m_nChannelType != CHANNEL_TYPE.BASESTATION).ToList();
                if (childrensSite != null && !siteTableChannelsDictionary.ContainsKey(site.m_Uuid))
                    siteTableChannelsDictionary[site.m_Uuid] = childrensSite;
            }

            Dictionary<string, UnitModel> devicesOrdered = new Dictionary<string, UnitModel>();

            List<BaseUnit> unitList = m_DataCenter.GetChannelList(CHANNEL_TYPE.NETWORK_DVR);
            foreach (Recorder device in unitList)
            {
                deviceDictionary[device.Uuid] = new UnitModel(device);
            }

            for (int i = 0; i < siteModelList.Count; i++)
            {
                UnitModel siteModel = siteModelList[i];

                // Sites of other systems are skipped entirely in this builder.
                if (((Site)siteModel.BaseUnit).SystemGuid == CommonLib.DEF_VALUE.LOCAL_SYSTEM_GUID)
                { // localsite
                    List<ChannelNode> children;
                    siteTableChannelsDictionary.TryGetValue(siteModel.UID, out children);
                    // A local site with no base-station entry neither becomes a root nor is
                    // queued, so it and anything queued under it do not appear; a base station
                    // with an empty child list still appears.
                    if (children == null) continue;
                    // Parallel writes go to a ConcurrentDictionary. Each direct child channel maps
                    // to this site, and a channel listed under two sites keeps whichever write
                    // lands last.
                    children.AsParallel().ForAll(x => cameraSiteDictionary[x.m_Uuid] = siteModel);
                    if (siteModel.UID == CommonLib.DEF_VALUE.DEFAULT_SITE_UID)
                    {
                        enhancedTreeList.Add(siteModel);
                    }
                    else
                    {
                        if (!siteEnhancedTreeDictionary.ContainsKey(siteModel.ParentUuid))
                        {
                            siteEnhancedTreeDictionary[siteModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                        }
                        siteEnhancedTreeDictionary[siteModel.ParentUuid].Add(siteModel);
                    }
                }
            }
            LogManager.OutputDebugString(LOG_LEVEL.DEBUG, this, string.Format("----------------------------AssignmentSiteViewModel  [siteModels for loop end] : TIME({0})", DateTime.Now), SUB_LOG_TYPE.DEBUG);
            LogManager.OutputDebugString(LOG_LEVEL.DEBUG, this, string.Format("----------------------------AssignmentSiteViewModel  [channelModels for loop start] : TIME({0})", DateTime.Now), SUB_LOG_TYPE.DEBUG);

            // Collects each new recorder node so its channels can be sorted once after all of them
            // have been added.
            List<UnitModel> devicesOrdered1 = new List<UnitModel>();
            for (int i = 0; i < deviceModelList.Count; i++)
            {
                UnitModel deviceModel = deviceModelList[i];
                UnitModel siteModel = null;

                // deviceModel은 "카메라"
                if (cameraSiteDictionary.TryGetValue(deviceModel.UID, out siteModel))
                {
                    if (!siteEnhancedTreeDictionary.ContainsKey(siteModel.UID))
                    {
                        siteEnhancedTreeDictionary[siteModel.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                    }

                    UnitModel deviceModel2 = null;
                    string sKey = siteModel.Unit.Uuid.ToString() + "_" + deviceModel.ParentUuid.ToString();

                    if (!devicesOrdered.TryGetValue(sKey, out deviceModel2))
                    {
                        deviceModel2 = new UnitModel(m_DataCenter.GetChannel(deviceModel.ParentUuid));
                        devicesOrdered.Add(sKey, deviceModel2);
                        siteEnhancedTreeDictionary[siteModel.UID].Add(deviceModel2); // Asgin창에서 카메라를 가진 디바이스 표시 
                        siteModel.Children.Add(deviceModel2);

                        // Parent is set here as well; the attach pass sets it again.
                        deviceModel2.Parent = siteModel;
                        devicesOrdered1.Add(deviceModel2);
                    }
                    Site.Ordering ordering = new Site.Ordering();

                    ordering = ((Site)siteModel.Unit).m_lstOrdering.FirstOrDefault(a => a.m_nDeviceID == deviceModel2.UID);

                    if (ordering != null)
                        deviceModel2.OrderingNumber = (int)ordering.m_nOrderingNumber;

                    deviceModel2.Children.Add(deviceModel);
                    deviceModel.Parent = deviceModel2;

                }
            }

            // Sorts each recorder's channels by CreateTime; the collection is replaced rather than
            // sorted in place.
            foreach (var item in devicesOrdered1)
            {
                item.Children = new ObservableCollection<EnhancedTreeViewItem>(item.Children.OrderBy(x => ((UnitModel)x).CreateTime));
            }

            // Attach pass: each site takes the collection queued under its UID and becomes the
            // Parent of each item; sites with nothing queued get an empty collection.
            for (int i = 0; i < siteModelList.Count; i++)
            {
                UnitModel siteModel = siteModelList[i];

                //sitemodel의 자식
                if (siteEnhancedTreeDictionary.ContainsKey(siteModel.UID))
                {
                    siteModel.Children = siteEnhancedTreeDictionary[siteModel.UID];

                    foreach (UnitModel name in siteModel.Children)
                    {
                        name.Parent = siteModel;
                    }
                    siteEnhancedTreeDictionary.Remove(siteModel.UID);
                }
                else
                {
                    siteModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                }
            }

            // Each root is passed to SortEnhancedTree itself, so the roots' direct children are
            // reordered too.
            for (int i = 0; i < enhancedTreeList.Count; i++)
            {
                SortEnhancedTree(enhancedTreeList[i] as UnitModel, 1);
            }

            LogManager.OutputDebugString(LOG_LEVEL.DEBUG, this, string.Format("----------------------------AssignmentSiteViewModel  [SortUnitListAsUnitModel] [function end] : TIME({0})", DateTime.Now), SUB_LOG_TYPE.DEBUG);

            return enhancedTreeList;
        }


        /// <summary>
        /// Rebuilds rootItem's direct children: base-station channels and FCWebGroup_Site configs
        /// first in their current order, then NETWORK_DVR recorders by OrderingNumber. Children
        /// matching neither group are dropped from the list; deeper levels are untouched.
        /// </summary>
        public void DisplayOrderingTree(EnhancedTreeViewItem rootItem)
        {
            ObservableCollection<EnhancedTreeViewItem> rootChildren = new ObservableCollection<EnhancedTreeViewItem>(rootItem.Children.Where(x => ((UnitModel)x).Unit.ChannelType == CHANNEL_TYPE.BASESTATION || (int)((UnitModel)x).Unit.ConfigType == (int)CONFIGURATION_TYPE.FCWebGroup_Site).Concat(rootItem.Children.Where(x => (int)((UnitModel)x).Unit.ChannelType == (int)CHANNEL_TYPE.NETWORK_DVR).OrderBy(x => ((UnitModel)x).OrderingNumber)));

            rootItem.Children = rootChildren;
        }

        /// <summary>
        /// Applies changes from updatedUnits to the current tree; SetUnits must have run, since
        /// linearDevices is read. A changed Site copies its ordering numbers into the
        /// deviceDictionary recorders it names, and every tree copy of each changed object gets a
        /// new display name and refreshed header images.
        /// </summary>
        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            foreach (BaseObj obj in updatedUnits)
            {
                List<UnitModel> occurrences = new List<UnitModel>();

                if (linearDevices.ContainsKey(obj.Uuid))
                    occurrences = linearDevices[obj.Uuid];

                if (obj is Site)
                {//obj is site
                    Site s = (Site)obj;
                    foreach (Site.Ordering order in s.m_lstOrdering)
                    {
                        UnitModel device;

                        if (!deviceDictionary.ContainsKey(order.m_nDeviceID))
                        {
                            //deviceID not exists
                            continue;
                        }

                        device = deviceDictionary[order.m_nDeviceID];
                        // When one device has several ordering entries, the first entry's number
                        // is used.
                        uint value = ((Site)obj).m_lstOrdering.FirstOrDefault(a => a.m_nDeviceID == device.UID).m_nOrderingNumber;

                        device.OrderingNumber = (int)value;
                    }
                }

                foreach (UnitModel occurrence in occurrences)
                {
                    if (occurrence != null)
                    {
                        // When App.GetUseDeviceName() is true, Recorder and Camera nodes show
                        // Name2, otherwise Name; Layout and other types show their Name either
                        // way. Recorder and Layout match by exact type, Camera also matches
                        // subclasses.
                        if (App.GetUseDeviceName())
                            occurrence.Name = obj.GetType() == typeof(Layout) ? ((Layout)obj).Name :
                                                    obj.GetType() == typeof(Recorder) ? ((Recorder)obj).Name2 :
                                                    obj is Camera ? ((Camera)obj).Name2 : obj.Name;
                        else
                            occurrence.Name = obj.GetType() == typeof(Layout) ? ((Layout)obj).Name :
                                                    obj.GetType() == typeof(Recorder) ? ((Recorder)obj).Name :
                                                    obj is Camera ? ((Camera)obj).Name : obj.Name;
                        occurrence.UpdateTreeViewItemHeaderImageStrings();

                    }
                }
            }
        }

        /// <summary>
        /// Asks CMCommUtil to refresh device and camera names under each root; RootUnits must be
        /// set and each root must be a UnitModel.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            for (int i = 0; i < RootUnits.Count; i++)
            {
                UnitModel siteModel = (UnitModel)RootUnits[i];
                CMCommUtil.RefreshDeviceAndCameraName(siteModel);
            }
        }

        /// <summary>
        /// Sorts the tree from the first root by ordering number, then CreateTime; RootUnits needs
        /// at least one item.
        /// </summary>
        public void OrderByUIDExecute()
        {

            SortEnhancedTree(RootUnits[0], 1);

        }

        /// <summary>
        /// Sorts the tree from the first root by recorder name; RootUnits needs at least one item.
        /// </summary>
        public void OrderByNameExecute()
        {

            SortEnhancedTree(RootUnits[0], 0);

        }

        /// <summary>
        /// Reorders rootItem's children and then recurses into each child that is exactly a Site or
        /// FederationSiteInfo; recorders' own children are never touched. Items that are not sites,
        /// or whose Children is null, are left as they are.
        /// </summary>
        public void SortEnhancedTree(EnhancedTreeViewItem rootItem, int orderType)
        {
            if (!(((UnitModel)rootItem).Unit is Site) && !(((UnitModel)rootItem).Unit is FederationSiteInfo))
            {
                return;
            }

            if (rootItem.Children == null)
            {
                return;
            }

            // Order type 0: Site and FederationSiteInfo children first in their current order,
            // then NETWORK_DVR recorders by Name. Every order type rebuilds the list only from
            // these groups, so children of other kinds are dropped.
            if (orderType == 0)
            {//name

                ObservableCollection<EnhancedTreeViewItem> RootUnitsOrdered = new ObservableCollection<EnhancedTreeViewItem>(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit.GetType() == typeof(Site) || ((UnitModel)x).Unit.GetType() == typeof(FederationSiteInfo))
                    .Concat(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit is Recorder && ((UnitModel)x).Unit.ChannelType == CHANNEL_TYPE.NETWORK_DVR).OrderBy(x => ((UnitModel)x).Name)));

                rootItem.Children = RootUnitsOrdered;
            }
            else if (orderType == 1)
            {//uid

                // Order type 1: sites as for type 0, then recorders by OrderingNumber with
                // CreateTime breaking ties; for example ordering numbers 2, 1, 1 put the two 1s
                // first, older one first, then the 2.
                ObservableCollection<EnhancedTreeViewItem> RootUnitsOrdered = new ObservableCollection<EnhancedTreeViewItem>(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit.GetType() == typeof(Site) || ((UnitModel)x).Unit.GetType() == typeof(FederationSiteInfo))
                    .Concat(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit is Recorder && ((UnitModel)x).Unit.ChannelType == CHANNEL_TYPE.NETWORK_DVR).OrderBy(x => ((UnitModel)x).OrderingNumber).ThenBy(y => ((UnitModel)y).CreateTime)));

                rootItem.Children = RootUnitsOrdered;
            }
            else if (orderType == 2)
            {

                // Order type 2: sites by name, then federation nodes by name, then recorders by
                // CreateTime. This type matches sites with is, so subclasses of Site are kept
                // here. Any other orderType leaves the list unchanged but still recurses.
                ObservableCollection<EnhancedTreeViewItem> RootUnitsOrdered = new ObservableCollection<EnhancedTreeViewItem>(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit is Site).OrderBy(y => ((UnitModel)y).Name)
                    .Concat(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit is FederationSiteInfo).OrderBy(y => ((UnitModel)y).Name))
                    .Concat(
                    rootItem.Children.Where(x => ((UnitModel)x).Unit is Recorder && ((UnitModel)x).Unit.ChannelType == CHANNEL_TYPE.NETWORK_DVR).OrderBy(x => ((UnitModel)x).CreateTime)));

                rootItem.Children = RootUnitsOrdered;
            }

            for (int i = 0; i < rootItem.Children.Count; i++)
            {
                EnhancedTreeViewItem site = rootItem.Children[i];
                if (((UnitModel)site).Unit.GetType() == typeof(Site) || ((UnitModel)site).Unit.GetType() == typeof(FederationSiteInfo))
                {
                    SortEnhancedTree(site, orderType);
                }
            }
        }

        /// <summary>
        /// Forwards to the find method of baseViewModel, chosen by its exact runtime type; any
        /// other type does nothing.
        /// </summary>
        public void FindObjectExecute()
        {
            if (baseViewModel.GetType() == typeof(DeviceToSiteViewModel))
            {
                ((DeviceToSiteViewModel)((object)baseViewModel)).FindSiteObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(SiteToUserGroupViewModel))
            {
                ((SiteToUserGroupViewModel)((object)baseViewModel)).FindSiteObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(PresetViewModel))
            {
                ((PresetViewModel)((object)baseViewModel)).FindObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(EditLayoutViewModel))
            {
                ((EditLayoutViewModel)((object)baseViewModel)).FindObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(LivePanoramaManagementViewModel))
            {
                ((LivePanoramaManagementViewModel)((object)baseViewModel)).FindObjectExcute();
            }
            else if (baseViewModel.GetType() == typeof(GMapManagementViewModel))
            {
                ((GMapManagementViewModel)((object)baseViewModel)).FindObjectExcute();
            }
        }

        /// <summary>
        /// Each read of these command properties creates a new RelayCommand wrapping the matching
        /// method.
        /// </summary>
        public ICommand OrderByUIDCommand
        {
            get { return new RelayCommand(OrderByUIDExecute); }
        }

        public ICommand OrderByNameCommand
        {
            get { return new RelayCommand(OrderByNameExecute); }
        }

        public ICommand FindObjectCommand
        {
            get { return new RelayCommand(FindObjectExecute); }
        }
    }
}
