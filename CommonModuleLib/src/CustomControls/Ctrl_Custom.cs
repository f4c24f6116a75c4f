/*
 * Holds two drawing helpers. One tiles a source region of an image across a destination rectangle.
 * The other is an owner-drawn list box that paints each CustomListBoxItem with an optional
 * image-list icon and its own text color. Drawing an entry falls back to plain text when the cast
 * or the drawing throws.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using XScreenCtrl;
using System.Resources;
using CommonLib;
using System.Linq;
using CommonCustomControlLib;
using System.Management;
using LogLib;
using NAudio.Wave;

namespace CustomControls
{
    #region CustomeCommonLib
    public class CustomeCommonLib
    {
        /// <summary>
        /// Each tile is drawn at full source size. The position moves one tile forward while two
        /// more tiles would still fit; otherwise it jumps to the far edge, which ends that row or
        /// column. For example, with a width of 25 and a tile of 10, tiles are drawn at x = 0 and x
        /// = 10, then x becomes 25.
        /// </summary>
        public static void DrawImage(Graphics g, Image source, int destX, int destY, int destWidth, int destHeight, int srcX, int srcY, int srcWidth, int srcHeight)
        {
            for (int y = destY; y < destY + destHeight; )
            {
                for (int x = destX; x < destX + destWidth; )
                {
                    g.DrawImage(source, new Rectangle(x, y, srcWidth, srcHeight), srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel);
                    if (x + srcWidth * 2 <= destX + destWidth) x += srcWidth;
                    else if (x + srcWidth * 2 > destX + destWidth) x = destX + destWidth;
                }
                if (y + srcHeight * 2 <= destY + destHeight) y += srcHeight;
                else if (y + srcHeight * 2 > destY + destHeight) y = destY + destHeight;
            }
        }
    }
    #endregion

    #region CustomListBox
    public class CustomListBox : ListBox
    {
        #region Declare Value

        public ImageList imageList
        {
            get { return _myImageList; }
            set { _myImageList = value; }
        }
        public ImageList _myImageList = new ImageList();

        public int ThisWidth = 0;
        public int ThisHeight = 0;

        public int MotionCount = 0;
        public int AlarmCount = 0;
        public int VideoLossCount = 0;
        public int IVCount = 0;

        #endregion

        #region Custom ListBox functions

        /// <summary>
        /// OwnerDrawFixed sends every item through OnDrawItem at the fixed 30-pixel height.
        /// </summary>
        public CustomListBox()
            : base()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.ItemHeight = 30;
            this.ScrollAlwaysVisible = false;
            this.HorizontalScrollbar = false;
        }

        /// <summary>
        /// An empty list draws nothing. An item with an ImageIndex gets its icon at the left edge
        /// and its text shifted right by the image width. Otherwise Text and any SecondText are
        /// drawn at the same origin. Any exception, including a failed cast or an index of -1,
        /// falls back to ToString() in the default fore color, or to the list's Text when the index
        /// is -1.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (Items.Count <= 0) return;

            e.DrawBackground();
            e.DrawFocusRectangle();

            CustomListBoxItem item;
            Rectangle bounds = e.Bounds;
            Size imgSize = _myImageList.ImageSize;
            int top = bounds.Top;
            int bottom = bounds.Bottom;

            try
            {
                item = (CustomListBoxItem)Items[e.Index];
                {
                    SolidBrush brush = new SolidBrush(item.TextColor);
                    try
                    {
                        if (item.ImageIndex != -1)
                        {
                            imageList.Draw(e.Graphics, bounds.Left, bounds.Top, item.ImageIndex);
                            e.Graphics.DrawString(item.Text, e.Font, brush, bounds.Left + imgSize.Width, bounds.Top);
                        }
                        else
                        {
                            e.Graphics.DrawString(item.Text, e.Font, brush, bounds.Left, bounds.Top);
                            if (item.SecondText != null) e.Graphics.DrawString(item.SecondText, e.Font, brush, bounds.Left, bounds.Top);
                        }
                    }
                    finally
                    {
                        // Each brush is disposed in a finally block, so it is released even when
                        // drawing throws.
                        if (brush != null) ((IDisposable)brush).Dispose();
                    }
                }
            }
            catch
            {
                SolidBrush brush = new SolidBrush(e.ForeColor);
                try
                {
                    if (e.Index != -1) e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, bounds.Left, bounds.Top);
                    else e.Graphics.DrawString(this.Text, e.Font, brush, bounds.Left, bounds.Top);
                }
                finally
                {
                    if (brush != null) ((IDisposable)brush).Dispose();
                }
            }
            // Runs after the custom painting, which raises the standard DrawItem event for any
            // outside handlers.
            base.OnDrawItem(e);
        }
        #endregion
    }
    #endregion       
}
