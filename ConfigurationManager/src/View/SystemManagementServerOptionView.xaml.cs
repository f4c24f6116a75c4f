using System.Windows.Controls;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The server options page: the buttons that open the management server's address dialog and
    /// the display settings dialog; its DataContext is the SystemManagementServerOptionViewModel.
    /// </summary>
    public partial class SystemManagementServerOptionView : UserControl
    {
        public SystemManagementServerOptionView()
        {
            InitializeComponent();
        }
    }
}
