// Stands in for the cameras, recorders and relays on the network as the client's system manager
// reaches them through its device-side ports (MAN_SEC media, SVR_EVENT control, stream authority
// and gets, MAN_TYPE_NETWORK recording, DEVICE_MAN sessions). The DeviceTable is the network: each
// unit as it reports itself (status, capabilities); a unit missing from it does not answer (a get
// of it comes back UUID_NOT_FOUND). One DevicePeer is joined to each port; they share the table.
// Open streams deliver frames on PushFrames.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using Newtonsoft.Json;

namespace ClientPeers
{
    /// <summary>
    /// The devices and what they are doing.
    /// </summary>
    public class DeviceTable
    {
        public Dictionary<Guid, BaseUnit> m_dicUnit = new Dictionary<Guid, BaseUnit>();
        /// <summary>
        /// Recorders with an open session.
        /// </summary>
        public HashSet<Guid> m_setSession = new HashSet<Guid>();
        /// <summary>
        /// Open streams: the stream's media ID (the client's agent MID) and its camera.
        /// </summary>
        public Dictionary<uint, Guid> m_dicStream = new Dictionary<uint, Guid>();
        public uint m_nNextMID;
        public Dictionary<Guid, int> m_dicRelay = new Dictionary<Guid, int>();
        /// <summary>
        /// The last PTZ or image control each camera carried out.
        /// </summary>
        public Dictionary<Guid, BaseCommand> m_dicControl = new Dictionary<Guid, BaseCommand>();
        public HashSet<Guid> m_setRecording = new HashSet<Guid>();
        /// <summary>
        /// Recorders whose stream authority a client holds.
        /// </summary>
        public HashSet<Guid> m_setAuthority = new HashSet<Guid>();

        public void Add(BaseUnit unit)
        {
            m_dicUnit[unit.Uuid] = unit;
        }

        /// <summary>
        /// Opens a session: the unit takes the status and capabilities the device reports. False,
        /// with CONNFAIL, when the device is not on the network.
        /// </summary>
        public bool Connect(BaseUnit unit)
        {
            BaseUnit device;
            if (!m_dicUnit.TryGetValue(unit.Uuid, out device))
            {
                unit.Status = ENTITY_STATUS.CONNFAIL;
                return false;
            }
            unit.Status = device.Status;
            unit.Capability = device.Capability;
            m_setSession.Add(unit.Uuid);
            return true;
        }

        /// <summary>
        /// The recorder's channels as it sends them: copies, so that the client's units stay its own.
        /// </summary>
        public List<BaseObj> GetChannels(Guid recorder)
        {
            return m_dicUnit.Values.Where(unit => unit.ParentUuid == recorder)
                .Select(unit => (BaseObj)JsonConvert.DeserializeObject<BaseUnit>(JsonConvert.SerializeObject(unit, ServerStore.s_Json), ServerStore.s_Json))
                .ToList();
        }
    }

    public class DevicePeer : BaseMan
    {
        readonly DeviceTable m_Table;

        public DevicePeer(DeviceTable table)
        {
            m_nManType = MAN_TYPE.MAN_SEC;
            m_Table = table;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            BaseObj data = (ReqObj.m_lstData.Count > 0) ? ReqObj.m_lstData[0] : null;
            RES_CODE nRes = RES_CODE.SUCCESS;
            lock (m_Table)
            {
                switch (ReqObj.m_nCommand)
                {
                    case REQ_TYPE.MEDIA_OPEN:
                        {
                            MediaReq req = (MediaReq)data;
                            if (!m_Table.m_dicUnit.ContainsKey(req.Uuid))
                            {
                                nRes = RES_CODE.RES_DEVICE_DISCONNECTED;
                                break;
                            }
                            req.m_nAgentMID = ++m_Table.m_nNextMID;
                            m_Table.m_dicStream[req.m_nAgentMID] = req.Uuid;
                            break;
                        }
                    case REQ_TYPE.MEDIA_CLOSE:
                        m_Table.m_dicStream.Remove(((MediaReq)data).m_nAgentMID);
                        break;
                    case REQ_TYPE.PTZ_CONTROL:
                    case REQ_TYPE.IMAGE_CAMERA_IMG_SET:
                    case REQ_TYPE.IMAGEFOCUSING_CONTROL:
                        m_Table.m_dicControl[data.Uuid] = (BaseCommand)data;
                        break;
                    case REQ_TYPE.ALARM_OUT:
                        m_Table.m_dicRelay[data.Uuid] = ((AlarmOutCtrl)data).m_nStatus;
                        break;
                    case REQ_TYPE.DEVICE_RECORD:
                        m_Table.m_setRecording.Add(data.Uuid);
                        break;
                    case REQ_TYPE.DEVICE_EXTRNAL:
                        m_Table.m_setRecording.Remove(data.Uuid);
                        break;
                    case REQ_TYPE.SEARCH_AUTHORITY:
                        // One client at a time holds a recorder's stream authority.
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.DISCONNECT_MEDIA_SPECIFIC_COMMAND)
                            m_Table.m_setAuthority.Remove(data.Uuid);
                        else if (!m_Table.m_setAuthority.Add(data.Uuid))
                            nRes = RES_CODE.RES_NOT_AVAILABLE;
                        break;
                    case REQ_TYPE.DEVICE_DISCONN:
                        m_Table.m_setSession.Remove(data.Uuid);
                        break;
                    case REQ_TYPE.OBJECT_GET:
                        {
                            // The unit answers as it reports itself.
                            BaseUnit unit;
                            if (!m_Table.m_dicUnit.TryGetValue(data.Uuid, out unit))
                            {
                                nRes = RES_CODE.UUID_NOT_FOUND;
                                break;
                            }
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(unit.Copy());
                            break;
                        }
                    case REQ_TYPE.SET_MEDIAGATEWAY_INFO:
                        {
                            // The recorders now stream through the new gateway; nobody waits for an
                            // answer.
                            ChangeMediagatewayInfo info = (ChangeMediagatewayInfo)data;
                            foreach (ChangeMediagatewayInfo.DeviceInfo dev in info.ltDevice)
                            {
                                if (m_Table.m_dicUnit.ContainsKey(dev.m_DeviceUuid))
                                    m_Table.m_dicUnit[dev.m_DeviceUuid].ParentUuid = info.m_NewMediagatewayUuid;
                            }
                            return 0;
                        }
                    default:
                        return 0;
                }
            }
            ReqObj.m_nResCode = nRes;
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Sends one video frame on every open stream; the number of frames sent.
        /// </summary>
        public int PushFrames()
        {
            List<KeyValuePair<uint, Guid>> lstStream;
            lock (m_Table)
                lstStream = m_Table.m_dicStream.ToList();
            foreach (KeyValuePair<uint, Guid> kv in lstStream)
            {
                MediaObj MedObj = new MediaObj { m_Uuid = kv.Value, m_nMediaID = kv.Key, m_nStreamType = STREAM_TYPE.LIVE };
                MedObj.m_lstFrame.Add(new VideoFrame { m_nTimeStamp = Win32API.GetTickCount() });
                GetInputSink(MAN_TYPE.SYSTEM_MAN).OnMedia(MedObj);
            }
            return lstStream.Count;
        }
    }
}
