using System.Windows.Controls;

namespace ConfigurationManager.View
{
	/// <summary>
	/// ExternalDeviceConnectionInfoView.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ExternalDeviceConnectionInfoView : UserControl
	{
		/// <summary>
		/// Holds IPInputBox and IPInputBoxHost, which parent views read, clear and toggle.
		/// </summary>
		public ExternalDeviceConnectionInfoView()
		{
			this.InitializeComponent();
		}
	}
}
