using System.Drawing;
using System.Windows.Forms;

namespace CommonMessageForms
{
    /// <summary>
    /// Borderless dialog with its own title bar: the title on the left, a close box on the right.
    /// Dragging the bar moves the form. The close box calls CloseTitle and the Enter key
    /// CloseTitleByEnter, which the dialogs override.
    /// </summary>
    public class BaseForm : Form
    {
        /// <summary>
        /// The screen the dialog is centred on when it loads; null means the primary screen.
        /// </summary>
        public Screen ParentScreeen;

        protected Panel titleBar;
        private Label m_lbTitle;
        private Label m_lbClose;
        private Point m_ptDrag;

        public BaseForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            BackColor = Color.FromArgb(205, 205, 205);
            KeyPreview = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            titleBar = new Panel { Location = new Point(0, 0), Size = new Size(Width, 33), BackColor = Color.FromArgb(60, 60, 60), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            m_lbTitle = new Label { AutoSize = true, Location = new Point(10, 10), ForeColor = Color.White, Font = new Font(CommonLib.CommUtil.GetDefaultFont(), 9F, FontStyle.Bold) };
            m_lbClose = new Label { AutoSize = true, Text = "X", Location = new Point(titleBar.Width - 20, 10), ForeColor = Color.White, Anchor = AnchorStyles.Top | AnchorStyles.Right, Cursor = Cursors.Hand };
            m_lbClose.Click += (s, e) => CloseTitle();
            foreach (Control ctrl in new Control[] { titleBar, m_lbTitle })
            {
                ctrl.MouseDown += (s, e) => m_ptDrag = e.Location;
                ctrl.MouseMove += TitleBar_MouseMove;
            }
            titleBar.Controls.Add(m_lbTitle);
            titleBar.Controls.Add(m_lbClose);
            Controls.Add(titleBar);
        }

        public string TitleText
        {
            get { return m_lbTitle.Text; }
            set { m_lbTitle.Text = value; }
        }

        /// <summary>
        /// The close box: Cancel.
        /// </summary>
        public virtual void CloseTitle()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The Enter key; a dialog that does not override it ignores the key.
        /// </summary>
        public virtual void CloseTitleByEnter()
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                CloseTitleByEnter();
            base.OnKeyDown(e);
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                Location = new Point(Left + e.X - m_ptDrag.X, Top + e.Y - m_ptDrag.Y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, Width - 1, Height - 1);
        }
    }
}
