using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CommonLib;
using CommonLib.Channels;

namespace SBCommonLib
{
    /// <summary>
    /// Answers a request; the scheduler's status replies come back through it.
    /// </summary>
    public delegate int DeleResponse(RequestObj ResObj);
}

namespace CommonLib
{
    /// <summary>
    /// A backup job of the scheduled-backup service: what triggers it, when it runs, where it
    /// writes, and which channels of which devices it backs up.
    /// </summary>
    public class SBBackupList : BaseObj
    {
        /// <summary>
        /// How an assign entry changes the job's channels. ASSIGN and DEASSIGN are the screens'
        /// names of ADD and REMOVE.
        /// </summary>
        public enum UNIT_ASSIGN_OPERATION
        {
            ADD,
            REMOVE,
            UA_REPLACE,
            UA_UPDATE,
            ASSIGN = ADD,
            DEASSIGN = REMOVE,
        }

        /// <summary>
        /// The channels of one device that the job backs up.
        /// </summary>
        public class SBAssignTable
        {
            public Guid m_nDeviceUID;
            public string m_strMACAddress = string.Empty;
            public List<Guid> m_lstCHUID = new List<Guid>();
            public UNIT_ASSIGN_OPERATION m_nOperation;
        }

        public uint m_nBackupListUID;
        public string m_strBackupListName = string.Empty;
        public string m_strBackupDescription = string.Empty;
        public bool m_bUse;
        public Guid m_nScheduleUuID;
        public int m_nTimeCycle;
        public uint m_nStartDateOfWeek;
        public DateTime m_dtStartTime;
        public int m_nFileBackupType;
        public string m_strBackupLocation = string.Empty;
        public string m_strNasDriveIP = string.Empty;
        public string m_strNasID = string.Empty;
        public string m_strNasPW = string.Empty;
        public bool m_bUseDigitSignature;
        public bool m_bCont;
        public bool m_bManually;
        public bool m_bVideoLoss;
        public bool m_bMotion;
        public bool m_bIV;
        public bool m_bAudioDetect;
        public bool m_bSensor;
        public bool m_bForceConnect;
        public List<SBAssignTable> m_lstSBAssignTable = new List<SBAssignTable>();

        /// <summary>
        /// The schedule the job follows, when the screen has it at hand; not stored.
        /// </summary>
        [XmlIgnore]
        public ScheduleInfo ScheduleInfo;

        /// <summary>
        /// A copy whose assign entries and channel lists are copies too.
        /// </summary>
        public SBBackupList Copy()
        {
            SBBackupList copy = (SBBackupList)MemberwiseClone();
            copy.m_lstSBAssignTable = m_lstSBAssignTable.Select(t => new SBAssignTable
            {
                m_nDeviceUID = t.m_nDeviceUID,
                m_strMACAddress = t.m_strMACAddress,
                m_lstCHUID = new List<Guid>(t.m_lstCHUID),
                m_nOperation = t.m_nOperation,
            }).ToList();
            return copy;
        }
    }

    /// <summary>
    /// A backup job as the XML file keeps it.
    /// </summary>
    public class SBBackupListItemXML : SBBackupList
    {
    }

    /// <summary>
    /// The scheduled-backup service's options.
    /// </summary>
    public class SBOption : BaseObj
    {
    }
}
