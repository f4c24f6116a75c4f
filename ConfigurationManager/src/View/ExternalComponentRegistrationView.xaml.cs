/*
 * Code-behind for a registration page that keeps the IP text boxes of two embedded connection-info
 * views in step with messenger traffic and user clicks. At construction it registers handlers on a
 * shared messenger. They fill the base view's IP box from a selected recorder, answer requests for
 * that box's current text, and show or collapse its host. The add-device checkbox and the close
 * button switch between the two views: while the add panel is open the base IP host is disabled,
 * and closing it clears the register view's IP and re-enables the base host. A tree selection is
 * pushed into the view model's SelectedUnit.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Unity;
using CommonLib.Channels;

using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.View
{
	/// <summary>
	/// ExternalComponentRegistrationView.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ExternalComponentRegistrationView : UserControl
	{
		/// <summary>
		/// Resolved from the application container by the field initializer, which runs before the
		/// constructor body, so the Register calls there can use it.
		/// </summary>
		IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>();

		public ExternalComponentRegistrationView()
		{
			this.InitializeComponent();
			this.messenger.Messenger.Register<Message>("SelectedExUnitChanged", this.SelectedExUnitChanged);
			this.messenger.Messenger.Register<Message>("ReqGetIPAddrForExModify", this.ReqGetIPAddrForExModify);
			this.messenger.Messenger.Register<Message>("EnableIPAddrBox", this.EnableIPAddrBox);
			this.messenger.Messenger.Register<Message>("DisableIPAddrBox", this.DisableIPAddrBox);

			// Only a string-array payload is acted on; any other payload is ignored.
			messenger.Messenger.Register<Message>("ChangeConfigView", e =>
			{
				var str = e.Payload as string[];
				if (str != null)
					this.ChangeConfigView(str);
			});
		}

		void ChangeConfigView(string[] selectedMenu)
		{
			// Short-circuit order matters: the second entry is read only when the first is not
			// this page, so the array then needs at least two entries.
			if (selectedMenu[0].Equals("ExternalComponentRegistration") || selectedMenu[1].Equals("ExternalComponentRegistration"))
			{
				chkAddDevice.IsChecked = false;
			}
		}

		/// <summary>
		/// 등록화면에서 IP를 넣어준다
		/// </summary>
		/// <param name="message"></param>
		void SelectedExUnitChanged(Message message)
		{
			// Only a recorder unit fills the box, using its CLIENT address entry; other unit types
			// leave the current text unchanged.
			UnitModel param = (UnitModel)message.Payload;
			if (param != null && param.UnitType == typeof(Recorder))
			{
				Recorder sd = (Recorder)param.Unit;
				this.ExternalDeviceConnectionInfoBaseView.ExternalDeviceConnectionInfoView.IPInputBox.Text = sd.NetInfo.m_lstAddress[CommonLib.ADDRESS_TYPE.CLIENT];
			}
		}

		/// <summary>
		/// IP를 변경할때에 처음상태의 IP를 체크하기 위해서 현재의 IP값을 건네준다.
		/// </summary>
		/// <param name="message"></param>
		void ReqGetIPAddrForExModify(Message message)
		{
			// The reply carries the text as it stands now, so a requester can compare it with the
			// edited value later.
			this.messenger.ResGetIPAddrForExModify(this.ExternalDeviceConnectionInfoBaseView.ExternalDeviceConnectionInfoView.IPInputBox.Text);
		}

		private void chkAddDevice_Click(object sender, RoutedEventArgs e)
		{
			// While the add panel is open, the base view's IP box stays disabled; unchecking closes
			// the panel and re-enables it.
			this.ExternalDeviceConnectionInfoBaseView.ExternalDeviceConnectionInfoView.IPInputBoxHost.IsEnabled = this.chkAddDevice.IsChecked != true;
		}

		/// <summary>
		/// The device, camera, input or output chosen in the tree is the one the page edits.
		/// </summary>
		private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Both casts must succeed; a selection that is not a UnitModel, or a missing view
			// model, leaves SelectedUnit unchanged.
			ExternalComponentRegistrationViewModel viewModel = DataContext as ExternalComponentRegistrationViewModel;
			UnitModel unit = e.NewValue as UnitModel;
			if (viewModel != null && unit != null)
				viewModel.SelectedUnit = unit;
		}

		private void btnCloseAddDevice_Click(object sender, RoutedEventArgs e)
		{
			// Setting IsChecked in code does not raise Click, so the host is re-enabled explicitly
			// below instead of relying on chkAddDevice_Click.
			this.chkAddDevice.IsChecked = false;
			this.ExternalDeviceRegisterView.ExternalDeviceConnectionInfoView.IPInputBox.Text = "";
			this.ExternalDeviceConnectionInfoBaseView.ExternalDeviceConnectionInfoView.IPInputBoxHost.IsEnabled = true;
		}

		void EnableIPAddrBox(Message message)
		{
			// Visibility is handled separately from the IsEnabled state that the add-device
			// checkbox sets, so each message leaves that state as it is.
			this.ExternalDeviceConnectionInfoBaseView.ExternalDeviceConnectionInfoView.IPInputBoxHost.Visibility = Visibility.Visible;
		}

		void DisableIPAddrBox(Message message)
		{
			this.ExternalDeviceConnectionInfoBaseView.ExternalDeviceConnectionInfoView.IPInputBoxHost.Visibility = Visibility.Collapsed;
		}
	}
}
