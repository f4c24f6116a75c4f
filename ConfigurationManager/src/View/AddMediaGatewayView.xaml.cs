using System.Windows.Controls;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The popup that adds a media gateway, found by a scan or typed by address and port; its
    /// DataContext is the AddMediaGatewayViewModel.
    /// </summary>
    public partial class AddMediaGatewayView : UserControl
    {
        public AddMediaGatewayView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The rows chosen in the grid are the ones Register sends.
        /// </summary>
        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AddMediaGatewayViewModel viewModel = DataContext as AddMediaGatewayViewModel;
            if (viewModel != null && e.OriginalSource == sender)
                viewModel.DataGridSelectedItems = ((DataGrid)sender).SelectedItems;
        }
    }
}
