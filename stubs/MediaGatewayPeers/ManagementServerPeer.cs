// Stand-in for the management server that the media gateway reports to, on the gateway's DATA port
// (SM, GLOBAL, IFSM_SERV_MAN, MAN_EX_REQ_SIDE...). It holds the gateway's inventory, read from a
// JSON file through CommonLib's JsonObjectConverter, hands it to the gateway at start, announces the
// recorders as connected and a unit's changed state, keeps its inventory in step with the gateway's
// adds and deletes, answers the record-schedule gets from its own schedule list and keeps every
// event it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Json;
using DataCenterLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MediaGatewayPeers
{
    public class ManagementServerPeer : BaseMan
    {
        /// <summary>
        /// Every message kind, so that the inventory file and the copies carry every tagged member.
        /// </summary>
        const MessageType ALL_MESSAGE = (MessageType)0x1FFF;

        public DataCenter m_DataCenter = new DataCenter();
        public List<RecordSchedule> m_lstSchedule;
        public List<RequestObj> m_lstRequest = new List<RequestObj>();
        public List<EventObj> m_lstEvent = new List<EventObj>();

        public ManagementServerPeer(string strFile)
        {
            m_nManType = MAN_TYPE.DATA;
            AddInput(new IManInput { m_nManType = MAN_TYPE.DATA, m_nDestManType = MAN_TYPE.SYS, m_BaseMan = this });

            foreach (BaseObj obj in ReadInventory(strFile))
                Store(obj);
            m_lstSchedule = JObject.Parse(File.ReadAllText(strFile))["RecordSchedules"].ToObject<List<RecordSchedule>>(JsonSerializer.Create(GetSettings(false)));
        }

        /// <summary>
        /// The units and entities of the file's "Units" list; a camera comes as the gateway's CameraEx
        /// holding the VideoProfileInfo entries of the list that name it.
        /// </summary>
        public static List<BaseObj> ReadInventory(string strFile)
        {
            List<BaseObj> lstObj = JObject.Parse(File.ReadAllText(strFile))["Units"].ToObject<List<BaseObj>>(JsonSerializer.Create(GetSettings(true)));
            List<VideoProfileInfo> lstProfile = lstObj.OfType<VideoProfileInfo>().ToList();
            List<BaseObj> lstInventory = new List<BaseObj>();
            foreach (BaseObj obj in lstObj.Except(lstProfile))
            {
                if (obj is Camera)
                {
                    CameraEx camera = new CameraEx((Camera)obj);
                    camera.ReplaceVideoProfileInfos(lstProfile.FindAll(info => info.m_nCamUuid == obj.Uuid));
                    lstInventory.Add(camera);
                }
                else
                {
                    lstInventory.Add(obj);
                }
            }
            return lstInventory;
        }

        /// <summary>
        /// A copy as another host would receive it: sent as JSON and read back. A CameraEx travels
        /// as the Camera the reader knows, with its video profiles beside it.
        /// </summary>
        public static BaseObj Copy(BaseObj obj)
        {
            JObject json = JObject.FromObject(obj, JsonSerializer.Create(GetSettings(false)));
            CameraEx camera = obj as CameraEx;
            if (camera == null)
                return json.ToObject<BaseObj>(JsonSerializer.Create(GetSettings(true)));

            json["TypeName"] = typeof(Camera).Name;
            CameraEx cameraCopy = new CameraEx(json.ToObject<Camera>(JsonSerializer.Create(GetSettings(true))));
            cameraCopy.ReplaceVideoProfileInfos(camera.GetAllVideoProfileInfos());
            return cameraCopy;
        }

        /// <summary>
        /// The converter only reads, so it goes into the reading settings alone.
        /// </summary>
        static JsonSerializerSettings GetSettings(bool bRead)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new JsonContractResolver(ALL_MESSAGE) };
            if (bRead)
                settings.Converters.Add(new JsonObjectConverter());
            return settings;
        }

        private void Store(BaseObj obj)
        {
            if (obj is BaseUnit)
            {
                BaseUnit unit = (BaseUnit)obj;
                m_DataCenter.AddChannel(ref unit);
            }
            else if (obj is BaseEntity)
            {
                BaseEntity entity = (BaseEntity)obj;
                m_DataCenter.AddEntity(ref entity);
            }
        }

        /// <summary>
        /// Hands the inventory to the gateway, then announces each recorder and its channels as
        /// connected.
        /// </summary>
        public override int StartService()
        {
            RequestObj ReqObj = new RequestObj(REQ_TYPE.ADD);
            ReqObj.m_nSeqID = GetNextSeqID();
            foreach (BaseUnit unit in m_DataCenter.GetAllChannelList())
                ReqObj.m_lstData.Add(Copy(unit));
            foreach (BaseEntity entity in m_DataCenter.GetAllEntityList())
                ReqObj.m_lstData.Add(Copy(entity));
            RequestEx(ref ReqObj, MAN_TYPE.SYS);

            foreach (BaseUnit recorder in m_DataCenter.GetChannelList(CHANNEL_TYPE.RECORDER))
            {
                EventObj EvtObj = new EventObj(EVENT_TYPE.EVT_DEVICE_CONNECT);
                EvtObj.m_Uuid = recorder.Uuid;
                EvtObj.m_nResCode = RES_CODE.RES_SUCCESS;
                foreach (BaseUnit unit in m_DataCenter.GetChannelWithSubChannels(recorder.Uuid))
                    EvtObj.m_lstData.Add(Copy(unit));
                OnEventEx(EvtObj);
            }
            return 0;
        }

        /// <summary>
        /// "STATUS uuid flags" (ENTITY_STATUS names, comma-separated): the unit's state changes
        /// here, and the gateway is told. False for any other line.
        /// </summary>
        public bool Command(string strLine)
        {
            string[] arrWord = strLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrWord.Length != 3 || arrWord[0] != "STATUS")
                return false;

            BaseUnit unit = m_DataCenter.GetChannel(new Guid(arrWord[1]));
            unit.Status = (ENTITY_STATUS)Enum.Parse(typeof(ENTITY_STATUS), arrWord[2]);
            EventObj EvtObj = new EventObj(EVENT_TYPE.EVT_OBJECT_UPDATE);
            EvtObj.m_Uuid = unit.Uuid;
            EvtObj.m_lstData.Add(Copy(unit));
            Console.WriteLine("MS {0} is now {1}", unit.Uuid, unit.Status);
            OnEventEx(EvtObj);
            return true;
        }

        /// <summary>
        /// Adds and deletes the gateway passes on change the inventory; a schedule get is answered
        /// with the central record schedules. Every request is answered.
        /// </summary>
        public override int Request(ref RequestObj ReqObj)
        {
            lock (m_lstRequest)
                m_lstRequest.Add(ReqObj);
            Console.WriteLine("MS request {0}/{1}: {2} item(s)", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_lstData.Count);

            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.ADD:
                    foreach (BaseObj obj in ReqObj.m_lstData.Where(obj => obj != null))
                        Store(Copy(obj));
                    break;
                case REQ_TYPE.REMOVE_DEVICE:
                    foreach (BaseObj obj in ReqObj.m_lstData.Where(obj => obj != null))
                        m_DataCenter.DeleteChannelWithSubChannels(obj.Uuid);
                    break;
                case REQ_TYPE.REQ_LICENSE:
                    Console.WriteLine("MS licence of {0}: activated {1}", ReqObj.m_lstData[0].Uuid, ((License)ReqObj.m_lstData[0]).lstKeyInfo[0].bActivation);
                    break;
                case REQ_TYPE.SCHEDULE_MAN:
                    ReqObj.m_lstData.Clear();
                    ReqObj.m_lstData.AddRange(m_lstSchedule);
                    ReqObj.m_nResCode = RES_CODE.SUCCESS;
                    break;
            }
            return OnResponseEx(ReqObj);
        }

        public override int OnResponse(RequestObj ResObj)
        {
            Console.WriteLine("MS response {0}/{1}: {2}", ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nResCode);
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            lock (m_lstEvent)
                m_lstEvent.Add(EvtObj);
            Console.WriteLine("MS event {0}/{1}: {2}", EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid);
            return 0;
        }
    }
}
