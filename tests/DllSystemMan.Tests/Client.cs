using System;
using System.Collections.Generic;
using ClientPeers;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using DllSystemMan;

namespace DllSystemMan.Tests
{
    /// <summary>
    /// A manager of the client's UI, or the peer behind one of SystemMan's ports: it records what
    /// reaches it.
    /// </summary>
    class Probe : BaseMan
    {
        public List<RequestObj> m_lstReq = new List<RequestObj>();
        public List<RequestObj> m_lstRes = new List<RequestObj>();
        public List<EventObj> m_lstEvt = new List<EventObj>();
        public List<uint> m_lstMediaID = new List<uint>();

        public Probe(MAN_TYPE nManType)
        {
            m_nManType = nManType;
        }

        /// <summary>
        /// Gives this manager a port to SystemMan, which accepts it.
        /// </summary>
        public void Join(SystemMan Sys)
        {
            AddInput(new IManInput { m_nManType = m_nManType, m_nDestManType = MAN_TYPE.SYSTEM_MAN, m_BaseMan = this });
            Sys.AcceptInput(GetInput(MAN_TYPE.SYSTEM_MAN));
        }

        public RequestObj Send(REQ_TYPE nCommand, SUB_REQ_TYPE nSubCommand, params BaseObj[] arrData)
        {
            RequestObj ReqObj = new RequestObj(nCommand, nSubCommand);
            ReqObj.m_lstData.AddRange(arrData);
            return Send(ReqObj);
        }

        public RequestObj Send(RequestObj ReqObj)
        {
            RequestEx(ref ReqObj, MAN_TYPE.SYSTEM_MAN);
            return ReqObj;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            m_lstReq.Add(ReqObj);
            return 0;
        }

        public override int OnResponse(RequestObj ResObj)
        {
            m_lstRes.Add(ResObj);
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            m_lstEvt.Add(EvtObj);
            return 0;
        }

        public override int OnMedia(MediaObj MedObj)
        {
            m_lstMediaID.Add(MedObj.m_nMediaID);
            return 0;
        }
    }

    /// <summary>
    /// A viewer window's form manager, as the host makes it for SHOW_VIEWER.
    /// </summary>
    class ViewerForm : BaseFormMan
    {
        public ViewerForm(MAN_TYPE nManType)
        {
            m_nManType = nManType;
            AddInput(new IManInput { m_nManType = nManType, m_nDestManType = MAN_TYPE.SYSTEM_MAN, m_BaseMan = this });
        }
    }

    /// <summary>
    /// The client's core joined as its host joins it (004's ConfigurationMan.StartService): a
    /// SystemMan of model CC, whose ports to the management server and the devices lead to the
    /// stand-ins, whose other ports lead to probes, and one UI manager that sends the requests.
    /// </summary>
    class Client : IDisposable
    {
        public readonly DeviceTable m_Devices = new DeviceTable();
        public readonly ServerStore m_Store;
        public readonly DataCenter m_DataCenter = new DataCenter();
        public readonly SystemMan m_Sys;
        public readonly Probe m_UI = new Probe(MAN_TYPE.UI_MAN);
        public readonly Dictionary<MAN_TYPE, BaseMan> m_dicPeer = new Dictionary<MAN_TYPE, BaseMan>();
        public readonly User m_User = new User(Guid.NewGuid(), Guid.Empty);
        public int m_nClose;

        public Client(params BaseConfig[] arrLocalDB)
        {
            CommUtil.SetModelType(MODEL_TYPE.CC);
            m_Store = new ServerStore(m_Devices);
            m_Store.m_lstConfig.AddRange(arrLocalDB);
            UserGroup group = new UserGroup(Guid.NewGuid(), Guid.Empty) { m_nPermission = USER_CAP.LIVE | USER_CAP.SEARCH };
            m_User.ParentUuid = group.Uuid;
            m_Store.AddUser("admin", "4321", m_User, group);

            m_Sys = new SystemMan(m_DataCenter);
            m_Sys.Fire_Close += () => m_nClose++;
            m_Sys.Fire_UpdateMouseTick += () => { };
            foreach (MAN_TYPE nType in new[] { MAN_TYPE.DATABASE, MAN_TYPE.MAN_LOG, MAN_TYPE.COMMAND_MAN })
                Join(nType, new ManagementServerPeer(m_Store));
            foreach (MAN_TYPE nType in new[] { MAN_TYPE.MAN_SEC, MAN_TYPE.SVR_EVENT, MAN_TYPE.MAN_TYPE_NETWORK, MAN_TYPE.DEVICE_MAN })
                Join(nType, new DevicePeer(m_Devices));
            foreach (MAN_TYPE nType in new[] { MAN_TYPE.VIEW, MAN_TYPE.CHANNEL, MAN_TYPE.MEDIA_PLAY, MAN_TYPE.MEDIA_GW, MAN_TYPE.CONFIG, MAN_TYPE.POMS })
                Join(nType, new Probe(nType));
            m_UI.Join(m_Sys);
            m_Sys.StartService();
        }

        /// <summary>
        /// Joins the peer to SystemMan's port towards nType; the host adds the ports Init does not.
        /// </summary>
        void Join(MAN_TYPE nType, BaseMan Peer)
        {
            if (m_Sys.GetInput(nType) == null)
                m_Sys.AddInput(new ISystemInput(m_Sys, nType));
            Peer.AcceptInput(m_Sys.GetInput(nType));
            m_dicPeer[nType] = Peer;
        }

        public Probe Peer(MAN_TYPE nType)
        {
            return (Probe)m_dicPeer[nType];
        }

        public Probe AddUI(MAN_TYPE nManType)
        {
            Probe UI = new Probe(nManType);
            UI.Join(m_Sys);
            return UI;
        }

        public RequestObj LogIn(string strPassword = "4321")
        {
            return m_UI.Send(REQ_TYPE.LOGIN, SUB_REQ_TYPE.NONE, new LogInInfo { m_strID = "admin", m_strPassword = strPassword });
        }

        /// <summary>
        /// A recorder on the network (under media gateway MgUuid) with a camera and a relay,
        /// registered by the UI; the recorder's uuid, then the camera's and the relay's.
        /// </summary>
        public Guid[] AddRecorder(Guid MgUuid)
        {
            Recorder rec = new Recorder(Guid.NewGuid(), MgUuid, RECORDER_TYPE.RECORDER) { Status = ENTITY_STATUS.CONNECTED };
            Camera cam = new Camera(Guid.NewGuid(), rec.Uuid) { Status = ENTITY_STATUS.CONNECTED,
                Capability = ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY | ENTITY_CAPABILITY.UCAP_LIVE };
            Relay relay = new Relay(Guid.NewGuid(), rec.Uuid) { Status = ENTITY_STATUS.CONNECTED };
            m_Devices.Add(rec);
            m_Devices.Add(cam);
            m_Devices.Add(relay);
            m_UI.Send(REQ_TYPE.OBJECT_ADD, SUB_REQ_TYPE.OBJECT_RECORDER, new Recorder(rec.Uuid, MgUuid, RECORDER_TYPE.RECORDER));
            return new[] { rec.Uuid, cam.Uuid, relay.Uuid };
        }

        public DevicePeer Device(MAN_TYPE nType)
        {
            return (DevicePeer)m_dicPeer[nType];
        }

        public void Dispose()
        {
            m_Sys.StopService();
            m_Sys.Release();
            m_Sys.Dispose();
        }
    }
}
