/*
 * Shows one message with a system icon and a single OK button, and sizes itself once the message
 * is known. The constructor only builds the controls. OnLoad then sets the height from the wrapped
 * message, asks LayoutButtons where the buttons go, and centres the form. Both the button and
 * Enter go through the virtual OnOK, so a subclass can change the button row and what OK does by
 * overriding those two methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonMessageForms
{
    /// <summary>
    /// Message box with a picture, the message and an OK button; the OK button and Enter close it
    /// with OK. It grows to the height of the message and is centred on ParentScreeen.
    /// </summary>
    public class OneBtnForm : BaseForm
    {
        protected PictureBox m_picImage;
        protected Label m_lbMessage;
        protected CustomControls.CustomButtonEx m_btnOK;

        public OneBtnForm(string strTitle, MSG_IMAGE_TYPE nImageType, Screen parentScreen)
        {
            TitleText = strTitle;
            ParentScreeen = parentScreen;
            ClientSize = new Size(360, 150);
            titleBar.Size = new Size(360, 33);
            Font = new Font(CommUtil.GetDefaultFont(), 9F);

            m_picImage = new PictureBox { Location = new Point(20, 50), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.CenterImage, BackColor = Color.Transparent };
            // A type other than these three leaves the picture box empty, but it still takes up
            // its 32 pixels in the height sum in OnLoad.
            switch (nImageType)
            {
                case MSG_IMAGE_TYPE.INFORMATION: m_picImage.Image = SystemIcons.Information.ToBitmap(); break;
                case MSG_IMAGE_TYPE.WARNING_ERROR: m_picImage.Image = SystemIcons.Warning.ToBitmap(); break;
                case MSG_IMAGE_TYPE.Question: m_picImage.Image = SystemIcons.Question.ToBitmap(); break;
            }
            // A maximum width with height 0 lets the auto-sized label wrap at 276 pixels and grow
            // downward; 64 + 276 leaves a 20-pixel right margin in the 360-wide form.
            m_lbMessage = new Label { Location = new Point(64, 50), AutoSize = true, MaximumSize = new Size(276, 0) };
            m_btnOK = new CustomControls.CustomButtonEx();
            // The click goes through the virtual OnOK rather than closing directly, so overrides
            // in subclasses also apply to the button.
            m_btnOK.Click += (s, e) => OnOK();
            m_btnOK.Text = Language.GetInstance().GetText("IDS_CMS_OK");
            Controls.AddRange(new Control[] { m_picImage, m_lbMessage, m_btnOK });
        }

        public string MessageText
        {
            get { return m_lbMessage.Text; }
            set { m_lbMessage.Text = value; }
        }

        protected virtual void OnOK()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        public override void CloseTitleByEnter()
        {
            OnOK();
        }

        /// <summary>
        /// Places the button row under the message, at nTop.
        /// </summary>
        protected virtual void LayoutButtons(int nTop)
        {
            m_btnOK.Location = new Point((ClientSize.Width - m_btnOK.Width) / 2, nTop);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Example: a one-line message about 15 pixels high ends at 65, but the picture ends at
            // 82, so the buttons start at 82 + 15 = 97; only a message taller than 32 pixels
            // pushes them lower.
            int nTop = Math.Max(m_lbMessage.Top + m_lbMessage.PreferredSize.Height, m_picImage.Bottom) + 15;
            ClientSize = new Size(ClientSize.Width, nTop + m_btnOK.Height + 12);
            LayoutButtons(nTop);
            // Centring comes after the resize so the final height is used.
            CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
            base.OnLoad(e);
        }
    }
}
