using System.Windows.Controls;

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
    }
}
