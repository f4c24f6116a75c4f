namespace CommonMessageForms
{
    partial class LogInForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogInForm));
            this.m_chkSaveID = new CustomControls.CustomChekeBox();
            this.m_lbPassword = new System.Windows.Forms.Label();
            this.m_lbID = new System.Windows.Forms.Label();
            this.m_btnPwdChange = new CommonCustomControlLib.CustomButtonEx();
            this.m_btnRemoteSet = new CommonCustomControlLib.CustomButtonEx();
            this.m_lbSaveLogin = new System.Windows.Forms.Label();
            this.m_lbAutoLogin = new System.Windows.Forms.Label();
            this.m_lbSplash_Wait = new System.Windows.Forms.Label();
            this.m_cbViewers = new CommonCustomControlLib.CustomComboBoxEx();
            this.exitbtn = new System.Windows.Forms.Label();
            this.m_txtPassword = new CustomTextBoxEx();
            this.m_btnLogIn = new CustomControls.CustomButtonEx();
            this.m_chkAutoLogin = new CustomControls.CustomChekeBox();
            this.m_txtID = new CustomTextBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkSaveID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbViewers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkAutoLogin)).BeginInit();
            this.SuspendLayout();
            // 
            // m_chkSaveID
            // 
            this.m_chkSaveID.BackColor = System.Drawing.Color.Transparent;
            this.m_chkSaveID.Checked = false;
            this.m_chkSaveID.ForeColor = System.Drawing.Color.White;
            this.m_chkSaveID.Location = new System.Drawing.Point(71, 306);
            this.m_chkSaveID.Name = "m_chkSaveID";
            this.m_chkSaveID.Size = new System.Drawing.Size(14, 14);
            this.m_chkSaveID.TabIndex = 14;
            this.m_chkSaveID.TabStop = false;
            // 
            // m_lbPassword
            // 
            this.m_lbPassword.AutoSize = true;
            this.m_lbPassword.BackColor = System.Drawing.Color.Transparent;
            this.m_lbPassword.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_lbPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(139)))));
            this.m_lbPassword.Location = new System.Drawing.Point(193, 275);
            this.m_lbPassword.Name = "m_lbPassword";
            this.m_lbPassword.Size = new System.Drawing.Size(27, 14);
            this.m_lbPassword.TabIndex = 13;
            this.m_lbPassword.Text = "PW";
            // 
            // m_lbID
            // 
            this.m_lbID.AutoSize = true;
            this.m_lbID.BackColor = System.Drawing.Color.Transparent;
            this.m_lbID.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_lbID.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(139)))));
            this.m_lbID.Location = new System.Drawing.Point(193, 249);
            this.m_lbID.Name = "m_lbID";
            this.m_lbID.Size = new System.Drawing.Size(21, 14);
            this.m_lbID.TabIndex = 12;
            this.m_lbID.Text = "ID";
            // 
            // m_btnPwdChange
            // 
            this.m_btnPwdChange.BackColor = System.Drawing.Color.Transparent;
            this.m_btnPwdChange.BackgroundImageSet = new System.Drawing.Image[] {
        null,
        null,
        null,
        global::CommonMessageForms.Properties.Resources.login_passwordchange_btn};
            this.m_btnPwdChange.BtnSelected = false;
            this.m_btnPwdChange.ButtonState = 0;
            this.m_btnPwdChange.ButtonToggled = false;
            this.m_btnPwdChange.ISToggle = false;
            this.m_btnPwdChange.Location = new System.Drawing.Point(507, 314);
            this.m_btnPwdChange.ManualStateChange = false;
            this.m_btnPwdChange.Name = "m_btnPwdChange";
            this.m_btnPwdChange.Size = new System.Drawing.Size(15, 14);
            this.m_btnPwdChange.Style = 0;
            this.m_btnPwdChange.TabIndex = 12;
            this.m_btnPwdChange.ToggleON = false;
            this.m_btnPwdChange.ToolTipText = "";
            this.m_btnPwdChange.UseVisualStyleBackColor = true;
            this.m_btnPwdChange.Click += new System.EventHandler(this.m_btnPwdChange_Click);
            // 
            // m_btnRemoteSet
            // 
            this.m_btnRemoteSet.BackgroundImageSet = new System.Drawing.Image[] {
        null,
        null,
        null,
        global::CommonMessageForms.Properties.Resources.login_serversetting_btn};
            this.m_btnRemoteSet.BtnSelected = false;
            this.m_btnRemoteSet.ButtonState = 0;
            this.m_btnRemoteSet.ButtonToggled = false;
            this.m_btnRemoteSet.ISToggle = false;
            this.m_btnRemoteSet.Location = new System.Drawing.Point(435, 301);
            this.m_btnRemoteSet.ManualStateChange = false;
            this.m_btnRemoteSet.Name = "m_btnRemoteSet";
            this.m_btnRemoteSet.Size = new System.Drawing.Size(53, 20);
            this.m_btnRemoteSet.Style = 0;
            this.m_btnRemoteSet.TabIndex = 9;
            this.m_btnRemoteSet.ToggleON = false;
            this.m_btnRemoteSet.ToolTipText = "";
            this.m_btnRemoteSet.UseVisualStyleBackColor = true;
            this.m_btnRemoteSet.Click += new System.EventHandler(this.RemoteSetBtn_Click);
            // 
            // m_lbSaveLogin
            // 
            this.m_lbSaveLogin.AutoSize = true;
            this.m_lbSaveLogin.BackColor = System.Drawing.Color.Transparent;
            this.m_lbSaveLogin.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_lbSaveLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(139)))));
            this.m_lbSaveLogin.Location = new System.Drawing.Point(89, 306);
            this.m_lbSaveLogin.Name = "m_lbSaveLogin";
            this.m_lbSaveLogin.Size = new System.Drawing.Size(82, 14);
            this.m_lbSaveLogin.TabIndex = 13;
            this.m_lbSaveLogin.Text = "Save Login ID";
            // 
            // m_lbAutoLogin
            // 
            this.m_lbAutoLogin.AutoSize = true;
            this.m_lbAutoLogin.BackColor = System.Drawing.Color.Transparent;
            this.m_lbAutoLogin.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_lbAutoLogin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(139)))), ((int)(((byte)(139)))));
            this.m_lbAutoLogin.Location = new System.Drawing.Point(246, 306);
            this.m_lbAutoLogin.Name = "m_lbAutoLogin";
            this.m_lbAutoLogin.Size = new System.Drawing.Size(67, 14);
            this.m_lbAutoLogin.TabIndex = 13;
            this.m_lbAutoLogin.Text = "Auto Login";
            // 
            // m_lbSplash_Wait
            // 
            this.m_lbSplash_Wait.AutoSize = true;
            this.m_lbSplash_Wait.BackColor = System.Drawing.Color.Transparent;
            this.m_lbSplash_Wait.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_lbSplash_Wait.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.m_lbSplash_Wait.Location = new System.Drawing.Point(230, 242);
            this.m_lbSplash_Wait.Name = "m_lbSplash_Wait";
            this.m_lbSplash_Wait.Size = new System.Drawing.Size(0, 14);
            this.m_lbSplash_Wait.TabIndex = 12;
            this.m_lbSplash_Wait.Visible = false;
            // 
            // m_cbViewers
            // 
            this.m_cbViewers.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_cbViewers.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_cbViewers.BackgroundImageSet1")))};
            this.m_cbViewers.Direction = CommonCustomControlLib.ITEM_DIRECTION.BOTTOM;
            this.m_cbViewers.DropDownAreaImageSet = new System.Drawing.Image[] {
        null,
        ((System.Drawing.Image)(resources.GetObject("m_cbViewers.DropDownAreaImageSet")))};
            this.m_cbViewers.DropDownListColor = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(205)))), ((int)(((byte)(205))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(177)))), ((int)(((byte)(177))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(141)))), ((int)(((byte)(226)))))};
            this.m_cbViewers.EditAbleIndex = 0;
            this.m_cbViewers.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_cbViewers.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))))};
            this.m_cbViewers.HorizontalMargin = 10;
            this.m_cbViewers.Location = new System.Drawing.Point(72, 273);
            this.m_cbViewers.Name = "m_cbViewers";
            this.m_cbViewers.nMaxDefaultViewer = 0;
            this.m_cbViewers.ScrollAreaImage = ((System.Drawing.Image)(resources.GetObject("m_cbViewers.ScrollAreaImage")));
            this.m_cbViewers.SearchEnabled = true;
            this.m_cbViewers.SelectedIndex = 0;
            this.m_cbViewers.Size = new System.Drawing.Size(105, 23);
            this.m_cbViewers.Style = CommonCustomControlLib.ComboBoxStyle.DropDownList;
            this.m_cbViewers.TabIndex = 130;
            this.m_cbViewers.TabStop = false;
            this.m_cbViewers.ThumbBottomImage = ((System.Drawing.Image)(resources.GetObject("m_cbViewers.ThumbBottomImage")));
            this.m_cbViewers.ThumbBottomSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbViewers.ThumbBottomSpanImage")));
            this.m_cbViewers.ThumbMiddleImage = ((System.Drawing.Image)(resources.GetObject("m_cbViewers.ThumbMiddleImage")));
            this.m_cbViewers.ThumbTopImage = ((System.Drawing.Image)(resources.GetObject("m_cbViewers.ThumbTopImage")));
            this.m_cbViewers.ThumbTopSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbViewers.ThumbTopSpanImage")));
            // 
            // exitbtn
            // 
            this.exitbtn.AutoSize = true;
            this.exitbtn.BackColor = System.Drawing.Color.Transparent;
            this.exitbtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.exitbtn.ForeColor = System.Drawing.Color.Transparent;
            this.exitbtn.Location = new System.Drawing.Point(512, 7);
            this.exitbtn.Name = "exitbtn";
            this.exitbtn.Size = new System.Drawing.Size(13, 12);
            this.exitbtn.TabIndex = 131;
            this.exitbtn.Text = "X";
            // 
            // m_txtPassword
            // 
            this.m_txtPassword.BackAlpha = 255;
            this.m_txtPassword.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_txtPassword.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_txtPassword.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("m_txtPassword.BackgroundImageSet2"))),
        null};
            this.m_txtPassword.CharacterSet = "";
            this.m_txtPassword.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.m_txtPassword.HorizontalMargin = 3;
            this.m_txtPassword.Location = new System.Drawing.Point(228, 272);
            this.m_txtPassword.MaxLength = 32767;
            this.m_txtPassword.MultiLine = false;
            this.m_txtPassword.Name = "m_txtPassword";
            this.m_txtPassword.PasswordChar = '*';
            this.m_txtPassword.ReadOnly = false;
            this.m_txtPassword.ShortcutsEnabled = true;
            this.m_txtPassword.Size = new System.Drawing.Size(188, 22);
            this.m_txtPassword.Style = 0;
            this.m_txtPassword.TabIndex = 11;
            this.m_txtPassword.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.m_txtPassword.UpperCaseOnly = false;
            this.m_txtPassword.UseSystemPasswordChar = false;
            // 
            // m_btnLogIn
            // 
            this.m_btnLogIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnLogIn.BackgroundImageSet = new System.Drawing.Image[] {
        null,
        null,
        null,
        ((System.Drawing.Image)(resources.GetObject("m_btnLogIn.BackgroundImageSet")))};
            this.m_btnLogIn.bMultiLine = true;
            this.m_btnLogIn.ButtonState = 0;
            this.m_btnLogIn.ButtonToggled = false;
            this.m_btnLogIn.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.m_btnLogIn.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(175)))), ((int)(((byte)(255))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(175)))), ((int)(((byte)(255))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(175)))), ((int)(((byte)(255)))))};
            this.m_btnLogIn.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.m_btnLogIn.IconImageSet = null;
            this.m_btnLogIn.Location = new System.Drawing.Point(0, 0);
            this.m_btnLogIn.ManualStateChange = false;
            this.m_btnLogIn.Name = "m_btnLogIn";
            this.m_btnLogIn.ShadowForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty};
            this.m_btnLogIn.Size = new System.Drawing.Size(53, 48);
            this.m_btnLogIn.Style = 3;
            this.m_btnLogIn.TabIndex = 9;
            this.m_btnLogIn.TextBounds = new System.Drawing.Rectangle(55, 12, 0, 0);
            this.m_btnLogIn.ToolTipText = "";
            this.m_btnLogIn.TransparentColor = System.Drawing.Color.Empty;
            this.m_btnLogIn.UseVisualStyleBackColor = true;
            this.m_btnLogIn.UsingTextShadow = false;
            this.m_btnLogIn.Click += new System.EventHandler(this.LogIn_Click);
            // 
            // m_chkAutoLogin
            // 
            this.m_chkAutoLogin.BackColor = System.Drawing.Color.Transparent;
            this.m_chkAutoLogin.Checked = false;
            this.m_chkAutoLogin.ForeColor = System.Drawing.Color.White;
            this.m_chkAutoLogin.Location = new System.Drawing.Point(228, 306);
            this.m_chkAutoLogin.Name = "m_chkAutoLogin";
            this.m_chkAutoLogin.Size = new System.Drawing.Size(14, 14);
            this.m_chkAutoLogin.TabIndex = 15;
            this.m_chkAutoLogin.TabStop = false;
            // 
            // m_txtID
            // 
            this.m_txtID.BackAlpha = 255;
            this.m_txtID.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_txtID.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_txtID.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("m_txtID.BackgroundImageSet2"))),
        null};
            this.m_txtID.CharacterSet = "";
            this.m_txtID.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_txtID.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.m_txtID.HorizontalMargin = 3;
            this.m_txtID.Location = new System.Drawing.Point(228, 246);
            this.m_txtID.MaxLength = 64;
            this.m_txtID.MultiLine = false;
            this.m_txtID.Name = "m_txtID";
            this.m_txtID.PasswordChar = '\0';
            this.m_txtID.ReadOnly = false;
            this.m_txtID.ShortcutsEnabled = true;
            this.m_txtID.Size = new System.Drawing.Size(188, 22);
            this.m_txtID.Style = 0;
            this.m_txtID.TabIndex = 10;
            this.m_txtID.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.m_txtID.UpperCaseOnly = false;
            this.m_txtID.UseSystemPasswordChar = false;
            // 
            // LogInForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.BackgroundImage = global::CommonMessageForms.Properties.Resources.SSM_Console_Login;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(530, 340);
            this.Controls.Add(this.exitbtn);
            this.Controls.Add(this.m_lbAutoLogin);
            this.Controls.Add(this.m_lbSaveLogin);
            this.Controls.Add(this.m_lbPassword);
            this.Controls.Add(this.m_lbID);
            this.Controls.Add(this.m_txtPassword);
            this.Controls.Add(this.m_btnLogIn);
            this.Controls.Add(this.m_chkAutoLogin);
            this.Controls.Add(this.m_chkSaveID);
            this.Controls.Add(this.m_txtID);
            this.Controls.Add(this.m_btnRemoteSet);
            this.Controls.Add(this.m_btnPwdChange);
            this.Controls.Add(this.m_cbViewers);
            this.Controls.Add(this.m_lbSplash_Wait);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::CommonMessageForms.Properties.Resources.dalbeRex;
            this.KeyPreview = true;
            this.Name = "LogInForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Log-In";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LogInForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LogInForm_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.m_chkSaveID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbViewers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkAutoLogin)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private CustomControls.CustomChekeBox m_chkSaveID;
        private System.Windows.Forms.Label m_lbPassword;
        private System.Windows.Forms.Label m_lbID;
        private CommonCustomControlLib.CustomButtonEx m_btnPwdChange;
        private CustomTextBoxEx m_txtPassword;
        private CustomTextBoxEx m_txtID;
        private CustomControls.CustomButtonEx m_btnLogIn;
        private CommonCustomControlLib.CustomButtonEx m_btnRemoteSet;
        private CustomControls.CustomChekeBox m_chkAutoLogin;
        private System.Windows.Forms.Label m_lbSaveLogin;
        private System.Windows.Forms.Label m_lbAutoLogin;
        private System.Windows.Forms.Label m_lbSplash_Wait;
        private CommonCustomControlLib.CustomComboBoxEx m_cbViewers;
        private System.Windows.Forms.Label exitbtn;

    }
}
