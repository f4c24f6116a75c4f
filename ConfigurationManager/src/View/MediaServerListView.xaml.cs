using System.Windows.Controls;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The recording server page: the servers and the disks of the chosen one; its DataContext is
    /// the MediaServerListViewModel.
    /// </summary>
    public partial class MediaServerListView : UserControl
    {
        public MediaServerListView()
        {
            InitializeComponent();
        }
    }
}
