using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The management server's address: found by a scan, typed, or a DDNS name; its DataContext
    /// is a ServerSettingViewModel.
    /// </summary>
    public partial class ServerSettingView : Window
    {
        public ServerSettingView()
        {
            InitializeComponent();
        }
    }
}
