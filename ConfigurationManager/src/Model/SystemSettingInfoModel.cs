/*
 * Wraps a SystemSettingInfo so automatic restart options can be bound: an on/off switch, a day
 * count and a time of day. The time is stored as a count of seconds and shown as a DateTime. Both
 * directions apply a Bias in minutes that lives only in this model, so Bias has to hold its
 * intended value before RestartDurationTime is read or written.
 */
using System;
using CommonLib;
using CommonLib.Channels;

namespace ConfigurationManager.Model
{
    public class SystemSettingInfoModel : UnitModel
    {
        private SystemSettingInfo systemSettingInfo;
        private int bias;

        public SystemSettingInfoModel(SystemSettingInfo systemSettingInfo)
        {
            SystemSettingInfo = systemSettingInfo;
        }

        public SystemSettingInfo SystemSettingInfo
        {
            get { return systemSettingInfo; }
            set
            {
                // A null argument is replaced by a fresh SystemSettingInfo; the constructor goes
                // through this setter too, so the other accessors never see a null object.
                if (value == null)
                    systemSettingInfo = new SystemSettingInfo();
                else
                    systemSettingInfo = value;
                RaisePropertyChanged("SystemSettingInfo");
            }
        }

        public bool IsUseRestart
        {
            // Only a stored 1 reads as true; writing converts true to 1 and false to 0.
            get { return systemSettingInfo.UseRestarting == 1; }
            set
            {
                systemSettingInfo.UseRestarting = Convert.ToUInt32(value);
                RaisePropertyChanged("IsUseRestart");
            }
        }

        public uint RestartDurationDay
        {
            get { return systemSettingInfo.RestartDurationDay; }
            set
            {
                systemSettingInfo.RestartDurationDay = Convert.ToUInt32(value);
                RaisePropertyChanged("RestartDurationDay");
            }
        }

        public int Bias
        {
            get { return bias; }
            set
            {
                bias = value;
                RaisePropertyChanged("Bias");
                // RestartDurationTime is computed from Bias, so its change is raised as well.
                RaisePropertyChanged("RestartDurationTime");
            }
        }

        public DateTime RestartDurationTime
        {
            get
            {
                DateTime minDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long tick = minDate.Ticks;
                // The stored value counts seconds after the minDate base; one second is 10,000,000
                // ticks.
                tick += systemSettingInfo.RestartDurationTime * 10000000L;
                DateTime date = new DateTime(tick);
                // Subtracts Bias minutes: a stored 3600 with Bias 60 gives the base day at 01:00
                // minus one hour, that is 00:00.
                date = date.AddMinutes(Bias * (-1));
                return date;
            }
            set
            {
                // Only the hour, minute and second of the value are kept, on top of a fixed 5
                // days. With Bias 0, 03:00:00 stores 5 × 86400 + 10800 = 442800 seconds, which the
                // getter shows as 03:00 five days after the base. Convert.ToUInt32 throws
                // OverflowException if the sum is negative.
                TimeSpan timeSpan = new TimeSpan(5, value.Hour, value.Minute, value.Second);
                systemSettingInfo.RestartDurationTime = Convert.ToUInt32(timeSpan.TotalSeconds + Bias * 60);
                RaisePropertyChanged("RestartDurationTime");
            }
        }
    }

}
