/*
 * Shows a CustomList inside a panel with a custom vertical scroll bar, and scrolls it by moving
 * the whole list upward inside the panel rather than scrolling its contents. Size changes of the
 * panel or the list, and scroll bar events, all lead to ScrollGroupPaneBar, which shows or hides
 * the bar and places the list. Add, Delete and Update change the items and then call
 * ChangeListSize, whose resize raises the list's SizeChanged handler and so recomputes scrolling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CustomControls;


namespace CustomControls
{
    public partial class CustomScrollList : UserControl
    {
        public int SelectedIndex
        {
            set
            {
                LayoutListControl.SelectedIndex = value;
            }
        }

        public int SelectedItemIdx
        {
            set
            {
                LayoutListControl.SelectedItemIdx = value;
            }
        }

        public CustomScrollList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scroll range runs from 0 to list height minus 1, and one page is the panel height. For a
        /// 500-pixel list in a 200-pixel panel, Maximum is 499 and LargeChange is 200. A Value of
        /// 120 puts the list's top at -120. The bar sits 2 pixels in from the panel's right edge.
        /// </summary>
        private void ScrollGroupPaneBar()
        {
            if (LayoutListControl.Bounds.Height > pnlMain.Height)
            {
                vScrollBar.Size = new Size(vScrollBar.ScrollWidth, pnlMain.Height);
                vScrollBar.Location = new Point(pnlMain.Width - vScrollBar.ScrollWidth - 2, 0);

                if (LayoutListControl.Bounds.Height > pnlMain.Height)
                {
                    vScrollBar.SmallChange = 3;
                    vScrollBar.LargeChange = pnlMain.Height ;
                    vScrollBar.Minimum = 0;
                    vScrollBar.Maximum = LayoutListControl.Bounds.Height - 1;
                    vScrollBar.Visible = true;
                    vScrollBar.ScrollVisible = true;

                    LayoutListControl.SetBounds(0, -vScrollBar.Value, LayoutListControl.Bounds.Width, LayoutListControl.Bounds.Height);
                }
            }
            else
            {
                // When the list fits, the bar is reset to zero and hidden, and the list goes back
                // to the panel's top-left corner so no old offset remains.
                vScrollBar.Value = 0;
                vScrollBar.Minimum = 0;
                vScrollBar.Maximum = 0;
                vScrollBar.Visible = false;
                vScrollBar.ScrollVisible = false;

                LayoutListControl.SetBounds(0, 0, LayoutListControl.Bounds.Width, LayoutListControl.Bounds.Height);
            }
        }

        private void CtrlGroupPaneBarEx_SizeChanged(object sender, EventArgs e)
        {
            // Leaves a 1-pixel margin on every side. A 280x219 control gives a 278x217 panel at
            // (1,1).
            this.pnlMain.SetBounds(1, 1, this.Width - 2, this.Height - 2);
        }

        private void LayoutListControl_SizeChanged(object sender, EventArgs e)
        {
            ScrollGroupPaneBar();
        }

        private void pnlMain_SizeChanged(object sender, EventArgs e)
        {
            ScrollGroupPaneBar();
            // Widening the list to the panel raises LayoutListControl_SizeChanged, which runs
            // ScrollGroupPaneBar again with the new size.
            LayoutListControl.Size = new Size(pnlMain.Width, LayoutListControl.Size.Height);
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollGroupPaneBar();
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            ScrollGroupPaneBar();
        }

        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollGroupPaneBar();
        }

        private void hScrollBar_ValueChanged(object sender, EventArgs e)
        {
            ScrollGroupPaneBar();
        }


        public void AdjustScrollGroupPaneBar()
        {
            ScrollGroupPaneBar();
        }

               

        // Layout 이미지 리스트 업데이트 함수
        public void Add(CustomListItem LayoutItem)
        {
            LayoutListControl.Items.Add(LayoutItem);
            ChangeListSize();
        }

        /// <summary>
        /// Removes the first item whose UID matches and returns the index chosen as the new
        /// selection, or -1. If the item is not found, only the list size is refreshed.
        /// </summary>
        public int Delete(CustomListItem LayoutItem, int[] SelectedIdxinMonitor)
        {
            int DeletePos = -1;
            int movepos = -1;

            for (int i = 0; i < LayoutListControl.Items.Count; i++)
            {
                if (((CustomListItem)LayoutListControl.Items[i]).UID == LayoutItem.UID)
                {
                    DeletePos = i;
                    break;
                }
            }


            if (DeletePos >= 0)
            {
                // If the selected item is deleted, selection moves to the previous item when it
                // was last, otherwise to the next. With 5 items, deleting selected index 4 gives
                // 3. This is set before RemoveAt.
                if (DeletePos == LayoutListControl.SelectedIndex)
                {
                    if (DeletePos == LayoutListControl.Items.Count - 1)
                    {
                        movepos = DeletePos - 1;

                        LayoutListControl.SelectedIndex = movepos;
                    }
                    else if (DeletePos < LayoutListControl.Items.Count - 1)
                    {
                        movepos = DeletePos + 1;

                        LayoutListControl.SelectedIndex = movepos;
                    }
                }

                // Indexes after the deleted item are decremented so they keep pointing at the same
                // item once it is removed, and an index equal to it is cleared to -1.
                if (DeletePos == LayoutListControl.SelectedItemIdx)
                    LayoutListControl.SelectedItemIdx = -1;
                else if (DeletePos < LayoutListControl.SelectedItemIdx)
                    LayoutListControl.SelectedItemIdx--;

                // Reads and writes the first four entries of SelectedIdxinMonitor, so the caller
                // must pass an array with at least four elements.
                for (int i = 0; i < 4; i++)
                {
                    if (DeletePos == SelectedIdxinMonitor[i])
                        SelectedIdxinMonitor[i] = -1;
                    else if (DeletePos < SelectedIdxinMonitor[i])
                        SelectedIdxinMonitor[i]--;
                }

                LayoutListControl.Items.RemoveAt(DeletePos);
            }

            ChangeListSize();
            

            return movepos;
        }

        /// <summary>
        /// Replaces the item with the same UID at its current position and returns that position,
        /// or -1 if none matches. SelectedIndex is saved before removal and written back after the
        /// insert.
        /// </summary>
        public int Update(CustomListItem LayoutItem)
        {
            int UpdatePos = -1;
            int PrevSelected = -1;

            for (int i = 0; i < LayoutListControl.Items.Count; i++)
            {
                if (((CustomListItem)LayoutListControl.Items[i]).UID == LayoutItem.UID)
                {
                    UpdatePos = i;
                    break;
                }
            }

            if (UpdatePos >= 0)
            {
                PrevSelected = LayoutListControl.SelectedIndex;

                LayoutListControl.Items.RemoveAt(UpdatePos);
                LayoutListControl.Items.Insert(UpdatePos, LayoutItem);
                LayoutListControl.SelectedIndex = PrevSelected;
            }

            ChangeListSize();

            return UpdatePos;
        }

        public void ChangeListSize()
        {
            // Height is item height times count, for example 20 x 6 = 120, and 0 for an empty
            // list. Width follows this control, not the panel.
            LayoutListControl.Size = new Size(this.Width, LayoutListControl.ItemHeight * LayoutListControl.Items.Count);
        }
    }
}
