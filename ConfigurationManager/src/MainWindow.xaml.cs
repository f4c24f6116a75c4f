using System.ComponentModel;
using System.Windows;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager
{
    /// <summary>
    /// The main window: header, menu, the page chosen in the menu and the loading overlay.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The menu entry chosen in the tree becomes the menu's selection, which switches the page.
        /// </summary>
        private void Menu_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MainMenuModel menu = e.NewValue as MainMenuModel;
            if (menu != null)
                ((MainWindowViewModel)DataContext).MainMenuViewModel.SelectedMenu = menu;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ((MainWindowViewModel)DataContext).CloseView(sender, e);
        }
    }
}
