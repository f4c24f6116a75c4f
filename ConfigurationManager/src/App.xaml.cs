using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ClientPeers;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Business;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using ConfigurationManager.ViewModel;
using DllDataMan;
using DllMediaMan;
using ScheduleBackupService;
using Unity;

namespace ConfigurationManager
{
    /// <summary>
    /// The configuration program: the container its screens resolve their services from. At the
    /// start the services go into it in the order their constructors need them, then the log-in
    /// window shows, and the main window after it.
    /// </summary>
    public partial class App : Application
    {
        private static readonly IUnityContainer m_Container = new UnityContainer();
        private static readonly SetupManager m_SetupManager = new SetupManager();

        public static IUnityContainer GetContainer()
        {
            return m_Container;
        }

        public static SetupManager GetSetupManager()
        {
            return m_SetupManager;
        }

        /// <summary>
        /// True when the system shows the second device name (Name2) instead of the first.
        /// </summary>
        public static bool GetUseDeviceName()
        {
            IConfigurationMan configMan = m_Container.IsRegistered<IConfigurationMan>() ? m_Container.Resolve<IConfigurationMan>() : null;
            SystemInfo systemInfo = configMan != null ? configMan.GetSystemInfo() as SystemInfo : null;
            return systemInfo != null && systemInfo.m_bViewCamName2;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            IMessengerService messenger = new MessengerService();
            m_Container.RegisterInstance<IMessengerService>(messenger);

            DialogService dialog = new DialogService();
            dialog.Register(typeof(OneBtnMessageViewModel), typeof(OneBtnMessageView));
            dialog.Register(typeof(TwoBtnMessageViewModel), typeof(TwoBtnMessageView));
            dialog.Register(typeof(FindObjectViewModel), typeof(FindObjectView));
            dialog.Register(typeof(ServerSettingViewModel), typeof(ServerSettingView));
            dialog.Register(typeof(SetIniValueViewModel), typeof(SetIniValueView));
            m_Container.RegisterInstance<IDialogService>(dialog);

            // Where the management server, the recording servers and the scheduled-backup service
            // are not there, their stand-ins run in this process.
            if (SystemConfig.GetValue("USE_LOCAL_SERVER_STANDIN", false))
            {
                DataMan.s_Server = new ManagementServerPeer(ServerStore.NewSystem("admin", "4321"));
                MediaMan.s_Server = new RecordingServerPeer();
                new SchedulerService().Start();
            }

            // The back end captures the dispatcher of the thread that makes it: this, the UI thread.
            ConfigurationMan configMan = new ConfigurationMan(messenger);
            m_Container.RegisterInstance<IConfigurationMan>(configMan);

            m_Container.RegisterInstance(new HeaderViewModel());
            m_Container.RegisterInstance(new MainMenuViewModel(CreateMenu(), messenger));

            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel(messenger, dialog);
            m_Container.RegisterInstance<IMainWindowViewModel>(mainWindowViewModel);
            mainWindowViewModel.SetInterface(configMan);

            // The log-in comes first; the main window follows once the server has accepted it and
            // the store is loaded.
            MainWindow = new LogInView(configMan, messenger, () =>
            {
                mainWindowViewModel.SetLogInUser(configMan.GetLoginUser().Name);
                MainWindow = new MainWindow { DataContext = mainWindowViewModel };
                MainWindow.Show();
            });
            MainWindow.Show();
        }

        /// <summary>
        /// The menu tree: the names MainWindowViewModel maps to its pages.
        /// </summary>
        private static IEnumerable<MainMenuModel> CreateMenu()
        {
            return new[]
            {
                Menu("Registration", "DeviceRegistration", "SiteRegistration", "UserGroupRegistration", "ExternalComponentRegistration", "LivePanoramaCameraManagement"),
                Menu("Assignment", "SiteAssignment", "DeviceAssignment"),
                Menu("Camera Management", "Setup", "Preset"),
                Menu("Layout Management", "Map / Layout", "Map / Layout Assignment"),
                Menu("Schedule Management Top", "Schedule Management Sub"),
                Menu("Backup Management", "Backup List", "BackupAssignment"),
                Menu("Event Management Top", "Event Management", "Event Action"),
                Menu("Recording Management", "Media Server List", "Camera Assignment", "Recording Schedule List", "Recording Schedule Assignment",
                    "Camera Setup", "Archiving Schedule List", "Archiving Schedule Assignment"),
                Menu("System Manager", "LDAPRegistration", "SSL", "LicenseView", "ServerOption"),
                Menu("GMap Management", "GMap Server Register", "GMap Layer Setup"),
                Menu("Federation", "Federation Configuration", "Federation Approval"),
            };
        }

        private static MainMenuModel Menu(string strName, params string[] arrSubMenu)
        {
            return new MainMenuModel(strName, arrSubMenu.Select(s => new MainMenuModel(s, new List<MainMenuModel>())).ToList());
        }
    }
}
