using System;

namespace CommonLib
{
    /// <summary>
    /// One row of the scheduled-backup service's status list.
    /// </summary>
    [Serializable]
    public class SBStatusList : BaseObj
    {
        public string m_strListName = string.Empty;
        public string m_strCameraName = string.Empty;
        public string m_strSchedule = string.Empty;
        public string m_strStatus = string.Empty;
    }
}
