/*
 * Builds a monitor-selection header with left and right arrow buttons and a label, placed above a
 * scrolling layout tree. It also defines an owner-drawn list that shows a layout icon and name per
 * row. Arrow clicks only raise an event carrying "Left" or "Right". The host then calls
 * ChangeMonitor or DeleteMonitor with its screen list, and the control moves MonitorScreenID and
 * the label to a neighbouring or surviving screen ID. SetMantype must run before the label shows a
 * real name, because it fills MonitorName and settles the starting screen. Its result depends on
 * m_nSelectedMonitorScreenID, which InitControls clears to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;
using XScreenCtrl;
using CommonLib.Channels;

namespace CustomControls
{
    public class CustomLayoutList : System.Windows.Forms.UserControl
    {
        #region : ----- Delegate -----
        /// <summary>
        /// The argument is "Right" or "Left", the same literals that ChangeMonitor(string,
        /// List&lt;XScreen&gt;) compares against.
        /// </summary>
        public delegate void ChangeMonitorBtn_Click(string btnName);

        /// <summary>
        /// Raised directly from the arrow buttons' click handlers; the control itself does not
        /// change the monitor until the host calls ChangeMonitor.
        /// </summary>
        public event ChangeMonitorBtn_Click OnChangeMonitorBtn_Click;
        #endregion;

        private Language CommonLanguage;

        /// <summary>
        /// One-based screen ID currently shown. The label reads MonitorName[MonitorScreenID - 1],
        /// so only IDs 1 to 4 map to a name slot.
        /// </summary>
        public uint MonitorScreenID = 1;
        /// <summary>
        /// Slot n holds the display name for screen ID n + 1; SetMantype fills it.
        /// </summary>
        string[] MonitorName = new string[4];

        private CustomPanel panel_Monitors;
        private System.Windows.Forms.Label label_Monitor;
        private CommonCustomControlLib.CustomButtonEx btn_Right;
        private CommonCustomControlLib.CustomButtonEx btn_Left;
        public CommonCustomControlLib.CustomScrollTree sTree_LayoutTree;

        /// <summary>
        /// Remembered selection; 0 means none, so the next initLanguage adopts MonitorScreenID
        /// instead of overriding it.
        /// </summary>
        uint m_nSelectedMonitorScreenID = 0;

		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components = null;


        #region s:-------Construct, Destruct-------

        public CustomLayoutList()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            
            // Must be assigned before SetMantype, whose initLanguage reads every monitor name
            // through it.
            this.CommonLanguage = Language.GetInstance();
            
            // Runs after InitializeComponent because it positions controls that call creates.
            InitControls();

            this.SizeChanged += new System.EventHandler(this.CustomLayoutList_SizeChanged);
        }
        #endregion

        #region s:-------Public-------

        /// <summary>
        /// MRS starts on screen 1 and ViewSafe on screen 2; any other type keeps the current
        /// MonitorScreenID. The language pass that follows may still replace this with a previously
        /// remembered selection.
        /// </summary>
        public void SetMantype(MAN_TYPE man_type)
        {
            switch(man_type)
            {
                case MAN_TYPE.MRS:
                    MonitorScreenID = 1;
                    break;
                case MAN_TYPE.ViewSafe:
                    MonitorScreenID = 2;
                    break;
            }

            // Runs after the switch so that, on first use, initLanguage copies the ID just chosen
            // into m_nSelectedMonitorScreenID.
            initLanguage(man_type);
        }

        #endregion


		#region s:-------Methods-------

        /// <summary>
        /// Only MRS fills slot 0. ViewSafe and every other type fill slots 1 to 3, matching
        /// ViewSafe's start at screen 2.
        /// </summary>
        private void initLanguage(MAN_TYPE man_type)
        {
            switch (man_type)
            {
                case MAN_TYPE.MRS:
                    MonitorName[0] = CommonLanguage.GetText("IDS_CMS_LIVEVIEWER");
                    MonitorName[1] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 1";
                    MonitorName[2] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 2";
                    MonitorName[3] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 3";
                    break;
                case MAN_TYPE.ViewSafe:
                    MonitorName[1] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 1";
                    MonitorName[2] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 2";
                    MonitorName[3] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 3";
                    break;
                default:
                    MonitorName[1] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 1";
                    MonitorName[2] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 2";
                    MonitorName[3] = CommonLanguage.GetText("IDS_CMS_MULTIMONITOR") + " 3";
                    break;
            }

            // A non-zero remembered ID wins over the type default, so calling SetMantype again
            // keeps the screen the user moved to. For example, after moving to screen 3,
            // SetMantype(MRS) labels and selects screen 3, not 1.
            if (m_nSelectedMonitorScreenID != 0)
            {
                label_Monitor.Text = MonitorName[m_nSelectedMonitorScreenID - 1];
                MonitorScreenID = m_nSelectedMonitorScreenID;
            }
            else
            {
                label_Monitor.Text = MonitorName[MonitorScreenID - 1];
                m_nSelectedMonitorScreenID = MonitorScreenID;
            }
        }

        /// <summary>
        /// Centres the arrows and label vertically in the header and puts the tree directly below
        /// it. With the 25-pixel header and 17-pixel buttons, both arrows sit at y = (25 - 17) / 2
        /// = 4.
        /// </summary>
        void InitControls()
        {
            btn_Left.Location = new Point(11, (panel_Monitors.Height - btn_Left.Height) / 2);
            btn_Right.Location = new Point(151, (panel_Monitors.Height - btn_Right.Height) / 2);

            // The label is centred between the left arrow's right edge (11 + 17 = 28) and the
            // right arrow's left edge (151). With an 80-pixel label that gives x = 28 + (151 - 28
            // - 80) / 2 = 49. It uses the label's width at this moment, before any name is
            // assigned.
            label_Monitor.Location = new Point(btn_Left.Bounds.Right + (btn_Right.Bounds.Left - btn_Left.Bounds.Right - label_Monitor.Width) / 2,
                                                    (this.panel_Monitors.Height - label_Monitor.Height) / 2);

            sTree_LayoutTree.Location = new Point(0, this.panel_Monitors.Bounds.Bottom);
            
            label_Monitor.Font = new Font(CommUtil.GetDefaultFont(), 9f);
            // The label grows to the right with its text; behind the arrows, a monitor name wider
            // than the gap between them does not cover the right arrow.
            label_Monitor.SendToBack();
            
            // MonitorName is still empty here. SetMantype replaces this text later.
            label_Monitor.Text = MonitorName[MonitorScreenID - 1];
            // Clears the remembered selection so the first initLanguage call adopts the man-type
            // default.
            m_nSelectedMonitorScreenID = 0;
        }

        #endregion

        #region : ----- resize -----

        /// <summary>
        /// Gives the tree the full width and all height below the header. For the designer size 228
        /// x 363 with a 25-pixel header, the tree becomes 228 x 338.
        /// </summary>
        private void CustomLayoutList_SizeChanged(object sender, System.EventArgs e)
        {
            sTree_LayoutTree.Size = new Size(this.Size.Width, this.Size.Height - this.panel_Monitors.Size.Height);            
        }
        #endregion

        private void btn_Right_Click(object sender, EventArgs e)
        {
            OnChangeMonitorBtn_Click("Right");
        }

        private void btn_Left_Click(object sender, EventArgs e)
        {
            OnChangeMonitorBtn_Click("Left");
        }

        /// <summary>
        /// Jumps straight to the given one-based ID without checking it against a screen list. The
        /// ID must be 1 to 4 for the name lookup to succeed.
        /// </summary>
        public void ChangeMonitor(int NowMonitorCount, List<XScreen> m_lstScreen)
        {
            MonitorScreenID = (uint)(NowMonitorCount);
            label_Monitor.Text = MonitorName[MonitorScreenID - 1];

            // Keeps the remembered selection in step so a later SetMantype does not revert the
            // jump.
            m_nSelectedMonitorScreenID = MonitorScreenID;

            this.Invalidate();
        }

        /// <summary>
        /// Moves to the nearest existing screen ID above ("Right") or below ("Left") the current
        /// one, skipping gaps. With screens 1, 3 and 4 on screen 1, "Right" selects 3; on screen 1,
        /// "Left" finds nothing and leaves everything unchanged.
        /// </summary>
        public void ChangeMonitor(string btnName, List<XScreen> lstScreen)
        {
            if (btnName == "Right")
            {
                // Ascending order plus the greater-than filter makes the first result the smallest
                // ID above the current one.
                IEnumerable<XScreen> results =
                    from xscreen in lstScreen
                    orderby xscreen.nScreenID ascending
                    where xscreen.nScreenID > MonitorScreenID
                    select xscreen;
                if (results.Take(1).Count() > 0)
                {
                    List<XScreen> changeSelect = results.Take(1).ToList();
                    MonitorScreenID = changeSelect[0].nScreenID;
                    label_Monitor.Text = MonitorName[MonitorScreenID - 1];

                    foreach (var screen in lstScreen)
                    {
                        // Exactly one screen, the one whose ID matches the new selection, ends up
                        // flagged as selected. All others are cleared.
                        screen.bSelectedScreen = (screen.nScreenID == MonitorScreenID) ? true : false;
                        changeSelect[0].NotifySelectedTileStatus(changeSelect[0].GetSelectedTile(), true);
                    }
                }
            }
            else if (btnName == "Left")
            {
                // Descending order plus the less-than filter makes the first result the largest ID
                // below the current one.
                IEnumerable<XScreen> results =
                    from xscreen in lstScreen
                    orderby xscreen.nScreenID descending
                    where xscreen.nScreenID < MonitorScreenID
                    select xscreen;
                if (results.Take(1).Count() > 0)
                {
                    List<XScreen> changeSelect = results.Take(1).ToList();
                    MonitorScreenID = changeSelect[0].nScreenID;
                    label_Monitor.Text = MonitorName[MonitorScreenID - 1];

                    foreach (var screen in lstScreen)
                    {
                        screen.bSelectedScreen = (screen.nScreenID == MonitorScreenID) ? true : false;
                        changeSelect[0].NotifySelectedTileStatus(changeSelect[0].GetSelectedTile(), true);
                    }
                }
            }

            // Runs whether or not a move happened, so the remembered selection always equals
            // MonitorScreenID after this call.
            m_nSelectedMonitorScreenID = MonitorScreenID;
        }

        /// <summary>
        /// Call after the host removes a screen from its list. If the current ID is gone, the
        /// lowest remaining ID becomes current. For example, deleting screen 3 from 1, 2 and 3
        /// while on 3 selects screen 1. An empty list, or a current ID that still exists, leaves
        /// all state unchanged.
        /// </summary>
        public void DeleteMonitor(List<XScreen> lstScreen)
        {
            IOrderedEnumerable<XScreen> ordered =
                    from xscreen in lstScreen
                    orderby xscreen.nScreenID ascending
                    select xscreen;

            List<XScreen> orderby = ordered.ToList();

            bool bExistID = false;
            foreach(var screen in orderby)
            {
                if (screen.nScreenID == MonitorScreenID)
                {
                    bExistID = true;
                    break;
                }
            }

            if (!bExistID)
            {
                if (orderby.Count > 0)
                {
                    // The new screen is asked to pick its tile before being flagged as selected.
                    // Other screens' bSelectedScreen flags are not touched here.
                    orderby[0].SetSelectTilebyUpdateMutiMonitor();   
                    orderby[0].bSelectedScreen = true;
                    this.MonitorScreenID = orderby[0].nScreenID;
                    label_Monitor.Text = MonitorName[MonitorScreenID - 1];

                    m_nSelectedMonitorScreenID = MonitorScreenID;
                }
            }   
        }

        #region UI or Library code
    
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released; the child controls added through Controls
			// are disposed by the base class.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel_Monitors = new CustomPanel();
            this.btn_Left = new CommonCustomControlLib.CustomButtonEx();
            this.btn_Right = new CommonCustomControlLib.CustomButtonEx();
            this.label_Monitor = new System.Windows.Forms.Label();
            this.sTree_LayoutTree = new CommonCustomControlLib.CustomScrollTree();
            this.panel_Monitors.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Monitors
            // 
            this.panel_Monitors.Controls.Add(this.label_Monitor);
            this.panel_Monitors.Controls.Add(this.btn_Right);
            this.panel_Monitors.Controls.Add(this.btn_Left);
            this.panel_Monitors.Name = "panel1";
            this.panel_Monitors.TabIndex = 0;
            this.panel_Monitors.BorderStyle = BorderStyle.None;
            // 
            // btn_Left
            // 
            this.btn_Left.BackgroundImageSet = new Image[4] {
                null,
                null,
                null,
                global::CommonModuleLib.Properties.Resources.leftframe_monitorlayout_dropdown_arrow_prev};
            this.btn_Left.ButtonState = ((uint)(0u));
            this.btn_Left.ButtonToggled = false;
            this.btn_Left.Location = new System.Drawing.Point(0, 0);
            this.btn_Left.ManualStateChange = false;
            this.btn_Left.Margin = new System.Windows.Forms.Padding(1);
            this.btn_Left.MinimumSize = new System.Drawing.Size(17, 17);
            this.btn_Left.Name = "btn_Left";
            this.btn_Left.Size = new System.Drawing.Size(17, 17);
            this.btn_Left.Style = CommonCustomControlLib.CustomButton.StyleTemplate.TemplatePanel;
            this.btn_Left.TabIndex = 0;
            this.btn_Left.ToolTipText = "";
            this.btn_Left.Click += new System.EventHandler(this.btn_Left_Click);
            // 
            // btn_Right
            // 
            this.btn_Right.BackgroundImageSet = new Image[4] {
                null,
                null,
                null,
                global::CommonModuleLib.Properties.Resources.leftframe_monitorlayout_dropdown_arrow_next};
            this.btn_Right.ButtonState = ((uint)(0u));
            this.btn_Right.ButtonToggled = false;
            this.btn_Right.Location = new System.Drawing.Point(0, 0);
            this.btn_Right.ManualStateChange = false;
            this.btn_Right.Margin = new System.Windows.Forms.Padding(1);
            this.btn_Right.MinimumSize = new System.Drawing.Size(17, 17);
            this.btn_Right.Name = "btn_Right";
            this.btn_Right.Size = new System.Drawing.Size(17, 17);
            this.btn_Right.Style = CommonCustomControlLib.CustomButton.StyleTemplate.TemplatePanel;
            this.btn_Right.TabIndex = 0;
            this.btn_Right.ToolTipText = "";
            this.btn_Right.Click += new System.EventHandler(this.btn_Right_Click);            
            // 
            // label_Monitor
            // 
            this.label_Monitor.AutoSize = true;
            this.label_Monitor.Location = new System.Drawing.Point(71, 25);
            this.label_Monitor.Name = "label_Monitor";
            this.label_Monitor.Size = new System.Drawing.Size(80, 12);
            this.label_Monitor.TabIndex = 2;
            this.label_Monitor.Text = "label_Monitor";
            this.ForeColor = System.Drawing.Color.FromArgb(171, 171, 171);
            // 
            // sTree_LayoutTree
            // 
            this.sTree_LayoutTree.BackColor = System.Drawing.Color.FromArgb(49, 49, 49);
            this.sTree_LayoutTree.Location = new System.Drawing.Point(0, 0);
            this.sTree_LayoutTree.Name = "sTree_LayoutTree";
            this.sTree_LayoutTree.Size = new System.Drawing.Size(280, 219);
            this.sTree_LayoutTree.TabIndex = 0;
            this.sTree_LayoutTree.AllowDrop = true;
            // 
            // CustomLayoutList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7f, 12f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel_Monitors);
            this.Controls.Add(this.sTree_LayoutTree);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BackColor = System.Drawing.Color.FromArgb(49, 49, 49);
            this.Name = "CustomLayoutList";
            this.Size = new System.Drawing.Size(228, 363);
            this.panel_Monitors.ResumeLayout(false);
            this.panel_Monitors.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#endregion
    }

    /// <summary>
    /// Owner-drawn list box with fixed 24-pixel rows. It paints its own hover and press bars, a
    /// layout icon chosen from each item's layout, and the item text. Items must be CustomListItem,
    /// because the mouse and paint code cast every entry to that type.
    /// </summary>
    public class CustomList : System.Windows.Forms.ListBox
    {
        #region -----CreateParam-----
        /// <summary>
        /// Window style bit for a vertical scroll bar; CreateParams clears it unless
        /// VerticalScrollbar is on.
        /// </summary>
        private const int WS_VSCROLL = 0x00200000;
        /// <summary>
        /// Index 0 is the hover bar and index 1 the pressed-selection bar.
        /// </summary>
        private System.Drawing.Image[] SelecteImageSet;
        /// <summary>
        /// Each image is a horizontal strip of four equal frames. OnPaint picks frame 0, 1 or 2 by
        /// row state, and SetLayoutIcon returns positions into this array.
        /// </summary>
        private System.Drawing.Image[] LayoutImageSet;
        /// <summary>
        /// OnPaint reads only entries 0, 1, 2 and 5: normal, hover, pressed and highlighted-item
        /// text.
        /// </summary>
        private System.Drawing.Color[] TextForeColorSet;

        private bool verticalScrollbar = false;
        public bool Expanded = true;
        /// <summary>
        /// Row drawn with the accent colour and bold font; -1 highlights none. This is separate
        /// from the list box's own SelectedIndex.
        /// </summary>
        public int SelectedItemIdx = -1;

        public CustomList()
        {
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ItemHeight = 24;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ScrollAlwaysVisible = false;
            this.HorizontalScrollbar = false;

            this.BackColor = System.Drawing.Color.FromArgb(49, 49, 49);
            this.SizeChanged += new System.EventHandler(this.CustomList_SizeChanged);

            SelecteImageSet = new Image[2] {
                global::CommonModuleLib.Properties.Resources.leftframe_selectbar_over,
                global::CommonModuleLib.Properties.Resources.leftframe_selectbar_press };

            LayoutImageSet = new Image[23] {
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_1, //0
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_10,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_10_2_8,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_12,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_12_1_11,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_13,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_16,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_20,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_25,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_30,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_36, //10
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_4,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_6_1_5,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_6_3_3,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_8,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_9,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_3D,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_map_1_12,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_map_1_3,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_map_1_4,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_map_1_5,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_map_1_7,
                CommonModuleLib.Properties.Resources.leftframe_monitorlayout_map_free //22
            };

            this.TextForeColorSet = new Color[6]{
                Color.FromArgb(171, 171, 171), //기본값
                Color.FromArgb(255, 255, 255), //오버시
                Color.FromArgb(255, 255, 255), //Focus시,
                Color.FromArgb(90, 90, 90), //기본값
                Color.FromArgb(255, 90, 90), //Overd
                Color.FromArgb(70, 169, 255)};  //Focus            

            // UserPaint hands all row drawing to OnPaint instead of DrawItem; double buffering
            // avoids flicker from the frequent Invalidate calls.
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint
         | System.Windows.Forms.ControlStyles.ResizeRedraw
         | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
         | System.Windows.Forms.ControlStyles.DoubleBuffer, true);
        }
        #endregion

        #region Event

        private void CustomList_SizeChanged(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Rows are located by dividing the pointer's Y by the row height; for example, Y = 50
            // gives row 2. Positions past the last item are ignored.
            int index = e.Y / this.ItemHeight;
            if (index < this.Items.Count)
            {
                CustomListItem item = (CustomListItem)this.Items[index];
                // The flag lasts one paint, because OnPaint clears every item's ItemOvered after
                // drawing it; moving the mouse sets it again.
                item.ItemOvered = true;
                this.Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            int index = e.Y / this.ItemHeight;
            if (index < this.Items.Count)
            {
                CustomListItem item = (CustomListItem)this.Items[index];
                // Clearing the hover flag on press lets the pressed-selection bar show instead of
                // the hover bar while the button is down.
                item.ItemOvered = false;
                this.Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            // A repaint with no new hover flag leaves no row highlighted once the pointer has
            // left.
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            int index = e.Y / this.ItemHeight;
            if (index < this.Items.Count)
            {
                CustomListItem item = (CustomListItem)this.Items[index];
                // Restores the hover look on release, since the pointer is still over the row.
                item.ItemOvered = true;
                this.Invalidate();
            }
            base.OnMouseUp(e);
        }

        #endregion

        #region override

        /// <summary>
        /// Window styles are read only when the handle is created, which is why the
        /// VerticalScrollbar setter recreates the handle.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                if (!this.verticalScrollbar)
                    cp.Style &= ~WS_VSCROLL;
                return cp;
            }
        }


        public virtual bool VerticalScrollbar
        {
            get { return this.verticalScrollbar; }
            set
            {
                if (this.verticalScrollbar != value)
                {
                    this.verticalScrollbar = value;
                    // Recreating the handle applies the changed CreateParams; it is skipped when
                    // the value does not change.
                    this.RecreateHandle();
                }
            }
        }

        #endregion


        /// <summary>
        /// Paints every item, not just the visible ones. Row i spans y = i * 24 to i * 24 + 23, and
        /// a dotted divider is drawn on its last pixel row.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int y = 0;
            int idx = 0;

            Pen linePen = new Pen(System.Drawing.Color.FromArgb(73,73,73));
            linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            
            for (int i = 0; i < this.Items.Count; i++)
            {
                y = i * this.ItemHeight;                    
                int yLine = y + ItemHeight - 1;
                idx = 0;
                CustomListItem item = (CustomListItem)this.Items[i];
                Color color = TextForeColorSet[0];
                Font font = this.Font;

                // The highlighted item gets the accent colour and a bold font. A hover or pressed
                // state below then replaces the colour but keeps the bold font.
                if (this.SelectedItemIdx == i)
                {
                    color = TextForeColorSet[5];
                    Font f = new Font(CommUtil.GetDefaultFont(), 9f, System.Drawing.FontStyle.Bold);
                    font = f;
                }

                // Hover takes precedence over the list box selection; a hovered selected row shows
                // the hover bar, not the pressed bar.
                if (item.ItemOvered)
                {
                    CustomCommonLib.DrawImage(e.Graphics, SelecteImageSet[0], 0, y, this.Width,
                        SelecteImageSet[0].Height, 0, 0, SelecteImageSet[0].Width, SelecteImageSet[0].Height);
                    color = TextForeColorSet[1];
                    idx = 1;
                }
                else if (this.SelectedIndex == i)
                {
                    CustomCommonLib.DrawImage(e.Graphics, SelecteImageSet[1], 0, y, this.Width,
                        SelecteImageSet[0].Height, 0, 0, SelecteImageSet[0].Width, SelecteImageSet[0].Height);
                    color = TextForeColorSet[2];
                    idx = 2;
                }

                int layoutItemIndex = SetLayoutIcon(item);

                // Draws one quarter-width frame of the icon strip, centred vertically in the row
                // at x = 11. For an 80-pixel-wide strip on a hovered row (idx = 1), the source
                // rectangle starts at x = 20 and is 20 pixels wide.
                CustomCommonLib.DrawImage(e.Graphics, LayoutImageSet[layoutItemIndex], 11, y + (ItemHeight - LayoutImageSet[layoutItemIndex].Height) / 2,
                    LayoutImageSet[layoutItemIndex].Width / 4, LayoutImageSet[layoutItemIndex].Height,
                    idx * LayoutImageSet[layoutItemIndex].Width / 4, 0, LayoutImageSet[layoutItemIndex].Width / 4,
                    LayoutImageSet[layoutItemIndex].Height);

                using (SolidBrush sb = new SolidBrush(color))
                {
                    // The text x offset is based on the first icon's frame width plus 21, so all
                    // rows align even if icon widths differ. The y offset uses the control's
                    // normal font height even when the bold font is drawn.
                    e.Graphics.DrawString(item.ItemText, font, sb,
                        LayoutImageSet[0].Width / 4 + 21, y + (ItemHeight - this.Font.Height) / 2);
                    e.Graphics.DrawLine(linePen, new Point(0, yLine), new Point(this.Width, yLine));
                }

                // Resets hover on every row after painting, so a row stays highlighted only while
                // mouse events keep setting it.
                item.ItemOvered = false;
            }
            linePen.Dispose();

            base.OnPaint(e);
        }


        /// <summary>
        /// Maps the item's screen mode and pattern to a position in LayoutImageSet. Any combination
        /// not listed, including an unmatched pattern inside a matched mode, falls through to index
        /// 0. SPLIT and CUSTOM share index 22, the last image, with the MAP_MULTIVIEW pattern.
        /// </summary>
        private int SetLayoutIcon(CustomListItem item)
        {
            Layout layout = item.LayoutInfo;

            if (layout.m_nScreenMode == SCREEN_MODE.MULTIVIEW)
            {
                if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_1)
                {
                    return 0;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_10)
                {
                    return 11;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_13)
                {
                    return 13;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_16)
                {
                    return 15;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_4)
                {
                    return 3;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_6_1)
                {
                    return 6;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_6_2)
                {
                    return 7;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_8)
                {
                    return 8;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULTIVIEW_9)
                {
                    return 9;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MULIVIEW_20)
                {
                    return 10;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.USER_PATTERN1)
                {
                    return 1;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.USER_PATTERN2)
                {
                    return 2;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.USER_PATTERN3)
                {
                    return 4;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.USER_PATTERN4)
                {
                    return 12;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.USER_PATTERN5)
                {
                    return 14;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.USER_PATTERN6)
                {
                    return 5;
                }
            }
            else if (layout.m_nScreenMode == SCREEN_MODE.MAP_MULTIVIEW)
            {
                if (layout.m_nPattern == LAYOUT_PATTERN.MAP_MULTIVIEW)
                {
                    return 22;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MAP_MULIVIEW_1x1)
                {
                    return 18;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MAP_USER_PATTERN1)
                {
                    return 17;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MAP_USER_PATTERN2)
                {
                    return 19;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MAP_USER_PATTERN3)
                {
                    return 20;
                }
                else if (layout.m_nPattern == LAYOUT_PATTERN.MAP_USER_PATTERN4)
                {
                    return 21;
                }
            }
            else if (layout.m_nScreenMode == SCREEN_MODE.SPLIT || layout.m_nScreenMode == SCREEN_MODE.CUSTOM)
            {
                return 22;
            }

            return 0;
        }
    }

    /// <summary>
    /// Header strip docked to the top with a 25-pixel default height. It draws two one-pixel lines
    /// across its bottom two rows.
    /// </summary>
    public class CustomPanel : System.Windows.Forms.Panel
    {
        Pen linePen;

        public CustomPanel()
        {
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint
                         | System.Windows.Forms.ControlStyles.ResizeRedraw
                         | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint
                         | System.Windows.Forms.ControlStyles.DoubleBuffer, true);

            this.BackColor = System.Drawing.Color.FromArgb(49, 49, 49);
            this.Size = new System.Drawing.Size(100, 25);
            this.Dock = DockStyle.Top;
            linePen = new Pen(System.Drawing.Color.FromArgb(0, 0, 0));
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            // Recreates the pen if the field is empty before drawing.
            if (linePen == null)
            {
                linePen = new Pen(Color.FromArgb(0, 0, 0));
            }

            e.Graphics.DrawLine(linePen, new Point(0, this.Height - 2), new Point(this.Width, this.Height - 2));

            // The pen's colour is changed in place, so it keeps the (57, 57, 57) colour for any
            // later use.
            linePen.Color = Color.FromArgb(57, 57, 57);
            e.Graphics.DrawLine(linePen, new Point(0, this.Height - 1), new Point(this.Width, this.Height - 1));

            base.OnPaint(e);
        }

        /// <summary>
        /// The pen is held for the panel's lifetime and released only when the panel is finalized.
        /// </summary>
        ~CustomPanel()
        {
            linePen.Dispose();
        }
    }

    /// <summary>
    /// Row data for CustomList: display text, an ID and the layout used to pick the row's icon.
    /// </summary>
    public class CustomListItem
    {
        public Guid UID;
        private Layout _LayoutInfo;
        public Layout LayoutInfo
        {
            get
            {
                return _LayoutInfo;
            }
            // Assigning through the property copies the layout's Name and Uuid into ItemText and
            // UID. Writing _LayoutInfo directly would leave those fields stale.
            set
            {
                this._LayoutInfo = value;
                this.ItemText = LayoutInfo.Name;
                this.UID = LayoutInfo.Uuid;
            }
        }

        /// <summary>
        /// A shallow copy: the clone has its own ItemOvered, ItemText and UID fields but refers to
        /// the same Layout object.
        /// </summary>
        public CustomListItem Copy()
        {
            return (CustomListItem)this.MemberwiseClone();
        }

        public bool ItemOvered = false;
        public string ItemText = "";

        public CustomListItem(Layout layout)
        {
            this._LayoutInfo = layout;
            this.ItemText = LayoutInfo.Name;
            this.UID = LayoutInfo.Uuid;
        }

        /// <summary>
        /// Sets only the text; LayoutInfo stays unset and UID stays Guid.Empty.
        /// </summary>
        public CustomListItem(string PresetName)
        {
            this.ItemText = PresetName;
        }
    }
}
