// Stands in for the management server and its database as the client's system manager reaches them
// on the bus: the peer managers behind its DB ports (DATABASE, which DB_ACCESS, DB_MAN and DATAMAN
// alias, and MAN_LOG, COMMAND_MAN). A ServerStore holds what the server holds: its users with their
// passwords (a wrong password is refused), the client's local DB (system info and configs), the
// objects the clients add, the event-type table and the log. Recorders are connected through the
// DeviceTable of the network. One peer is joined to each port; all answer from the same store.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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

        public ServerStore(DeviceTable devices)
        {
            m_Devices = devices;
            m_EventTable.Init();
        }

        public void AddUser(string strID, string strPassword, User user, UserGroup group)
        {
            m_dicUser[strID] = Tuple.Create(strPassword, user, group);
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

        public ManagementServerPeer(ServerStore store)
        {
            m_nManType = MAN_TYPE.DATABASE;
            m_Store = store;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            BaseObj data = (ReqObj.m_lstData.Count > 0) ? ReqObj.m_lstData[0] : null;
            lock (m_Store)
            {
                switch (ReqObj.m_nCommand)
                {
                    case REQ_TYPE.OBJECT_GET:
                        // The local DB load is answered in place.
                        ReqObj.m_lstData.AddRange(m_Store.m_lstConfig);
                        return 0;
                    case REQ_TYPE.EVENT_TABLE:
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.EVENT_GET_TABLE)
                            return 0;
                        ReqObj.m_lstData.Add(m_Store.m_EventTable);
                        return 0;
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
                }
            }
            return 0;
        }

        int Answer(RequestObj ReqObj, RES_CODE nResCode)
        {
            ReqObj.m_nResCode = nResCode;
            return OnResponseEx(ReqObj);
        }
    }
}
