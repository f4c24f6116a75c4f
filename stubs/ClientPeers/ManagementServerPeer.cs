// Stands in for the management server and its database as the client's system manager reaches them on
// the bus: the peer managers behind its DB ports (DATABASE, which DB_ACCESS, DB_MAN, DATAMAN and the
// configuration program's DataMan (DAT) alias, and MAN_LOG, COMMAND_MAN). A ServerStore holds what the
// server holds: its users with their passwords (a wrong password is refused), the client's local DB
// (system info and configs), the objects the clients add (units, configs, layouts, schedules, event
// actions, users and groups), the layouts assigned to each user group, the event-type table (a new
// external event gets a free log type), the log, the cameras assigned to each panorama view, the image
// settings set for each camera, each camera's presets, dewarp views and position (the camera itself is
// a device, not rebuilt) and the SSL option. Recorders are connected through the DeviceTable of the
// network. One peer is joined to each port; all answer from the same store. The configuration program
// logs in (CONN), loads everything (GET ALL) and adds, updates and deletes objects (a recorder with
// the units under it); each other session it has logged in hears of the change (UNIT_ADD, UNIT_UPDATE,
// UNIT_DELETE), and the sessions of a user changed or deleted by someone else are logged out (LOGOUT).
// Its pages also get the federation lists, a camera's presets, dewarp views, position and preset
// groups (none are held: the one sent), image settings, a panorama view's assignment, which they
// change, and the SSL option.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using Newtonsoft.Json;

namespace ClientPeers
{
    /// <summary>
    /// The management server's data.
    /// </summary>
    public class ServerStore
    {
        /// <summary>
        /// The configs are written with their types, as the backup file keeps them.
        /// </summary>
        internal static readonly JsonSerializerSettings s_Json = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

        readonly Dictionary<string, Tuple<string, User, UserGroup>> m_dicUser = new Dictionary<string, Tuple<string, User, UserGroup>>();
        public List<BaseConfig> m_lstConfig = new List<BaseConfig> { new SystemInfo() };
        public Dictionary<Guid, BaseObj> m_dicObject = new Dictionary<Guid, BaseObj>();
        public EventTable m_EventTable = new EventTable();
        public List<Log> m_lstLog = new List<Log>();
        public DeviceTable m_Devices;
        /// <summary>
        /// The layouts assigned to each user group, each with the node it hangs under.
        /// </summary>
        public Dictionary<Guid, Dictionary<Guid, Guid>> m_dicLayoutAssign = new Dictionary<Guid, Dictionary<Guid, Guid>>();
        /// <summary>
        /// The failed log-ins of each user ID since its last log-in.
        /// </summary>
        public Dictionary<string, uint> m_dicLogInFail = new Dictionary<string, uint>();
        /// <summary>
        /// The cameras assigned to each panorama view, under the view's uuid.
        /// </summary>
        public Dictionary<Guid, PanoramaAssignInfo> m_dicPanoramaAssign = new Dictionary<Guid, PanoramaAssignInfo>();
        /// <summary>
        /// The image settings last set for each camera, by their kind.
        /// </summary>
        public Dictionary<Tuple<Guid, Type>, BaseObj> m_dicImageSetting = new Dictionary<Tuple<Guid, Type>, BaseObj>();
        /// <summary>
        /// Each camera's presets (SUB_PTZ_LIST) and dewarp views (SUB_PTZ_ABS_POSITION).
        /// </summary>
        public Dictionary<Tuple<Guid, SUB_REQ_TYPE>, List<PtzCtrl.ListItem>> m_dicPreset = new Dictionary<Tuple<Guid, SUB_REQ_TYPE>, List<PtzCtrl.ListItem>>();
        /// <summary>
        /// Each camera's position, as the last absolute move sent for it left it.
        /// </summary>
        public Dictionary<Guid, PtzCtrl> m_dicPtzPosition = new Dictionary<Guid, PtzCtrl>();
        /// <summary>
        /// The recording servers' SSL option; 0 is off.
        /// </summary>
        public uint m_nSSLOption;

        public ServerStore(DeviceTable devices)
        {
            m_Devices = devices;
            m_EventTable.Init();
        }

