using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonMessageForms
{
    /// <summary>
    /// Asks the further passwords a device wants before it lets its video be searched: the device
    /// and its ID are shown, with a box for each of the second, third and fourth password. OK
    /// raises OKEvent and closes; the caller keeps the UIDs of the request on the form.
    /// </summary>
    public class MultiPasswordForm : BaseForm
    {
        public event EventHandler OKEvent;

        public Guid AuthorityUID;
        public Guid AuthorityParentUID;
        public Guid CamearUID;

        private string m_strID = "";
        private string m_strDeviceName = "";
        private Label m_lbDevice;
        private TextBox[] m_arrPassword = new TextBox[3];

        public MultiPasswordForm(Screen parentScreen)
        {
            ParentScreeen = parentScreen;
            TitleText = Language.GetInstance().GetText("IDS_CMS_MULTI_PASSWORD");
            ClientSize = new Size(340, 230);
            titleBar.Size = new Size(340, 33);
            m_lbDevice = new Label { Location = new Point(20, 45), Size = new Size(300, 36) };
            Controls.Add(m_lbDevice);
            for (int i = 0; i < m_arrPassword.Length; i++)
            {
                Controls.Add(new Label { Text = Language.GetInstance().GetText("IDS_CMS_PASSWORD") + " " + (i + 2), Location = new Point(20, 92 + i * 30), AutoSize = true });
                m_arrPassword[i] = new TextBox { Location = new Point(130, 88 + i * 30), Width = 190, UseSystemPasswordChar = true };
                Controls.Add(m_arrPassword[i]);
            }
            CustomControls.CustomButtonEx btnOK = new CustomControls.CustomButtonEx { Text = Language.GetInstance().GetText("IDS_CMS_OK"), Location = new Point(90, 190) };
            CustomControls.CustomButtonEx btnCancel = new CustomControls.CustomButtonEx { Text = Language.GetInstance().GetText("IDS_CMS_CANCEL"), Location = new Point(180, 190) };
            btnOK.Click += (s, e) => CloseTitleByEnter();
            btnCancel.Click += (s, e) => CloseTitle();
            Controls.AddRange(new Control[] { btnOK, btnCancel });
            Load += (s, e) => CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
        }

        /// <summary>
        /// The device and its log-in ID, shown above the boxes.
        /// </summary>
        public string ID
        {
            get { return m_strID; }
            set { m_strID = value; m_lbDevice.Text = m_strDeviceName + Environment.NewLine + "ID : " + m_strID; }
        }

        public string DeviceName
        {
            get { return m_strDeviceName; }
            set { m_strDeviceName = value; ID = m_strID; }
        }

        public string PASSWORD2 { get { return m_arrPassword[0].Text; } }
        public string PASSWORD3 { get { return m_arrPassword[1].Text; } }
        public string PASSWORD4 { get { return m_arrPassword[2].Text; } }

        public override void CloseTitleByEnter()
        {
            DialogResult = DialogResult.OK;
            if (OKEvent != null)
                OKEvent(this, EventArgs.Empty);
            Close();
        }
    }
}
