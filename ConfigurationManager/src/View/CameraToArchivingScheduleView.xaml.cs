using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The archiving assignment page: the cameras of the chosen recording server, and the servers
    /// with their archiving schedules and assigned cameras; its DataContext is the
    /// CameraToArchivingScheduleViewModel.
    /// </summary>
    public partial class CameraToArchivingScheduleView : UserControl
    {
        public CameraToArchivingScheduleView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cameras chosen in the list are the ones Assign gives to the chosen schedule.
        /// </summary>
        private void Cameras_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CameraToArchivingScheduleViewModel viewModel = DataContext as CameraToArchivingScheduleViewModel;
            if (viewModel == null)
                return;
            viewModel.SelectedCameras.Clear();
            foreach (MediaServerModel camera in ((ListBox)sender).SelectedItems)
                viewModel.SelectedCameras.Add(camera);
        }

        /// <summary>
        /// The node chosen in the tree becomes the schedule side's selection, alone in its list.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CameraToArchivingScheduleViewModel viewModel = DataContext as CameraToArchivingScheduleViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel == null || unit == null)
                return;
            viewModel.MediaServerArchivingScheduleViewModel.SelectedItems.Clear();
            viewModel.MediaServerArchivingScheduleViewModel.SelectedItems.Add(unit);
            viewModel.MediaServerArchivingScheduleViewModel.SelectedItem = unit;
        }
    }
}
