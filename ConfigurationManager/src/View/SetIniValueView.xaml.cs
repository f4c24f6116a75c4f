using System.Windows;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The display settings; its DataContext is a SetIniValueViewModel.
    /// </summary>
    public partial class SetIniValueView : Window
    {
        public SetIniValueView()
        {
            InitializeComponent();
        }
    }
}
