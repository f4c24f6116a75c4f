using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The name and image of a new map icon; its DataContext is a MapAddIconViewModel.
    /// </summary>
    public partial class MapAddIconView : Window
    {
        public MapAddIconView()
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
