/*
 * An owner-drawn, collapsible ListBox that paints CustomLayoutListItem entries as white text, with
 * a "+" button on the first row. Clicking the button flips Expanded and resizes the client area to
 * either one row or every row. It then calls RefreshItems so that OnDrawItem repaints each row.
 * The vertical scrollbar is hidden by removing WS_VSCROLL from the window style unless
 * VerticalScrollbar is set. Entries of other types fail the cast in OnDrawItem, and that row is
 * left undrawn.
 */
using System;
using CustomControls;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace CustomControls
{
    public class CustomLayoutList_ : ListBox
    {   
        const int WS_VSCROLL = 0x00200000;
        bool verticalScrollbar;
        private Button btnExpand = new Button();

        public bool Expanded = true;

        public ImageList m_ImageList = new ImageList();

        public CustomLayoutList_()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.ItemHeight = 30;
            this.ScrollAlwaysVisible = false;
            this.HorizontalScrollbar = false;
            this.btnExpand.Size = new Size(14, 14);
            this.btnExpand.Text = "+";
            this.btnExpand.Click +=new EventHandler(btnExpand_Click);
            this.Controls.Add(this.btnExpand);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // The style is read only when the native handle is created, so changing
                // VerticalScrollbar needs RecreateHandle to apply.
                CreateParams cp = base.CreateParams;
                if (!verticalScrollbar)
                    cp.Style &= ~WS_VSCROLL;
                return cp;
            }
        }

        public virtual bool VerticalScrollbar  
        {
            get
            {
                return verticalScrollbar;
            }
            set
            {
                // Equal values return early to avoid rebuilding the native window for nothing.
                if (verticalScrollbar != value)
                {
                    verticalScrollbar = value;
                    this.RecreateHandle();
                }
            }
        }

        private void btnExpand_Click(object sender, EventArgs e)
        {
            if (Expanded)
            {
                this.Expanded = false;
                // With ItemHeight 30, the client area becomes 30 pixels tall, showing only the
                // header row.
                this.ClientSize = new Size(this.ClientSize.Width, ItemHeight);
            }
            else
            { 
                this.Expanded = true; 
                // For example, 4 items give 30 * 4 = 120 pixels, enough for every row without
                // scrolling.
                this.ClientSize = new Size(this.ClientSize.Width, this.ItemHeight * this.Items.Count);
            }
            this.RefreshItems();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (this.Items.Count > 0)
            {
                CustomLayoutListItem layoutItem;
                Rectangle itemRect = e.Bounds;
                try
                {
                    // While collapsed, every row drawn shows Items[0]'s text. Row 0 is also where
                    // the expand button gets placed.
                    if (e.Index == 0 || !Expanded)
                    {
                        layoutItem = (CustomLayoutListItem)Items[0];
                        Pen linePen = new Pen(Color.FromArgb(73, 73, 73));
                        linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        // The y value ignores itemRect.Top, so this assumes the row starts at the
                        // top: (30 - 14) / 2 - 1 = 7.
                        btnExpand.Location = new Point(itemRect.Left + 10, (itemRect.Height - btnExpand.Height)/2 - 1);
                        SolidBrush drawBrush = new SolidBrush(Color.White);
                        using (drawBrush)
                        {
                            // The text starts 10 pixels right of the button, and y again ignores
                            // itemRect.Top. With a 15-pixel font, (30 - 15) / 2 + 1 = 8 by integer
                            // division.
                            e.Graphics.DrawString(layoutItem.ItemText, e.Font, drawBrush, btnExpand.Right + 10, (itemRect.Height - e.Font.Height) / 2 + 1);
                        }
                        linePen.Dispose();
                    }
                    else if (Expanded)
                    {
                        e.DrawBackground();
                        layoutItem = (CustomLayoutListItem)Items[e.Index];
                        Pen linePen = new Pen(Color.FromArgb(73, 73, 73));
                        linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                        SolidBrush drawBrush = new SolidBrush(Color.White);
                        using (drawBrush)
                        {
                            // Other rows indent text 40 pixels and draw a dotted separator along
                            // the row's top edge.
                            e.Graphics.DrawString(layoutItem.ItemText, e.Font, drawBrush, itemRect.Left + 40, itemRect.Top + (itemRect.Height - e.Font.Height) / 2 + 1);
                            e.Graphics.DrawLine(linePen, new Point(itemRect.Left, itemRect.Top), new Point(itemRect.Right, itemRect.Top));
                        }
                        linePen.Dispose();
                    }
                }
                catch { }

                base.OnDrawItem(e);
            }
        }
    }

    /// <summary>
    /// Holds one row: ItemText is drawn by the list and returned by ToString, while ImageIndex and
    /// UID are stored alongside it.
    /// </summary>
    public class CustomLayoutListItem
    {
        public string ItemText;
        public int ImageIndex;
        public uint UID;

        public CustomLayoutListItem(string text, int imageindex, uint uid)
        {
            this.ItemText = text;
            this.ImageIndex = imageindex;
            this.UID = uid;
        }

        public override string ToString()
        {
            return this.ItemText;
        }
    }
}
