using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClientPeers;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using DllSystemMan;

namespace SystemManExample
{
    /// <summary>
    /// A manager of the client's viewer side: behind one of SystemMan's ports (VIEW, CHANNEL,
    /// MEDIA_PLAY, MEDIA_GW, CONFIG, POMS), or joined to SystemMan as a UI manager that sends the
    /// requests. It keeps what reaches it, prints it when the client has a log, and keeps the media
    /// ID of each frame.
    /// </summary>
    public class ViewerMan : BaseMan
    {
        public List<RequestObj> m_lstReq = new List<RequestObj>();
        public List<RequestObj> m_lstRes = new List<RequestObj>();
        public List<EventObj> m_lstEvt = new List<EventObj>();
        public List<uint> m_lstMediaID = new List<uint>();

        public ViewerMan(MAN_TYPE nManType)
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
            int nRet = RequestEx(ref ReqObj, MAN_TYPE.SYSTEM_MAN);
            Client.Print("{0} sent {1}/{2}: ret {3}, res {4}", Client.Name(m_nManType), Client.Name(ReqObj.m_nCommand), Client.Name(ReqObj.m_nSubCommand), nRet, Client.Name(ReqObj.m_nResCode));
            return ReqObj;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            m_lstReq.Add(ReqObj);
            Client.Print("{0} request {1}/{2}: {3}", Client.Name(m_nManType), Client.Name(ReqObj.m_nCommand), Client.Name(ReqObj.m_nSubCommand), Client.Describe(ReqObj.m_lstData));
            return 0;
        }

        public override int OnResponse(RequestObj ResObj)
        {
            m_lstRes.Add(ResObj);
            Client.Print("{0} answer {1}/{2}: res {3}: {4}", Client.Name(m_nManType), Client.Name(ResObj.m_nCommand), Client.Name(ResObj.m_nSubCommand), Client.Name(ResObj.m_nResCode), Client.Describe(ResObj.m_lstData));
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            m_lstEvt.Add(EvtObj);
            Client.Print("{0} event {1}/{2} {3}: {4}", Client.Name(m_nManType), Client.Name(EvtObj.m_nCommand), Client.Name(EvtObj.m_nSubCommand), EvtObj.m_Uuid, Client.Describe(EvtObj.m_lstData));
            return 0;
        }

