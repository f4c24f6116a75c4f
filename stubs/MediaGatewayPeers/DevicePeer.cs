// Stand-in for the cameras and recorders behind the media gateway's device ports: MON (channel,
// monitoring, PTZ and device-management managers, the external response side) and REC (recording
// servers, storage, licences). A media open starts a stream of generated, numbered frames at the
// profile's frame rate, one stream per gateway agent, until it is closed; pause, speed and seek
// act on it. PTZ commands move a stored position or preset, talk data is counted, recorder
// settings and record schedules are kept per recorder, and motion or alarm events can be raised.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using DataCenterLib;
using XmlLib;

namespace MediaGatewayPeers
{
    public class DevicePeer : BaseMan
    {
        /// <summary>
        /// The stream of one camera profile, as the gateway's agent (m_nAgentMID) asked for it.
        /// </summary>
        class Stream
        {
            public uint m_nAgentMID;
            public Guid m_CamUuid;
            public int m_nFps;
            public int m_nSpeed = 1;
            public uint m_nFrame;
            public DateTime m_tPosition = DateTime.UtcNow;
            public bool m_bRun = true;
            public bool m_bPaused;
            public bool m_bStalled;
            public List<RequestObj> m_lstOpen = new List<RequestObj>();
        }

        /// <summary>
        /// What a camera holds: its PTZ position, its preset and the talk data it was sent.
        /// </summary>
        public class CameraState
        {
            public int m_nPan;
            public int m_nTilt;
            public uint m_nPreset;
            public int m_nTalkBytes;
        }

        private Dictionary<Guid, CameraEx> m_dicCamera = new Dictionary<Guid, CameraEx>();
        private Dictionary<uint, Stream> m_dicStream = new Dictionary<uint, Stream>();
        private Dictionary<uint, uint> m_dicMediaAgent = new Dictionary<uint, uint>();
        public Dictionary<Guid, CameraState> m_dicState = new Dictionary<Guid, CameraState>();
        public Dictionary<Guid, Dictionary<string, MsSchedule>> m_dicSchedule = new Dictionary<Guid, Dictionary<string, MsSchedule>>();
        public List<string> m_lstLog = new List<string>();

        public DevicePeer(List<BaseObj> lstInventory)
        {
            m_nManType = MAN_TYPE.MON;
            AddInput(new IManInput { m_nManType = MAN_TYPE.MON, m_nDestManType = MAN_TYPE.SYS, m_BaseMan = this });
            AddInput(new IManInput { m_nManType = MAN_TYPE.REC, m_nDestManType = MAN_TYPE.SYS, m_BaseMan = this });
            foreach (CameraEx camera in lstInventory.OfType<CameraEx>())
            {
                m_dicCamera.Add(camera.Uuid, camera);
                m_dicState.Add(camera.Uuid, new CameraState());
            }
        }

        public void Log(string strLine)
        {
            lock (m_lstLog)
                m_lstLog.Add(strLine);
            Console.WriteLine("DEV " + strLine);
        }

        /// <summary>
        /// "RAISE event uuid" raises a device event, "STALL uuid" makes the camera's streams stop
        /// sending while they stay open. False for any other line.
        /// </summary>
        public bool Command(string strLine)
        {
            string[] arrWord = strLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrWord.Length == 3 && arrWord[0] == "RAISE")
            {
                Raise((EVENT_TYPE)Enum.Parse(typeof(EVENT_TYPE), arrWord[1]), new Guid(arrWord[2]));
                return true;
            }
            if (arrWord.Length == 2 && arrWord[0] == "STALL")
            {
                lock (m_dicStream)
                {
                    foreach (Stream stream in m_dicStream.Values.Where(s => s.m_CamUuid == new Guid(arrWord[1])))
                        stream.m_bStalled = true;
                }
                Log("camera " + arrWord[1] + " stalls");
                return true;
            }
            return false;
        }

