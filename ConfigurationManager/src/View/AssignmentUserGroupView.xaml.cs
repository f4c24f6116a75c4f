using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The user group tree of an assignment page; its DataContext is an AssignmentUserGroupViewModel.
    /// </summary>
    public partial class AssignmentUserGroupView : UserControl
    {
        public AssignmentUserGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The node chosen in the tree becomes the view model's selection, alone in its list.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentUserGroupViewModel viewModel = DataContext as AssignmentUserGroupViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel == null || unit == null)
                return;
            viewModel.SelectedUnits.Clear();
            viewModel.SelectedUnits.Add(unit);
            viewModel.SelectedUnit = unit;
        }
    }
}
