/*
 * Code-behind for a find-object window whose only logic lets the user drag the window by pressing
 * the left mouse button on a border.
 */
using CommonLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ConfigurationManager
{
    /// <summary>
    /// FindObjectView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindObjectView : Window
    {
        public FindObjectView()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			this.DragMove();
        }
    }
}
