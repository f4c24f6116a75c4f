using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ConfigurationManager.View
{
    /// <summary>
    /// LayoutToUserGroupView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LayoutToUserGroupView : UserControl
    {
        public LayoutToUserGroupView()
        {
            // Assignment of layouts to user groups is done by the AssignmentUserGroupView placed
            // in the markup.
            InitializeComponent();
        }
    }
}
