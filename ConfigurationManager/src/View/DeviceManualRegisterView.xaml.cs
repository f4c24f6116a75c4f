using System.Windows.Controls;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Unity;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The manual registration popup, its DataContext a DeviceManualRegisterViewModel. Register asks
    /// for the typed address ("ReqGetIPAddrForRegister"); this view answers with its IP box while
    /// it is on screen.
    /// </summary>
    public partial class DeviceManualRegisterView : UserControl
    {
        IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>();

        public DeviceManualRegisterView()
        {
            InitializeComponent();
            Loaded += (s, e) => messenger.Messenger.Register<Message>("ReqGetIPAddrForRegister", ReqGetIPAddrForRegister);
            Unloaded += (s, e) => messenger.Messenger.DeRegister(this);
        }

        private void ReqGetIPAddrForRegister(Message message)
        {
            messenger.ResGetIPAddrForRegister(DeviceConnectionInfoView.IPInputBox.Text);
        }
    }
}
