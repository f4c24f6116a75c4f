using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The new name of a map icon; its DataContext is a MapAddIconViewModel.
    /// </summary>
    public partial class MapChangeIconNameView : Window
    {
        public MapChangeIconNameView()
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
