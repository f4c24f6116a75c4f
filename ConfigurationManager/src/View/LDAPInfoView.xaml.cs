using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using CommonLib;


namespace ConfigurationManager.View
{
    /// <summary>
    /// LDAPInfoView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LDAPInfoView : UserControl
    {
        

        public LDAPInfoView()
        {

            // The password box, grid and time picker are all declared in the markup; the
            // code-behind only loads it.
            InitializeComponent();
        }
    }
}
