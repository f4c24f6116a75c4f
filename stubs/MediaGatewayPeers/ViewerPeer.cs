// Stand-in for a viewer client on the media gateway's VIEW port (CLIENT, CONSOLE, CON). It takes one
// request a line (command, sub-command, then a target uuid if any and name=value parameters, all
// named as in the enums), sends it as a client would, prints every response and event it gets, and
// counts the media frames each of its tokens (media IDs) receives. It knows the installation's
// units, as a client that has loaded them from the management server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;

namespace MediaGatewayPeers
{
    public class ViewerPeer : BaseMan
    {
        private Dictionary<Guid, BaseUnit> m_dicUnit = new Dictionary<Guid, BaseUnit>();
        public List<RequestObj> m_lstResponse = new List<RequestObj>();
        public List<EventObj> m_lstEvent = new List<EventObj>();
        public Dictionary<uint, int> m_dicFrame = new Dictionary<uint, int>();

        public ViewerPeer(List<BaseObj> lstInventory)
        {
            m_nManType = MAN_TYPE.VIEW;
            AddInput(new IManInput { m_nManType = MAN_TYPE.VIEW, m_nDestManType = MAN_TYPE.SYS, m_BaseMan = this });
            foreach (BaseUnit unit in lstInventory.OfType<BaseUnit>())
                m_dicUnit[unit.Uuid] = unit;
        }

        /// <summary>
        /// Sends the request of one line and gives it back as it stands after sending; the line
        /// "FRAMES" prints the frame counts instead.
        /// </summary>
        public RequestObj Send(string strLine)
        {
            string[] arrWord = strLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrWord.Length == 0)
                return null;
            if (arrWord[0] == "FRAMES")
            {
                lock (m_dicFrame)
                    Console.WriteLine("VIEW frames: " + string.Join(", ", m_dicFrame.Select(kv => string.Format("media {0}: {1}", kv.Key, kv.Value))));
                return null;
            }

            Guid target = Guid.Empty;
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            foreach (string strWord in arrWord.Skip(2))
            {
                string[] arrPair = strWord.Split('=');
                if (arrPair.Length == 2)
                    dicParam[arrPair[0]] = arrPair[1];
                else
                    target = new Guid(strWord);
            }
            Func<string, string, string> Param = (strName, strDefault) => dicParam.ContainsKey(strName) ? dicParam[strName] : strDefault;

            RequestObj ReqObj = new RequestObj(Parse<REQ_TYPE>(arrWord[0]), arrWord.Length > 1 ? Parse<SUB_REQ_TYPE>(arrWord[1]) : SUB_REQ_TYPE.NONE);
            ReqObj.m_nSeqID = GetNextSeqID();
            ReqObj.m_nSessID = uint.Parse(Param("sess", "1"));
            ReqObj.m_nParam = int.Parse(Param("param", "0"));
            ReqObj.m_DestMan = Parse<MAN_TYPE>(Param("dest", "NONE"));

            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.OPEN_MEDIA:
                case REQ_TYPE.CLOSE_MEDIA:
                    ReqObj.m_lstData.Add(new MediaReq
                    {
                        Uuid = target,
                        m_nProfile = uint.Parse(Param("profile", "1")),
                        m_nMediaID = uint.Parse(Param("media", "0")),
                        m_nStreamType = Parse<STREAM_TYPE>(Param("stream", "LIVE")),
                        m_nPtclType = Parse<MEDIA_PROTOCOL_TYPE>(Param("ptcl", "RAWDATA")),
                        m_nTranscoderProfile = Parse<TRANSCODER_PROFILE_TYPE>(Param("transcoder", "UNKNOWN")),
                    });
                    break;
                case REQ_TYPE.CONTROL_MEDIA:
                    ReqObj.m_lstData.Add(new MediaCtrl
                    {
                        Uuid = target,
                        m_nMediaID = uint.Parse(Param("media", "0")),
                        m_nControl = Parse<MEDIA_CONTROL>(Param("control", "CTRL_NONE")),
                        m_nSpeed = int.Parse(Param("speed", "1")),
                        m_tStart = ParseTime(Param("seek", null)),
                    });
                    break;
                case REQ_TYPE.PTZ_CONTROL:
                    ReqObj.m_lstData.Add(new PtzCtrl { Uuid = target, m_nCommand = Parse<PTZ_COMMAND>(Param("cmd", "ACTION")), m_nAction = Parse<PTZ_ACTION>(Param("action", "STOP")) });
                    if (dicParam.ContainsKey("presets"))
                    {
                        PresetGroupCtrl presetGroup = new PresetGroupCtrl { m_CamUuid = target, m_nPresetDuration = int.Parse(Param("duration", "10")) };
                        presetGroup.m_lstPresetIdx.AddRange(dicParam["presets"].Split(',').Select(int.Parse));
                        ReqObj.m_lstData.Add(presetGroup);
                    }
                    break;
                case REQ_TYPE.TALK_ACTION:
                    ReqObj.m_lstData.Add(new TalkInfo { m_CameraUuid = target, m_nIndex = uint.Parse(Param("index", "1")) });
                    break;
                case REQ_TYPE.SEARCH_OPEN_ARCHIVE:
                    ReqObj.m_lstData.Add(new SearchTime { Uuid = target, m_tStart = ParseTime(Param("start", null)), m_tEnd = ParseTime(Param("end", null)) });
                    break;
                case REQ_TYPE.REQ_MEDIA_SERVER_CONFIG:
                    ReqObj.m_lstData.Add(new MediaServerConfig
                    {
                        Uuid = target,
                        m_nMsCommand = (uint)Parse<MSCfgCmd>(Param("ms", "CFG_LAN_CMD_GET")),
                        m_nMsSubCommand = (uint)Parse<MSCfgItemSel>(Param("item", "CFG_ITEM_RECORD_SCHEDULE")),
                    });
                    break;
                case REQ_TYPE.REQ_VIDEO_PROFILE:
                    VideoProfile videoProfile = new VideoProfile();
                    videoProfile.m_lstUuid.Add(target);
                    ReqObj.m_lstData.Add(videoProfile);
                    break;
                default:
                    // Other requests carry the target unit, as a copy changed by the parameters.
                    BaseUnit unit;
                    if (m_dicUnit.TryGetValue(target, out unit))
                    {
                        unit = (BaseUnit)ManagementServerPeer.Copy(unit);
                        unit.Uuid = new Guid(Param("uuid", unit.Uuid.ToString()));
                        unit.ParentUuid = new Guid(Param("parent", unit.ParentUuid.ToString()));
                        unit.Name = Param("name", unit.Name);
                        m_dicUnit[unit.Uuid] = unit;
                        ReqObj.m_lstData.Add(unit);
                    }
                    break;
            }

