using System.Drawing;

namespace CustomControls
{
    /// <summary>
    /// A row of CustomListBox: its text in TextColor, after the image ImageIndex (-1 for none).
    /// </summary>
    public class CustomListBoxItem
    {
        public string Text = "";
        public string SecondText;
        public Color TextColor = Color.Black;
        public int ImageIndex = -1;

        public override string ToString()
        {
            return Text;
        }
    }
}
