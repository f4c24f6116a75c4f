using System.Windows.Controls;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The connection panel of a device, its DataContext a DeviceConnectionInfoViewModel: on the
    /// registration page for the chosen device, in the manual registration popup for a new one.
    /// Holds IPInputBox, which the manual registration popup reads.
    /// </summary>
    public partial class DeviceConnectionInfoView : UserControl
    {
        public DeviceConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
