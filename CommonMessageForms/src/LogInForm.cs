/*
 * Runs a borderless, always-on-top login dialog that collects an ID, a password, the two remember
 * flags and a viewer choice, and reports them to its caller through properties and getters once it
 * closes. SetServerInfo must be called before the dialog is shown, because the login, Enter-key,
 * password-change and remote-setup paths all read the server address, port, local mode and
 * multicast flag back from the RemoteServerSetForm that only SetServerInfo creates. DialogResult
 * tells the caller how the dialog ended: OK means log in (or apply a password change, when
 * IsApplyPwdChange is true) and Abort means the close label was clicked. The viewer choice is
 * saved to and restored from the INI section LOGIN_FORM, and ViewerSelectLogin turns it into a
 * viewer number based on ViewerCap.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Security.Principal;
using CommonLib;
using CommonLib.Channels;
using LogLib;
using System.Net;

namespace CommonMessageForms
{
	/// <summary>
	/// LogInForm에 대한 요약 설명입니다.
	/// </summary>
	public partial class LogInForm : Form
	{
        /// <summary>
        /// Monitor the form is centred on at Load, picked in the constructor from the first monitor
        /// entry of the SystemInfo.
        /// </summary>
        private Screen ParentScreeen;

		#region 변수
		// ID Var
		public string UserID
		{
			// Reads and writes the ID text box directly, so the value is exactly what is typed,
			// with no trimming.
			get
			{
                return this.m_txtID.Text;
			}
			set
			{
                this.m_txtID.Text = value;
			}
		}
		/// <summary>
		/// These four server settings are copied from m_remoteSetForm on login, Enter, a confirmed
		/// password change, remote setup OK and form closing, and the public getters return them.
		/// </summary>
		private string m_strServerIP = "";
		private string m_strDDNS = "";
		private uint m_nPort;
		private bool m_bLocalMode;
		private bool m_bMulticast;

		// Remote Setup
		private RemoteServerSetForm m_remoteSetForm;

        // loading Image
        private Image[] m_LoadingImgaes;

		// Password Var
		public string Password
		{
			// Reads and writes the masked password box directly.
			get
			{
                return this.m_txtPassword.Text;
			}
			set
			{
                this.m_txtPassword.Text = value;
			}
		}

		// SaveID Var
		public bool SaveID
		{
			// Backed by the save-ID check box, which m_chkAutoLogin_Click also turns on.
			get
			{
                return this.m_chkSaveID.Checked;
			}
            set
            {
                this.m_chkSaveID.Checked = value;
            }
        }

		// AutoLogin Var
		public bool AutoLogin
		{
			get
			{
                return this.m_chkAutoLogin.Checked;
			}
            set
            {
                this.m_chkAutoLogin.Checked = value;
            }
        }
		// Viwer Var
		public int ViewerNum 
		{
			// Set only by ViewerSelectLogin, so it stays 0 until that method has run.
			get 
			{
				return m_nSelectedViewerNum;
			}
		}

        /// <summary>
        /// Defaults to live-only capability; the caller may set it before ViewerSelectLogin, which
        /// falls back between viewers based on these flags.
        /// </summary>
        private USER_CAP m_ViewerCap = USER_CAP.CAP_VLIVE;
        public USER_CAP ViewerCap 
		{
			get 
			{ 
				return m_ViewerCap; 
			} 
			set
			{
				m_ViewerCap = value;
			}
		}

        // Password Change
        private string m_PW_strID;
        /// <summary>
        /// Filled only when the password change dialog returns OK; otherwise the getters return
        /// null.
        /// </summary>
        private string m_PW_strNewPwd;
        private string m_PW_strOldPwd;
        /// <summary>
        /// Set by a confirmed password change; cleared by the constructor, by remote setup and by
        /// ClearApplyPwdChange.
        /// </summary>
        private Boolean m_bApplyPwdChange = false;

        // Viewer Type
        private int m_nSelectedViewerNum;
        // DataBase
		private XMLManager m_DbMan;

		// Language
		private Language m_language;

        /// <summary>
        /// Server address and port read from the registry in the constructor; only CheckServer uses
        /// them, and they are separate from m_strServerIP and m_nPort.
        /// </summary>
        private string m_strSeverIP;
        private uint m_nServerPort;

        /// <summary>
        /// Counts CheckServer calls, including ones that fail.
        /// </summary>
        private uint m_nServerStatusChkCnt = 0;
        /// <summary>
        /// Screen captured in the constructor and used to place the PopUpMessage dialog.
        /// </summary>
        private System.Windows.Forms.Screen m_locatedScreen;

        /// <summary>
        /// Window message and hit-test codes used by WndProc to make the borderless form draggable.
        /// </summary>
        private const int WM_NCHITTEST = 0x84;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        
        #endregion

        /// <summary>
        /// Swallows non-client double-clicks by returning zero before base handling. After base
        /// handling, a hit test that lands on the bare client area is reported as the caption, so
        /// dragging the form background moves the window. Hits on child controls are sent to those
        /// controls and are not affected.
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            if (message.Msg == WM_NCLBUTTONDBLCLK)
            {
                message.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref message);
            // Only plain client hits are rewritten, so other hit codes pass through unchanged.
            if (message.Msg == WM_NCHITTEST && (int)message.Result == HTCLIENT)
            {
                message.Result = (IntPtr)HTCAPTION;
            }
        }

		/// <summary>
		/// Builds the controls, fills the viewer list, loads the server address and port from the
		/// registry, picks the parent monitor, opens the XML login database and restores the last
		/// viewer choice from the INI file.
		/// </summary>
		public LogInForm(string strTitle, SystemInfo sysInfo)
        {
            this.m_bApplyPwdChange = false;
			InitializeComponent();
            // Items are added in LIVE, SEARCH, EVENT order, so their indices 0, 1 and 2 match the
            // numbers saved by m_cbViewers_SelectionChanged and read back below.
            this.m_cbViewers.Add(CommonLib.Language.GetInstance().GetText("IDS_CMS_LIVE_MENU_TEXT"), "LIVE");
            this.m_cbViewers.Add(CommonLib.Language.GetInstance().GetText("IDS_CMS_SEARCH_MENU_TEXT"), "SEARCH");
            this.m_cbViewers.Add(CommonLib.Language.GetInstance().GetText("IDS_CMS_EVENT_MENU_TEXT"), "EVENT");
            this.m_locatedScreen = System.Windows.Forms.Screen.FromControl(this);
            // An empty registry value falls back to the loopback address.
            m_strSeverIP = CommonLib.CommUtil.GetRegValueEx("COMMON", "SMAddress");
            if (m_strSeverIP == "")
                m_strSeverIP = "127.0.0.1";

            // A port of 0, which is also what a missing value returns here, falls back to 9999;
            // otherwise, for example, 8080 is stored as 8080.
            int nPort = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMPort");
            if (nPort == 0)
                m_nServerPort = 9999;

            else
                m_nServerPort = (uint)nPort;

            if ((!m_strSeverIP.Contains("...")) &&
                (!m_strSeverIP.Contains("..")))
            {
                if (!m_strSeverIP[m_strSeverIP.Length - 1].Equals('.'))
                {
                    m_strSeverIP[0].Equals('.');
                }
            }

            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            this.InitLocation();
            this.InitLanguage();

            // Monitor indices in SystemInfo start at 1. For example, m_nIndex 2 selects
            // AllScreens[1] if at least two screens exist; 0 gives -1, and an index past the end,
            // both fall back to the first screen.
            int nIndex = sysInfo.m_Monitor[0].m_nIndex - 1;
            if (nIndex < 0)
            {
                ParentScreeen = Screen.AllScreens[0];
            }
            else
            {
                if (Screen.AllScreens.Length > nIndex)
                {
                    ParentScreeen = Screen.AllScreens[nIndex];
                }
                else
                {
                    ParentScreeen = Screen.AllScreens[0];
                }
            }

            // Load is wired here and not in the designer, so centring on ParentScreeen happens
            // after the screen has been chosen above.
            this.Load += new System.EventHandler(this.LogInForm_Load);
            // The password change button stays hidden unless SetPasswordChangeMode is called.
            this.m_btnPwdChange.Visible = false;

            string dbFilePath = CommonLib.CommUtil.GetDBFilePathRegValue();
            m_DbMan = new XMLManager(dbFilePath);
            m_language = Language.GetInstance();
            this.m_cbViewers.CurrentManType = CommonLib.MAN_TYPE.MAN_LIVE;
            this.m_cbViewers.SelectionChanged += new EventHandler(m_cbViewers_SelectionChanged);
            this.m_chkAutoLogin.Click += new EventHandler(m_chkAutoLogin_Click);
            ShowInTaskbar = true;
            this.Text = "Smart Securtiy Manager";
            CommonFuncLib.ClearForms();

            // INI에서 ViewerType을 설정
            string selectedVwier = UI_INI_CONFIG.GetInitValue("LOGIN_FORM", "SELECTED_VIEWER");
            // With no saved value the designer default index 0 is kept. int.TryParse leaves 0 on
            // failure, so text that is not a number also selects 0; "1" selects 1; any other
            // number, such as "5" or "-1", selects 2.
            if(selectedVwier != null && selectedVwier != "")
            {
                int nSelectedIndex = 0;
                int.TryParse(selectedVwier, out nSelectedIndex);
                if (nSelectedIndex == 0)
                {
                    this.m_cbViewers.SelectedIndex = 0;
                }
                else if (nSelectedIndex == 1)
                {
                    this.m_cbViewers.SelectedIndex = 1;
                }
                else
                {
                    this.m_cbViewers.SelectedIndex = 2;
                }
            }
		}

        /// <summary>
        /// Returns true without prompting only on the Win32NT platform with version 6.1 or 6.2.
        /// Every other version, such as 6.0 or 10.0, and any other platform shows a yes/no warning,
        /// and the result is true only if that dialog returns OK.
        /// </summary>
        public bool CheckSupportOS()
        {
            OperatingSystem osInfo = Environment.OSVersion;
            Version ver = osInfo.Version;
            Boolean bResult = false;
            if (osInfo.Platform == PlatformID.Win32NT)
            {
                System.Diagnostics.Trace.Write("OS Version " + ver.Major.ToString() + "." + ver.Minor.ToString());

                // Majors other than 5 and 6 match no case, so bResult stays false and the warning
                // is shown.
                switch (ver.Major)
                {
                    case 5:
                        if (ver.Minor == 0)
                        {
                            bResult = false;
                        }
                        else if (ver.Minor == 1)
                        {
                            bResult = false;
                        }
                        else if (ver.Minor == 2)
                        {
                            bResult = false;
                        }
                        break;

                    case 6:
                        if (ver.Minor == 0)
                        {
                            bResult = false;
                        }
                        else if (ver.Minor == 1)
                        {
                            bResult = true;
                        }
                        else if (ver.Minor == 2)
                        {
                            bResult = true;
                        }
                        break;
                }
            }

            if (bResult == false)
            {
                TwoBtnForm msg = new TwoBtnForm(CommonLib.Language.GetInstance().GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.NONE, MSG_FORM_TYPE.YES_NO);
                msg.MessageText = CommonLib.Language.GetInstance().GetText("IDS_CMS_ERR_MSG_OS_SUPPORT");
                if (msg.ShowDialog() == DialogResult.OK) return true;
                else return false;
            }
            return true;
        }

        /// <summary>
        /// Checking auto-login also checks save-ID; unchecking auto-login leaves save-ID as it is.
        /// </summary>
        private void m_chkAutoLogin_Click(object sender, EventArgs e)
        {
            if (this.m_chkAutoLogin.Checked == true)
            {
                this.m_chkSaveID.Checked = true;
            }
        }

        /// <summary>
        /// Maps the selected item's type string to the combo's manager type and saves the matching
        /// index (LIVE 0, SEARCH 1, EVENT 2) to the INI file, so the constructor can restore the
        /// choice.
        /// </summary>
        private void m_cbViewers_SelectionChanged(object sender, EventArgs e)
        {
            string selectedVwier = this.m_cbViewers.GetItemType();
            int nSelectedIndex = 0;
            if (selectedVwier == "LIVE")
            {
                this.m_cbViewers.CurrentManType = CommonLib.MAN_TYPE.MAN_LIVE;
                nSelectedIndex = 0;
            }
            else if (selectedVwier == "SEARCH")
            {
                this.m_cbViewers.CurrentManType = CommonLib.MAN_TYPE.MAN_SEARCH;
                nSelectedIndex = 1;
            }
            else if (selectedVwier == "SETUP")
            {
                // SETUP and any unknown type leave nSelectedIndex at 0, so the INI file then
                // records the live index.
                this.m_cbViewers.CurrentManType = CommonLib.MAN_TYPE.MAN_SETUP;
            }
            else if (selectedVwier == "EVENT")
            {
                this.m_cbViewers.CurrentManType = CommonLib.MAN_TYPE.MAN_EVENT;
                nSelectedIndex = 2;
            }
            else
            {
                this.m_cbViewers.CurrentManType = CommonLib.MAN_TYPE.MAN_LIVE;
            }
            // ini에 선택한 ViewerType을 설정
            UI_INI_CONFIG.SetIniValue("LOGIN_FORM", "SELECTED_VIEWER", nSelectedIndex.ToString() );
        }

		/// <summary>
		/// Shows a modal server-check warning on the screen captured at construction, then hides
		/// the waiting label once the dialog is dismissed.
		/// </summary>
		private void PopUpMessage()
		{
			OneBtnForm msgViewer = new OneBtnForm("Warning", MSG_IMAGE_TYPE.WARNING_ERROR, this.m_locatedScreen);
			msgViewer.MessageText = CommonLib.Language.GetInstance().GetText("IDS_CMS_MSG_SERVER_CHECK_ERROR");
			msgViewer.ShowDialog();
			this.m_lbSplash_Wait.Visible = false;
		}

		/// <summary>
		/// Toggles between the waiting state (false: only the waiting label is shown) and the input
		/// state (true: all inputs, including the password change button, are shown).
		/// </summary>
		private void SetUI(bool bShow)
		{
			this.m_lbSplash_Wait.Visible = !bShow;

			this.m_lbID.Visible = bShow;
			this.m_lbPassword.Visible = bShow;
			this.m_lbSaveLogin.Visible = bShow;
			this.m_lbAutoLogin.Visible = bShow;

			this.m_txtID.Visible = bShow;
			this.m_txtPassword.Visible = bShow;
			this.m_chkAutoLogin.Visible = bShow;
			this.m_chkSaveID.Visible = bShow;
			this.m_btnLogIn.Visible = bShow;
			this.m_btnRemoteSet.Visible = bShow;
            this.m_btnPwdChange.Visible = bShow;

			// The custom text boxes are repainted only when they become visible.
			if(this.m_txtPassword.Visible == true)
				this.m_txtPassword.Refresh();
			if(this.m_txtID.Visible == true)
				this.m_txtID.Refresh();
		}

		/// <summary>
		/// Must be called before the dialog is shown; it creates the RemoteServerSetForm that all
		/// later server-setting reads depend on.
		/// </summary>
		public void SetServerInfo(string strIP, uint nPort, bool bLocalmode, bool bMulticast)
		{
			m_remoteSetForm = new RemoteServerSetForm(strIP, nPort, bLocalmode, bMulticast);	// remote set
		}

		/// <summary>
		/// Centres on the monitor chosen in the constructor, not on the primary screen.
		/// </summary>
		private void LogInForm_Load(object sender, EventArgs e)
		{
            CommonLib.CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
		}

		/// <summary>
		/// Enables and shows the login inputs and buttons; unlike SetUI(true), it leaves the
		/// password change button and the waiting label as they are.
		/// </summary>
		private void Load_Login()
		{
			// wait 제외
			this.m_lbID.Enabled = true;
			this.m_lbPassword.Enabled = true;
			this.m_lbSaveLogin.Enabled = true;
			this.m_lbAutoLogin.Enabled = true;
			this.m_txtID.Enabled = true;
			this.m_txtPassword.Enabled = true;
			this.m_chkAutoLogin.Enabled = true;
			this.m_chkSaveID.Enabled = true;
			this.m_btnLogIn.Enabled = true;
			this.m_btnRemoteSet.Enabled = true;

			this.m_lbID.Visible = true;
			this.m_lbPassword.Visible = true;
			this.m_lbSaveLogin.Visible = true;
			this.m_lbAutoLogin.Visible = true;
			this.m_txtID.Visible = true;
			this.m_txtPassword.Visible = true;
			this.m_chkAutoLogin.Visible = true;
			this.m_chkSaveID.Visible = true;
			this.m_btnRemoteSet.Visible = true;
			this.m_btnLogIn.Visible = true;
		}

		/// <summary>
		/// Moves the login button from its designer position at 0,0 to 435,245 and makes the close
		/// label end the dialog with Abort.
		/// </summary>
		private void InitLocation()
		{
			m_btnLogIn.Location = new Point(435, 245);
			m_btnLogIn.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_LOGIN");
            exitbtn.Click += new EventHandler(this.btn_TitleClose_Click);
		}

		/// <summary>
		/// Loads the localized label texts and tooltips; the waiting label gets a regular-weight
		/// font in place of the bold designer font.
		/// </summary>
		private void InitLanguage()
		{
			m_lbSaveLogin.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SAVE_LOGIN_ID");
			m_lbAutoLogin.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUTO_LOGIN");

			this.m_btnPwdChange.ToolTipText = CommonLib.Language.GetInstance().GetText("IDS_CMS_LOGIN_PWD_CHANGE");
            this.m_btnRemoteSet.ToolTipText = CommonLib.Language.GetInstance().GetText("IDS_CMS_SETUP");

            this.m_lbSplash_Wait.Font = new Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
			this.m_lbSplash_Wait.Text = "Waiting...";
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
        }


		/// <summary>
		/// Opens the remote server settings dialog. On OK it stores the new address, port and DDNS
		/// name in the registry and, if the database is open, saves a login record with the current
		/// ID, password, flags and server mode.
		/// </summary>
		private void RemoteSetBtn_Click(object sender, EventArgs e)
		{
            this.m_bApplyPwdChange = false;
			// The settings dialog opens on whichever screen currently holds this form.
			m_remoteSetForm.ParentScreeen = System.Windows.Forms.Screen.FromControl(this);
			int nStatus = 0;	// 재시작이 필요한 status값들을 or 로 연결
			m_remoteSetForm.TopMost = true;
			if( DialogResult.OK == m_remoteSetForm.ShowDialog(this) )
			{
				m_strServerIP = m_remoteSetForm.GetServerIP();
				m_nPort = m_remoteSetForm.GetServerPort();
				m_strDDNS = m_remoteSetForm.GetDDNS();

				CommonLib.CommUtil.SetRegValueEx("COMMON", "SMAddress", m_strServerIP);
				CommonLib.CommUtil.SetRegValueEx("COMMON", "SMPort", m_nPort.ToString());
				CommonLib.CommUtil.SetRegValueEx("COMMON", "SMDDNS", m_strDDNS);

				m_bLocalMode = m_remoteSetForm.GetServerMode();
				m_bMulticast = m_remoteSetForm.IsMulticast();

				if (this.m_DbMan != null)
				{
					CommonLib.Control.LogInInfo SavedInfo = new CommonLib.Control.LogInInfo();
					SavedInfo.m_strAddress = m_strServerIP;
					SavedInfo.m_strID = this.m_txtID.Text;
					SavedInfo.m_strPassword = this.m_txtPassword.Text;
					SavedInfo.m_nPort = (uint)m_nPort;

					// The server type is taken from the registry, not from the dialog, when it is
					// stored in the login record.
					int nSMSelectedType = CommUtil.GetRegIntValueEx("COMMON", "SMSelectedType");// 로그인 정보에 서버모드값 넣기
					SavedInfo.m_nSMSelectedType = nSMSelectedType;

					// The database record stores these flags as 1 or 0.
					if (this.AutoLogin == true)
						SavedInfo.m_IsAutoLogIn = 1;
					else
						SavedInfo.m_IsAutoLogIn = 0;

					if (this.SaveID == true)
						SavedInfo.m_IsSaveID = 1;
					else
						SavedInfo.m_IsSaveID = 0;

					// local mode setting
					if (m_bLocalMode == true)
						SavedInfo.m_IsLocalAccess = 1;
					else
						SavedInfo.m_IsLocalAccess = 0;

					SavedInfo.m_bMulticast = m_bMulticast;

					// Runs only after the dialog returned OK and m_DbMan was created in the
					// constructor.
					m_DbMan.InsertLogInInfo(SavedInfo);
				}
			}

			if (nStatus != 0)
			{
                Screen locatedScreen = System.Windows.Forms.Screen.FromControl(this);
				OneBtnForm message = new OneBtnForm(" ", MSG_IMAGE_TYPE.INFORMATION, locatedScreen);
				message.MessageText = m_language.GetText("IDS_CMS_MSG_RESTART_STANDALONE");
				message.ShowDialog();
				this.DialogResult = DialogResult.Abort;		// 재시작이 필요한 status값들이 set되면 현재 프로그램을 종료한다.
				this.Close();
			}
		}
		/// <summary>
		/// Reads straight from the settings form, so SetServerInfo must have been called.
		/// </summary>
		public int GetSelectedType()
		{
			return m_remoteSetForm.GetSelectedType();
		}
		/// <summary>
		/// Returns the value last copied from the settings form, which is empty until one of the
		/// copying paths has run.
		/// </summary>
		public string GetServerIP()
		{
			return m_strServerIP;
		}
		public uint GetServerPort()
		{
			return m_nPort;
		}
		public bool GetServerMode()
		{
			return m_bLocalMode;
		}
		public bool IsMulticast()
		{
			return m_bMulticast;
		}


		/// <summary>
		/// Converts the combo index into a viewer number: index 0 prefers 1, index 1 prefers 3, and
		/// index 2 prefers 2. If ViewerCap lacks the preferred capability, the first other
		/// capability present is used. For example, index 0 with only CAP_VEVENT gives 2. With none
		/// of the three capabilities the preferred number is kept, and any other index leaves the
		/// previous value.
		/// </summary>
		public void ViewerSelectLogin()
		{
			switch (this.m_cbViewers.SelectedIndex)
			{
				case 0:
					{
                        m_nSelectedViewerNum = 1;
                        if ((this.m_ViewerCap & USER_CAP.CAP_VLIVE) != USER_CAP.CAP_VLIVE)
                        {
                            if ((ViewerCap & USER_CAP.CAP_VSEARCH) == USER_CAP.CAP_VSEARCH)
                                m_nSelectedViewerNum = 3;
                            else if ((ViewerCap & USER_CAP.CAP_VEVENT) == USER_CAP.CAP_VEVENT)
                                m_nSelectedViewerNum = 2;
						}
					}
					break;
				case 1:
					{
                        m_nSelectedViewerNum = 3;
                        if ((this.m_ViewerCap & USER_CAP.CAP_VSEARCH) != USER_CAP.CAP_VSEARCH)
                        {
                            if ((ViewerCap & USER_CAP.CAP_VLIVE) == USER_CAP.CAP_VLIVE)
                                m_nSelectedViewerNum = 1;
                            else if ((ViewerCap & USER_CAP.CAP_VEVENT) == USER_CAP.CAP_VEVENT)
                                m_nSelectedViewerNum = 2;
						}
					}
					break;
				case 2:
					{
                        m_nSelectedViewerNum = 2;
                        if ((this.m_ViewerCap & USER_CAP.CAP_VEVENT) != USER_CAP.CAP_VEVENT)
                        {
                            if ((ViewerCap & USER_CAP.CAP_VLIVE) == USER_CAP.CAP_VLIVE)
                                m_nSelectedViewerNum = 1;
                            else if ((ViewerCap & USER_CAP.CAP_VSEARCH) == USER_CAP.CAP_VSEARCH)
                                m_nSelectedViewerNum = 3;
                        }
					}
					break;
			}
		}


        /// <summary>
        /// Sets OK before Close so the caller sees a login, and refreshes the server settings from
        /// the settings form; FormClosing copies them once more.
        /// </summary>
        private void LogIn_Click(object sender, EventArgs e)
        {
			this.DialogResult = DialogResult.OK;
			m_strServerIP = m_remoteSetForm.GetServerIP(); ;
			m_nPort = m_remoteSetForm.GetServerPort(); ;
			m_bLocalMode = m_remoteSetForm.GetServerMode();
			m_bMulticast = m_remoteSetForm.IsMulticast();
            Close();
        }

		/// <summary>
		/// Same Enter-key login path as LogInForm_KeyDown, for a handler attached to the ID box.
		/// </summary>
		private void UserID_KeyDown(object sender, KeyEventArgs e)//key down event
		{
			if(e.KeyCode ==  Keys.Return)//if the key was Enter
			{
				this.DialogResult = DialogResult.OK;
				m_strServerIP = m_remoteSetForm.GetServerIP(); ;
				m_nPort = m_remoteSetForm.GetServerPort(); ;
				m_bLocalMode = m_remoteSetForm.GetServerMode();
				m_bMulticast = m_remoteSetForm.IsMulticast();
				this.Close();
			}
		}

		/// <summary>
		/// With KeyPreview on, Enter pressed in any child control reaches this handler first and
		/// submits the login.
		/// </summary>
		private void LogInForm_KeyDown(object sender, KeyEventArgs e)//key down event
		{
			if(e.KeyCode ==  Keys.Return)//if the key was Enter
			{
				this.DialogResult = DialogResult.OK;
				m_strServerIP = m_remoteSetForm.GetServerIP(); 
				m_nPort = m_remoteSetForm.GetServerPort(); ;
				m_bLocalMode = m_remoteSetForm.GetServerMode();
				m_bMulticast = m_remoteSetForm.IsMulticast();
				this.Close();
			}
		}

        private void Password_KeyDown(object sender, KeyEventArgs e)//key down event
		{
			if(e.KeyCode ==  Keys.Return)//if the key was Enter
			{
				this.DialogResult = DialogResult.OK;
				m_strServerIP = m_remoteSetForm.GetServerIP(); ;
				m_nPort = m_remoteSetForm.GetServerPort(); ;
				m_bLocalMode = m_remoteSetForm.GetServerMode();
				m_bMulticast = m_remoteSetForm.IsMulticast();
				this.Close();
			}
		}

        /// <summary>
        /// Abort lets the caller tell the close label apart from a login.
        /// </summary>
        private void btn_TitleClose_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        /// <summary>
        /// On a left-button drag, releases mouse capture and sends the window message 0xA1 with the
        /// HTCAPTION value 2 to this form, the same caption idea WndProc uses.
        /// </summary>
        private void titleBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                CommonLib.Win32API.ReleaseCapture();
                CommonLib.Win32API.SendMessage(this.Handle, 0xA1, 0x2, 0);
            }
        }
		/// <summary>
		/// Posts an empty login request to the registry-configured server and returns true when the
		/// server answers with anything other than 200, 404 or 503. A 200 reply returns false, a
		/// 401 returns true, and a timeout or a failed connection (no response) returns false.
		/// </summary>
		private bool CheckServer()
		{
			string url = "http://" + m_strSeverIP + ":" + m_nServerPort + "/V1/Session";

			string strRequestBody = "<LOGINREQUEST><ID></ID><Password/> <IP/></LOGINREQUEST>";
			ASCIIEncoding encoding = new ASCIIEncoding();
			byte[] postdata = encoding.GetBytes(strRequestBody);
			
			HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
			if (httpWebRequest == null)
			{
				return false;
			}

			// The request is abandoned after 10 seconds and the resulting WebException has no
			// response, so the method returns false.
			httpWebRequest.Timeout = 10000;

			httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
			httpWebRequest.ContentType = "application/xml;charset=UTF-8";
			httpWebRequest.KeepAlive = false;
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentLength = postdata.Length;

			int nPost = 0;
			bool isRun = false;
            // Counted before sending, so failed attempts are included.
            m_nServerStatusChkCnt++;
			try
			{
				Stream stream = httpWebRequest.GetRequestStream();
				stream.Write(postdata, 0, postdata.Length);
				stream.Close();

				// HttpWebRequest raises WebException for error statuses, so those usually reach
				// the catch block and not the else branch here.
				using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
				{
					if (response != null)
					{
						if (response.StatusCode == HttpStatusCode.OK)
						{
							// 응답 내용을 처리할 필요는 없다
						}
						else
						{
							isRun = true;
						}
					}
				}
			}
			catch (WebException ex)
			{
				// Only WebException is caught; any other exception type passes to the caller.
				if (ex.Response != null)
				{
					nPost = (int)((HttpWebResponse)ex.Response).StatusCode;
					switch (nPost)
					{
						case 404:
						case 503:
							break;
						default:
							isRun = true;
							break;
					}
				}
			}

			return isRun;
		}


        /// <summary>
        /// Runs on every close path, so the getters hold the settings form's latest values even
        /// after Abort. It also disposes the loading images and the settings form's AutoScan object
        /// and clears both references.
        /// </summary>
        private void LogInForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_remoteSetForm != null) {
				m_strServerIP =	m_remoteSetForm.GetServerIP(); 
				m_nPort =		m_remoteSetForm.GetServerPort(); ;
				m_bLocalMode =	m_remoteSetForm.GetServerMode();
				m_bMulticast =	m_remoteSetForm.IsMulticast();
            }
            // Every image in the array is disposed, so the array must not hold null entries.
            if (m_LoadingImgaes != null)
                foreach (Image img in m_LoadingImgaes)
                    img.Dispose();
            m_LoadingImgaes = null;
            if (m_remoteSetForm != null && m_remoteSetForm.m_AutoScan != null)
            {
                m_remoteSetForm.m_AutoScan.Dispose();
                m_remoteSetForm.m_AutoScan = null;
            }
        }
#region Password Change
        /// <summary>
        /// Opens the password change dialog pre-filled with the typed ID. On OK it records the ID
        /// and both passwords, sets the apply flag and closes this form with OK, so the caller must
        /// check IsApplyPwdChange to tell this apart from a normal login.
        /// </summary>
        private void m_btnPwdChange_Click(object sender, EventArgs e)
        {
            PasswordChangeForm pwdChangeForm = new PasswordChangeForm(System.Windows.Forms.Screen.FromControl(this));
            pwdChangeForm.TopMost = true;
            pwdChangeForm.SetID(this.m_txtID.Text);
            pwdChangeForm.SetLogInUserID(this.m_txtID.Text);
            if (DialogResult.OK == pwdChangeForm.ShowDialog())
            {
                m_strServerIP = m_remoteSetForm.GetServerIP();
                m_nPort = m_remoteSetForm.GetServerPort(); ;
                m_bLocalMode = m_remoteSetForm.GetServerMode();
                m_bMulticast = m_remoteSetForm.IsMulticast();

                m_PW_strID = pwdChangeForm.GetID();
                m_PW_strNewPwd = pwdChangeForm.GetNewPwd();
                m_PW_strOldPwd = pwdChangeForm.GetOldPwd();
                this.m_bApplyPwdChange = true;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
#endregion

        /// <summary>
        /// Narrows the password box to make room for the change button, which the designer places
        /// at the right edge, and makes that button visible.
        /// </summary>
        public void SetPasswordChangeMode()
        {
            this.m_txtPassword.Size = new Size(120, 28);
            this.m_btnPwdChange.Visible = true;
            
        }
        public String GetPwdChangeID()
        {
            return m_PW_strID;
        }
        public String GetPwdNewPwd()
        {
            return m_PW_strNewPwd;
        }
        public String GetPwdOldPwd()
        {
            return m_PW_strOldPwd;
        }
        /// <summary>
        /// True only after a confirmed password change and before ClearApplyPwdChange or remote
        /// setup resets it.
        /// </summary>
        public bool IsApplyPwdChange()
        {
            return m_bApplyPwdChange;
        }
        /// <summary>
        /// Also clears the settings form's own flag, so both forms agree after a reset.
        /// </summary>
        public void ClearApplyPwdChange()
        {
            this.m_bApplyPwdChange = false;
            if (this.m_remoteSetForm != null)
            {
                this.m_remoteSetForm.ClearApplyPwdChange();
            }
        }
 }//End class
}//end namespace
