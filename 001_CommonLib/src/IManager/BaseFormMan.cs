using System.Windows.Forms;

namespace CommonLib.IManager
{
    /// <summary>
    /// A manager that is a form, so that its work runs on its own UI thread.
    /// </summary>
    public class BaseFormMan : Form
    {
    }
}
