/*
 * Hosts the main window's state: it builds the header and main menu view models, listens on the
 * messenger for requests to switch the visible configuration page, and tracks the loading,
 * full-screen and developer-option flags. A page switch maps a menu key to a shared page view
 * model and stops the old page before starting the new one. If the old page has unsaved edits, the
 * user is asked first, and a refusal puts the old menu item back through the UI dispatcher.
 * Closing goes from CloseView to MainWindowCloseExecute, which sends an exit request, calls Exit
 * and ends the process. SetInterface must run before MainWindowCloseExecute, because that method
 * calls IConfigMan before Exit re-resolves it.
 */
#region Using Directives

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using CommonLib;
using Unity;
using System.Windows.Threading;
using System.Timers;

#endregion // Using Directives

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Root view model of the main window; all page switching goes through ChangeConfigView, and
    /// shutdown goes through Exit.
    /// </summary>
    class MainWindowViewModel : ObservableObject, IMainWindowViewModel
    {
        /// <summary>
        /// Initializes a new instance of MainWindowViewModel.
        /// </summary>
        public MainWindowViewModel(IMessengerService messenger, IDialogService dialog)
        {
            // The messenger is only used in this constructor to register handlers; the dialog
            // service shows the prompts in ChangeConfigView, EasyGuideExecute and
            // PopOptionExecute.
            this.messenger = messenger;
            this.dialog = dialog;

            // Dispatcher.CurrentDispatcher belongs to the constructing thread, so this object
            // should be built on the UI thread; ChangeConfigView later queues its menu
            // re-selection on this dispatcher.
            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            this.timer = new Timer();
            // Interval is in milliseconds, so 1000 * 60 = 60000 ms, one minute.
            this.timer.Interval = 1000 * 60;
            // With AutoReset off, the timer fires at most once per Start, so each loading period
            // gets a single one-minute limit.
            this.timer.AutoReset = false;
            // If IsLoading is still true when the minute runs out, the handler clears it; going
            // through the setter also stops the timer and raises the change notification.
            this.timer.Elapsed += (o, t) =>
            {
                this.IsLoading = false;
            };

            // Header and main menu view models come from the application's Unity container, not
            // from constructor parameters.
            var container = App.GetContainer();

            headerViewModel = container.Resolve<HeaderViewModel>();
            mainMenuViewModel = container.Resolve<MainMenuViewModel>();
            

            // Register messages and their handlers
            this.messenger.Messenger.Register<Message>("ChangeConfigView", m =>
            {
                // The payload is expected to be a string array whose element at index 1 is the
                // menu key; index 0 is not read here. For example, a payload whose second element
                // is "Preset" switches to PresetViewModel. Any other payload type is ignored.
                if (m.Payload is string[])
                {
                    if ((m.Payload as string[]).Length != 0)
                        this.ChangeConfigView((m.Payload as string[])[1]);

                }

            });

            // A logout message is handled like ChangeConfigView: the key at index 1 selects the
            // page. The && short-circuits, so a non-array payload never reaches the Length check.
            this.messenger.Messenger.Register<Message>("OnLogoutEvent", m =>
            {
                if ((m.Payload is string[]) && ((m.Payload as string[]).Length != 0))
                    this.ChangeConfigView((m.Payload as string[])[1]);

            });

            // The payload must be a boxed bool, because LayoutFullScreen unboxes it directly.
            this.messenger.Messenger.Register<Message>("LayoutFullScreen", this.LayoutFullScreen);

            // The payload is unboxed to bool; true starts the one-minute limit through the
            // IsLoading setter, and false stops it.
            this.messenger.Messenger.Register<Message>("DoLoading", m => this.IsLoading = (bool)m.Payload);

            // The payload must be a boxed bool, because EvtIsInProgressDevOption unboxes it
            // directly.
            this.messenger.Messenger.Register<Message>("EvtIsInProgressDevOption", this.EvtIsInProgressDevOption);
            
        }

        /// <summary>
        /// The mode flag is pushed to the main menu and to the current page before the notification
        /// is raised. Only the page selected at that moment receives it here.
        /// </summary>
        public bool IsEasyGuideMode
        {
            get { return isEasyGuideMode; }
            set
            {
                isEasyGuideMode = value;
                // This reads back the field assigned on the line above, so the menu gets the new
                // value.
                this.MainMenuViewModel.IsEasyGuide = IsEasyGuideMode;

                if (this.SelectedConfigViewModel != null)
                    this.SelectedConfigViewModel.IsEasyGuideMode = isEasyGuideMode;

                RaisePropertyChanged("IsEasyGuideMode");
            }
        }

        /// <summary>
        /// Defaults to true through its field; PopOptionExecute checks it before opening the option
        /// dialog.
        /// </summary>
        public bool IsAdminUser
        {
            get { return isAdminUser; }
            set
            {
                isAdminUser = value;
                RaisePropertyChanged("IsAdminUser");
            }
        }

        /// <summary>
        /// The loading flag also drives the one-minute limit: each true starts the timer and each
        /// false stops it, after the notification is raised.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged("IsLoading");

                if (value)
                {
                    this.timer.Start();
                }
                else
                {
                    this.timer.Stop();
                }
            }
        }

        /// <summary>
        /// Unlike most properties here, this setter raises no change notification.
        /// </summary>
        public HeaderViewModel HeaderViewModel
        {
            get { return this.headerViewModel; }
            set
            {
                this.headerViewModel = value;
            }
        }

        /// <summary>
        /// The setter raises no notification; ChangeConfigView and EasyGuideExecute read TopMenu
        /// and SelectedMenu through this property.
        /// </summary>
        public MainMenuViewModel MainMenuViewModel
        {
            get { return this.mainMenuViewModel; }
            set
            {
                this.mainMenuViewModel = value;
            }
        }

        /// <summary>
        /// Holds the page currently shown. ChangeConfigView replaces it and Exit sets it to null;
        /// the notification lets the view swap its content.
        /// </summary>
        public ConfigViewModel SelectedConfigViewModel
        {
            get { return this.selectedConfigViewModel; }
            set
            {
                this.selectedConfigViewModel = value;
                RaisePropertyChanged("SelectedConfigViewModel");
            }
        }

        /// <summary>
        /// Set from the LayoutFullScreen message; its field starts at true.
        /// </summary>
        public bool IsUnCheckedFullScreen
        {
            get { return this.isUnCheckedFullScreen; }
            set
            {
                this.isUnCheckedFullScreen = value;
                RaisePropertyChanged("IsUnCheckedFullScreen");
            }
        }
        

        /// <summary>
        /// Set from the EvtIsInProgressDevOption message.
        /// </summary>
        public bool IsInProgressDevOption
        {
            get { return this.isInProgressDevOption; }
            set
            {
                this.isInProgressDevOption = value;
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }


        /// <summary>
        /// Each page property from here on returns its type's static Instance, so every switch to a
        /// page reuses the same object. ChangeConfigView compares pages by runtime type, so each
        /// page needs a distinct type.
        /// </summary>
        public DeviceRegistrationViewModel DeviceRegistrationViewModel
        {
            get { return ConfigurationManager.ViewModel.DeviceRegistrationViewModel.Instance; }
        }

        public SiteRegistrationViewModel SiteRegistrationViewModel
        {
            get { return ConfigurationManager.ViewModel.SiteRegistrationViewModel.Instance; }
        }

        public UserRegistrationViewModel UserRegistrationViewModel
        {
            get { return ConfigurationManager.ViewModel.UserRegistrationViewModel.Instance; }
        }

        public LDAPRegistrationViewModel LDAPRegistrationViewModel
        {
            get { return ConfigurationManager.ViewModel.LDAPRegistrationViewModel.Instance; }
        }


        public ExternalComponentRegistrationViewModel ExternalComponentRegistrationViewModel
        {
            get { return ConfigurationManager.ViewModel.ExternalComponentRegistrationViewModel.Instance; }
        }

        public SiteToUserGroupViewModel SiteToUserGroupViewModel
        {
            get { return ConfigurationManager.ViewModel.SiteToUserGroupViewModel.Instance; }
        }

        public DeviceToSiteViewModel DeviceToSiteViewModel
        {
            get { return ConfigurationManager.ViewModel.DeviceToSiteViewModel.Instance; }
        }

        public CameraManagementViewModel CameraManagementViewModel
        {
            get { return ConfigurationManager.ViewModel.CameraManagementViewModel.Instance; }
        }

        public LayoutManagementViewModel LayoutManagementViewModel
        {
            get { return ConfigurationManager.ViewModel.LayoutManagementViewModel.Instance; }
        }
        /// <summary>
        /// This is the page for the "Map / Layout Assignment" key.
        /// </summary>
        public LayoutToUserGroupViewModel LayoutToUserGroupViewModel
        {
            get { return ConfigurationManager.ViewModel.LayoutToUserGroupViewModel.Instance; }
        }
        public PresetViewModel PresetViewModel
        {
            get { return ConfigurationManager.ViewModel.PresetViewModel.Instance; }
        }
        /// <summary>
        /// This is the page for the "Schedule Management Sub" key.
        /// </summary>
        public ScheduleManagementViewModel ScheduleManagementViewModel
        {
            get { return ConfigurationManager.ViewModel.ScheduleManagementViewModel.Instance; }
        }
        public BackupManagementViewModel BackupManagementViewModel
        {
            get { return ConfigurationManager.ViewModel.BackupManagementViewModel.Instance; }
        }

        public EventRegistrationViewModel EventRegistrationViewModel
        {
            get { return ConfigurationManager.ViewModel.EventRegistrationViewModel.Instance; }
        }
        public EventActionViewModel EventActionViewModel
        {
            get { return ConfigurationManager.ViewModel.EventActionViewModel.Instance; }
        }
        public SiteToBackupViewModel SiteToBackupViewModel
        {
            get { return ConfigurationManager.ViewModel.SiteToBackupViewModel.Instance; }
        }
        /// <summary>
        /// The recording-management pages start here: server list, camera assignment, recording and
        /// archiving schedules, and camera setup.
        /// </summary>
        public MediaServerListViewModel MediaServerListViewModel
        {
            get { return ConfigurationManager.ViewModel.MediaServerListViewModel.Instance; }
        }

        public CameraToMediaServerViewModel CameraToMediaServerViewModel
        {
            get { return ConfigurationManager.ViewModel.CameraToMediaServerViewModel.Instance; }
        }
        public RecordingScheduleListViewModel RecordingScheduleListViewModel
        {
            get { return ConfigurationManager.ViewModel.RecordingScheduleListViewModel.Instance; }
        }

        public CameraToRecordingScheduleViewModel CameraToRecordingScheduleViewModel
        {
            get { return ConfigurationManager.ViewModel.CameraToRecordingScheduleViewModel.Instance; }
        }

        public MediaServerCameraSetupViewModel MediaServerCameraSetupViewModel
        {
            get { return ConfigurationManager.ViewModel.MediaServerCameraSetupViewModel.Instance; }
        }

        public CameraToArchivingScheduleViewModel CameraToArchivingScheduleViewModel
        {
            get { return ConfigurationManager.ViewModel.CameraToArchivingScheduleViewModel.Instance; }
        }
        public ArchivingScheduleListViewModel ArchivingScheduleListViewModel
        {
            get { return ConfigurationManager.ViewModel.ArchivingScheduleListViewModel.Instance; }
        }

        /// <summary>
        /// The system manager pages: SSL, license and server options. LDAP registration shares the
        /// same top menu when re-selected.
        /// </summary>
        public SystemManagementSSLViewModel SystemManagementSSLViewModel
        {
            get { return ConfigurationManager.ViewModel.SystemManagementSSLViewModel.Instance; }
        }
        public SystemManagementLicenseViewModel SystemManagementLicenseViewModel
        {
            get { return ConfigurationManager.ViewModel.SystemManagementLicenseViewModel.Instance; }
        }
        public SystemManagementServerOptionViewModel SystemManagementServerOptionViewModel
        {
            get { return ConfigurationManager.ViewModel.SystemManagementServerOptionViewModel.Instance; }
        }

        /// <summary>
        /// Selected by the "LivePanoramaCameraManagement" key; its menu is re-selected under
        /// "Registration".
        /// </summary>
        public LivePanoramaManagementViewModel LivePanoramaManagementViewModel
        {
            get { return ConfigurationManager.ViewModel.LivePanoramaManagementViewModel.Instance; }
        }

        /// <summary>
        /// The GMap pages sit under the "GMap Management" top menu.
        /// </summary>
        public GMapServerRegisterViewModel GMapServerRegisterViewModel
        {
            get { return ConfigurationManager.ViewModel.GMapServerRegisterViewModel.Instance; }
        }
        public GMapManagementViewModel GMapManagementViewModel
        {
            get { return ConfigurationManager.ViewModel.GMapManagementViewModel.Instance; }
        }

        /// <summary>
        /// The federation pages sit under the "Federation" top menu.
        /// </summary>
        public FederationConfigurationViewModel FederationConfigurationViewModel
        {
            get { return ConfigurationManager.ViewModel.FederationConfigurationViewModel.Instance; }
        }

        public FederationApprovalViewModel FederationApprovalViewModel
        {
            get { return ConfigurationManager.ViewModel.FederationApprovalViewModel.Instance; }
        }


        /// <summary>
        /// Each read builds a new RelayCommand around PopOptionExecute.
        /// </summary>
        public ICommand PopOptionCommand
        {
            get
            {
                return new RelayCommand(this.PopOptionExecute);
            }
        }
        
        /// <summary>
        /// For admin users, the shared OptionViewModel's service is started before the modal dialog
        /// opens. For other users, nothing happens.
        /// </summary>
        void PopOptionExecute()
        {
            if (this.IsAdminUser)
            {
                var optionViewModel = OptionViewModel.Instance;
                optionViewModel.StartService();
                this.dialog.ShowDialog(this, optionViewModel);
            }
        }

        /// <summary>
        /// Stores the interface that MainWindowCloseExecute calls first; it must be set before the
        /// window can close through that path. Exit later overwrites it with a container-resolved
        /// instance.
        /// </summary>
        public void SetInterface(IConfigurationMan interfaceConfigMan)
        {
            this.IConfigMan = interfaceConfigMan;
        }
        
        /// <summary>
        /// The chained conditional maps a menu key to its shared page. An unknown key falls back to
        /// the current page; the type check below then returns early, so nothing changes. If no
        /// page is selected yet and the key is unknown, the result is null and nothing is started.
        /// </summary>
        protected void ChangeConfigView(string selectedMenu)
        {

            var container = App.GetContainer();

            // Keys must match the menu strings exactly, including spaces and slashes. For example,
            // "Map / Layout" gives LayoutManagementViewModel.Instance, while "Map/Layout" falls
            // through to the current page.
            ConfigViewModel newConfigViewModel =
                  selectedMenu == "DeviceRegistration" ? this.DeviceRegistrationViewModel :
                  selectedMenu == "SiteRegistration" ? this.SiteRegistrationViewModel :
                  selectedMenu == "UserGroupRegistration" ? this.UserRegistrationViewModel :
                  selectedMenu == "ExternalComponentRegistration" ? this.ExternalComponentRegistrationViewModel :
                  selectedMenu == "SiteAssignment" ? this.SiteToUserGroupViewModel :
                  selectedMenu == "DeviceAssignment" ? this.DeviceToSiteViewModel :
                  selectedMenu == "Setup" ? this.CameraManagementViewModel :
                  selectedMenu == "Map / Layout" ? this.LayoutManagementViewModel as ConfigViewModel :
                  selectedMenu == "Map / Layout Assignment" ? this.LayoutToUserGroupViewModel :
                  selectedMenu == "Preset" ? this.PresetViewModel :
                  selectedMenu == "Schedule Management Sub" ? this.ScheduleManagementViewModel :
                  selectedMenu == "Backup List" ? this.BackupManagementViewModel :
                  selectedMenu == "Event Management" ? this.EventRegistrationViewModel :
                  selectedMenu == "Event Action" ? this.EventActionViewModel :
                  selectedMenu == "BackupAssignment" ? this.SiteToBackupViewModel :

                  selectedMenu == "Media Server List" ? this.MediaServerListViewModel :
                  selectedMenu == "Camera Assignment" ? this.CameraToMediaServerViewModel :
                  selectedMenu == "Recording Schedule List" ? this.RecordingScheduleListViewModel :
                  selectedMenu == "Recording Schedule Assignment" ? this.CameraToRecordingScheduleViewModel :
                  selectedMenu == "Camera Setup" ? this.MediaServerCameraSetupViewModel :
                  selectedMenu == "Archiving Schedule List" ? this.ArchivingScheduleListViewModel :
                  selectedMenu == "Archiving Schedule Assignment" ? this.CameraToArchivingScheduleViewModel :

                  selectedMenu == "GMap Server Register" ? this.GMapServerRegisterViewModel :
                  selectedMenu == "GMap Layer Setup" ? this.GMapManagementViewModel :

                  selectedMenu == "Federation Configuration" ? this.FederationConfigurationViewModel :
                  selectedMenu == "Federation Approval" ? this.FederationApprovalViewModel :

                  selectedMenu == "LDAPRegistration" ? this.LDAPRegistrationViewModel :

                  selectedMenu == "SSL" ? this.SystemManagementSSLViewModel :
                  selectedMenu == "LicenseView" ? this.SystemManagementLicenseViewModel :
                  selectedMenu == "ServerOption" ? this.SystemManagementServerOptionViewModel :
                  selectedMenu == "LivePanoramaCameraManagement" ? this.LivePanoramaManagementViewModel :
                  this.SelectedConfigViewModel;

            // Check if the new view model is same as the old.
            if (this.SelectedConfigViewModel != null)
            {
                // Picking the page already shown returns here, so its service is not restarted.
                // newConfigViewModel is non-null at this point, because the fallback is the
                // current page, which is non-null inside this block.
                if (this.SelectedConfigViewModel.GetType() == newConfigViewModel.GetType())
                {
                    return;
                }

                // Starts as true so the switch goes ahead when no prompt is shown.
                bool isChanged = true;

                // 모드변경시에는 수정메세지 표시 안함.
                if (isModeChanging == false)
                {
                    // Prompts only when the current page reports unsaved modifications; pages
                    // without changes switch at once.
                    if (this.SelectedConfigViewModel.CheckModification())
                    {
                        var message = new TwoBtnMessageViewModel();
                        message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONTINUE_WITHOUT_APPLY_CHANGES");
                        message.MessageType = IMAGE_TYPE.INFO_ICON;

                        // The dialog result is unboxed to bool; true means go on and drop the
                        // changes.
                        isChanged = (bool)this.dialog.ShowDialog(this, message);
                        if (isChanged == false)
                        {
                            // 이전 설정화면으로 반환한다.
                            string fullMenuNameOfFirstDepth = string.Empty;
                            // The chain below maps the current page's type back to its menu path
                            // (top menu name, sub menu name) so the menu can point at that page
                            // again. For example, PresetViewModel gives "Camera Management" /
                            // "Preset". It must match both the keys above and the FullMenuName
                            // values in the menu model.
                            string fullMenuNameOfSecondDepth = string.Empty;
                            // 선택된 메뉴로 선택값을 옮긴다.
                            if (SelectedConfigViewModel.GetType() == typeof(DeviceRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "DeviceRegistration";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SiteRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "SiteRegistration";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(UserRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "UserGroupRegistration";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(ExternalComponentRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "ExternalComponentRegistration";
                            }
                            else if (this.SelectedConfigViewModel.GetType() == typeof(LivePanoramaManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "LivePanoramaCameraManagement";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SiteToUserGroupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Assignment";
                                fullMenuNameOfSecondDepth = "SiteAssignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(DeviceToSiteViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Assignment";
                                fullMenuNameOfSecondDepth = "DeviceAssignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Camera Management";
                                fullMenuNameOfSecondDepth = "Setup";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(PresetViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Camera Management";
                                fullMenuNameOfSecondDepth = "Preset";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LayoutManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Layout Management";
                                fullMenuNameOfSecondDepth = "Map / Layout";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LayoutToUserGroupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Layout Management";
                                fullMenuNameOfSecondDepth = "Map / Layout Assignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(ScheduleManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Schedule Management Top";
                                fullMenuNameOfSecondDepth = "Schedule Management Sub";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(BackupManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Backup Management";
                                fullMenuNameOfSecondDepth = "Backup List";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(EventRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Event Management Top";
                                fullMenuNameOfSecondDepth = "Event Management";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(EventActionViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Event Management Top";
                                fullMenuNameOfSecondDepth = "Event Action";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SiteToBackupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Backup Management";
                                fullMenuNameOfSecondDepth = "BackupAssignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(MediaServerListViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Media Server List";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraToMediaServerViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Camera Assignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(RecordingScheduleListViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Recording Schedule List";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraToRecordingScheduleViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Recording Schedule Assignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(MediaServerCameraSetupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Camera Setup";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(ArchivingScheduleListViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Archiving Schedule List";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraToArchivingScheduleViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Archiving Schedule Assignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LDAPRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "LDAPRegistration";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SystemManagementSSLViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "SSL";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SystemManagementLicenseViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "LicenseView";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SystemManagementServerOptionViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "ServerOption";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(GMapServerRegisterViewModel))
                            {
                                fullMenuNameOfFirstDepth = "GMap Management";
                                fullMenuNameOfSecondDepth = "GMap Server Register";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(GMapManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "GMap Management";
                                fullMenuNameOfSecondDepth = "GMap Layer Setup";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(FederationConfigurationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Federation";
                                fullMenuNameOfSecondDepth = "Federation Configuration";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(FederationApprovalViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Federation";
                                fullMenuNameOfSecondDepth = "Federation Approval";
                            }
                            // Each branch above sets both names, so the second-depth name is empty
                            // only when the current page's type matches none of them.
                            MainMenuModel reSelectMenuModel = null;

                            if (fullMenuNameOfSecondDepth.Equals(string.Empty))
                            {
                                // With no sub menu name, only the top menu list is searched, using
                                // the first-depth name.
                                reSelectMenuModel = this.MainMenuViewModel.TopMenu.ToList<MainMenuModel>().Find(m => m.FullMenuName.Equals(fullMenuNameOfFirstDepth));
                            }
                            else
                            {
                                // Two-level lookup: the top menu is found by name, then its
                                // SubMenus are searched for the second-depth name.
                                reSelectMenuModel = this.MainMenuViewModel.TopMenu.ToList()
                                                                                  .Find(m => m.FullMenuName.Equals(fullMenuNameOfFirstDepth)).SubMenus.ToList()
                                                                                  .Find(sm => sm.FullMenuName.Equals(fullMenuNameOfSecondDepth));
                            }
                            // The lambda reads MainMenuViewModel.SelectedMenu when it runs, not
                            // when it is created. BeginInvoke queues the flag flip on the UI
                            // dispatcher, so it happens after the current handler returns rather
                            // than inside it.
                            var callMethod = new Action(() => this.ChangeSelectedMenu(this.MainMenuViewModel.SelectedMenu, reSelectMenuModel)); ;
                            this.mainThreadDispatcher.BeginInvoke(callMethod);

                            // Returning here leaves the old page running and visible, because the
                            // stop and hide steps below are skipped.
                            return;
                        }
                    }
                }


                // The outgoing page's service is stopped and the page hidden before the new page
                // is assigned and started.
                this.SelectedConfigViewModel.StopService();
                this.SelectedConfigViewModel.IsVisible = false;

            }

            // Going through the property raises SelectedConfigViewModel's change notification,
            // which swaps the displayed page.
            SelectedConfigViewModel = newConfigViewModel;

            // The value is null only when there was no previous page and the key was unknown.
            if (this.SelectedConfigViewModel != null)
            {
                this.SelectedConfigViewModel.StartService();
                this.SelectedConfigViewModel.IsVisible = true;
            }
        }

        /// <summary>
        /// Both menu models must be non-null, because each is dereferenced without a check.
        /// </summary>
        private void ChangeSelectedMenu(MainMenuModel oldMenu, MainMenuModel newMenu)
        {
            oldMenu.IsSelected = false;
            newMenu.IsSelected = true;
        }

        /// <summary>
        /// Unboxes the message payload; a payload that is not a bool makes the cast throw.
        /// </summary>
        private void LayoutFullScreen(Message message)
        {
            bool val = (bool)message.Payload;
            this.IsUnCheckedFullScreen = val;
        }

        /// <summary>
        /// Unboxes the payload into IsInProgressDevOption; a payload that is not a bool makes the
        /// cast throw.
        /// </summary>
        private void EvtIsInProgressDevOption(Message message)
        {
            bool val = (bool)message.Payload;
            this.IsInProgressDevOption = val;
        }

        /// <summary>
        /// Each read builds a new command, which hands the Escape action to the layout page's edit
        /// view model.
        /// </summary>
        public RelayCommand EscFullScreenCommand
        {
            get
            {
                return new RelayCommand(this.EscFullScreenCommandExecute);
            }
        }

        private void EscFullScreenCommandExecute()
        {
            this.LayoutManagementViewModel.EditLayoutViewModel.EscFullScreenCommandExecute();
        }


        /// <summary>
        /// The UIElement parameter is ignored; the command always runs the full close sequence.
        /// </summary>
        public ICommand MainWindowCloseCommand
        {
            get { return new RelayCommand<UIElement>(ui => this.MainWindowCloseExecute()); }
        }

        /// <summary>
        /// The order matters: the exit request goes out through IConfigMan first, then Exit stops
        /// the page and calls IConfigurationMan.Exit, and Environment.Exit(0) ends the process, so
        /// no code after it runs.
        /// </summary>
        public void MainWindowCloseExecute()
        {
            this.IConfigMan.RequestCall(REQ_TYPE.CHANGE_CONFIG_MODE, SUB_REQ_TYPE.CONFIG_EXIT, null);
            Exit(true);
            System.Environment.Exit( 0 );
        }
        
        /// <summary>
        /// Set to true only while EasyGuideExecute runs, so any ChangeConfigView call made
        /// meanwhile skips the unsaved-changes prompt.
        /// </summary>
        private bool isModeChanging = false;
        public ICommand EasyGuideCommand
        {
            // Passes the current mode; EasyGuideExecute sets the opposite. For example, with
            // isEasyGuideMode false, the command passes false and IsEasyGuideMode becomes true.
            get { return new RelayCommand(() => EasyGuideExecute(isEasyGuideMode)); }
        }

        /// <summary>
        /// Toggles easy-guide mode and points the menu at Registration / DeviceRegistration. If
        /// "Map / Layout" is selected with unsaved changes, the user is asked first; a refusal
        /// re-assigns the same mode, which still pushes it to the menu and the page and raises the
        /// notification.
        /// </summary>
        public void EasyGuideExecute(bool isEasyGuide)
        {
            
            isModeChanging = true;

            // The cast on the next line assumes that a selected menu named "Map / Layout" always
            // means SelectedConfigViewModel is the LayoutManagementViewModel instance.
            if (this.MainMenuViewModel.SelectedMenu.FullMenuName == "Map / Layout")
            {
                LayoutManagementViewModel layoutView = (LayoutManagementViewModel)SelectedConfigViewModel;
                EditLayoutViewModel editLayoutView = layoutView.EditLayoutViewModel;

                // Only the layout page is checked for modifications here; on any other page, the
                // mode toggles without a prompt.
                if (this.SelectedConfigViewModel.CheckModification())
                {
                    var message = new TwoBtnMessageViewModel();
                    message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONTINUE_WITHOUT_APPLY_CHANGES");
                    message.MessageType = IMAGE_TYPE.INFO_ICON;

                    // true means drop the changes and switch the mode; false keeps the current
                    // mode.
                    bool isChanged = (bool)this.dialog.ShowDialog(this, message);
                    if (isChanged)
                    {
                        // The same three steps run in all three accepting branches: select
                        // Registration / DeviceRegistration, flip the mode, then clear IsSelected
                        // on whatever SelectedMenu is afterwards. Both menu lookups must succeed,
                        // because their results are dereferenced directly.
                        this.MainMenuViewModel.TopMenu.ToList<MainMenuModel>().Find(m => m.FullMenuName.Equals("Registration")).SubMenus.ToList<MainMenuModel>().Find(sm => sm.FullMenuName.Equals("DeviceRegistration")).IsSelected = true;
                        this.IsEasyGuideMode = !isEasyGuide;
                        if (this.MainMenuViewModel.SelectedMenu != null)
                        {
                            this.MainMenuViewModel.SelectedMenu.IsSelected = false;
                        }
                    }
                    else
                    {
                        this.IsEasyGuideMode = isEasyGuide;
                    }
                }
                else
                {
                    this.MainMenuViewModel.TopMenu.ToList<MainMenuModel>().Find(m => m.FullMenuName.Equals("Registration")).SubMenus.ToList<MainMenuModel>().Find(sm => sm.FullMenuName.Equals("DeviceRegistration")).IsSelected = true;
                    this.IsEasyGuideMode = !isEasyGuide;
                    if (this.MainMenuViewModel.SelectedMenu != null)
                    {
                        this.MainMenuViewModel.SelectedMenu.IsSelected = false;
                    }

                }
            }
            else
            {
                this.MainMenuViewModel.TopMenu.ToList<MainMenuModel>().Find(m => m.FullMenuName.Equals("Registration")).SubMenus.ToList<MainMenuModel>().Find(sm => sm.FullMenuName.Equals("DeviceRegistration")).IsSelected = true;
                this.IsEasyGuideMode = !isEasyGuide;
                if (this.MainMenuViewModel.SelectedMenu != null)
                {
                    this.MainMenuViewModel.SelectedMenu.IsSelected = false;
                }
            }

            // The flag is reset on normal completion, so later page switches prompt for unsaved
            // changes again.
            isModeChanging = false;
        }

        /// <summary>
        /// Captured once in the constructor and used only to queue the menu re-selection from
        /// ChangeConfigView.
        /// </summary>
        private Dispatcher mainThreadDispatcher = null;
        /// <summary>
        /// A one-shot, one-minute limit for the loading flag; the IsLoading setter starts and stops
        /// it.
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// Clears the logout flag so that closing the window prompts for confirmation again, then
        /// passes the name to the header.
        /// </summary>
        public void SetLogInUser( string strLogInUser )
        {
            m_bLogoutIng = false;
            headerViewModel.SetLogInUserName( strLogInUser );
        }

        /// <summary>
        /// Handles the window's closing event. After Exit has set m_bLogoutIng, the window closes
        /// without a prompt. Otherwise the user confirms: No sets e.Cancel to keep the window open,
        /// and Yes runs MainWindowCloseExecute, which ends the process.
        /// </summary>
        public void CloseView( object sender, System.ComponentModel.CancelEventArgs e )
        {
            if( m_bLogoutIng == false )
            {
                TwoBtnMessageViewModel message = new TwoBtnMessageViewModel();
                // This prompt takes its text from CommonLib's Language instance rather than
                // TranslationManager, and resolves the dialog service from the container instead
                // of using the injected one.
                message.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_EXIT_CONFIGMANAGER");
                message.MessageType = ConfigurationManager.Infrastructure.IMAGE_TYPE.WARNING_ICON;

                if ((bool)App.GetContainer().Resolve<IDialogService>().ShowDialog(this, message) == false)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    this.MainWindowCloseExecute();
                }
            }
        }

        /// <summary>
        /// Marks logout in progress so CloseView stops prompting, then tears down the current page
        /// in the same order as a page switch. It also clears both the page and the menu selection,
        /// so a later ChangeConfigView starts with no selection.
        /// </summary>
        public void Exit(bool bAppOnOff)
        {
            m_bLogoutIng = true;

            if (this.SelectedConfigViewModel != null)
            {
                this.SelectedConfigViewModel.StopService();
                this.SelectedConfigViewModel.IsVisible = false;
                this.SelectedConfigViewModel = null;
                this.mainMenuViewModel.SelectedMenu = null;
            }

            // Re-resolves the interface from the container, replacing whatever SetInterface
            // stored, and then calls its Exit with the caller's flag.
            this.IConfigMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.IConfigMan.Exit(bAppOnOff);
        }

        /// <summary>
        /// Does nothing until IConfigMan has been set by SetInterface or Exit.
        /// </summary>
        public void Restart(bool bAppOnOff)
        {
            if (this.IConfigMan != null)
                this.IConfigMan.Restart(bAppOnOff);
        }


        #region Fields

        /// <summary>
        /// Injected services; the messenger is only used for registration in the constructor.
        /// </summary>
        private IMessengerService messenger = null;
        private IDialogService dialog = null;

        private HeaderViewModel headerViewModel;

        MainMenuViewModel mainMenuViewModel;

        ConfigViewModel selectedConfigViewModel;
        /// <summary>
        /// Set by SetInterface and replaced in Exit; MainWindowCloseExecute needs it to be
        /// non-null.
        /// </summary>
        private IConfigurationMan IConfigMan = null;

        /// <summary>
        /// true after Exit and false after SetLogInUser; CloseView prompts only while it is false.
        /// </summary>
        private bool m_bLogoutIng = false;

        /// <summary>
        /// Backing field for IsEasyGuideMode; EasyGuideCommand reads it to decide which way to
        /// toggle.
        /// </summary>
        protected bool isEasyGuideMode = false;

        /// <summary>
        /// Starts as true, so the option dialog is allowed until IsAdminUser is set to false.
        /// </summary>
        private bool isAdminUser = true;

        protected bool isLoading = false;

        /// <summary>
        /// Starts as true until a LayoutFullScreen message sets it.
        /// </summary>
        private bool isUnCheckedFullScreen = true;

        private bool isInProgressDevOption = false;

        #endregion // Fields
    }
}
