// Stands in for what the client's viewer manager reaches on its DATABASE port when it hosts the
// panels of 003 (MenuComponent): the client's system manager and, behind it, the management
// server and the devices. It answers from the DataCenter it is given, which it changes as the
// server would: connecting or disconnecting a recorder sets the status of the recorder and its
// channels and raises DEVICE_EVENT / DEVICE_DISCONNECT_EVENT, and the built-in test's
// EVENT_CAM_RECOVERY / EVENT_CAM_BIT_FAIL_STATUS for its cameras; an alarm output switched sets the
// relay's ALARM_OUTPUT bit and raises EVT_ALARM_STATUS; search authority is granted on connected
// recorders only; AUX outputs and day/night modes are kept on the cameras; favorites are stored
// as configs; the BIT query is answered with the recorders. The requests are kept in m_lstRequest.
using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;

namespace MenuServer
{
    public class MenuServerPeer : BaseMan
    {
        /// <summary>
        /// The day/night mode (0 colour, 1 black and white, 2 auto) of each camera; AUX outputs
        /// are kept under "AUX" + index, 1 on and 2 off.
        /// </summary>
        public const string DAY_NIGHT_KEY = "DAY_NIGHT";

        public DataCenter m_DataCenter;
        public List<RequestObj> m_lstRequest = new List<RequestObj>();
        /// <summary>
        /// Where the requests and events are written, one line each; null writes nothing.
        /// </summary>
        public TextWriter m_Log;

        public MenuServerPeer(DataCenter dataCenter)
        {
            m_nManType = MAN_TYPE.DATABASE;
            m_DataCenter = dataCenter;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            m_lstRequest.Add(ReqObj);
            Write("request {0} {1}", ReqObj.m_nCommand, ReqObj.m_nSubCommand);
            BaseObj data = ReqObj.m_lstData.Count > 0 ? ReqObj.m_lstData[0] : null;
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.RECONNECT:
                case REQ_TYPE.RDX_CONNECT:
                case REQ_TYPE.Device_Connect:
                case REQ_TYPE.CHANGE_CHANNEL_INFO:
                case REQ_TYPE.DISCONNECT:
                case REQ_TYPE.DEVICE_DISABLE:
                case REQ_TYPE.Device_Disconnect:
                case REQ_TYPE.PUT_CHANNEL:
                    return Connect(ReqObj, !((BaseUnit)data).Disable);
                case REQ_TYPE.SET_ALARM:
                case REQ_TYPE.ALARM_OUT:
                    {
                        Relay relay = m_DataCenter.GetChannel(data.Uuid) as Relay;
                        if (relay == null)
                            return Answer(ReqObj, RES_CODE.UNAVAILABLE_UNIT);
                        if (((AlarmOutCtrl)data).m_nStatus == 1)
                            relay.Status |= ENTITY_STATUS.ALM_NOW;
                        else
                            relay.Status &= ~ENTITY_STATUS.ALM_NOW;
                        Answer(ReqObj, RES_CODE.SUCCESS);
                        return Raise(EVENT_TYPE.EVT_ALARM_STATUS, SUB_EVENT_TYPE.NONE, relay);
                    }
                case REQ_TYPE.DS_AUTHORITY_CONTROL:
                    {
                        // Search authority on a recorder: given while it is connected; a release
                        // is always taken.
                        BaseUnit recorder = m_DataCenter.GetChannel(data.Uuid);
                        bool bConnected = recorder != null && (recorder.Status & ENTITY_STATUS.CONNECTED) != 0;
                        return Answer(ReqObj, bConnected || ReqObj.m_nSubCommand == SUB_REQ_TYPE.AUTH_GET_SREAM_FAILOVER ? RES_CODE.SUCCESS : RES_CODE.ERR_CONNECT);
                    }
                case REQ_TYPE.AUX_Control_Set:
                    foreach (ExtAuxCtrl.ListItem item in ((ExtAuxCtrl)data).m_lstItem)
                        SetCameraParam(data.Uuid, "AUX" + item.m_nIndex, item.m_nStatus);
                    return Answer(ReqObj, RES_CODE.SUCCESS);
                case REQ_TYPE.Day_Night_Ctrl_Set:
                    {
                        // An empty Uuid sets every camera.
                        int nMode = ((DayNightCtrl)data).m_nMode;
                        if (data.Uuid != Guid.Empty)
                            SetCameraParam(data.Uuid, DAY_NIGHT_KEY, nMode);
                        else
                        {
                            foreach (BaseUnit camera in m_DataCenter.GetChannelList(CHANNEL_TYPE.CAMERA))
                                SetCameraParam(camera.Uuid, DAY_NIGHT_KEY, nMode);
                        }
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    }
                case REQ_TYPE.CLOSE_METADATA:
                    return Answer(ReqObj, RES_CODE.SUCCESS);
                case REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE:
                    ReqObj.m_lstData.AddRange(m_DataCenter.GetChannelList(CHANNEL_TYPE.RECORDER));
                    return Answer(ReqObj, RES_CODE.SUCCESS);
                case REQ_TYPE.ADD_OBJ:
                case REQ_TYPE.SET_OBJ:
                    {
                        BaseConfig config = (BaseConfig)data;
                        m_DataCenter.AddConfig(ref config);
                        return Answer(ReqObj, RES_CODE.SUCCESS);
                    }
                case REQ_TYPE.DEL_OBJ:
                    m_DataCenter.DeleteConfig(data.Uuid);
                    return Answer(ReqObj, RES_CODE.SUCCESS);
            }
            return 0;
        }

