/*
 * Lets the user choose how the server address is obtained (Auto, Manual or DDNS, the three combo
 * box items) and stores the result in the "COMMON" registry section through CommUtil. The
 * constructor seeds fields from its arguments and the registry, then InitZeroConf builds the list
 * columns, creates the AutoScanClient and restores the saved selection type. Shown reloads the
 * saved address and starts a scan; each result comes back through OnEvent into AutoScanCallBack,
 * which fills m_lstDeviceIpScan and the list view. The selected combo index decides which controls
 * are shown and enabled, and Ok, Enter or the title close button write the values through
 * SetIPPort. Callers then read GetServerIP and GetServerPort, which resolve the DDNS name when the
 * saved type is 2 and otherwise fall back to the registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using CommonLib;
using CommonCustomControlLib;
using CommonLib.Control;
using System.Collections.Generic;
using System.Net;

namespace CommonMessageForms
{
    public partial class RemoteServerSetForm : BaseForm
    {
        /// <summary>
        /// Lets AutoScanCallBack call itself again through Invoke when a scan result arrives on a
        /// non-UI thread.
        /// </summary>
        private delegate void DeleAutoScanCallBack(DeviceIpScan ipScan);

        /// <summary>
        /// Set only by the Ok click in DDNS mode; while it is empty, GetDDNS reads SMDDNS from the
        /// registry instead.
        /// </summary>
        private string m_strDDNS = "";
        /// <summary>
        /// Address that SetIPPort writes to SMAddress; GetIPFromReg also overwrites it with the
        /// registry value each time it is called.
        /// </summary>
        private string m_strIP;
        /// <summary>
        /// Port that SetIPPort writes to SMPort; 0 stands for "not set" and becomes 9999 when read
        /// back through GetPortFromReg.
        /// </summary>
        private UInt32 m_nPort;
        /// <summary>
        /// Set to false in the constructor and only read by GetServerMode.
        /// </summary>
        private bool m_bLocalMode;
        /// <summary>
        /// Reported by IsApplyPwdChange; the Ok click and ClearApplyPwdChange both reset it to
        /// false.
        /// </summary>
        private bool m_bExcutePwdChange;
        /// <summary>
        /// Stays -1 until InitZeroConf copies the saved registry type into it.
        /// </summary>
        private int m_nSelectedType = -1;
        private bool m_bMulticast;
        private Language m_language;
        /// <summary>
        /// Guards m_dataListViewIPPorts across the scan callback, click handlers and selection
        /// helpers. C# lock is re-entrant on the same thread, so the nested locks in
        /// ControlCbBoxSelectZeroConf → ControlZeroConfAuto → SelectDataListIndex do not block each
        /// other.
        /// </summary>
        private Object thisLock = new Object();
        /// <summary>
        /// Scan results accepted since the last StartAutoScan; the duplicate check in
        /// AutoScanCallBack compares against this list, not the list view.
        /// </summary>
        private List<DeviceIpScan> m_lstDeviceIpScan = new List<DeviceIpScan>();
        /// <summary>
        /// Created once, lazily, in InitZeroConf; its OnEvent delegate is this form's OnEvent.
        /// </summary>
        public AutoScanClient m_AutoScan;
        /// <summary>
        /// MAC addresses of this machine, read once in the constructor; Auto mode uses them to pick
        /// out this machine's own entry among the scan results.
        /// </summary>
        protected List<string> macAddresses;
        private bool m_bApplyClick = true;//txtchanged event간섭

        /// <summary>
        /// Clears the list view and the backing list together, so duplicate detection starts fresh
        /// for every scan, including a refresh.
        /// </summary>
        public void StartAutoScan()
        {
            m_dataListViewIPPorts.Clear();            
            m_lstDeviceIpScan.Clear();
            m_AutoScan.Start(CHANNEL_TYPE.PC_TYPE, (int)5000);
        }

        /// <summary>
        /// When called off the UI thread, it re-enters itself synchronously on the UI thread
        /// through Invoke, so the else branch that touches controls runs only on the UI thread. A
        /// null result is ignored.
        /// </summary>
        private void AutoScanCallBack(DeviceIpScan ipScan)
        {
            if (InvokeRequired)
            {
                DeleAutoScanCallBack method = new DeleAutoScanCallBack(AutoScanCallBack);
                this.Invoke(method, new object[] { ipScan });
            }
            else
            {                
                string strAddress = "";		// IP address
                string nPort = "";
                string strMACAddress = ""; // MAC address
                if (ipScan != null)
                {
                    strAddress = ipScan.m_strIPAddress;
                    nPort = ipScan.m_nPort.ToString();
                    strMACAddress = ipScan.m_strMACAddress;

                    bool bExist = false;
                    for (int i = 0; i < m_lstDeviceIpScan.Count; i++)
                    {
                        if (m_lstDeviceIpScan[i].m_strMACAddress == strMACAddress && m_lstDeviceIpScan[i].m_strIPAddress == strAddress)
                        {
                            bExist = true;
                            break;
                        }
                    }

                    // In Auto mode, every listed entry whose MAC belongs to this machine overwrites the IP
                    // field, so the last matching row wins. This runs on each callback, even for
                    // duplicates.
                    for (int i = 0; i < m_lstDeviceIpScan.Count; i++)
                    {
                        // Only the IP is copied here; the port box is left unchanged.
                        if (m_cbBoxSelectZeroConf.SelectedIndex == 0 && macAddresses.Exists(m => m.Equals(m_lstDeviceIpScan[i].m_strMACAddress)))
                        {
                            m_strIP = m_lstDeviceIpScan[i].m_strIPAddress;
                            IpTextBox.Text = m_strIP;
                        }
                    }

                    // The new entry is added only after the Auto-mode loop above, so a new result
                    // for this machine changes the IP field starting from the next callback.
                    if ( !bExist )
                    {
                        m_lstDeviceIpScan.Add(ipScan);
                        // The cell order matches the Address, Port and MAC columns created in
                        // InitZeroConf; the port is stored as its decimal text, which
                        // SelectDataListIndex later compares against the port box text.
                        object[] row = { strAddress, nPort, strMACAddress };
                        lock (thisLock)
                        {
                            m_dataListViewIPPorts.Insert(row, null, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attached in the constructor after the initial port text is set, so that assignment does
        /// not pass through here. The designer limits the box to digits and five characters, so
        /// input runs from 0 to 99999; "70000" is cleared and "65535" is kept.
        /// </summary>
        private void PortTextBox_TextChanged(object sender, EventArgs e)
        {
            if (PortTextBox.Text != null && PortTextBox.Text.Length > 0)
            {
                UInt32 port = UInt32.Parse(PortTextBox.Text);
                if (port > 65535)
                {
                    PortTextBox.Text = "";
                }
            }
        }

        /// <summary>
        /// Positions the form with CommUtil.FormLocate_MonitorCenter, relative to ParentScreeen.
        /// </summary>
        private void RemoteServerSetForm_Load(object sender, EventArgs e)
        {
            CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
        }

        public RemoteServerSetForm(string strIP, UInt32 nPort, bool bLocal, bool bMulticast)
        {
            macAddresses = CommUtil.GetMacAddressList();
            if (strIP.Length == 0) strIP = "127.0.0.1";
            if (nPort == 0) nPort = 9999;

            m_strIP = strIP;
            m_nPort = nPort;
            m_bMulticast = bMulticast;

            InitializeComponent();

            // Replaces the designer's Tahoma fonts with CommUtil's default font at the same
            // 9-point size.
            OkBtn.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            PortLabel.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            IPLabel.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            PortTextBox.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            IpTextBox.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            groupBox1.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            m_lblDDNS.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            m_txtBoxDDNS.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            m_dataListViewIPPorts.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            m_btnRefreshList.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);

            // Sets the port text before the TextChanged handler is attached further down.
            this.PortTextBox.Text = string.Format("{0}", nPort);
            IpTextBox.Text = m_strIP;

            string strTemp = "";
            // An empty stored DDNS value is written back as empty and the box is cleared; any
            // other value is shown in the DDNS box.
            strTemp = CommUtil.GetRegValueEx("COMMON", "SMDDNS");
            if (strTemp == "")
            {
                CommUtil.SetRegValueEx("COMMON", "SMDDNS", "");
                this.m_txtBoxDDNS.Text = "";
            }
            else
            {
                this.m_txtBoxDDNS.Text = strTemp;
            }

            // Re-reads the address from the IP control, so m_strIP holds the text the control
            // reports after the assignment above.
            m_strIP = IpTextBox.Text;
            m_bLocalMode = false;

            string fontName = CommUtil.GetDefaultFont();
            this.Font = new Font(fontName, 9F, System.Drawing.FontStyle.Regular,System.Drawing.GraphicsUnit.Point, ((byte)(129)));

            // All visible captions come from the Language singleton, looked up by resource key.
            m_language = Language.GetInstance();
            //UI language Setting
            OkBtn.Text = m_language.GetText("IDS_CMS_OK");
            PortLabel.Text = m_language.GetText("IDS_CMS_PORT_NUMBER");
            IPLabel.Text = m_language.GetText("IDS_CMS_IP_ADDRESS");
            this.Text = m_language.GetText("IDS_CMS_TAB_SETTINGS");
            groupBox1.Text = m_language.GetText("IDS_CMS_SERVER_INFO");
            m_btnRefreshList.Text = m_language.GetText("IDS_CMS_REFRESH");
            StandaloneChk.Text = m_language.GetText("IDS_CMS_STANDALONE");

            //Location Setting
            InitLocation();

            //Event Handler Setting
            PortTextBox.TextChanged += new EventHandler(PortTextBox_TextChanged);

            // Runs last because InitZeroConf sets the combo index, and that fires the selection
            // handler, which needs the list view, the text boxes and m_language to be ready.
            InitZeroConf(true);
        }

        /// <summary>
        /// Registered on the list view in InitZeroConf. It copies the Address and Port cell Tags
        /// into the text boxes and clears both boxes if either Tag is null. Setting the port text
        /// also runs PortTextBox_TextChanged.
        /// </summary>
        private void DataListView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            lock (thisLock)
            {
                DataGridViewRow row = m_dataListViewIPPorts.GetCurrentRow;
                m_dataListViewIPPorts.AbleSelectEmptyCell = true;
                if (row.Cells[0].Tag != null && row.Cells[1].Tag != null)
                {
                    IpTextBox.Text = row.Cells[0].Tag.ToString();
                    PortTextBox.Text = row.Cells[1].Tag.ToString();
                }
                else
                {
                    IpTextBox.Text = "";
                    PortTextBox.Text = "";
                }
            }
        }

        /// <summary>
        /// Assigned to m_AutoScan.OnEvent. It takes only the first item of m_lstData as the
        /// DeviceIpScan, ignores an empty list and returns 0 in every case.
        /// </summary>
        private int OnEvent(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0)
                return 0;

            DeviceIpScan ipScan = (DeviceIpScan)EvtObj.m_lstData[0];

            AutoScanCallBack(ipScan);

            return 0;
        }

        /// <summary>
        /// With isInit true (constructor only), it also adds the three columns and the cell click
        /// handler, so that setup happens once. Shown calls it with false only if m_AutoScan is
        /// still null. The saved type picks the mode: 0 Auto, 1 Manual, 2 DDNS.
        /// </summary>
        public void InitZeroConf(bool isInit)
        {
            if (isInit)
            {
                lock (thisLock)
                {
                    //dataListViewEx init and event handler add
                    m_dataListViewIPPorts.m_bUseColumnHeaderMouseClick = true;
                    m_dataListViewIPPorts.AddCellMouseClickEventHandler(DataListView_CellMouseClick);
                    m_dataListViewIPPorts.DataListViewStyle = CommonCustomControlLib.DataListViewEx.DATALISTVIEW_STYLE.NEW_STYLE;
                    m_dataListViewIPPorts.InsertTextBoxColumn("Address", 130, true);
                    m_dataListViewIPPorts.InsertTextBoxColumn("Port", 40, true);
                    m_dataListViewIPPorts.InsertTextBoxColumn("MAC", 120, true);
                    m_dataListViewIPPorts.EndInsertColumn();
                }
            }

            if (m_AutoScan == null)
            {
                m_AutoScan = new AutoScanClient();
                m_AutoScan.OnEvent = OnEvent;
            }

            int nType = CommUtil.GetRegIntValueEx("COMMON", "SMSelectedType");
            if (nType == 0)
            {
                // A read of 0 is written back as "0", so SMSelectedType holds an explicit value
                // after the first run.
                CommUtil.SetRegValueEx("COMMON", "SMSelectedType", "" + 0);
            }
            // On a ComboBox, assigning a different SelectedIndex raises SelectedIndexChanged, so
            // CbBoxZeroConf_SelectionChanged runs ControlCbBoxSelectZeroConf(true) here, before
            // the explicit call with false below.
            m_cbBoxSelectZeroConf.SelectedIndex = nType;
            m_nSelectedType = nType;

            ControlCbBoxSelectZeroConf(false);

            // In DDNS mode at construction, the IP and port fields and boxes are blanked; Shown
            // does the same again.
            if (isInit == true && nType == 2)
            {
                m_strIP = "";
                m_nPort = 0;
                IpTextBox.Text = "";
                PortTextBox.Text = "";
            }

            // Enables the list view in every mode except Auto, the same rule
            // ControlCbBoxSelectZeroConf applies.
            lock (thisLock)
            {
                if (m_cbBoxSelectZeroConf.SelectedIndex == 0)
                {
                    m_dataListViewIPPorts.Enabled = false;
                }
                else if (m_cbBoxSelectZeroConf.SelectedIndex == 1)
                {
                    m_dataListViewIPPorts.Enabled = true;
                }
                else
                {
                    m_dataListViewIPPorts.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Final layout: the refresh button sits 7 px below the list view, right-aligned with it,
        /// and Ok is horizontally centred 10 px below the refresh button. With the designer sizes
        /// (list view at y 177, height 153; buttons 25 high), refresh ends at y 337 and Ok at y
        /// 372. Each button's last assignment is the one that takes effect.
        /// </summary>
        private void InitLocation()
        {
            this.TitleText = m_language.GetText("IDS_CMS_SETUP");
            int ButtonDefaultX = this.Width / 2 - OkBtn.Width / 2;
            m_btnRefreshList.Location = new Point(m_dataListViewIPPorts.Location.X + m_dataListViewIPPorts.Width - m_btnRefreshList.Width, m_dataListViewIPPorts.Location.Y + m_dataListViewIPPorts.Height + 7);
            OkBtn.Location = new Point(ButtonDefaultX, (groupBox1.Location.Y + groupBox1.Height + 10));
            m_btnRefreshList.Location = new Point(m_dataListViewIPPorts.Location.X + m_dataListViewIPPorts.Width - m_btnRefreshList.Width, m_dataListViewIPPorts.Location.Y + m_dataListViewIPPorts.Height + 7);
            OkBtn.Location = new Point(ButtonDefaultX, (m_btnRefreshList.Location.Y + m_btnRefreshList.Height + 10));

        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            if (m_cbBoxSelectZeroConf.SelectedIndex == 2)
            {
                if (m_txtBoxDDNS.Text == "")
                {
                    OneBtnForm oneForm = new OneBtnForm(m_language.GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.WARNING_ERROR, System.Windows.Forms.Screen.FromControl(this));
                    oneForm.MessageText = m_language.GetText("IDS_CMS_PLZ_INSERT_DDNS");
                    oneForm.ShowDialog();
                    return;
                }
                m_strDDNS = m_txtBoxDDNS.Text;
            }
            else
            {
                // Rejects IP text with an empty octet: "..." is the control's empty value, and
                // ".." or a leading or trailing dot marks a missing part. For example,
                // "192.168..1" fails on "..".
                if (IpTextBox.Text.Contains("...") || IpTextBox.Text.Contains("..") || IpTextBox.Text[IpTextBox.Text.Length - 1].Equals('.') || IpTextBox.Text[0].Equals('.'))
                {
                    OneBtnForm oneForm = new OneBtnForm(m_language.GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.WARNING_ERROR, System.Windows.Forms.Screen.FromControl(this));
                    oneForm.MessageText = m_language.GetText("IDS_CMS_MSG_EMPTY_IP");
                    oneForm.ShowDialog();
                    return;
                }

                if (IpTextBox.Text.Length > 0)
                {
                    m_strIP = IpTextBox.Text;
                }
                else
                {
                    m_strIP = "";
                }

                // A port over 65535 or a non-numeric port restores the last accepted m_nPort and
                // returns without a message, so the dialog stays open. An empty port restores it
                // and shows a warning.
                if (PortTextBox.Text.Length > 0)
                {
                    string tempMessage = PortTextBox.Text.ToString();
                    int n;
                    bool isNumeric = int.TryParse(tempMessage, out n);

                    if (isNumeric)
                    {
                        if (n > 65535)
                        {
                            PortTextBox.Text = m_nPort.ToString();
                            return;
                        }

                        m_nPort = Convert.ToUInt32(n);
                    }
                    else
                    {
                        PortTextBox.Text = m_nPort.ToString();
                        return;
                    }
                }
                else
                {
                    PortTextBox.Text = m_nPort.ToString();
                    string tempMessage = m_language.GetText("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                    OneBtnForm oneForm = new OneBtnForm(m_language.GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.WARNING_ERROR, System.Windows.Forms.Screen.FromControl(this));
                    oneForm.MessageText = tempMessage;
                    oneForm.ShowDialog();
                    return;
                }

                lock (thisLock)
                {
                    m_dataListViewIPPorts.Clear();
                }
            }
            // Reached only after validation passes. DialogResult is set before Close, so a modal
            // caller sees OK.
            DialogResult = DialogResult.OK;
            m_bExcutePwdChange = false;            

            SetIPPort();
            Close();
        }

        /// <summary>
        /// Writes address, port and DDNS together. SMSelectedType is saved separately, on every
        /// combo change, so the chosen mode is kept even when the dialog is cancelled.
        /// </summary>
        private void SetIPPort()
        {
            CommUtil.SetRegValueEx("COMMON", "SMAddress", m_strIP);
            CommUtil.SetRegValueEx("COMMON", "SMPort", m_nPort.ToString());
            CommUtil.SetRegValueEx("COMMON", "SMDDNS", m_strDDNS);
        }

        /// <summary>
        /// Shares the Ok click's IP check but has no DDNS branch and no range check on the port. It
        /// converts the port text directly, and an empty port is saved as 0.
        /// </summary>
        public override void CloseTitleByEnter()
        {
            if (IpTextBox.Text.Contains("...") || IpTextBox.Text.Contains("..") || IpTextBox.Text[IpTextBox.Text.Length - 1].Equals('.') || IpTextBox.Text[0].Equals('.'))
            {
                OneBtnForm oneForm = new OneBtnForm(m_language.GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.WARNING_ERROR, System.Windows.Forms.Screen.FromControl(this));
                oneForm.MessageText = m_language.GetText("IDS_CMS_MSG_EMPTY_IP");
                oneForm.ShowDialog();
                return;
            }

            if (IpTextBox.Text.Length > 0)
            {
                m_strIP = IpTextBox.Text;
            }
            else
            {
                m_strIP = "";
            }

            if (PortTextBox.Text.Length > 0)
            {
                string tempMessage = PortTextBox.Text.ToString();
                UInt32 port = Convert.ToUInt32(tempMessage);
                m_nPort = Convert.ToUInt32(tempMessage);
            }
            else
            {
                m_nPort = 0;
            }
            lock (thisLock)
            {
                m_dataListViewIPPorts.Clear();
            }
            DialogResult = DialogResult.OK;

            SetIPPort();
            Close();

        }
 
        /// <summary>
        /// A name accepted by Ok in this session takes priority; otherwise the value saved in the
        /// registry is returned.
        /// </summary>
        public string GetDDNS()
        {
            if( m_strDDNS == "" )
                return CommUtil.GetRegValueEx("COMMON", "SMDDNS");

            return m_strDDNS;
        }

        /// <summary>
        /// Reads the registry, not the combo box; the value is whatever ControlCbBoxSelectZeroConf
        /// last wrote.
        /// </summary>
        public int GetSelectedType()
        {
            return CommUtil.GetRegIntValueEx("COMMON", "SMSelectedType");
        }

        public string GetServerIP()
        {
            if (GetSelectedType() == 2)
            {
                try
                {
                    string ip = "";

                    if (m_txtBoxDDNS.Text == null)
                    {
                        return GetIPFromReg();
                    }
                    if (m_txtBoxDDNS.Text.Length == 0)
                    {
                        return GetIPFromReg();
                    }

                    string tempDDNSServerName = DalbeRexDDNS.GetDDNSServerName();
                    string tempDDNS = "";
                    if (m_txtBoxDDNS.Text.Contains(tempDDNSServerName))
                    {
                        tempDDNSServerName = "http://" + tempDDNSServerName + "/";
                        tempDDNS = m_txtBoxDDNS.Text.Replace(tempDDNSServerName, "");
                    }
                    else
                    {
                        tempDDNS = m_txtBoxDDNS.Text;
                    }
                    DalbeRexInfo polisInfo = DalbeRexDDNS.GetAddress(7016, tempDDNS.Trim());
                    if (polisInfo == null)
                    {
                        return GetIPFromReg();
                    }
                    if (polisInfo.Address == null)
                    {
                        return GetIPFromReg();
                    }

                    ip = polisInfo.Address;
                    return ip;
                }
                catch
                {
                    return GetIPFromReg();
                }
            }
            else
            {
                return GetIPFromReg();
            }
        }

        /// <summary>
        /// An empty registry value becomes 127.0.0.1. Both branches end with m_strIP equal to the
        /// returned address, so every call also refreshes that field.
        /// </summary>
        private string GetIPFromReg()
        {
            string ip = "";
            ip = CommUtil.GetRegValueEx("COMMON", "SMAddress");
            if (ip == "")
            {
                ip = "127.0.0.1";
            }

            if (ip.Equals(m_strIP) == true)
            {
                return ip;
            }

            m_strIP = ip;
            return m_strIP;

        }
        /// <summary>
        /// Mirrors GetServerIP but returns nWebPort from the lookup result; a port of 0 counts as
        /// unresolved and falls back to the registry.
        /// </summary>
        public UInt32 GetServerPort()
        {
            if (GetSelectedType() == 2)
            {
                WebClient client = new WebClient();
                try
                {
                    UInt32 port = 0;
                    if (m_txtBoxDDNS.Text == null)
                    {
                        return GetPortFromReg();
                    }
                    if (m_txtBoxDDNS.Text.Length == 0)
                    {
                        return GetPortFromReg();
                    }
                    string tempDDNSServerName = DalbeRexDDNS.GetDDNSServerName();
                    string tempDDNS = "";
                    if (m_txtBoxDDNS.Text.Contains(tempDDNSServerName))
                    {
                        tempDDNSServerName = "http://" + tempDDNSServerName + "/";
                        tempDDNS = m_txtBoxDDNS.Text.Replace(tempDDNSServerName, "");
                    }
                    else
                    {
                        tempDDNS = m_txtBoxDDNS.Text;
                    }

                    DalbeRexInfo polisInfo = DalbeRexDDNS.GetAddress(7016, tempDDNS);
                    if (polisInfo == null)
                    {
                        return GetPortFromReg();
                    }
                    if (polisInfo.nWebPort == 0)
                    {
                        return GetPortFromReg();
                    }

                    port = (uint)polisInfo.nWebPort; ;
                    return port;
                }
                catch
                {
                    return GetPortFromReg();
                }
                finally
                {
                    client.Dispose();
                }
            }
            else
            {
                return GetPortFromReg();
            }           
        }

        /// <summary>
        /// A missing or zero SMPort reads as 9999. Both branches end with m_nPort equal to the
        /// returned value.
        /// </summary>
        private UInt32 GetPortFromReg()
        {
            int port = CommUtil.GetRegIntValueEx("COMMON", "SMPort");
            if (port == 0)
            {
                port = 9999;
            }

            if (port == (int)m_nPort)
            {
                return ((UInt32)port);
            }
            m_nPort = (UInt32)port;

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
        /// This is the cancel path: DialogResult becomes Cancel, but SetIPPort still runs and
        /// writes the current m_strIP, m_nPort and m_strDDNS fields, not the text box contents. A
        /// malformed IP text is first reset to m_strIP.
        /// </summary>
        public override void CloseTitle()
        {
            if (IpTextBox.Text.Contains("...") || IpTextBox.Text.Contains("..")|| IpTextBox.Text[IpTextBox.Text.Length - 1].Equals('.') || IpTextBox.Text[0].Equals('.'))
            {
                IpTextBox.Text = m_strIP;
            }

            lock (thisLock)
            {
                m_dataListViewIPPorts.Clear();
            }
            DialogResult = DialogResult.Cancel;

            SetIPPort();
            Close();
        }

        /// <summary>
        /// Read by callers after the dialog closes; ClearApplyPwdChange below resets it.
        /// </summary>
        public bool IsApplyPwdChange()
        {
            return m_bExcutePwdChange;
        }

        public void ClearApplyPwdChange()
        {
            m_bExcutePwdChange = false;
        }

        /// <summary>
        /// Returns true only when both named Windows services appear in
        /// ServiceController.GetServices(); each name is found with its own pass over the same
        /// array.
        /// </summary>
        private bool IsAllComponentInstalled()
        {
            string tsm_mgmt_name = "tsm_mgmt_srv";
            string tsm_mgmt_name2 = "MediaGatewayService";

            System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
            bool tsm_mgmt_installed = false;
            foreach (System.ServiceProcess.ServiceController service in services)
            {
                if (service.ServiceName == tsm_mgmt_name)
                {
                    tsm_mgmt_installed = true;
                    break;
                }
            }

            bool tsm_mgmt_installed2 = false;
            foreach (System.ServiceProcess.ServiceController service2 in services)
            {
                if (service2.ServiceName == tsm_mgmt_name2)
                {
                    tsm_mgmt_installed2 = true;
                    break;
                }
            }

            if (tsm_mgmt_installed & tsm_mgmt_installed2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-enables the IP and port boxes whatever the check state; the designer creates this
        /// checkbox hidden.
        /// </summary>
        private void StandaloneChk_MouseClick(object sender, MouseEventArgs e)
        {
            PortTextBox.Enabled = true;
            IpTextBox.Enabled = true;
        }

        private void RemoteServerSetForm_Shown(object sender, EventArgs e)
        {
            Win32API.SetWindowText(this.Handle, "Settings");

            string ip = "";
            int port = 0;
            ip = CommUtil.GetRegValueEx("COMMON", "SMAddress");
            if (ip == "")
            {
                ip = "127.0.0.1";
            }

            if (ip.Length == 0)
            {
                ip = "127.0.0.1";
            }

            port = CommUtil.GetRegIntValueEx("COMMON", "SMPort");
            if (port == 0)
            {
                port = 9999;
            }

            // In DDNS mode the IP and port boxes are blanked. In the other modes the DDNS box is
            // cleared, so a saved DDNS name appears only while the saved type is 2.
            if (GetSelectedType() == 2)
            {
                m_strIP = "";
                m_nPort = 0;
                PortTextBox.Text = "";
                IpTextBox.Text = "";
            }
            else
            {
                m_strIP = ip;
                m_nPort = (UInt32)port;
                PortTextBox.Text = string.Format("{0}", port);
                IpTextBox.Text = m_strIP;
                m_txtBoxDDNS.Text = "";
            }

            // m_AutoScan is normally created by the constructor's InitZeroConf(true), so this runs
            // only if it is still missing.
            if (m_AutoScan == null)
            {
                InitZeroConf(false);
            }

            StartAutoScan();

        }

        /// <summary>
        /// Passes true so that switching to Auto fills the IP and port from a list row.
        /// </summary>
        private void CbBoxZeroConf_SelectionChanged(object sender, EventArgs e)
        {
            ControlCbBoxSelectZeroConf(true);
        }

        /// <summary>
        /// Auto (0) locks the list view and both boxes, filling them first when bZeroConfAuto is
        /// true. Manual (1) unlocks them and highlights the row that matches the current IP and
        /// port, if any. DDNS (2) hides the address controls and shows the DDNS ones. The index is
        /// saved to the registry on every call.
        /// </summary>
        private void ControlCbBoxSelectZeroConf(bool bZeroConfAuto)
        {
            lock (thisLock)
            {
                if (m_cbBoxSelectZeroConf.SelectedIndex == 0)
                {
                    m_dataListViewIPPorts.Enabled = false;
                    VisibleZeroConfig(true);
                    VisibleDDNS(false);
                    if (bZeroConfAuto == true)
                    {
                        ControlZeroConfAuto();
                    }
                    m_dataListViewIPPorts.IsAbleSelect = false;
                    IpTextBox.Enabled = false;
                    PortTextBox.Enabled = false;
                }
                else if (m_cbBoxSelectZeroConf.SelectedIndex == 1)
                {
                    m_dataListViewIPPorts.Enabled = true;
                    VisibleZeroConfig(true);
                    VisibleDDNS(false);
                    m_dataListViewIPPorts.IsAbleSelect = true;
                    IpTextBox.Enabled = true;
                    PortTextBox.Enabled = true;
                    int nIndex = SelectDataListIndex(IpTextBox.Text, PortTextBox.Text);
                    if (nIndex != -1)
                    {
                        m_dataListViewIPPorts.SelectRow(nIndex);
                    }
                    else
                    {
                        m_dataListViewIPPorts.SelectRow(-1);
                    }
                }
                else if (m_cbBoxSelectZeroConf.SelectedIndex == 2)
                {
                    m_dataListViewIPPorts.Enabled = true;
                    VisibleZeroConfig(false);
                    VisibleDDNS(true);
                }

                CommUtil.SetRegValueEx("COMMON", "SMSelectedType", m_cbBoxSelectZeroConf.SelectedIndex.ToString());
            }
        }

        /// <summary>
        /// Callers always pass the opposite value to VisibleDDNS, so only the address controls or
        /// only the DDNS controls are visible at a time.
        /// </summary>
        private void VisibleZeroConfig(bool value)
        {
            this.IPLabel.Visible = value;
            this.IpTextBox.Visible = value;
            this.PortLabel.Visible = value;
            this.PortTextBox.Visible = value;
            lock (thisLock)
            {
                this.m_dataListViewIPPorts.Visible = value;
            }
            this.m_btnRefreshList.Visible = value;
        }

        private void VisibleDDNS(bool value)
        {
            this.m_lblDDNS.Visible = value;
            this.m_txtBoxDDNS.Visible = value;
        }

        /// <summary>
        /// Same row-highlighting step as the Manual branch of ControlCbBoxSelectZeroConf.
        /// </summary>
        private void ControlManual()
        {
            lock (thisLock)
            {
                int nIndex = SelectDataListIndex(IpTextBox.Text, PortTextBox.Text);
                if (nIndex != -1)
                {
                    m_dataListViewIPPorts.SelectRow(nIndex);
                }
                else
                {
                    m_dataListViewIPPorts.SelectRow(-1);
                }
            }
        }

        private void ControlZeroConfAuto()
        {
            lock (thisLock)
            {
                m_bApplyClick = false;
                int nIndex = SelectDataListIndex(IpTextBox.Text, PortTextBox.Text);
                if (nIndex != -1)
                {
                    m_dataListViewIPPorts.SelectRow(nIndex);
                    DataGridViewRow row = m_dataListViewIPPorts.GetRowByIndex(nIndex);
                    IpTextBox.Text = row.Cells[0].Tag.ToString();
                    PortTextBox.Text = row.Cells[1].Tag.ToString();
                }
                else
                {
                    nIndex = SelectMyIPPortInDataListIndex();
                    DataGridViewRow row = null;
                    if (nIndex == -1)
                    {
                        m_dataListViewIPPorts.SelectRow(0);
                        row = m_dataListViewIPPorts.GetRowByIndex(0);
                    }
                    else
                    {
                        m_dataListViewIPPorts.SelectRow(nIndex);
                        row = m_dataListViewIPPorts.GetRowByIndex(nIndex);
                    }

                    if (row.Cells[0].Tag != null && row.Cells[1].Tag != null)
                    {
                        IpTextBox.Text = row.Cells[0].Tag.ToString();
                        PortTextBox.Text = row.Cells[1].Tag.ToString();
                    }
                }
                m_dataListViewIPPorts.IsAbleSelect = false;
                IpTextBox.Enabled = false;
                PortTextBox.Enabled = false;
                m_bApplyClick = true;
            }
        }

        /// <summary>
        /// Fetches the MAC list again instead of using the macAddresses field. Rows are the outer
        /// loop, so the earliest matching row wins; the result is -1 when no MAC column value
        /// matches.
        /// </summary>
        private int SelectMyIPPortInDataListIndex()
        {
            lock (thisLock)
            {
                List<string> macAddresses = CommUtil.GetMacAddressList();
                for (int i = 0; i < m_dataListViewIPPorts.RowCount; i++)
                {
                    DataGridViewRow row = m_dataListViewIPPorts.GetRowByIndex(i);
                    for (int j = 0; j < macAddresses.Count; j++)
                    {
                        if (macAddresses[j].Equals(row.Cells[2].Value))
                        {
                            return i;
                        }

                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Compares cell values to the texts with exact string equality, so port "09999" would not
        /// match a row holding "9999". Returns the first match, or -1.
        /// </summary>
        private int SelectDataListIndex(string strAddress, string nPort)
        {
            lock (thisLock)
            {
                for (int i = 0; i < m_dataListViewIPPorts.RowCount; i++)
                {
                    DataGridViewRow row = m_dataListViewIPPorts.GetRowByIndex(i);
                    if (row.Cells[0].Value.Equals(strAddress) && row.Cells[1].Value.Equals(nPort))
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Clicking into the IP box clears the list selection, except while ControlZeroConfAuto
        /// holds m_bApplyClick false.
        /// </summary>
        private void IpTextBox_OnClickIPTextBox(object sender, EventArgs e)
        {
            lock (thisLock)
            {
                if (m_bApplyClick == true)
                {
                    m_dataListViewIPPorts.SelectRow(-1);
                }
            }
        }

        /// <summary>
        /// Stops the running scan before restarting; StartAutoScan also clears the rows gathered so
        /// far.
        /// </summary>
        private void Refresh_Click(object sender, EventArgs e)
        {
            m_AutoScan.Stop();
            StartAutoScan();
        }

        /// <summary>
        /// Wired to FormClosed in the designer, so the scan stops whichever path closes the form.
        /// </summary>
        void RemoteServerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_AutoScan.Stop();
        }
    }
}
