/*
 * Holds the setup screen's editable settings as change-notifying properties. These cover the time
 * source and server, server time, automatic time correction, DST start and stop values, license
 * data, several on/off flags, retention day counts for logs, audits and backups, the backup window
 * and path, and dual-monitor mode. Each setter compares the new value with its backing field and
 * calls the inherited NotifyPropertyChanged with the property's name only when they differ, so
 * assigning an equal value raises nothing. TimeServer keeps a value only if the SetupManager taken
 * in the constructor accepts the address. ServerTime replaces a time more than 30 seconds behind
 * the local clock with the local time.
 */
using System;
using CommonLib;
using CommonLib.Channels;

namespace ConfigurationManager.Model
{
    public class SetupModel : RootModel
    {
        /// <summary>
        /// The manager is fetched from App here. The TimeServer setter dereferences it for every
        /// changed value, so if App returned null, those assignments would throw.
        /// </summary>
        public SetupModel() : base()
        {
            m_setupManager = App.GetSetupManager();
        }

        #region Field

        /// <summary>
        /// The null initializer runs first and is then overwritten by the constructor body.
        /// </summary>
        protected SetupManager m_setupManager = null;

        #endregion

        #region Properties 

        /// <summary>
        /// Until a value is assigned, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        protected DateTime m_timeSource = new DateTime();
        public DateTime TimeSource
        {
            get
            {
                return m_timeSource;
            }
            set
            {
                if (m_timeSource != value)
                {
                    m_timeSource = value;
                    NotifyPropertyChanged("TimeSource");
                }
            }
        }

        protected string m_timeServer = null;
        public string TimeServer
        {
            get
            {
                return m_timeServer;
            }
            set
            {
                // Strings compared with != are compared by content, so reassigning an equal string
                // skips both validation and notification.
                if (m_timeServer != value)
                {
                    int errserveraddr = 0;
                    // Only an address accepted by CheckServerAddress is stored. A rejected one
                    // leaves m_timeServer as it was and raises no notification.
                    if (m_setupManager.CheckServerAddress(value, ref errserveraddr))
                    {
                        m_timeServer = value;
                        NotifyPropertyChanged("TimeServer");
                    }
                }
            }
        }

        protected DateTime m_serverTime = new DateTime();
        public DateTime ServerTime
        {
            get
            {
                return m_serverTime;
            }
            set
            {
                if (m_serverTime != value)
                {
                    m_serverTime = value;
                    // diff is the local time minus the assigned value, so it is positive when the
                    // value lies in the past and negative when it lies in the future.
                    TimeSpan diff = DateTime.Now.Subtract(m_serverTime);
                    int nTimeLimit = 30;
                    // The test is strict and uses TotalSeconds. For example, with the local clock
                    // at 10:00:45, a value of 10:00:00 gives 45 > 30 and is replaced. A value of
                    // 10:00:15 gives exactly 30 and is kept. Any future value gives a negative
                    // diff and is kept however far ahead it is.
                    if (diff.TotalSeconds > nTimeLimit)
                    {
                        // This is a second read of DateTime.Now, taken slightly later than the one
                        // used for the difference.
                        m_serverTime = DateTime.Now;
                    }
                    // The notification fires after any replacement, so listeners read the
                    // corrected time and not the one that was assigned.
                    NotifyPropertyChanged("ServerTime");
                }
            }
        }

        protected bool m_isAutoCorrectionTime;
        public bool IsAutoCorrectionTime
        {
            get
            {
                return m_isAutoCorrectionTime;
            }
            set
            {
                if (m_isAutoCorrectionTime != value)
                {
                    m_isAutoCorrectionTime = value;
                    NotifyPropertyChanged("IsAutoCorrectionTime");
                }
            }
        }
        /// <summary>
        /// DST start and stop are kept as raw long values with no conversion or ordering check; the
        /// setters only compare and notify.
        /// </summary>
        protected long m_nDstStartTime;
        public long DstStartTime
        {
            get
            {
                return m_nDstStartTime;
            }
            set
            {
                if (m_nDstStartTime != value)
                {
                    m_nDstStartTime = value;
                    NotifyPropertyChanged("DstStartTime");
                }
            }
        }

        protected long m_nDstStopTime;
        public long DstStopTime
        {
            get
            {
                return m_nDstStopTime;
            }
            set
            {
                if (m_nDstStopTime != value)
                {
                    m_nDstStopTime = value;
                    NotifyPropertyChanged("DstStopTime");
                }
            }
        }

        /// <summary>
        /// License id, serial and active time are stored as given. Nothing here validates or links
        /// them to one another.
        /// </summary>
        protected long m_nLicenseId;
        public long LicenseId
        {
            get
            {
                return m_nLicenseId;
            }
            set
            {
                if (m_nLicenseId != value)
                {
                    m_nLicenseId = value;
                    NotifyPropertyChanged("LicenseId");
                }
            }
        }

        protected string m_serial;
        public string Serial
        {
            get
            {
                return m_serial;
            }
            set
            {
                if (m_serial != value)
                {
                    m_serial = value;
                    NotifyPropertyChanged("Serial");
                }
            }
        }

