/*
 * Keeps one shared instance holding the media gateway the popup works through and the last IP
 * install result. StartService subscribes to EvtDeviceIPInstall and stores each payload as
 * LastResult, and StopService deregisters this object from the messenger.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The IP install popup of the device scan: the media gateway it works through, and the
    /// last install result the server reported.
    /// </summary>
    public class IPInstallViewModel : ObservableObject
    {
        static IPInstallViewModel instance;

        private readonly IMessengerService messenger;
        private UnitModel selectedMG;
        private EventObj lastResult;

        private IPInstallViewModel()
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
        }

        public static IPInstallViewModel Instance
        {
            get
            {
                // Created on the first read, without a lock, and every later read gets the same
                // instance.
                if (instance == null) instance = new IPInstallViewModel();
                return instance;
            }
        }

        public UnitModel SelectedMG
        {
            get { return selectedMG; }
            set { selectedMG = value; RaisePropertyChanged("SelectedMG"); }
        }

        public EventObj LastResult
        {
            get { return lastResult; }
            set { lastResult = value; RaisePropertyChanged("LastResult"); }
        }

        public void StartService()
        {
            // StartService may run more than once, so it deregisters before it registers.
            messenger.Messenger.DeRegister(this);
            // A payload that is not an EventObj sets LastResult to null, through the as cast.
            messenger.Messenger.Register<Message>("EvtDeviceIPInstall", m => LastResult = m.Payload as EventObj);
        }

        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }
    }
}