        /// <summary>
        /// A new system: the management server, its top site, and the administrators' group with
        /// its user.
        /// </summary>
        public static ServerStore NewSystem(string strAdminID, string strAdminPassword)
        {
            ServerStore store = new ServerStore(new DeviceTable());
            store.m_dicObject[DEF_VALUE.DEFAULT_MGMT_UID] = new ManagementServer(DEF_VALUE.DEFAULT_MGMT_UID, Guid.Empty) { Name = "ManagementServer" };
            store.m_dicObject[DEF_VALUE.DEFAULT_SITE_UID] = new Site(DEF_VALUE.DEFAULT_SITE_UID, DEF_VALUE.DEFAULT_MGMT_UID) { Name = "Site" };
            UserGroup group = new UserGroup(DEF_VALUE.DEFAULT_USER_GROUP_UID, DEF_VALUE.DEFAULT_MGMT_UID) { Name = "Administrators" };
            store.AddUser(strAdminID, strAdminPassword, new User(Guid.NewGuid(), group.Uuid) { Name = strAdminID, m_strPassword = strAdminPassword }, group);
            return store;
        }

        /// <summary>
        /// The user logs in with the ID and password; user and group are objects of the server too.
        /// </summary>
        public void AddUser(string strID, string strPassword, User user, UserGroup group)
        {
            RemoveUser(user.Uuid);
            m_dicUser[strID] = Tuple.Create(strPassword, user, group);
            m_dicObject[group.Uuid] = group;
            m_dicObject[user.Uuid] = user;
        }

        public void RemoveUser(Guid UserUuid)
        {
            foreach (string strID in m_dicUser.Where(kv => kv.Value.Item2.Uuid == UserUuid).Select(kv => kv.Key).ToList())
                m_dicUser.Remove(strID);
        }

        /// <summary>
        /// A deleted recorder's channels go with it, and theirs, as the client's store drops them.
        /// </summary>
        public void RemoveUnitsUnder(Guid ParentUuid)
        {
            foreach (BaseUnit unit in m_dicObject.Values.OfType<BaseUnit>().Where(unit => unit.ParentUuid == ParentUuid).ToList())
            {
                m_dicObject.Remove(unit.Uuid);
                RemoveUnitsUnder(unit.Uuid);
            }
        }

        /// <summary>
        /// The user and the user's group; null when the ID is unknown or the password wrong.
        /// </summary>
        public BaseConfig[] CheckUser(string strID, string strPassword)
        {
            Tuple<string, User, UserGroup> account;
            if (!m_dicUser.TryGetValue(strID, out account) || account.Item1 != strPassword)
                return null;
            return new BaseConfig[] { account.Item2, account.Item3 };
        }

        /// <summary>
        /// Each user group's layout table as the clients load it, made anew from its assigned
        /// layouts (a LayoutTable cannot be copied); layouts the server does not hold are left out.
        /// </summary>
        public IEnumerable<LayoutTable> GetLayoutTables()
        {
            foreach (UserGroup group in m_dicObject.Values.OfType<UserGroup>())
            {
                LayoutTable table = new LayoutTable(group.Uuid, group.ParentUuid);
                Dictionary<Guid, Guid> dicLayout;
                if (m_dicLayoutAssign.TryGetValue(group.Uuid, out dicLayout))
                {
                    foreach (KeyValuePair<Guid, Guid> kv in dicLayout.Where(assign => m_dicObject.ContainsKey(assign.Key)))
                        table.AddNode(kv.Key, kv.Value, ((Layout)m_dicObject[kv.Key]).m_nScreenMode);
                }
                yield return table;
            }
        }

