/*
 * Holds a process-wide, in-memory store keyed by Guid. It keeps channels, entities and
 * configurations, plus site tables, layout tables, the system info and an event table, and answers
 * lookups, duplicate checks, federation checks and permission checks against them. Channels and
 * configurations are kept twice: flat in a Guid dictionary, and linked into parent/child trees of
 * UnitNode and ConfigNode. Flat scans by ParentUuid and tree walks can therefore differ while
 * links are incomplete. Each Add method sends an existing Uuid to its Update method or deletes it
 * first, and each Update sends a missing Uuid back to Add. Most accesses lock the dictionary they
 * touch, and channel methods may take the config or entity lock while already holding the channel
 * lock.
 */
using System;
using System.Collections.Generic;
using CommonLib.Channels.Entities;
using System.Linq;
using System.Threading;
using CommonLib.Control;

namespace CommonLib.Channels
{
    /// <summary>
    /// The class is not sealed and most mutators are virtual, so subclasses can extend Add, Update
    /// and Delete. Dispose and the finalizer both just call Clear.
    /// </summary>
    public class DataCenter : IDisposable
    {
        /// <summary>
        /// Tree node for one channel: m_Unit is the current object and m_lstChild holds the nodes
        /// linked under it. AddChannel and DeleteChannel maintain the links, while UpdateChannel
        /// may swap m_Unit without moving the node.
        /// </summary>
        public class UnitNode
        {
            public BaseUnit m_Unit = null;
            public List<UnitNode> m_lstChild = null;

            public UnitNode(BaseUnit unit)
            {
                m_Unit  = unit;
                m_lstChild = new List<UnitNode>();
            }
        };

        /// <summary>
        /// Tree node for one configuration. Links are made when a node is added under a stored
        /// parent, or when a parent is added and adopts stored configs whose ParentUuid names it.
        /// </summary>
        public class ConfigNode
        {
            public BaseConfig m_Config = null;
            public List<ConfigNode> m_lstChild = null;

            public ConfigNode(BaseConfig config)
            {
                m_Config = config;
                m_lstChild = new List<ConfigNode>();
            }
        };

        /// <summary>
        /// Created when the type is initialised and returned by GetInstance. The constructor is
        /// still public, so any other instance is a separate, empty store that shares nothing with
        /// this one.
        /// </summary>
        protected static DataCenter m_Instance = new DataCenter();
        public static DataCenter GetInstance()
        {
            return m_Instance;
        }

        /// <summary>
        /// Every channel by Uuid, whether or not it is linked into a parent's child list. The
        /// dictionary doubles as the channel lock object, used both by the lock statements here and
        /// by Lock/UnLock.
        /// </summary>
        protected Dictionary<Guid, UnitNode> m_lstChannel = new Dictionary<Guid, UnitNode>();
        /// <summary>
        /// Every config with a non-empty Uuid; also the config lock object. Code here takes this
        /// lock after the channel lock, never the other way round.
        /// </summary>
        protected Dictionary<Guid, ConfigNode> m_lstConfig = new Dictionary<Guid, ConfigNode>();
        /// <summary>
        /// Entities are stored flat, with no tree; DeleteChannelWithEntity is the path that removes
        /// them together with channels.
        /// </summary>
        protected Dictionary<Guid, BaseEntity> m_lstEntity = new Dictionary<Guid, BaseEntity>();
        /// <summary>
        /// Set by AddConfig or UpdateConfig when given a SystemInfo whose Uuid is Guid.Empty; that
        /// config never enters m_lstConfig.
        /// </summary>
        protected SystemInfo m_SystemInfo; 

        /// <summary>
        /// Site tables by Guid, replaced whole by AddSiteTable and edited in place by
        /// UpdateSiteTable.
        /// </summary>
        protected Dictionary<Guid, SiteTable> m_lstSiteTable = new Dictionary<Guid, SiteTable>();
        protected Dictionary<Guid, LayoutTable> m_lstLayoutAssign = new Dictionary<Guid, LayoutTable>();
        protected EventTable m_EventTable;


        protected Dictionary<Guid, Role> m_lstRole = new Dictionary<Guid, Role>();

        /// <summary>
        /// Channel nodes whose parent node was not stored when they were added, grouped by the
        /// missing ParentUuid. AddChannel drains a group when a channel with that Uuid arrives, so
        /// children may be added before their parent.
        /// </summary>
        protected Dictionary<Guid, List<UnitNode>> m_dicMissingParentUnitNode = new Dictionary<Guid, List<UnitNode>>();

        public DataCenter()
        {
        }