        public void Raise(EVENT_TYPE nEvent, Guid uuid)
        {
            EventObj EvtObj = new EventObj(nEvent);
            EvtObj.m_Uuid = uuid;
            EvtObj.m_tDeviceEvent = CommUtil.ConvertDateTimeToTimeT(DateTime.UtcNow);
            Log(string.Format("raises {0} on {1}", nEvent, uuid));
            GetInputSink(MAN_TYPE.SYS).OnEvent(EvtObj);
        }

        /// <summary>
        /// A media open is answered by its stream with the first frame; every other request is
        /// answered at once.
        /// </summary>
        public override int Request(ref RequestObj ReqObj)
        {
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.OPEN_MEDIA:
                case REQ_TYPE.MEDIA_CONTROL:
                    OpenStream(ReqObj);
                    return 0;
                case REQ_TYPE.CLOSE_MEDIA:  // also MEDIA_CONTROL_CLOSE
                    CloseStream((MediaReq)ReqObj.m_lstData[0]);
                    break;
                case REQ_TYPE.CONTROL_MEDIA:
                    ControlStream((MediaCtrl)ReqObj.m_lstData[0]);
                    break;
                case REQ_TYPE.PTZ_CONTROL:
                case REQ_TYPE.REQ_PTZ_CONTROL:
                case REQ_TYPE.REQ_PTZ:
                    MovePtz((PtzCtrl)ReqObj.m_lstData[0]);
                    break;
                case REQ_TYPE.REQ_START_STREAM:
                    Log("talk starts on camera " + ((MediaTalkCtrl)ReqObj.m_lstData[0]).m_lstEntry[0].m_Uuid);
                    break;
                case REQ_TYPE.REQ_SEND_DATA:
                    TakeTalkData((MediaTalkCtrl)ReqObj.m_lstData[0]);
                    break;
                case REQ_TYPE.REDIRECT:     // also REQ_MEDIA_SERVER_CONFIG
                    Configure((MediaServerConfig)ReqObj.m_lstData[0]);
                    break;
                case REQ_TYPE.SEARCH_OPEN_ARCHIVE:
                    SearchTime search = (SearchTime)ReqObj.m_lstData[0];
                    Log(string.Format("recorder {0} searches {1}-{2:00}-{3:00} (DST {4}) to {5}-{6:00}-{7:00} (DST {8})", search.Uuid,
                        search.m_tStart.wYear, search.m_tStart.wMonth, search.m_tStart.wDay, search.m_tStart.bDST,
                        search.m_tEnd.wYear, search.m_tEnd.wMonth, search.m_tEnd.wDay, search.m_tEnd.bDST));
                    break;
                default:
                    Log(string.Format("takes {0}/{1}", ReqObj.m_nCommand, ReqObj.m_nSubCommand));
                    break;
            }
            return OnResponseEx(ReqObj);
        }

        public override int OnEvent(EventObj EvtObj)
        {
            Log(string.Format("event {0}/{1}", EvtObj.m_nCommand, EvtObj.m_nSubCommand));
            return 0;
        }

        private void OpenStream(RequestObj ReqObj)
        {
            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            lock (m_dicStream)
            {
                if (MedReq.m_nMediaID != 0)
                    m_dicMediaAgent[MedReq.m_nMediaID] = MedReq.m_nAgentMID;

                Stream stream;
                if (!m_dicStream.TryGetValue(MedReq.m_nAgentMID, out stream))
                {
                    stream = new Stream { m_nAgentMID = MedReq.m_nAgentMID, m_CamUuid = MedReq.Uuid };
                    VideoProfileInfo info = m_dicCamera[MedReq.Uuid].GetVideoProfileInfo(MedReq.m_nProfile);
                    stream.m_nFps = info == null ? 1 : Math.Max(1, (int)info.m_nFrameRateCap);
                    m_dicStream.Add(stream.m_nAgentMID, stream);
                    new Thread(() => RunStream(stream)) { IsBackground = true }.Start();
                    Log(string.Format("stream {0} opens: camera {1} profile {2} at {3} fps", stream.m_nAgentMID, stream.m_CamUuid, MedReq.m_nProfile, stream.m_nFps));
                }
                stream.m_lstOpen.Add(ReqObj);
            }
        }

        private void RunStream(Stream stream)
        {
            while (true)
            {
                Thread.Sleep(1000 / (stream.m_nFps * stream.m_nSpeed));
                List<RequestObj> lstOpen;
                lock (m_dicStream)
                {
                    if (!stream.m_bRun)
                        return;
                    lstOpen = new List<RequestObj>(stream.m_lstOpen);
                    stream.m_lstOpen.Clear();
                }
                foreach (RequestObj ReqObj in lstOpen)
                {
                    Log(string.Format("stream {0} answers the open of media {1}", stream.m_nAgentMID, ((MediaReq)ReqObj.m_lstData[0]).m_nMediaID));
                    OnResponseEx(ReqObj);
                }
                if (stream.m_bPaused || stream.m_bStalled)
                    continue;

                MediaObj MedObj = new MediaObj { m_Uuid = stream.m_CamUuid, m_nMediaID = stream.m_nAgentMID, m_nStreamType = STREAM_TYPE.LIVE };
                MedObj.m_lstFrame.Add(new VideoFrame { nMediaType = MEDIA_TYPE.VIDEO, m_nFrameType = FRAME_TYPE.I_FRAME, m_nTimeStamp = ++stream.m_nFrame, m_tRecTime = ToSystemTime(stream.m_tPosition) });
                stream.m_tPosition = stream.m_tPosition.AddMilliseconds(1000 / stream.m_nFps);
                GetInputSink(MAN_TYPE.SYS).OnMedia(MedObj);
            }
        }

        private void CloseStream(MediaReq MedReq)
        {
            lock (m_dicStream)
            {
                Stream stream;
                if (!m_dicStream.TryGetValue(MedReq.m_nAgentMID, out stream))
                    return;
                stream.m_bRun = false;
                m_dicStream.Remove(MedReq.m_nAgentMID);
            }
            Log(string.Format("stream {0} closes", MedReq.m_nAgentMID));
        }

        /// <summary>
        /// Stop pauses, start resumes (at the time given, if any) and fast-forward sets the speed.
        /// The answer names the stream, that is, the gateway's agent.
        /// </summary>
        private void ControlStream(MediaCtrl MedCtrl)
        {
            lock (m_dicStream)
            {
                uint nAgentMID;
                Stream stream;
                if (!m_dicMediaAgent.TryGetValue(MedCtrl.m_nMediaID, out nAgentMID) || !m_dicStream.TryGetValue(nAgentMID, out stream))
                    return;

                if (MedCtrl.m_nControl == MEDIA_CONTROL.MEDIA_CONTROL_STOP)
                    stream.m_bPaused = true;
                else if (MedCtrl.m_nControl == MEDIA_CONTROL.MEDIA_CONTROL_START)
                    stream.m_bPaused = false;
                else if (MedCtrl.m_nControl == MEDIA_CONTROL.FF)
                    stream.m_nSpeed = Math.Max(1, MedCtrl.m_nSpeed);
                if (MedCtrl.m_tStart.wYear != 0)
                    stream.m_tPosition = new DateTime(MedCtrl.m_tStart.wYear, MedCtrl.m_tStart.wMonth, MedCtrl.m_tStart.wDay, MedCtrl.m_tStart.wHour, MedCtrl.m_tStart.wMinute, MedCtrl.m_tStart.wSecond);
                MedCtrl.m_nMediaID = nAgentMID;
                Log(string.Format("stream {0} control {1}: speed {2}, paused {3}, at {4:s}", nAgentMID, MedCtrl.m_nControl, stream.m_nSpeed, stream.m_bPaused, stream.m_tPosition));
            }
        }

        private void MovePtz(PtzCtrl ptz)
        {
            CameraState state = m_dicState[ptz.Uuid];
            lock (state)
            {
                if (ptz.m_nCommand == PTZ_COMMAND.LEFT_RIGHT || ptz.m_nCommand == PTZ_COMMAND.PTZ_CMD_AUTO)
                    state.m_nPan += ptz.m_nAction == PTZ_ACTION.PTZ_LEFT ? -1 : ptz.m_nAction == PTZ_ACTION.STOP ? 0 : 1;
                else if (ptz.m_nCommand == PTZ_COMMAND.UP_DOWN)
                    state.m_nTilt += ptz.m_nAction == PTZ_ACTION.PTZ_DOWN ? -1 : ptz.m_nAction == PTZ_ACTION.STOP ? 0 : 1;
                else if (ptz.m_nCommand == PTZ_COMMAND.MOVE)
                    state.m_nPreset = ptz.m_lstItem[0].m_nIndex;
                else if (ptz.m_nCommand == PTZ_COMMAND.INIT)
                    state.m_nPreset = 0;
                Log(string.Format("camera {0} ptz {1}/{2}: pan {3}, tilt {4}, preset {5}", ptz.Uuid, ptz.m_nCommand, ptz.m_nAction, state.m_nPan, state.m_nTilt, state.m_nPreset));
            }
        }

        private void TakeTalkData(MediaTalkCtrl TalkCtrl)
        {
            CameraState state = m_dicState[TalkCtrl.m_lstEntry[0].m_Uuid];
            lock (state)
            {
                state.m_nTalkBytes += TalkCtrl.m_btFrameData.Length;
                Log(string.Format("camera {0} plays {1} talk bytes ({2} in all, {3})", TalkCtrl.m_lstEntry[0].m_Uuid, TalkCtrl.m_btFrameData.Length, state.m_nTalkBytes, TalkCtrl.m_nCodec));
            }
        }

        /// <summary>
        /// A recorder's record schedules: a get answers with them all, set and update store the one
        /// sent, delete removes it. Other settings are taken as they come.
        /// </summary>
        private void Configure(MediaServerConfig config)
        {
            lock (m_dicSchedule)
            {
                Dictionary<string, MsSchedule> dicSchedule;
                if (!m_dicSchedule.TryGetValue(config.Uuid, out dicSchedule))
                    m_dicSchedule.Add(config.Uuid, dicSchedule = new Dictionary<string, MsSchedule>());

                MSCfgCmd nCmd = (MSCfgCmd)config.m_nMsCommand;
                if (config.m_nMsSubCommand == (uint)MSCfgItemSel.CFG_ITEM_RECORD_SCHEDULE)
                {
                    if (nCmd == MSCfgCmd.CFG_LAN_CMD_GET)
                    {
                        config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { MsSchedule = dicSchedule.Values.ToArray() });
                        Log(string.Format("recorder {0} reports {1} record schedule(s)", config.Uuid, dicSchedule.Count));
                        return;
                    }
                    MsSchedule schedule = XMLSerializeManager.DeserializeObject<MsSchedule>(config.m_strXmlData);
                    if (nCmd == MSCfgCmd.CFG_LAN_CMD_DEL)
                        dicSchedule.Remove(schedule.GUID);
                    else
                        dicSchedule[schedule.GUID] = schedule;
                    Log(string.Format("recorder {0} {1} schedule {2} revision {3}", config.Uuid, nCmd, schedule.GUID, schedule.RevisionNumber));
                }
                else
                {
                    Log(string.Format("recorder {0} {1} setting {2}", config.Uuid, nCmd, (MSCfgItemSel)config.m_nMsSubCommand));
                }
                config.m_strXmlData = null;
            }
        }

        private static SYSTEM_TIME ToSystemTime(DateTime time)
        {
            return new SYSTEM_TIME { wYear = (ushort)time.Year, wMonth = (ushort)time.Month, wDay = (ushort)time.Day, wHour = (ushort)time.Hour, wMinute = (ushort)time.Minute, wSecond = (ushort)time.Second };
        }
    }
}