        /// <summary>
        /// The site tables the clients load: the system's, under the default site's uuid, holding
        /// that site and every unit below it, and an empty one for each user group (no site is
        /// assigned to a group here).
        /// </summary>
        public IEnumerable<SiteTable> GetSiteTables()
        {
            SiteTable table = new SiteTable(DEF_VALUE.DEFAULT_SITE_UID, DEF_VALUE.DEFAULT_MGMT_UID);
            List<BaseUnit> lstLevel = m_dicObject.Values.OfType<BaseUnit>().Where(unit => unit.Uuid == DEF_VALUE.DEFAULT_SITE_UID).ToList();
            while (lstLevel.Count > 0)
            {
                // Parents first, so that each node finds its parent's node.
                lstLevel.ForEach(table.AddNode);
                lstLevel = m_dicObject.Values.OfType<BaseUnit>().Where(unit => lstLevel.Any(parent => parent.Uuid == unit.ParentUuid)).ToList();
            }
            yield return table;
            foreach (UserGroup group in m_dicObject.Values.OfType<UserGroup>())
                yield return new SiteTable(group.Uuid, group.ParentUuid);
        }

        public SystemInfo SysInfo
        {
            get { return (SystemInfo)m_lstConfig.Find(cfg => cfg is SystemInfo); }
        }

        /// <summary>
        /// The local DB in the zip the client packs into its backup (.cab).
        /// </summary>
        public void Export(string strZip)
        {
            using (ZipArchive zip = ZipFile.Open(strZip, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("LocalDB.json").Open()))
                writer.Write(JsonConvert.SerializeObject(m_lstConfig, s_Json));
        }

        public void Import(string strZip)
        {
            using (ZipArchive zip = ZipFile.OpenRead(strZip))
            using (StreamReader reader = new StreamReader(zip.GetEntry("LocalDB.json").Open()))
                m_lstConfig = JsonConvert.DeserializeObject<List<BaseConfig>>(reader.ReadToEnd(), s_Json);
        }
    }

    public class ManagementServerPeer : BaseMan
    {
        readonly ServerStore m_Store;
        /// <summary>
        /// The configuration program's sessions: the user logged in through each joined port.
        /// </summary>
        readonly Dictionary<MAN_TYPE, User> m_dicSession = new Dictionary<MAN_TYPE, User>();

        public ManagementServerPeer(ServerStore store)
        {
            m_nManType = MAN_TYPE.DATABASE;
            m_Store = store;
        }

        /// <summary>
        /// A port of the type of one joined before (its manager made anew) takes that one's place.
        /// </summary>
        public override int AcceptInput(IManInput Input)
        {
            DeleteInputSink(Input.ManType);
            m_dicSession.Remove(Input.ManType);
            return base.AcceptInput(Input);
        }