        protected long m_licenseActiveTime;
        public long LicenseActiveTime
        {
            get
            {
                return m_licenseActiveTime;
            }
            set
            {
                if (m_licenseActiveTime != value)
                {
                    m_licenseActiveTime = value;
                    NotifyPropertyChanged("LicenseActiveTime");
                }
            }
        }

        /// <summary>
        /// These boolean flags follow the same compare-then-notify pattern; setting one has no
        /// effect on any other.
        /// </summary>
        protected bool m_cserverCam;
        public bool CserverCam
        {
            get
            {
                return m_cserverCam;
            }
            set
            {
                if (m_cserverCam != value)
                {
                    m_cserverCam = value;
                    NotifyPropertyChanged("CserverCam");
                }
            }
        }
        protected bool m_cserverRecorder;
        public bool CserverRecorder
        {
            get
            {
                return m_cserverRecorder;
            }
            set
            {
                if (m_cserverRecorder != value)
                {
                    m_cserverRecorder = value;
                    NotifyPropertyChanged("CserverRecorder");
                }
            }
        }

        protected bool m_layoutEncoder;
        public bool LayoutEncoder
        {
            get
            {
                return m_layoutEncoder;
            }
            set
            {
                if (m_layoutEncoder != value)
                {
                    m_layoutEncoder = value;
                    NotifyPropertyChanged("LayoutEncoder");
                }
            }
        }
        protected bool m_layoutCam;
        public bool LayoutCam
        {
            get
            {
                return m_layoutCam;
            }
            set
            {
                if (m_layoutCam != value)
                {
                    m_layoutCam = value;
                    NotifyPropertyChanged("LayoutCam");
                }
            }
        }
        protected bool m_layoutCserver;
        public bool LayoutCserver
        {
            get
            {
                return m_layoutCserver;
            }
            set
            {
                if (m_layoutCserver != value)
                {
                    m_layoutCserver = value;
                    NotifyPropertyChanged("LayoutCserver");
                }
            }
        }

        /// <summary>
        /// Retention day counts are not range-checked, so zero or negative values are stored and
        /// announced like any other.
        /// </summary>
        protected long m_logSaveDays;
        public long LogSaveDays
        {
            get
            {
                return m_logSaveDays;
            }
            set
            {
                if (m_logSaveDays != value)
                {
                    m_logSaveDays = value;
                    NotifyPropertyChanged("LogSaveDays");
                }
            }
        }

        protected long m_auditSaveDays;
        public long AuditSaveDays
        {
            get
            {
                return m_auditSaveDays;
            }
            set
            {
                if (m_auditSaveDays != value)
                {
                    m_auditSaveDays = value;
                    NotifyPropertyChanged("AuditSaveDays");
                }
            }
        }

        protected bool m_isAutoRecordDelete;
        public bool IsAutoRecordDelete
        {
            get
            {
                return m_isAutoRecordDelete;
            }
            set
            {
                if (m_isAutoRecordDelete != value)
                {
                    m_isAutoRecordDelete = value;
                    NotifyPropertyChanged("IsAutoRecordDelete");
                }
            }
        }

        /// <summary>
        /// Backup start and stop are stored independently; nothing here checks that start precedes
        /// stop.
        /// </summary>
        protected long m_backupStartTime;
        public long BackupStartTime
        {
            get
            {
                return m_backupStartTime;
            }
            set
            {
                if (m_backupStartTime != value)
                {
                    m_backupStartTime = value;
                    NotifyPropertyChanged("BackupStartTime");
                }
            }
        }

        protected long m_backupStopTime;
        public long BackupStopTime
        {
            get
            {
                return m_backupStopTime;
            }
            set
            {
                if (m_backupStopTime != value)
                {
                    m_backupStopTime = value;
                    NotifyPropertyChanged("BackupStopTime");
                }
            }
        }

        /// <summary>
        /// Unlike TimeServer, the backup path is not validated before it is stored.
        /// </summary>
        protected string m_backupPath;
        public string BackupPath
        {
            get
            {
                return m_backupPath;
            }
            set
            {
                if (m_backupPath != value)
                {
                    m_backupPath = value;
                    NotifyPropertyChanged("BackupPath");
                }
            }
        }

        protected long m_backupSaveDays;
        public long BackupSaveDays
        {
            get
            {
                return m_backupSaveDays;
            }
            set
            {
                if (m_backupSaveDays != value)
                {
                    m_backupSaveDays = value;
                    NotifyPropertyChanged("BackupSaveDays");
                }
            }
        }

        /// <summary>
        /// The dual-monitor flag is only stored and announced here; no other member reads it.
        /// </summary>
        protected bool m_isDualMonitor;
        public bool IsDualMonitor
        {
            get
            {
                return m_isDualMonitor;
            }
            set
            {
                if (m_isDualMonitor != value)
                {
                    m_isDualMonitor = value;
                    NotifyPropertyChanged("IsDualMonitor");
                }
            }
        }
        #endregion
    }
}
