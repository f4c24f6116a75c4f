/*
 * Holds the configuration tool's objects in memory: units such as sites, recorders, servers and
 * channels, configurations, entities, federation sites and recording-server object lists. Units
 * and configurations are stored as nodes that know their children, so subtree queries can walk
 * them. Add methods store copies of incoming objects and link each new node into its parent's
 * child list when that parent is already stored. Update methods find the stored instance and copy
 * fields onto it, choosing a copier by runtime type. Delete methods unlink and remove one node,
 * and DeleteObjectList removes descendants itself. Parents must be added before their children,
 * because nothing links a node to its parent later.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LogLib;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using UnitNode = CommonLib.Channels.DataCenter.UnitNode;
using ConfigNode = CommonLib.Channels.DataCenter.ConfigNode;

namespace ConfigurationManager.Business
{
    /// <summary>
    /// In-memory store for the configuration tool. Channels, configurations, entities, federation
    /// sites and recording-server objects each live in their own dictionary keyed by Uuid, and each
    /// dictionary is its own lock object. Monitor locks are reentrant, so the nested locks taken by
    /// one thread through helper calls don't deadlock against themselves.
    /// </summary>
    public class Repository : IDisposable
    {
        /// <summary>
        /// Each UnitNode also keeps a list of its child nodes. The Add* methods fill that list and
        /// DeleteChannel empties it, and the subtree walks below depend on it.
        /// </summary>
        Dictionary<Guid, UnitNode> m_lstChannel = new Dictionary<Guid, UnitNode>();
        /// <summary>
        /// Configuration nodes keyed by Uuid. Like the channel nodes, each node keeps a list of
        /// child nodes, and GetConfigWithSubConfigs and the USER_AREA layout deletion depend on it.
        /// When AddObjectAll3 loads a SystemInfo, it gives it a fixed key before inserting it, so
        /// that entry is not stored under the Uuid it arrived with.
        /// </summary>
        Dictionary<Guid, ConfigNode> m_lstConfig = new Dictionary<Guid, ConfigNode>();
        /// <summary>
        /// Federation sites are stored flat, as plain objects without nodes, so they have no child
        /// lists. AddFederationObject overwrites an existing entry by Uuid, while AddObjectAll3
        /// uses Dictionary.Add and throws on a Uuid that is already present.
        /// </summary>
        Dictionary<Guid, BaseConfig> m_lstFedUnit = new Dictionary<Guid, BaseConfig>();
        /// <summary>
        /// Entities are stored flat, keyed by Uuid. A channel lists the keys of its entities in its
        /// own m_lstEntity, and DeleteChannel uses those keys to remove the matching entries here
        /// when the channel goes.
        /// </summary>
        Dictionary<Guid, BaseEntity> m_lstEntity = new Dictionary<Guid, BaseEntity>();
        /// <summary>
        /// Keyed by recording-server Uuid. The nodes hold the ObjectList reference they are given,
        /// not a copy.
        /// </summary>
        Dictionary<Guid, MsObjNode> m_lstMsObj = new Dictionary<Guid, MsObjNode>();
        /// <summary>
        /// Holds only what SaveLoginInfo last stored. ClearAllObjects does not reset it, so it
        /// survives a full clear of the stores.
        /// </summary>
        LogInInfo loginInfo;

        /// <summary>
        /// Each read builds a new list, so callers can add to it or remove from it without changing
        /// the store. The units in it are the stored instances, though, so edits made to them
        /// change the repository directly.
        /// </summary>
        public List<BaseUnit> Channels
        {
            get
            {
                // Worked cases for the filter below: a Site passes the first clause and a Recorder
                // passes the second. A Camera with RUNNING_FROM_OFF_SERVER clear passes the third
                // clause. The same Camera with the flag set fails every clause and is left out,
                // which hides channels that DeleteObjectList flagged rather than removed.
                List<BaseUnit> lt = new List<BaseUnit>();
                // The first clause keeps every type that is not a device capability type, and
                // Recorder is always kept. Camera and its subclasses (matched with "is"), Sensor,
                // Relay and Epos are kept only while RUNNING_FROM_OFF_SERVER is clear.
                lt.AddRange(m_lstChannel
                    .Where(kv => kv.Value.m_Unit.GetType() != typeof(Recorder) && !(kv.Value.m_Unit is Camera) && kv.Value.m_Unit.GetType() != typeof(Sensor) && kv.Value.m_Unit.GetType() != typeof(Relay) && kv.Value.m_Unit.GetType() != typeof(Epos) //Device Capability를 제외한 나머지
                        || (kv.Value.m_Unit.GetType() == typeof(Recorder))
                        || ((kv.Value.m_Unit is Camera) && !((((Camera)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER))
                        || ((kv.Value.m_Unit.GetType() == typeof(PanoramaCamera)) && !((((PanoramaCamera)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER))
                        || (kv.Value.m_Unit.GetType() == typeof(Sensor)) && !((((Sensor)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                        || (kv.Value.m_Unit.GetType() == typeof(Relay)) && !((((Relay)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                        || (kv.Value.m_Unit.GetType() == typeof(Epos)) && !((((Epos)kv.Value.m_Unit).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER))
                    .Select(kv => kv.Value.m_Unit));
                // Units come back in the dictionary's enumeration order, not in tree order.
                // Callers that need parents before children should use GetUnitWithSubUnits
                // instead.
                return lt;
            }
        }

        /// <summary>
        /// No filtering is applied here, so every stored configuration is returned, SystemInfo
        /// included. Federation sites loaded through AddObjectAll3 live only in the federation
        /// store and are not in this list. Sites added through AddConfiguration are in both stores,
        /// so they do appear here.
        /// </summary>
        public List<BaseConfig> Configurations
        {
            get
            {
                List<BaseConfig> lt = new List<BaseConfig>();
                // The result is a fresh list, so callers may change it without touching the store.
                // The objects inside it are the stored instances.
                lt.AddRange(m_lstConfig.Select(kv => kv.Value.m_Config).ToList().Cast<BaseConfig>());
                return lt;
            }
        }

        /// <summary>
        /// Returns every stored entity in a new list, with no capability filter. The entity objects
        /// are the stored instances, not copies.
        /// </summary>
        public List<BaseEntity> Entities
        {
            get
            {
                List<BaseEntity> lt = new List<BaseEntity>();
                lt.AddRange(m_lstEntity.Values.ToList());
                return lt;
            }
        }

        /// <summary>
        /// Channels are added first and configurations after them, so the combined list always has
        /// units before configurations.
        /// </summary>
        public List<BaseObj> Units
        {
            get
            {
                List<BaseObj> lt = new List<BaseObj>();
                // Channels is already filtered, so capability channels flagged
                // RUNNING_FROM_OFF_SERVER do not appear in Units.
                lt.AddRange(Channels);
                lt.AddRange(Configurations);
                return lt;
            }
        }

        /// <summary>
        /// The list is new on each read, but each element is the ObjectList that its node holds.
        /// Changes made through a returned item therefore change the stored recording-server data.
        /// </summary>
        public List<ObjectList> MsObjs { get { return m_lstMsObj.Select(kv => kv.Value.m_obj).ToList(); } }

        /// <summary>
        /// Both the finalizer and Dispose only empty the dictionaries, and no other resource is
        /// released. Dispose does not suppress finalization, so ClearAllObjects runs a second time
        /// when the object is collected.
        /// </summary>
        ~Repository()
        {
            ClearAllObjects();
        }

        /// <summary>
        /// The instance stays usable after Dispose: the empty stores can be filled again through
        /// the Add methods.
        /// </summary>
        public void Dispose()
        {
            ClearAllObjects();
        }

        /// <summary>
        /// Returns false for an unknown Uuid and true for any stored unit that is not a
        /// BaseChannel. A channel counts as active only while RUNNING_FROM_OFF_SERVER is clear.
        /// </summary>
        public bool GetCurrentActivationStatus(Guid guid)
        {
            lock (m_lstChannel)
            {
                UnitNode unit = null;
                if (m_lstChannel.TryGetValue(guid, out unit))
                {
                    // Example: a Camera whose Capability includes RUNNING_FROM_OFF_SERVER gives
                    // false, and the same Camera with the flag clear gives true. A stored unit
                    // that is not a BaseChannel gives true whatever its Capability holds.
                    if (unit.m_Unit is BaseChannel)
                    {
                        return !((unit.m_Unit.Capability & CommonLib.ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == CommonLib.ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER);
                    }
                    else return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Keys are unique, so the result holds at most one ObjectList, and it is empty for an
        /// unknown key. The element is the stored reference, so changes made through it reach the
        /// store.
        /// </summary>
        public List<ObjectList> GetMediaSeverInfo(Guid nKey)
        {
            return m_lstMsObj.Where(kv => kv.Key == nKey)
                            .Select(kv => kv.Value.m_obj)
                            .ToList();
        }

        /// <summary>
        /// A null obj is ignored. An existing entry under nKey is replaced by a new node, so the
        /// last call for a key wins.
        /// </summary>
        public void AddMsObject(Guid nKey, ObjectList obj)
        {
            lock (m_lstMsObj)
            {
                if (obj != default(ObjectList))
                {
                    MsObjNode findObj = null;
                    m_lstMsObj.TryGetValue(nKey, out findObj);

                    if (findObj == null)
                    {
                        MsObjNode newObj = new MsObjNode(obj);
                        m_lstMsObj.Add(nKey, newObj);
                    }
                    else
                    {
                        // The old node is dropped rather than updated. Anything still holding the
                        // old MsObjNode no longer reaches the store, and the old ObjectList itself
                        // is left untouched.
                        m_lstMsObj.Remove(nKey);
                        MsObjNode newObj = new MsObjNode(obj);
                        m_lstMsObj.Add(nKey, newObj);
                    }
                }
            }
        }

        /// <summary>
        /// Bulk load that fills the stores in one call. Units are overwritten by Uuid, while
        /// federation sites, configurations and entities use Dictionary.Add, which throws on a
        /// repeated Uuid. No exception is caught here, so a throw ends the batch and leaves the
        /// items already processed in the store. A parent must come earlier in its sequence than
        /// its children, or already be stored, for the child link to be made.
        /// </summary>
        public void AddObjectAll3(IEnumerable<BaseObj> ltUnit, IEnumerable<BaseObj> ltConfig, List<BaseEntity> ltEntity)
        {
            // copy future heavy object
            IEnumerable<BaseObj> ltTempUnit = ltUnit.Select(u => u.Copy<BaseObj>());
            // These Selects are lazy, so each enumeration runs Copy again. Every sequence is
            // enumerated once below, so each object is copied only once.
            IEnumerable<BaseObj> ltTempConfig = ltConfig.Select(conf => conf.Copy<BaseObj>());
            IEnumerable<BaseEntity> ltTempEntity = ltEntity.Select(e => e.Copy<BaseEntity>());

            // matching objects
            foreach (BaseUnit kv in ltTempUnit)
            {
                // The lock is taken once per unit rather than around the whole loop, so other
                // threads that lock the channel store can run between two units of the same batch.
                lock (m_lstChannel)
                {
                    UnitNode node = new UnitNode(kv);
                    // The parent is looked up before this node is stored. A unit whose parent
                    // comes later in ltUnit is never linked into that parent's child list, because
                    // nothing links it afterwards, and the subtree walks will not reach it.
                    UnitNode nodeParent = GetChannelNode(kv.ParentUuid);
                    if (nodeParent != null)
                        nodeParent.m_lstChild.Add(node);

                    // The indexer replaces any node already stored under this Uuid instead of
                    // throwing, which is different from the configuration and entity loops below.
                    m_lstChannel[kv.Uuid] = node;
                }
            }

            // The foreach casts each item to BaseConfig, so ltConfig must hold configurations
            // only. Any other object throws InvalidCastException and ends the load.
            foreach (BaseConfig conf in ltTempConfig)
            {
                // This is an exact type test, so only FederationSiteInfo itself goes to the
                // federation store. A subclass of it would take the configuration path.
                if (conf.GetType() == typeof(FederationSiteInfo))
                {
                    lock (m_lstFedUnit)
                    {
                        if (conf != null)
                        {
                            // Dictionary.Add throws on a Uuid that is already present, and that
                            // ends the whole batch.
                            m_lstFedUnit.Add(conf.Uuid, conf);
                        }
                    }
                }
                else
                {

                    // Only this configuration is skipped; the rest of the batch and the entities
                    // are still loaded.
                    if (conf.Uuid == Guid.Empty && conf.GetType() != typeof(SystemInfo)) continue;

                    lock (m_lstConfig)
                    {
                        if (conf != null)
                        {
                            if (conf.GetType() == typeof(SystemInfo))
                            {
                                // "{0:D32}" pads 1234567890 with zeros to 32 digits, which Guid
                                // parses as 32 hex digits. Every SystemInfo therefore gets the
                                // same fixed key, so only one SystemInfo can be added this way.
                                string str = String.Format("{0:D32}", 1234567890);
                                conf.Uuid = new Guid(str);
                            }

                            ConfigNode node = new ConfigNode(conf);
                            // As with units, the parent configuration must already be stored for
                            // the child link to be made. Otherwise the node is added without a
                            // link, and no log line is written here, unlike AddConfiguration.
                            ConfigNode nodeParent = GetConfigNode(conf.ParentUuid);
                            if (nodeParent != null)
                                nodeParent.m_lstChild.Add(node);

                            // Dictionary.Add throws if the key is already present. A second
                            // SystemInfo in the same batch will hit this.
                            m_lstConfig.Add(conf.Uuid, node);
                        }
                    }
                }
            }

            // Entities are not linked to a parent. The only path to them from a channel is the
            // channel's own list of entity keys.
            foreach (var kv in ltTempEntity)
            {
                lock (m_lstEntity)
                {
                    if (kv != null)
                    {
                        // A repeated entity Uuid throws here. The units and configurations loaded
                        // earlier in this call stay in the store.
                        m_lstEntity.Add(kv.Uuid, kv);
                    }
                }
            }
        }

        /// <summary>
        /// The same Uuid with the same runtime type is updated in place. The same Uuid with a
        /// different type is deleted and then added again as the new type.
        /// </summary>
        public void AddChannel(BaseUnit unit)
        {
            BaseUnit sameObj = null;
            // Example: adding a Camera under the Uuid of a stored Camera updates the stored one in
            // place and returns. Adding a Sensor under that Uuid deletes the stored Camera first,
            // together with its entities and its link to the parent, and then stores the Sensor as
            // new.
            if ((sameObj = GetUnit(unit.Uuid)) != null)
            {
                if (unit.GetType() == sameObj.GetType())
                {
                    UpdateChannel(unit);
                    return;
                }
                else
                {
                    // DeleteChannel also removes the old unit's entities and takes it out of its
                    // parent's child list. The children of the old node stay stored, though, and
                    // the new node starts with an empty child list.
                    DeleteChannel(unit.Uuid);
                }
            }

            lock (m_lstChannel)
            {
                // The store keeps its own copy, so later edits to the caller's object do not reach
                // the repository.
                sameObj = unit.Copy<BaseUnit>();

                if (sameObj != null)
                {
                    UnitNode node = new UnitNode(sameObj);
                    UnitNode nodeParent = GetChannelNode(sameObj.ParentUuid);

                    // A missing parent is only logged. The unit is still stored, just unlinked, so
                    // GetDeviceChildUID can still find it by ParentUuid but the tree walks cannot.
                    if (nodeParent != null)
                        nodeParent.m_lstChild.Add(node);
                    else
                        LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.AddObject() : Can't find parent UnitNode!!", SUB_LOG_TYPE.ERROR);

                    // In single-threaded use Add meets no existing key here: a stored unit with
                    // this Uuid was either updated (and the method returned) or deleted above.
                    m_lstChannel.Add(sameObj.Uuid, node);
                }
            }
        }

        public void AddConfiguration(BaseConfig config)
        {
            // A FederationSiteInfo is added to the federation store here and then goes on to the
            // configuration path below as well.
            if (config.GetType() == typeof(FederationSiteInfo))
            {
                AddFederationObject(config);
            }

            // An empty Uuid is accepted only for SystemInfo. Any other configuration with an empty
            // Uuid is dropped without a log.
            if (config.Uuid == Guid.Empty && config.GetType() != typeof(SystemInfo)) return;

            // Unlike AddObjectAll3, this path does not give SystemInfo a fixed key. A SystemInfo
            // with an empty Uuid is therefore stored under Guid.Empty.
            BaseConfig sameObj = null;
            if ((sameObj = GetConfig(config.Uuid)) != null)
            {
                if (config.GetType() == sameObj.GetType())
                {
                    UpdateConfiguration(config);
                    return;
                }
                else
                {
                    DeleteConfiguration(config.Uuid);
                }
            }

            lock (m_lstConfig)
            {
                // The stored object is a copy of the argument. For a FederationSiteInfo this is a
                // second copy, separate from the one AddFederationObject stored, so the two stores
                // do not share one instance.
                sameObj = config.Copy<BaseConfig>();

                if (sameObj != null)
                {
                    ConfigNode node = new ConfigNode(sameObj);
                    ConfigNode nodeParent = GetConfigNode(sameObj.ParentUuid);

                    if (nodeParent != null)
                        nodeParent.m_lstChild.Add(node);
                    else
                        LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.AddObject() : Can't find parent UnitNode!!", SUB_LOG_TYPE.ERROR);

                    m_lstConfig.Add(sameObj.Uuid, node);
                }
            }
        }

        public void AddFederationObject(BaseConfig config)
        {
            // FederationSiteInfo passes this check even when its Uuid is empty. A site already
            // stored is replaced by the new copy.
            if (config.Uuid == Guid.Empty && config.GetType() != typeof(FederationSiteInfo)) return;
            BaseConfig sameObj = null;
            lock (m_lstFedUnit)
            {
                sameObj = config.Copy<BaseConfig>();
                if (sameObj != null)
                {
                    // There is no type check and no update in place here. Each call stores a new
                    // copy, so a reference that a caller took to the previous stored site no
                    // longer reaches the store.
                    m_lstFedUnit[sameObj.Uuid] = sameObj;
                }
            }

        }

        /// <summary>
        /// Same rules as AddChannel: the same type updates the existing entity, a different type is
        /// replaced, and a stored copy is kept.
        /// </summary>
        public void AddEntity(BaseEntity entity)
        {
            BaseEntity sameObj = null;
            if ((sameObj = GetEntity(entity.Uuid)) != null)
            {
                if (entity.GetType() == sameObj.GetType())
                {
                    UpdateEntity(entity);
                    return;
                }
                else
                {
                    DeleteEntity(entity.Uuid);
                }
            }

            lock (m_lstEntity)
            {
                // The store keeps its own copy, so later changes to the caller's entity take
                // effect only through UpdateEntity.
                sameObj = entity.Copy<BaseEntity>();

                if (sameObj != null)
                {
                    m_lstEntity.Add(sameObj.Uuid, sameObj);
                }
            }
        }

        /// <summary>
        /// Values are copied onto the stored instance, so references held by callers stay valid.
        /// Unit types not listed here are left unchanged, and no log is written.
        /// </summary>
        public void UpdateChannel(BaseUnit Obj)
        {
            lock (m_lstChannel)
            {
                UnitNode OriginUnitInfo = GetChannelNode(Obj.Uuid);
                if (OriginUnitInfo == null)
                {
                    LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.UpdateObject() : Can't find UnitNode!! : " + Obj.Uuid, SUB_LOG_TYPE.ERROR);
                    return;
                }

                // Recorder, Sensor, Relay and Epos are matched by exact type, while Camera uses
                // "is". A PanoramaCamera or any other Camera subclass therefore takes the camera
                // branch. A type that matches no branch is found in the store but left unchanged.
                if (OriginUnitInfo.m_Unit.GetType() == typeof(Recorder))
                {
                    UpdateRecorder(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit is Camera)
                {
                    // The flag is tested on the incoming object. The stored one still has its old
                    // value, because UpdateCamera copies Capability afterwards.
                    if ((((Camera)Obj).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                        DeleteAssignInfobyUID(OriginUnitInfo.m_Unit.Uuid);
                    UpdateCamera(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(Sensor))
                {
                    if ((((Sensor)Obj).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                        DeleteAssignInfobyUID(OriginUnitInfo.m_Unit.Uuid);
                    UpdateSensor(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(Relay))
                {
                    if ((((Relay)Obj).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                        DeleteAssignInfobyUID(OriginUnitInfo.m_Unit.Uuid);
                    UpdateRelay(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(Epos))
                {
                    if ((((Epos)Obj).Capability & ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER) == ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER)
                        DeleteAssignInfobyUID(OriginUnitInfo.m_Unit.Uuid);
                    UpdateEpos(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(Site))
                {
                    // A Site gets only the shared fields from UpdateUnit, and that includes a
                    // fresh copy of its ordering list.
                    UpdateSite(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(MediaGateway))
                {
                    UpdateMediaGateway(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(TransactionServer))
                {
                    UpdateTransactionServer(OriginUnitInfo.m_Unit, Obj);
                }
                else if (OriginUnitInfo.m_Unit.GetType() == typeof(ManagementServer))
                {
                    UpdateMGMT(OriginUnitInfo.m_Unit, Obj);
                }
            }
        }

        /// <summary>
        /// A FederationSiteInfo updates the federation store first. The configuration store is then
        /// tried too, and a missing node there only produces a log line.
        /// </summary>
        public void UpdateConfiguration(BaseConfig Obj)
        {
            if (Obj.GetType() == typeof(FederationSiteInfo))
            {
                UpdateFederationObject(Obj);
            }

            lock (m_lstConfig)
            {
                // The node is looked up by the incoming Uuid. UpdateConfig later rewrites Uuid and
                // ParentUuid on the stored object, but the node stays under its old dictionary key
                // and in its old parent's child list.
                ConfigNode OriginUnitInfo = GetConfigNode(Obj.Uuid);
                if (OriginUnitInfo == null)
                {
                    LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.UpdateObject() : Can't find UnitNode!! : " + Obj.Uuid, SUB_LOG_TYPE.ERROR);
                    return;
                }

                // The branches use exact types. A configuration type not listed is found but
                // nothing is copied onto it. FederationSiteInfo is one such type, so its copy in
                // this store keeps its old values while the federation store's copy is updated.
                if (OriginUnitInfo.m_Config.GetType() == typeof(UserGroup))
                {
                    UpdateUserGroup(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(User))
                {
                    UpdateUser(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(Layout))
                {
                    UpdateLayout(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(Email))
                {
                    UpdateEmail(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(EventActionTable))
                {
                    UpdateEventAction(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(ScheduleInfo))
                {
                    UpdateScheduleInfo(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(SystemInfo))
                {
                    UpdateSystemInfo(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(RecordSchedule))
                {
                    UpdateRecordSchedule(OriginUnitInfo.m_Config, Obj);
                }
                else if (OriginUnitInfo.m_Config.GetType() == typeof(ClientConfig))
                {
                    UpdateClientConfig(OriginUnitInfo.m_Config, Obj);
                }
            }
        }

        /// <summary>
        /// Entity types other than these three are found but left unchanged.
        /// </summary>
        public void UpdateEntity(BaseEntity Obj)
        {
            lock (m_lstEntity)
            {
                BaseEntity originEntity = GetEntity(Obj.Uuid);
                if (originEntity == null)
                {
                    LogManager.OutputDebugString(1, this, "[LOG] ConfigMan.UpdateObject() : Can't find UnitNode!! : " + Obj.Uuid, SUB_LOG_TYPE.ERROR);
                    return;
                }

                // Each test uses "is" and they are checked in this order, so an entity that
                // matches more than one type takes the first branch it matches.
                if (originEntity is LiveVideoEntity)
                {
                    UpdateLiveVideoEntity(originEntity, Obj);
                }
                else if (originEntity is PlaybackVideoEntity)
                {
                    UpdatePlaybackVideoEntity(originEntity, Obj);
                }
                else if (originEntity is TalkEntity)
                {
                    UpdateTalkEntity(originEntity, Obj);
                }
            }
        }

        private void DeleteAssignInfobyUID(Guid guid)
        {
        }

        /// <summary>
        /// The channel lock is held for the whole batch, so any thread that takes the same lock
        /// sees either none of the batch or all of it. UpdateChannel takes that lock again for each
        /// item, which the reentrant Monitor allows. An unknown Uuid is logged and skipped, and the
        /// rest of the batch still runs.
        /// </summary>
        public void UpdateChannels(List<BaseUnit> lstObj)
        {
            lock (m_lstChannel)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateChannel(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// Holds the configuration lock across the batch, in the same way as UpdateChannels. An
        /// unknown Uuid is logged by UpdateConfiguration and the loop goes on. A FederationSiteInfo
        /// in the list also updates the federation store, so every Uuid of that kind must already
        /// be stored there.
        /// </summary>
        public void UpdateConfigurations(List<BaseConfig> lstObj)
        {
            lock (m_lstConfig)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateConfiguration(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// Holds the entity lock across the batch. Unknown Uuids are logged and skipped, and entity
        /// types with no copier are left unchanged.
        /// </summary>
        public void UpdateEntities(List<BaseEntity> lstObj)
        {
            lock (m_lstEntity)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateEntity(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// Each item goes to UpdateFederationObject, which needs the site to be stored already.
        /// </summary>
        public void UpdateFederationObjects(List<BaseConfig> lstObj)
        {
            lock (m_lstFedUnit)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UpdateFederationObject(lstObj[i]);
                }
            }
        }

        /// <summary>
        /// No check is made for a missing site. The result of the lookup is passed straight to
        /// UpdateFederationSiteInfo, so the Uuid must already be in the federation store.
        /// </summary>
        public void UpdateFederationObject(BaseConfig Obj)
        {
            lock (m_lstFedUnit)
            {
                BaseConfig OriginUnitInfo = GetFederationUnit(Obj.Uuid);
                UpdateFederationSiteInfo(OriginUnitInfo, Obj);
            }
        }

        /// <summary>
        /// Only Status is copied; every other field stays as stored. The casts assume the incoming
        /// object has the same concrete type as the stored one for the given ChannelType.
        /// </summary>
        public void UpdateStatusObjects(List<BaseUnit> lstObj)
        {
            lock (m_lstChannel)
            {
                for (int i = 0; i < lstObj.Count; i++)
                {
                    UnitNode OriginUnitInfo = GetChannelNode(lstObj[i].Uuid);
                    if (OriginUnitInfo != null)
                    {
                        // Unknown Uuids are skipped without a log, unlike UpdateChannel. An
                        // exception here ends the loop: earlier items keep their new Status and
                        // later ones are not touched.
                        if (OriginUnitInfo.m_Unit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_CAMERA)
                            ((Camera)OriginUnitInfo.m_Unit).Status = ((Camera)lstObj[i]).Status;
                        else if (OriginUnitInfo.m_Unit.ChannelType == CHANNEL_TYPE.CHANNEL_TYPE_RECORDER)
                            ((Recorder)OriginUnitInfo.m_Unit).Status = ((Recorder)lstObj[i]).Status;
                        else
                            OriginUnitInfo.m_Unit.Status = lstObj[i].Status;
                    }
                }
            }
        }

        /// <summary>
        /// This is a linear scan of every channel. It returns direct children only, not
        /// grandchildren.
        /// </summary>
        public List<Guid> GetDeviceChildUID(Guid nDeviceGUID)
        {
            // This matches on ParentUuid, not on child lists, so it also finds children that were
            // stored without being linked to their parent. The tree walks would miss those.
            return m_lstChannel.Where(kv => kv.Value.m_Unit.ParentUuid == nDeviceGUID)
                                .Select(kv => kv.Value.m_Unit.Uuid)
                                .ToList();
        }

        /// <summary>
        /// The result comes from GetUnitWithSubUnits, so it is not limited to sites. It holds the
        /// given unit first, followed by every linked descendant of any type.
        /// </summary>
        public List<BaseUnit> GetSiteChildSite(Guid nSiteGUID)
        {
            return GetUnitWithSubUnits(nSiteGUID);
        }

        /// <summary>
        /// Channels are processed under the channel lock first, and configurations under the config
        /// lock after. Each item is matched against both passes, and an item that matches neither
        /// is ignored.
        /// </summary>
        public void DeleteObjectList(List<BaseObj> deletingObjectList)
        {
            if (deletingObjectList.Count == 0) return;

            // The whole channel pass runs under one hold of the channel lock. A recorder, its
            // children and the related event-rule cleanup are therefore removed together, as seen
            // by any other thread that takes this lock.
            lock (m_lstChannel)
            {
                for (int i = 0; i < deletingObjectList.Count; i++)
                {
                    // "is" is used here, so subclasses of Recorder also take this branch.
                    if (deletingObjectList[i] is Recorder)
                    {
                        // The recorder's children are deleted before the recorder itself. Event
                        // rules are then cleaned of every removed Uuid, so no rule keeps a
                        // dangling event or action.
                        List<Guid> lstDel = GetDeviceChildUID(((BaseUnit)deletingObjectList[i]).Uuid);
                        // Only direct children are collected, so units two levels below the
                        // recorder stay in the store. The recorder itself is added last to the
                        // list of Uuids to delete.
                        lstDel.Add(((BaseUnit)deletingObjectList[i]).Uuid);
                        for (int j = 0; j < lstDel.Count; j++)
                        {
                            DeleteChannel(lstDel[j]);
                        }
                        // The cleanup runs once, with every removed Uuid. For example, recorder R
                        // with cameras C1 and C2 passes [C1, C2, R], so rules that name any of the
                        // three lose those events and actions.
                        CheckEventActionByDeleteUID(lstDel);
                        DeleteDevicesFromOrdering(deletingObjectList);
                    }
                    else if (deletingObjectList[i] is Camera ||
                             deletingObjectList[i] is Sensor ||
                             deletingObjectList[i] is Relay)
                    {
                        DeleteAssignInfobyUID(((BaseUnit)deletingObjectList[i]).Uuid);
                        // The parent decides the outcome. Under a FROM_OFF_SERVER recorder the
                        // channel is kept and flagged. Under any other parent, or with no stored
                        // parent, the channel is deleted together with its entities.
                        BaseUnit parentUnit = GetUnit(((BaseUnit)deletingObjectList[i]).ParentUuid);

                        // The parent test is an exact type test, so a parent that is only a
                        // subclass of Recorder leads to a plain delete.
                        if (parentUnit != null && parentUnit.GetType() == typeof(Recorder))
                        {
                            // Under a FROM_OFF_SERVER recorder, the channel is kept and only
                            // flagged RUNNING_FROM_OFF_SERVER. The Channels list will hide it from
                            // then on.
                            if (((Recorder)parentUnit).RecorderType == RECORDER_TYPE.FROM_OFF_SERVER)
                            {
                                // device를 제거할 경우에만 Capability를 On해준다.
                                BaseUnit unit = GetUnit(((BaseUnit)deletingObjectList[i]).Uuid);
                                // The unit is read again from the store instead of using the list
                                // item, so the flag is set on the stored instance even when the
                                // caller passed in a copy. A kept channel also keeps its entities,
                                // because DeleteChannel is not called for it.
                                if (unit != null)
                                {
                                    // Camera is matched with "is", so a PanoramaCamera is flagged
                                    // as well. Sensor and Relay must be those exact types, and any
                                    // other subclass that reached this branch is left unflagged
                                    // and kept.
                                    if (unit is Camera)
                                    {
                                        ((Camera)unit).Capability |= ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER;
                                    }
                                    else if (unit.GetType() == typeof(Sensor))
                                    {
                                        ((Sensor)unit).Capability |= ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER;
                                    }
                                    else if (unit.GetType() == typeof(Relay))
                                    {
                                        ((Relay)unit).Capability |= ENTITY_CAPABILITY.RUNNING_FROM_OFF_SERVER;
                                    }
                                }
                            }
                            else
                                DeleteChannel(((BaseUnit)deletingObjectList[i]).Uuid);
                        }
                        else
                            DeleteChannel(((BaseUnit)deletingObjectList[i]).Uuid);
                    }
                    else if (deletingObjectList[i] is Site)
                    {
                        // The list includes the site itself followed by all of its descendants.
                        // Each one is removed on its own, because DeleteChannel does not recurse.
                        List<BaseUnit> lstObjs = GetSiteChildSite(((BaseUnit)deletingObjectList[i]).Uuid);
                        List<BaseConfig> lstUserGroups = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(UserGroup))
                                                                        .Select(kv => kv.Value.m_Config).ToList();

                        // Deleting in the order root first, then descendants, works: once a parent
                        // has been removed, DeleteChannel finds no parent for its child and skips
                        // the unlink step.
                        for (int j = 0; j < lstObjs.Count; j++)
                        {
                            DeleteChannel(lstObjs[j].Uuid);
                        }
                    }
                    else if (deletingObjectList[i] is BaseUnit)
                    {
                        // Any other unit, such as a gateway or server component, is deleted on its
                        // own. Its children stay stored, and no event-rule cleanup runs for it.
                        DeleteChannel(((BaseUnit)deletingObjectList[i]).Uuid);
                    }
                }
            }

            lock (m_lstConfig)
            {
                for (int i = 0; i < deletingObjectList.Count; i++)
                {
                    // Only the federation-store entry and the units of that system are removed
                    // here. A configuration-store entry with the same Uuid, added through
                    // AddConfiguration, is not touched.
                    if (deletingObjectList[i].GetType() == typeof(FederationSiteInfo))
                    {
                        BaseConfig deletingConfig = (BaseConfig)deletingObjectList[i];
                        DeleteFederationObject(deletingConfig);
                    }
                    else if (deletingObjectList[i].GetType() == typeof(Layout))
                    {
                        // A USER_AREA layout deletes its child layouts first and then itself.
                        // Other layouts delete only themselves, and any children they have stay in
                        // the store.
                        if (((Layout)deletingObjectList[i]).m_nScreenMode == SCREEN_MODE.USER_AREA)
                        {
                            Guid nLayoutUID = ((Layout)deletingObjectList[i]).Uuid;
                            // Only direct child layouts are collected. Layouts below those
                            // children are not deleted and stay stored.
                            List<BaseConfig> lstLayoutUIDs = m_lstConfig
                                .Where(kv => kv.Value.m_Config.GetType() == typeof(Layout) && kv.Value.m_Config.ParentUuid == nLayoutUID)
                                .Select(kv => kv.Value.m_Config).ToList();

                            foreach (var i2 in lstLayoutUIDs)
                            {
                                DeleteConfiguration(i2.Uuid);
                            }

                            DeleteConfiguration(nLayoutUID);
                        }
                        else
                        {
                            DeleteConfiguration(((BaseConfig)deletingObjectList[i]).Uuid);
                        }
                    }
                    else if (deletingObjectList[i].GetType() == typeof(ScheduleInfo))
                    {
                        // The schedule is removed before the always-record lookup. If the schedule
                        // being deleted is itself the always-record one, references to it become
                        // Guid.Empty.
                        DeleteConfiguration(((BaseConfig)deletingObjectList[i]).Uuid);
                        List<BaseConfig> lstRecordCamOptionConfig = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(RecordSchedule))
                                                                                .Select(kv => kv.Value.m_Config).ToList();
                        List<BaseConfig> lstAlwaysRecordCamOptionConfig = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(ScheduleInfo) && ((ScheduleInfo)kv.Value.m_Config).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.ALWAYS_RECORD)
                                                                                .Select(kv => kv.Value.m_Config).ToList();
                        // The lookup runs after the deleted schedule has been removed, so it can
                        // return only a schedule that is still stored.
                        Guid nAlwaysRecordGUID = Guid.Empty;
                        if (lstAlwaysRecordCamOptionConfig != null && lstAlwaysRecordCamOptionConfig.Count > 0)
                            nAlwaysRecordGUID = lstAlwaysRecordCamOptionConfig[0].Uuid;

                        if (lstRecordCamOptionConfig != null)
                        {
                            for (int j = 0; j < lstRecordCamOptionConfig.Count; j++)
                            {
                                RecordSchedule recordSchedule = (RecordSchedule)lstRecordCamOptionConfig[j];
                                // Count() is the LINQ extension on the array, which gives its
                                // length, so every slot is checked.
                                for (int z = 0; z < recordSchedule.m_nRecordScheduleGuidArray.Count(); z++)
                                {
                                    if (recordSchedule.m_nRecordScheduleGuidArray[z] == ((BaseConfig)deletingObjectList[i]).Uuid)
                                    {
                                        // Every RecordSchedule slot that pointed at the deleted
                                        // schedule is repointed. For example, slots [A, X, X] with
                                        // X deleted and always-record R become [A, R, R].
                                        recordSchedule.m_nRecordScheduleGuidArray[z] = nAlwaysRecordGUID;
                                    }
                                }
                            }
                        }
                    }
                    else if (deletingObjectList[i] is BaseConfig)
                    {
                        // Any other configuration is removed alone. Its child configurations stay
                        // stored, and nothing that refers to it is changed.
                        DeleteConfiguration(((BaseConfig)deletingObjectList[i]).Uuid);
                    }
                }
            }
        }

        /// <summary>
        /// Only this node is removed. Its child nodes stay in the dictionary, so callers must
        /// delete descendants themselves. The channel's entities are removed with it, and errors
        /// are logged rather than thrown.
        /// </summary>
        public void DeleteChannel(Guid guid)
        {
            try
            {
                lock (m_lstChannel)
                {
                    UnitNode unitNode = GetChannelNode(guid);
                    if (unitNode == null) return;

                    // The parent lookup is done before removal so that the parent's child list can
                    // be cleaned. Without it, subtree walks would still reach the removed node.
                    UnitNode unitParent = GetChannelNode(unitNode.m_Unit.ParentUuid);
                    if (unitNode.m_Unit is BaseChannel)
                    {
                        // The entity lock is taken while the channel lock is already held. Only
                        // the entity keys listed on this channel are removed, and a key with no
                        // stored entity is simply ignored by Dictionary.Remove.
                        foreach (Guid nEntityUid in ((BaseChannel)unitNode.m_Unit).m_lstEntity.Keys)
                        {
                            DeleteEntity(nEntityUid);
                        }
                    }

                    if (unitParent != null)
                        unitParent.m_lstChild.Remove(unitNode);

                    // Removal uses the guid it was given, which is the dictionary key. That still
                    // matches if UpdateUnit has since changed the stored object's Uuid property.
                    m_lstChannel.Remove(guid);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteChannel() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }
        /// <summary>
        /// The node is unlinked from its parent and removed. Child configurations are left in
        /// place. Errors are logged, not thrown.
        /// </summary>
        public void DeleteConfiguration(Guid guid)
        {
            try
            {
                lock (m_lstConfig)
                {
                    ConfigNode configNode = GetConfigNode(guid);
                    if (configNode == null) return;

                    // The parent must still be stored for the unlink to happen. If the parent was
                    // deleted earlier, this lookup gives null and the step is skipped.
                    ConfigNode unitParent = GetConfigNode(configNode.m_Config.ParentUuid);
                    if (unitParent != null)
                        unitParent.m_lstChild.Remove(configNode);

                    m_lstConfig.Remove(guid);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteConfiguration() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }
        /// <summary>
        /// Dictionary.Remove returns false for a missing key without throwing, so an unknown Uuid
        /// changes nothing. Entities are not unlinked from channels here: a channel may still list
        /// this key in its m_lstEntity after the entity is gone.
        /// </summary>
        public void DeleteEntity(Guid guid)
        {
            try
            {
                lock (m_lstEntity)
                {
                    m_lstEntity.Remove(guid);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteEntity() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }
        /// <summary>
        /// Every unit returned by GetUnitsBySystemUID is deleted before the federation entry itself
        /// is removed.
        /// </summary>
        private void DeleteFederationObject(BaseConfig config)
        {
            try
            {
                lock (m_lstFedUnit)
                {
                    // The units are collected before any is deleted. IsUnitOfSystem walks parent
                    // links, and the deletions would cut those links partway through. Working from
                    // a snapshot also keeps the loop from enumerating the dictionary while it
                    // changes.
                    List<BaseUnit> lstUnits = GetUnitsBySystemUID(config.Uuid);

                    foreach (BaseUnit childUnit in lstUnits)
                    {
                        DeleteChannel(childUnit.Uuid);
                    }

                    // The federation entry is removed last. If a step before it throws, the catch
                    // logs the error and the entry stays stored.
                    m_lstFedUnit.Remove(config.Uuid);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.DeleteObject() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }

        }
        /// <summary>
        /// The units of a system: those at or below a site or a server component of that system.
        /// </summary>
        public List<BaseUnit> GetUnitsBySystemUID(Guid systemguid)
        {
            List<BaseUnit> outBaseUnitList = null;
            lock (m_lstChannel)
            {
                // The list returned is a snapshot taken under the lock, so callers may iterate it
                // while the store changes.
                outBaseUnitList = m_lstChannel.Select(kv => kv.Value.m_Unit)
                                                .Where(u => IsUnitOfSystem(u, systemguid))
                                                .ToList();
            }
            return outBaseUnitList;
        }

        /// <summary>
        /// Walks upward from the unit through ParentUuid, testing each node in turn, the unit
        /// itself included, until a lookup fails. Example: a camera under a recorder under site S
        /// with SystemGuid G gives true for G at the third step, or earlier if the recorder is a
        /// BaseComponent whose SystemUuid is G. The walk has no depth limit, so the ParentUuid
        /// links must not form a cycle.
        /// </summary>
        private bool IsUnitOfSystem(BaseUnit unit, Guid systemguid)
        {
            for (UnitNode node = GetChannelNode(unit.Uuid); node != null; node = GetChannelNode(node.m_Unit.ParentUuid))
            {
                if ((node.m_Unit is Site && ((Site)node.m_Unit).SystemGuid == systemguid)
                    || (node.m_Unit is BaseComponent && ((BaseComponent)node.m_Unit).SystemUuid == systemguid))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the node rather than the unit, so callers can reach its child list. An unknown
        /// Uuid gives null.
        /// </summary>
        private UnitNode GetChannelNode(Guid guid)
        {
            UnitNode unitNode = null;
            try
            {
                lock (m_lstChannel)
                {
                    m_lstChannel.TryGetValue(guid, out unitNode);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] Repository.GetChannelNode() " + ex.Message, SUB_LOG_TYPE.ERROR);
                return null;
            }

            return unitNode;
        }

        /// <summary>
        /// The configuration counterpart of GetChannelNode. It returns the node, with its child
        /// list, or null for an unknown Uuid.
        /// </summary>
        private ConfigNode GetConfigNode(Guid guid)
        {
            ConfigNode configNode = null;
            try
            {
                lock (m_lstConfig)
                {
                    m_lstConfig.TryGetValue(guid, out configNode);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] Repository.GetConfigNode() " + ex.Message, SUB_LOG_TYPE.ERROR);
                return null;
            }
            return configNode;
        }

        /// <summary>
        /// Returns the stored instance, not a copy, so changes the caller makes apply to the
        /// repository directly, without going through UpdateChannel.
        /// </summary>
        public BaseUnit GetUnit(Guid guid)
        {
            UnitNode unitNode = null;
            try
            {
                lock (m_lstChannel)
                {
                    m_lstChannel.TryGetValue(guid, out unitNode);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.GetUnitWithUID() " + ex.Message, SUB_LOG_TYPE.ERROR);
                return null;
            }

            // A missing Uuid gives null. Exceptions are logged and also give null, so the caller
            // cannot tell the two cases apart.
            return unitNode != null ? unitNode.m_Unit : null;
        }

        /// <summary>
        /// Like GetUnit: returns the stored configuration instance, and null for an unknown Uuid or
        /// for a logged exception.
        /// </summary>
        public BaseConfig GetConfig(Guid guid)
        {
            ConfigNode configNode = null;
            try
            {
                lock (m_lstConfig)
                {
                    m_lstConfig.TryGetValue(guid, out configNode);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.GetUnitWithUID() " + ex.Message, SUB_LOG_TYPE.ERROR);
                return null;
            }

            return configNode != null ? configNode.m_Config : null;
        }
        /// <summary>
        /// Returns the stored entity instance. Null means either an unknown Uuid or an exception
        /// that was logged.
        /// </summary>
        public BaseEntity GetEntity(Guid guid)
        {
            BaseEntity entity = null;
            try
            {
                lock (m_lstEntity)
                {
                    m_lstEntity.TryGetValue(guid, out entity);
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] ConfigMan.GetUnitWithUID() " + ex.Message, SUB_LOG_TYPE.ERROR);
                return null;
            }

            return entity != null ? entity : null;
        }

        /// <summary>
        /// Unlike the other getters, this one has no try/catch. An unknown Uuid gives null.
        /// </summary>
        public BaseConfig GetFederationUnit(Guid guid)
        {
            BaseConfig FedUnitInfo = null;

            lock (m_lstFedUnit)
            {
                m_lstFedUnit.TryGetValue(guid, out FedUnitInfo);
            }

            return FedUnitInfo;
        }

        public List<BaseConfig> GetFederationList(Type type)
        {
            List<BaseConfig> unitList = null;

            // Any other type gives null, not an empty list.
            if (type == typeof(FederationSiteInfo))
            {
                lock (m_lstFedUnit)
                {
                    // A new list built from the stored instances. Sites loaded through
                    // AddObjectAll3 and through AddFederationObject both appear in it.
                    unitList = m_lstFedUnit.Values.ToList();
                }
            }

            return unitList;
        }

        /// <summary>
        /// Gives the same result as GetUnit. The difference is that it holds the channel lock
        /// around GetChannelNode and does no logging of its own.
        /// </summary>
        public BaseUnit GetUnitWithUID(Guid guid)
        {
            lock (m_lstChannel)
            {
                UnitNode node = GetChannelNode(guid);
                if (node != null) return node.m_Unit;
            }

            return null;
        }

        /// <summary>
        /// Gives the same result as GetConfig, taking the configuration lock around the node
        /// lookup.
        /// </summary>
        public BaseConfig GetConfigWithUID(Guid guid)
        {
            lock (m_lstConfig)
            {
                ConfigNode node = GetConfigNode(guid);
                if (node != null) return node.m_Config;
            }

            return null;
        }

        /// <summary>
        /// Gives the same result as GetEntity, but does no exception logging.
        /// </summary>
        public BaseEntity GetEntityWithGuid(Guid guid)
        {
            lock (m_lstEntity)
            {
                BaseEntity entity = null;
                if (m_lstEntity.TryGetValue(guid, out entity)) return entity;
            }

            return null;
        }

        /// <summary>
        /// Returns the first ALWAYS_RECORD schedule found, or Guid.Empty if there is none.
        /// Dictionary order decides which one wins when there are several.
        /// </summary>
        public Guid GetAlwaysScheduleUID()
        {
            List<BaseConfig> lstScheduleConfig;
            lock (m_lstConfig)
            {
                lstScheduleConfig = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(ScheduleInfo))
                                                .Select(kv => kv.Value.m_Config).ToList();
                for (int i = 0; i < lstScheduleConfig.Count; i++)
                {
                    ScheduleInfo conf = (ScheduleInfo)lstScheduleConfig[i];
                    if (conf.m_nTimeCycle == ScheduleInfo.TIME_CYCLE.ALWAYS_RECORD)
                    {
                        return conf.Uuid;
                    }
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Each store is cleared under its own lock, one at a time, so the stores are never held
        /// locked together.
        /// </summary>
        public void ClearAllObjects()
        {
            lock (m_lstChannel)
            {
                m_lstChannel.Clear();
            }

            lock (m_lstConfig)
            {
                m_lstConfig.Clear();
            }

            lock (m_lstFedUnit)
            {
                m_lstFedUnit.Clear();
            }

            lock (m_lstMsObj)
            {
                m_lstMsObj.Clear();
            }

            lock (m_lstEntity)
            {
                m_lstEntity.Clear();
            }
        }

        /// <summary>
        /// Only federation sites are removed. The units belonging to those systems stay in the
        /// channel store, unlike with DeleteFederationObject.
        /// </summary>
        public void ClearFederationList()
        {
            lock (m_lstFedUnit)
            {
                m_lstFedUnit.Clear();
            }
        }

        /// <summary>
        /// Only slot 0 is replaced. An existing array keeps its other slots and length, and a null
        /// array becomes a one-element array. Unknown keys are ignored.
        /// </summary>
        public void UpdateRecordInfo(Guid nKey, RecordInfo obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);
                        // Example: a stored array [a, b] becomes [obj, b]. A stored array of
                        // length 0 throws on index 0, and the catch only logs it.
                        if (node.m_obj.RecordInfo != null)
                        {
                            node.m_obj.RecordInfo[0] = obj;
                        }
                        else
                        {
                            node.m_obj.RecordInfo = new RecordInfo[1];
                            node.m_obj.RecordInfo[0] = obj;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateRecordInfo() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Disks match when both DiskName and DbParentGuid are equal. A disk with no match is not
        /// added, and every matching slot is overwritten.
        /// </summary>
        public void UpdateMsDiskInfo(Guid nKey, DiskInfo obj)
        {
            // 동일 객체가 있는지 체크 후 필요하면 수정한다
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);
                        for (int i = 0; i < node.m_obj.DiskInfo.Length; i++)
                        {
                            // Example: with stored disks D1 and D2, both under parent P, an
                            // incoming D2 under P replaces slot 1 only. A null DiskInfo array or a
                            // null slot throws, and the catch logs it.
                            if (node.m_obj.DiskInfo[i].DiskName == obj.DiskName
                                && node.m_obj.DiskInfo[i].DbParentGuid == obj.DbParentGuid)
                            {
                                node.m_obj.DiskInfo[i] = obj;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateMsDiskInfo() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// The array is replaced by a new array of the incoming length. The elements are copied by
        /// reference, not cloned.
        /// </summary>
        public void UpdateMsDiskListInfo(Guid nKey, DiskInfoList obj)
        {
            // 동일 객체가 있는지 체크 후 필요하면 수정한다
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);
                        // The old array's slots are set to null before the new array replaces it.
                        // Anything else still holding the old array will see only nulls.
                        Array.Clear(node.m_obj.DiskInfo, 0, node.m_obj.DiskInfo.Length);
                        node.m_obj.DiskInfo = new DiskInfo[obj.DiskInfo.Length];
                        // Array.Copy copies references. For example, three incoming disks give a
                        // new array of length 3 whose items are the caller's DiskInfo objects.
                        Array.Copy(obj.DiskInfo, node.m_obj.DiskInfo, obj.DiskInfo.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateMsDiskListInfo() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Only the first SSL entry is stored. The incoming MsSSLCfg must hold at least one
        /// element.
        /// </summary>
        public void UpdateRecordingServerSSLOption(Guid nKey, ObjectList sslObj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);
                        // An existing array keeps its length and every slot after 0. A missing
                        // array becomes a one-element array. An empty incoming MsSSLCfg throws,
                        // and the catch logs it.
                        if (node.m_obj.MsSSLCfg != null)
                        {
                            node.m_obj.MsSSLCfg[0] = sslObj.MsSSLCfg[0];

                        }
                        else
                        {
                            node.m_obj.MsSSLCfg = new MsSSLCfg[1];
                            node.m_obj.MsSSLCfg[0] = sslObj.MsSSLCfg[0];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateRecordInfo() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }

        }

        /// <summary>
        /// The incoming cameras are appended after the existing ones, and no check is made for
        /// duplicates. For example, 4 stored plus 2 incoming gives an array of 6.
        /// </summary>
        public void AddMsCamera(Guid nKey, ObjectList Obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        MsObjNode node;
                        m_lstMsObj.TryGetValue(nKey, out node);
                        if (node != null)
                        {
                            // Both the stored and the incoming camera arrays must be non-null.
                            // ToList on a null array throws, and the catch logs it, leaving the
                            // store unchanged.
                            List<MsCamera> newMsCam = node.m_obj.MsCamera.ToList();
                            newMsCam.AddRange(Obj.MsCamera.ToList());
                            // Nulls out the old array before it is replaced, just as
                            // UpdateMsDiskListInfo does. Holders of the old array lose its
                            // cameras.
                            Array.Clear(node.m_obj.MsCamera, 0, node.m_obj.MsCamera.Length);
                            node.m_obj.MsCamera = new MsCamera[newMsCam.Count];
                            Array.Copy(newMsCam.ToArray(), node.m_obj.MsCamera, newMsCam.Count);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] AddMsCamera() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }
        private void DeleteMsCamera(Guid nKey, Guid nDeActicationCamUID)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    MsObjNode node;
                    m_lstMsObj.TryGetValue(nKey, out node);

                    if (node != null)
                    {
                        for (int i = 0; i < node.m_obj.MsCamera.Length; i++)
                        {
                            // DbGuid is compared against Guid.ToString(), which gives the
                            // lowercase hyphenated form. A stored string in any other case or
                            // format will not match.
                            if (node.m_obj.MsCamera[i].DbGuid == nDeActicationCamUID.ToString())
                            {
                                string OID = node.m_obj.MsCamera[i].OID;
                                // OID and both Guids are kept while every other field is reset to
                                // a fresh MsCamera. Only the first match is reset. Any failure,
                                // including a parse error, is swallowed without a log.
                                Guid DbGuid = Guid.Parse(node.m_obj.MsCamera[i].DbGuid);
                                Guid ParentGuid = Guid.Parse(node.m_obj.MsCamera[i].DbParentGuid);

                                node.m_obj.MsCamera[i] = new MsCamera();
                                node.m_obj.MsCamera[i].OID = OID;
                                node.m_obj.MsCamera[i].DbGuid = DbGuid.ToString();
                                node.m_obj.MsCamera[i].DbParentGuid = ParentGuid.ToString();

                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies a recording-server update selected by a command code. For a stored key, a code
        /// not listed below changes nothing. Every failure inside is caught and logged, so callers
        /// get no exception and cannot tell whether the update was applied.
        /// </summary>
        public void UpdateMsObj(Guid nKey, uint nMsCommand, ObjectList obj)
        {
            try
            {
                lock (m_lstMsObj)
                {
                    if (m_lstMsObj.ContainsKey(nKey))
                    {
                        // These command codes all merge the incoming camera list into the stored
                        // one. Code 3 replaces the camera and disk arrays outright.
                        switch (nMsCommand)
                        {
                            case 52:
                            case 55:
                            case 28:
                            case 27:
                            case 26:
                            case 25:
                            case 22:
                                {
                                    MsObjNode node;
                                    m_lstMsObj.TryGetValue(nKey, out node);
                                    if (node != null)
                                    {
                                        // A null incoming camera array returns at once, and the
                                        // lock is released on the way out.
                                        if (obj.MsCamera == null) return;
                                        for (int i = 0; i < obj.MsCamera.Length; i++)
                                        {
                                            MsCamera msCam = obj.MsCamera[i];
                                            bool isInpuSynchronized = false;
                                            // Stored slots are compared by DbGuid, so a null slot
                                            // in the stored array throws here. The catch logs it,
                                            // and cameras merged before it stay merged.
                                            for (int j = 0; j < node.m_obj.MsCamera.Length; j++)
                                            {
                                                // A camera whose DbGuid is already stored replaces
                                                // that entry.
                                                if (node.m_obj.MsCamera[j].DbGuid == msCam.DbGuid)
                                                {
                                                    node.m_obj.MsCamera[j] = msCam;
                                                    isInpuSynchronized = true;
                                                    break;
                                                }
                                            }
                                            // An unmatched camera goes to slot ActivateIndex - 1,
                                            // so the index is 1-based: ActivateIndex 3 writes slot
                                            // 2. An index of 0, or one beyond the array's length,
                                            // throws and is logged. The stored array never grows
                                            // on this path.
                                            if (!isInpuSynchronized)
                                            {
                                                //index 순서대로 pipe갯수가 늘어난다
                                                if (node.m_obj.MsCamera[(int)obj.MsCamera[i].ActivateIndex - 1] == null)
                                                {
                                                    node.m_obj.MsCamera[(int)obj.MsCamera[i].ActivateIndex - 1] = new MsCamera();
                                                }
                                                node.m_obj.MsCamera[(int)obj.MsCamera[i].ActivateIndex - 1] = obj.MsCamera[i];
                                            }

                                        }
                                    }
                                }
                                break;
                            // For a stored key, code 3 replaces both the camera and the disk
                            // arrays outright. The stored and incoming arrays must all be
                            // non-null.
                            case 3:
                                {
                                    MsObjNode node;
                                    m_lstMsObj.TryGetValue(nKey, out node);
                                    // reset camera info
                                    Array.Clear(node.m_obj.MsCamera, 0, node.m_obj.MsCamera.Length);
                                    node.m_obj.MsCamera = new MsCamera[obj.MsCamera.Length];
                                    Array.Copy(obj.MsCamera, node.m_obj.MsCamera, obj.MsCamera.Length);
                                    // reset diskinform
                                    Array.Clear(node.m_obj.DiskInfo, 0, node.m_obj.DiskInfo.Length);
                                    node.m_obj.DiskInfo = new DiskInfo[obj.DiskInfo.Length];
                                    Array.Copy(obj.DiskInfo, node.m_obj.DiskInfo, obj.DiskInfo.Length);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Only code 3 creates an entry for an unknown key. Every other code for an
                        // unknown key is ignored.
                        if (nMsCommand == 3)
                        {

                            // For an unknown key, the incoming ObjectList itself is stored, not a
                            // copy, so later changes the caller makes to it also show up in the
                            // store.
                            MsObjNode newNode = new MsObjNode(obj);
                            m_lstMsObj.Add(nKey, newNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, "[EXCEPTION] UpdateMsObj() " + ex.Message, SUB_LOG_TYPE.ERROR);
            }
        }

        /// <summary>
        /// Shared field copy for all units. Site ordering and NetInfo are copied rather than
        /// shared, so the caller's object and the stored one do not alias them.
        /// </summary>
        private void UpdateUnit(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            // ChannelType is copied as a plain value, so a stored unit can take a new channel type
            // while its runtime class stays the same. UpdateStatusObjects chooses its cast by
            // ChannelType.
            OriginUnitInfo.ChannelType = ObjInfo.ChannelType;
            OriginUnitInfo.Name = ObjInfo.Name;
            OriginUnitInfo.Name2 = ObjInfo.Name2;
            OriginUnitInfo.Description = ObjInfo.Description;
            OriginUnitInfo.PeerAddress = ObjInfo.PeerAddress;
            OriginUnitInfo.Order = ObjInfo.Order;
            OriginUnitInfo.Capability = ObjInfo.Capability;
            OriginUnitInfo.Status = ObjInfo.Status;
            // Each branch casts the incoming object to the stored object's kind. For example, a
            // stored Site needs a Site argument, and a null m_lstOrdering or NetInfo on the
            // incoming object throws.
            if (OriginUnitInfo is Site)
                ((Site)OriginUnitInfo).m_lstOrdering = ((Site)ObjInfo).m_lstOrdering.Copy<List<Site.Ordering>>();
            else if (OriginUnitInfo is BaseComponent)
                ((BaseComponent)OriginUnitInfo).NetInfo = ((BaseComponent)ObjInfo).NetInfo.Copy();
            else if (OriginUnitInfo is Camera)
                ((Camera)OriginUnitInfo).NetInfo = ((Camera)ObjInfo).NetInfo.Copy();

            OriginUnitInfo.Disable = ObjInfo.Disable;
            // Uuid and ParentUuid are overwritten here, but the dictionary key and the parent's
            // child list are not changed.
            OriginUnitInfo.Uuid = ObjInfo.Uuid;
            OriginUnitInfo.ParentUuid = ObjInfo.ParentUuid;
            OriginUnitInfo.ExtUuid = ObjInfo.ExtUuid;
        }

        /// <summary>
        /// Channel step shared by the camera, sensor, relay and epos updaters, which reach it
        /// through explicit BaseChannel casts. It runs UpdateUnit and then copies ChannelSubType.
        /// </summary>
        private void UpdateChannel(BaseChannel OriginUnitInfo, BaseChannel ObjInfo)
        {
            UpdateUnit(OriginUnitInfo, ObjInfo);
            OriginUnitInfo.ChannelSubType = ObjInfo.ChannelSubType;
        }

        /// <summary>
        /// Base step for recorders, gateways, transaction servers and management servers. SetupURI
        /// is copied as a plain value.
        /// </summary>
        private void UpdateComponent(BaseComponent OriginUnitInfo, BaseComponent ObjInfo)
        {
            UpdateUnit(OriginUnitInfo, ObjInfo);
            OriginUnitInfo.SetupURI = ObjInfo.SetupURI;
            // A null incoming time zone leaves the stored one unchanged.
            if (ObjInfo.m_TimeZone != null)
                OriginUnitInfo.m_TimeZone = ObjInfo.m_TimeZone.Copy();
        }

        /// <summary>
        /// First step for every configuration copier. Like UpdateUnit, it rewrites Uuid and
        /// ParentUuid on the stored object, while the node's dictionary key and its parent link
        /// stay as they were.
        /// </summary>
        private void UpdateConfig(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            OriginUnitInfo.Uuid = ObjInfo.Uuid;
            OriginUnitInfo.ParentUuid = ObjInfo.ParentUuid;
            OriginUnitInfo.Name = ObjInfo.Name;
            OriginUnitInfo.Description = ObjInfo.Description;
        }

        /// <summary>
        /// Permission and group type are copied as values. The group's name comes from
        /// UpdateConfig.
        /// </summary>
        private void UpdateUserGroup(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((UserGroup)OriginUnitInfo).m_nPermission = ((UserGroup)ObjInfo).m_nPermission;
            ((UserGroup)OriginUnitInfo).m_userGroupType = ((UserGroup)ObjInfo).m_userGroupType;
        }

        /// <summary>
        /// Name is set by UpdateConfig, and Name is the field IsDuplicateUserID compares. The other
        /// User fields, password included, are copied as plain assignments.
        /// </summary>
        private void UpdateUser(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((User)OriginUnitInfo).m_strPassword = ((User)ObjInfo).m_strPassword;
            ((User)OriginUnitInfo).m_strUserName = ((User)ObjInfo).m_strUserName;
            ((User)OriginUnitInfo).m_strPhone = ((User)ObjInfo).m_strPhone;
            ((User)OriginUnitInfo).m_strEmail = ((User)ObjInfo).m_strEmail;
            ((User)OriginUnitInfo).m_strAddress = ((User)ObjInfo).m_strAddress;
            ((User)OriginUnitInfo).m_userType = ((User)ObjInfo).m_userType;
        }

        /// <summary>
        /// RecorderType is copied here, so a recorder can switch to or from FROM_OFF_SERVER. That
        /// changes how DeleteObjectList treats its channels from then on.
        /// </summary>
        private void UpdateRecorder(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
            ((Recorder)OriginUnitInfo).UserAuthorityKey = ((Recorder)ObjInfo).UserAuthorityKey;
            ((Recorder)OriginUnitInfo).RecorderType = ((Recorder)ObjInfo).RecorderType;
        }

        /// <summary>
        /// The syncObj fields are copied one at a time into the stored syncObj instead of replacing
        /// it, so the stored site keeps its own syncObj instance. Both objects must have a non-null
        /// syncObj, and the incoming object must be a FederationSiteInfo.
        /// </summary>
        private void UpdateFederationSiteInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            ((FederationSiteInfo)OriginUnitInfo).m_strServerIP = ((FederationSiteInfo)ObjInfo).m_strServerIP;
            ((FederationSiteInfo)OriginUnitInfo).m_nPortNum = ((FederationSiteInfo)ObjInfo).m_nPortNum;
            ((FederationSiteInfo)OriginUnitInfo).m_strReqID = ((FederationSiteInfo)ObjInfo).m_strReqID;
            ((FederationSiteInfo)OriginUnitInfo).m_strUsername = ((FederationSiteInfo)ObjInfo).m_strUsername;
            ((FederationSiteInfo)OriginUnitInfo).m_strPassword = ((FederationSiteInfo)ObjInfo).m_strPassword;
            ((FederationSiteInfo)OriginUnitInfo).Uuid = ((FederationSiteInfo)ObjInfo).Uuid;
            ((FederationSiteInfo)OriginUnitInfo).ParentUuid = ((FederationSiteInfo)ObjInfo).ParentUuid;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.jobID = ((FederationSiteInfo)ObjInfo).syncObj.jobID;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.jobName = ((FederationSiteInfo)ObjInfo).syncObj.jobName;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.lastSync = ((FederationSiteInfo)ObjInfo).syncObj.lastSync;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.siteGUID = ((FederationSiteInfo)ObjInfo).syncObj.siteGUID;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.status = ((FederationSiteInfo)ObjInfo).syncObj.status;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.timeInterval = ((FederationSiteInfo)ObjInfo).syncObj.timeInterval;
            ((FederationSiteInfo)OriginUnitInfo).syncObj.isEnabled = ((FederationSiteInfo)ObjInfo).syncObj.isEnabled;
            ((FederationSiteInfo)OriginUnitInfo).Name = ((FederationSiteInfo)ObjInfo).Name;
            ((FederationSiteInfo)OriginUnitInfo).Description = ((FederationSiteInfo)ObjInfo).Description;
        }

        private void UpdateCamera(BaseUnit OriginUnitInfo, BaseUnit ObjInfo) //camera
        {
            // m_lstProfile is assigned by reference, so the stored camera and the incoming object
            // share one list.
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
            ((Camera)OriginUnitInfo).m_bVideoOn = ((Camera)ObjInfo).m_bVideoOn;
            ((Camera)OriginUnitInfo).m_bAudioOn = ((Camera)ObjInfo).m_bAudioOn;
            ((Camera)OriginUnitInfo).m_bCovert = ((Camera)ObjInfo).m_bCovert;
            ((Camera)OriginUnitInfo).m_fAngle = ((Camera)ObjInfo).m_fAngle;
            ((Camera)OriginUnitInfo).m_nInstType = ((Camera)ObjInfo).m_nInstType;
            ((Camera)OriginUnitInfo).m_strShortCut = ((Camera)ObjInfo).m_strShortCut;
            ((Camera)OriginUnitInfo).m_nPtzCap = ((Camera)ObjInfo).m_nPtzCap;
            ((Camera)OriginUnitInfo).m_lstProfile = ((Camera)ObjInfo).m_lstProfile;
            ((Camera)OriginUnitInfo).SetupURI = ((Camera)ObjInfo).SetupURI;
        }
        /// <summary>
        /// The camera Guid list is emptied and refilled in place, so the stored sensor keeps its
        /// own list instance. This differs from the camera profile list, which is shared by
        /// reference.
        /// </summary>
        private void UpdateSensor(BaseUnit OriginUnitInfo, BaseUnit ObjInfo) //sensor
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
            ((Sensor)OriginUnitInfo).m_lstCameraGuid.Clear();
            ((Sensor)OriginUnitInfo).m_lstCameraGuid.AddRange(((Sensor)ObjInfo).m_lstCameraGuid);
        }
        /// <summary>
        /// A relay has no fields beyond the channel ones.
        /// </summary>
        private void UpdateRelay(BaseUnit OriginUnitInfo, BaseUnit ObjInfo) //alarmout
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
        }
        /// <summary>
        /// Same pattern as UpdateSensor: the camera Guid list is refilled in place, not replaced.
        /// </summary>
        private void UpdateEpos(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateChannel((BaseChannel)OriginUnitInfo, (BaseChannel)ObjInfo);
            ((Epos)OriginUnitInfo).m_lstCameraGuid.Clear();
            ((Epos)OriginUnitInfo).m_lstCameraGuid.AddRange(((Epos)ObjInfo).m_lstCameraGuid);
        }
        private void UpdateSite(BaseUnit OriginUnitInfo, BaseUnit ObjInfo) //site
        {
            UpdateUnit(OriginUnitInfo, ObjInfo);
        }
        /// <summary>
        /// Transcoder use and the CPU and memory limits are copied as values after the component
        /// fields.
        /// </summary>
        private void UpdateMediaGateway(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
            ((MediaGateway)OriginUnitInfo).m_bUseTranscoder = ((MediaGateway)ObjInfo).m_bUseTranscoder;
            ((MediaGateway)OriginUnitInfo).m_nMaxCpuUsage = ((MediaGateway)ObjInfo).m_nMaxCpuUsage;
            ((MediaGateway)OriginUnitInfo).m_nMaxMemoryUsage = ((MediaGateway)ObjInfo).m_nMaxMemoryUsage;
        }
        private void UpdateTransactionServer(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
        }
        /// <summary>
        /// UpdateComponent has already replaced NetInfo with a copy of the incoming one, so the
        /// m_bUseSSL line below writes onto that copy.
        /// </summary>
        private void UpdateMGMT(BaseUnit OriginUnitInfo, BaseUnit ObjInfo)
        {
            UpdateComponent((BaseComponent)OriginUnitInfo, (BaseComponent)ObjInfo);
            ((ManagementServer)OriginUnitInfo).m_nEventDiscardDuration = ((ManagementServer)ObjInfo).m_nEventDiscardDuration;
            ((ManagementServer)OriginUnitInfo).m_nLogExpireDay = ((ManagementServer)ObjInfo).m_nLogExpireDay;
            ((ManagementServer)OriginUnitInfo).m_bExpirePassword = ((ManagementServer)ObjInfo).m_bExpirePassword;
            ((ManagementServer)OriginUnitInfo).m_nExpirePasswordDay = ((ManagementServer)ObjInfo).m_nExpirePasswordDay;
            ((ManagementServer)OriginUnitInfo).NetInfo.m_bUseSSL = ((ManagementServer)ObjInfo).NetInfo.m_bUseSSL;
            ((ManagementServer)OriginUnitInfo).m_strCertFileName = ((ManagementServer)ObjInfo).m_strCertFileName;
            ((ManagementServer)OriginUnitInfo).m_nLogInFailCnt = ((ManagementServer)ObjInfo).m_nLogInFailCnt;
        }
        /// <summary>
        /// Receivers are replaced in place. For example, a stored [a, b] and an incoming [c] give
        /// [c], in the same list instance.
        /// </summary>
        private void UpdateEmail(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((Email)OriginUnitInfo).m_strSubject = ((Email)ObjInfo).m_strSubject;
            ((Email)OriginUnitInfo).m_strSenderName = ((Email)ObjInfo).m_strSenderName;
            ((Email)OriginUnitInfo).m_strSenderAddr = ((Email)ObjInfo).m_strSenderAddr;
            ((Email)OriginUnitInfo).m_strSenderServer = ((Email)ObjInfo).m_strSenderServer;
            ((Email)OriginUnitInfo).m_nUseAuthentication = ((Email)ObjInfo).m_nUseAuthentication;
            ((Email)OriginUnitInfo).m_strSenderID = ((Email)ObjInfo).m_strSenderID;
            ((Email)OriginUnitInfo).m_strSenderPwd = ((Email)ObjInfo).m_strSenderPwd;
            ((Email)OriginUnitInfo).m_nSMTPPort = ((Email)ObjInfo).m_nSMTPPort;
            ((Email)OriginUnitInfo).m_bUseSSL = ((Email)ObjInfo).m_bUseSSL;
            ((Email)OriginUnitInfo).m_nSendInterval = ((Email)ObjInfo).m_nSendInterval;
            ((Email)OriginUnitInfo).m_lstReceiver.Clear();
            ((Email)OriginUnitInfo).m_lstReceiver.AddRange(((Email)ObjInfo).m_lstReceiver);
        }
        /// <summary>
        /// The event and action lists are emptied and refilled in place, so the stored table keeps
        /// the same list instances that CheckEventActionByDeleteUID later filters.
        /// </summary>
        private void UpdateEventAction(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((EventActionTable)OriginUnitInfo).m_bEnable = ((EventActionTable)ObjInfo).m_bEnable;
            ((EventActionTable)OriginUnitInfo).m_nScheduleGuid = ((EventActionTable)ObjInfo).m_nScheduleGuid;
            ((EventActionTable)OriginUnitInfo).m_nLevel = ((EventActionTable)ObjInfo).m_nLevel;
            ((EventActionTable)OriginUnitInfo).m_nReturnTime = ((EventActionTable)ObjInfo).m_nReturnTime;
            ((EventActionTable)OriginUnitInfo).m_bEmail = ((EventActionTable)ObjInfo).m_bEmail;
            ((EventActionTable)OriginUnitInfo).m_bSound = ((EventActionTable)ObjInfo).m_bSound;
            ((EventActionTable)OriginUnitInfo).m_bPopupMsg = ((EventActionTable)ObjInfo).m_bPopupMsg;
            ((EventActionTable)OriginUnitInfo).m_strBroadcastPath = ((EventActionTable)ObjInfo).m_strBroadcastPath;
            ((EventActionTable)OriginUnitInfo).m_strBroadcastFileName = ((EventActionTable)ObjInfo).m_strBroadcastFileName;
            ((EventActionTable)OriginUnitInfo).m_nBroadcastFileIndex = ((EventActionTable)ObjInfo).m_nBroadcastFileIndex;
            ((EventActionTable)OriginUnitInfo).m_nCompositeEventType = ((EventActionTable)ObjInfo).m_nCompositeEventType;
            ((EventActionTable)OriginUnitInfo).m_nCompositeEventDurationTime = ((EventActionTable)ObjInfo).m_nCompositeEventDurationTime;
            ((EventActionTable)OriginUnitInfo).m_lstEvent.Clear();
            ((EventActionTable)OriginUnitInfo).m_lstEvent.AddRange(((EventActionTable)ObjInfo).m_lstEvent);
            ((EventActionTable)OriginUnitInfo).m_lstAction.Clear();
            ((EventActionTable)OriginUnitInfo).m_lstAction.AddRange(((EventActionTable)ObjInfo).m_lstAction);
        }

        private void UpdateLayout(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            // The panorama settings are copied one field at a time into the stored m_PanoramaInfo,
            // and the map list is refilled in place. m_lstProfileID is assigned by reference, so
            // the stored layout and the caller's object share it.
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((Layout)OriginUnitInfo).m_bDeleteMap = ((Layout)ObjInfo).m_bDeleteMap;
            ((Layout)OriginUnitInfo).m_nScreenID = ((Layout)ObjInfo).m_nScreenID;
            ((Layout)OriginUnitInfo).m_nScreenMode = ((Layout)ObjInfo).m_nScreenMode;
            ((Layout)OriginUnitInfo).m_nPattern = ((Layout)ObjInfo).m_nPattern;
            ((Layout)OriginUnitInfo).m_nLayoutType = ((Layout)ObjInfo).m_nLayoutType;
            ((Layout)OriginUnitInfo).m_nOwnerShip = ((Layout)ObjInfo).m_nOwnerShip;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_bPanoramaLayout = ((Layout)ObjInfo).m_PanoramaInfo.m_bPanoramaLayout;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_nPanoramaCamGUID = ((Layout)ObjInfo).m_PanoramaInfo.m_nPanoramaCamGUID;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_nStartTiltAngle = ((Layout)ObjInfo).m_PanoramaInfo.m_nStartTiltAngle;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_nEndTiltAngle = ((Layout)ObjInfo).m_PanoramaInfo.m_nEndTiltAngle;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_nEndPanAngle = ((Layout)ObjInfo).m_PanoramaInfo.m_nEndPanAngle;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_nTiltMoveValue = ((Layout)ObjInfo).m_PanoramaInfo.m_nTiltMoveValue;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_nPanMoveValue = ((Layout)ObjInfo).m_PanoramaInfo.m_nPanMoveValue;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_fHorFov = ((Layout)ObjInfo).m_PanoramaInfo.m_fHorFov;
            ((Layout)OriginUnitInfo).m_PanoramaInfo.m_fVerFov = ((Layout)ObjInfo).m_PanoramaInfo.m_fVerFov;
            // Only as many slots as the stored array has are copied. An incoming array that is
            // shorter throws, and one that is longer has its extra slots ignored.
            for (int i = 0; i < ((Layout)OriginUnitInfo).m_lstCamGUID.Length; i++)
            {
                ((Layout)OriginUnitInfo).m_lstCamGUID[i] = ((Layout)ObjInfo).m_lstCamGUID[i];
            }
            ((Layout)OriginUnitInfo).m_lstMap.Clear();
            ((Layout)OriginUnitInfo).m_lstMap.AddRange(((Layout)ObjInfo).m_lstMap);
            ((Layout)OriginUnitInfo).m_lstProfileID = ((Layout)ObjInfo).m_lstProfileID;
        }

        /// <summary>
        /// Changing m_nTimeCycle to or from ALWAYS_RECORD changes which schedule
        /// GetAlwaysScheduleUID returns, and which schedule a deletion uses as the fallback.
        /// </summary>
        private void UpdateScheduleInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((ScheduleInfo)OriginUnitInfo).m_nTimeCycle = ((ScheduleInfo)ObjInfo).m_nTimeCycle;
            ((ScheduleInfo)OriginUnitInfo).m_bUseHolidaySchedule = ((ScheduleInfo)ObjInfo).m_bUseHolidaySchedule;
            ((ScheduleInfo)OriginUnitInfo).m_lstSchedule.Clear();
            ((ScheduleInfo)OriginUnitInfo).m_lstSchedule.AddRange(((ScheduleInfo)ObjInfo).m_lstSchedule);
            ((ScheduleInfo)OriginUnitInfo).m_lstScheduleDay.Clear();
            ((ScheduleInfo)OriginUnitInfo).m_lstScheduleDay.AddRange(((ScheduleInfo)ObjInfo).m_lstScheduleDay);
        }

        /// <summary>
        /// Only the name display option and the language are copied, after the shared configuration
        /// fields.
        /// </summary>
        private void UpdateSystemInfo(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((SystemInfo)OriginUnitInfo).m_bViewCamName2 = ((SystemInfo)ObjInfo).m_bViewCamName2;
            ((SystemInfo)OriginUnitInfo).m_nLanguage = ((SystemInfo)ObjInfo).m_nLanguage;
        }

        /// <summary>
        /// Copies exactly slots 0 to 5, so both arrays must have at least six entries. Slots beyond
        /// index 5 are not copied.
        /// </summary>
        private void UpdateRecordSchedule(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[0] = ((RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[0];
            ((RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[1] = ((RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[1];
            ((RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[2] = ((RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[2];
            ((RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[3] = ((RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[3];
            ((RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[4] = ((RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[4];
            ((RecordSchedule)OriginUnitInfo).m_nRecordScheduleGuidArray[5] = ((RecordSchedule)ObjInfo).m_nRecordScheduleGuidArray[5];
        }
        /// <summary>
        /// The login lock settings are copied as values after the shared configuration fields.
        /// </summary>
        private void UpdateClientConfig(BaseConfig OriginUnitInfo, BaseConfig ObjInfo)
        {
            UpdateConfig(OriginUnitInfo, ObjInfo);
            ((ClientConfig)OriginUnitInfo).m_bKeepDeviceEvent = ((ClientConfig)ObjInfo).m_bKeepDeviceEvent;
            ((ClientConfig)OriginUnitInfo).m_bLoginLock = ((ClientConfig)ObjInfo).m_bLoginLock;
            ((ClientConfig)OriginUnitInfo).m_nLogInLockTime = ((ClientConfig)ObjInfo).m_nLogInLockTime;
        }

        private void UpdateBaseEntity(BaseEntity originEntity, BaseEntity obj)
        {
        }

        /// <summary>
        /// Only the codec capabilities are copied. The entity's Uuid and its other base fields stay
        /// as stored.
        /// </summary>
        private void UpdateLiveVideoEntity(BaseEntity originEntity, BaseEntity obj)
        {
            ((LiveVideoEntity)originEntity).m_nVideoCodecCap = ((LiveVideoEntity)obj).m_nVideoCodecCap;
            ((LiveVideoEntity)originEntity).m_nAudioCodecCap = ((LiveVideoEntity)obj).m_nAudioCodecCap;
        }

        /// <summary>
        /// The codec, play and speed capabilities are copied as values, and nothing else on the
        /// entity changes.
        /// </summary>
        private void UpdatePlaybackVideoEntity(BaseEntity originEntity, BaseEntity obj)
        {
            ((PlaybackVideoEntity)originEntity).m_nVideoCodecCap = ((PlaybackVideoEntity)obj).m_nVideoCodecCap;
            ((PlaybackVideoEntity)originEntity).m_nAudioCodecCap = ((PlaybackVideoEntity)obj).m_nAudioCodecCap;
            ((PlaybackVideoEntity)originEntity).m_nPlayCap = ((PlaybackVideoEntity)obj).m_nPlayCap;
            ((PlaybackVideoEntity)originEntity).m_nSlowSpeedCap = ((PlaybackVideoEntity)obj).m_nSlowSpeedCap;
            ((PlaybackVideoEntity)originEntity).m_nSpeedCap = ((PlaybackVideoEntity)obj).m_nSpeedCap;
        }

        /// <summary>
        /// The talk audio format fields are copied as values. The incoming object must be a
        /// TalkEntity, or the cast throws.
        /// </summary>
        private void UpdateTalkEntity(BaseEntity originEntity, BaseEntity obj)
        {
            ((TalkEntity)originEntity).m_nBitsPerSample = ((TalkEntity)obj).m_nBitsPerSample;
            ((TalkEntity)originEntity).m_nChannel = ((TalkEntity)obj).m_nChannel;
            ((TalkEntity)originEntity).m_nCodec = ((TalkEntity)obj).m_nCodec;
            ((TalkEntity)originEntity).m_nFrameSize = ((TalkEntity)obj).m_nFrameSize;
            ((TalkEntity)originEntity).m_nSampleRate = ((TalkEntity)obj).m_nSampleRate;
        }

        public void UpdateChangeMGInfo(ChangeMediagatewayInfo mgInfo)
        {
            // Every device in ltDevice moves, with its node, from its old parent's child list to
            // the new gateway's.
            lock (m_lstChannel)
            {
                // If the new gateway is not stored, the devices still get the new ParentUuid but
                // join no child list.
                UnitNode newParentNode = GetChannelNode(mgInfo.m_NewMediagatewayUuid);
                foreach (ChangeMediagatewayInfo.DeviceInfo device in mgInfo.ltDevice)
                {
                    UnitNode tempDeviceNode = GetChannelNode(device.m_DeviceUuid);
                    // Each device Uuid must be stored, and each device must be a Recorder, or this
                    // method throws. No catch is present, so devices moved before the failing one
                    // stay moved.
                    UnitNode oldParentNode = GetChannelNode(tempDeviceNode.m_Unit.ParentUuid);
                    if (oldParentNode != null)
                        oldParentNode.m_lstChild.Remove(tempDeviceNode);
                    ((Recorder)tempDeviceNode.m_Unit).ParentUuid = mgInfo.m_NewMediagatewayUuid;
                    if (newParentNode != null)
                        newParentNode.m_lstChild.Add(tempDeviceNode);
                }
            }
        }

        /// <summary>
        /// MAC addresses are compared without regard to case. The recorder with the same Uuid is
        /// skipped, so updating a recorder does not match itself.
        /// </summary>
        public bool IsDuplicatedDevice(Recorder recorder)
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> lstDevice = m_lstChannel
                    .Where(kv => kv.Value.m_Unit.GetType() == typeof(Recorder))
                    .Select(kv => kv.Value.m_Unit)
                    .ToList();

                foreach (var device in lstDevice)
                {
                    if (recorder.Uuid == ((Recorder)device).Uuid) continue;
                    // Example: "AA:BB" and "aa:bb" match. Both recorders need a non-null NetInfo
                    // and a non-null MAC string, or ToLower throws.
                    if (recorder.NetInfo.m_strMacAddress.ToLower() == ((Recorder)device).NetInfo.m_strMacAddress.ToLower())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only cameras under the same parent are checked, and the camera's own Uuid is not
        /// skipped. A camera that is already stored therefore matches itself.
        /// </summary>
        public bool IsDuplicatedCamera(Camera camera)
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> lstCamera = m_lstChannel
                    .Where(kv => kv.Value.m_Unit is Camera && camera.ParentUuid == ((Camera)kv.Value.m_Unit).ParentUuid)
                    .Select(kv => kv.Value.m_Unit)
                    .ToList();

                foreach (var cam in lstCamera)
                {
                    // The camera's own Uuid is skipped here, so a camera that is already stored
                    // does not match itself.
                    if (camera.Uuid == cam.Uuid) continue;
                    if (camera.NetInfo.m_strMacAddress.ToLower() == ((Camera)cam).NetInfo.m_strMacAddress.ToLower())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsDuplicateCameraShortCut(Guid guid, string strShortCut)
        {
            bool bDuplicateCheck = false;

            // An empty shortcut never counts as a duplicate. Otherwise the comparison is
            // case-sensitive, and the camera with the given Uuid is excluded.
            if (strShortCut == "")
            {
                return bDuplicateCheck;
            }

            lock (m_lstChannel)
            {
                // Every camera is scanned, whatever its parent, unlike IsDuplicatedCamera.
                List<BaseUnit> lt = m_lstChannel
                        .Where(kv => kv.Value.m_Unit is Camera)
                        .Select(kv => kv.Value.m_Unit)
                        .ToList();

                for (int i = 0; i < lt.Count; i++)
                {
                    Camera cam = (Camera)lt[i];

                    if (strShortCut == cam.m_strShortCut && guid != cam.Uuid)
                    {
                        bDuplicateCheck = true;
                        break;
                    }
                }
            }

            return bDuplicateCheck;
        }

        /// <summary>
        /// User IDs are compared with User.Name by exact, case-sensitive match.
        /// </summary>
        public bool IsDuplicateUserID(string strUserID)
        {
            // Only User configurations are checked, so a UserGroup with the same name does not
            // count as a duplicate.
            bool bDuplicateCheck = false;

            List<BaseConfig> lt;

            lock (m_lstConfig)
            {
                lt = m_lstConfig
                        .Where(kv => kv.Value.m_Config.GetType() == typeof(User))
                        .Select(kv => kv.Value.m_Config).ToList();

                for (int i = 0; i < lt.Count; i++)
                {
                    User user = (User)lt[i];

                    if (strUserID == user.Name)
                    {
                        bDuplicateCheck = true;
                        break;
                    }
                }
            }

            return bDuplicateCheck;
        }

        /// <summary>
        /// Counts only exact MediaGateway types, across the whole store.
        /// </summary>
        public int GetMGCnt()
        {
            int cnt = 0;
            lock (m_lstChannel)
            {
                List<BaseUnit> lstMG = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(MediaGateway))
                                                    .Select(kv => kv.Value.m_Unit).ToList();
                cnt = lstMG.Count;
            }

            return cnt;
        }

        public BaseConfig GetSystemInfo()
        {
            List<BaseConfig> systemInfoList = new List<BaseConfig>();
            lock (m_lstConfig)
            {
                // If several SystemInfo entries are stored, dictionary order decides which one is
                // returned.
                systemInfoList = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(SystemInfo))
                                                .Select(kv => kv.Value.m_Config).ToList();
            }
            // If no SystemInfo is stored, a new default instance is returned. It is not added to
            // the store, so changes to it are not kept.
            BaseConfig sys = systemInfoList.Count != 0 ? systemInfoList[0] : new SystemInfo();
            return sys;
        }

        // get panorama device
        public BaseUnit GetPanoramaDevice()
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> lstMG = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(Recorder) && ((Recorder)kv.Value.m_Unit).RecorderType == RECORDER_TYPE.PANORAMA)
                                                    .Select(kv => kv.Value.m_Unit).ToList();
                // If none is found, a new empty recorder-type unit is returned instead of null.
                // Callers must compare its Uuid rather than check for null.
                return lstMG.Count != 0 ? lstMG[0] : new BaseUnit(CHANNEL_TYPE.CHANNEL_TYPE_RECORDER);
            }
        }

        /// <summary>
        /// Proposes the prefix followed by one more than the highest number found after that
        /// prefix. For example, Camera3, Camera12 and CameraX give "Camera13", and no match at all
        /// gives "Camera1".
        /// </summary>
        public string GetNewName(BaseObj NewObj)
        {
            int start_num = 0;
            UInt64 max_num = 0;
            string strNewName = "";
            List<BaseUnit> lstUnit = new List<BaseUnit>();
            List<BaseConfig> lstConfig = new List<BaseConfig>();

            // This outer test uses "is", but the branches below use exact types except for Camera.
            // A subclass of Site, for example, passes here and matches no branch, so it keeps the
            // empty prefix and gets a bare number.
            if (NewObj is Site ||
                NewObj is MediaGateway ||
                NewObj is Camera ||
                NewObj is Sensor ||
                NewObj is Relay)
            {
                lock (m_lstChannel)
                {
                    if (NewObj.GetType() == typeof(Site))
                    {
                        // start_num is the prefix length, so the number is read from the character
                        // right after "Site". IndexOf matches the prefix anywhere in the name, but
                        // the substring always starts at position start_num.
                        start_num = 4;
                        strNewName = "Site";

                        lstUnit = m_lstChannel
                            .Where(kv => kv.Value.m_Unit.GetType() == typeof(Site) && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(MediaGateway))
                    {
                        start_num = 12;
                        strNewName = "MediaGateway";

                        lstUnit = m_lstChannel
                            .Where(kv => kv.Value.m_Unit.GetType() == typeof(MediaGateway) && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(PanoramaCamera) && ((BaseChannel)NewObj).ChannelSubType == CHANNEL_SUB_TYPE.PANORAMA_VIEW_CAMERA)     // panorama view cam
                    {
                        // This branch is tested before the general Camera branch, so a panorama
                        // view camera is numbered only against PanoramaCamera units. A
                        // PanoramaCamera with any other subtype falls through to the Camera
                        // branch.
                        start_num = 20;
                        strNewName = "Panorama View Camera";

                        lstUnit = m_lstChannel
                            .Where(kv => kv.Value.m_Unit.GetType() == typeof(PanoramaCamera) && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj is Camera)
                    {
                        // "is" also takes in PanoramaCamera units. For example, Camera2 and a
                        // panorama camera named Camera7 give Camera8.
                        start_num = 6;
                        strNewName = "Camera";

                        lstUnit = m_lstChannel
                            .Where(kv => kv.Value.m_Unit is Camera && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(Sensor))
                    {
                        start_num = 6;
                        strNewName = "Sensor";

                        lstUnit = m_lstChannel
                            .Where(kv => kv.Value.m_Unit.GetType() == typeof(Sensor) && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Unit).ToList();
                    }
                    else if (NewObj.GetType() == typeof(Relay))
                    {
                        // Relays are numbered under the AlarmOut prefix. For example, AlarmOut1
                        // and AlarmOut4 give AlarmOut5.
                        start_num = 8;
                        strNewName = "AlarmOut";

                        lstUnit = m_lstChannel
                            .Where(kv => kv.Value.m_Unit.GetType() == typeof(Relay) && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Unit).ToList();
                    }
                }

                for (int i = 0; i < lstUnit.Count; i++)
                {
                    BaseUnit unit = lstUnit[i];
                    UInt64 temp_num = 0;
                    if (unit.Name.Length > start_num)
                    {
                        // Char.IsNumber also accepts non-ASCII digits, which UInt64.Parse rejects.
                        // Parse failures and overflow past UInt64.MaxValue are caught, and the
                        // name counts as 0.
                        if (IsNumeric(unit.Name.Substring(start_num)))
                        {
                            string subnum = unit.Name.Substring(start_num);
                            try
                            {
                                temp_num = UInt64.Parse(subnum);
                            }
                            catch
                            { }
                        }
                    }

                    // A name that is exactly the prefix, or has a non-numeric suffix, contributes
                    // 0.
                    max_num = max_num > temp_num ? max_num : temp_num;
                }
            }
            else
            {
                // Every type not handled by the unit branch ends up here. A configuration type not
                // listed below keeps the empty prefix and an empty list, and so gets the name "1".
                lock (m_lstConfig)
                {
                    if (NewObj.GetType() == typeof(UserGroup))
                    {
                        start_num = 9;
                        strNewName = "UserGroup";

                        lstConfig = m_lstConfig
                            .Where(kv => kv.Value.m_Config.GetType() == typeof(UserGroup) && kv.Value.m_Config.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(User))
                    {
                        start_num = 4;
                        strNewName = "User";

                        lstConfig = m_lstConfig
                            .Where(kv => kv.Value.m_Config.GetType() == typeof(User) && kv.Value.m_Config.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(EventActionTable))
                    {
                        start_num = 11;
                        strNewName = "EventAction";

                        lstConfig = m_lstConfig
                            .Where(kv => kv.Value.m_Config.GetType() == typeof(EventActionTable) && kv.Value.m_Config.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(ScheduleInfo))
                    {
                        start_num = 8;
                        strNewName = "Schedule";

                        lstConfig = m_lstConfig
                            .Where(kv => kv.Value.m_Config.GetType() == typeof(ScheduleInfo) && kv.Value.m_Config.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(Layout))
                    {
                        start_num = 6;
                        strNewName = "Layout";

                        lstConfig = m_lstConfig
                            .Where(kv => kv.Value.m_Config.GetType() == typeof(Layout) && kv.Value.m_Config.Name.IndexOf(strNewName) != (-1))
                            .Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(RecordSchedule))
                    {
                        start_num = 17;
                        strNewName = "RecordingSchedule";

                        // Unlike the other types, RecordSchedule names are not filtered by the
                        // prefix. Every RecordSchedule is scanned.
                        lstConfig = m_lstConfig
                            .Where(kv => kv.Value.m_Config.GetType() == typeof(RecordSchedule))
                            .Select(kv => kv.Value.m_Config).ToList();
                    }
                    else if (NewObj.GetType() == typeof(LDAPServerInfo))
                    {
                        start_num = 10;
                        strNewName = "LDAPServer";

                        // LDAP servers always get the bare prefix with no number.
                        return strNewName;
                    }
                }

                for (int i = 0; i < lstConfig.Count; i++)
                {
                    BaseConfig config = lstConfig[i];
                    UInt64 temp_num = 0;
                    // Example: RecordingSchedule2 gives 2. A RecordSchedule named Night is only 5
                    // characters long, not more than 17, so it counts as 0.
                    if (config.Name.Length > start_num)
                    {
                        if (IsNumeric(config.Name.Substring(start_num)))
                        {
                            string subnum = config.Name.Substring(start_num);
                            try
                            {
                                temp_num = UInt64.Parse(subnum);
                            }
                            catch
                            { }
                        }
                    }

                    max_num = max_num > temp_num ? max_num : temp_num;
                }
            }

            // UInt64 arithmetic is unchecked by default, so a maximum of UInt64.MaxValue would
            // wrap to 0. Types not listed get an empty prefix and so the name "1".
            max_num++;

            return strNewName + max_num;
        }

        /// <summary>
        /// Numbers children only within the given recorder, and only among siblings of the exact
        /// same type. A parent that is not a Recorder gives an empty name.
        /// </summary>
        public string GetChildNewName(BaseUnit parentObj, BaseUnit childObj)
        {
            if (parentObj.GetType() != typeof(Recorder))
            {
                return "";
            }

            int start_num = 0;
            UInt64 max_num = 0;
            string strNewName = "";
            List<BaseUnit> lstUnit = new List<BaseUnit>();

            lock (m_lstChannel)
            {
                // A child type not listed keeps the empty prefix. IndexOf of an empty string
                // returns 0, so every sibling of that type is scanned and names that are all
                // digits set the number.
                if (childObj is Camera)
                {
                    start_num = 6;
                    strNewName = "Camera";
                }
                else if (childObj.GetType() == typeof(Sensor))
                {
                    start_num = 6;
                    strNewName = "Sensor";
                }
                else if (childObj.GetType() == typeof(Relay))
                {
                    start_num = 8;
                    strNewName = "AlarmOut";
                }

                // Example: under recorder R, the siblings Camera1 and Camera3 give Camera4, while
                // Camera9 under another recorder is ignored.
                lstUnit = m_lstChannel
                    .Where(kv => kv.Value.m_Unit.GetType() == childObj.GetType() && kv.Value.m_Unit.ParentUuid == parentObj.Uuid && kv.Value.m_Unit.Name.IndexOf(strNewName) != (-1))
                    .Select(kv => kv.Value.m_Unit).ToList();

                for (int i = 0; i < lstUnit.Count; i++)
                {
                    BaseUnit unit = lstUnit[i];
                    UInt64 temp_num = 0;
                    if (unit.Name.Length > start_num)
                        if (IsNumeric(unit.Name.Substring(start_num)))
                        {
                            string subnum = unit.Name.Substring(start_num);
                            try
                            {
                                temp_num = UInt64.Parse(unit.Name.Substring(start_num));
                            }
                            catch (Exception)
                            { }
                        }
                    max_num = max_num > temp_num ? max_num : temp_num;
                }
            }

            max_num++;
            return strNewName + max_num;
        }

        /// <summary>
        /// An empty string returns true. Callers avoid that case by requiring Name.Length &gt;
        /// start_num first.
        /// </summary>
        public bool IsNumeric(string value)
        {
            // Example: "12" is numeric, "1a" is not, and "-3" is not, because '-' fails
            // Char.IsNumber.
            foreach (char chnum in value)
                if (!Char.IsNumber(chnum)) return false;

            return true;
        }

        public bool CheckSiteAssignUID(Guid nDeviceGUID, bool bDevice)
        {
            bool bReAssignUnitGUID = false;
            lock (m_lstChannel)
            {
                List<BaseUnit> lstSite = m_lstChannel
                    .Where(kv => kv.Value.m_Unit.GetType() == typeof(Site))
                    .Select(kv => kv.Value.m_Unit).ToList();

                for (int i = 0; i < lstSite.Count; i++)
                {
                    Site site = (Site)lstSite[i];
                }
            }

            return bReAssignUnitGUID;
        }

        public bool CheckUserGroupAssignUID(Guid guid, bool bDevice, List<BaseConfig> ltUserGroup)
        {
            return true;
        }

        public bool isEmptySite(CommonLib.Channels.UserGroup unit, Guid siteGuid)
        {
            return false;
        }

        /// <summary>
        /// Removes every event and action whose m_Uuid is in the list. Each list is emptied and
        /// refilled in place, so the instance stays the same. Always returns true.
        /// </summary>
        public bool CheckEventActionByDeleteUID(List<Guid> ltRemoveItem)
        {
            List<BaseConfig> ltConfig = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(EventActionTable))
                                                    .Select(kv => kv.Value.m_Config).ToList();
            List<EventActionTable.BaseEvent> ltBaseEvent;
            List<EventActionTable.BaseAction> ltBaseAction;
            if (ltConfig != null && ltConfig.Count > 0)
            {
                ltBaseEvent = null;
                ltBaseAction = null;
                for (int i = 0; i < ltConfig.Count; i++)
                {
                    // Example: events with m_Uuid values [A, B, C] and a removal list [B] leave
                    // [A, C] in the same list instance.
                    ltBaseEvent = ((EventActionTable)ltConfig[i]).m_lstEvent.Where(v1 => !ltRemoveItem.Select(v2 => v2).Contains(v1.m_Uuid)).ToList();
                    ((EventActionTable)ltConfig[i]).m_lstEvent.Clear();
                    if (ltBaseEvent != null)
                    {
                        foreach (var kv in ltBaseEvent)
                        {
                            ((EventActionTable)ltConfig[i]).m_lstEvent.Add(kv);
                        }
                        ltBaseEvent.Clear();
                    }

                    // Actions are filtered the same way as events, and the list instance is
                    // refilled in place, not replaced.
                    ltBaseAction = ((EventActionTable)ltConfig[i]).m_lstAction.Where(v1 => !ltRemoveItem.Select(v2 => v2).Contains(v1.m_Uuid)).ToList();
                    ((EventActionTable)ltConfig[i]).m_lstAction.Clear();
                    if (ltBaseAction != null)
                    {
                        foreach (var kv in ltBaseAction)
                        {
                            ((EventActionTable)ltConfig[i]).m_lstAction.Add(kv);
                        }
                        ltBaseAction.Clear();
                    }
                }
            }
            return true;
        }

        public bool CheckAssignByDeleteUID(Guid guid, bool bDevice)
        {
            lock (m_lstConfig)
            {
                List<BaseConfig> ltUserGroup = m_lstConfig.Where(kv => kv.Value.m_Config.GetType() == typeof(UserGroup))
                                                               .Select(kv => kv.Value.m_Config).ToList();

                bool bReAssignSiteGuid = CheckSiteAssignUID(guid, bDevice);

                if (bReAssignSiteGuid == true)
                {
                    CheckUserGroupAssignUID(guid, bDevice, ltUserGroup);
                }
            }
            return true;
        }

        /// <summary>
        /// Gives true only when guid names a stored MediaGateway whose ParentUuid is set. Any other
        /// unit type, or a gateway with no parent, gives false.
        /// </summary>
        public bool CheckAlreadyAssign(Guid guid)
        {
            lock (m_lstChannel)
            {
                List<BaseUnit> lstMGs = m_lstChannel.Where(kv => kv.Value.m_Unit.GetType() == typeof(MediaGateway))
                                                    .Select(kv => kv.Value.m_Unit).ToList();

                for (int i = 0; i < lstMGs.Count; i++)
                {
                    MediaGateway mg = (MediaGateway)lstMGs[i];
                    if (guid == mg.Uuid && mg.ParentUuid != Guid.Empty)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool CheckUserGroupAssignLayoutUID(Guid layoutGUID)
        {
            return true;
        }
        // for system full export
        public void GetSubUnits(Guid guid, ref List<BaseUnit> lstUnit)
        {
            if (guid == Guid.Empty) return;

            lock (m_lstChannel)
            {
                UnitNode parentNode = GetChannelNode(guid);
                if (parentNode != null)
                {
                    List<BaseUnit> lstChild = GetSubUnitsAsTree2(parentNode);

                    // The root is filtered out by Uuid, so only its descendants are appended,
                    // after whatever the caller's list already holds.
                    lstUnit.AddRange(lstChild.Where(e => e.Uuid != guid).Select(e => e));
                }
            }
        }

        public void GetSubConfigurations(Guid guid, ref List<BaseConfig> lstConfig)
        {
            if (guid == Guid.Empty) return;

            lock (m_lstConfig)
            {
                ConfigNode parentNode = GetConfigNode(guid);
                if (parentNode != null)
                {
                    List<BaseConfig> lstChild = GetSubConfigurationsAsTree2(parentNode);

                    // Same as GetSubUnits for configurations: the root is dropped and its
                    // descendants are appended in pre-order.
                    lstConfig.AddRange(lstChild.Where(e => e.Uuid != guid).Select(e => e));
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order walk: each node comes before its children. Only the child lists
        /// are followed, so unlinked nodes are not reached.
        /// </summary>
        protected List<BaseUnit> GetSubUnitsAsTree2(UnitNode root)
        {
            List<BaseUnit> lst = new List<BaseUnit>();
            lst.Add(root.m_Unit);

            foreach (UnitNode child in root.m_lstChild)
            {
                // The recursion goes as deep as the tree, so the child lists must not form a
                // cycle.
                lst.AddRange(GetSubUnitsAsTree2(child));
            }

            return lst;
        }

        protected List<BaseConfig> GetSubConfigurationsAsTree2(ConfigNode root)
        {
            List<BaseConfig> lst = new List<BaseConfig>();
            lst.Add(root.m_Config);

            foreach (ConfigNode child in root.m_lstChild)
            {
                lst.AddRange(GetSubConfigurationsAsTree2(child));
            }

            return lst;
        }

        /// <summary>
        /// The root comes first, then all of its descendants in depth-first order. An empty or
        /// unknown Guid gives an empty list.
        /// </summary>
        public List<BaseUnit> GetUnitWithSubUnits(Guid guid)
        {
            List<BaseUnit> unitlist = new List<BaseUnit>();
            if (guid == Guid.Empty) return unitlist;

            lock (m_lstChannel)
            {
                BaseUnit parentObj = GetUnit(guid);

                if (parentObj == null) return unitlist;

                unitlist.Add(parentObj);
                // Example: site S with recorder R, which holds cameras C1 and C2, gives [S, R, C1,
                // C2].
                GetSubUnits(guid, ref unitlist);
            }

            return unitlist;
        }

        /// <summary>
        /// Same shape for configurations. For example, a layout L with child layouts L1 and L2
        /// linked under it gives [L, L1, L2], and an empty or unknown Guid gives an empty list.
        /// </summary>
        public List<BaseConfig> GetConfigWithSubConfigs(Guid guid)
        {
            List<BaseConfig> configList = new List<BaseConfig>();

            if (guid == Guid.Empty) return configList;

            lock (m_lstConfig)
            {
                BaseConfig parentObj = GetConfig(guid);

                if (parentObj == null) return configList;

                configList.Add(parentObj);
                GetSubConfigurations(guid, ref configList);
            }

            return configList;
        }

        /// <summary>
        /// Reads layouts from the DataCenter singleton, not from this repository. It collects the
        /// Uuid of each layout table whose List holds an item with nLayoutGroupGUID.
        /// </summary>
        public List<Guid> GetUserGroupGuidListbyLayoutGroupUID(Guid nLayoutGroupGUID, Guid nLayoutGUID)
        {
            DataCenter tDataCenter = DataCenter.GetInstance();

            List<Guid> lstGuids = new List<Guid>();

            foreach (LayoutTable node in tDataCenter.GetAllLayoutList())
            {
                // FirstOrDefault stops at the first matching item, so each layout table's Uuid is
                // added at most once.
                var child = (from x in node.List where x.m_Uuid == nLayoutGroupGUID select x).FirstOrDefault();
                if (child != null)
                    lstGuids.Add(node.Uuid);
            }

            return lstGuids;
        }

        /// <summary>
        /// Stores the reference as given, not a copy. GetLoginInfo returns null until this has been
        /// called.
        /// </summary>
        public void SaveLoginInfo(LogInInfo loginInfo)
        {
            this.loginInfo = loginInfo;
        }

        public LogInInfo GetLoginInfo()
        {
            return loginInfo;
        }

        public void DeleteDevicesFromOrdering(List<BaseObj> deletingObjectList)
        {
        }

        /// <summary>
        /// Wraps the ObjectList reference, so changes made through m_obj reach whatever else holds
        /// that instance.
        /// </summary>
        protected class MsObjNode
        {
            public ObjectList m_obj;
            public MsObjNode(ObjectList obj)
            {
                m_obj = obj;
            }
        }

    }
}
