using System.Windows.Forms;
using CommonLib;

namespace CommonMessageForms
{
    /// <summary>
    /// Tells the user that the licence does not cover the program. nFeatureID is the licensed
    /// feature of the log-in; 0 means no licence is activated.
    /// </summary>
    public class LicenseWarningForm : OneBtnForm
    {
        public LicenseWarningForm(string strTitle, MSG_IMAGE_TYPE nImageType, Screen parentScreen, int nFeatureID)
            : base(strTitle, nImageType, parentScreen)
        {
            MessageText = Language.GetInstance().GetText((nFeatureID == 0) ? "IDS_CMS_MSG_NO_LICENSE" : "IDS_CMS_MSG_LICENSE_NOT_SUPPORTED");
        }
    }
}
