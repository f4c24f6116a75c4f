using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonCustomControlLib
{
    /// <summary>
    /// A tree in a scrolling panel, with the context menus the tree panels show. The tree is as
    /// tall as its visible nodes (ChangeTreeSize) and pnlMain scrolls it; expanding or collapsing
    /// a node resizes it, except while the tree's bExpandAll / bCollapseAll is raised. The menus
    /// hold their items in the order the panels address them by index; their texts are set by
    /// the panels.
    /// </summary>
    public class CustomScrollTree : UserControl
    {
        public Panel pnlMain;
        public CustomTreeView.CustomTreeView treeView;

        public ContextMenuStrip Context_Device;
        public ContextMenuStrip Context_Camera;
        public ContextMenuStrip Context_AlarmIn;
        public ContextMenuStrip Context_AlarmOut;
        public ContextMenuStrip Context_Group;
        public ContextMenuStrip Context_Ground;
        public ContextMenuStrip Context_Favorite;

        public ToolStripMenuItem Device_item1, Device_item2, Device_item3, Device_item4, Device_item5;
        public ToolStripMenuItem Camera_item1, Camera_item2, Camera_item3, Camera_item4;
        public ToolStripMenuItem AlarmIn_item1;
        public ToolStripMenuItem AlarmOut_item1, AlarmOut_item2;
        public ToolStripMenuItem Group_item1, Group_item2, Group_item3;
        public ToolStripMenuItem GroundMenu_SortUID, GroundMenu_SortName, GroundMenu_SortType, GroundMenu_SortConnected;
        public ToolStripMenuItem GroundMenu_ExpandAll, GroundMenu_CollapseAll, GroundMenu_FindObject, GroundMenu_HideDevice;
        public ToolStripMenuItem FavoriteAdd, FavoriteDlete, FavoriteModify;

        /// <summary>
        /// The AUX and day/night items; the AUX panel puts them on its menus.
        /// </summary>
        public ToolStripMenuItem AUX_ALL_ON_item, AUX_ALL_OFF_item;
        public ToolStripMenuItem DAY_NIGHT_ALL_CTRL_item, COLOR_ALL_item, BW_ALL_item, AUTO_ALL_item;
        public ToolStripMenuItem DAY_NIGHT_CTRL_item, COLOR_item, BW_item, AUTO_item;

        public CustomScrollTree()
        {
            treeView = new CustomTreeView.CustomTreeView { Location = new Point(0, 0), Scrollable = false, BorderStyle = BorderStyle.None, HideSelection = false };
            pnlMain = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            pnlMain.Controls.Add(treeView);
            Controls.Add(pnlMain);

            Context_Device = Menu(Device_item1 = Item(), Device_item2 = Item(), Device_item3 = Item(), Device_item4 = Item(), Device_item5 = Item());
            // The device tree removes up to three of the four camera items for its host and then
            // sets Items[0] to [3] of what is left, so three more, hidden, items follow them.
            Context_Camera = Menu(Camera_item1 = Item(), Camera_item2 = Item(), Camera_item3 = Item(), Camera_item4 = Item(),
                new ToolStripMenuItem("") { Visible = false }, new ToolStripMenuItem("") { Visible = false }, new ToolStripMenuItem("") { Visible = false });
            Context_AlarmIn = Menu(AlarmIn_item1 = Item());
            Context_AlarmOut = Menu(AlarmOut_item1 = Item(), AlarmOut_item2 = Item());
            Context_Group = Menu(Group_item1 = Item(), Group_item2 = Item(), Group_item3 = Item());
            Context_Ground = Menu(GroundMenu_SortUID = Item(), GroundMenu_SortName = Item(), GroundMenu_SortType = Item(), GroundMenu_SortConnected = Item(),
                GroundMenu_ExpandAll = Item(), GroundMenu_CollapseAll = Item(), GroundMenu_FindObject = Item(), GroundMenu_HideDevice = Item());
            Context_Favorite = Menu();
            FavoriteAdd = Item();
            FavoriteDlete = Item();
            FavoriteModify = Item();

            AUX_ALL_ON_item = Item();
            AUX_ALL_OFF_item = Item();
            DAY_NIGHT_ALL_CTRL_item = Item(COLOR_ALL_item = Item(), BW_ALL_item = Item(), AUTO_ALL_item = Item());
            DAY_NIGHT_CTRL_item = Item(COLOR_item = Item(), BW_item = Item(), AUTO_item = Item());

            treeView.AfterExpand += (s, e) => { if (!treeView.bExpandAll) ChangeTreeSize(); };
            treeView.AfterCollapse += (s, e) => { if (!treeView.bCollapseAll) ChangeTreeSize(); };
            pnlMain.Resize += (s, e) => ChangeTreeSize();
        }

        /// <summary>
        /// Fits the tree to its visible nodes and to the panel's width.
        /// </summary>
        public void ChangeTreeSize()
        {
            int nRows = 0;
            for (TreeNode node = treeView.Nodes.Count > 0 ? treeView.Nodes[0] : null; node != null; node = node.NextVisibleNode)
                nRows++;
            treeView.Size = new Size(pnlMain.ClientSize.Width, Math.Max(pnlMain.ClientSize.Height, (nRows + 1) * treeView.ItemHeight));
        }

        /// <summary>
        /// The last node the tree shows; null for an empty tree.
        /// </summary>
        public TreeNode FindLastNode()
        {
            TreeNode last = null;
            for (TreeNode node = treeView.Nodes.Count > 0 ? treeView.Nodes[0] : null; node != null; node = node.NextVisibleNode)
                last = node;
            return last;
        }

        private static ContextMenuStrip Menu(params ToolStripItem[] arrItems)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.AddRange(arrItems);
            return menu;
        }

        private static ToolStripMenuItem Item(params ToolStripItem[] arrDropDown)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.DropDownItems.AddRange(arrDropDown);
            return item;
        }
    }
}
