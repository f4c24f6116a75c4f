using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The device scan and registration popup, its DataContext a DeviceAutoRegisterViewModel, with
    /// the manual registration popup inside it.
    /// </summary>
    public partial class DeviceAutoRegisterView : UserControl
    {
        /// <summary>
        /// The popup opens and closes with its manual registration closed; closing the popup has
        /// stopped that one too.
        /// </summary>
        public DeviceAutoRegisterView()
        {
            InitializeComponent();
            IsVisibleChanged += (s, e) => chkManual.IsChecked = false;
        }

        /// <summary>
        /// The rows chosen in the grid are the devices Register sends.
        /// </summary>
        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DeviceAutoRegisterViewModel viewModel = DataContext as DeviceAutoRegisterViewModel;
            if (viewModel != null && e.OriginalSource == sender)
                viewModel.DataGridSelectedItems = ((DataGrid)sender).SelectedItems;
        }

        private void btnCloseManual_Click(object sender, RoutedEventArgs e)
        {
            chkManual.IsChecked = false;
        }
    }
}
