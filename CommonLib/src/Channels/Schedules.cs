using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    /// <summary>
    /// A recording time schedule of the central list; it decides whether its holiday schedule is used.
    /// </summary>
    [Serializable]
    public class ScheduleInfo : BaseConfig
    {
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("UseHolidaySchedule")]
        public bool m_bUseHolidaySchedule = false;

        /// <summary>
        /// How the schedule repeats: always, one day for every day, one day per weekday, or never.
        /// </summary>
        public enum TIME_CYCLE
        {
            ALWAYS_RECORD,
            Day,
            Week,
            NoSchedule,
        }

        /// <summary>
        /// The time spans of one day.
        /// </summary>
        [Serializable]
        public class DailySchedule
        {
            [Serializable]
            public class DailyScheduleItem
            {
                public DateTime StartTime;
                public DateTime EndTime;
            }

            public List<DailyScheduleItem> m_lstSchedule = new List<DailyScheduleItem>();
        }

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("TimeCycle")]
        public TIME_CYCLE m_nTimeCycle = TIME_CYCLE.ALWAYS_RECORD;

        /// <summary>
        /// The days of the schedule: one for Day, one per weekday from Sunday for Week; a holiday
        /// day follows when the holiday schedule is used.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("Schedule")]
        public List<DailySchedule> m_lstSchedule = new List<DailySchedule>();

        /// <summary>
        /// The holidays the holiday schedule applies to.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ScheduleDay")]
        public List<DateTime> m_lstScheduleDay = new List<DateTime>();

        public ScheduleInfo(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// A camera's record schedule: one ScheduleInfo uuid per recording slot, and a revision the
    /// recording servers compare to tell whether their copy is out of date.
    /// </summary>
    [Serializable]
    public class RecordSchedule : BaseConfig
    {
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("RevisionNumber")]
        public uint m_nRevisionNumber = 0;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("RecordScheduleGuidArray")]
        public Guid[] m_nRecordScheduleGuidArray = new Guid[6];

        public RecordSchedule(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }
}
