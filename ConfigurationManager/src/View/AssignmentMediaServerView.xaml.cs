using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The recording server tree (servers, their disks and cameras); its DataContext is an
    /// AssignmentMediaServerViewModel.
    /// </summary>
    public partial class AssignmentMediaServerView : UserControl
    {
        public AssignmentMediaServerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The node chosen in the tree becomes the view model's selection, alone in its list.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentMediaServerViewModel viewModel = DataContext as AssignmentMediaServerViewModel;
            MediaServerModel unit = e.NewValue as MediaServerModel;
            if (viewModel == null || unit == null)
                return;
            viewModel.SelectedMediaServerModels.Clear();
            viewModel.SelectedMediaServerModels.Add(unit);
            viewModel.SelectedMediaServerModel = unit;
        }
    }
}
