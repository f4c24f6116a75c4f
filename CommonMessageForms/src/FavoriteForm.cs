using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonMessageForms
{
    /// <summary>
    /// Asks the name of a favorite: a name box between the message and the OK / Cancel buttons.
    /// FavoriteName is the text of the box.
    /// </summary>
    public class FavoriteForm : TwoBtnForm
    {
        private TextBox m_txtName;

        public FavoriteForm(string strTitle, MSG_IMAGE_TYPE nImageType, Screen parentScreen)
            : base(strTitle, nImageType, MSG_FORM_TYPE.OK_CANCEL, parentScreen)
        {
            m_txtName = new TextBox { Width = 300, MaxLength = 64 };
            Controls.Add(m_txtName);
            LoadText();
        }

        public string FavoriteName
        {
            get { return m_txtName.Text.Trim(); }
            set { m_txtName.Text = value; }
        }

        /// <summary>
        /// Reads the texts again, after a change of language.
        /// </summary>
        public void LoadText()
        {
            MessageText = Language.GetInstance().GetText("IDS_CMS_INPUT_NAME");
            LoadText(MSG_FORM_TYPE.OK_CANCEL);
        }

        protected override void LayoutButtons(int nTop)
        {
            m_txtName.Location = new Point((ClientSize.Width - m_txtName.Width) / 2, nTop);
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + m_txtName.Height + 10);
            base.LayoutButtons(nTop + m_txtName.Height + 10);
            ActiveControl = m_txtName;
        }
    }
}
