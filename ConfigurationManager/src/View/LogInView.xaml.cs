using System;
using System.Collections.Generic;
using System.Windows;
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The log-in at the program's start: filled with the log-in saved in the local DB, it sends the
    /// ID and password to the back end (SetLoginInfo, then CONN). A refusal shows its result code,
    /// lock time and failed log-ins; once the server has accepted and the store is loaded, the
    /// caller's step (the main window) follows and this window closes.
    /// </summary>
    public partial class LogInView : Window
    {
        private readonly IConfigurationMan m_ConfigMan;
        private readonly IMessengerService m_Messenger;
        private readonly Action m_OnLoggedIn;
        private LogInInfo m_SavedInfo = null;
        private bool m_bConnected = false;
        private bool m_bLoggedIn = false;

        public LogInView(IConfigurationMan configMan, IMessengerService messenger, Action onLoggedIn)
        {
            InitializeComponent();
            m_ConfigMan = configMan;
            m_Messenger = messenger;
            m_OnLoggedIn = onLoggedIn;

            m_Messenger.Messenger.Register<Message>("OnGetLogInInfo", OnGetLogInInfo);
            m_Messenger.Messenger.Register<Message>("LogInRespone", OnLogInRespone);
            // Answered at once, from the local DB file the registry names.
            m_ConfigMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SYSTEM_INFO, new List<BaseObj>());
        }

        private void OnGetLogInInfo(Message message)
        {
            m_SavedInfo = message.Payload as LogInInfo;
            if (m_SavedInfo == null)
                return;
            xTextBoxID.Text = m_SavedInfo.m_strID;
            xPasswordBox.Password = m_SavedInfo.m_strPassword;
        }

        /// <summary>
        /// The saved log-in (server address and port) goes with the typed ID and password.
        /// </summary>
        private void LogIn_Click(object sender, RoutedEventArgs e)
        {
            LogInInfo info = (m_SavedInfo != null) ? m_SavedInfo.Copy() : new LogInInfo();
            info.m_strID = xTextBoxID.Text;
            info.m_strPassword = xPasswordBox.Password;

            xButtonLogIn.IsEnabled = false;
            xTextBlockResult.Text = "";
            m_bConnected = false;
            m_Messenger.Messenger.Send("SetLoginInfo", info);
            m_ConfigMan.RequestCall(REQ_TYPE.CONN, SUB_REQ_TYPE.NONE, new List<BaseObj> { info });
        }

        /// <summary>
        /// Comes twice for an accepted log-in: the server's answer to CONN (its code an int), then the
        /// loaded store's (a RES_CODE, NO_CHANNEL for a system with no devices yet).
        /// </summary>
        private void OnLogInRespone(Message message)
        {
            object[] arrParam = (object[])message.Payload;
            RES_CODE nResCode = (RES_CODE)Convert.ToInt32(arrParam[0]);
            if (nResCode != RES_CODE.SUCCESS && nResCode != RES_CODE.NO_CHANNEL)
            {
                xTextBlockResult.Text = String.Format("{0} (lock time {1}, failed log-ins {2})", nResCode, arrParam[1], arrParam[2]);
                xButtonLogIn.IsEnabled = true;
            }
            else if (!m_bConnected)
            {
                m_bConnected = true;
                xTextBlockResult.Text = "Loading...";
            }
            else
            {
                m_bLoggedIn = true;
                m_OnLoggedIn();
                Close();
            }
        }

        /// <summary>
        /// Closed with no log-in, the program ends as its main window ends it.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            m_Messenger.Messenger.DeRegister(this);
            if (m_bLoggedIn)
                return;
            m_ConfigMan.Exit(true);
            Environment.Exit(0);
        }
    }
}
