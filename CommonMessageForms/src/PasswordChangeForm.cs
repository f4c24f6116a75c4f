/*
 * Password-change dialog. The constructor localises the labels and places OKBtn under the confirm
 * box. Load empties the three password boxes and centres the form on ParentScreeen. OKBtn_Click
 * copies every box into fields and then validates in a fixed order: the two new entries must
 * match, SecurityManager.CheckPasswordStrength must not return any of the seven listed low
 * results, and the new password must differ from the ID given to SetLogInUserID. Each failure
 * shows a OneBtnForm warning and leaves the dialog open. SetID and SetLogInUserID are optional
 * calls made before the user clicks OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Control;

namespace CommonMessageForms
{
    /// <summary>
    /// Modal dialog that collects an ID, the old password and a new password entered twice. Callers
    /// read the values through the getters after a DialogResult of OK.
    /// </summary>
    public class PasswordChangeForm : BaseForm
    {
        #region 변수정의

        /// <summary>
        /// These fields hold the text last copied from the boxes. Load fills the three password
        /// fields with empty strings. m_strID is set only in OKBtn_Click, so it stays null until
        /// the first OK click.
        /// </summary>
        private string m_strOldPwd = null;
        private string m_strNewPwd = null;
        private string m_strNewPwdConfirm = null;
        private string m_strID = null;
        /// <summary>
        /// This field is set only through SetLogInUserID and is read only by the last check in
        /// OKBtn_Click.
        /// </summary>
        private string m_strLogInUserID;

        /// <summary>
        /// Load reads this field, not the constructor, so a screen assigned to it after
        /// construction but before showing still decides where the form is centred.
        /// </summary>
        public Screen ParentScreeen;
        private CommonLib.Language m_language;

        private System.ComponentModel.IContainer components = null;

        private Label OldPwdLabel;
        private Label NewPwdLabel;
        private Label NewPwdConfirmLabel;
        private CustomTextBoxEx OldPwdTextBox;
        private CustomTextBoxEx NewPwdTextBox;
        private CustomTextBoxEx NewPwdConfirmTextBox;
        private CustomControls.CustomButtonEx OKBtn;
        private Label PwdSetupLabel;
        private CustomTextBoxEx IDTxtBox;
        private Label lbID;
        #endregion 변수정의 끝

        #region DataMember 정의

        #endregion DataMember 정의 끝

        #region 생성자, 소멸자

        /// <summary>
        /// The parent screen is stored so that Load can centre the dialog on that monitor.
        /// </summary>
        public PasswordChangeForm(Screen send_ParentScreeen)
        {
            InitializeComponent();

            // The instance is cached for the label texts and for the mismatch and same-as-ID
            // warnings. The weak-password alert calls Language.GetInstance() again itself.
            m_language = Language.GetInstance();
            TitleText = m_language.GetText("IDS_CMS_PWD_CHANGE");
            OldPwdLabel.Text = m_language.GetText("IDS_CMS_OLD_PWD");
            NewPwdLabel.Text = m_language.GetText("IDS_CMS_NEW_PWD");
            NewPwdConfirmLabel.Text = m_language.GetText("IDS_CMS_PWD_CHECK");
            OKBtn.Text = m_language.GetText("IDS_CMS_OK");
            PwdSetupLabel.Text = m_language.GetText("IDS_CMS_PWD_CHANGE_REQUEST");
            this.lbID.Text = m_language.GetText("IDS_CMS_ID"); // "아이디"
            this.Text = m_language.GetText("IDS_CMS_PWD_SET"); // "암호 설정"

            //버튼 위치조정
            OKBtn.Location = new Point((this.Width - OKBtn.Width) / 2, NewPwdConfirmTextBox.Height + NewPwdConfirmTextBox.Location.Y + 7);
            // This must be stored before the form is shown, because PasswordChangeForm_Load passes
            // it to CommUtil.FormLocate_MonitorCenter.
            ParentScreeen = send_ParentScreeen;
            // Load clears the fields and centres the form, so any text set before the form is
            // shown is wiped.
            this.Load += new EventHandler(PasswordChangeForm_Load);
        }

        #endregion 생성자, 소멸자

        #region 메소드

        #region Public Method

        //--------------------------------------------------------------------------------
        public override void CloseTitle()
        {
            // Dispose runs straight after Close, so the form cannot be shown again after the title
            // bar closes it.
            this.Close();
           
            this.Dispose();
        }

        //---------------------------------------------------------------------------
        private void PasswordChangeForm_Load(object sender, EventArgs e)
        {
            OldPwdTextBox.Text = "";
            NewPwdTextBox.Text = "";
            NewPwdConfirmTextBox.Text = "";

            // Before the first OK click the getters return empty strings rather than null.
            m_strOldPwd = OldPwdTextBox.Text;
            m_strNewPwd = NewPwdTextBox.Text;
            m_strNewPwdConfirm = NewPwdConfirmTextBox.Text;

            // Centring runs after the boxes are cleared, and it uses whatever screen ParentScreeen
            // holds at this moment.
            CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
        }

        //---------------------------------------------------------------------------
        public void SetID(string strID)
        {
            // InitializeComponent creates the ID box and its label hidden, and only this method
            // shows them. The box is not read-only, so the user can still edit the ID it fills in.
            IDTxtBox.Text = strID;
            this.IDTxtBox.Visible = true;
            this.lbID.Visible = true;
        }

        //---------------------------------------------------------------------------
        private void OKBtn_Click(object sender, EventArgs e)
        {
            // All four values are copied before any check. After a rejected attempt, the getters
            // therefore already return the rejected text.
            OneBtnForm ONEBTN;
            m_strOldPwd = OldPwdTextBox.Text;
            m_strNewPwd = NewPwdTextBox.Text;
            m_strNewPwdConfirm = NewPwdConfirmTextBox.Text;
            m_strID = this.IDTxtBox.Text;
            // A mismatch is reported before strength is checked, so the strength rules only ever
            // see a confirmed password.
            if (m_strNewPwd != m_strNewPwdConfirm)
            {
                Screen pScreen = Screen.FromControl(this);

                ONEBTN = new OneBtnForm(" ", MSG_IMAGE_TYPE.WARNING_ERROR, pScreen);
                ONEBTN.MessageText = m_language.GetText("IDS_CMS_MSG_PWD_CHECK_WARNING");
                ONEBTN.ShowDialog();
            }
            else
            {

                // Seven results block the change. Any other value falls to default and goes on to
                // the ID comparison.
                CommonLib.SecurityManager.PasswordStrength iReturn = CommonLib.SecurityManager.CheckPasswordStrength(m_strNewPwd);
                switch (iReturn)
                {
                    case SecurityManager.PasswordStrength.SPECIAL_LOW:
                    case SecurityManager.PasswordStrength.VERY_LOW:
                    case SecurityManager.PasswordStrength.PWD_LENGTH_LOW:
                    case SecurityManager.PasswordStrength.SEQUENCE_LOW:
                    case SecurityManager.PasswordStrength.SAME_BEFORE_ID_LOW:
                    case SecurityManager.PasswordStrength.SAME_AFTER_ID_LOW:
                    case SecurityManager.PasswordStrength.REPEAT_LOW:
                        {
                        Screen pScreen = Screen.FromControl(this);

                            ONEBTN = new OneBtnForm(" ", MSG_IMAGE_TYPE.WARNING_ERROR, pScreen);

                            // The alert is built the same way for all seven low results. It is a
                            // heading, then six bulleted rule texts, so it does not say which rule
                            // failed.
                            string strAlertMsg = Language.GetInstance().GetText("IDS_CMS_PW_LOW1") + "\n\n"
                                                + "- " + Language.GetInstance().GetText("IDS_CMS_PW_LOW2") + "\n"
                                                + "- " + Language.GetInstance().GetText("IDS_CMS_PW_LOW3") + "\n"
                                                + "- " + Language.GetInstance().GetText("IDS_CMS_PW_LOW5") + "\n"
                                                + "- " + Language.GetInstance().GetText("IDS_CMS_PW_LOW6") + "\n"
                                                + "- " + Language.GetInstance().GetText("IDS_CMS_PW_LOW7") + "\n"
                                                + "- " + Language.GetInstance().GetText("IDS_CMS_PW_LOW8") ;


                            ONEBTN.MessageText = strAlertMsg;
                            ONEBTN.ShowDialog();
                        }
                        break;
                    // A result that reaches here has passed the confirmation and strength checks.
                    default:

                        // This compares the password with the ID given to SetLogInUserID, not the
                        // ID typed into IDTxtBox.
                        if (m_strNewPwd == m_strLogInUserID)
                        {
                            Screen pScreen = Screen.FromControl(this);

                            ONEBTN = new OneBtnForm(" ", MSG_IMAGE_TYPE.WARNING_ERROR, pScreen);
                            // This reuses the LOW2 text, which is also the first bullet of the
                            // weak-password alert.
                            ONEBTN.MessageText = m_language.GetText("IDS_CMS_PW_LOW2");
                            ONEBTN.ShowDialog();
                        }
                        else
                        {
                            // This is the only path that returns OK. Callers should treat any
                            // other result as no change.
                            DialogResult = DialogResult.OK;
                            this.Close();
                        }
                        break;
                }
            }

            
        }

        //---------------------------------------------------------------------------
        public string GetID()
        {
            // If SetID was never called, this returns the text of the hidden, empty ID box after
            // an OK click, and null before one.
            return m_strID;
        }
        //---------------------------------------------------------------------------
        public string GetOldPwd()
        {
            // Like GetNewPwd, this reflects the last OK click even when validation rejected it, so
            // read it only after DialogResult is OK.
            return m_strOldPwd;
        }

        //---------------------------------------------------------------------------
        public string GetNewPwd()
        {
            return m_strNewPwd;
        }

        //---------------------------------------------------------------------------
        public void SetLogInUserID(string strLogInUserID)
        {
            // Call this before the user clicks OK. Without it the field stays null and the
            // same-as-ID check has no ID to compare against.
            m_strLogInUserID = strLogInUserID;
        }
        #endregion Public Method

        #region Private Method

        #endregion Private Method

        #endregion 메소드 끝

        #region Override Method

        //---------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Override Method End

        #region Window Form 디자인 코드

        /// <summary>
        /// Designer layout. The two new-password boxes cap input at 32 characters, while the
        /// old-password and ID boxes allow 32767. All three password boxes mask input with '*', and
        /// OKBtn's click is wired to OKBtn_Click here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordChangeForm));
            this.OldPwdLabel = new System.Windows.Forms.Label();
            this.NewPwdLabel = new System.Windows.Forms.Label();
            this.NewPwdConfirmLabel = new System.Windows.Forms.Label();
            this.OldPwdTextBox = new CommonMessageForms.CustomTextBoxEx();
            this.NewPwdTextBox = new CommonMessageForms.CustomTextBoxEx();
            this.NewPwdConfirmTextBox = new CommonMessageForms.CustomTextBoxEx();
            this.OKBtn = new CustomControls.CustomButtonEx();
            this.PwdSetupLabel = new System.Windows.Forms.Label();
            this.IDTxtBox = new CommonMessageForms.CustomTextBoxEx();
            this.lbID = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(1, 0);
            this.titleBar.Size = new System.Drawing.Size(414, 33);
            // 
            // OldPwdLabel
            // 
            this.OldPwdLabel.AutoSize = true;
            this.OldPwdLabel.Location = new System.Drawing.Point(34, 94);
            this.OldPwdLabel.Name = "OldPwdLabel";
            this.OldPwdLabel.Size = new System.Drawing.Size(57, 12);
            this.OldPwdLabel.TabIndex = 0;
            this.OldPwdLabel.Text = "기존 암호";
            // 
            // NewPwdLabel
            // 
            this.NewPwdLabel.AutoSize = true;
            this.NewPwdLabel.Location = new System.Drawing.Point(34, 121);
            this.NewPwdLabel.Name = "NewPwdLabel";
            this.NewPwdLabel.Size = new System.Drawing.Size(45, 12);
            this.NewPwdLabel.TabIndex = 1;
            this.NewPwdLabel.Text = "새 암호";
            // 
            // NewPwdConfirmLabel
            // 
            this.NewPwdConfirmLabel.AutoSize = true;
            this.NewPwdConfirmLabel.Location = new System.Drawing.Point(34, 151);
            this.NewPwdConfirmLabel.Name = "NewPwdConfirmLabel";
            this.NewPwdConfirmLabel.Size = new System.Drawing.Size(57, 12);
            this.NewPwdConfirmLabel.TabIndex = 2;
            this.NewPwdConfirmLabel.Text = "암호 확인";
            // 
            // OldPwdTextBox
            // 
            this.OldPwdTextBox.BackAlpha = ((byte)(255));
            this.OldPwdTextBox.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("OldPwdTextBox.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("OldPwdTextBox.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("OldPwdTextBox.BackgroundImageSet2"))),
        null};
            this.OldPwdTextBox.CharacterSet = "";
            this.OldPwdTextBox.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.OldPwdTextBox.HorizontalMargin = 3;
            this.OldPwdTextBox.Location = new System.Drawing.Point(176, 91);
            this.OldPwdTextBox.MaxLength = 32767;
            this.OldPwdTextBox.MultiLine = false;
            this.OldPwdTextBox.Name = "OldPwdTextBox";
            this.OldPwdTextBox.PasswordChar = '*';
            this.OldPwdTextBox.ReadOnly = false;
            this.OldPwdTextBox.ShortcutsEnabled = true;
            this.OldPwdTextBox.Size = new System.Drawing.Size(192, 21);
            this.OldPwdTextBox.Style = 0;
            this.OldPwdTextBox.TabIndex = 1;
            this.OldPwdTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.OldPwdTextBox.UpperCaseOnly = false;
            this.OldPwdTextBox.UseSystemPasswordChar = false;
            // 
            // NewPwdTextBox
            // 
            this.NewPwdTextBox.BackAlpha = ((byte)(255));
            this.NewPwdTextBox.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("NewPwdTextBox.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("NewPwdTextBox.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("NewPwdTextBox.BackgroundImageSet2"))),
        null};
            this.NewPwdTextBox.CharacterSet = "";
            this.NewPwdTextBox.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.NewPwdTextBox.HorizontalMargin = 3;
            this.NewPwdTextBox.Location = new System.Drawing.Point(176, 121);
            this.NewPwdTextBox.MaxLength = 32;
            this.NewPwdTextBox.MultiLine = false;
            this.NewPwdTextBox.Name = "NewPwdTextBox";
            this.NewPwdTextBox.PasswordChar = '*';
            this.NewPwdTextBox.ReadOnly = false;
            this.NewPwdTextBox.ShortcutsEnabled = true;
            this.NewPwdTextBox.Size = new System.Drawing.Size(192, 21);
            this.NewPwdTextBox.Style = 0;
            this.NewPwdTextBox.TabIndex = 2;
            this.NewPwdTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.NewPwdTextBox.UpperCaseOnly = false;
            this.NewPwdTextBox.UseSystemPasswordChar = false;
            // 
            // NewPwdConfirmTextBox
            // 
            this.NewPwdConfirmTextBox.BackAlpha = ((byte)(255));
            this.NewPwdConfirmTextBox.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("NewPwdConfirmTextBox.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("NewPwdConfirmTextBox.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("NewPwdConfirmTextBox.BackgroundImageSet2"))),
        null};
            this.NewPwdConfirmTextBox.CharacterSet = "";
            this.NewPwdConfirmTextBox.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.NewPwdConfirmTextBox.HorizontalMargin = 3;
            this.NewPwdConfirmTextBox.Location = new System.Drawing.Point(176, 151);
            this.NewPwdConfirmTextBox.MaxLength = 32;
            this.NewPwdConfirmTextBox.MultiLine = false;
            this.NewPwdConfirmTextBox.Name = "NewPwdConfirmTextBox";
            this.NewPwdConfirmTextBox.PasswordChar = '*';
            this.NewPwdConfirmTextBox.ReadOnly = false;
            this.NewPwdConfirmTextBox.ShortcutsEnabled = true;
            this.NewPwdConfirmTextBox.Size = new System.Drawing.Size(192, 21);
            this.NewPwdConfirmTextBox.Style = 0;
            this.NewPwdConfirmTextBox.TabIndex = 3;
            this.NewPwdConfirmTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.NewPwdConfirmTextBox.UpperCaseOnly = false;
            this.NewPwdConfirmTextBox.UseSystemPasswordChar = false;
            // 
            // OKBtn
            // 
            this.OKBtn.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("OKBtn.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("OKBtn.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("OKBtn.BackgroundImageSet2")))};
            this.OKBtn.bMultiLine = false;
            this.OKBtn.ButtonState = 0;
            this.OKBtn.ButtonToggled = false;
            this.OKBtn.Font = new System.Drawing.Font("굴림", 9F);
            this.OKBtn.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))))};
            this.OKBtn.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.OKBtn.IconImageSet = null;
            this.OKBtn.Location = new System.Drawing.Point(0, 0);
            this.OKBtn.ManualStateChange = false;
            this.OKBtn.Name = "OKBtn";
            this.OKBtn.ShadowForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty,
        System.Drawing.Color.Empty};
            this.OKBtn.Size = new System.Drawing.Size(110, 25);
            this.OKBtn.Style = 0;
            this.OKBtn.TabIndex = 4;
            this.OKBtn.Text = "확인";
            this.OKBtn.TextBounds = new System.Drawing.Rectangle(41, 5, 28, 15);
            this.OKBtn.ToolTipText = "";
            this.OKBtn.TransparentColor = System.Drawing.Color.Empty;
            this.OKBtn.UseVisualStyleBackColor = true;
            this.OKBtn.UsingTextShadow = false;
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // PwdSetupLabel
            // 
            this.PwdSetupLabel.AutoSize = true;
            this.PwdSetupLabel.Location = new System.Drawing.Point(34, 47);
            this.PwdSetupLabel.Name = "PwdSetupLabel";
            this.PwdSetupLabel.Size = new System.Drawing.Size(121, 12);
            this.PwdSetupLabel.TabIndex = 7;
            this.PwdSetupLabel.Text = "암호를 변경하십시요.";
            // 
            // IDTxtBox
            // 
            this.IDTxtBox.BackAlpha = ((byte)(255));
            this.IDTxtBox.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("IDTxtBox.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("IDTxtBox.BackgroundImageSet1"))),
        ((System.Drawing.Image)(resources.GetObject("IDTxtBox.BackgroundImageSet2"))),
        null};
            this.IDTxtBox.CharacterSet = "";
            this.IDTxtBox.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.IDTxtBox.HorizontalMargin = 3;
            this.IDTxtBox.Location = new System.Drawing.Point(176, 62);
            this.IDTxtBox.MaxLength = 32767;
            this.IDTxtBox.MultiLine = false;
            this.IDTxtBox.Name = "IDTxtBox";
            this.IDTxtBox.PasswordChar = '\0';
            this.IDTxtBox.ReadOnly = false;
            this.IDTxtBox.ShortcutsEnabled = true;
            this.IDTxtBox.Size = new System.Drawing.Size(192, 21);
            this.IDTxtBox.Style = 0;
            this.IDTxtBox.TabIndex = 9;
            this.IDTxtBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.IDTxtBox.UpperCaseOnly = false;
            this.IDTxtBox.UseSystemPasswordChar = false;
            this.IDTxtBox.Visible = false;
            // 
            // lbID
            // 
            this.lbID.AutoSize = true;
            this.lbID.Location = new System.Drawing.Point(34, 65);
            this.lbID.Name = "lbID";
            this.lbID.Size = new System.Drawing.Size(41, 12);
            this.lbID.TabIndex = 8;
            this.lbID.Text = "아이디";
            this.lbID.Visible = false;
            // 
            // PasswordChangeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 214);
            this.Controls.Add(this.OKBtn);
            this.Controls.Add(this.IDTxtBox);
            this.Controls.Add(this.lbID);
            this.Controls.Add(this.PwdSetupLabel);
            this.Controls.Add(this.NewPwdConfirmTextBox);
            this.Controls.Add(this.NewPwdTextBox);
            this.Controls.Add(this.OldPwdTextBox);
            this.Controls.Add(this.NewPwdConfirmLabel);
            this.Controls.Add(this.NewPwdLabel);
            this.Controls.Add(this.OldPwdLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordChangeForm";
            this.Text = "암호 설정";
            this.Controls.SetChildIndex(this.OldPwdLabel, 0);
            this.Controls.SetChildIndex(this.NewPwdLabel, 0);
            this.Controls.SetChildIndex(this.NewPwdConfirmLabel, 0);
            this.Controls.SetChildIndex(this.OldPwdTextBox, 0);
            this.Controls.SetChildIndex(this.NewPwdTextBox, 0);
            this.Controls.SetChildIndex(this.NewPwdConfirmTextBox, 0);
            this.Controls.SetChildIndex(this.PwdSetupLabel, 0);
            this.Controls.SetChildIndex(this.titleBar, 0);
            this.Controls.SetChildIndex(this.lbID, 0);
            this.Controls.SetChildIndex(this.IDTxtBox, 0);
            this.Controls.SetChildIndex(this.OKBtn, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
