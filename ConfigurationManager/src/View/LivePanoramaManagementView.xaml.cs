using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The live panorama page: the panorama view cameras, the cameras assigned to the chosen one,
    /// and the site tree the cameras are assigned from.
    /// </summary>
    public partial class LivePanoramaManagementView : UserControl
    {
        public LivePanoramaManagementView()
        {
            InitializeComponent();
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LivePanoramaManagementViewModel viewModel = DataContext as LivePanoramaManagementViewModel;
            if (viewModel != null)
                viewModel.SelectedPanoramaCamera = e.NewValue as UnitModel;
        }

        /// <summary>
        /// The assigned cameras chosen in the list are the ones Deassign removes.
        /// </summary>
        private void AssignedCameras_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LivePanoramaManagementViewModel viewModel = DataContext as LivePanoramaManagementViewModel;
            if (viewModel == null)
                return;
            viewModel.SelectedAssignedCameras.Clear();
            foreach (UnitModel camera in ((ListBox)sender).SelectedItems)
                viewModel.SelectedAssignedCameras.Add(camera);
        }
    }
}
