using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Page: Registration of devices. The tree holds the media gateways and transaction servers
    /// with their devices and cameras; the chosen unit shows in its connection panel, and the
    /// popups register devices under the chosen gateway, media gateways and transaction servers.
    /// It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class DeviceRegistrationViewModel : ConfigViewModel
    {
        static DeviceRegistrationViewModel instance;
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        private bool isDoLoading;
        private UnitModel selectedUnit;
        private DeviceConnectionInfoBaseViewModel selectedViewModel;
        private DeviceAutoRegisterViewModel deviceAutoRegisterViewModel;
        private AddMediaGatewayViewModel addMediaGatewayViewModel;
        private AddTransactionServerViewModel addTransactionServerViewModel;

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

        /// <summary>
        /// The unit chosen in the tree; its connection panel becomes SelectedViewModel.
        /// </summary>
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
                SelectedViewModel = value == null ? null :
                    value.UnitType == typeof(MediaGateway) ? new MediaGatewayConnectionInfoViewModel(value) :
                    value.UnitType == typeof(TransactionServer) ? (DeviceConnectionInfoBaseViewModel)new TransactionServerConnectionInfoViewModel(value) :
                    new DeviceConnectionInfoViewModel(value);
            }
        }

        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get { return selectedViewModel; }
            set { selectedViewModel = value; RaisePropertyChanged("SelectedViewModel"); }
        }

        public DeviceAutoRegisterViewModel DeviceAutoRegisterViewModel
        {
            get { return deviceAutoRegisterViewModel; }
            set { deviceAutoRegisterViewModel = value; RaisePropertyChanged("DeviceAutoRegisterViewModel"); }
        }

        public AddMediaGatewayViewModel AddMediaGatewayViewModel
        {
            get { return addMediaGatewayViewModel; }
            set { addMediaGatewayViewModel = value; RaisePropertyChanged("AddMediaGatewayViewModel"); }
        }

        public AddTransactionServerViewModel AddTransactionServerViewModel
        {
            get { return addTransactionServerViewModel; }
            set { addTransactionServerViewModel = value; RaisePropertyChanged("AddTransactionServerViewModel"); }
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

        /// <summary>
        /// The unit list and the registrations' replies; a unit added anywhere asks for the list
        /// again.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", m => configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SEARCH_UNIT, new List<BaseObj>()));
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SEARCH_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
            PopCloseExecute();
        }

        private void OnGetUnitList(Message message)
        {
            Devices = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload, new EnhancedTreeViewItem(),
                new List<Type> { typeof(MediaGateway), typeof(TransactionServer), typeof(Recorder), typeof(Camera) },
                x => x.UnitType == typeof(MediaGateway) || x.UnitType == typeof(TransactionServer));
            RaisePropertyChanged("Devices");
        }

        /// <summary>
        /// Devices are scanned and registered under a media gateway, or cameras under a module
        /// recorder (a media server); any other choice unchecks the toggle, a CheckBox, and warns.
        /// </summary>
        public ICommand PopAutoRegisterCommand
        {
            get { return new RelayCommand<UIElement>(ui => PopAutoRegisterExecute(ui)); }
        }

        private void PopAutoRegisterExecute(UIElement targetUI)
        {
            bool isMS = SelectedUnit != null && SelectedUnit.UnitType == typeof(Recorder) &&
                        ((Recorder)SelectedUnit.Unit).RecorderType == RECORDER_TYPE.RECORDER_TYPE_MODULE;
            if (SelectedUnit == null || (SelectedUnit.UnitType != typeof(MediaGateway) && !isMS))
            {
                ((CheckBox)targetUI).IsChecked = false;
                OneBtnMessageViewModel ovm = new OneBtnMessageViewModel();
                ovm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_MEDIAGATEWAY");
                ovm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ovm);
                return;
            }
            // IsMS and Units before SelectedMG, whose setter reads them; SelectedMG before
            // StartService, whose scan reads it.
            DeviceAutoRegisterViewModel = ViewModel.DeviceAutoRegisterViewModel.Instance;
            DeviceAutoRegisterViewModel.IsMS = isMS;
            DeviceAutoRegisterViewModel.Units = Devices;
            DeviceAutoRegisterViewModel.SelectedMG = SelectedUnit;
            DeviceAutoRegisterViewModel.InitDeviceInfo();
            DeviceAutoRegisterViewModel.StartService();
        }

        /// <summary>
        /// Units first: the scan that StartService sends marks the gateways already registered.
        /// </summary>
        public ICommand PopAddMediaGatewayCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    AddMediaGatewayViewModel = ViewModel.AddMediaGatewayViewModel.Instance;
                    AddMediaGatewayViewModel.Units = Devices;
                    AddMediaGatewayViewModel.StartService();
                });
            }
        }

        public ICommand PopAddTransactionServerCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    AddTransactionServerViewModel = ViewModel.AddTransactionServerViewModel.Instance;
                    AddTransactionServerViewModel.Units = Devices;
                    AddTransactionServerViewModel.StartService();
                });
            }
        }

        /// <summary>
        /// Closing a popup stops the ones that were opened.
        /// </summary>
        public ICommand PopCloseCommand
        {
            get { return new RelayCommand(PopCloseExecute); }
        }

        private void PopCloseExecute()
        {
            if (DeviceAutoRegisterViewModel != null) DeviceAutoRegisterViewModel.StopService();
            if (AddMediaGatewayViewModel != null) AddMediaGatewayViewModel.StopService();
            if (AddTransactionServerViewModel != null) AddTransactionServerViewModel.StopService();
        }

        private DeviceRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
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
    /// Page: Schedules. The list of schedules; the chosen one shows its hours in the weekly panel
    /// when it repeats by week, else in the daily panel. It shows no settings of its own, so it
    /// never holds unapplied changes.
    /// </summary>
    public class ScheduleManagementViewModel : ConfigViewModel
    {
        static ScheduleManagementViewModel instance;
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private ObservableCollection<EnhancedTreeViewItem> schedules;
        private UnitModel selectedUnit;
        private DeviceConnectionInfoBaseViewModel selectedViewModel;

        private ScheduleManagementViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
        }

        public ObservableCollection<EnhancedTreeViewItem> Schedules
        {
            get { return schedules; }
            set { schedules = value; RaisePropertyChanged("Schedules"); }
        }

        /// <summary>
        /// No panel applies an edited day, so none is handed one.
        /// </summary>
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
                SelectedViewModel = value == null ? null :
                    ((ScheduleInfo)value.BaseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.Week ? new WeeklyScheduleInfoViewModel(value, null) :
                    (DeviceConnectionInfoBaseViewModel)new DailyScheduleInfoViewModel(value, null);
            }
        }

        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get { return selectedViewModel; }
            set { selectedViewModel = value; RaisePropertyChanged("SelectedViewModel"); }
        }

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", m => Schedules = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)m.Payload,
                new EnhancedTreeViewItem(), new List<Type> { typeof(ScheduleInfo) }, x => true));
            configMan.RequestCall(REQ_TYPE.GET, SUB_REQ_TYPE.SEARCH_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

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
    /// Page: The management server's options: the dialogs of the server's address and of the
    /// display settings. It shows no settings of its own, so it never holds unapplied changes.
    /// </summary>
    public class SystemManagementServerOptionViewModel : ConfigViewModel
    {
        static SystemManagementServerOptionViewModel instance;
        private readonly IDialogService dialog;

        private SystemManagementServerOptionViewModel()
        {
            dialog = App.GetContainer().Resolve<IDialogService>();
        }

        public ICommand PopServerSettingCommand
        {
            get { return new RelayCommand(() => dialog.ShowDialog(this, new ServerSettingViewModel())); }
        }

        public ICommand PopSetIniValueCommand
        {
            get { return new RelayCommand(() => dialog.ShowDialog(this, new SetIniValueViewModel())); }
        }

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
