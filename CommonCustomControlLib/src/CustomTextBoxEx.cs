using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonCustomControlLib
{
    /// <summary>
    /// A borderless text box on a panel that draws its background. With the Transparent style the
    /// panel shows its parent's colour darkened by BackAlpha (0..255). CharacterSet, when not
    /// empty, lists the only characters typing may enter; UpperCaseOnly raises what is typed.
    /// </summary>
    public class CustomTextBox : Panel
    {
        public enum TextBoxStyle
        {
            Basic,
            Transparent,
        }

        protected TextBox m_txtBox = new TextBox { BorderStyle = BorderStyle.None };
        private TextBoxStyle m_nStyle;
        private short m_nBackAlpha;
        private int m_nHorizontalMargin;

        public string CharacterSet { get; set; } = "";
        public bool UpperCaseOnly { get; set; }

        public CustomTextBox()
        {
            Controls.Add(m_txtBox);
            m_txtBox.KeyPress += TextBox_KeyPress;
            m_txtBox.TextChanged += (s, e) => OnTextChanged(e);
        }

        public override string Text
        {
            get { return m_txtBox.Text; }
            set { m_txtBox.Text = value; }
        }

        public TextBoxStyle Style
        {
            get { return m_nStyle; }
            set { m_nStyle = value; UpdateBackColor(); }
        }

        public short BackAlpha
        {
            get { return m_nBackAlpha; }
            set { m_nBackAlpha = value; UpdateBackColor(); }
        }

        public int HorizontalMargin
        {
            get { return m_nHorizontalMargin; }
            set { m_nHorizontalMargin = value; PlaceTextBox(); }
        }

        public int MaxLength { get { return m_txtBox.MaxLength; } set { m_txtBox.MaxLength = value; } }
        public bool MultiLine { get { return m_txtBox.Multiline; } set { m_txtBox.Multiline = value; PlaceTextBox(); } }
        public char PasswordChar { get { return m_txtBox.PasswordChar; } set { m_txtBox.PasswordChar = value; } }
        public bool ReadOnly { get { return m_txtBox.ReadOnly; } set { m_txtBox.ReadOnly = value; } }
        public bool ShortcutsEnabled { get { return m_txtBox.ShortcutsEnabled; } set { m_txtBox.ShortcutsEnabled = value; } }
        public HorizontalAlignment TextAlign { get { return m_txtBox.TextAlign; } set { m_txtBox.TextAlign = value; } }
        public bool UseSystemPasswordChar { get { return m_txtBox.UseSystemPasswordChar; } set { m_txtBox.UseSystemPasswordChar = value; } }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            PlaceTextBox();
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            UpdateBackColor();
        }

        private void PlaceTextBox()
        {
            int nHeight = m_txtBox.Multiline ? Height : m_txtBox.PreferredHeight;
            m_txtBox.SetBounds(m_nHorizontalMargin, (Height - nHeight) / 2, Math.Max(1, Width - 2 * m_nHorizontalMargin), nHeight);
        }

        private void UpdateBackColor()
        {
            Color back = (m_nStyle == TextBoxStyle.Transparent && Parent != null) ? Parent.BackColor : SystemColors.Window;
            int nKeep = 255 - Math.Max((short)0, Math.Min((short)255, m_nBackAlpha));
            BackColor = m_txtBox.BackColor = Color.FromArgb(back.R * nKeep / 255, back.G * nKeep / 255, back.B * nKeep / 255);
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
                return;
            if (UpperCaseOnly)
                e.KeyChar = char.ToUpper(e.KeyChar);
            if (CharacterSet.Length > 0 && CharacterSet.IndexOf(e.KeyChar) < 0)
                e.Handled = true;
        }
    }

    /// <summary>
    /// The text box the panels place.
    /// </summary>
    public class CustomTextBoxEx : CustomTextBox
    {
    }
}
