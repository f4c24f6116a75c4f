using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The user groups and users page: the tree, the panel of the chosen group or user, and the
    /// panel that adds a user to the chosen group.
    /// </summary>
    public partial class UserRegistrationView : UserControl
    {
        public UserRegistrationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The group or user chosen in the tree is the one the page edits.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            UserRegistrationViewModel viewModel = DataContext as UserRegistrationViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel != null && unit != null)
                viewModel.SelectedUnit = unit;
        }

        private void btnCloseAddUser_Click(object sender, RoutedEventArgs e)
        {
            chkAddUser.IsChecked = false;
        }
    }
}
