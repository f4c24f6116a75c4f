using System;

namespace CommonMessageForms
{
    partial class RemoteServerSetForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteServerSetForm));
            this.OkBtn = new CustomControls.CustomButtonEx();
            this.PortLabel = new System.Windows.Forms.Label();
            this.IPLabel = new System.Windows.Forms.Label();
            this.PortTextBox = new CustomTextBoxEx();
            this.IpTextBox = new CommonCustomControlLib.CustomIPInputBoxEx();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_lblDDNS = new System.Windows.Forms.Label();
            this.m_txtBoxDDNS = new CustomTextBoxEx();
            this.StandaloneChk = new System.Windows.Forms.CheckBox();
            this.m_dataListViewIPPorts = new CommonCustomControlLib.DataListViewEx();
            this.m_btnRefreshList = new CustomControls.CustomButtonEx();
            this.m_cbBoxSelectZeroConf = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 1);
            this.titleBar.Size = new System.Drawing.Size(364, 33);
            // 
            // OkBtn
            // 
            this.OkBtn.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OkBtn.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("OkBtn.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("OkBtn.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("OkBtn.BackgroundImageSet2")))};
            this.OkBtn.bMultiLine = false;
            this.OkBtn.ButtonState = 0;
            this.OkBtn.ButtonToggled = false;
            this.OkBtn.Font = new System.Drawing.Font("Tahoma", 9F);
            this.OkBtn.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))))};
            this.OkBtn.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.OkBtn.IconImageSet = null;
            this.OkBtn.Location = new System.Drawing.Point(0, 0);
            this.OkBtn.ManualStateChange = false;
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.ShadowForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty};
            this.OkBtn.Size = new System.Drawing.Size(110, 25);
            this.OkBtn.Style = 0;
            this.OkBtn.TabIndex = 14;
            this.OkBtn.Text = "Ok";
            this.OkBtn.TextBounds = new System.Drawing.Rectangle(33, 6, 20, 12);
            this.OkBtn.ToolTipText = "";
            this.OkBtn.TransparentColor = System.Drawing.Color.Empty;
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.UsingTextShadow = false;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // PortLabel
            // 
            this.PortLabel.AutoSize = true;
            this.PortLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.PortLabel.Location = new System.Drawing.Point(10, 73);
            this.PortLabel.Name = "PortLabel";
            this.PortLabel.Size = new System.Drawing.Size(30, 14);
            this.PortLabel.TabIndex = 18;
            this.PortLabel.Text = "Port";
            // 
            // IPLabel
            // 
            this.IPLabel.AutoSize = true;
            this.IPLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.IPLabel.Location = new System.Drawing.Point(10, 38);
            this.IPLabel.Name = "IPLabel";
            this.IPLabel.Size = new System.Drawing.Size(65, 14);
            this.IPLabel.TabIndex = 17;
            this.IPLabel.Text = "IP Address";
            // 
            // PortTextBox
            // 
            this.PortTextBox.BackAlpha = ((short)(255));
            this.PortTextBox.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("PortTextBox.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("PortTextBox.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("PortTextBox.BackgroundImageSet2"))),
        null};
            this.PortTextBox.CharacterSet = "0123456789";
            this.PortTextBox.Font = new System.Drawing.Font("Tahoma", 9F);
            this.PortTextBox.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.PortTextBox.HorizontalMargin = 3;
            this.PortTextBox.Location = new System.Drawing.Point(115, 68);
            this.PortTextBox.MaxLength = 5;
            this.PortTextBox.MultiLine = false;
            this.PortTextBox.Name = "PortTextBox";
            this.PortTextBox.PasswordChar = '\0';
            this.PortTextBox.ReadOnly = false;
            this.PortTextBox.ShortcutsEnabled = true;
            this.PortTextBox.Size = new System.Drawing.Size(192, 27);
            this.PortTextBox.Style = 0;
            this.PortTextBox.TabIndex = 16;
            this.PortTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.PortTextBox.UpperCaseOnly = false;
            this.PortTextBox.UseSystemPasswordChar = false;
            // 
            // IpTextBox
            // 
            this.IpTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.IpTextBox.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("IpTextBox.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("IpTextBox.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("IpTextBox.BackgroundImageSet2"))),
        null};
            this.IpTextBox.Font = new System.Drawing.Font("Tahoma", 9F);
            this.IpTextBox.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.IpTextBox.Location = new System.Drawing.Point(116, 30);
            this.IpTextBox.Name = "IpTextBox";
            this.IpTextBox.Size = new System.Drawing.Size(192, 27);
            this.IpTextBox.Style = 0;
            this.IpTextBox.TabIndex = 15;
            this.IpTextBox.Text = "...";
            this.IpTextBox.OnClickIPTextBox += new System.EventHandler(this.IpTextBox_OnClickIPTextBox);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205)))));
            this.groupBox1.Controls.Add(this.m_lblDDNS);
            this.groupBox1.Controls.Add(this.m_txtBoxDDNS);
            this.groupBox1.Controls.Add(this.StandaloneChk);
            this.groupBox1.Controls.Add(this.PortLabel);
            this.groupBox1.Controls.Add(this.IPLabel);
            this.groupBox1.Controls.Add(this.PortTextBox);
            this.groupBox1.Controls.Add(this.IpTextBox);
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.groupBox1.Location = new System.Drawing.Point(11, 68);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(339, 103);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // m_lblDDNS
            // 
            this.m_lblDDNS.AutoSize = true;
            this.m_lblDDNS.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_lblDDNS.Location = new System.Drawing.Point(10, 30);
            this.m_lblDDNS.Name = "m_lblDDNS";
            this.m_lblDDNS.Size = new System.Drawing.Size(38, 14);
            this.m_lblDDNS.TabIndex = 20;
            this.m_lblDDNS.Text = "DDNS";
            // 
            // m_txtBoxDDNS
            // 
            this.m_txtBoxDDNS.BackAlpha = ((short)(255));
            this.m_txtBoxDDNS.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_txtBoxDDNS.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_txtBoxDDNS.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("m_txtBoxDDNS.BackgroundImageSet2"))),
        null};
            this.m_txtBoxDDNS.CharacterSet = "";
            this.m_txtBoxDDNS.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_txtBoxDDNS.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.m_txtBoxDDNS.HorizontalMargin = 3;
            this.m_txtBoxDDNS.Location = new System.Drawing.Point(116, 25);
            this.m_txtBoxDDNS.MaxLength = 50000;
            this.m_txtBoxDDNS.MultiLine = false;
            this.m_txtBoxDDNS.Name = "m_txtBoxDDNS";
            this.m_txtBoxDDNS.PasswordChar = '\0';
            this.m_txtBoxDDNS.ReadOnly = false;
            this.m_txtBoxDDNS.ShortcutsEnabled = true;
            this.m_txtBoxDDNS.Size = new System.Drawing.Size(192, 27);
            this.m_txtBoxDDNS.Style = 0;
            this.m_txtBoxDDNS.TabIndex = 17;
            this.m_txtBoxDDNS.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.m_txtBoxDDNS.UpperCaseOnly = false;
            this.m_txtBoxDDNS.UseSystemPasswordChar = false;
            // 
            // StandaloneChk
            // 
            this.StandaloneChk.AutoSize = true;
            this.StandaloneChk.Location = new System.Drawing.Point(11, 16);
            this.StandaloneChk.Name = "StandaloneChk";
            this.StandaloneChk.Size = new System.Drawing.Size(87, 18);
            this.StandaloneChk.TabIndex = 19;
            this.StandaloneChk.Text = "Standalone";
            this.StandaloneChk.UseVisualStyleBackColor = true;
            this.StandaloneChk.Visible = false;
            this.StandaloneChk.MouseClick += new System.Windows.Forms.MouseEventHandler(this.StandaloneChk_MouseClick);
            // 
            // m_dataListViewIPPorts
            // 
            this.m_dataListViewIPPorts.AbleSelectEmptyCell = false;
            this.m_dataListViewIPPorts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(49)))), ((int)(((byte)(49)))));
            this.m_dataListViewIPPorts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_dataListViewIPPorts.DateFormatType = CommonLib.DATE_FORMAT_TYPE.DAY_MONTH_YEAR;
            this.m_dataListViewIPPorts.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_dataListViewIPPorts.FontSize = 8F;
            this.m_dataListViewIPPorts.IsAbleChoiceSelect = false;
            this.m_dataListViewIPPorts.IsAbleSelect = true;
            this.m_dataListViewIPPorts.Location = new System.Drawing.Point(12, 177);
            this.m_dataListViewIPPorts.Name = "m_dataListViewIPPorts";
            this.m_dataListViewIPPorts.Size = new System.Drawing.Size(338, 153);
            this.m_dataListViewIPPorts.TabIndex = 25;
            this.m_dataListViewIPPorts.TimeFormatType = CommonLib.TIME_FORMAT_TYPE.Theo_12_Hour;
            // 
            // m_btnRefreshList
            // 
            this.m_btnRefreshList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_btnRefreshList.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_btnRefreshList.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_btnRefreshList.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("m_btnRefreshList.BackgroundImageSet2")))};
            this.m_btnRefreshList.bMultiLine = false;
            this.m_btnRefreshList.ButtonState = 0;
            this.m_btnRefreshList.ButtonToggled = false;
            this.m_btnRefreshList.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_btnRefreshList.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))))};
            this.m_btnRefreshList.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.m_btnRefreshList.IconImageSet = null;
            this.m_btnRefreshList.Location = new System.Drawing.Point(0, 0);
            this.m_btnRefreshList.ManualStateChange = false;
            this.m_btnRefreshList.Name = "m_btnRefreshList";
            this.m_btnRefreshList.ShadowForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty};
            this.m_btnRefreshList.Size = new System.Drawing.Size(110, 25);
            this.m_btnRefreshList.Style = 0;
            this.m_btnRefreshList.TabIndex = 27;
            this.m_btnRefreshList.Text = "다국어 적용";
            this.m_btnRefreshList.TextBounds = new System.Drawing.Rectangle(17, 5, 75, 15);
            this.m_btnRefreshList.ToolTipText = "";
            this.m_btnRefreshList.TransparentColor = System.Drawing.Color.Empty;
            this.m_btnRefreshList.UseVisualStyleBackColor = true;
            this.m_btnRefreshList.UsingTextShadow = false;
            this.m_btnRefreshList.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // m_cbBoxSelectZeroConf
            // 
            this.m_cbBoxSelectZeroConf.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(140)))), ((int)(((byte)(140)))));
            this.m_cbBoxSelectZeroConf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbBoxSelectZeroConf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_cbBoxSelectZeroConf.FormattingEnabled = true;
            this.m_cbBoxSelectZeroConf.Items.AddRange(new object[] {
            "Auto",
            "Manual",
            "DDNS"});
            this.m_cbBoxSelectZeroConf.Location = new System.Drawing.Point(227, 40);
            this.m_cbBoxSelectZeroConf.Name = "m_cbBoxSelectZeroConf";
            this.m_cbBoxSelectZeroConf.Size = new System.Drawing.Size(121, 20);
            this.m_cbBoxSelectZeroConf.TabIndex = 28;
            this.m_cbBoxSelectZeroConf.SelectedIndexChanged += new System.EventHandler(this.CbBoxZeroConf_SelectionChanged);
            // 
            // RemoteServerSetForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(364, 407);
            this.Controls.Add(this.m_cbBoxSelectZeroConf);
            this.Controls.Add(this.m_btnRefreshList);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_dataListViewIPPorts);
            this.Name = "RemoteServerSetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RemoteServerSetForm";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RemoteServerForm_FormClosed);
            this.Shown += new System.EventHandler(this.RemoteServerSetForm_Shown);
            this.Controls.SetChildIndex(this.m_dataListViewIPPorts, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.OkBtn, 0);
            this.Controls.SetChildIndex(this.titleBar, 0);
            this.Controls.SetChildIndex(this.m_btnRefreshList, 0);
            this.Controls.SetChildIndex(this.m_cbBoxSelectZeroConf, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private CustomControls.CustomButtonEx OkBtn;
        private System.Windows.Forms.Label PortLabel;
        private System.Windows.Forms.Label IPLabel;
        private CustomTextBoxEx PortTextBox;
        private CommonCustomControlLib.CustomIPInputBoxEx IpTextBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox StandaloneChk;
        private CommonCustomControlLib.DataListViewEx m_dataListViewIPPorts;
        private CustomControls.CustomButtonEx m_btnRefreshList;
        private CustomTextBoxEx m_txtBoxDDNS;
        private System.Windows.Forms.Label m_lblDDNS;
        private System.Windows.Forms.ComboBox m_cbBoxSelectZeroConf;
    }
}
