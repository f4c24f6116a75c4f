/*
 * Holds three check-box flags for a settings dialog. Only IsCheckedIPS is loaded from
 * CommonLib.INI_VALUE and written back to it, on OK.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Unity;
using System.Windows;
using System.Windows.Input;


namespace ConfigurationManager.ViewModel
{
    public class SetIniValueViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;

        private bool isCheckedEventLog;
        private bool isCheckedLog;
        private bool isCheckedIPS;

        public SetIniValueViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();

            messenger = App.GetContainer().Resolve<IMessengerService>();

            // The IPS box starts from the current DISPLAY_IPS value. The other two boxes start
            // unchecked.
            IsCheckedIPS = CommonLib.INI_VALUE.DISPLAY_IPS;
        }

        public bool IsCheckedEventLog
        {
            get
            {
                return isCheckedEventLog;
            }

            set
            {
                isCheckedEventLog = value;

                RaisePropertyChanged("IsCheckedEventLog");
            }
        }

        public bool IsCheckedLog
        {
            get
            {
                return isCheckedLog;
            }

            set
            {
                isCheckedLog = value;

                RaisePropertyChanged("IsCheckedLog");
            }
        }

        public bool IsCheckedIPS
        {
            get
            {
                return isCheckedIPS;
            }

            set
            {
                isCheckedIPS = value;

                RaisePropertyChanged("IsCheckedIPS");
            }
        }

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<Window>((window) => OKExecute(window));
            }
        }

        /// <summary>
        /// Copies the single IPS check box into both DISPLAY_IPS and SETUP_FPS_FRAMERATE. The
        /// event-log and log boxes are not written anywhere. The window then closes with
        /// DialogResult true.
        /// </summary>
        private void OKExecute(Window messageWindow)
        {
            CommonLib.INI_VALUE.DISPLAY_IPS = IsCheckedIPS;
            CommonLib.INI_VALUE.SETUP_FPS_FRAMERATE = IsCheckedIPS;
        
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }
    }
}