        public override int OnMedia(MediaObj MedObj)
        {
            m_lstMediaID.Add(MedObj.m_nMediaID);
            return 0;
        }
    }

    /// <summary>
    /// A viewer window's form manager, as the client program makes it for SHOW_VIEWER
    /// (Fire_CreateViewMan): a plain window that lists and prints what reaches it.
    /// </summary>
    public class ViewerForm : BaseFormMan
    {
        readonly ListBox m_lstLine = new ListBox { Dock = DockStyle.Fill };

        public ViewerForm(MAN_TYPE nManType)
        {
            m_nManType = nManType;
            Text = "SystemManExample: " + Client.Name(nManType);
            Controls.Add(m_lstLine);
            AddInput(new IManInput { m_nManType = nManType, m_nDestManType = MAN_TYPE.SYSTEM_MAN, m_BaseMan = this });
            FormClosed += (s, e) => Print("closed");
        }

        public override int StartService()
        {
            Print("shown");
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            Print(string.Format("event {0}/{1} {2}: {3}", Client.Name(EvtObj.m_nCommand), Client.Name(EvtObj.m_nSubCommand), EvtObj.m_Uuid, Client.Describe(EvtObj.m_lstData)));
            return 0;
        }

        void Print(string strLine)
        {
            m_lstLine.Items.Add(strLine);
            Client.Print("{0} window {1}", Client.Name(m_nManType), strLine);
        }
    }

    /// <summary>
    /// The client's core joined as a client program (a viewer, model CC) joins it: the DataCenter
    /// and SystemMan, whose ports to the management server (DATABASE, MAN_LOG, COMMAND_MAN) and the
    /// devices (MAN_SEC, SVR_EVENT, MAN_TYPE_NETWORK, DEVICE_MAN) lead to the stand-ins of
    /// stubs/ClientPeers, whose viewer-side ports lead to ViewerMans, and one UI manager (UI_MAN)
    /// that sends the requests. The management server knows the user admin with password 4321.
    /// </summary>
    public class Client : IDisposable
    {
        /// <summary>
        /// Where the managers print what reaches them; none in the tests.
        /// </summary>
        public static TextWriter s_Log;

        public readonly DeviceTable m_Devices = new DeviceTable();
        public readonly ServerStore m_Store;
        public readonly DataCenter m_DataCenter = new DataCenter();
        public readonly SystemMan m_Sys;
        public readonly ViewerMan m_UI = new ViewerMan(MAN_TYPE.UI_MAN);
        public readonly Dictionary<MAN_TYPE, BaseMan> m_dicPeer = new Dictionary<MAN_TYPE, BaseMan>();
        public readonly User m_User = new User(Guid.NewGuid(), Guid.Empty) { Name = "admin" };
        public int m_nClose;

        /// <summary>
        /// The local DB holds the system info and the given configs.
        /// </summary>
        public Client(params BaseConfig[] arrLocalDB)
        {
            CommUtil.SetModelType(MODEL_TYPE.CC);
            m_Store = new ServerStore(m_Devices);
            m_Store.m_lstConfig.AddRange(arrLocalDB);
            UserGroup group = new UserGroup(Guid.NewGuid(), Guid.Empty) { Name = "operators", m_nPermission = USER_CAP.LIVE | USER_CAP.SEARCH };
            m_User.ParentUuid = group.Uuid;
            m_Store.AddUser("admin", "4321", m_User, group);

            m_Sys = new SystemMan(m_DataCenter);
            // The client program closes its windows and shows the log-in again.
            m_Sys.Fire_Close += () => Print("Fire_Close ({0}): the client program would close its windows and show the log-in", ++m_nClose);
            m_Sys.Fire_UpdateMouseTick += () => { };
            m_Sys.Fire_CreateViewMan += nManType => new ViewerForm(nManType);
            foreach (MAN_TYPE nType in new[] { MAN_TYPE.DATABASE, MAN_TYPE.MAN_LOG, MAN_TYPE.COMMAND_MAN })
                Join(nType, new ManagementServerPeer(m_Store));
            foreach (MAN_TYPE nType in new[] { MAN_TYPE.MAN_SEC, MAN_TYPE.SVR_EVENT, MAN_TYPE.MAN_TYPE_NETWORK, MAN_TYPE.DEVICE_MAN })
                Join(nType, new DevicePeer(m_Devices));
            foreach (MAN_TYPE nType in new[] { MAN_TYPE.VIEW, MAN_TYPE.CHANNEL, MAN_TYPE.MEDIA_PLAY, MAN_TYPE.MEDIA_GW, MAN_TYPE.CONFIG, MAN_TYPE.POMS })
                Join(nType, new ViewerMan(nType));
            m_UI.Join(m_Sys);
            m_Sys.StartService();
        }

        /// <summary>
        /// Joins the peer to SystemMan's port towards nType; the client adds the ports Init does
        /// not.
        /// </summary>
        void Join(MAN_TYPE nType, BaseMan Peer)
        {
            if (m_Sys.GetInput(nType) == null)
                m_Sys.AddInput(new ISystemInput(m_Sys, nType));
            Peer.AcceptInput(m_Sys.GetInput(nType));
            m_dicPeer[nType] = Peer;
        }

        public ViewerMan Peer(MAN_TYPE nType)
        {
            return (ViewerMan)m_dicPeer[nType];
        }

        public DevicePeer Device(MAN_TYPE nType)
        {
            return (DevicePeer)m_dicPeer[nType];
        }

        /// <summary>
        /// The UI manager of that type, joined to SystemMan the first time it is asked for.
        /// </summary>
        public ViewerMan UI(MAN_TYPE nManType)
        {
            IManInputSink Sink = m_Sys.GetInputSink(nManType);
            if (Sink != null && Sink.DestMan is ViewerMan)
                return (ViewerMan)Sink.DestMan;
            ViewerMan UI = new ViewerMan(nManType);
            UI.Join(m_Sys);
            Print("{0} joined", Name(nManType));
            return UI;
        }

        public RequestObj LogIn(string strPassword = "4321")
        {
            return m_UI.Send(REQ_TYPE.LOGIN, SUB_REQ_TYPE.NONE, new LogInInfo { m_strID = "admin", m_strPassword = strPassword });
        }

        public void Dispose()
        {
            m_Sys.StopService();
            m_Sys.Release();
            m_Sys.Dispose();
        }

        public static void Print(string strFormat, params object[] args)
        {
            if (s_Log != null)
                s_Log.WriteLine(strFormat, args);
        }

        /// <summary>
        /// The status flags by their first names (the enum has several for each).
        /// </summary>
        public static string Status(ENTITY_STATUS nStatus)
        {
            string[] arrName = { "DEVICE_CONNECT", "CONNECTED", "DISCONNECTED", "VIDEOLOSS", "ALARM_OUTPUT", "RECORDING", "AVAILABLE", "C_DISCONNECT", "REGISTRATION" };
            return string.Join(",", arrName.Where((strName, nBit) => ((ulong)nStatus & (1UL << nBit)) != 0).DefaultIfEmpty("NONE"));
        }

        /// <summary>
        /// The first name the enum gives the value (the later ones are aliases).
        /// </summary>
        public static string Name<T>(T value)
        {
            FieldInfo field = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.GetValue(null).Equals(value));
            return field != null ? field.Name : value.ToString();
        }

        public static string Describe(List<BaseObj> lstObj)
        {
            return string.Join("; ", lstObj.Select(Describe));
        }

        /// <summary>
        /// The object's type and uuid, and what tells it apart.
        /// </summary>
        public static string Describe(BaseObj obj)
        {
            if (obj == null)
                return "null";
            string str = obj.GetType().Name + " " + obj.Uuid;
            if (obj is BaseUnit)
                return str + string.Format(" '{0}' under {1}: {2}", obj.Name, obj.ParentUuid, Status(((BaseUnit)obj).Status));
            if (obj is SystemInfo)
                return str + " language " + Name(((SystemInfo)obj).m_nLanguage);
            if (obj is BaseConfig)
                return str + " '" + obj.Name + "'";
            if (obj is MediaReq)
                return str + string.Format(" media {0} agent {1}", ((MediaReq)obj).m_nMediaID, ((MediaReq)obj).m_nAgentMID);
            if (obj is Log)
                return str + string.Format(" {0} '{1}' user '{2}' {3}", Name(((Log)obj).m_nType), ((Log)obj).m_strLogMsg, ((Log)obj).m_strUser, ((Log)obj).m_nStatus);
            if (obj is EventTable)
                return str + " " + string.Join(", ", ((EventTable)obj).GetList().Take(3).Select(info => Name(info.m_nLogType) + " '" + info.m_strDescription + "'"));
            if (obj is ShowViewer)
                return str + " " + Name(((ShowViewer)obj).m_nManType) + (((ShowViewer)obj).m_bShow ? " show" : " hide");
            return str;
        }
    }
}
