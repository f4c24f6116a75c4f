/*
 * Code-behind for the device registration form that answers messenger requests for its IP text and
 * clears that text on refresh. The static flag means only the first instance ever constructed
 * registers the two handlers. Those handlers then stay bound to that first instance's text box,
 * even if later instances are created.
 */
using System.Windows.Controls;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using Unity;

namespace ConfigurationManager.View
{
	/// <summary>
	/// ExternalDeviceRegisterView.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ExternalDeviceRegisterView : UserControl
	{
		/// <summary>
		/// Shared by all instances and never reset, so registration happens once per process.
		/// </summary>
		static bool isRegistered = false;
		IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>();

		public ExternalDeviceRegisterView()
		{
			this.InitializeComponent();
			if (isRegistered == false)
			{
				isRegistered = true;
				this.messenger.Messenger.Register<Message>("ReqGetIPAddrForExRegister", this.ReqGetIPAddrForExRegister);
				this.messenger.Messenger.Register<Message>("ReqInitPAddrForRefresh", this.ReqInitPAddrForRefresh);
			}
		}

		private void ReqGetIPAddrForExRegister(Message message)
		{
			this.messenger.ResGetIPAddrForExRegister(this.ExternalDeviceConnectionInfoView.IPInputBox.Text);
		}

		private void ReqInitPAddrForRefresh(Message message)
		{
			this.ExternalDeviceConnectionInfoView.IPInputBox.Text = "";
		}
	}
}
