/*
 * Connects the weekly schedule view to a ScheduleModel built from the selected unit's BaseConfig
 * and passes on the caller's apply callback.
 */
using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using ConfigurationManager.Model;
using System;

namespace ConfigurationManager.ViewModel
{
    public class WeeklyScheduleInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        /// <summary>
        /// selectedUnit must not be null, because its BaseConfig is read before the base
        /// constructor runs.
        /// </summary>
        public WeeklyScheduleInfoViewModel(UnitModel selectedUnit, 
            Func<ScheduleInfo.DailySchedule, ConfigurationManager.Model.DailySchedule.NameOfDay, int, bool, bool> applyScheduleSetting) : base(new ScheduleModel(selectedUnit.BaseConfig), applyScheduleSetting)
        {
        }
    }
}
