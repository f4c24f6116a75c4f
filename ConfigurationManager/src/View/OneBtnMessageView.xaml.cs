using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// A message with one button; its DataContext is a OneBtnMessageViewModel.
    /// </summary>
    public partial class OneBtnMessageView : Window
    {
        public OneBtnMessageView()
        {
            InitializeComponent();
        }
    }
}
