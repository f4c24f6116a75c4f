/*
 * Defines small types passed between components: SYSTEM_TIME, a packed field-by-field calendar
 * time that Now fills from the local clock; POINT, a pair of ints; and TimeZoneInfo2, which keeps
 * a system time-zone id and asks TimeZoneInfo about daylight saving.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonLib
{
    /// <summary>
    /// A calendar time as devices send it, field by field; it sits inside packed wire headers.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SYSTEM_TIME
    {
        /// <summary>
        /// With Pack = 1 these eight ushorts and one byte take 17 bytes in this order, so
        /// reordering or adding fields changes the wire header layout.
        /// </summary>
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
        public byte bDST;

        public static SYSTEM_TIME Now
        {
            get
            {
                DateTime now = DateTime.Now;
                SYSTEM_TIME time = new SYSTEM_TIME();
                time.wYear = (ushort)now.Year;
                time.wMonth = (ushort)now.Month;
                // DayOfWeek casts to 0 for Sunday through 6 for Saturday.
                time.wDayOfWeek = (ushort)now.DayOfWeek;
                time.wDay = (ushort)now.Day;
                time.wHour = (ushort)now.Hour;
                time.wMinute = (ushort)now.Minute;
                time.wSecond = (ushort)now.Second;
                time.wMilliseconds = (ushort)now.Millisecond;
                time.bDST = (byte)(now.IsDaylightSavingTime() ? 1 : 0);
                return time;
            }
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// The time zone a server component runs in.
    /// </summary>
    [Serializable]
    public class TimeZoneInfo2
    {
        /// <summary>
        /// The zone's id as the system knows it; empty means UTC.
        /// </summary>
        [CommonLib.Json.MessageDistributor(CommonLib.Json.MessageType.Configuration)]
        [Newtonsoft.Json.JsonProperty("TimeZoneID")]
        public string m_strTimeZoneID = string.Empty;

        public bool IsDaylightSavingTime(DateTime time)
        {
            if (string.IsNullOrEmpty(m_strTimeZoneID))
                return false;
            // FindSystemTimeZoneById throws when this machine does not know the id.
            return TimeZoneInfo.FindSystemTimeZoneById(m_strTimeZoneID).IsDaylightSavingTime(time);
        }

        public TimeZoneInfo2 Copy()
        {
            // The only field is a string, so the copy shares nothing mutable with the original.
            return (TimeZoneInfo2)MemberwiseClone();
        }
    }
}
