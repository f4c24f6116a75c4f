using System.Windows.Controls;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The popup that adds a transaction server, found by a scan or typed by address and port; its
    /// DataContext is the AddTransactionServerViewModel.
    /// </summary>
    public partial class AddTransactionServerView : UserControl
    {
        public AddTransactionServerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The rows chosen in the grid are the ones Register sends.
        /// </summary>
        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AddTransactionServerViewModel viewModel = DataContext as AddTransactionServerViewModel;
            if (viewModel != null && e.OriginalSource == sender)
                viewModel.DataGridSelectedItems = ((DataGrid)sender).SelectedItems;
        }
    }
}
