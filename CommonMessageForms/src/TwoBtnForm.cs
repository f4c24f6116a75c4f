/*
 * Extends the one-button box with a second, Cancel-side button and lays the two out side by side.
 * LoadText stores the form type and sets both captions. The OK override later reads that stored
 * type to decide whether to open the folder before the base close. LayoutButtons replaces the base
 * centring with a centred pair of buttons.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonMessageForms
{
    /// <summary>
    /// Question box with two buttons: the first closes it with OK, the second with Cancel. Their
    /// words follow MSG_FORM_TYPE; with OPENFOLDER the first also opens the folder given to
    /// SetOpenFolderPath.
    /// </summary>
    public class TwoBtnForm : OneBtnForm
    {
        private CustomControls.CustomButtonEx m_btnCancel;
        private MSG_FORM_TYPE m_nFormType;
        private string m_strFolderPath;

        /// <summary>
        /// Passes a null screen on to the base, which stores it as ParentScreeen.
        /// </summary>
        public TwoBtnForm(string strTitle, MSG_IMAGE_TYPE nImageType, MSG_FORM_TYPE nFormType)
            : this(strTitle, nImageType, nFormType, null)
        {
        }

        public TwoBtnForm(string strTitle, MSG_IMAGE_TYPE nImageType, MSG_FORM_TYPE nFormType, Screen parentScreen)
            : base(strTitle, nImageType, parentScreen)
        {
            m_btnCancel = new CustomControls.CustomButtonEx();
            m_btnCancel.Click += (s, e) => CloseTitle();
            Controls.Add(m_btnCancel);
            // This has to follow the creation of m_btnCancel, because LoadText writes to its Text.
            LoadText(nFormType);
        }

        /// <summary>
        /// Can be called again after construction: it changes the captions and also which OK
        /// behaviour OnOK picks, since the type is stored here.
        /// </summary>
        public void LoadText(MSG_FORM_TYPE nFormType)
        {
            m_nFormType = nFormType;
            Language language = Language.GetInstance();
            switch (nFormType)
            {
                case MSG_FORM_TYPE.YES_NO:
                    m_btnOK.Text = language.GetText("IDS_CMS_YES");
                    m_btnCancel.Text = language.GetText("IDS_CMS_NO");
                    break;
                case MSG_FORM_TYPE.OPENFOLDER:
                    m_btnOK.Text = language.GetText("IDS_CMS_OPEN_FOLDER");
                    m_btnCancel.Text = language.GetText("IDS_CMS_CLOSE");
                    break;
                default:
                    m_btnOK.Text = language.GetText("IDS_CMS_OK");
                    m_btnCancel.Text = language.GetText("IDS_CMS_CANCEL");
                    break;
            }
        }

        public void SetOpenFolderPath(string strPath)
        {
            m_strFolderPath = strPath;
        }

        /// <summary>
        /// A folder that cannot be opened (no file browser) leaves the dialog to close as usual.
        /// </summary>
        protected override void OnOK()
        {
            // A null or empty path skips the launch, and the OPENFOLDER box then just closes with
            // OK.
            if (m_nFormType == MSG_FORM_TYPE.OPENFOLDER && !string.IsNullOrEmpty(m_strFolderPath))
            {
                try
                {
                    // The path goes straight to Process.Start; only a Win32Exception is caught
                    // below, so any other exception from the start leaves OnOK before the dialog
                    // closes.
                    Process.Start(m_strFolderPath);
                }
                catch (Win32Exception)
                {
                }
            }
            // Runs whether or not the folder opened, so the result is always OK here.
            base.OnOK();
        }

        protected override void LayoutButtons(int nTop)
        {
            // Example: with a 360-wide form and two 80-wide buttons, (360 - 80 - 80 - 7) / 2 = 96,
            // so OK sits at 96 and Cancel at 96 + 80 + 7 = 183; the 7-pixel gap is counted in the
            // centring.
            int nLeft = (ClientSize.Width - m_btnOK.Width - m_btnCancel.Width - 7) / 2;
            m_btnOK.Location = new Point(nLeft, nTop);
            m_btnCancel.Location = new Point(m_btnOK.Right + 7, nTop);
        }
    }
}
