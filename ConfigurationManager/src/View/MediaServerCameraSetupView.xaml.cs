using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The camera recording setup page: the recording servers, and the recording settings of the
    /// cameras of the chosen one; its DataContext is the MediaServerCameraSetupViewModel.
    /// </summary>
    public partial class MediaServerCameraSetupView : UserControl
    {
        public MediaServerCameraSetupView()
        {
            InitializeComponent();
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MediaServerCameraSetupViewModel viewModel = DataContext as MediaServerCameraSetupViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel != null && unit != null)
                viewModel.MediaServerCameraViewModel.SelectedItem = unit;
        }

        /// <summary>
        /// The rows chosen in the grid are the cameras the page edits together.
        /// </summary>
        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MediaServerCameraSetupViewModel viewModel = DataContext as MediaServerCameraSetupViewModel;
            if (viewModel != null && e.OriginalSource == sender)
                viewModel.DataGridSelectedItems = ((DataGrid)sender).SelectedItems;
        }
    }
}
