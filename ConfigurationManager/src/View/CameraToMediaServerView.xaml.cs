using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The camera assignment page: the cameras of the chosen recording server, and the servers with
    /// their disks and assigned cameras; its DataContext is the CameraToMediaServerViewModel.
    /// </summary>
    public partial class CameraToMediaServerView : UserControl
    {
        public CameraToMediaServerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cameras chosen in the list are the ones Assign puts on the chosen disk.
        /// </summary>
        private void Cameras_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CameraToMediaServerViewModel viewModel = DataContext as CameraToMediaServerViewModel;
            if (viewModel == null)
                return;
            viewModel.SelectedCameras.Clear();
            foreach (MediaServerModel camera in ((ListBox)sender).SelectedItems)
                viewModel.SelectedCameras.Add(camera);
        }
    }
}
