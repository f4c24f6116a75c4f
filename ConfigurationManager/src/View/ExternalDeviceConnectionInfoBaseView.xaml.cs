/*
 * Container view whose nested connection-info view the registration page reaches into for its IP
 * box; the constructor only loads its XAML.
 */
using System.Windows.Controls;
using System.Windows.Forms.Integration;

using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
	/// <summary>
	/// ExternalDeviceConnectionInfoBaseView.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ExternalDeviceConnectionInfoBaseView : UserControl
	{
		public ExternalDeviceConnectionInfoBaseView()
		{
			this.InitializeComponent();
		}
	}
}
