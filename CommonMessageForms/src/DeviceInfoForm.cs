/*
 * Shows one recorder's details as a read-only list of label/value rows, with a single Close
 * button. The constructor builds the controls, loads the captions from the language table and
 * stores the recorder, but it adds no rows; rows appear only when FillInfoList(Recorder) is called
 * or bViewName2 is set. The Load handler places the form using the parent screen. The Close button
 * and both title-bar close paths do the same thing: they call DeleCloseFormV2 with the recorder's
 * Uuid, or with Guid.Empty when no recorder is set, then set DialogResult to OK, close the form
 * and dispose it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CustomControls;

namespace CommonMessageForms
{
    /// <summary>
    /// Read-only dialog showing one recorder's details as label/value rows.
    /// </summary>
    public class DeviceInfoForm : BaseForm
    {
        #region Data Members
        
        #region Delegates
        /// <summary>
        /// Callback signature for closing; the Guid identifies which recorder's dialog was closed.
        /// </summary>
        public delegate void DelegateCloseFormV2(Guid CamUID);
        /// <summary>
        /// Null means nobody is told about the close; a caller assigns it after construction and
        /// before the user closes the form.
        /// </summary>
        public DelegateCloseFormV2 DeleCloseFormV2 = null;
        #endregion Delegates


        #region Class
        /// <summary>
        /// Set by the constructor and by FillInfoList(Recorder); while it is null the list stays
        /// empty and the close paths report Guid.Empty.
        /// </summary>
        private Recorder DeviceInfo = null;
        #endregion Class


        #region Vars

        /// <summary>
        /// False by default, so the name row uses Name; true switches it to Name2.
        /// </summary>
        private bool m_bViewName2 = false;

        /// <summary>
        /// Caption strings for the rows that FillInfoList builds; each row copies its caption when
        /// it is created, so changing these later does not update rows already in the list.
        /// </summary>
        private string sbName;
        private string sbDescription;
        private string sbModel;
        private string sbADDType;
        /// <summary>
        /// These label fields are filled by Init_Language from the language table; LoadText gives
        /// English labels but leaves the user ID and capability labels as they were.
        /// </summary>
        private string sbsbIPAddress;
        private string sbDevicePort;
        private string sbHTTPPort;
        private string sbUserID;
        private string sbCapability;
        #endregion Vars

        #region Designer

        private System.ComponentModel.IContainer components;
        private CustomControls.CustomButtonEx btn_Close;
        /// <summary>
        /// Only FillInfoList(Recorder) clears this list; every other rebuild appends to it.
        /// </summary>
        private CustomControls.CustomInfoListBox DeviceInfoList;
        /// <summary>
        /// Setting this rebuilds the rows from the current recorder without clearing them first, so
        /// the rows are added again after the existing ones.
        /// </summary>
        public bool bViewName2
        {
            get
            {
                return m_bViewName2;
            }
            set
            {
                // The flag is stored before the rebuild so that FillInfoList reads the new choice
                // of name.
                m_bViewName2 = value;
                FillInfoList();
            }
        }

        #endregion Designer

        #endregion Data Members


        #region Initialize

        /// <summary>
        /// InitializeComponent must run before Init_Language, because Init_Language writes
        /// btn_Close.Text and would fail on a button that does not exist yet.
        /// </summary>
        public DeviceInfoForm(Recorder deviceinfo, Screen send_ParentScreeen)
        {
            //
            // Windows Form Designer 지원에 필요합니다.
            //
            InitializeComponent();

            // Language Update
            Init_Language();

            // Only stored here; the caller must still call FillInfoList(Recorder) or set
            // bViewName2 for any rows to appear.
            this.DeviceInfo = deviceinfo;

            // Centers the close button horizontally and places it 7 px above a 25 px-high strip at
            // the bottom of the form.
            this.btn_Close.Location = new Point((this.Width - this.btn_Close.Width) / 2, this.Height - 25 - 7);

            // Kept for the Load handler, which needs the screen to place the form.
            ParentScreeen = send_ParentScreeen;

            // Placement waits for Load so it uses the form's final size instead of the size it had
            // during construction.
            this.Load += new EventHandler(DeviceInfoForm_Load);
        }

        private void DeviceInfoForm_Load(object sender, EventArgs e)
        {
            // Positions the form against ParentScreeen as it is first shown.
            CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
        }

        /// <summary>
        /// Overwrites the language-table captions with fixed English text, so it only has an effect
        /// if called after the constructor; rows already built keep their old captions until the
        /// list is rebuilt.
        /// </summary>
        public void LoadText()
        {
            btn_Close.Text = "Close";
            TitleText = "Device Information";
            
            sbName = "Name";
            sbDescription = "Description";
            sbModel = "Model";
            sbADDType = "Address Type";
            sbsbIPAddress = "IP Address";
            sbDevicePort = "Device Port";
            sbHTTPPort = "HTTP Port";
        }

        private void Init_Language()
        {
            // Every caption comes from the one shared Language instance, looked up by its IDS_
            // key.
            Language _Lang = Language.GetInstance();

            btn_Close.Text = _Lang.GetText("IDS_CMS_CLOSE");
            TitleText = _Lang.GetText("IDS_CMS_DEVICE_INFO");
            
            sbName = _Lang.GetText("IDS_CMS_NAME");
            sbDescription = _Lang.GetText("IDS_CMS_DESCRIPTION");
            sbModel = _Lang.GetText("IDS_CMS_MODEL");
            sbADDType = _Lang.GetText("IDS_CMS_ADDRESS_TYPE");
            sbsbIPAddress = _Lang.GetText("IDS_CMS_IP_ADDRESS");
            sbDevicePort = _Lang.GetText("IDS_CMS_DEVICE_PORT");
            sbHTTPPort = _Lang.GetText("IDS_CMS_HTTP_PORT");
            sbUserID = _Lang.GetText("IDS_CMS_ID");
            sbCapability = _Lang.GetText("IDS_CMS_CAPABILITY");
        }

        /// <summary>
        /// Clears the rows before rebuilding, unlike the bViewName2 setter.
        /// </summary>
        public void FillInfoList(Recorder deviceinfo)
        {
            this.DeviceInfo = deviceinfo;
            DeviceInfoList.Items.Clear();
            FillInfoList();
        }

        #endregion Initialize

        #region Events
        /// <summary>
        /// Appends rows in a fixed order: name, description, model, address type, IP address,
        /// device port, HTTP port, user ID, and a last row with "Temp" in both columns. It never
        /// clears the list itself.
        /// </summary>
        private void FillInfoList()
        {
            // With no recorder set there is nothing to list.
            if (DeviceInfo == null)
                return;

            if (DeviceInfo != null)
            {
                // Both strings start as " - ", and the switch below replaces the connection type
                // only for the listed enum values.
                string strConnectType = " - ";
                string strDevName = " - ";

                // Connection types not listed here stay shown as " - ".
                switch (DeviceInfo.NetInfo.m_nConnectType)
                {
                    case CONNECT_TYPE.IP: strConnectType = "IP"; break;
                    case CONNECT_TYPE.DALBEREX_DDNS: strConnectType = "DALBEREX DDNS"; break;
                    case CONNECT_TYPE.S1_DDNS: strConnectType = "S1 DDNS"; break;
                    case CONNECT_TYPE.QUAVILOR_DDNS: strConnectType = "QUAVILOR DDNS"; break;
                    case CONNECT_TYPE.URL: strConnectType = "URL"; break;
                }

                if (m_bViewName2)
                {
                    // There is no space before the parenthesis, so Name2 "Lobby" with PeerAddress
                    // "host" gives "Lobby(host)".
                    strDevName = string.Format("{0}({1})", DeviceInfo.Name2, DeviceInfo.PeerAddress);
                }
                else
                {
                    strDevName = string.Format("{0}({1})", DeviceInfo.Name, DeviceInfo.PeerAddress);
                }

                string description = DeviceInfo.Description;
                // The description is flattened before it is placed in its row.
                description = RemoveEnterString(description);

                // Used for the IP row when the connection type is IP or URL.
                string strIPAddress = DeviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.LAN_V4);
                // Used for the IP row for every other connection type; the fallback below makes it
                // match the LAN address when DDNS has nothing to give.
                string strDDNSIPAddress = DeviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.DDNS);
                // When the DDNS address is empty or all zeros, the LAN IPv4 address is shown
                // instead.
                if (strDDNSIPAddress.Length == 0 || strDDNSIPAddress == "0.0.0.0")
                {
                    strDDNSIPAddress = DeviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.LAN_V4);
                }

                CustomInfoListBoxItem name = new CustomInfoListBoxItem(sbName, strDevName, Color.Black, false, 153, 23);
                // The description row is the only one that is multiline and 83 px high; the other
                // rows are 23 px.
                CustomInfoListBoxItem desc = new CustomInfoListBoxItem(sbDescription, description, Color.Black, true, 153, 83);
                CustomInfoListBoxItem model = new CustomInfoListBoxItem(sbModel, DeviceInfo.NetInfo.m_strModelName, Color.Black, false, 153, 23);
                CustomInfoListBoxItem addtype = new CustomInfoListBoxItem(sbADDType, strConnectType, Color.Black, false, 153, 23);
                // IP and URL connections show the LAN IPv4 address; DDNS types show the resolved
                // DDNS address.
                CustomInfoListBoxItem ipaddress = new CustomInfoListBoxItem(sbsbIPAddress, DeviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.IP || DeviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.URL ? strIPAddress : strDDNSIPAddress , Color.Black, false, 153, 23);
                // Both ports are turned into text with ToString, so each row shows the plain
                // number.
                CustomInfoListBoxItem deviceport = new CustomInfoListBoxItem(sbDevicePort, DeviceInfo.NetInfo.GetPort(ADDRESS_TYPE.LAN_V4).ToString(), Color.Black, false, 153, 23);
                CustomInfoListBoxItem httpport = new CustomInfoListBoxItem(sbHTTPPort, DeviceInfo.NetInfo.GetPort(ADDRESS_TYPE.LAN_HTTP).ToString(), Color.Black, false, 153, 23);
                CustomInfoListBoxItem userid = new CustomInfoListBoxItem(sbUserID, DeviceInfo.NetInfo.m_strID, Color.Black, false, 153, 23);
                CustomInfoListBoxItem temp = new CustomInfoListBoxItem("Temp", "Temp", Color.Black, false, 153, 23);

                // The order of these Add calls is the order in which the rows are displayed.
                DeviceInfoList.Items.Add(name);
                DeviceInfoList.Items.Add(desc);
                DeviceInfoList.Items.Add(model);
                DeviceInfoList.Items.Add(addtype);
                DeviceInfoList.Items.Add(ipaddress);
                DeviceInfoList.Items.Add(deviceport);
                DeviceInfoList.Items.Add(httpport);
                DeviceInfoList.Items.Add(userid);
                DeviceInfoList.Items.Add(temp);

            }
            else
            {
                string strConnectType = " - ";
                string strDevName = " - ";

                switch (DeviceInfo.NetInfo.m_nConnectType)
                {
                    case CONNECT_TYPE.IP: strConnectType = "IP"; break;
                    case CONNECT_TYPE.DALBEREX_DDNS: strConnectType = "DALBEREX DDNS"; break;
                    case CONNECT_TYPE.S1_DDNS: strConnectType = "S1 DDNS"; break;
                    case CONNECT_TYPE.QUAVILOR_DDNS: strConnectType = "QUAVILOR DDNS"; break;
                    case CONNECT_TYPE.URL: strConnectType = "URL"; break;
                }

                if (m_bViewName2)
                {
                    strDevName = DeviceInfo.Name2 + " (" + DeviceInfo.PeerAddress + ")";
                }
                else
                {
                    strDevName = DeviceInfo.Name + " (" + DeviceInfo.PeerAddress + ")";
                }

                string description = DeviceInfo.Description;
                description = RemoveEnterString(description);

                CustomInfoListBoxItem name = new CustomInfoListBoxItem(sbName, strDevName, Color.Black, false, 153, 23);
                CustomInfoListBoxItem desc = new CustomInfoListBoxItem(sbDescription, description, Color.Black, true, 153, 83);
                CustomInfoListBoxItem model = new CustomInfoListBoxItem(sbModel, DeviceInfo.NetInfo.m_strModelName, Color.Black, false, 153, 23);
                CustomInfoListBoxItem addtype = new CustomInfoListBoxItem(sbADDType, strConnectType, Color.Black, false, 153, 23);
                CustomInfoListBoxItem ipaddress = new CustomInfoListBoxItem(sbsbIPAddress, DeviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.IP || DeviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.URL ? DeviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.LAN_V4) : DeviceInfo.PeerAddress, Color.Black, false, 153, 23);
                CustomInfoListBoxItem deviceport = new CustomInfoListBoxItem(sbDevicePort, DeviceInfo.NetInfo.GetPort(ADDRESS_TYPE.LAN_V4).ToString(), Color.Black, false, 153, 23);
                CustomInfoListBoxItem httpport = new CustomInfoListBoxItem(sbHTTPPort, DeviceInfo.NetInfo.GetPort(ADDRESS_TYPE.LAN_HTTP).ToString(), Color.Black, false, 153, 23);
                CustomInfoListBoxItem userid = new CustomInfoListBoxItem(sbUserID, DeviceInfo.NetInfo.m_strID, Color.Black, false, 153, 23);
                CustomInfoListBoxItem temp = new CustomInfoListBoxItem("Temp", "Temp", Color.Black, false, 153, 23);

                DeviceInfoList.Items.Add(name);
                DeviceInfoList.Items.Add(desc);
                DeviceInfoList.Items.Add(model);
                DeviceInfoList.Items.Add(addtype);
                DeviceInfoList.Items.Add(ipaddress);
                DeviceInfoList.Items.Add(deviceport);
                DeviceInfoList.Items.Add(httpport);
                DeviceInfoList.Items.Add(userid);
                DeviceInfoList.Items.Add(temp);
            }
        }

        private string RemoveEnterString(string m_strDescription)
        {
            // Flattens line breaks to "/" so the text fits a single row; "\r\n" is replaced first
            // so that it becomes one "/" instead of two.
            return m_strDescription.Replace("\r\n", "/").Replace("\n", "/");
        }

        private void btn_Close_Click(object sender, EventArgs e)
        {
            // The Guid passed to the callback tells the handler whether a recorder was being
            // shown: its Uuid when one is set, Guid.Empty when none is.
            if (DeviceInfo != null)
            {
                if (DeleCloseFormV2 != null)
                {
                    // The callback runs before Close, so the handler is called while the form is
                    // still open.
                    DeleCloseFormV2(DeviceInfo.Uuid);
                }

                // Sets the dialog result before closing so a ShowDialog caller gets OK, then
                // disposes the form at once.
                this.DialogResult = DialogResult.OK;
                this.Close();

                // Dispose runs straight after Close, so nothing may use this form after this
                // method returns.
                Dispose();
            }
            else
            {
                if (DeleCloseFormV2 != null)
                {
                    DeleCloseFormV2(Guid.Empty);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();

                Dispose();
            }
        }

        /// <summary>
        /// Enter on the title bar and the title close button share the same close path as the Close
        /// button.
        /// </summary>
        public override void CloseTitleByEnter()
        {
            if (DeviceInfo != null)
            {
                if (DeleCloseFormV2 != null)
                {
                    DeleCloseFormV2(DeviceInfo.Uuid);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();

                Dispose();
            }
            else
            {
                if (DeleCloseFormV2 != null)
                {
                    DeleCloseFormV2(Guid.Empty);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();

                Dispose();
            }
        }

        /// <summary>
        /// Uses the same sequence as btn_Close_Click: notify the callback, set OK, close, then
        /// dispose.
        /// </summary>
        public override void CloseTitle()
        {
            if (DeviceInfo != null)
            {
                if (DeleCloseFormV2 != null)
                {
                    DeleCloseFormV2(DeviceInfo.Uuid);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();

                Dispose();
            }
            else
            {
                if (DeleCloseFormV2 != null)
                {
                    DeleCloseFormV2(Guid.Empty);
                }

                this.DialogResult = DialogResult.OK;
                this.Close();

                Dispose();
            }
        }
        #endregion Events

        #region Component Designer generated code
        /// <summary>
        /// Disposes the designer container, then lets the base form release the controls and its
        /// handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The button location set here is replaced by the constructor's centered position; for
        /// example, a form 460 px wide with a 125 px button gives x = (460 - 125) / 2 = 167.
        /// SetChildIndex moves the button to the front of the z-order, above the list.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_Close = new CustomControls.CustomButtonEx();
            this.DeviceInfoList = new CustomControls.CustomInfoListBox();
            this.SuspendLayout();
            // 
            // btn_Close
            // 
            this.btn_Close.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.btn_Close.Location = new System.Drawing.Point(220, 399);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(125, 25);
            this.btn_Close.TabIndex = 1;
            this.btn_Close.Text = "Close";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // DeviceInfoList
            // 
            this.DeviceInfoList.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.DeviceInfoList.Location = new System.Drawing.Point(14, 40);
            this.DeviceInfoList.Name = "DeviceInfoList";
            this.DeviceInfoList.Size = new System.Drawing.Size(403, 300);
            this.DeviceInfoList.BackColor = System.Drawing.Color.White;
            // 
            // DeviceInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(460, 331);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.DeviceInfoList);
            this.Name = "DeviceInfoForm";
            this.Text = "DeviceInfoForm";
            this.Controls.SetChildIndex(this.btn_Close, 0);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
    }
}
