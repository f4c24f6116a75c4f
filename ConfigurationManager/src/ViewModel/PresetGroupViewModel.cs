using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The preset group popup of the preset page: the camera's presets and the groups the
    /// server last sent for it.
    /// </summary>
    public class PresetGroupViewModel : ObservableObject
    {
        static PresetGroupViewModel instance;

        private readonly IMessengerService messenger;
        private PtzCtrlModel selectedCameraptzCtrl;
        private PresetGroupCtrl presetGroup;

        private PresetGroupViewModel()
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
        }

        public static PresetGroupViewModel Instance
        {
            get
            {
                if (instance == null) instance = new PresetGroupViewModel();
                return instance;
            }
        }

        public PtzCtrlModel SelectedCameraptzCtrl
        {
            get { return selectedCameraptzCtrl; }
            set { selectedCameraptzCtrl = value; RaisePropertyChanged("SelectedCameraptzCtrl"); }
        }

        public PresetGroupCtrl PresetGroup
        {
            get { return presetGroup; }
            set { presetGroup = value; RaisePropertyChanged("PresetGroup"); }
        }

        /// <summary>
        /// Takes the preset groups the server sends from now on.
        /// </summary>
        public void StartService()
        {
            messenger.Messenger.DeRegister(this);
            messenger.Messenger.Register<Message>("GetPresetGroup", m => PresetGroup = m.Payload as PresetGroupCtrl);
        }
    }
}
