/*
 * Daily schedule view model: builds a schedule model from the selected unit's base configuration
 * and hands it, with the apply callback, to its base class.
 */
using System;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Model;
using static ConfigurationManager.Model.DailySchedule;


namespace ConfigurationManager.ViewModel
{
    public class DailyScheduleInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public DailyScheduleInfoViewModel(UnitModel selectedUnit, Func<CommonLib.Channels.ScheduleInfo.DailySchedule, NameOfDay, int, bool, bool> applyScheduleSetting)
            : base(new ScheduleModel(selectedUnit.BaseConfig), applyScheduleSetting)
        {


        }

    }
}
