using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonCustomControlLib
{
    /// <summary>
    /// IPv4 address box: four number fields of 0..255 between dots. Text joins the fields with
    /// dots, so an empty box reads "..."; setting Text splits it at the dots into the fields. A dot
    /// typed in a field moves to the next one.
    /// </summary>
    public class CustomIPInputBoxEx : UserControl
    {
        private TextBox[] m_txtOctet = new TextBox[4];
        private Label[] m_lbDot = new Label[3];
        private Image[] m_BackgroundImageSet;
        private Color[] m_ForeColorSet;

        public event EventHandler OnClickIPTextBox;

        public CustomIPInputBoxEx()
        {
            SuspendLayout();
            for (int i = 0; i < 4; i++)
            {
                TextBox txtOctet = new TextBox { BorderStyle = BorderStyle.None, MaxLength = 3, TextAlign = HorizontalAlignment.Center, Tag = i };
                txtOctet.KeyPress += Octet_KeyPress;
                txtOctet.TextChanged += Octet_TextChanged;
                txtOctet.MouseDown += (s, e) => { if (OnClickIPTextBox != null) OnClickIPTextBox(this, EventArgs.Empty); };
                m_txtOctet[i] = txtOctet;
                Controls.Add(txtOctet);
                if (i < 3)
                {
                    m_lbDot[i] = new Label { Text = ".", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.Transparent };
                    Controls.Add(m_lbDot[i]);
                }
            }
            ResumeLayout();
        }

        public override string Text
        {
            get { return string.Join(".", Array.ConvertAll(m_txtOctet, t => t.Text)); }
            set
            {
                string[] arrPart = (value ?? "").Split('.');
                for (int i = 0; i < 4; i++)
                    m_txtOctet[i].Text = (i < arrPart.Length) ? arrPart[i] : "";
            }
        }

        /// <summary>
        /// Left, centre and right parts of the frame, each a strip of four frames of which the
        /// first is drawn.
        /// </summary>
        public Image[] BackgroundImageSet
        {
            get { return m_BackgroundImageSet; }
            set { m_BackgroundImageSet = value; Invalidate(); }
        }

        /// <summary>
        /// The first colour is the text colour.
        /// </summary>
        public Color[] ForeColorSet
        {
            get { return m_ForeColorSet; }
            set
            {
                m_ForeColorSet = value;
                foreach (TextBox txtOctet in m_txtOctet)
                    txtOctet.ForeColor = value[0];
            }
        }

        /// <summary>
        /// The skin preset of the screen that owns the box; 0 draws BackgroundImageSet as given.
        /// </summary>
        public int Style { get; set; }

        private void Octet_KeyPress(object sender, KeyPressEventArgs e)
        {
            int nIndex = (int)((TextBox)sender).Tag;
            if (e.KeyChar == '.' && nIndex < 3)
                m_txtOctet[nIndex + 1].Focus();
            e.Handled = !char.IsDigit(e.KeyChar) && e.KeyChar != '\b';
        }

        /// <summary>
        /// A field above 255 becomes 255.
        /// </summary>
        private void Octet_TextChanged(object sender, EventArgs e)
        {
            TextBox txtOctet = (TextBox)sender;
            int nValue;
            if (int.TryParse(txtOctet.Text, out nValue) && nValue > 255)
                txtOctet.Text = "255";
            OnTextChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int nDot = 6, nField = (Width - 6 - nDot * 3) / 4, nHeight = Font.Height;
            for (int i = 0; i < 4; i++)
            {
                m_txtOctet[i].SetBounds(3 + i * (nField + nDot), (Height - nHeight) / 2, nField, nHeight);
                if (i < 3)
                    m_lbDot[i].SetBounds(m_txtOctet[i].Right, 0, nDot, Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image[] set = m_BackgroundImageSet;
            if (set == null || set.Length < 3 || set[0] == null || set[1] == null || set[2] == null)
                return;
            int nLeft = set[0].Width / 4, nRight = set[2].Width / 4;
            CustomButtonEx.DrawFrame(e.Graphics, set[0], 0, new Rectangle(0, 0, nLeft, Height));
            CustomButtonEx.DrawFrame(e.Graphics, set[1], 0, new Rectangle(nLeft, 0, Width - nLeft - nRight, Height));
            CustomButtonEx.DrawFrame(e.Graphics, set[2], 0, new Rectangle(Width - nRight, 0, nRight, Height));
        }
    }
}
