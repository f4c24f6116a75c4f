using System.Windows.Controls;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The schedules page: the list of schedules and the hours of the chosen one; its DataContext
    /// is the ScheduleManagementViewModel.
    /// </summary>
    public partial class ScheduleManagementView : UserControl
    {
        public ScheduleManagementView()
        {
            InitializeComponent();
        }
    }
}
