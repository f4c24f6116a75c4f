using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// A question with OK and Cancel; its DataContext is a TwoBtnMessageViewModel.
    /// </summary>
    public partial class TwoBtnMessageView : Window
    {
        public TwoBtnMessageView()
        {
            InitializeComponent();
        }
    }
}