            int nRet = RequestEx(ref ReqObj, MAN_TYPE.SYS);
            Console.WriteLine("VIEW sent {0}/{1} seq {2}: ret {3}, res {4}: {5}", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, nRet, ReqObj.m_nResCode, Describe(ReqObj.m_lstData));
            return ReqObj;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            Console.WriteLine("VIEW request {0}/{1}: {2}", ReqObj.m_nCommand, ReqObj.m_nSubCommand, Describe(ReqObj.m_lstData));
            return 0;
        }

        public override int OnResponse(RequestObj ResObj)
        {
            lock (m_lstResponse)
                m_lstResponse.Add(ResObj.Copy());
            Console.WriteLine("VIEW response {0}/{1} seq {2}: res {3}: {4}", ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nResCode, Describe(ResObj.m_lstData));
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            lock (m_lstEvent)
                m_lstEvent.Add(EvtObj);
            Console.WriteLine("VIEW event {0}/{1} {2}: {3}", EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, Describe(EvtObj.m_lstData));
            return 0;
        }

        public override int OnMedia(MediaObj MedObj)
        {
            lock (m_dicFrame)
            {
                int nCount;
                m_dicFrame.TryGetValue(MedObj.m_nMediaID, out nCount);
                m_dicFrame[MedObj.m_nMediaID] = nCount + MedObj.m_lstFrame.Count;
            }
            return 0;
        }

        public int FrameCount(uint nMediaID)
        {
            lock (m_dicFrame)
                return m_dicFrame.ContainsKey(nMediaID) ? m_dicFrame[nMediaID] : 0;
        }

        private static T Parse<T>(string strName)
        {
            return (T)Enum.Parse(typeof(T), strName);
        }

        /// <summary>
        /// A time such as 2024-07-01T10:00:00; none gives the empty time.
        /// </summary>
        private static SYSTEM_TIME ParseTime(string strTime)
        {
            if (strTime == null)
                return new SYSTEM_TIME();
            DateTime time = DateTime.Parse(strTime, CultureInfo.InvariantCulture);
            return new SYSTEM_TIME { wYear = (ushort)time.Year, wMonth = (ushort)time.Month, wDay = (ushort)time.Day, wHour = (ushort)time.Hour, wMinute = (ushort)time.Minute, wSecond = (ushort)time.Second };
        }

        private static string Describe(List<BaseObj> lstObj)
        {
            return string.Join("; ", lstObj.Select(Describe));
        }

        private static string Describe(BaseObj obj)
        {
            if (obj == null)
                return "null";
            string str = obj.GetType().Name + " " + obj.Uuid;
            if (obj is Camera)
                return str + " '" + ((Camera)obj).Name + "' profiles " + string.Join(",", ((Camera)obj).m_lstProfile.Where(kv => kv.Value != 0).Select(kv => kv.Key + "=" + kv.Value));
            if (obj is BaseUnit)
                return str + " '" + ((BaseUnit)obj).Name + "'";
            if (obj is MediaReq)
                return str + " media " + ((MediaReq)obj).m_nMediaID + " agent " + ((MediaReq)obj).m_nAgentMID;
            if (obj is MediaCtrl)
                return str + " media " + ((MediaCtrl)obj).m_nMediaID + " " + ((MediaCtrl)obj).m_nControl;
            if (obj is VideoProfile)
                return str + " profiles " + string.Join(", ", ((VideoProfile)obj).m_lstProfile.Select(info => string.Format("{0} {1} {2} fps flags {3}", info.m_nProfile, info.m_nVideoCodec, info.m_nFrameRateCap, info.Capability)));
            if (obj is SearchTime)
                return str + " DST " + ((SearchTime)obj).m_tStart.bDST + "/" + ((SearchTime)obj).m_tEnd.bDST;
            return str;
        }
    }
}