        public override int Request(ref RequestObj ReqObj)
        {
            // The configuration program logs out with no data list.
            BaseObj data = (ReqObj.m_lstData != null && ReqObj.m_lstData.Count > 0) ? ReqObj.m_lstData[0] : null;
            lock (m_Store)
            {
                switch (ReqObj.m_nCommand)
                {
                    case REQ_TYPE.OBJECT_GET:
                        // The local DB load is answered in place.
                        ReqObj.m_lstData.AddRange(m_Store.m_lstConfig);
                        return 0;
                    case REQ_TYPE.EVENT_TABLE:
                    case REQ_TYPE.EVENT_TABLE_ADD:
                    case REQ_TYPE.EVENT_TABLE_DEL:
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_GET_TABLE)
                        {
                            ReqObj.m_lstData.Add(m_Store.m_EventTable);
                            return 0;
                        }
                        // The entries sent are set (EVENT_TABLE), added or deleted.
                        foreach (EventInfo info in ((EventTable)data).GetList())
                        {
                            // A new external event comes with no log type: it gets the one after all
                            // those named and those in the table, as a new object gets an ID.
                            if (ReqObj.m_nCommand == REQ_TYPE.EVENT_TABLE_ADD && info.m_nLogType == LOG_TYPE.NONE)
                                info.m_nLogType = Enum.GetValues(typeof(LOG_TYPE)).Cast<LOG_TYPE>().Concat(m_Store.m_EventTable.GetList().Select(i => i.m_nLogType)).Max() + 1;
                            if (ReqObj.m_nCommand == REQ_TYPE.EVENT_TABLE_DEL)
                                m_Store.m_EventTable.Delete(info.m_nLogType);
                            else if (!m_Store.m_EventTable.Add(info))
                                m_Store.m_EventTable.Update(info.m_nLogType, info.m_nUseType, info.m_nPriority, info.m_Color, info.m_strName, info.m_strDescription, info.m_bDefaultDescription, info.m_strExtKey);
                        }
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    case REQ_TYPE.LOGIN:
                    case REQ_TYPE.UI_UNLOCK:
                        {
                            // An unlock asks the user's password again.
                            LogInInfo info = data as LogInInfo;
                            BaseConfig[] arrAccount = (info != null) ? m_Store.CheckUser(info.m_strID, info.m_strPassword) : null;
                            if (arrAccount == null)
                                return Answer(ReqObj, RES_CODE.RES_ILLEGAL_AUTHENTICATION);
                            if (ReqObj.m_nCommand == REQ_TYPE.LOGIN)
                                ReqObj.m_lstData.AddRange(arrAccount);
                            return Answer(ReqObj, RES_CODE.OK);
                        }
                    case REQ_TYPE.LOGOUT:
                        return Answer(ReqObj, RES_CODE.OK);
                    case REQ_TYPE.PTZ_PRESET:
                        {
                            // A preset added replaces the one of its index, one deleted goes; dewarp
                            // views come as the whole list. GET_PRESET_POS is answered with the list
                            // kept, the other commands (go to, home) as they came.
                            PtzCtrl ptz = (PtzCtrl)data;
                            Tuple<Guid, SUB_REQ_TYPE> key = Tuple.Create(data.Uuid, ReqObj.m_nSubCommand);
                            List<PtzCtrl.ListItem> lstKept;
                            if (!m_Store.m_dicPreset.TryGetValue(key, out lstKept))
                                lstKept = new List<PtzCtrl.ListItem>();
                            if (ptz.m_nAction == PTZ_ACTION.PTZ_ACTION_GET_PRESET_POS)
                            {
                                ptz.m_lstItem.Clear();
                                ptz.m_lstItem.AddRange(ObjectCopy.Copy(lstKept));
                            }
                            else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION)
                                m_Store.m_dicPreset[key] = ObjectCopy.Copy(ptz.m_lstItem);
                            else if (ptz.m_nAction == PTZ_ACTION.PTZ_ACTION_ADD_PRESET || ptz.m_nAction == PTZ_ACTION.PTZ_ACTION_DEL_PRESET)
                                m_Store.m_dicPreset[key] = lstKept.Where(item => !ptz.m_lstItem.Any(sent => sent.m_nIndex == item.m_nIndex))
                                    .Concat(ptz.m_nAction == PTZ_ACTION.PTZ_ACTION_ADD_PRESET ? ObjectCopy.Copy(ptz.m_lstItem) : new List<PtzCtrl.ListItem>())
                                    .OrderBy(item => item.m_nIndex).ToList();
                            return Answer(ReqObj, RES_CODE.SUCCESS);
                        }
                    case REQ_TYPE.SET_PTZ_ABS_MOVE:
                        {
                            // A move is kept as the camera's position, which GET_ABS_POS is answered
                            // with (zeros before any move).
                            PtzCtrl ptz = (PtzCtrl)data, position;
                            if (ptz.m_nAction == PTZ_ACTION.PTZ_ACTION_ABS_MOVE)
                            {
                                m_Store.m_dicPtzPosition[data.Uuid] = ObjectCopy.Copy(ptz);
                                return 0;
                            }
                            if (m_Store.m_dicPtzPosition.TryGetValue(data.Uuid, out position))
                            {
                                ptz.m_fPan = position.m_fPan;
                                ptz.m_fTilt = position.m_fTilt;
                                ptz.m_fZoom = position.m_fZoom;
                            }
                            return Answer(ReqObj, RES_CODE.SUCCESS);
                        }
                    case REQ_TYPE.PANORAMA_GET_ASSIGN:
                        {
                            // The view's assignment, else the one sent.
                            PanoramaAssignInfo assign;
                            if (m_Store.m_dicPanoramaAssign.TryGetValue(data.Uuid, out assign))
                                ReqObj.m_lstData[0] = ObjectCopy.Copy(assign);
                            return Answer(ReqObj, RES_CODE.SUCCESS);
                        }
                    case REQ_TYPE.SV_ADD_CAM_PANO_ASSIGN:
                    case REQ_TYPE.SV_REMOVE_CAM_PANO_ASSIGN:
                        {
                            // The cameras sent are added to the view's assignment, or taken from it.
                            PanoramaAssignInfo assign;
                            if (!m_Store.m_dicPanoramaAssign.TryGetValue(data.Uuid, out assign))
                                m_Store.m_dicPanoramaAssign[data.Uuid] = assign = new PanoramaAssignInfo { Uuid = data.Uuid, ParentUuid = data.ParentUuid };
                            foreach (PanoramaAssignInfo.PanoramaAssignCamInfo cam in ((PanoramaAssignInfo)data).m_lstPanoramaAssignCamInfo)
                            {
                                assign.m_lstPanoramaAssignCamInfo.RemoveAll(held => held.m_BoxCamUuid == cam.m_BoxCamUuid);
                                if (ReqObj.m_nCommand == REQ_TYPE.SV_ADD_CAM_PANO_ASSIGN)
                                    assign.m_lstPanoramaAssignCamInfo.Add(ObjectCopy.Copy(cam));
                            }
                            return Answer(ReqObj, RES_CODE.SUCCESS);
                        }
                    case REQ_TYPE.GET_IMAGE_SETTINGS:
                    case REQ_TYPE.SET_IMAGE_SETTINGS:
                    case REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS:
                    case REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS:
                    case REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS:
                        {
                            // A set is kept for its camera; a get is answered with what is kept of
                            // its kind, else with its own object.
                            Tuple<Guid, Type> key = Tuple.Create(data.Uuid, data.GetType());
                            BaseObj kept;
                            if (ReqObj.m_nCommand == REQ_TYPE.SET_IMAGE_SETTINGS || ReqObj.m_nCommand == REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS)
                                m_Store.m_dicImageSetting[key] = data.Copy();
                            else if (m_Store.m_dicImageSetting.TryGetValue(key, out kept))
                                ReqObj.m_lstData[0] = kept.Copy();
                            return Answer(ReqObj, RES_CODE.SUCCESS);
                        }
                    case REQ_TYPE.GET_SSL_OPTION:
                        ReqObj.m_lstData.Add(new SSLInformation { m_nOption = m_Store.m_nSSLOption });
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    case REQ_TYPE.OBJECT_ADD:
                    case REQ_TYPE.OBJECT_UPDATE:
                    case REQ_TYPE.DEVICE_CONN:
                    case REQ_TYPE.DEVICE_QUEUE_CONN:
                        {
                            // Objects are stored; a recorder is connected, and a new one brings its
                            // channels.
                            RES_CODE nRes = RES_CODE.SUCCESS;
                            foreach (BaseObj obj in ReqObj.m_lstData.ToArray())
                            {
                                m_Store.m_dicObject[obj.Uuid] = obj;
                                if (!(obj is Recorder))
                                    continue;
                                if (!m_Store.m_Devices.Connect((Recorder)obj))
                                    nRes = RES_CODE.RES_DEVICE_DISCONNECTED;
                                else if (ReqObj.m_nCommand == REQ_TYPE.OBJECT_ADD)
                                    ReqObj.m_lstData.AddRange(m_Store.m_Devices.GetChannels(obj.Uuid));
                            }
                            return Answer(ReqObj, nRes);
                        }
                    case REQ_TYPE.OBJECT_DELETE:
                        {
                            RES_CODE nRes = RES_CODE.SUCCESS;
                            foreach (BaseObj obj in ReqObj.m_lstData)
                            {
                                if (!m_Store.m_dicObject.Remove(obj.Uuid))
                                    nRes = RES_CODE.UNAVAILABLE_UNIT;
                            }
                            return Answer(ReqObj, nRes);
                        }
                    case REQ_TYPE.INSERT_LOG:
                        ((Log)data).m_nStatus = CONFIRM_STATUS.CONFIRM_RESPONSED;
                        m_Store.m_lstLog.Add((Log)data);
                        return Answer(ReqObj, RES_CODE.OK);
                    case REQ_TYPE.DATA_PROVIDER:
                        m_Store.SysInfo.m_nLanguage = ((SystemInfo)data).m_nLanguage;
                        return 0;
                    case REQ_TYPE.CONFIG_INITIALIZE:
                        m_Store.m_lstConfig = new List<BaseConfig> { new SystemInfo() };
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    case REQ_TYPE.CONFIG_EXPORT:
                        m_Store.Export(((CfgExport)data).m_strFileName);
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    case REQ_TYPE.CONFIG_IMPORT:
                        m_Store.Import(((CfgImport)data).m_strFileName);
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    case REQ_TYPE.CONN:
                        return LogIn(ReqObj, (LogInInfo)data);
                    case REQ_TYPE.DISCONN:
                        m_dicSession.Remove(ReqObj.PeekLastManType());
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    case REQ_TYPE.GET:
                    case REQ_TYPE.ADD:
                    case REQ_TYPE.UPDATE:
                    case REQ_TYPE.DELETE:
                        if (!m_dicSession.ContainsKey(ReqObj.PeekLastManType()))
                            return Answer(ReqObj, RES_CODE.UNAUTHORIZED);
                        if (ReqObj.m_nCommand != REQ_TYPE.GET)
                            return Change(ReqObj);
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.ALL)
                            return GetList(ReqObj);
                        ReqObj.m_lstData.AddRange(m_Store.m_lstConfig.Concat(m_Store.m_dicObject.Values).Select(obj => obj.Copy()));
                        ReqObj.m_lstData.AddRange(m_Store.GetSiteTables());
                        ReqObj.m_lstData.AddRange(m_Store.GetLayoutTables());
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                }
            }
            return 0;
        }

        /// <summary>
        /// The answer carries the failed log-ins of the ID; a log-in opens the session of the port
        /// it came through, which then gets the user and the group (LOGIN).
        /// </summary>
        int LogIn(RequestObj ReqObj, LogInInfo info)
        {
            BaseConfig[] arrAccount = m_Store.CheckUser(info.m_strID, info.m_strPassword);
            uint nFail;
            m_Store.m_dicLogInFail.TryGetValue(info.m_strID, out nFail);
            m_Store.m_dicLogInFail[info.m_strID] = info.m_nLogInFailCnt = (arrAccount == null) ? nFail + 1 : 0;
            if (arrAccount == null)
                return Answer(ReqObj, RES_CODE.RES_ILLEGAL_AUTHENTICATION);

            MAN_TYPE nSession = ReqObj.PeekLastManType();
            m_dicSession[nSession] = (User)arrAccount[0];
            Answer(ReqObj, RES_CODE.SUCCESS);
            EventObj EvtObj = new EventObj(EVENT_TYPE.LOGIN);
            EvtObj.m_lstData.AddRange(arrAccount.Select(config => config.Copy()));
            return OnEventEx(EvtObj, new List<MAN_TYPE> { nSession });
        }

        /// <summary>
        /// Adds, updates or deletes the objects (a new object gets its ID, a new layout its owner; a
        /// new user ID must be free; a LayoutTableInfo assigns layouts to its user group or takes
        /// them away; the federation events sent replace those kept), answers, then tells the other
        /// sessions and logs out those of a user someone else changed or deleted.
        /// </summary>
        int Change(RequestObj ReqObj)
        {
            MAN_TYPE nSender = ReqObj.PeekLastManType();
            List<User> lstUser = ReqObj.m_lstData.OfType<User>().ToList();
            if (ReqObj.m_nCommand == REQ_TYPE.ADD && lstUser.Any(user => m_Store.m_dicObject.Values.OfType<User>().Any(u => u.Name == user.Name)))
                return Answer(ReqObj, RES_CODE.DUPLICATED_ID);
            // The federation page's Apply sends the whole list of events shared, with no IDs.
            if (ReqObj.m_nCommand == REQ_TYPE.UPDATE && ReqObj.m_lstData.Any(obj => obj is FederationEventInfo))
            {
                foreach (FederationEventInfo old in m_Store.m_dicObject.Values.OfType<FederationEventInfo>().ToList())
                    m_Store.m_dicObject.Remove(old.Uuid);
            }

            foreach (BaseObj obj in ReqObj.m_lstData)
            {
                // The pages send new objects with no ID; the sender's user group owns a new layout.
                if ((ReqObj.m_nCommand == REQ_TYPE.ADD || obj is FederationEventInfo) && obj.Uuid == Guid.Empty)
                    obj.Uuid = Guid.NewGuid();
                if (ReqObj.m_nCommand == REQ_TYPE.ADD && obj is Layout)
                    ((Layout)obj).m_nOwnerShip = m_dicSession[nSender].ParentUuid;
                LayoutTableInfo info = obj as LayoutTableInfo;
                if (info != null)
                {
                    Dictionary<Guid, Guid> dicLayout;
                    if (!m_Store.m_dicLayoutAssign.TryGetValue(info.Uuid, out dicLayout))
                        m_Store.m_dicLayoutAssign[info.Uuid] = dicLayout = new Dictionary<Guid, Guid>();
                    foreach (LayoutTableInfo.LayoutAssignInfo assign in info.LayoutAssignList)
                    {
                        if (info.Operation == LayoutTableInfo.OPERATION.ADD)
                            dicLayout[assign.NodeGuid] = assign.ParentNodeGuid;
                        else
                            dicLayout.Remove(assign.NodeGuid);
                    }
                }
                else if (ReqObj.m_nCommand == REQ_TYPE.DELETE)
                {
                    m_Store.m_dicObject.Remove(obj.Uuid);
                    m_Store.RemoveUser(obj.Uuid);
                    if (obj is Recorder)
                        m_Store.RemoveUnitsUnder(obj.Uuid);
                }
                else if (obj is User)
                    m_Store.AddUser(obj.Name, ((User)obj).m_strPassword, ((User)obj).Copy(), (UserGroup)m_Store.m_dicObject[obj.ParentUuid]);
                else
                    m_Store.m_dicObject[obj.Uuid] = obj.Copy();
            }
            Answer(ReqObj, RES_CODE.SUCCESS);

            EventObj EvtObj = new EventObj(ReqObj.m_nCommand == REQ_TYPE.ADD ? EVENT_TYPE.UNIT_ADD :
                (ReqObj.m_nCommand == REQ_TYPE.UPDATE ? EVENT_TYPE.UNIT_UPDATE : EVENT_TYPE.UNIT_DELETE), SUB_EVENT_TYPE.NONE);
            EvtObj.m_lstData.AddRange(ReqObj.m_lstData);
            OnEventEx(EvtObj, m_dicSession.Keys.Where(nType => nType != nSender).ToList());

            if (ReqObj.m_nCommand == REQ_TYPE.ADD)
                return 0;
            List<MAN_TYPE> lstLogOut = m_dicSession.Where(kv => kv.Key != nSender && lstUser.Any(u => u.Uuid == kv.Value.Uuid)).Select(kv => kv.Key).ToList();
            EventObj LogOut = new EventObj(EVENT_TYPE.LOGOUT);
            LogOut.m_lstData.Add(new Log { m_strUser = m_dicSession[nSender].Name });
            OnEventEx(LogOut, lstLogOut);
            lstLogOut.ForEach(nType => m_dicSession.Remove(nType));
            return 0;
        }

        /// <summary>
        /// The federation page's lists: the other sites' requests to federate and the events they
        /// share, as the server holds them, and a camera's preset groups (none are held: the
        /// PresetGroupCtrl sent); other lists go unanswered.
        /// </summary>
        int GetList(RequestObj ReqObj)
        {
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_PRESET_GROUP_LIST)
                return Answer(ReqObj, RES_CODE.SUCCESS);
            Type kind = (ReqObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_REQUEST) ? typeof(FederationSiteRequestInfo) :
                (ReqObj.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_EVENT_LIST) ? typeof(FederationEventInfo) : null;
            if (kind == null)
                return 0;
            ReqObj.m_lstData.AddRange(m_Store.m_dicObject.Values.Where(obj => obj.GetType() == kind).Select(obj => obj.Copy()));
            return Answer(ReqObj, RES_CODE.SUCCESS);
        }

        int Answer(RequestObj ReqObj, RES_CODE nResCode)
        {
            ReqObj.m_nResCode = nResCode;
            return OnResponseEx(ReqObj);
        }
    }
}