        /// <summary>
        /// Runs Clear on collection as well as on Dispose. Running it twice is harmless, since
        /// clearing an empty dictionary does nothing.
        /// </summary>
        ~DataCenter()
        {
            Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// Empties channels, entities, configs, site tables and roles, each under its own lock one
        /// after another, so the whole clear is not atomic. Layout assignments, parked orphan
        /// channel nodes, SysInfo and the event table are left as they are.
        /// </summary>
        public virtual void Clear()
        {
            lock (m_lstChannel)
                m_lstChannel.Clear();

            lock (m_lstEntity)
                m_lstEntity.Clear();

            lock (m_lstConfig)
                m_lstConfig.Clear();

            lock(m_lstSiteTable)
                m_lstSiteTable.Clear();

            lock(m_lstRole)
                m_lstRole.Clear();
        }

        /// <summary>
        /// Direct access to the field that AddConfig and UpdateConfig set; the setter does no type
        /// or Uuid check.
        /// </summary>
        public SystemInfo SysInfo
        {
            get { return m_SystemInfo; }
            set { m_SystemInfo = value; }
        }

        /// <summary>
        /// UserUuid and UserGroupUuid identify the current user and group that FindParentUserGroup
        /// and CheckUserPermission look up. Until they name stored configs, those calls give null
        /// or false.
        /// </summary>
        public Guid UserUuid { get; set; }
        public Guid UserGroupUuid { get; set; }
        public Guid MgmtUuid { get; set; }
        public Guid DefaultSiteUuid { get; set; }

        //-- Channel Tables
        public void Lock()
        {
            // Enters the same monitor that the channel methods lock, so a caller can run several
            // channel calls as one unit. Monitor is reentrant, so those calls do not block the
            // thread that holds it. Each Lock needs a matching UnLock on the same thread, or other
            // threads wait on channel access indefinitely.
            Monitor.Enter(m_lstChannel);
        }
        
        public void UnLock()
        {
            // Monitor.Exit throws SynchronizationLockException if the calling thread does not hold
            // the lock.
            Monitor.Exit(m_lstChannel);
        }

        /// <summary>
        /// Inserts a channel or reuses an existing Uuid: the same ChannelType goes to
        /// UpdateChannel, and a different ChannelType is deleted and rebuilt. Exceptions, such as a
        /// duplicate key from the final dictionary Add, are written to Trace and swallowed, so the
        /// caller gets no failure signal.
        /// </summary>
        public virtual void AddChannel(ref BaseUnit channel)
        {
            try
            {
                lock (m_lstChannel)
                {
                    BaseUnit old = null;
                    // GetChannel re-enters the lock this thread already holds.
                    if ((old = GetChannel(channel.Uuid)) != null)
                    {
                        if (channel.ChannelType == old.ChannelType)
                        {
                            UpdateChannel(channel);
                            return;
                        }
                        else
                        {
                            // The removed node's children are not moved to the new node; only
                            // children parked under this Uuid are picked up below.
                            DeleteChannel(channel.Uuid);
                        }
                        
                    }

                    UnitNode child_node = new UnitNode(channel);
                    // The parent is resolved through the dictionary, so it must already be stored
                    // to be linked now; otherwise the node is parked.
                    UnitNode parent_node = GetChannelNode(channel.ParentUuid);
                    if (parent_node != null)
                    {
                        parent_node.m_lstChild.Add(child_node);
                    }
                    else
                    {
                        //-- 부모가 없다면 보관해 두기
                        if (!m_dicMissingParentUnitNode.ContainsKey(channel.ParentUuid))
                            m_dicMissingParentUnitNode.Add(channel.ParentUuid, new List<UnitNode>());

                        // Example: adding camera C with ParentUuid P before P exists parks C under
                        // key P. When P is added later, the block below moves C into P's child
                        // list and drops key P.
                        m_dicMissingParentUnitNode[channel.ParentUuid].Add(child_node);
                    }

                    // Adopts children that arrived earlier. The Exists check skips a Uuid already
                    // in the child list, and the group is removed once it is drained.
                    if (m_dicMissingParentUnitNode.ContainsKey(channel.Uuid))
                    {
                        foreach (UnitNode missingParentUnitNode in m_dicMissingParentUnitNode[channel.Uuid])
                        {
                            if (!child_node.m_lstChild.Exists(child => child.m_Unit.Uuid == missingParentUnitNode.m_Unit.Uuid))
                            {
                                child_node.m_lstChild.Add(missingParentUnitNode);
                            }
                        }
                        m_dicMissingParentUnitNode.Remove(channel.Uuid);
                    }

                    // The node enters the flat dictionary even when it was parked. GetChannel and
                    // flat scans therefore find it before its parent arrives, while tree walks
                    // from an ancestor do not.
                    m_lstChannel.Add(channel.Uuid, child_node);
                    
                    // A management server gets a root config with its own Uuid, parent Guid.Empty
                    // and type NONE, so configs whose ParentUuid is the server link under it. An
                    // existing config with that Uuid is kept. This takes the config lock while the
                    // channel lock is held.
                    if (channel is ManagementServer)
                    {
                        BaseConfig root_config = GetConfig(channel.Uuid);
                        if (root_config == null)
                        {
                            root_config = new BaseConfig(channel.Uuid,Guid.Empty, CONFIGURATION_TYPE.NONE);
                            AddConfig(ref root_config);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.AddChannel(uuid({0})) : {1}", channel.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Holds the channel lock across the whole batch, so other threads that lock the channel
        /// table see none of it or all of it. Each element is copied to a local before the ref
        /// call, so the caller's list entries stay as they are. A failure on one element is logged
        /// inside AddChannel and the loop continues.
        /// </summary>
        public void AddChannels(ref List<BaseUnit> lstChannel)
        {
            lock (m_lstChannel)
            {
                for (int i = 0; i < lstChannel.Count; i++)
                {
                    BaseUnit channel = lstChannel[i];
                    AddChannel(ref channel);
                }
            }
        }

        /// <summary>
        /// Replaces a stored channel. A missing Uuid goes to AddChannel, and a different runtime
        /// class is deleted and re-added. The same runtime class just swaps m_Unit in the existing
        /// node, keeping its children and its place in the tree.
        /// </summary>
        public virtual void UpdateChannel(BaseUnit channel)
        {
            if (channel == null)
                return;

            try
            {
                lock (m_lstChannel)
                {
                    UnitNode node = GetChannelNode(channel.Uuid);
                    if (node == null)
                    {
                        AddChannel(ref channel);
                        return;
                    }
                    // Compares runtime classes, which is stricter than the ChannelType check
                    // AddChannel makes before calling here. After the delete, AddChannel finds no
                    // entry and inserts directly, so the pair does not recurse further.
                    if (node.m_Unit.GetType() != channel.GetType())
                    {
                        DeleteChannel(channel.Uuid);
                        AddChannel(ref channel);
                        return;
                    }
                    // The node is not relinked, so a changed ParentUuid leaves it in the old
                    // parent's child list. GetChannelsByParentUuid reads the new ParentUuid, while
                    // tree walks still follow the old link.
                    node.m_Unit = channel;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.UpdateChannel(uuid({0})) : {1}", channel.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Batch form under one channel lock; a null element is ignored by UpdateChannel.
        /// </summary>
        public void UpdateChannels(List<BaseUnit> lstChannel)
        {
            lock(m_lstChannel)
            {
                foreach (BaseUnit channel in lstChannel)
                {
                    UpdateChannel(channel);
                }
            }
        }

        /// <summary>
        /// Removes one channel by unlinking it from its parent's child list and dropping it from
        /// the dictionary. Its descendants stay in the dictionary but are no longer reachable by a
        /// tree walk from any stored ancestor. For a management server, the root config with the
        /// same Uuid is deleted too, which leaves that config's children in m_lstConfig.
        /// </summary>
        public virtual void DeleteChannel(Guid uuid)
        {
            try
            {
                lock (m_lstChannel)
                {
                    UnitNode node = GetChannelNode(uuid);
                    if (node == null)
                        return;

                    UnitNode parentNode = GetChannelNode(node.m_Unit.ParentUuid);
                    if (parentNode != null)
                        parentNode.m_lstChild.Remove(node);

                    m_lstChannel.Remove(uuid);

                    if (node.m_Unit is ManagementServer)
                    {
                        DeleteConfig(uuid);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.DeleteChannel(uuid({0})) : {1}", uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Like DeleteChannel, but it also removes from the entity table the entities listed in
        /// m_lstEntity of each direct child whose DataType is CHANNEL. Grandchildren are not
        /// visited, the unit's own entities are not touched, and no config is deleted. It takes the
        /// entity lock while the channel lock is held.
        /// </summary>
        public virtual void DeleteChannelWithEntity(Guid uuid)
        {
            try
            {
                lock (m_lstChannel)
                {
                    UnitNode node = GetChannelNode(uuid);
                    if (node == null)
                        return;

                    UnitNode parentNode = GetChannelNode(node.m_Unit.ParentUuid);
                    if (parentNode != null)
                        parentNode.m_lstChild.Remove(node);

                    foreach (UnitNode kv in node.m_lstChild)
                    {
                        if (kv.m_Unit.DataType == DATA_TYPE.CHANNEL)
                        {
                            // The cast expects every child with DataType CHANNEL to be a
                            // BaseChannel. Otherwise InvalidCastException ends the loop and is
                            // logged, leaving the node in the dictionary but already unlinked from
                            // its parent.
                            BaseChannel channel = (BaseChannel)kv.m_Unit;
                            foreach (Guid key in channel.m_lstEntity.Keys)
                                DeleteEntity(key);
                        }
                    }

                    m_lstChannel.Remove(uuid);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.DeleteChannel(uuid({0})) : {1}", uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Takes no outer lock, so each deletion is separate and other threads can act between
        /// them.
        /// </summary>
        public void DeleteChannels(List<BaseUnit> lstChannel)
        {
            foreach (BaseUnit channel in lstChannel)
                DeleteChannel(channel.Uuid);
        }

        /// <summary>
        /// The root node is fetched before DeleteChannelWithEntity removes it, because the subtree
        /// walk needs it. Example: for A with children B and C, and D under B, the entities of B
        /// and C are deleted, then D, B, C and A are removed from the dictionary. The second
        /// removal of A is a no-op.
        /// </summary>
        public void DeleteChannelWithSubChannels(Guid uuid)
        {
            lock (m_lstChannel)
            {
                UnitNode root = GetChannelNode(uuid);
                if (root == null)
                    return;

                DeleteChannelWithEntity(uuid);
                DeleteSubChannelsAsTree(root);
            }
        }

        /// <summary>
        /// Post-order: children are removed first, then the node itself. Only dictionary entries
        /// are removed and the child lists stay intact, which keeps the foreach valid.
        /// </summary>
        protected virtual void DeleteSubChannelsAsTree(UnitNode root)
        {
            foreach(UnitNode node in root.m_lstChild)
                DeleteSubChannelsAsTree(node);

            m_lstChannel.Remove(root.m_Unit.Uuid);
        }

        /// <summary>
        /// Returns null for an unknown Uuid. The lock is reentrant, so callers that already hold it
        /// can call this.
        /// </summary>
        protected UnitNode GetChannelNode(Guid uuid)
        {
            UnitNode channel = null;
            try
            {
                lock (m_lstChannel)
                {
                    m_lstChannel.TryGetValue(uuid, out channel);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetChannelNode(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }

            return channel;
        }

        /// <summary>
        /// Null for an unknown Uuid; otherwise the stored object itself, not a copy.
        /// </summary>
        public BaseUnit GetChannel(Guid uuid)
        {
            UnitNode node = null;
            try
            {
                lock (m_lstChannel)
                {
                    m_lstChannel.TryGetValue(uuid, out node);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetChannel(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }

            if (node == null)
            {
                return null;
            }

            return node.m_Unit;
        }

        /// <summary>
        /// Returns Guid.Empty for an unknown channel, which callers cannot tell apart from a stored
        /// channel whose ParentUuid is Guid.Empty.
        /// </summary>
        public Guid GetParentUuid(Guid uuid)
        {
            BaseUnit unit = GetChannel(uuid);
            if (unit != null)
                return unit.ParentUuid;

            return Guid.Empty;
        }

        /// <summary>
        /// Null when the channel is unknown or its parent is not stored.
        /// </summary>
        public BaseUnit GetParentChannel(Guid uuid)
        {
            BaseUnit unit = GetChannel(uuid);
            if (unit == null)
                return null;

            return GetChannel(unit.ParentUuid);
        }

        /// <summary>
        /// Returns a new list, so callers can iterate it without the lock, though the units in it
        /// are the stored objects. Null signals an exception; an empty list means no match.
        /// </summary>
        public List<BaseUnit> GetChannelList(CHANNEL_TYPE type)
        {
            List<BaseUnit> lstChannel = null;
            try
            {
                lock (m_lstChannel)
                {
                    lstChannel = m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == type)
                        .Select(kv => kv.Value.m_Unit).ToList();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetChannel(type({0})) : {1}", type.ToString(), e.Message));
                return null;
            }
            return lstChannel;
        }

        /// <summary>
        /// Scans the flat dictionary by each unit's ParentUuid rather than the tree, so it also
        /// finds children still parked in m_dicMissingParentUnitNode.
        /// </summary>
        public List<BaseUnit> GetChannelsByParentUuid(Guid parent_uuid)
        {
            List<BaseUnit> lstChannel = null;
            lock (m_lstChannel)
            {
                lstChannel = m_lstChannel.Where(kv => kv.Value.m_Unit.ParentUuid == parent_uuid)
                    .Select(kv => kv.Value.m_Unit).ToList();
            }
            return lstChannel;
        }

        public List<BaseUnit> GetChannelsByParentUuid(Guid parent_uuid, CHANNEL_TYPE type)
        {
            List<BaseUnit> lstChannel = null;
            lock (m_lstChannel)
            {
                lstChannel = m_lstChannel.Where(kv => kv.Value.m_Unit.ParentUuid == parent_uuid && kv.Value.m_Unit.ChannelType == type)
                    .Select(kv => kv.Value.m_Unit).ToList();
            }
            return lstChannel;
        }

        /// <summary>
        /// Appends, without clearing the list, every descendant reachable through tree links in
        /// depth-first pre-order, leaving out the start. Example: with A over B and C, and D under
        /// B, GetSubChannelsAsTree(A) gives A, B, D, C and this appends B, D, C. Guid.Empty or an
        /// unknown Uuid leaves the list unchanged.
        /// </summary>
        public void GetSubChannels(Guid uuid, ref List<BaseUnit> lstChannel)
        {
            if (uuid == Guid.Empty)
                return;

            lock(m_lstChannel)
            {
                UnitNode node = GetChannelNode(uuid);
                if (node == null)
                    return;

                List<BaseUnit> subChannels = GetSubChannelsAsTree(node);
                lstChannel.AddRange(subChannels.Where(e => e.Uuid != uuid).Select(e => e));
            }
        }

        public void GetSubChannels(Guid uuid, ref List<BaseUnit> lstChannel, CHANNEL_TYPE type)
        {
            GetSubChannels(uuid, ref lstChannel, new List<CHANNEL_TYPE>() { type });
        }

        /// <summary>
        /// Same walk, keeping only descendants whose ChannelType is in types. A channel that does
        /// not match is dropped, but its descendants are still examined.
        /// </summary>
        public void GetSubChannels(Guid uuid, ref List<BaseUnit> lstChannel, List<CHANNEL_TYPE> types)
        {
            if (uuid == Guid.Empty)
                return;

            lock (m_lstChannel)
            {
                UnitNode node = GetChannelNode(uuid);
                if (node == null)
                    return;

                List<BaseUnit> subChannels = GetSubChannelsAsTree(node);
                lstChannel.AddRange(subChannels.Where(e => e.Uuid != uuid && types.Exists(t => t == e.ChannelType)).Select(e => e));
            }
        }

        /// <summary>
        /// Returns the start channel first, then its descendants in the order GetSubChannels gives.
        /// The list is empty for Guid.Empty or an unknown Uuid.
        /// </summary>
        public List<BaseUnit> GetChannelWithSubChannels(Guid uuid)
        {
            List<BaseUnit> lstChannel = new List<BaseUnit>();
            if (uuid == Guid.Empty)
                return lstChannel;

            lock (m_lstChannel)
            {
                BaseUnit unit = GetChannel(uuid);
                if (unit == null)
                    return lstChannel;

                lstChannel.Add(unit);
                GetSubChannels(uuid, ref lstChannel);
            }
            return lstChannel;
        }

        /// <summary>
        /// Snapshot of all units, parked ones included; null on exception.
        /// </summary>
        public List<BaseUnit> GetAllChannelList()
        {
            List<BaseUnit> lstChannel = null;
            try
            {

                lock (m_lstChannel)
                {
                    lstChannel = m_lstChannel.Select(kv => kv.Value.m_Unit).ToList();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetAllChannelList: {0}", e.Message));
                return null;
            }
            return lstChannel;
        }

        /// <summary>
        /// Recursive pre-order collection: the node first, then each child's subtree in child-list
        /// order.
        /// </summary>
        protected List<BaseUnit> GetSubChannelsAsTree(UnitNode root)
        {
            List<BaseUnit> lstChannel = new List<BaseUnit>();
            lstChannel.Add(root.m_Unit);

            foreach (UnitNode node in root.m_lstChild)
                lstChannel.AddRange(GetSubChannelsAsTree(node));

            return lstChannel;
        }

        /// <summary>
        /// Walks from the channel itself up through ParentUuid and returns the first unit whose
        /// ChannelType matches, so a channel of parentType returns itself. It stops with null when
        /// a link points to an unstored parent, or when a node names itself as parent; that
        /// self-parent check runs before the type test.
        /// </summary>
        public BaseUnit FindParentChannel(Guid uuid, CHANNEL_TYPE parentType)
        {
            UnitNode node = GetChannelNode(uuid);
            while (node != null)
            {
                if (node.m_Unit.Uuid == node.m_Unit.ParentUuid)
                    break;

                if (node.m_Unit.ChannelType == parentType)
                    return node.m_Unit;

                node = GetChannelNode(node.m_Unit.ParentUuid);
            }

            return null;
        }

        /// <summary>
        /// True if any stored unit of the same ChannelType has the same TCP address and port. The
        /// component itself is not excluded, so checking an already stored server against its own
        /// entry returns true. Each candidate is cast to BaseComponent.
        /// </summary>
        public bool IsDuplicatedComponent(BaseComponent server)
        {
            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == server.ChannelType)
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    if (server.NetInfo.GetAddress(ADDRESS_TYPE.TCP) == ((BaseComponent)unit).NetInfo.GetAddress(ADDRESS_TYPE.TCP)
                        && server.NetInfo.GetPort(ADDRESS_TYPE.TCP) == ((BaseComponent)unit).NetInfo.GetPort(ADDRESS_TYPE.TCP))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Three DDNS connect types are never treated as duplicates. Candidates are units whose
        /// runtime class is exactly Recorder, and ones that CheckFederatedUnit reports as federated
        /// are skipped. A match needs the same TCP address and port.
        /// </summary>
        public bool IsDuplicatedRecorder(Recorder recorder)
        {
            if (recorder.NetInfo.m_nConnectType == CONNECT_TYPE.DALBEREX_DDNS 
                || recorder.NetInfo.m_nConnectType == CONNECT_TYPE.S1_DDNS
                || recorder.NetInfo.m_nConnectType == CONNECT_TYPE.QUAVILOR_DDNS)
                return false;

            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(Recorder))    
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    Guid mgmt_uuid = Guid.Empty;
                    if (!CheckFederatedUnit(unit, ref mgmt_uuid) &&
                        recorder.NetInfo.GetAddress(ADDRESS_TYPE.TCP) == ((Recorder)unit).NetInfo.GetAddress(ADDRESS_TYPE.TCP)
                        && recorder.NetInfo.GetPort(ADDRESS_TYPE.TCP) == ((Recorder)unit).NetInfo.GetPort(ADDRESS_TYPE.TCP))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same filters as IsDuplicatedRecorder but matches on MAC address, compared
        /// case-insensitively through ToLower. An empty MAC on either side never matches.
        /// </summary>
        public bool IsDuplicatedRecorderEx(Recorder recorder)
        {
            if (recorder.NetInfo.m_nConnectType == CONNECT_TYPE.DALBEREX_DDNS
                || recorder.NetInfo.m_nConnectType == CONNECT_TYPE.S1_DDNS
                || recorder.NetInfo.m_nConnectType == CONNECT_TYPE.QUAVILOR_DDNS)
                return false;

            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(Recorder))
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    Guid mgmt_uuid = Guid.Empty;
                    if (!CheckFederatedUnit(unit, ref mgmt_uuid)
                        && recorder.NetInfo.m_strMacAddress != "" 
                        && ((Recorder)unit).NetInfo.m_strMacAddress != "" 
                        && recorder.NetInfo.m_strMacAddress.ToLower() == ((Recorder)unit).NetInfo.m_strMacAddress.ToLower())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares only against cameras under the same ParentUuid that are not federated and lack
        /// the DEACTIVATE capability. A match is an equal TCP address and port or, failing that, an
        /// equal MAC when the candidate's MAC is non-empty, compared case-insensitively. The camera
        /// itself is not skipped by Uuid.
        /// </summary>
        public bool IsDuplicatedCamera(Camera camera)
        {
            if (camera.NetInfo.m_nConnectType == CONNECT_TYPE.DALBEREX_DDNS 
                || camera.NetInfo.m_nConnectType == CONNECT_TYPE.S1_DDNS
                || camera.NetInfo.m_nConnectType == CONNECT_TYPE.QUAVILOR_DDNS)
                return false;

            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == CHANNEL_TYPE.CAMERA)
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    Guid mgmt_uuid = Guid.Empty;
                    if (CheckFederatedUnit(unit, ref mgmt_uuid))
                        continue;

                    if (camera.ParentUuid != ((Camera)unit).ParentUuid)
                        continue;

                    // The flag test needs every DEACTIVATE bit set, and a deactivated camera does
                    // not block reuse of its address.
                    if ((unit.Capability & ENTITY_CAPABILITY.DEACTIVATE) == ENTITY_CAPABILITY.DEACTIVATE)
                        continue;
                    
                    if (camera.NetInfo.GetAddress(ADDRESS_TYPE.TCP) == ((Camera)unit).NetInfo.GetAddress(ADDRESS_TYPE.TCP)
                        && camera.NetInfo.GetPort(ADDRESS_TYPE.TCP) == ((Camera)unit).NetInfo.GetPort(ADDRESS_TYPE.TCP))
                    {
                        return true;
                    }
                    else
                    {
                        if (camera.NetInfo.m_strMacAddress != "" && camera.NetInfo.m_strMacAddress.ToLower() == ((Camera)unit).NetInfo.m_strMacAddress.ToLower())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same as IsDuplicatedCamera except that the port is ignored: the same TCP address alone
        /// counts as a duplicate.
        /// </summary>
        public bool IsDuplicatedCameraEx(Camera camera)
        {
            if (camera.NetInfo.m_nConnectType == CONNECT_TYPE.DALBEREX_DDNS 
                || camera.NetInfo.m_nConnectType == CONNECT_TYPE.S1_DDNS
                || camera.NetInfo.m_nConnectType == CONNECT_TYPE.QUAVILOR_DDNS)
                return false;

            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == CHANNEL_TYPE.CAMERA)
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    Guid mgmt_uuid = Guid.Empty;
                    if (CheckFederatedUnit(unit, ref mgmt_uuid))
                        continue;

                    if (camera.ParentUuid != ((Camera)unit).ParentUuid)
                        continue;

                    if ((unit.Capability & ENTITY_CAPABILITY.DEACTIVATE) == ENTITY_CAPABILITY.DEACTIVATE)
                        continue;

                    if (camera.NetInfo.GetAddress(ADDRESS_TYPE.TCP) == ((Camera)unit).NetInfo.GetAddress(ADDRESS_TYPE.TCP))
                    {
                        return true;
                    }
                    else
                    {
                        if (camera.NetInfo.m_strMacAddress != "" && camera.NetInfo.m_strMacAddress.ToLower() == ((Camera)unit).NetInfo.m_strMacAddress.ToLower())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Skips the camera's own Uuid, federated cameras and cameras under other parents, while
        /// deactivated cameras still count. There is no empty-string guard here, so two cameras
        /// with empty MACs under one parent compare equal.
        /// </summary>
        public bool IsDuplicatedCameraMAC(Camera camera)
        {
            if (camera.NetInfo.m_nConnectType == CONNECT_TYPE.DALBEREX_DDNS 
                || camera.NetInfo.m_nConnectType == CONNECT_TYPE.S1_DDNS
                || camera.NetInfo.m_nConnectType == CONNECT_TYPE.QUAVILOR_DDNS)
                return false;

            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == CHANNEL_TYPE.CAMERA)
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    if (camera.Uuid == unit.Uuid)
                        continue;

                    Guid mgmt_uuid = Guid.Empty;
                    if (CheckFederatedUnit(unit, ref mgmt_uuid))
                        continue;

                    if (camera.ParentUuid != ((Camera)unit).ParentUuid)
                        continue;

                    if (camera.NetInfo.m_strMacAddress.ToLower() == ((Camera)unit).NetInfo.m_strMacAddress.ToLower())
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// No DDNS exemption and no port or deactivate check: any other non-federated camera under
        /// the same parent with the same TCP address is a duplicate.
        /// </summary>
        public bool IsDuplicatedCameraIP(Camera camera)
        {
            lock (m_lstChannel)
            {
                foreach (BaseUnit unit in m_lstChannel.Where(kv => kv.Value.m_Unit.ChannelType == CHANNEL_TYPE.CAMERA)
                    .Select(kv => kv.Value.m_Unit).ToList())
                {
                    if (camera.Uuid == unit.Uuid)
                        continue;

                    Guid mgmt_uuid = Guid.Empty;
                    if (CheckFederatedUnit(unit, ref mgmt_uuid))
                        continue;

                    if (camera.ParentUuid != ((Camera)unit).ParentUuid)
                        continue;

                    if (camera.NetInfo.GetAddress(ADDRESS_TYPE.TCP) == ((Camera)unit).NetInfo.GetAddress(ADDRESS_TYPE.TCP))
                    {
                        return true;
                    }

                }
            }

            return false;
        }

        //--- Entity tables

        public virtual void AddEntity(ref BaseEntity entity)
        {
            // A stored entity of the same Type goes through UpdateEntity, which deletes and
            // re-adds it; one of a different Type is deleted here first. Exceptions are logged to
            // Trace and swallowed.
            try
            {
                lock (m_lstEntity)
                {
                    BaseEntity old = null;
                    if ((old = GetEntity(entity.Uuid)) != null)
                    {
                        if (entity.Type == old.Type)
                        {
                            UpdateEntity(entity);
                            return;
                        }
                        else
                        {
                            DeleteEntity(entity.Uuid);
                        }
                    }

                    m_lstEntity.Add(entity.Uuid, entity);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.AddEntity(uuid({0})) : {1}", entity.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Batch add under one entity lock; each element goes through a local copy, so the caller's
        /// list is left as it was.
        /// </summary>
        public void AddEntities(ref List<BaseEntity> lstEntity)
        {
            lock (m_lstEntity)
            {
                for (int i = 0; i < lstEntity.Count; i++)
                {
                    BaseEntity entity = lstEntity[i];
                    AddEntity(ref entity);
                }
            }
        }

        /// <summary>
        /// A missing Uuid is added, and one with the same Type is replaced by delete then add. When
        /// the stored Type differs nothing changes, so a type change has to go through AddEntity.
        /// </summary>
        public virtual void UpdateEntity(BaseEntity entity)
        {
            if (entity == null)
                return;

            try
            {
                lock (m_lstEntity)
                {
                    BaseEntity node = GetEntity(entity.Uuid);
                    if (node == null)
                    {
                        AddEntity(ref entity);
                        return;
                    }

                    if (node.Type == entity.Type)
                    {
                        // After the delete, AddEntity finds no entry and inserts directly, so the
                        // Add/Update pair does not recurse further.
                        DeleteEntity(entity.Uuid);
                        AddEntity(ref entity);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.UpdateEntity(uuid({0})) : {1}", entity.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// An unknown Uuid is a no-op.
        /// </summary>
        public virtual void DeleteEntity(Guid uuid)
        {
            try
            {
                lock (m_lstEntity)
                {
                    if (GetEntity(uuid) == null)
                        return;

                    m_lstEntity.Remove(uuid);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.DeleteEntity(uuid({0})) : {1}", uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Null for an unknown Uuid.
        /// </summary>
        public BaseEntity GetEntity(Guid uuid)
        {
            BaseEntity entity = null;
            try
            {
                lock (m_lstEntity)
                {
                    m_lstEntity.TryGetValue(uuid, out entity);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetEntity(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }
            return entity;
        }

        /// <summary>
        /// New list of the entities of one type; null on exception.
        /// </summary>
        public List<BaseEntity> GetEntityList(ENTITY_TYPE type)
        {
            List<BaseEntity> lstEntity = null;
            try
            {
                lock (m_lstEntity)
                {
                    lstEntity = m_lstEntity.Where(kv => kv.Value.Type == type).Select(kv => kv.Value).ToList();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetEntityList(typeof({0})) : {1}", type.ToString(), e.Message));
                return null;
            }

            return lstEntity;
        }

        /// <summary>
        /// Copies the values without taking the entity lock, unlike the other entity readers.
        /// </summary>
        public List<BaseEntity> GetAllEntityList()
        {
            return m_lstEntity.Values.ToList();
        }

        //--- Configuration tables

        public virtual void AddConfig(ref BaseConfig config)
        {
            try
            {
                // Guid.Empty is reserved for the single SystemInfo, which goes to m_SystemInfo.
                // Any other class with an empty Uuid is logged as an error and dropped.
                if (config.Uuid == Guid.Empty)
                {
                    if (config.GetType() != typeof(SystemInfo))
                    {
                        System.Diagnostics.Trace.WriteLine(string.Format("[ERROR] DataCenter.AddConfig(uuid({0})) : Invalid config class({1})", config.Uuid.ToString(), config.GetType().Name));
                        return;
                    }

                    m_SystemInfo = (SystemInfo)config;
                    return;
                }

                lock (m_lstConfig)
                {
                    BaseConfig config_old = null;
                    // The same ConfigType goes to UpdateConfig, which deletes and re-adds; a
                    // different ConfigType is deleted here and rebuilt below.
                    if ((config_old = GetConfig(config.Uuid)) != null)
                    {
                        if (config.ConfigType == config_old.ConfigType)
                        {
                            UpdateConfig(config);
                            return;
                        }
                        else
                        {
                            DeleteConfig(config.Uuid);
                        }
                    }

                    ConfigNode child_node = new ConfigNode(config);
                    // Unlike channels, an absent parent is not recorded anywhere. Linking relies
                    // on the parent scanning for its children when it is added, as below.
                    ConfigNode parent_node = GetConfigNode(config.ParentUuid);
                    if (parent_node != null)
                        parent_node.m_lstChild.Add(child_node);

                    // Adopts stored configs whose ParentUuid is this Uuid, skipping those already
                    // in the child list. This lets configs arrive in any order and lets the
                    // delete-and-re-add in UpdateConfig restore child links. Example: child K
                    // stored first under a missing parent P stays unlinked, and adding P later
                    // finds K by ParentUuid and links it.
                    List<BaseConfig> lstConfig = GetConfigsByParentUuid(config.Uuid);
                    Guid parent_uuid = config.Uuid;
                    foreach (BaseConfig child in lstConfig)
                    {
                        ConfigNode tmpNode = child_node.m_lstChild.Find(obj => obj.m_Config.Uuid == child.Uuid);
                        if (tmpNode == null)
                        {
                            tmpNode = GetConfigNode(child.Uuid);
                            child_node.m_lstChild.Add(tmpNode);
                        }
                    }
                    
                    m_lstConfig.Add(config.Uuid, child_node);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.AddConfig(uuid({0})) : {1}", config.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Batch add under one config lock; a failure on one element is logged inside AddConfig and
        /// the loop continues.
        /// </summary>
        public void AddConfigs(ref List<BaseConfig> lstConfig)
        {
            lock (m_lstConfig)
            {
                for (int i = 0; i < lstConfig.Count; i++)
                {
                    BaseConfig config = lstConfig[i];
                    AddConfig(ref config);
                }
            }
        }

        /// <summary>
        /// Mirrors AddConfig: a SystemInfo with Guid.Empty replaces m_SystemInfo, a missing Uuid is
        /// added, and the same ConfigType is replaced by delete then add. A stored config with a
        /// different ConfigType is left unchanged.
        /// </summary>
        public virtual void UpdateConfig(BaseConfig config)
        {
            if (config == null)
                return;

            try
            {
                if (config.Uuid == Guid.Empty)
                {
                    if (config.GetType() != typeof(SystemInfo))
                    {
                        System.Diagnostics.Trace.WriteLine(string.Format("[ERROR] DataCenter.UpdateConfig(uuid({0})) : Invalid config class({1})", config.Uuid.ToString(), config.GetType().Name));
                        return;
                    }

                    m_SystemInfo = (SystemInfo)config;
                    return;
                }

                lock (m_lstConfig)
                {
                    ConfigNode node = GetConfigNode(config.Uuid);
                    if (node == null)
                    {
                        AddConfig(ref config);
                        return;
                    }

                    if (node.m_Config.ConfigType == config.ConfigType)
                    {
                        DeleteConfig(config.Uuid);
                        AddConfig(ref config);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.UpdateConfig(uuid({0})) : {1}", config.Uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Unlinks the node from its parent and removes it. Its children stay stored with their
        /// ParentUuid and are re-adopted if a config with this Uuid is added again.
        /// </summary>
        public virtual void DeleteConfig(Guid uuid)
        {
            try
            {
                lock (m_lstConfig)
                {
                    ConfigNode node = GetConfigNode(uuid);
                    if (node == null)
                        return;

                    ConfigNode parentNode = GetConfigNode(node.m_Config.ParentUuid);
                    if (parentNode != null)
                        parentNode.m_lstChild.Remove(node);

                    m_lstConfig.Remove(uuid);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.DeleteConfig(uuid({0})) : {1}", uuid.ToString(), e.Message));
            }
        }

        /// <summary>
        /// Deletes the whole subtree depth-first, children before their parent. The child list is
        /// copied with ToList because each nested DeleteConfig removes the child from this node's
        /// list, which would break a live foreach.
        /// </summary>
        public void DeleteConfigWithSubConfigs(Guid uuid)
        {
            lock (m_lstConfig)
            {
                ConfigNode node = GetConfigNode(uuid);
                if (node == null)
                    return;

                foreach (ConfigNode child in node.m_lstChild.ToList())
                    DeleteConfigWithSubConfigs(child.m_Config.Uuid);

                DeleteConfig(uuid);
            }
        }

        /// <summary>
        /// Null for an unknown Uuid; safe to call while already holding the config lock.
        /// </summary>
        protected ConfigNode GetConfigNode(Guid uuid)
        {
            ConfigNode config = null;
            try
            {
                lock (m_lstConfig)
                {
                    m_lstConfig.TryGetValue(uuid, out config);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetConfigNode(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }

            return config;
        }

        /// <summary>
        /// Null for an unknown Uuid or Guid.Empty, because the SystemInfo is not kept in this
        /// dictionary.
        /// </summary>
        public BaseConfig GetConfig(Guid uuid)
        {
            ConfigNode node = null;
            try
            {
                lock (m_lstConfig)
                {
                    m_lstConfig.TryGetValue(uuid, out node);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetConfig(uuid({0})) : {1}", uuid.ToString(), e.Message));
                return null;
            }

            if (node == null)
            {
                return null;
            }

            return node.m_Config;
        }

        /// <summary>
        /// New list of configs of one ConfigType; null on exception.
        /// </summary>
        public List<BaseConfig> GetConfigList(CONFIGURATION_TYPE configType)
        {
            List<BaseConfig> lstConfig = null;
            try
            {
                lock (m_lstConfig)
                {
                    lstConfig = m_lstConfig.Where(kv => kv.Value.m_Config.ConfigType == configType)
                        .Select(kv => kv.Value.m_Config).ToList();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetConfigList(typeof({0})) : {1}", configType.ToString(), e.Message));
                return null;
            }
            return lstConfig;
        }

        /// <summary>
        /// Flat scan by ParentUuid; AddConfig uses it to find the children it adopts.
        /// </summary>
        public List<BaseConfig> GetConfigsByParentUuid(Guid parent_uuid)
        {
            List<BaseConfig> lstConfigs = null;
            lock (m_lstConfig)
            {
                lstConfigs = m_lstConfig.Where(kv => kv.Value.m_Config.ParentUuid == parent_uuid)
                    .Select(kv => kv.Value.m_Config).ToList();
            }
            return lstConfigs;
        }

        public List<BaseConfig> GetConfigsByParentUuid(Guid parent_uuid, CONFIGURATION_TYPE type)
        {
            List<BaseConfig> lstConfigs = null;
            lock (m_lstConfig)
            {
                lstConfigs = m_lstConfig.Where(kv => kv.Value.m_Config.ParentUuid == parent_uuid && kv.Value.m_Config.ConfigType == type)
                    .Select(kv => kv.Value.m_Config).ToList();
            }
            return lstConfigs;
        }

        /// <summary>
        /// Appends descendants in pre-order, leaving out the start, as GetSubChannels does for
        /// channels.
        /// </summary>
        public void GetSubConfigs(Guid uuid, ref List<BaseConfig> lstConfig)
        {
            if (uuid == Guid.Empty)
                return;

            lock (m_lstConfig)
            {
                ConfigNode node = GetConfigNode(uuid);
                if (node == null)
                    return;

                List<BaseConfig> subConfigs = GetSubConfigsAsTree(node);
                lstConfig.AddRange(subConfigs.Where(e => e.Uuid != uuid).Select(e => e));
            }
        }

        public void GetSubConfigs(Guid uuid, ref List<BaseConfig> lstConfig, CONFIGURATION_TYPE type)
        {
            GetSubConfigs(uuid, ref lstConfig, new List<CONFIGURATION_TYPE>() { type });
        }

        /// <summary>
        /// Filters descendants by ConfigType while still walking through the ones that do not
        /// match.
        /// </summary>
        public void GetSubConfigs(Guid uuid, ref List<BaseConfig> lstConfig, List<CONFIGURATION_TYPE> types)
        {
            if (uuid == Guid.Empty)
                return;

            lock (m_lstConfig)
            {
                ConfigNode node = GetConfigNode(uuid);
                if (node == null)
                    return;

                List<BaseConfig> subConfigs = GetSubConfigsAsTree(node);
                lstConfig.AddRange(subConfigs.Where(e => e.Uuid != uuid && types.Exists(t => t == e.ConfigType)).Select(e => e));
            }
        }

        protected List<BaseConfig> GetSubConfigsAsTree(ConfigNode root)
        {
            List<BaseConfig> lstConfig = new List<BaseConfig>();
            lstConfig.Add(root.m_Config);

            foreach (ConfigNode node in root.m_lstChild)
                lstConfig.AddRange(GetSubConfigsAsTree(node));

            return lstConfig;
        }

        /// <summary>
        /// Returns the start config first, then its descendants; the list is empty for Guid.Empty
        /// or an unknown Uuid.
        /// </summary>
        public List<BaseConfig> GetConfigWithSubConfigs(Guid uuid)
        {
            List<BaseConfig> lstConfig = new List<BaseConfig>();
            if (uuid == Guid.Empty)
                return lstConfig;

            lock (m_lstConfig)
            {
                BaseConfig config = GetConfig(uuid);
                if (config == null)
                    return lstConfig;

                lstConfig.Add(config);
                GetSubConfigs(uuid, ref lstConfig);
            }
            return lstConfig;
        }

        /// <summary>
        /// Snapshot of stored configs; the SystemInfo held in m_SystemInfo is not included.
        /// </summary>
        public List<BaseConfig> GetAllConfigList()
        {
            List<BaseConfig> lstConfig = null;
            try
            {
                lock (m_lstConfig)
                {
                    lstConfig = m_lstConfig.Select(kv => kv.Value.m_Config).ToList();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetAllConfigList() : {0}", e.Message));
                return null;
            }

            return lstConfig;
        }

        //--- Role
        public UserGroup FindParentUserGroup(Guid uuid)
        {
            List<BaseConfig> configs = null;
            
            // The nearest MANAGEMENT_SERVER at or above uuid must be exactly a ManagementServer.
            // The channel lock is released before the config lock is taken below.
            BaseUnit mgmt = FindParentChannel(uuid, CHANNEL_TYPE.MANAGEMENT_SERVER);
            if (mgmt == null || mgmt.GetType() != typeof(ManagementServer))
                return null;

            lock (m_lstConfig)
            {
                // Only UserGroup configs directly under that server are considered, and only the
                // one whose Uuid is UserGroupUuid is returned. Null therefore means the current
                // user's group is not under that server.
                configs = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(UserGroup) && kv.Value.m_Config.ParentUuid == mgmt.Uuid)
                    .Select(kv => kv.Value.m_Config).ToList();
            }

            if (configs != null && configs.Count > 0)
            {
                // The as cast yields null when Find returns nothing.
                UserGroup userGroup = configs.Find(config => config.Uuid == UserGroupUuid) as UserGroup;
                if (userGroup != null)
                    return userGroup;
            }

            return null;
        }

        /// <summary>
        /// Returns USER_CAP.NONE when no group is found.
        /// </summary>
        public USER_CAP FindParentUserPermission(Guid uuid)
        {
            UserGroup userGroup = FindParentUserGroup(uuid);
            if (userGroup != null)
                return userGroup.m_nPermission;

            return USER_CAP.NONE;
        }

        public bool CheckUserPermission(Guid uuid, USER_CAP nPermission)
        {
            BaseConfig result = null;
            // Returns false unless the config at UserGroupUuid is exactly a UserGroup.
            BaseConfig userGroup = GetConfig(UserGroupUuid);
            if (userGroup == null || userGroup.GetType() != typeof(UserGroup))
                return false;

            // On the SVM_VMD model, true is returned for every permission once the user group
            // exists.
            if(CommUtil.GetModelType() == MODEL_TYPE.SVM_VMD)
            {         
                List<BaseUnit> lstDecoder = GetChannelList(CHANNEL_TYPE.DECODER_SERVER);
                if (lstDecoder != null && lstDecoder.Count > 0)
                {
                    DecoderServer dec = (DecoderServer)lstDecoder[0];
                    result = GetConfig(dec.m_UserGroupUuid);
                }
                
                return true;
            }

            switch (nPermission)
            {
                case USER_CAP.LIVE:
                case USER_CAP.SEARCH:
                case USER_CAP.EVENT_GOOGLE:
                case USER_CAP.LIVE_PTZ:
                case USER_CAP.LIVE_PRINT:
                case USER_CAP.LIVE_EVENT_CONFIRM:
                case USER_CAP.LIVE_COVERT:
                case USER_CAP.LIVE_ALARM_OUT:
                case USER_CAP.LIVE_DEVICE_REC:
                case USER_CAP.LIVE_LOCAL_REC:
                case USER_CAP.DEVICE_CONTROL:
                case USER_CAP.SEARCH_COVERT:
                case USER_CAP.SEARCH_BACKUP:
                case USER_CAP.SEARCH_PRINT:
                case USER_CAP.GOOGLE_MAP:
                case USER_CAP.EVENT:
                // Per-unit permissions: a user with no server info list is judged by their own
                // group, otherwise by the group FindParentUserGroup finds for the unit.
                BaseConfig user = GetConfig(UserUuid);
                if (user == null || ((User)user).m_lstServerInfo == null || ((User)user).m_lstServerInfo.Count == 0)
                    result = userGroup;
                else
                    result = FindParentUserGroup(uuid);

                // Every requested bit must be set in both the chosen group and the user's group.
                // Example: requesting 0110 with the user's group at 0111 and the chosen group at
                // 0101 gives 0100, not 0110, so the result is false.
                if (result != null && (((UserGroup)result).m_nPermission & ((UserGroup)userGroup).m_nPermission & nPermission) == nPermission)
                        return true;
                
                break;

                // Application-level permissions depend only on the user's own group.
                case USER_CAP.CONFIGMAN:
                case USER_CAP.SCHEDULE_BACKUP:
                case USER_CAP.VIDEO_WALL:
                case USER_CAP.CONSOLE:
                case USER_CAP.WEB:
                case USER_CAP.MOBILE:
                    if ((((UserGroup)userGroup).m_nPermission & nPermission) == nPermission)
                        return true;
                    break;
            }

            // Any permission not listed in either group of cases is denied.
            return false;
        }

        //-- Site table
        public void AddSiteTable(Guid guid, SiteTable siteTable)
        {
            // Upsert: an existing key is overwritten with the new table.
            lock (m_lstSiteTable)
            {
                if (m_lstSiteTable.ContainsKey(guid))
                {
                    m_lstSiteTable[guid] = siteTable;
                }
                else
                {
                    m_lstSiteTable.Add(guid, siteTable);
                }
            }
        }

        /// <summary>
        /// Null for an unknown Guid.
        /// </summary>
        public SiteTable GetSiteTable(Guid guid)
        {
            lock (m_lstSiteTable)
            {
                if (m_lstSiteTable.ContainsKey(guid))
                {
                    return m_lstSiteTable[guid];
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown Guid is a no-op.
        /// </summary>
        public void DeleteSiteTable(Guid guid)
        {
            lock (m_lstSiteTable)
            {
                if (m_lstSiteTable.ContainsKey(guid))
                {
                    m_lstSiteTable.Remove(guid);
                }
            }
        }

        /// <summary>
        /// Copies the values without taking the site table lock.
        /// </summary>
        public IList<SiteTable> GetAllSiteTable()
        {
            return m_lstSiteTable.Values.ToList();
        }

        public void UpdateSiteTable(SiteTableInfo siteTableInfo)
        {
            // The indexer throws KeyNotFoundException for an unknown Uuid, and nothing here
            // catches it, so the caller sees it. No lock is taken. Operations other than ADD and
            // REMOVE do nothing.
            SiteTable siteTable = m_lstSiteTable[siteTableInfo.Uuid];

            if (siteTableInfo.Operation == SiteTableInfo.OPERATION.ADD)
            {
                foreach (SiteTableInfo.ChannelAssignInfo channelAssignInfo in siteTableInfo.ChannelNodeList)
                {
                    // Each listed channel is added under ParentNodeGuid with its ChannelType.
                    siteTable.AddNode(channelAssignInfo.ChannelNodeGuid, siteTableInfo.ParentNodeGuid, 0, channelAssignInfo.ChannelType);
                }
            }
            else if (siteTableInfo.Operation == SiteTableInfo.OPERATION.REMOVE)
            {
                foreach (SiteTableInfo.ChannelAssignInfo channelAssignInfo in siteTableInfo.ChannelNodeList)
                {
                    siteTable.DeleteNode(channelAssignInfo.ChannelNodeGuid);
                }
            }
        }

        public BaseUnit GetTopSite(Guid mgmt_uuid)
        {
            // Uses the channel itself when it is exactly a ManagementServer, otherwise the nearest
            // ancestor whose ChannelType is MANAGEMENT_SERVER. Returns the first direct child,
            // found by flat ParentUuid scan, whose class is exactly Site; with several, dictionary
            // enumeration order decides.
            BaseUnit root = GetChannel(mgmt_uuid);
            if (root == null || root.GetType() != typeof(ManagementServer))
                root = FindParentChannel(mgmt_uuid, CHANNEL_TYPE.MANAGEMENT_SERVER);
            
            if (root == null)
                return null;

            List<BaseUnit> lstChannels = GetChannelsByParentUuid(root.Uuid);
            foreach (BaseUnit unit in lstChannels)
            {
                if (unit.GetType() == typeof(Site))
                {
                    return unit;
                }
            }

            return null;
        }

        //-- Layout assign
        public void AddLayoutList(Guid guid, LayoutTable layoutList)
        {
            // Upsert like AddSiteTable; Clear does not empty this table.
            lock (m_lstLayoutAssign)
            {
                if (m_lstLayoutAssign.ContainsKey(guid))
                {
                    m_lstLayoutAssign[guid] = layoutList;
                }
                else
                {
                    m_lstLayoutAssign.Add(guid, layoutList);
                }
            }
        }

        /// <summary>
        /// Null for an unknown Guid.
        /// </summary>
        public LayoutTable GetLayoutList(Guid guid)
        {
            lock (m_lstLayoutAssign)
            {
                if (m_lstLayoutAssign.ContainsKey(guid))
                {
                    return m_lstLayoutAssign[guid];
                }
            }
            return null;
        }

        public void DeleteLayoutList(Guid guid)
        {
            lock (m_lstLayoutAssign)
            {
                if (m_lstLayoutAssign.ContainsKey(guid))
                {
                    m_lstLayoutAssign.Remove(guid);
                }
            }
        }

        /// <summary>
        /// Copies the values without taking the layout lock.
        /// </summary>
        public IList<LayoutTable> GetAllLayoutList()
        {
            return m_lstLayoutAssign.Values.ToList();
        }

        //-- Federation
        public bool CheckFederatedUnit(BaseUnit unit, ref Guid mgmt_uuid)
        {
            // Walks up from the unit to the first BaseComponent that is not a Recorder. The unit
            // counts as federated when that component's SystemUuid is not LOCAL_SYSTEM_GUID.
            // Recorders are passed over, so a recorder is judged by the component above it. An
            // unstored unit or a broken chain gives false.
            UnitNode node = GetChannelNode(unit.Uuid);
            while (node != null)
            {
                if (node.m_Unit is BaseComponent && !(node.m_Unit is Recorder))
                {
                    if (((BaseComponent)node.m_Unit).SystemUuid != DEF_VALUE.LOCAL_SYSTEM_GUID)
                    {
                        return true;
                    }

                    return false;
                }

                node = GetChannelNode(node.m_Unit.ParentUuid);
            }

            return false;
        }

        public BaseConfig GetFederationUnit(Guid uuid)
        {
            // Guid.Empty selects the first federation site whose ParentUuid is Guid.Empty; any
            // other value looks the site up by Uuid. The cast throws if the match is not a
            // FederationSiteInfo. Null is returned when there is no match or the list is null.
            List<BaseConfig> fedSites = GetConfigList(CONFIGURATION_TYPE.FEDERATION_SITE);
            BaseConfig unit = null;
            if (fedSites != null)
            {
                if (uuid == Guid.Empty)
                {
                    unit = (FederationSiteInfo)fedSites.Find(v => v.ParentUuid == uuid);
                }
                else
                {
                    unit = (FederationSiteInfo)fedSites.Find(v => v.Uuid == uuid);
                }

            }

            return unit;
        }

        /// <summary>
        /// True only when more than one config of the exact class FederationSiteInfo is stored;
        /// zero or one gives false.
        /// </summary>
        public bool IsFederated()
        {
            List<BaseConfig> topSites = null;

            try
            {
                lock (m_lstConfig)
                {

                    topSites = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(FederationSiteInfo))
                        .Select(kv => kv.Value.m_Config).ToList();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] DataCenter.GetAllConfigList() : {0}", e.Message));
                return false;
            }

            if (topSites.Count <= 1)
                return false;

            return true;
        }

        //-- Event Table
        public EventTable EvtTable
        {
            get
            {
                // Created and initialised on first read, so the table is never handed out before
                // Init has run.
                if (m_EventTable == null)
                {
                    m_EventTable = new EventTable();
                    m_EventTable.Init(); 
                }
                   
                return m_EventTable;
            }
        }
    }
}
