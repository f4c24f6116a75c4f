using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CommonMessageForms
{
    /// <summary>
    /// Find box of the trees: the text and a previous and a next button, each handing the text to
    /// FindNode (IsDown true for next). Enter finds the next; closing raises CloseForm.
    /// </summary>
    public class FindForm : BaseForm
    {
        public delegate void OnFind(bool IsDown, string text);
        public delegate void OnClose();

        public event OnFind FindNode;
        public event OnClose CloseForm;

        private TextBox m_txtFind;

        public FindForm(Screen parentScreen)
            : this(parentScreen, 0)
        {
        }

        /// <summary>
        /// nTreeType is the kind of tree that asks; the box is the same for each.
        /// </summary>
        public FindForm(Screen parentScreen, int nTreeType)
        {
            TitleText = Language.GetInstance().GetText("IDS_CMS_FIND");
            ParentScreeen = parentScreen;
            ClientSize = new Size(300, 110);
            titleBar.Size = new Size(300, 33);
            TopMost = true;

            m_txtFind = new TextBox { Location = new Point(15, 45), Width = 270 };
            CustomControls.CustomButtonEx btnUp = new CustomControls.CustomButtonEx();
            CustomControls.CustomButtonEx btnDown = new CustomControls.CustomButtonEx();
            btnUp.Text = Language.GetInstance().GetText("IDS_CMS_PREVIOUS");
            btnDown.Text = Language.GetInstance().GetText("IDS_CMS_NEXT");
            btnUp.Location = new Point(33, 75);
            btnDown.Location = new Point(157, 75);
            btnUp.Click += (s, e) => Find(false);
            btnDown.Click += (s, e) => Find(true);
            Controls.AddRange(new Control[] { m_txtFind, btnUp, btnDown });
            Load += (s, e) => CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
        }

        private void Find(bool bDown)
        {
            if (FindNode != null)
                FindNode(bDown, m_txtFind.Text);
        }

        public override void CloseTitleByEnter()
        {
            Find(true);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (CloseForm != null)
                CloseForm();
        }
    }
}
