using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The site tree of a page (sites, devices, cameras); its DataContext is an AssignmentSiteViewModel.
    /// </summary>
    public partial class AssignmentSiteView : UserControl
    {
        public AssignmentSiteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The node chosen in the tree becomes the view model's selection, alone in its list.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentSiteViewModel viewModel = DataContext as AssignmentSiteViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel == null || unit == null)
                return;
            viewModel.SelectedUnits.Clear();
            viewModel.SelectedUnits.Add(unit);
            viewModel.SelectedUnit = unit;
        }
    }
}
