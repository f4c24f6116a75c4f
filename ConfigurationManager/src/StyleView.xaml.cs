using CommonLib;
using LogLib;
using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager
{
    /// <summary>
    /// StyleView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StyleView : Window
    {
        /// <summary>
        /// Window with an empty layout; only loads its XAML.
        /// </summary>
        public StyleView()
        {
            InitializeComponent();
        }
    }
}
