using System;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Base of the panels that edit the unit chosen in a tree (connection, user, schedule): the
    /// unit, and whether the panel shows.
    /// </summary>
    public class DeviceConnectionInfoBaseViewModel : ObservableObject
    {
        protected UnitModel selectedUnit;
        protected bool isVisible;

        /// <summary>
        /// Applies a day's schedule edited on a schedule panel; null on the other panels.
        /// </summary>
        protected Func<ScheduleInfo.DailySchedule, DailySchedule.NameOfDay, int, bool, bool> applyScheduleSetting;

        public DeviceConnectionInfoBaseViewModel(UnitModel selectedUnit)
            : this(selectedUnit, null)
        {
        }

        public DeviceConnectionInfoBaseViewModel(UnitModel selectedUnit, Func<ScheduleInfo.DailySchedule, DailySchedule.NameOfDay, int, bool, bool> applyScheduleSetting)
        {
            this.selectedUnit = selectedUnit;
            this.applyScheduleSetting = applyScheduleSetting;
        }

        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set { selectedUnit = value; RaisePropertyChanged("SelectedUnit"); }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; RaisePropertyChanged("IsVisible"); }
        }
    }
}
