using System.Windows.Forms;

namespace CommonCustomControlLib
{
    /// <summary>
    /// The panel that fills a main window and holds the docked viewers.
    /// </summary>
    public class DockPanel : Panel
    {
        public DockPanel()
        {
            Dock = DockStyle.Fill;
        }
    }
}