        /// <summary>
        /// Tells the managers joined here about a device (EVENT_CAM_BIT_FAIL_STATUS,
        /// EVENT_CAM_RECOVERY, ...).
        /// </summary>
        public int Raise(EVENT_TYPE nEvent, SUB_EVENT_TYPE nSubEvent, params BaseObj[] arrData)
        {
            Write("event {0} {1}", nEvent, nSubEvent);
            EventObj EvtObj = new EventObj(nEvent, nSubEvent);
            EvtObj.m_nResCode = RES_CODE.SUCCESS;
            EvtObj.m_lstData.AddRange(arrData);
            return OnEventEx(EvtObj);
        }

        /// <summary>
        /// A recorder connected (or disabled) takes its channels with it.
        /// </summary>
        int Connect(RequestObj ReqObj, bool bConnect)
        {
            BaseUnit recorder = m_DataCenter.GetChannel(ReqObj.m_lstData[0].Uuid);
            if (!(recorder is Recorder))
                return Answer(ReqObj, RES_CODE.UNAVAILABLE_UNIT);
            List<BaseUnit> lstUnit = m_DataCenter.GetChannelWithSubChannels(recorder.Uuid);
            foreach (BaseUnit unit in lstUnit)
            {
                unit.Disable = !bConnect;
                unit.Status = bConnect ? (unit.Status | ENTITY_STATUS.CONNECTED) & ~ENTITY_STATUS.DISCONNECTED : ENTITY_STATUS.DISCONNECTED;
            }
            ReqObj.m_lstData = new List<BaseObj>(lstUnit);
            Answer(ReqObj, RES_CODE.SUCCESS);
            Raise(bConnect ? EVENT_TYPE.DEVICE_EVENT : EVENT_TYPE.DEVICE_DISCONNECT_EVENT, SUB_EVENT_TYPE.NONE, lstUnit.ToArray());
            return Raise(bConnect ? EVENT_TYPE.EVENT_CAM_RECOVERY : EVENT_TYPE.EVENT_CAM_BIT_FAIL_STATUS, SUB_EVENT_TYPE.NONE, lstUnit.ToArray());
        }

        void SetCameraParam(Guid uuid, string strKey, object value)
        {
            BaseUnit camera = m_DataCenter.GetChannel(uuid);
            if (camera is Camera)
            {
                camera.m_lstTempParam[strKey] = value.ToString();
                Write("{0} {1} = {2}", camera.Name, strKey, value);
            }
        }

        int Answer(RequestObj ReqObj, RES_CODE nResCode)
        {
            Write("answer {0} {1}", ReqObj.m_nCommand, nResCode);
            ReqObj.m_nResCode = nResCode;
            return OnResponseEx(ReqObj);
        }

        void Write(string strFormat, params object[] args)
        {
            if (m_Log != null)
                m_Log.WriteLine(strFormat, args);
        }
    }
}
