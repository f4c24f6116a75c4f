/*
 * Hosts the LDAP registration control; LDAPInfoClose handles the close event of the LDAP info part
 * by unchecking the AddLDAP toggle declared in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ConfigurationManager.View
{
    /// <summary>
    /// LDAPRegistrationView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LDAPRegistrationView : UserControl
    {
        public LDAPRegistrationView()
        {
            InitializeComponent();
        }

        private void LDAPInfoClose(object sender, RoutedEventArgs e)
        {
            AddLDAP.IsChecked = false;
        }
    }
}
