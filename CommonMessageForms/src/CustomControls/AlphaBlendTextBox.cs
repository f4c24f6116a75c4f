using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
    /// <summary>
    /// Text box whose background may let what lies behind it show: BackAlpha is the opacity of
    /// the back colour, 255 opaque, 0 fully see-through.
    /// </summary>
    public class AlphaBlendTextBox : TextBox
    {
        private int m_nBackAlpha = 255;

        public AlphaBlendTextBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public int BackAlpha
        {
            get { return m_nBackAlpha; }
            set
            {
                m_nBackAlpha = value;
                base.BackColor = Color.FromArgb(m_nBackAlpha, base.BackColor);
            }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = Color.FromArgb(m_nBackAlpha, value); }
        }
    }
}
