/*
 * Hosts a stack of collapsible group panes inside an inset panel, beside a custom vertical scroll
 * bar, and draws a one-pixel black border around them. Panes come in through AddPane, or through
 * InsertPane, which orders them by priority and skips titles already present. They are kept in the
 * public groupPane collection at the same indexes as in the bar, and each starts collapsed.
 * Changes to the panel size, a pane's size, expand or collapse state, or the scroll value all call
 * ScrollGroupPaneBar. That method sums the pane heights, sets the scroll range and moves the bar
 * to minus the scroll value. CollapseAll snapshots each pane's expanded state so that RestroeAll
 * can reapply it, until any pane is expanded again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using CustomControls.GroupPaneBar;
using CommonCustomControlLib;
using System.Linq;
using System.Threading;
using CommonLib; 

namespace CommonModuleLib
{
    public class CtrlGroupPaneBarEx : UserControl
    {
        /// <summary>
        /// Supplies the localized strings read by the parameterless Init_Language, so it must be
        /// set before that call; the parameterless constructor leaves it null.
        /// </summary>
        public MenuComponent m_Parent;

        private GroupPaneBar groupPaneBar;
        private CustomVScrollBar vScrollBar;
        private Panel pnlMain;
        private System.Windows.Forms.Timer tmrScrollFocus;
        private ContextMenuStrip Context_vScrollBar;

        /// <summary>
        /// Holds the same panes as groupPaneBar, in the same order, so one index addresses both;
        /// every insert and removal here is paired with the matching call on groupPaneBar.
        /// </summary>
        public Collection<GroupPane> groupPane = new Collection<GroupPane>();
        /// <summary>
        /// Indexed in step with groupPane by CollapseAll and RestroeAll; AddPane and InsertPane
        /// add to it.
        /// </summary>
        private Collection<bool> groupPaneExpanded = new Collection<bool>();
        /// <summary>
        /// Set by CollapseAll and cleared by pane_PaneExpanded; RestroeAll does nothing while it is
        /// false.
        /// </summary>
        private bool _CanRestore = false;
        /// <summary>
        /// Records whether the pointer was inside the control on the previous timer tick, so focus
        /// moves to the scroll bar only on entry and not on every tick.
        /// </summary>
        private bool _MouseEntered = false;

        /// <summary>
        /// Last right-click position on the scroll bar, in its client coordinates, handed to each
        /// move command from the context menu.
        /// </summary>
        private System.Drawing.Point vScrollPoint = new System.Drawing.Point();

        private IContainer components = null;

        /// <summary>
        /// The seven menu items are added to Context_vScrollBar in this order, so
        /// Items[0]..Items[6] and listStrings[0]..[6] refer to item1..item7.
        /// </summary>
        private ToolStripMenuItem vScrollBar_item1 = new ToolStripMenuItem();
        private ToolStripMenuItem vScrollBar_item2 = new ToolStripMenuItem();
        private ToolStripMenuItem vScrollBar_item3 = new ToolStripMenuItem();
        private ToolStripMenuItem vScrollBar_item4 = new ToolStripMenuItem();
        private ToolStripMenuItem vScrollBar_item5 = new ToolStripMenuItem();
        private ToolStripMenuItem vScrollBar_item6 = new ToolStripMenuItem();
        private ToolStripMenuItem vScrollBar_item7 = new ToolStripMenuItem();

        public CtrlGroupPaneBarEx()
        {
            InitializeComponent();

            this.Paint += new PaintEventHandler(CtrlGroupPaneBarEx_Paint);
        }
        public CtrlGroupPaneBarEx(MenuComponent Parent)
        {
            InitializeComponent();

            m_Parent = Parent;

            this.Paint += new PaintEventHandler(CtrlGroupPaneBarEx_Paint);

        }

        #region 폼 외곽선 그리기
        /// <summary>
        /// Width - 1 and Height - 1 keep the right and bottom edges inside the client area; pnlMain
        /// is inset by one pixel, so this border stays visible.
        /// </summary>
        void CtrlGroupPaneBarEx_Paint(object sender, PaintEventArgs e)
        {
            using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
            using (var p = new System.Drawing.Pen(b))
            {
                e.Graphics.DrawRectangle(p, new System.Drawing.Rectangle(0, 0, Width - 1, Height - 1));
            }
        }
        #endregion

        #region 컨텍스트 메뉴 언어 출력
        public void Init_Language()
        {
            vScrollBar_item1.Text = m_Parent.Strings.str_ScrollMoveHere;
            vScrollBar_item2.Text = m_Parent.Strings.str_ScrollMoveTop;
            vScrollBar_item3.Text = m_Parent.Strings.str_ScrollMoveBottom;
            vScrollBar_item4.Text = m_Parent.Strings.str_ScrollMovePageUp;
            vScrollBar_item5.Text = m_Parent.Strings.str_ScrollMovePageDown;
            vScrollBar_item6.Text = m_Parent.Strings.str_ScrollMoveUp;
            vScrollBar_item7.Text = m_Parent.Strings.str_ScrollMoveDown;            
        }
        /// <summary>
        /// An empty or null list leaves the texts unchanged; a non-empty list must hold at least
        /// seven entries, or the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void Init_Language(List<string> listStrings)
        {
            if (listStrings == null || listStrings.Count == 0) return;

            vScrollBar_item1.Text = listStrings[0];
            vScrollBar_item2.Text = listStrings[1];
            vScrollBar_item3.Text = listStrings[2];
            vScrollBar_item4.Text = listStrings[3];
            vScrollBar_item5.Text = listStrings[4];
            vScrollBar_item6.Text = listStrings[5];
            vScrollBar_item7.Text = listStrings[6];
        }
        #endregion

        #region AddPane
        /// <summary>
        /// Appends the pane at the end of the bar regardless of priority, hooks the resize and
        /// expand/collapse handlers, collapses it, and records false as its saved expanded state.
        /// </summary>
        public GroupPane AddPane(Control control, string title)
        {
            GroupPane temp;

            temp = groupPaneBar.Add(control);
            temp.Resize += new EventHandler(pane_Resize);
            temp.PaneExpanded += new EventHandler(pane_PaneExpanded);
            temp.PaneCollapsed += new EventHandler(pane_PaneCollapsed);
            temp.Collapse();

            groupPane.Add(temp);
            groupPaneExpanded.Add(false);

            return temp;
        }
        #endregion

        #region RemoveAll
        /// <summary>
        /// Runs from the last index down so that removing an item does not shift the indexes still
        /// to be visited in either collection.
        /// </summary>
        public void RemoveAll()
        {
            for (int i = groupPane.Count - 1; i >= 0; i--)
            {
                groupPaneBar.RemoveAt(i);
                groupPane.RemoveAt(i);
            }
        }
        #endregion

        #region RemoveAll Except Device(구지역,신지역)
        /// <summary>
        /// The loop stops at i &gt; 0, so the pane at index 0 is kept and all the others are
        /// removed.
        /// </summary>
        public void RemoveAllExceptDevice()
        {
            for (int i = groupPane.Count - 1; i > 0; i--)
            {
                groupPaneBar.RemoveAt(i);
                groupPane.RemoveAt(i);
            }
        }
        #endregion

        #region Remove Pane
        /// <summary>
        /// Does nothing when no pane has that exact title; otherwise it removes only the first
        /// match from both the bar and groupPane.
        /// </summary>
        public void RemovePane(string pane_name)
        {
            int Num = Search_Pane(pane_name);
            if (Num >= 0)
            {
                groupPaneBar.RemoveAt(Num);
                groupPane.RemoveAt(Num);
            }
        }
        #endregion

        #region 비교 검색(우선순위가 높으면 위로 보낸다.)
        /// <summary>
        /// Returns the index of the first pane whose Priority is strictly greater, or Count if
        /// there is none. For example, with priorities [1, 3, 3, 5], priority 3 gives 3, so it goes
        /// after the existing 3s; priority 6 gives 4, which appends it.
        /// </summary>
        private int Compare_Priority(int Priority)
        {
            for (int i = 0; i < groupPane.Count; i++)
            {
                if (groupPane[i].Priority > Priority)
                {
                    return i;
                }
            }
            return groupPane.Count;
        }
        #endregion

        #region 패인 검색
        /// <summary>
        /// Linear search with exact, case-sensitive equality on Text; returns the first match, or
        /// -1.
        /// </summary>
        private int Search_Pane(string pane_name)
        {
            for (int i = 0; i < groupPane.Count; i++)
            {
                if (groupPane[i].Text == pane_name)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion


        #region 패인 삽입
        /// <summary>
        /// When a pane already has this title, its index is returned and nothing is added.
        /// Otherwise a new collapsed pane is inserted at the priority position in the bar,
        /// groupPane and groupPaneExpanded together, and the new index is returned. For example,
        /// with priorities [1, 5] and Priority 3, the pane lands at index 1.
        /// </summary>
        public int InsertPane(int Priority, Control control, string CtrlName)
        {
            int Num;

            Num = Search_Pane(CtrlName);
            if (Num < 0)
            {
                GroupPane Temp = new GroupPane(groupPaneBar);

                Temp.Control = control;
                Temp.Resize += new EventHandler(pane_Resize);
                Temp.PaneExpanded += new EventHandler(pane_PaneExpanded);
                Temp.PaneCollapsed += new EventHandler(pane_PaneCollapsed);
                Temp.Collapse();

                int Num1 = Compare_Priority(Priority);
                groupPaneBar.InsertAt(Num1, Temp);
                groupPane.Insert(Num1, Temp);
                groupPaneExpanded.Insert(Num1, false);
                groupPane[Num1].Text = CtrlName;
                groupPane[Num1].Priority = Priority;

                return Num1;
            }
            else
                return Num;
        }
        #endregion

        #region 패인 확장, 축소
        /// <summary>
        /// The expanded flags must be copied before groupPaneBar.CollapseAll runs, or every saved
        /// flag would read false.
        /// </summary>
        public void CollapseAll()
        {
            for (int i = 0; i < groupPane.Count; i++)
            {
                groupPaneExpanded[i] = groupPane[i].Expanded;
            }
            _CanRestore = true;
            groupPaneBar.CollapseAll();
        }
        /// <summary>
        /// Returns false without touching any pane unless CollapseAll has run since the last manual
        /// expansion; otherwise it sets each pane's Expanded to its saved flag and returns true.
        /// </summary>
        public bool RestroeAll()
        {
            if (_CanRestore)
            {
                for (int i = groupPane.Count - 1; i >= 0; i--)
                {
                    groupPane[i].Expanded = groupPaneExpanded[i];
                }
                return true;
            }
            return false;
        }
        public void ExpandAll()
        {
            groupPaneBar.ExpandAll();
        }
        #endregion


        /// <summary>
        /// Any expansion after CollapseAll makes the saved snapshot stale, so restoring is
        /// disabled.
        /// </summary>
        void pane_PaneExpanded(object sender, EventArgs e)
        {
            _CanRestore = false;
        }
        void pane_PaneCollapsed(object sender, EventArgs e)
        {
            vScrollBar.Focus();
        }

        #region Scroll Control
        /// <summary>
        /// When the panes are taller than the panel, the range is 0..total-1 with a page of the
        /// panel height. The bar is placed at y = -Value, to the right of the 9-pixel scroll bar.
        /// If that leaves its bottom above the panel bottom, Value is clamped to total minus the
        /// panel height. For example, with panes of 100 + 200 + 150 = 450 and a panel of 300, a
        /// Value of 200 puts the bottom at 250, so Value becomes 150. When everything fits, the
        /// scroll bar is hidden and the bar fills the panel from the top.
        /// </summary>
        void ScrollGroupPaneBar()
        {
            int totalheight = 0;
            for (int i = 0; i < groupPane.Count; i++)
            {
                totalheight += (groupPane[i].Height);
            }
            if (totalheight > pnlMain.Height)
            {
                vScrollBar.SmallChange = 3;
                vScrollBar.LargeChange = pnlMain.Height;
                vScrollBar.Minimum = 0;
                vScrollBar.Maximum = totalheight - 1;
                vScrollBar.ScrollVisible = true;

                groupPaneBar.SetBounds(vScrollBar.Right, -vScrollBar.Value, pnlMain.Width - 9, totalheight);
                if (groupPaneBar.Bottom < pnlMain.Height)
                {
                    vScrollBar.Value = totalheight - pnlMain.Height;
                }
            }
            else
            {
                vScrollBar.Minimum = 0;
                vScrollBar.Maximum = 0;
                vScrollBar.ScrollVisible = false;
                groupPaneBar.SetBounds(vScrollBar.Right, 0, pnlMain.Width - 9, pnlMain.Height);
            }
        }
        #endregion

        /// <summary>
        /// Keeps the panel one pixel inside every edge, leaving room for the border drawn in the
        /// Paint handler.
        /// </summary>
        private void CtrlGroupPaneBarEx_SizeChanged(object sender, EventArgs e)
        {
            pnlMain.SetBounds(1, 1, this.Width - 2, this.Height - 2);
        }

        #region 패널 체인지드
        /// <summary>
        /// Pins the scroll bar to a 9-pixel column of full height and keeps the bar at least as
        /// tall as the panel before recomputing the scroll layout.
        /// </summary>
        private void pnlMain_SizeChanged(object sender, EventArgs e)
        {
            vScrollBar.SetBounds(0, 0, 9, pnlMain.Height);
            groupPaneBar.SetBounds(vScrollBar.Right, 0, pnlMain.Width - 9, groupPaneBar.Height < pnlMain.Height ? pnlMain.Height : groupPaneBar.Height);

            ScrollGroupPaneBar();
        }
        #endregion   

        #region 그룹패인바 차일드 컨트롤스 체인지드
        private void groupPaneBar_GroupPaneCollapsed(object sender, GroupPaneEventArgs eventArgs)
        {
            ScrollGroupPaneBar();
        }
        /// <summary>
        /// After the layout is recomputed, heights are summed down to the expanded pane. If that
        /// pane's bottom lies below the visible bottom (panel height + Value), Value grows so that
        /// the bottom lines up with the panel's bottom. For example, with a panel of 300, Value 0
        /// and panes of 100 and 250 where the second expands, the sum is 350, so Value goes up by
        /// 50.
        /// </summary>
        private void groupPaneBar_GroupPaneExpanded(object sender, GroupPaneEventArgs eventArgs)
        {
            ScrollGroupPaneBar();

            int totalheight = 0;
            for (int i = 0; i < groupPane.Count; i++)
            {
                totalheight += (groupPane[i].Height);
                if (groupPane[i] == eventArgs.GroupPane)
                {
                    if ((pnlMain.Height + vScrollBar.Value) < totalheight)
                    {
                        vScrollBar.Value += totalheight - pnlMain.Height - vScrollBar.Value;
                        return;
                    }
                }
            }
        }
        #endregion

        #region 리사이징
        void pane_Resize(object sender, EventArgs e)
        {
            ScrollGroupPaneBar();
        }
        #endregion

        #region 벌티컬 스크롤바
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollGroupPaneBar();
        }
        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            ScrollGroupPaneBar();
        }
        #endregion
     
        #region 포커스 타임
        /// <summary>
        /// Converts the screen mouse position to client coordinates. Focus goes to the scroll bar
        /// only when the pointer enters the control while the active form is named FormMain and the
        /// control is visible and enabled. Leaving the bounds resets the flag even when no form is
        /// active. Any exception is written to Trace and otherwise ignored.
        /// </summary>
        private void tmrScrollFocus_Tick(object sender, System.EventArgs e)
        {
            try
            {
                Point point = this.PointToClient(Control.MousePosition);
                Rectangle rec = new Rectangle(0, 0, this.Width, this.Height);
                Form frm = Form.ActiveForm;
                if (frm != null)
                {
                    if (frm.Name == "FormMain" && this.Visible && this.Enabled && rec.Contains(point))
                    {
                        if (_MouseEntered == false)
                        {
                            vScrollBar.Focus();
                        }
                        _MouseEntered = true;
                    }
                    else if (!rec.Contains(point))
                    {
                        _MouseEntered = false;
                    }
                }
                else
                {
                    if (!rec.Contains(point))
                    {
                        _MouseEntered = false;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        #endregion

        #region 스크롤바 조작
        private void vScrollBar_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                vScrollPoint.X = e.X;
                vScrollPoint.Y = e.Y;

                Context_vScrollBar.Show(vScrollBar, e.Location);
            }
        }
        /// <summary>
        /// Chooses the command by testing each item's Selected flag in menu order rather than using
        /// e.ClickedItem, so the first selected item wins.
        /// </summary>
        private void Context_vScrollBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (Context_vScrollBar.Items[0].Selected)
            {
                vScrollBar.Move_ThisPosition(vScrollBar, vScrollPoint);
            }
            else if (Context_vScrollBar.Items[1].Selected)
            {
                vScrollBar.Move_Top(vScrollBar, vScrollPoint);
            }
            else if (Context_vScrollBar.Items[2].Selected)
            {
                vScrollBar.Move_Bottom(vScrollBar, vScrollPoint);
            }
            else if (Context_vScrollBar.Items[3].Selected)
            {
                vScrollBar.Move_ThisPageUp(vScrollBar, vScrollPoint);
            }
            else if (Context_vScrollBar.Items[4].Selected)
            {
                vScrollBar.Move_ThisPageDown(vScrollBar, vScrollPoint);
            }
            else if (Context_vScrollBar.Items[5].Selected)
            {
                vScrollBar.Move_Up(vScrollBar, vScrollPoint);
            }
            else if (Context_vScrollBar.Items[6].Selected)
            {
                vScrollBar.Move_Down(vScrollBar, vScrollPoint);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.groupPaneBar = new CustomControls.GroupPaneBar.GroupPaneBar();
            this.vScrollBar = new CommonCustomControlLib.CustomVScrollBar();
            this.tmrScrollFocus = new System.Windows.Forms.Timer(this.components);
            this.Context_vScrollBar = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupPaneBar)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
            this.pnlMain.Controls.Add(this.groupPaneBar);
            this.pnlMain.Controls.Add(this.vScrollBar);
            this.pnlMain.Location = new System.Drawing.Point(98, 97);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(200, 354);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.SizeChanged += new System.EventHandler(this.pnlMain_SizeChanged);
            // 
            // groupPaneBar
            // 
            this.groupPaneBar.BackColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.groupPaneBar.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.groupPaneBar.ForeColor = System.Drawing.Color.White;
            this.groupPaneBar.Location = new System.Drawing.Point(38, 24);
            this.groupPaneBar.Margin = new System.Windows.Forms.Padding(0);
            this.groupPaneBar.MinimumExpandedHeight = 40;
            this.groupPaneBar.Name = "groupPaneBar";
            this.groupPaneBar.Size = new System.Drawing.Size(152, 270);
            this.groupPaneBar.TabIndex = 0;
            this.groupPaneBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.groupPaneBar.GroupPaneCollapsed += new CustomControls.GroupPaneBar.GroupPaneEventHandler(this.groupPaneBar_GroupPaneCollapsed);
            this.groupPaneBar.GroupPaneExpanded += new CustomControls.GroupPaneBar.GroupPaneEventHandler(this.groupPaneBar_GroupPaneExpanded);
            // 
            // vScrollBar
            // 
            this.vScrollBar.BackColor = System.Drawing.Color.Red;
            this.vScrollBar.ChannelColor = System.Drawing.Color.Green;
            this.vScrollBar.DownArrowImage = null;
            this.vScrollBar.ForeColor = System.Drawing.Color.Blue;
            this.vScrollBar.LargeChange = 1;
            this.vScrollBar.Location = new System.Drawing.Point(26, 13);
            this.vScrollBar.Maximum = 100;
            this.vScrollBar.Minimum = 0;
            this.vScrollBar.MinimumSize = new System.Drawing.Size(12, 18);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.ScrollAreaImage = CommonModuleLib.Properties.Resources.scroll_area_bg;
            this.vScrollBar.ScrollVisible = true;
            this.vScrollBar.Size = new System.Drawing.Size(12, 270);
            this.vScrollBar.SmallChange = 1;
            this.vScrollBar.TabIndex = 0;
            this.vScrollBar.ThumbBottomImage = CommonModuleLib.Properties.Resources.scroll_control_bottom;
            this.vScrollBar.ThumbBottomSpanImage = CommonModuleLib.Properties.Resources.scroll_control_bg;
            this.vScrollBar.ThumbMiddleImage = CommonModuleLib.Properties.Resources.scroll_control_dot;
            this.vScrollBar.ThumbShadowImage = CommonModuleLib.Properties.Resources.scroll_control_shadow;
            this.vScrollBar.ThumbSizeRate = 1F;
            this.vScrollBar.ThumbTop = 0;
            this.vScrollBar.ThumbTopImage = CommonModuleLib.Properties.Resources.scroll_control_top;
            this.vScrollBar.ThumbTopSpanImage = CommonModuleLib.Properties.Resources.scroll_control_bg;
            this.vScrollBar.UpArrowImage = null;
            this.vScrollBar.Value = 0;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
            this.vScrollBar.MouseClick += new System.Windows.Forms.MouseEventHandler(this.vScrollBar_MouseClick);
            // 
            // Context_vScrollBar
            // 
            this.Context_vScrollBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            vScrollBar_item1, vScrollBar_item2, vScrollBar_item3, vScrollBar_item4, vScrollBar_item5, vScrollBar_item6, vScrollBar_item7});
            this.Context_vScrollBar.Name = "Context_vScrollBar";
            this.Context_vScrollBar.Size = new System.Drawing.Size(61, 4);
            this.Context_vScrollBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.Context_vScrollBar_ItemClicked);
            // 
            // CtrlGroupPaneBarEx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
            this.Controls.Add(this.pnlMain);
            this.Name = "CtrlGroupPaneBarEx";
            this.Size = new System.Drawing.Size(423, 515);
            this.SizeChanged += new System.EventHandler(this.CtrlGroupPaneBarEx_SizeChanged);
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupPaneBar)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
