using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using ClientPeers;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using ConfigurationManager.Business;
using ConfigurationManager.Infrastructure;
using DllDataMan;
using DllMediaMan;
using ScheduleBackupService;

namespace ConfigurationManager.Tests
{
    /// <summary>
    /// The configuration program's back end as App makes it with USE_LOCAL_SERVER_STANDIN: the
    /// stand-ins of the management server (users admin/4321 and admin2/5678), the recording servers
    /// and the scheduled-backup service in place of the hosts. Replies and events reach the screens
    /// through the dispatcher of the thread that made it, which Pump runs.
    /// </summary>
    class BackEnd : IDisposable
    {
        public readonly ServerStore m_Store = ServerStore.NewSystem("admin", "4321");
        public readonly RecordingServerPeer m_RecordingServers = new RecordingServerPeer();
        public readonly SchedulerService m_Scheduler;
        public readonly MessengerService m_Messenger = new MessengerService();
        public readonly ConfigurationMan m_ConfigMan;

        public BackEnd(params BaseObj[] arrObj)
        {
            UserGroup group = (UserGroup)m_Store.m_dicObject[DEF_VALUE.DEFAULT_USER_GROUP_UID];
            m_Store.AddUser("admin2", "5678", new User(Guid.NewGuid(), group.Uuid) { Name = "admin2" }, group);
            foreach (BaseObj obj in arrObj)
                m_Store.m_dicObject[obj.Uuid] = obj;
            // No Windows service runs the scheduler here: ScheduleBackup leaves it alone.
            CommUtil.SetRegValueEx("ScheduleBackup", "IsOverWrite", "TRUE");
            m_Scheduler = new SchedulerService();
            m_Scheduler.Start();
            DataMan.s_Server = new ManagementServerPeer(m_Store);
            MediaMan.s_Server = m_RecordingServers;
            try
            {
                m_ConfigMan = new ConfigurationMan(m_Messenger);
            }
            catch
            {
                m_Scheduler.Stop();
                throw;
            }
        }

        /// <summary>
        /// The payloads of the messages of this name, as they come.
        /// </summary>
        public List<object> Record(string strName)
        {
            List<object> lstPayload = new List<object>();
            m_Messenger.Messenger.Register<Message>(strName, msg => lstPayload.Add(msg.Payload));
            return lstPayload;
        }

        /// <summary>
        /// Runs what is queued on the dispatcher. Mono's frame ends only when one more item wakes it.
        /// </summary>
        public void Pump()
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            DispatcherFrame frame = new DispatcherFrame();
            dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                frame.Continue = false;
                dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { }));
            }));
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Pumps until the list has an entry (answers from the scheduler's thread), at most 10 s.
        /// </summary>
        public void PumpUntil(List<object> lstPayload)
        {
            for (int i = 0; i < 200 && lstPayload.Count == 0; i++)
            {
                Thread.Sleep(50);
                Pump();
            }
        }

        public void Send(REQ_TYPE nCommand, SUB_REQ_TYPE nSubCommand, params BaseObj[] arrData)
        {
            m_ConfigMan.RequestCall(nCommand, nSubCommand, new List<BaseObj>(arrData));
            Pump();
        }

        /// <summary>
        /// As the log-in window does: the log-in is kept (SetLoginInfo), then sent (CONN).
        /// </summary>
        public void LogIn(string strPassword = "4321")
        {
            LogInInfo info = new LogInInfo { m_strID = "admin", m_strPassword = strPassword };
            m_Messenger.Messenger.Send("SetLoginInfo", info);
            Send(REQ_TYPE.CONN, SUB_REQ_TYPE.NONE, info);
        }

        public void Dispose()
        {
            m_ConfigMan.Exit(true);
            m_Scheduler.Stop();
            DataMan.s_Server = null;
            MediaMan.s_Server = null;
        }
    }

    /// <summary>
    /// Another configuration program logged in to the same management server, as admin2.
    /// </summary>
    class OtherClient : BaseMan
    {
        public OtherClient(BackEnd backEnd)
        {
            m_nManType = MAN_TYPE.MAN_CONFIG;
            AddInput(new IManInput { m_nManType = m_nManType, m_nDestManType = MAN_TYPE.DATABASE, m_BaseMan = this });
            DataMan.s_Server.AcceptInput(GetInput(MAN_TYPE.DATABASE));
            Send(REQ_TYPE.CONN, new LogInInfo { m_strID = "admin2", m_strPassword = "5678" });
        }

        public void Send(REQ_TYPE nCommand, params BaseObj[] arrData)
        {
            RequestObj ReqObj = new RequestObj(nCommand);
            ReqObj.m_lstData.AddRange(arrData);
            RequestEx(ref ReqObj, MAN_TYPE.DATABASE);
        }
    }
}
