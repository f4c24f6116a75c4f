using System.Collections.ObjectModel;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Page: Registration of devices. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class DeviceRegistrationViewModel : ConfigViewModel
    {
        static DeviceRegistrationViewModel instance;
        private bool isDoLoading;
        private UnitModel selectedUnit;

        /// <summary>
        /// The device registration popups count the IP install requests they sent (form) and the
        /// replies that came back (res); a discarded registration is not applied.
        /// </summary>
        public bool isDiscard;
        public int m_IPInstallFormCnt;
        public int m_IPInstallResCnt;

        /// <summary>
        /// The device tree of the page.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Devices { get; set; } = new ObservableCollection<EnhancedTreeViewItem>();

        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set { selectedUnit = value; RaisePropertyChanged("SelectedUnit"); }
        }

        public bool IsDoLoading
        {
            get { return isDoLoading; }
            set { isDoLoading = value; RaisePropertyChanged("IsDoLoading"); }
        }

        /// <summary>
        /// A reply ends the loading the page waits in.
        /// </summary>
        public void OnResponse(Message message)
        {
            IsDoLoading = false;
        }

        public static DeviceRegistrationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new DeviceRegistrationViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Registration of sites. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class SiteRegistrationViewModel : ConfigViewModel
    {
        static SiteRegistrationViewModel instance;

        public static SiteRegistrationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SiteRegistrationViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Assignment of sites to user groups. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class SiteToUserGroupViewModel : ConfigViewModel
    {
        static SiteToUserGroupViewModel instance;

        public static SiteToUserGroupViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SiteToUserGroupViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// The page holds no tree to search, so there is nothing to find.
        /// </summary>
        public void FindSiteObjectExcute()
        {
        }

        /// <summary>
        /// The page holds no tree to search, so there is nothing to find.
        /// </summary>
        public void FindUserGroupObjectExcute()
        {
        }
    }

    /// <summary>
    /// Page: Assignment of devices to sites. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class DeviceToSiteViewModel : ConfigViewModel
    {
        static DeviceToSiteViewModel instance;

        public static DeviceToSiteViewModel Instance
        {
            get
            {
                if (instance == null) instance = new DeviceToSiteViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// The page holds no tree to search, so there is nothing to find.
        /// </summary>
        public void FindObjectExcute()
        {
        }

        /// <summary>
        /// The page holds no tree to search, so there is nothing to find.
        /// </summary>
        public void FindSiteObjectExcute()
        {
        }
    }

    /// <summary>
    /// Page: Setup of cameras. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class CameraManagementViewModel : ConfigViewModel
    {
        static CameraManagementViewModel instance;

        public static CameraManagementViewModel Instance
        {
            get
            {
                if (instance == null) instance = new CameraManagementViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Schedules. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class ScheduleManagementViewModel : ConfigViewModel
    {
        static ScheduleManagementViewModel instance;

        public static ScheduleManagementViewModel Instance
        {
            get
            {
                if (instance == null) instance = new ScheduleManagementViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Backup schedules. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class BackupManagementViewModel : ConfigViewModel
    {
        static BackupManagementViewModel instance;

        public static BackupManagementViewModel Instance
        {
            get
            {
                if (instance == null) instance = new BackupManagementViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Event actions. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class EventActionViewModel : ConfigViewModel
    {
        static EventActionViewModel instance;

        public static EventActionViewModel Instance
        {
            get
            {
                if (instance == null) instance = new EventActionViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Recording schedules. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class RecordingScheduleListViewModel : ConfigViewModel
    {
        static RecordingScheduleListViewModel instance;

        public static RecordingScheduleListViewModel Instance
        {
            get
            {
                if (instance == null) instance = new RecordingScheduleListViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Assignment of cameras to recording schedules. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class CameraToRecordingScheduleViewModel : ConfigViewModel
    {
        static CameraToRecordingScheduleViewModel instance;

        public static CameraToRecordingScheduleViewModel Instance
        {
            get
            {
                if (instance == null) instance = new CameraToRecordingScheduleViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Archiving schedules. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class ArchivingScheduleListViewModel : ConfigViewModel
    {
        static ArchivingScheduleListViewModel instance;

        public static ArchivingScheduleListViewModel Instance
        {
            get
            {
                if (instance == null) instance = new ArchivingScheduleListViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: The management server's SSL settings. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class SystemManagementSSLViewModel : ConfigViewModel
    {
        static SystemManagementSSLViewModel instance;

        public static SystemManagementSSLViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SystemManagementSSLViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: The licence. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class SystemManagementLicenseViewModel : ConfigViewModel
    {
        static SystemManagementLicenseViewModel instance;

        public static SystemManagementLicenseViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SystemManagementLicenseViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: The management server's options. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class SystemManagementServerOptionViewModel : ConfigViewModel
    {
        static SystemManagementServerOptionViewModel instance;

        public static SystemManagementServerOptionViewModel Instance
        {
            get
            {
                if (instance == null) instance = new SystemManagementServerOptionViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Registration of the map server. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class GMapServerRegisterViewModel : ConfigViewModel
    {
        static GMapServerRegisterViewModel instance;

        public static GMapServerRegisterViewModel Instance
        {
            get
            {
                if (instance == null) instance = new GMapServerRegisterViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Map layers. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class GMapManagementViewModel : ConfigViewModel
    {
        static GMapManagementViewModel instance;

        public static GMapManagementViewModel Instance
        {
            get
            {
                if (instance == null) instance = new GMapManagementViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// The page holds no tree to search, so there is nothing to find.
        /// </summary>
        public void FindObjectExcute()
        {
        }
    }

    /// <summary>
    /// Page: Federation sites. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class FederationConfigurationViewModel : ConfigViewModel
    {
        static FederationConfigurationViewModel instance;

        public static FederationConfigurationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new FederationConfigurationViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }

    /// <summary>
    /// Page: Registration of LDAP servers. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class LDAPRegistrationViewModel : ConfigViewModel
    {
        static LDAPRegistrationViewModel instance;

        public static LDAPRegistrationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new LDAPRegistrationViewModel();
                return instance;
            }
        }

        public override bool CheckModification()
        {
            return false;
        }
    }
}
