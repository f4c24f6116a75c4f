using System;
using System.Globalization;
using System.Windows.Forms;

namespace CommonCustomControlLib
{
    /// <summary>
    /// One box for a date and a time of day, edited field by field.
    /// </summary>
    public class CustomIntegratedDateTime : UserControl
    {
        private DateTimePicker m_Picker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm:ss", ShowUpDown = true };

        public CustomIntegratedDateTime()
        {
            Controls.Add(m_Picker);
        }

        public DateTime GetDate()
        {
            return m_Picker.Value;
        }

        public void SetTime(DateTime time)
        {
            m_Picker.Value = time;
        }

        /// <summary>
        /// Sets the date, keeping the time of day.
        /// </summary>
        public void SetCalTime(int nYear, int nMonth, int nDay)
        {
            m_Picker.Value = new DateTime(nYear, nMonth, nDay) + m_Picker.Value.TimeOfDay;
        }

        /// <summary>
        /// Sets the date from text such as "2024-05-31"; text that is no date is ignored.
        /// </summary>
        public void SetCalTime(string strDate)
        {
            DateTime date;
            if (DateTime.TryParse(strDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                SetCalTime(date.Year, date.Month, date.Day);
        }

        /// <summary>
        /// Sets the time of day, keeping the date.
        /// </summary>
        public void SetDateTime(int nHour, int nMinute, int nSecond)
        {
            m_Picker.Value = m_Picker.Value.Date + new TimeSpan(nHour, nMinute, nSecond);
        }
    }
}
