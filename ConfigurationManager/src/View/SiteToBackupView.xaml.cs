using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The backup assignment page: the devices and cameras, and the backup schedules with what
    /// each holds; its DataContext is the SiteToBackupViewModel.
    /// </summary>
    public partial class SiteToBackupView : UserControl
    {
        public SiteToBackupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The device or camera chosen is the one Assign gives to the schedule.
        /// </summary>
        private void Devices_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SiteToBackupViewModel viewModel = DataContext as SiteToBackupViewModel;
            UnitModel unit = e.NewValue as UnitModel;
            if (viewModel == null || unit == null)
                return;
            viewModel.SelectedUnits.Clear();
            viewModel.SelectedUnits.Add(unit);
        }

        /// <summary>
        /// The schedule chosen takes the assignment; a device or camera chosen under it is the one
        /// Deassign removes.
        /// </summary>
        private void Backups_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SiteToBackupViewModel viewModel = DataContext as SiteToBackupViewModel;
            BackupModel backup = e.NewValue as BackupModel;
            if (viewModel == null || backup == null)
                return;
            viewModel.AssignmentBackupViewModel.SelectedUnits.Clear();
            viewModel.AssignmentBackupViewModel.SelectedUnits.Add(backup);
        }
    }
}
