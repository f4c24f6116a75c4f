using System;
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
