using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// How the icons of a map show; its DataContext is a MapIconSettingViewModel.
    /// </summary>
    public partial class MapIconSettingView : Window
    {
        public MapIconSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK closes the window with a true result; the caller then reads the view model.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
