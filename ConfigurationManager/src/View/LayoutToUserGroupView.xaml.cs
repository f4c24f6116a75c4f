using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// LayoutToUserGroupView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LayoutToUserGroupView : UserControl
    {
        public LayoutToUserGroupView()
        {
            // The user groups and their layouts are shown by the AssignmentUserGroupView placed
            // in the markup, beside the layouts to assign.
            InitializeComponent();
        }

        /// <summary>
        /// The layout chosen is the one Assign gives to the chosen user group.
        /// </summary>
        private void Layouts_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LayoutToUserGroupViewModel viewModel = DataContext as LayoutToUserGroupViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel == null || unit == null)
                return;
            viewModel.SelectedUnits.Clear();
            viewModel.SelectedUnits.Add(unit);
        }
    }
}
