using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The device registration page: the tree of gateways, servers and devices, the connection
    /// panel of the chosen unit, and the popups that register devices, media gateways and
    /// transaction servers; its DataContext is the DeviceRegistrationViewModel.
    /// </summary>
    public partial class DeviceRegistrationView : UserControl
    {
        public DeviceRegistrationView()
        {
            InitializeComponent();
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DeviceRegistrationViewModel viewModel = DataContext as DeviceRegistrationViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel != null && unit != null)
                viewModel.SelectedUnit = unit;
        }

        /// <summary>
        /// Beside the popup's own close command, where it has one, the page's close stops the
        /// popups that were opened; their toggles are cleared.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ((DeviceRegistrationViewModel)DataContext).PopCloseCommand.Execute(null);
            chkAutoRegister.IsChecked = false;
            chkAddMediaGateway.IsChecked = false;
            chkAddTransactionServer.IsChecked = false;
        }
    }
}
