using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CommonModuleLib
{

    /// <summary>
    /// Derives from Control but draws nothing itself. The inherited InvokeRequired and Invoke
    /// members are what OnResponse uses to move work onto the UI thread, and every visible element
    /// it manages belongs to m_parent.CustomAlarmTreeview.
    /// </summary>
    public class AlarmTreeCtrl: Control
    {
        #region member declaration

        /// <summary>
        /// The owner supplies the tree view, its menus, localized strings, the data center, the
        /// request channel and the shared find-window flag. It is set once in the constructor.
        /// Every handler dereferences it without a null check, apart from ClearAllInfoTree.
        /// </summary>
        private MenuComponent m_parent = null;

        /// <summary>
        /// The find window opened from the background menu, the site menu or Ctrl+F. The field is
        /// replaced on each open. Whether a new window may be created is decided by
        /// m_parent.FindObjectExist, not by this field.
        /// </summary>
        public CommonMessageForms.FindForm FindObjectForm = null;

        /// <summary>
        /// Device naming mode. In mode 0 device nodes are labelled with Name, in mode 1 with Name2,
        /// each followed by the peer address in parentheses. CheckViewCameraNameOfDevice sets it
        /// from SystemInfo, and the builders, Update_DeviceNode and ChangeViewCameraNameOfDevice
        /// read it. Output labels in Update_NodeStatus are refreshed only in mode 0.
        /// </summary>
        private int m_nViewCameraNameOfDevice = 0;

        /// <summary>
        /// Assignment snapshot of the tree, keyed by (UID, parent UID). A site is keyed under its
        /// parent site, a device under its site, and a relay channel under its device, with the
        /// site kept in m_nPPID. Init_AssignDictionary fills it on a full rebuild,
        /// Update_AssignDictionary replaces it on each structure update, and AddTreeNode and
        /// FindUnassignedNode read it.
        /// </summary>
        private Dictionary<Dickey, NodeInfo> m_dicAssignInfoOrg = new Dictionary<Dickey, NodeInfo>();
        /// <summary>
        /// Work list for one structure update: ADD entries for keys absent from the snapshot and
        /// DELETE entries for keys that have vanished from it. It is cleared at the start of
        /// Update_AssignDictionary and consumed in enumeration order by Update_Object_Tree.
        /// </summary>
        private Dictionary<Dickey, NodeInfo> m_dicUpdateInfo = new Dictionary<Dickey, NodeInfo>();

        /// <summary>
        /// Re-entrancy guard for EventViewerAfterCheck. Setting Checked on other nodes raises
        /// AfterCheck again. While this flag is false those nested calls do nothing, so one user
        /// click drives exactly one propagation pass.
        /// </summary>
        private bool m_bEntrance = true; 
        /// <summary>
        /// Controls whether device nodes are created. When false, AddDeviceAlarmNode skips the
        /// device step, finds no parent device and attaches each output directly under its site.
        /// The background menu toggles it and then rebuilds the whole tree.
        /// </summary>
        private bool m_bShowDevice = true;

        List<CommonLib.Channels.UserGroup> m_lstUserGroup = new List<CommonLib.Channels.UserGroup>();


        //////////////////////////////////
        // 최적화 관련 
        private Dictionary<Guid, TreeNode> m_dicSiteAlarmNodes = null;
        /// <summary>
        /// Device lookup from device UID, then site UID, to the device's node under that site,
        /// because one device can be shown under several sites. Its companion m_dicSiteAlarmNodes,
        /// declared just above, maps site and output UIDs to single nodes. Both are created in the
        /// constructor, cleared at each full rebuild and refilled by Init_TreeNodeDictionary.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, TreeNode>> m_dicDeviceNoedsDic = null;
        //////////////////////////////////

        public bool m_bHasAlarmPermission = true;

        #region DEVICE TREE IMAGE

        /// <summary>
        /// Image indices in declaration order: Device 0, IPCamera 1, AlarmIn 2, AlarmOut 3, then
        /// the Dis variants 4 to 7. Each disabled image therefore sits 4 above its connected
        /// counterpart, for example DisAlarmIn is 2 + 4 = 6.
        /// </summary>
        public enum TreeImage
        {
            Device = 0,
            IPCamera,
            AlarmIn,
            AlarmOut,
            DisDevice,
            DisIPCamera,
            DisAlarmIn,
            DisAlarmOut
        }

        #endregion

        #region Assign info

        /// <summary>
        /// Composite dictionary key. As a struct of two Guid fields it compares by value, so two
        /// keys built separately from the same pair find the same entry. The same UID under two
        /// different parents gives two distinct keys, which is how one device can appear under
        /// several sites.
        /// </summary>
        private struct Dickey
        {
            /// <summary>
            /// The entry's own UID: a site, a device or a relay channel.
            /// </summary>
            public Guid m_nUID;
            /// <summary>
            /// The entry's parent in the tree: the parent site for a site, the site for a device,
            /// the device for a channel.
            /// </summary>
            public Guid m_nPID;
        }

        /// <summary>
        /// One snapshot or work-list entry, distinct from the tree tag type of the same name. As a
        /// struct it is copied whenever it is read from or written to a dictionary, so entries are
        /// built fully before they are added and are never changed in place.
        /// </summary>
        private struct NodeInfo
        {
            public CommonLib.CHANNEL_TYPE m_ChannelType;
            /// <summary>
            /// NONE for snapshot entries; ADD or DELETE for entries in m_dicUpdateInfo.
            /// </summary>
            public UpdateCmd m_UpdateCmd;
            /// <summary>
            /// Creation time of the device or channel, taken from the data center. UpdateAssignInfo
            /// uses it to queue new devices and new channels oldest first. It stays 0 for sites and
            /// for units the data center does not return.
            /// </summary>
            public long CreateTime;
            public Guid m_nUID;
            public Guid m_nPID;
            /// <summary>
            /// Grandparent: the site for a channel entry, and Guid.Empty for site and device
            /// entries. Add_AlarmNodes uses it to find the site node, and AddTreeNode matches it
            /// against the site being built.
            /// </summary>
            public Guid m_nPPID;
            /// <summary>
            /// Copied into the node tag's CameraLevel by Add_AlarmNodes. Both dictionary builders
            /// store 0 here.
            /// </summary>
            public uint m_nLV;
        }

        /// <summary>
        /// Update_Object_Tree acts on DELETE and ADD. Entries carrying any other value pass through
        /// it without effect.
        /// </summary>
        private enum UpdateCmd
        {
            NONE = 0,
            ADD,
            DELETE,
            UPDATE
        }

        #endregion
        #endregion

        /// <summary>
        /// The owner's CustomAlarmTreeview must already exist, because the constructor subscribes
        /// to its events at once. The tree starts empty. Nothing is built until an EVT_NET event or
        /// the device toggle calls Add_Object_Tree.
        /// </summary>
        public AlarmTreeCtrl(MenuComponent send_Instance)
        {
            m_parent = send_Instance;
            m_nViewCameraNameOfDevice = 0;
            // The find window is tied to the tree view's lifetime, so it is disposed together with
            // the view.
            m_parent.CustomAlarmTreeview.Disposed += CustomAlarmTreeview_Disposed;

            // Handlers are wired before the lookup dictionaries exist. This works because no
            // handler runs until the constructor has returned and the user interacts with the
            // tree.
            Init_Event();

            m_dicSiteAlarmNodes = new Dictionary<Guid, TreeNode>();
            m_dicDeviceNoedsDic = new Dictionary<Guid, Dictionary<Guid, TreeNode>>();
        }

        #region Event

        /// <summary>
        /// Runs when the owner's tree view is disposed, so a find window does not outlive the tree
        /// it searches.
        /// </summary>
        void CustomAlarmTreeview_Disposed(object sender, EventArgs e)
        {
            if (FindObjectForm != null)
            {
                FindObjectForm.Dispose();
                FindObjectForm = null;
            }
        }

        #endregion

        #region treeview component Event

        /// <summary>
        /// 이벤트 초기화
        /// </summary>
        private void Init_Event()
        {
            // MouseUp opens the background menu only when no node lies under the cursor.
            // Right-clicks on nodes are handled through the tree's own OnNodeClick event.
            m_parent.CustomAlarmTreeview.treeView.MouseUp += treeView_MouseUp;
            // OnNodeClick is the custom tree's event. Its sender is the NodeBound of the clicked
            // node, which treeView_NodeMouseClick uses to test whether the click fell inside the
            // node's drawn area.
            m_parent.CustomAlarmTreeview.treeView.OnNodeClick += treeView_NodeMouseClick;

            // The panel around the tree also opens the background menu, for right-clicks outside
            // the tree control.
            m_parent.CustomAlarmTreeview.pnlMain.MouseClick += pnlMain_MouseClick;

            // Background menu: find, four sorts, expand or collapse all, and the device show or
            // hide toggle.
            m_parent.CustomAlarmTreeview.GroundMenu_FindObject.Click += GroundMenu_FindObject_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_SortUID.Click += GroundMenu_SortUID_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_SortName.Click += GroundMenu_SortName_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_SortType.Click += GroundMenu_SortType_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_SortConnected.Click += GroundMenu_SortConnected_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_ExpandAll.Click += GroundMenu_ExpandAll_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_CollapseAll.Click += GroundMenu_CollapseAll_Click;
            m_parent.CustomAlarmTreeview.GroundMenu_HideDevice.Click += GroundMenu_HideDevice_Click;

            // One ItemClicked handler per node-kind menu. treeView_NodeMouseClick chooses which of
            // these menus to show and prepares its items before showing it.
            m_parent.CustomAlarmTreeview.Context_Group.ItemClicked += Context_Group_ItemClicked;
            m_parent.CustomAlarmTreeview.Context_Device.ItemClicked += Context_Device_ItemClicked;
            m_parent.CustomAlarmTreeview.Context_AlarmOut.ItemClicked += Context_AlarmOut_ItemClicked;
            m_parent.CustomAlarmTreeview.Context_AlarmIn.ItemClicked += Context_AlarmIn_ItemClicked;

            // Double-click and Ctrl+F are wired in every client type, unlike check propagation
            // below; the double-click handler applies its own permission check for the monitor
            // client.
            m_parent.CustomAlarmTreeview.treeView.NodeMouseDoubleClick += treeView_NodeMouseDoubleClick;
            m_parent.CustomAlarmTreeview.treeView.KeyDown += treeView_KeyDown;

            // Check propagation is wired only in the monitor client.
            if (m_parent.ParentMan_Type == CommonLib.MAN_TYPE.MONITOR)
            {
                m_parent.CustomAlarmTreeview.treeView.AfterCheck += EventViewerAfterCheck;
            }
        }

        /// <summary>
        /// 컴포넌트 다국어
        /// </summary>
        public void Init_Language()
        {
            // Sets the fixed menu captions from the owner's string table. The alarm output
            // captions set here are overwritten each time a node click opens that menu, and the
            // hide or show caption is switched by the toggle handler.
            m_parent.CustomAlarmTreeview.GroundMenu_FindObject.Text = m_parent.Strings.str_FindObject;
            m_parent.CustomAlarmTreeview.GroundMenu_SortUID.Text = m_parent.Strings.str_SortUID;
            m_parent.CustomAlarmTreeview.GroundMenu_SortName.Text = m_parent.Strings.str_SortName;
            m_parent.CustomAlarmTreeview.GroundMenu_SortType.Text = m_parent.Strings.str_SortType;
            m_parent.CustomAlarmTreeview.GroundMenu_SortConnected.Text = m_parent.Strings.str_SortConnected;
            m_parent.CustomAlarmTreeview.GroundMenu_ExpandAll.Text = m_parent.Strings.str_ExpandAllTree;
            m_parent.CustomAlarmTreeview.GroundMenu_CollapseAll.Text = m_parent.Strings.str_CollapseAllTree;
            m_parent.CustomAlarmTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_HideDeviceNode;

            m_parent.CustomAlarmTreeview.Group_item1.Text = m_parent.Strings.str_FindObject;
            m_parent.CustomAlarmTreeview.Group_item2.Text = m_parent.Strings.str_ExpandThisGroup;
            m_parent.CustomAlarmTreeview.Group_item3.Text = m_parent.Strings.str_CollapseThisGroup;

            // Generic ON and OFF captions. The node click handler replaces them with output, beep,
            // aux or door texts before each display.
            m_parent.CustomAlarmTreeview.AlarmOut_item1.Text = m_parent.Strings.str_AlarmOutON;
            m_parent.CustomAlarmTreeview.AlarmOut_item2.Text = m_parent.Strings.str_AlarmOutOFF;

            m_parent.CustomAlarmTreeview.AlarmIn_item1.Text = m_parent.Strings.str_AlarmViewer;

            m_parent.CustomAlarmTreeview.Device_item1.Text = m_parent.Strings.str_Connect;
            m_parent.CustomAlarmTreeview.Device_item2.Text = m_parent.Strings.str_DisConnect;
            m_parent.CustomAlarmTreeview.Device_item3.Text = m_parent.Strings.str_DeviceInfo;
            m_parent.CustomAlarmTreeview.Device_item4.Text = m_parent.Strings.str_Device_Webpage;
        }

        /// <summary>
        /// Opens a whole-tree find window unless a find window is already open from any entry
        /// point. A second click while one is open does nothing.
        /// </summary>
        private void GroundMenu_FindObject_Click(object sender, EventArgs e)
        {
            // FindObjectExist is shared with the owner. It keeps one find window open across all
            // the places that can open it.
            if (!(m_parent.FindObjectExist))
            {
                //폼이 생성되어있으니까 이중실행 방지를 위해 FindObjectExist 값을 true로 해준다.
                m_parent.FindObjectExist = true;
                // Screen.FromControl gives the monitor that shows the owner, and that screen is
                // handed to the find window.
                Screen screen = Screen.FromControl(m_parent);
                FindObjectForm = new CommonMessageForms.FindForm(screen, 1);
                // Each search request from the window arrives at NodeFindForm_FindNode_ALL with
                // the direction and the text.
                FindObjectForm.FindNode += NodeFindForm_FindNode_ALL;
                //폼이 종료될때 FindObjectExist 값을 false로 변경
                FindObjectForm.CloseForm += m_parent.Close_FindObjectFormStatus;
                FindObjectForm.Show();
            }
        }

        /// <summary>
        /// Sorts every level of the tree with the UID sorter. The sorter stays assigned to the tree
        /// view after Sort returns. The ordering-change branch of OnEvent calls this handler
        /// directly to resort.
        /// </summary>
        private void GroundMenu_SortUID_Click(object sender, EventArgs e)
        {
            m_parent.CustomAlarmTreeview.treeView.TreeViewNodeSorter = new NodeSorterByUID();
            m_parent.CustomAlarmTreeview.treeView.Sort();
            m_parent.CustomAlarmTreeview.ChangeTreeSize();
        }

        private void GroundMenu_SortName_Click(object sender, EventArgs e)
        {
            SortbyName();
        }

        private void GroundMenu_SortType_Click(object sender, EventArgs e)
        {
            SortbyType(m_parent.CustomAlarmTreeview.treeView.Nodes);
        }

        private void GroundMenu_SortConnected_Click(object sender, EventArgs e)
        {
            SortbyConnected(m_parent.CustomAlarmTreeview.treeView.Nodes);
        }

        /// <summary>
        /// FindLastNode is called on the owner before expanding. bExpandAll is raised only while
        /// ExpandAll runs, so the owner's tree can tell a bulk expand from a single one, and
        /// BeginUpdate and EndUpdate keep the tree from redrawing once per node.
        /// </summary>
        private void GroundMenu_ExpandAll_Click(object sender, EventArgs e)
        {
            m_parent.CustomAlarmTreeview.FindLastNode();
            m_parent.CustomAlarmTreeview.treeView.BeginUpdate();
            m_parent.CustomAlarmTreeview.treeView.bExpandAll = true;
            m_parent.CustomAlarmTreeview.treeView.ExpandAll();
            m_parent.CustomAlarmTreeview.treeView.bExpandAll = false;
            m_parent.CustomAlarmTreeview.treeView.EndUpdate();
        }

        /// <summary>
        /// Mirrors the expand handler with bCollapseAll. Here ChangeTreeSize runs inside the update
        /// block, after collapsing and before redrawing resumes.
        /// </summary>
        private void GroundMenu_CollapseAll_Click(object sender, EventArgs e)
        {
            m_parent.CustomAlarmTreeview.treeView.BeginUpdate();
            m_parent.CustomAlarmTreeview.treeView.bCollapseAll = true;
            m_parent.CustomAlarmTreeview.treeView.CollapseAll();
            m_parent.CustomAlarmTreeview.treeView.bCollapseAll = false;
            m_parent.CustomAlarmTreeview.ChangeTreeSize();
            m_parent.CustomAlarmTreeview.treeView.EndUpdate();
        }

        /// <summary>
        /// Flips m_bShowDevice and sets the caption to the opposite action, then rebuilds. Both
        /// branches end in a full rebuild, so device nodes are created or left out from scratch
        /// rather than moved.
        /// </summary>
        private void GroundMenu_HideDevice_Click(object sender, EventArgs e)
        {
            if (m_bShowDevice)
            {
                m_parent.CustomAlarmTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_ShowDeviceNode;
                m_bShowDevice = false;
                // Hiding or showing devices rebuilds the whole tree. A null list tells
                // Add_Object_Tree this is a local rebuild.
                Add_Object_Tree(null, CommonLib.EVENT_TYPE.NONE);
            }
            else
            {
                m_parent.CustomAlarmTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_HideDeviceNode;
                m_bShowDevice = true;
                Add_Object_Tree(null, CommonLib.EVENT_TYPE.NONE);
            }
        }

        /// <summary>
        /// Handles a search request from the whole-tree find window. The warning form is built
        /// before searching but shown modally only when nothing matches. On a match the tree
        /// regains focus so the new selection is visible. IsDown true searches forward.
        /// </summary>
        private void NodeFindForm_FindNode_ALL(bool IsDown, string text)
        {
            Screen screen = Screen.FromControl(m_parent);
            CommonMessageForms.OneBtnForm form = new CommonMessageForms.OneBtnForm(CommonLib.Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"), CommonMessageForms.MSG_IMAGE_TYPE.WARNING, screen);
            form.TopMost = true;
            form.MessageText = CommonLib.Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

            if (IsDown)
            {
                if (TreeNodeNextFindAll(text))
                {
                    m_parent.CustomAlarmTreeview.treeView.Focus();
                }
                else
                {
                    form.ShowDialog();
                }
            }
            else
            {
                if (TreeNodePrevFindAll(text))
                {
                    m_parent.CustomAlarmTreeview.treeView.Focus();
                }
                else
                {
                    form.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Finds the next node after the selected one whose text contains NodeText. With no
        /// selection, the first root is the start node, and it is itself skipped. Returns false for
        /// an empty tree or when the walk ends, leaving the selection unchanged. Example: root A
        /// holds B, B holds C, and root D follows A. From C there is no child and no next sibling,
        /// and B has no next sibling, so the grandparent step reaches D.
        /// </summary>
        private bool TreeNodeNextFindAll(string NodeText)
        {
            TreeNode SelectedNode = new TreeNode();
            TreeNode Node = new TreeNode();
            if (m_parent.CustomAlarmTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomAlarmTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomAlarmTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomAlarmTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // Forward search is depth-first: first the child, then the next sibling, then a
            // sibling of the parent or grandparent. Deeper levels are climbed at most two steps,
            // so the search can stop early in deep trees.
            if (SelectedNode.FirstNode != null)
            {
                Node = SelectedNode.FirstNode;
            }
            else if (SelectedNode.NextNode != null)
            {
                Node = SelectedNode.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.NextNode != null)
            {
                Node = SelectedNode.Parent.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.Parent != null && SelectedNode.Parent.Parent.NextNode != null)
            {
                Node = SelectedNode.Parent.Parent.NextNode;
            }
            else
            {
                Node = null;
            }

            while (Node != null)
            {
                // The match is a case-insensitive substring on node text. The start node itself is
                // never tested.
                string Text = Node.Text.ToLower();
                // Both strings are lowered with the current culture on every pass, so the match
                // ignores case. An empty search text matches at index 0, which selects the first
                // node visited.
                NodeText = NodeText.ToLower();
                int FindIndex = Text.IndexOf(NodeText);
                if (FindIndex >= 0)
                {
                    // Setting SelectedNode scrolls the node into view and expands its ancestors,
                    // so a match deep in a collapsed group becomes visible.
                    m_parent.CustomAlarmTreeview.treeView.SelectedNode = Node;
                    return true;
                }

                // Same step rule as before the loop. Example: from a level-3 node whose parent and
                // grandparent have no next sibling, the great-grandparent's next sibling is never
                // reached, and the search returns false.
                if (Node.FirstNode != null)
                {
                    Node = Node.FirstNode;
                }
                else if (Node.NextNode != null)
                {
                    Node = Node.NextNode;
                }
                else if (Node.Parent != null && Node.Parent.NextNode != null)
                {
                    Node = Node.Parent.NextNode;
                }
                else if (Node.Parent != null && Node.Parent.Parent != null && Node.Parent.Parent.NextNode != null)
                {
                    Node = Node.Parent.Parent.NextNode;
                }
                else
                {
                    Node = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Backward counterpart of TreeNodeNextFindAll. The start node is skipped, previous
        /// siblings are entered at their last descendant up to two levels down, and then parents
        /// are visited. Example: start X has a previous sibling P, whose last child L has a last
        /// child M. M is tested first, then M's previous sibling, or L if M has none.
        /// </summary>
        private bool TreeNodePrevFindAll(string NodeText)
        {
            TreeNode SelectedNode = new TreeNode();
            TreeNode Node = new TreeNode();
            if (m_parent.CustomAlarmTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomAlarmTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomAlarmTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomAlarmTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // Going back enters the previous sibling's subtree at most two levels deep before
            // testing it.
            if (SelectedNode.PrevNode != null)
            {
                //5레벨 
                if (SelectedNode.PrevNode.LastNode != null && SelectedNode.PrevNode.LastNode.LastNode != null)
                    Node = SelectedNode.PrevNode.LastNode.LastNode;
                else if (SelectedNode.PrevNode.LastNode != null)
                    Node = SelectedNode.PrevNode.LastNode;
                else
                    Node = SelectedNode.PrevNode;
            }
            else if (SelectedNode.Parent != null)
            {
                Node = SelectedNode.Parent;
            }
            else
            {
                Node = null;
            }

            while (Node != null)
            {
                string Text = Node.Text.ToLower();
                NodeText = NodeText.ToLower();
                int FindIndex = Text.IndexOf(NodeText);
                if (FindIndex >= 0)
                {
                    m_parent.CustomAlarmTreeview.treeView.SelectedNode = Node;
                    return true;
                }

                // After a failed test, a node with no previous sibling moves to its parent. The
                // walk therefore ends at a root that has no previous sibling.
                if (Node.PrevNode != null)
                {
                    //5레벨 
                    if (Node.PrevNode.LastNode != null && Node.PrevNode.LastNode.LastNode != null)
                        Node = Node.PrevNode.LastNode.LastNode;
                    else if (Node.PrevNode.LastNode != null)
                        Node = Node.PrevNode.LastNode;
                    else
                        Node = Node.PrevNode;
                }
                else if (Node.Parent != null)
                {
                    Node = Node.Parent;
                }
                else
                {
                    Node = null;
                }
            }
            return false;
        }

        //한개의 타입을 하위 노드 모두 정렬해주는 함수
        private void SortbyName()
        {
            // Replaces the tree's sorter with the name sorter, resorts every level and
            // recalculates the tree size. The type and connection variants below follow the same
            // pattern with their own sorters.
            m_parent.CustomAlarmTreeview.treeView.TreeViewNodeSorter = new NodeSorterByName();
            m_parent.CustomAlarmTreeview.treeView.Sort();
            m_parent.CustomAlarmTreeview.ChangeTreeSize();
        }

        //한개의 타입을 하위 노드 모두 정렬해주는 함수
        private void SortbyType(TreeNodeCollection sendNodes)
        {
            m_parent.CustomAlarmTreeview.treeView.TreeViewNodeSorter = new NodeSorterByType();
            m_parent.CustomAlarmTreeview.treeView.Sort();
            m_parent.CustomAlarmTreeview.ChangeTreeSize();
        }

        //연결상태별로 하위 노드 모두 정렬해주는 함수
        private void SortbyConnected(TreeNodeCollection sendNodes)
        {
            m_parent.CustomAlarmTreeview.treeView.TreeViewNodeSorter = new NodeSorterByConnect();
            m_parent.CustomAlarmTreeview.treeView.Sort();
            m_parent.CustomAlarmTreeview.ChangeTreeSize();
        }

        /// <summary>
        /// Site menu. The clicked entry is found from which item is highlighted (Selected), tested
        /// in order 0, 1, 2. Item 0 opens an in-group find window, item 1 expands the whole subtree
        /// of the selected site, and item 2 collapses it.
        /// </summary>
        private void Context_Group_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_parent.CustomAlarmTreeview.Context_Group.Items[0].Selected)
            {
                if (!(m_parent.FindObjectExist))
                {
                    m_parent.FindObjectExist = true;
                    Screen screen = Screen.FromControl(m_parent);
                    FindObjectForm = new CommonMessageForms.FindForm(screen, 1);
                    FindObjectForm.FindNode += NodeFindForm_FindNode_In_GROUP;
                    FindObjectForm.CloseForm += m_parent.Close_FindObjectFormStatus;
                    FindObjectForm.Show();
                }
            }
            if (m_parent.CustomAlarmTreeview.Context_Group.Items[1].Selected)
            {
                // Expand and collapse act on SelectedNode, which the right-click handler set to
                // the site under the cursor.
                m_parent.CustomAlarmTreeview.treeView.SelectedNode.ExpandAll();
            }
            if (m_parent.CustomAlarmTreeview.Context_Group.Items[2].Selected)
            {
                m_parent.CustomAlarmTreeview.treeView.SelectedNode.Collapse();
            }
        }

        /// <summary>
        /// Same flow as the whole-tree handler, but the search stays inside the top-level group
        /// holding the selection.
        /// </summary>
        private void NodeFindForm_FindNode_In_GROUP(bool IsDown, string text)
        {
            Screen screen = Screen.FromControl(m_parent);
            CommonMessageForms.OneBtnForm form = new CommonMessageForms.OneBtnForm(CommonLib.Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"), CommonMessageForms.MSG_IMAGE_TYPE.WARNING, screen);
            form.TopMost = true;
            form.MessageText = CommonLib.Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

            if (IsDown)
            {
                if (TreeNodeNextFind_In_GROUP(text))
                {
                    m_parent.CustomAlarmTreeview.treeView.Focus();
                }
                else
                {
                    form.ShowDialog();
                }
            }
            else
            {
                if (TreeNodePrevFind_In_GROUP(text))
                {
                    m_parent.CustomAlarmTreeview.treeView.Focus();
                }
                else
                {
                    form.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Forward search limited to the level-0 subtree holding the start node. Any step that
        /// would move to the next sibling of a level-0 node ends the search instead. Example: start
        /// at a childless last child of root R. The next candidate would be R's next sibling, but R
        /// is level 0, so the search returns false.
        /// </summary>
        private bool TreeNodeNextFind_In_GROUP(string NodeText)
        {
            TreeNode SelectedNode = new TreeNode();
            TreeNode Node = new TreeNode();
            if (m_parent.CustomAlarmTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomAlarmTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomAlarmTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomAlarmTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            if (SelectedNode.FirstNode != null)
            {
                Node = SelectedNode.FirstNode;
            }
            else if (SelectedNode.NextNode != null)
            {
                Node = SelectedNode.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.NextNode != null)
            {
                // In-group search stops instead of leaving the current top-level group.
                if (SelectedNode.Parent.Level == 0)
                    Node = null;
                else
                    Node = SelectedNode.Parent.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.Parent != null && SelectedNode.Parent.Parent.NextNode != null)
            {
                if (SelectedNode.Parent.Parent.Level == 0)
                    Node = null;
                else
                    Node = SelectedNode.Parent.Parent.NextNode;
            }
            else
            {
                Node = null;
            }

            while (Node != null)
            {
                string Text = Node.Text.ToLower();
                NodeText = NodeText.ToLower();
                int FindIndex = Text.IndexOf(NodeText);
                if (FindIndex >= 0)
                {
                    m_parent.CustomAlarmTreeview.treeView.SelectedNode = Node;
                    return true;
                }

                if (Node.FirstNode != null)
                {
                    Node = Node.FirstNode;
                }
                else if (Node.NextNode != null)
                {
                    Node = Node.NextNode;
                }
                else if (Node.Parent != null && Node.Parent.NextNode != null)
                {
                    if (Node.Parent.Level == 0)
                        Node = null;
                    else
                        Node = Node.Parent.NextNode;
                }
                else if (Node.Parent != null && Node.Parent.Parent != null && Node.Parent.Parent.NextNode != null)
                {
                    if (Node.Parent.Parent.Level == 0)
                        Node = null;
                    else
                        Node = Node.Parent.Parent.NextNode;
                }
                else
                {
                    Node = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Backward search limited to the current top-level group. Stepping onto a level-0 previous
        /// sibling ends the search, and a parent is entered only if it is not a level-0 node with a
        /// previous sibling. Example: from the first child of the second root, the parent check
        /// sees that the root's previous sibling is level 0 and stops before testing the root.
        /// </summary>
        private bool TreeNodePrevFind_In_GROUP(string NodeText)
        {
            TreeNode SelectedNode = new TreeNode();
            TreeNode Node = new TreeNode();
            if (m_parent.CustomAlarmTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomAlarmTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomAlarmTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomAlarmTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }
            int nowNodeLevel = SelectedNode.Level;
            if (SelectedNode.PrevNode != null)
            {
                // Going backward stops at a level-0 sibling, so the search never crosses into
                // another top-level group.
                if (SelectedNode.PrevNode.Level == 0)
                {
                    Node = null;
                }
                else
                {
                    //5레벨 
                    if (SelectedNode.PrevNode.LastNode != null && SelectedNode.PrevNode.LastNode.LastNode != null)
                        Node = SelectedNode.PrevNode.LastNode.LastNode;
                    else if (SelectedNode.PrevNode.LastNode != null)
                        Node = SelectedNode.PrevNode.LastNode;
                    else
                        Node = SelectedNode.PrevNode;
                }
            }
            else if (SelectedNode.Parent != null)
            {
                if (SelectedNode.Parent.PrevNode != null && SelectedNode.Parent.PrevNode.Level == 0)
                {
                    Node = null;
                }
                else
                    Node = SelectedNode.Parent;
            }
            else
            {
                Node = null;
            }

            while (Node != null)
            {
                string Text = Node.Text.ToLower();
                NodeText = NodeText.ToLower();
                int FindIndex = Text.IndexOf(NodeText);
                if (FindIndex >= 0)
                {
                    m_parent.CustomAlarmTreeview.treeView.SelectedNode = Node;
                    return true;
                }
                if (Node.PrevNode != null)
                {
                    if (Node.PrevNode.Level == 0)
                    {
                        Node = null;
                    }
                    else
                    {
                        //5레벨 
                        if (Node.PrevNode.LastNode != null && Node.PrevNode.LastNode.LastNode != null)
                            Node = Node.PrevNode.LastNode.LastNode;
                        else if (Node.PrevNode.LastNode != null)
                            Node = Node.PrevNode.LastNode;
                        else
                            Node = Node.PrevNode;
                    }
                }
                else if (Node.Parent != null)
                {
                    if (Node.Parent.PrevNode != null && Node.Parent.PrevNode.Level == 0)
                    {
                        Node = null;
                    }
                    else
                        Node = Node.Parent;
                }
                else
                {
                    Node = null;
                }
            }
            return false;
        }

        /// <summary>
        /// Device menu. The target screen is the first one flagged as selected, else screen 1, and
        /// only the device-info item uses it. The connect and disconnect items send a Recorder that
        /// the owner fills in from the current alarm-tree selection.
        /// </summary>
        private void Context_Device_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            uint screenID = 0;
            // The array copy taken under the lock below is what item 2 later indexes.
            XScreenCtrl.XScreen[] xscreennum = null;
            // The screen list is copied under its lock, so the loop and the later use of the array
            // do not hold the lock. With no selected screen, screen 1 is used.
            lock (m_parent.m_lstScreen)
            {
                xscreennum = m_parent.m_lstScreen.ToArray();
                foreach (XScreenCtrl.XScreen xs in xscreennum)
                {
                    if (xs.bSelectedScreen == true)
                    {
                        screenID = xs.nScreenID;
                        break;
                    }
                }

                if (screenID == 0)
                    screenID = 1;
            }

            // Connect clears Disable on the owner-filled copy and sends it as RDX_CONNECT through
            // the owner's Request.
            if (m_parent.CustomAlarmTreeview.Context_Device.Items[0].Selected) //연결
            {
                CommonLib.RequestObj dataobj = new CommonLib.RequestObj();
                CommonLib.Channels.Recorder device = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.Rec_None);

                m_parent.Check_SelectedNodeDevice_In_AlarmTree(ref device);
                device.Disable = false;
                dataobj.m_lstData.Add(device);

                dataobj.m_nCommand = CommonLib.REQ_TYPE.RDX_CONNECT;
                m_parent.Request(dataobj);
            }
            else if (m_parent.CustomAlarmTreeview.Context_Device.Items[1].Selected) //연결해제
            {
                // Disconnect is sent as a DEVICE_DISABLE request with Disable set; there is no
                // separate disconnect command.
                CommonLib.RequestObj dataobj = new CommonLib.RequestObj();
                CommonLib.Channels.Recorder device = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.Rec_None);

                m_parent.Check_SelectedNodeDevice_In_AlarmTree(ref device);
                device.Disable = true;
                dataobj.m_lstData.Add(device);

                dataobj.m_nCommand = CommonLib.REQ_TYPE.DEVICE_DISABLE;
                m_parent.Request(dataobj);
            }
            else if (m_parent.CustomAlarmTreeview.Context_Device.Items[2].Selected) //장치정보
            {
                // The owner returns the UID of the selected device node. Example: with four
                // screens and screen 3 selected, xscreennum[2] shows the properties; with none
                // selected, screenID 1 uses xscreennum[0].
                Guid DragDeviceUID = m_parent.Selected_AlarmDeviceNode_UID();

                // screenID is 1-based. An out-of-range ID falls back to the first screen, which
                // requires the list to be non-empty.
                if (screenID > xscreennum.Length || screenID == 0)
                    xscreennum[0].CameraPropertie(DragDeviceUID);
                else
                    xscreennum[screenID - 1].CameraPropertie(DragDeviceUID);
            }
            else if (m_parent.CustomAlarmTreeview.Context_Device.Items[3].Selected) //장치 WebService
            {
                // Web page item. The device's model type selects a registry Setup Type string, and
                // CallCreatedUrl turns that string and the device's network info into an address
                // to open.
                CommonLib.Channels.Recorder device = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.Rec_None);

                m_parent.Check_SelectedNodeDevice_In_AlarmTree(ref device);

                string devicestatus = device.NetInfo.m_strModelType;
                // An empty result, when the model has no registry entry, takes the non-HTTP path
                // in CallCreatedUrl.
                string regkeyRestult = Get_DeviceModeTypeInfo(device);

                CallCreatedUrl(regkeyRestult, device);

            }
        }

        /// <summary>
        /// Builds the device's web address from its network info and the registry Setup Type, then
        /// starts an external browser executable with the address as its argument. The WAN address
        /// and port come from the WAN v4 entry and serve DDNS or P2P connections. The LAN address
        /// serves direct connections.
        /// </summary>
        private void CallCreatedUrl(string setupType, CommonLib.Channels.Recorder deviceInfo)
        {
            string urlString = "";

            string wan_address = deviceInfo.NetInfo.GetAddress(CommonLib.ADDRESS_TYPE.WAN_V4);
            ushort wan_port = deviceInfo.NetInfo.GetPort(CommonLib.ADDRESS_TYPE.WAN_V4);
            string lan_address = deviceInfo.NetInfo.GetAddress(CommonLib.ADDRESS_TYPE.LAN_V4);
            // An empty or unspecified v4 LAN address falls back to the LAN v6 address.
            if (lan_address.Length == 0 || lan_address == "0.0.0.0")
                lan_address = deviceInfo.NetInfo.GetAddress(CommonLib.ADDRESS_TYPE.LAN_V6);

            // HTTP setup types take their port from the LAN v6 entry. DDNS, P2P and most models
            // add 3 to that port, while the listed model names use it unchanged. Example: port 80
            // gives :83.
            if (setupType.Contains("HTTP"))
            {
                ushort port = deviceInfo.NetInfo.GetPort(CommonLib.ADDRESS_TYPE.LAN_V6);

                // A device with the IPV6 capability uses the WAN address and WAN port directly,
                // ahead of every connection-type and model check.
                if ((deviceInfo.Capability & CommonLib.ENTITY_CAPABILITY.IPV6) == CommonLib.ENTITY_CAPABILITY.IPV6)
                {
                    urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                }
                else if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                {
                    urlString = string.Format("http://{0}:{1}", wan_address, port + 3);
                }
                else if (deviceInfo.NetInfo.m_strModelName.Contains("SHR-204") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-208") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-216") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-508") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-516"))
                {
                    urlString = string.Format("http://{0}:{1}", lan_address, port);
                }
                else
                {
                    urlString = string.Format("http://{0}:{1}", lan_address, port + 3);
                }
                System.Diagnostics.Process.Start("IExplore.exe", urlString);
            }
            else
            {
                // Non-HTTP setup types are matched by substring in this order. "Ipcam2" must be
                // tested before "Ipcam" because the shorter name is contained in the longer one.
                if (setupType.Contains("Sanyo")) // 산요
                {
                    // This branch yields the bare WAN address, with no scheme and no port.
                    urlString = wan_address.ToString();
                }
                else if (setupType.Contains("SIS")) // SIS NVR,SVR
                {
                    // Within this setup type, NVR and SVR variants reached directly open the fixed
                    // DDNS_URL host. Other variants reached directly use the LAN address with the
                    // WAN port.
                    if (setupType.Contains("NVR") || setupType.Contains("SVR"))
                    {
                        if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                            urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                        else
                            urlString = string.Format("http://{0}", CommonLib.DEF_VALUE.DDNS_URL);
                    }
                    else
                    {
                        // P2P, DDNS
                        if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                            urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                        else
                            urlString = string.Format("http://{0}:{1}", lan_address, wan_port);
                    }
                }
                else if (setupType.Contains("Ipcam2"))
                {
                    // The remaining branches share one rule unless noted: DDNS or P2P gives WAN
                    // address and WAN port, and any other connection type gives the LAN address
                    // with the WAN port.
                    if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                        urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                    else
                        urlString = string.Format("http://{0}:{1}", lan_address, wan_port);
                }
                else if (setupType.Contains("Ipcam"))
                {
                    if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                        urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                    else
                        urlString = string.Format("http://{0}:{1}", lan_address, wan_port);
                }
                else if (setupType.Contains("Nadatel"))
                {
                    // For this setup type a direct connection opens the fixed DDNS_URL host
                    // instead of the LAN address.
                    if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                        urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                    else
                        urlString = string.Format("http://{0}", CommonLib.DEF_VALUE.DDNS_URL);
                }
                else if (setupType.Contains("HWNVR"))
                {
                    if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                        urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                    else
                        urlString = string.Format("http://{0}:{1}", lan_address, wan_port);
                }
                else if (setupType.Contains("SWNVR"))
                {
                    if ((deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.DDNS) || (deviceInfo.NetInfo.m_nConnectType == CommonLib.CONNECT_TYPE.P2P))
                        urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                    else
                        urlString = string.Format("http://{0}:{1}", lan_address, wan_port);
                }
                else if (setupType.Contains("Advantech"))
                {
                    // This setup type always uses the WAN address and WAN port, whatever the
                    // connection type.
                    urlString = string.Format("http://{0}:{1}", wan_address, wan_port);
                }



                System.Diagnostics.Process.Start("IExplore.exe", urlString);
            }
        }

        private void Context_AlarmIn_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Alarm output menu. ON asks for confirmation, with texts chosen from the strip's Name,
        /// and then sends ALARM_OUT with status 1 for the selected relay. OFF sends status 0 at
        /// once, without asking. The relay UID comes from the owner's reading of the current
        /// selection.
        /// </summary>
        private void Context_AlarmOut_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Selected) //ON
            {
                Screen screen = Screen.FromControl(m_parent);
                string title = "";
                string text = "";

                // Name was set to one of these four values when the menu opened. Any other name
                // leaves title and text empty.
                if (((ContextMenuStrip)sender).Name == "ALARM_OUT")
                {
                    title = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_OUT");
                    text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_ON_CONFIRM");
                }
                else if (((ContextMenuStrip)sender).Name == "ALARM_BEEF")
                {
                    title = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARMBEEF");
                    text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARMBEEF_CONFIRM");
                }
                else if (((ContextMenuStrip)sender).Name == "ALARM_AUX")
                {
                    title = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUX");
                    text = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUX_CONFIRM");
                }
                else if (((ContextMenuStrip)sender).Name == "ALARM_DOOR")
                {
                    title = CommonLib.Language.GetInstance().GetText("IDS_CMS_DOOR_OPEN");
                    text = CommonLib.Language.GetInstance().GetText("IDS_CMS_DOOR_OPEN_CONFIRM");
                }

                // TwoBtnForm shows the confirmation modally. Only an OK result continues to the
                // request.
                CommonMessageForms.TwoBtnForm form = new CommonMessageForms.TwoBtnForm(title, CommonMessageForms.MSG_IMAGE_TYPE.TYPE3, CommonMessageForms.MSG_FORM_TYPE.NONE, screen);
                form.MessageText = text;
                form.ShowDialog();

                // The relay is read from the current selection only after the dialog closes. The
                // selection must not change while the dialog is open.
                if (form.DialogResult == DialogResult.OK)
                {
                    CommonLib.RequestObj dataobj = new CommonLib.RequestObj();
                    CommonLib.Channels.Relay alarmout = new CommonLib.Channels.Relay(Guid.Empty, Guid.Empty);
                    CommonLib.Control.AlarmOutCtrl dataobject = new CommonLib.Control.AlarmOutCtrl();

                    m_parent.Check_SelectedNodeAlarmOut(ref alarmout);

                    // Only the relay's Uuid goes into the control object, and the request's
                    // m_lstData holds that single AlarmOutCtrl.
                    dataobject.Uuid = alarmout.Uuid;
                    dataobject.m_nStatus = 1;

                    dataobj.m_lstData.Add(dataobject);
                    dataobj.m_nCommand = CommonLib.REQ_TYPE.ALARM_OUT;
                    m_parent.Request(dataobj);
                }
                else
                    return;
            }
            else if (m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Selected) //OFF
            {
                // OFF builds the same request as ON, with status 0 and no confirmation step.
                CommonLib.RequestObj dataobj = new CommonLib.RequestObj();
                CommonLib.Channels.Relay alarmout = new CommonLib.Channels.Relay(Guid.Empty, Guid.Empty);
                CommonLib.Control.AlarmOutCtrl dataobject = new CommonLib.Control.AlarmOutCtrl();

                m_parent.Check_SelectedNodeAlarmOut(ref alarmout);

                dataobject.Uuid = alarmout.Uuid;
                dataobject.m_nStatus = 0;

                dataobj.m_lstData.Add(dataobject);
                dataobj.m_nCommand = CommonLib.REQ_TYPE.ALARM_OUT;
                m_parent.Request(dataobj);

            }
        }

        /// <summary>
        /// Double-click shortcut that switches an output on. It reads the selected node's tag, so
        /// it relies on the double-click having selected the node first. The first owner lookup
        /// only decides whether the output can be switched. A second lookup into a fresh Relay
        /// supplies the UID that is sent.
        /// </summary>
        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            //로그인 유저에게 이벤트발생권한이 없을경우 이벤트 발생시키지 말기
            if (!m_bHasAlarmPermission && m_parent.ParentMan_Type == CommonLib.MAN_TYPE.MONITOR)
                return;

            // Double-click switches an output ON only. It is ignored for non-output nodes, for
            // outputs already on, and for outputs not in GOOD status.
            if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeType != CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT 
                && ((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeType != CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF 
                && ((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeType != CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX)
                return;

            // An output already flagged as on is left alone; switching off is only offered through
            // the context menu.
            if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NowAlarmON == true)
                return;

            if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeStatus != CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD)
                return;

            Screen screen = Screen.FromControl(m_parent);
            string title = "";
            string text = "";

            CommonLib.Channels.Relay alarmout = null;

            // Starts as null. The check that follows treats a null result as no matching relay and
            // returns.
            m_parent.Check_SelectedNodeAlarmOut(ref alarmout);

            // Outputs the data center does not know, or that report no capability, cannot be
            // switched.
            if (alarmout == null || ((CommonLib.ENTITY_CAPABILITY)alarmout.Capability) == CommonLib.ENTITY_CAPABILITY.NONE)
                return;

            // Title and text follow the node type. A plain output with the DOOROPEN subtype uses
            // the door texts instead.
            if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT)
            {
                title = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_OUT");
                text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_ON_CONFIRM");

                if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeSubType == CommonCustomControlLib.CustomTreeView.NODESUBTYPE.DOOROPEN)
                {
                    title = CommonLib.Language.GetInstance().GetText("IDS_CMS_DOOR_OPEN");
                    text = CommonLib.Language.GetInstance().GetText("IDS_CMS_DOOR_OPEN_CONFIRM");
                }
            }
            else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF)
            {
                title = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARMBEEF");
                text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARMBEEF_CONFIRM");
            }
            else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX)
            {
                title = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUX");
                text = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUX_CONFIRM");
            }

            CommonMessageForms.TwoBtnForm form = new CommonMessageForms.TwoBtnForm(title, CommonMessageForms.MSG_IMAGE_TYPE.TYPE3, CommonMessageForms.MSG_FORM_TYPE.NONE, screen);
            form.MessageText = text;
            form.ShowDialog();

            // Only OK sends ALARM_OUT with status 1. Cancelling returns without a request.
            if (form.DialogResult == DialogResult.OK)
            {
                CommonLib.RequestObj dataobj = new CommonLib.RequestObj();
                CommonLib.Channels.Relay alarmoutASD = new CommonLib.Channels.Relay(Guid.Empty, Guid.Empty);
                CommonLib.Control.AlarmOutCtrl dataobject = new CommonLib.Control.AlarmOutCtrl();

                m_parent.Check_SelectedNodeAlarmOut(ref alarmoutASD);

                dataobject.Uuid = alarmoutASD.Uuid;
                dataobject.m_nStatus = 1;

                dataobj.m_lstData.Add(dataobject);
                dataobj.m_nCommand = CommonLib.REQ_TYPE.ALARM_OUT;
                m_parent.Request(dataobj);
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// The panel's click coordinates are passed as they are, relative to the tree control,
        /// without the 30-pixel shift the tree handlers apply.
        /// </summary>
        private void pnlMain_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Point ptMouse = new Point(e.X, e.Y);
                m_parent.CustomAlarmTreeview.Context_Ground.Show(m_parent.CustomAlarmTreeview, ptMouse);
            }
        }

        /// <summary>
        /// Right-clicks that hit a node are left to treeView_NodeMouseClick. This handler only
        /// covers empty rows.
        /// </summary>
        private void treeView_MouseUp(object sender, MouseEventArgs e)
        {
            TreeNode Selected_Node = m_parent.CustomAlarmTreeview.treeView.GetNodeAt(e.X, e.Y);

            if (e.Button == MouseButtons.Right)
            {
                // The menu is positioned relative to the tree's parent and shifted up 30 pixels.
                // This offset is repeated in the node click handler.
                Point ptMouse = m_parent.CustomAlarmTreeview.Parent.PointToClient(Cursor.Position);
                ptMouse.Y -= 30;

                if (Selected_Node == null)
                    m_parent.CustomAlarmTreeview.Context_Ground.Show(m_parent.CustomAlarmTreeview, ptMouse);
            }
        }

        /// <summary>
        /// Right-click on a node selects it and opens the menu for its kind. The background menu
        /// opens instead when the click lands outside the node's drawn bounds or on no node. In the
        /// monitor client, a user without alarm permission gets no menu at all. The sender is cast
        /// to NodeBound, so only the custom tree's click event may call this.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, MouseEventArgs e)
        {
            #region NodeMouseClick
            if (e.Button == MouseButtons.Right)
            {
                //로그인 유저에게 이벤트발생권한이 없을경우 이벤트 발생시키지 말기
                if (!m_bHasAlarmPermission && m_parent.ParentMan_Type == CommonLib.MAN_TYPE.MONITOR)
                    return;


        
                Point ptMouse = m_parent.CustomAlarmTreeview.Parent.PointToClient(Cursor.Position);
                ptMouse.Y -= 30;
                TreeNode Selected_Node = m_parent.CustomAlarmTreeview.treeView.GetNodeAt(e.X, e.Y);
                CommonCustomControlLib.CustomTreeView.NodeBound nodeBound = (CommonCustomControlLib.CustomTreeView.NodeBound)sender;

                if (Selected_Node != null)
                {
                    // GetNodeAt matches the whole row. A click outside the node's drawn bounds is
                    // treated as a click on empty space and clears the selection.
                    if (nodeBound.Right < e.X || nodeBound.Left > e.X || nodeBound.Top > e.Y || nodeBound.Bottom < e.Y)
                    {
                        m_parent.CustomAlarmTreeview.treeView.SelectedNode = null;
                        m_parent.CustomAlarmTreeview.Context_Ground.Show(m_parent.CustomAlarmTreeview, ptMouse);
                        return;
                    }

                    // Selection is set before the menus are prepared. The menu actions act on it
                    // either directly or through the owner's selected-node lookups.
                    m_parent.CustomAlarmTreeview.treeView.SelectedNode = Selected_Node;

                    CommonLib.Channels.Recorder Check_Device = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.Rec_None);
                    CommonLib.Channels.Sensor Check_Sensor = new CommonLib.Channels.Sensor(Guid.Empty, Guid.Empty);
                    CommonLib.Channels.Relay Check_AlarmIO = new CommonLib.Channels.Relay(Guid.Empty, Guid.Empty);

                    // Site nodes open the site menu. Its expand and collapse items act on the
                    // SelectedNode set just above.
                    if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.SITE)
                    {
                        m_parent.CustomAlarmTreeview.Context_Group.Show(m_parent.CustomAlarmTreeview, ptMouse);
                    }
                    else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
                    {
                        // All items start enabled and are then narrowed by status, model,
                        // permission and extension state. Later checks override earlier ones, so
                        // keep this order.
                        m_parent.CustomAlarmTreeview.Context_Device.Items[0].Enabled = true;
                        m_parent.CustomAlarmTreeview.Context_Device.Items[1].Enabled = true;
                        m_parent.CustomAlarmTreeview.Context_Device.Items[2].Enabled = true;
                        m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = true;

                        // Status narrowing: GOOD leaves only disconnect, DISABLE only connect, and
                        // DISCONNECT both. Example: a DISCONNECT device with permission and an
                        // HTTP setup type ends with items 0 and 1 enabled, while item 3 is turned
                        // on by the HTTP branch and then off again by the disconnect check.
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD)
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[0].Enabled = false;
                            m_parent.CustomAlarmTreeview.Context_Device.Items[1].Enabled = true;
                        }
                        else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE)
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[0].Enabled = true;
                            m_parent.CustomAlarmTreeview.Context_Device.Items[1].Enabled = false;
                        }
                        else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT)
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[0].Enabled = true;
                            m_parent.CustomAlarmTreeview.Context_Device.Items[1].Enabled = true;
                        }


                        // The recorder for the selection comes from the owner and stays null when
                        // none matches. The registry lookup is then skipped and regkeyResult stays
                        // empty.
                        CommonLib.Channels.Recorder DeviceNode = null;
                        string regkeyResult = "";
                        m_parent.Check_SelectedNodeDevice_In_AlarmTree(ref DeviceNode);

                        if (DeviceNode != null)
                            regkeyResult = Get_DeviceModeTypeInfo(DeviceNode);

                        // The Setup Type string from the registry decides whether the web page
                        // item is offered. An empty result means no registry entry was found.
                        if (regkeyResult.Contains("WebGate, DVR") || regkeyResult.Contains("Codicom"))
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                        }
                        else if (regkeyResult.Contains("HTTP"))
                        {
                            if (DeviceNode != null)
                            {
                                // These model names keep the web page item off even with an HTTP
                                // setup type. Other HTTP models turn it on.
                                if (DeviceNode.NetInfo.m_strModelName.Contains("SHR-204") || DeviceNode.NetInfo.m_strModelName.Contains("SHR-208") || DeviceNode.NetInfo.m_strModelName.Contains("SHR-216") || DeviceNode.NetInfo.m_strModelName.Contains("SHR-508") || DeviceNode.NetInfo.m_strModelName.Contains("SHR-516"))
                                {
                                    m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                                }
                                else
                                {
                                    m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = true;
                                }
                            }
                        }
                        else if (regkeyResult == "")
                        {
                            // No registry entry for the model means no web page item.
                            m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                        }
                        else if (DeviceNode != null && DeviceNode.RecorderType == CommonLib.Channels.RECORDER_TYPE.CODICOM)
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                        }
                        else
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = true;
                        }

                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT)
                        {
                            //연결조차 해보지 않아서 IP 모르면 버튼 비활성화
                            m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                        }

                        if (DeviceNode != null)
                        {
                            // Without SENSOR permission on the device, connect, disconnect and web
                            // page are disabled, while device info stays available.
                            if (!m_parent.m_DataCenter.CheckUserPermission(DeviceNode.Uuid, CommonLib.USER_CAP.SENSOR))
                            {
                                m_parent.CustomAlarmTreeview.Context_Device.Items[0].Enabled = false;
                                m_parent.CustomAlarmTreeview.Context_Device.Items[1].Enabled = false;
                                m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                            }
                        }

                        // A node with no matching recorder, or an extension device, gets every
                        // device item disabled, whatever was decided above.
                        if (DeviceNode == null || DeviceNode.Extension == true)
                        {
                            m_parent.CustomAlarmTreeview.Context_Device.Items[0].Enabled = false;
                            m_parent.CustomAlarmTreeview.Context_Device.Items[1].Enabled = false;
                            m_parent.CustomAlarmTreeview.Context_Device.Items[2].Enabled = false;
                            m_parent.CustomAlarmTreeview.Context_Device.Items[3].Enabled = false;
                        }
                        m_parent.CustomAlarmTreeview.Context_Device.Show(m_parent.CustomAlarmTreeview, ptMouse);
                    }
                    else if ((m_parent.m_DataCenter.CheckUserPermission(Guid.Parse(((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).UID), CommonLib.USER_CAP.RO_EVENT)
                      && ((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT)
                        || ((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF
                        || ((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX)
                    {
                        // Both items start enabled and are narrowed below for GOOD outputs.
                        m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Enabled = true;
                        m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Enabled = true;

                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD)
                        {
                            if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT)
                            {
                                // The strip Name records which output kind opened the menu.
                                // Context_AlarmOut_ItemClicked reads it back to pick the
                                // confirmation text.
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Name = "ALARM_OUT";
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_OUT_ON");
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_OUT_OFF");
                                if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeSubType == CommonCustomControlLib.CustomTreeView.NODESUBTYPE.DOOROPEN)
                                {
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Name = "ALARM_DOOR";
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_DOOR_OPEN");
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_DOOR_CLOSE");
                                }
                            }
                            else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF)
                            {
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Name = "ALARM_BEEF";
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARMBEEF_ON");
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARMBEEF_OFF");
                            }
                            else if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX)
                            {
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Name = "ALARM_AUX";
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUX_ON");
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_AUX_OFF");
                            }

                            // The strip is re-enabled because an earlier click on an output that
                            // was not in GOOD status disabled the whole strip.
                            m_parent.CustomAlarmTreeview.Context_AlarmOut.Enabled = true;

                            // Check_AlarmIO is the Relay created empty above, now filled by the
                            // owner from the selection. Its Capability decides the toggle rule
                            // that follows.
                            m_parent.Check_SelectedNodeAlarmOut(ref Check_AlarmIO);
                            // Outputs with this exact capability value, and door openers, toggle:
                            // only the action opposite to the current alarm state is enabled.
                            // Other outputs leave both items enabled unless the capability is
                            // NONE.
                            if ((ulong)Check_AlarmIO.Capability == 0x4000000000UL
                                || ((CommonCustomControlLib.CustomTreeView.NodeInfo)m_parent.CustomAlarmTreeview.treeView.SelectedNode.Tag).NodeSubType == CommonCustomControlLib.CustomTreeView.NODESUBTYPE.DOOROPEN)
                            {
                                if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NowAlarmON == true)
                                {
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Enabled = false;
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Enabled = true;
                                }
                                else
                                {
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Enabled = true;
                                    m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Enabled = false;
                                }
                            }
                            else if (Check_AlarmIO.Capability == CommonLib.ENTITY_CAPABILITY.NONE)
                            {
                                // An output that reports no capability cannot be switched either
                                // way.
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Enabled = false;
                                m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Enabled = false;
                            }
                          

                            m_parent.CustomAlarmTreeview.Context_AlarmOut.Show(m_parent.CustomAlarmTreeview, ptMouse);
                        }
                        else
                        {
                            // An output that is not in GOOD status still shows the menu, but the
                            // whole strip is disabled.
                            m_parent.CustomAlarmTreeview.Context_AlarmOut.Enabled = false;
                            m_parent.CustomAlarmTreeview.Context_AlarmOut.Show(m_parent.CustomAlarmTreeview, ptMouse);
                        }
                    }
                    else
                    {
                        // Any other node kind, and a plain output without RO_EVENT permission,
                        // still gets the alarm output menu, but with both items disabled.
                        m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[0].Enabled = false;
                        m_parent.CustomAlarmTreeview.Context_AlarmOut.Items[1].Enabled = false;
                        m_parent.CustomAlarmTreeview.Context_AlarmOut.Show(m_parent.CustomAlarmTreeview, ptMouse);
                    }
                }
                else
                {
                    // With no node under the click, only the background menu opens, and the
                    // current selection stays as it was.
                    m_parent.CustomAlarmTreeview.Context_Ground.Show(m_parent.CustomAlarmTreeview, ptMouse);
                }
                #endregion
            }
        }

        /// <summary>
        /// 선택한 장치의 Setup Type을 레지스트리에서 가져온다.
        /// </summary>
        private string Get_DeviceModeTypeInfo(CommonLib.Channels.Recorder Device_Info)
        {
            // The device's model type is the last segment of the registry key path, so every
            // device of the same model gets the same Setup Type.
            string Device_Type = Device_Info.NetInfo.m_strModelType;

            // The registry lookup is read-only. A missing key yields an empty string rather than
            // an error.
            string keyPath = @"SOFTWARE\Quavilor\Velnelor\TSM-2100" + @"\XNS\Vendor\Quavilor\" + Device_Type;
            Microsoft.Win32.RegistryKey dvrKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath, false);
            if (dvrKey == null)
            {
                System.Diagnostics.Trace.WriteLine("regkey null");

                return "";
            }

            // Value names are compared exactly, so the match on "Setup Type" is case-sensitive
            // here, even though the registry itself treats value names without regard to case.
            string[] tt = dvrKey.GetValueNames();
            string tempType = "";
            for (int i = 0; i < tt.Length; i++)
            {
                // Only the "Setup Type" value is used. If it is absent, the result is an empty
                // string.
                if (tt[i] == "Setup Type")
                {
                    // GetValue returns the stored object, and ToString gives the text of a string
                    // value or the default text form of any other value kind.
                    object objValue = dvrKey.GetValue(tt[i]);

                    if (objValue != null)
                        tempType = objValue.ToString();
                }
            }

            // The key is closed before returning. The early return above has no open key to close.
            dvrKey.Close();

            return tempType;
        }

        /// <summary>
        /// Ctrl+F opens the same whole-tree find window as the background menu, under the same
        /// one-window rule.
        /// </summary>
        private void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.F)
            {
                if (!(m_parent.FindObjectExist))
                {
                    //폼이 생성되어있으니까 이중실행 방지를 위해 FindObjectExist 값을 true로 해준다.
                    m_parent.FindObjectExist = true;
                    Screen screen = Screen.FromControl(m_parent);
                    FindObjectForm = new CommonMessageForms.FindForm(screen, 1);
                    FindObjectForm.FindNode += NodeFindForm_FindNode_ALL;
                    //폼이 종료될때 FindObjectExist 값을 false로 변경
                    FindObjectForm.CloseForm += m_parent.Close_FindObjectFormStatus;
                    FindObjectForm.Show();
                }
            }
        }


        /// <summary>
        /// In the monitor client, checking or unchecking a node pushes that state to every
        /// descendant and then recomputes every ancestor. Example: checking site S with devices D1
        /// and D2 sets D1, D2 and their outputs. Each of those assignments raises AfterCheck, which
        /// the guard ignores. S's parent becomes checked only if all of S's siblings are checked.
        /// </summary>
        private void EventViewerAfterCheck(object sender, TreeViewEventArgs e)
        {
            //자신이 체크되면 하위의 트리 노드가 체크가 됩니다.
            if (m_bEntrance)
            {
                // Cleared before any Checked assignment, because each assignment below raises
                // AfterCheck again.
                m_bEntrance = false;

                // Children are set first, then ancestors. A parent becomes checked only when all
                // its siblings are checked.
                ChildTreeNodeCheck(e.Node, e.Node.Checked);
                ParentTreeNodeCheck(e.Node, e.Node.Checked);

                m_bEntrance = true;
            }

        }
        /// <summary>
        /// Post-order: descendants are set before the node itself, and the node that raised the
        /// event is assigned its own current value.
        /// </summary>
        private void ChildTreeNodeCheck(TreeNode node, bool Checked)
        {
            foreach (TreeNode tn in node.Nodes)
            {
                ChildTreeNodeCheck(tn, Checked);

            }
            node.Checked = Checked;
        }

        /// <summary>
        /// Sets each ancestor to whether all of that ancestor's children are checked, one level at
        /// a time up to the root. Example: parent P has children A and B. Checking A while B is
        /// unchecked leaves P unchecked. Checking B as well then sets P checked.
        /// </summary>
        private void ParentTreeNodeCheck(TreeNode node, bool Checked)
        {
            if (node.Parent == null)
                return;
            bool bChecked = true;

            foreach (TreeNode tn in node.Parent.Nodes)
            {
                if (tn.Checked == false)
                {
                    bChecked = false;
                    break;
                }
            }

            node.Parent.Checked = bChecked;
            // The walk continues to the root, so one unchecked child unchecks every ancestor.
            ParentTreeNodeCheck(node.Parent, bChecked);
        }
        #endregion

        #region BuildTree And Update Method

        /// <summary>
        /// Records the site table into the snapshot without touching the tree. Each site gets an
        /// entry under its parent site, and each RELAY child gets a device entry under the site and
        /// a channel entry under the device. Keys already present are kept, so the first occurrence
        /// wins. The recursion into a site's child list runs only when that list holds at least one
        /// site, and non-site entries in it are skipped by the type check.
        /// </summary>
        public void Init_AssignDictionary(List<CommonLib.Channels.SiteTable.ChannelNode> childNodes)
        {
            foreach (CommonLib.Channels.SiteTable.ChannelNode childNode in childNodes)
            {
                if (childNode.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE)
                {
                    // A site unknown to the data center is skipped together with its whole
                    // subtree, because the recursion below is never reached.
                    CommonLib.Site siteInfo = m_parent.m_DataCenter.GetChannel(childNode.m_Uuid) as CommonLib.Site;

                    if (siteInfo == null)
                        continue;

                    Guid siteUID = siteInfo.Uuid;
                    Guid sitePUID = siteInfo.ParentUuid;

                    Dickey dickey = new Dickey();
                    dickey.m_nUID = siteUID;
                    dickey.m_nPID = sitePUID;

                    NodeInfo nodeInfo = new NodeInfo();
                    nodeInfo.m_ChannelType = CommonLib.CHANNEL_TYPE.SITE;
                    nodeInfo.m_UpdateCmd = UpdateCmd.NONE;
                    nodeInfo.m_nUID = siteUID;
                    nodeInfo.m_nPID = sitePUID;
                    nodeInfo.m_nPPID = Guid.Empty;

                    // Entries are only added, never overwritten. The caller clears the snapshot
                    // before a full rebuild.
                    if (!m_dicAssignInfoOrg.ContainsKey(dickey)) m_dicAssignInfoOrg.Add(dickey, nodeInfo);


                    Dictionary<Dickey, NodeInfo> siteorderinfo = new Dictionary<Dickey, NodeInfo>();
                    foreach (CommonLib.Channels.SiteTable.ChannelNode ch in childNode.m_lstChild)
                    {
                        if (ch.m_nChannelType == CommonLib.CHANNEL_TYPE.RELAY)
                        {
                            // A channel whose parent device is unknown is skipped, so neither the
                            // device entry nor the channel entry is recorded for it.
                            CommonLib.BaseUnit unit = m_parent.m_DataCenter.GetParentChannel(ch.m_Uuid);
                            CommonLib.BaseUnit chUnit = m_parent.m_DataCenter.GetChannel(ch.m_Uuid);

                            if (unit == null)
                                continue;

                            Guid DeviceUID = unit.Uuid;
                            Guid ChUID = ch.m_Uuid;
                            uint LV = 0;

                            Dickey deviceDickey = new Dickey();
                            deviceDickey.m_nUID = DeviceUID;
                            // The device is keyed under ch.m_LParentUuid. AddTreeNode later
                            // matches channel entries' m_nPPID against the site UID, so this value
                            // is expected to be the containing site.
                            deviceDickey.m_nPID = ch.m_LParentUuid;

                            NodeInfo deviceNodeInfo = new NodeInfo();
                            deviceNodeInfo.m_ChannelType = CommonLib.CHANNEL_TYPE.RECORDER;
                            deviceNodeInfo.m_UpdateCmd = UpdateCmd.NONE;
                            deviceNodeInfo.m_nUID = DeviceUID;
                            deviceNodeInfo.m_nPID = ch.m_LParentUuid;
                            deviceNodeInfo.m_nPPID = Guid.Empty;
                            if (unit != null)
                            {
                                deviceNodeInfo.CreateTime = unit.CreateTime;
                            }
                            if (!m_dicAssignInfoOrg.ContainsKey(deviceDickey)) m_dicAssignInfoOrg.Add(deviceDickey, deviceNodeInfo);

                            Dickey dickey11 = new Dickey();
                            dickey11.m_nUID = ChUID;
                            dickey11.m_nPID = DeviceUID;

                            NodeInfo nodeInfo11 = new NodeInfo();
                            nodeInfo11.m_ChannelType = ch.m_nChannelType;
                            nodeInfo11.m_UpdateCmd = UpdateCmd.NONE;
                            nodeInfo11.m_nUID = ChUID;
                            nodeInfo11.m_nPID = DeviceUID;
                            nodeInfo11.m_nPPID = ch.m_LParentUuid;
                            nodeInfo11.m_nLV = LV;

                            if (chUnit != null)
                            {
                                nodeInfo11.CreateTime = chUnit.CreateTime;
                            }

                            if (!m_dicAssignInfoOrg.ContainsKey(dickey11)) m_dicAssignInfoOrg.Add(dickey11, nodeInfo11);
                        }
                    }

                    // Sub-sites are recorded after this site's channels, in a depth-first walk.
                    List<CommonLib.Channels.SiteTable.ChannelNode> site = childNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE);
                    if (site != null && site.Count != 0)
                    {
                        Init_AssignDictionary(childNode.m_lstChild);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh snapshot from the current site table, starting at the top site and
        /// queueing ADD entries for new keys along the way. It then queues DELETE entries for old
        /// keys missing from the fresh snapshot and makes the fresh snapshot current. ADD entries
        /// therefore come before DELETE entries in m_dicUpdateInfo.
        /// </summary>
        void Update_AssignDictionary()
        {
            m_dicUpdateInfo.Clear();

            Dictionary<Dickey, NodeInfo> dicAssignInfoNew = new Dictionary<Dickey, NodeInfo>();

            // The top site is found from the first DEVICE channel in the data center. If there is
            // none, or the site table has no node for it, the fresh map stays empty. Every old key
            // then becomes a DELETE and the snapshot ends up empty.
            List<CommonLib.BaseUnit> lstTopSiteUnit = m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.DEVICE);
            CommonLib.Site topSite = null;
            if (lstTopSiteUnit != null && lstTopSiteUnit.Count > 0)
            {
                topSite = m_parent.m_DataCenter.GetTopSite(lstTopSiteUnit[0].Uuid) as CommonLib.Site;
            }

            List<CommonLib.Channels.BaseConfig> bconfigs = m_parent.m_DataCenter.GetConfigList(CommonLib.Channels.CONFIGURATION_TYPE.SITE_TABLE);
            // With no site table, the method returns after clearing the work list and keeps the
            // old snapshot, so the update changes nothing.
            if (bconfigs == null || bconfigs.Count == 0)
                return;

            CommonLib.Channels.SiteTable sitetable = m_parent.m_DataCenter.GetSiteTable(bconfigs[0].Uuid);
            List<CommonLib.Channels.SiteTable.ChannelNode> foundnodes = sitetable.List;

            if (topSite != null)
            {
                CommonLib.Channels.SiteTable.ChannelNode cn = foundnodes.Find(x => x.m_Uuid == topSite.Uuid);
                if (cn != null)
                {
                    UpdateAssignInfo(new List<CommonLib.Channels.SiteTable.ChannelNode>() { cn }, dicAssignInfoNew);
                }
            }


            // Channel keys pair the channel with its device. A channel whose device changes site
            // therefore keeps its key and is queued neither for ADD nor for DELETE.
            foreach (KeyValuePair<Dickey, NodeInfo> kv in m_dicAssignInfoOrg)
            {
                bool bfound = dicAssignInfoNew.ContainsKey(kv.Key);
                if (bfound == false)
                {
                    //삭제될노드 
                    Dickey DickyTempKey = kv.Key;
                    NodeInfo oldnode = kv.Value;

                    Dickey DeleteKey = new Dickey();
                    DeleteKey.m_nUID = DickyTempKey.m_nUID;
                    DeleteKey.m_nPID = DickyTempKey.m_nPID;

                    NodeInfo DeleteInfo = new NodeInfo();
                    DeleteInfo.m_ChannelType = oldnode.m_ChannelType;
                    DeleteInfo.m_UpdateCmd = UpdateCmd.DELETE;
                    // Only keys missing from the rebuilt assignment map become DELETE entries. A
                    // device that moves to another site is therefore deleted under its old key and
                    // added under its new one.
                    DeleteInfo.m_nUID = oldnode.m_nUID;
                    DeleteInfo.m_nPID = oldnode.m_nPID;
                    DeleteInfo.m_nPPID = oldnode.m_nPPID;

                    // A DELETE key cannot collide with an ADD key, because ADD requires the key to
                    // be absent from the old snapshot and DELETE requires it to be present.
                    if (!m_dicUpdateInfo.ContainsKey(DeleteKey)) m_dicUpdateInfo.Add(DeleteKey, DeleteInfo);
                }
            }

            // The new map replaces the old one, so the next update compares against this snapshot.
            m_dicAssignInfoOrg.Clear();
            m_dicAssignInfoOrg = null;

            m_dicAssignInfoOrg = dicAssignInfoNew;
        }

        /// <summary>
        /// Walks the site table like Init_AssignDictionary, filling dicAssignInfoNew and queueing
        /// ADD entries for keys not in the old snapshot. A site's ADD is queued before the
        /// recursion into its child sites, and its own device and channel ADDs only after that
        /// recursion. A parent site therefore precedes its sub-sites, and each site precedes its
        /// devices in the work list.
        /// </summary>
        private void UpdateAssignInfo(List<CommonLib.Channels.SiteTable.ChannelNode> childNodes , Dictionary<Dickey, NodeInfo> dicAssignInfoNew)
        {
            foreach (CommonLib.Channels.SiteTable.ChannelNode childNode in childNodes)
            {
                if (childNode.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE)
                {
                    CommonLib.Site siteInfo = m_parent.m_DataCenter.GetChannel(childNode.m_Uuid) as CommonLib.Site;

                    if (siteInfo == null)
                        continue;

                    Guid siteUID = siteInfo.Uuid;
                    Guid sitePUID = siteInfo.ParentUuid;

                    Dickey dickey = new Dickey();
                    dickey.m_nUID = siteUID;
                    dickey.m_nPID = sitePUID;

                    NodeInfo nodeInfo = new NodeInfo();
                    nodeInfo.m_ChannelType = CommonLib.CHANNEL_TYPE.SITE;
                    nodeInfo.m_UpdateCmd = UpdateCmd.NONE;
                    nodeInfo.m_nUID = siteUID;
                    nodeInfo.m_nPID = sitePUID;
                    nodeInfo.m_nPPID = Guid.Empty;

                    // The fresh map gets every key found, new or not, so the next update compares
                    // against everything currently assigned.
                    if (!dicAssignInfoNew.ContainsKey(dickey)) dicAssignInfoNew.Add(dickey, nodeInfo);



                    //추가될 노드 
                    bool bfound = m_dicAssignInfoOrg.ContainsKey(dickey);
                    // Only a site absent from the old snapshot is queued as an ADD.
                    if (bfound == false)
                    {
                        Dickey AddKey = new Dickey();
                        AddKey.m_nUID = siteUID;
                        AddKey.m_nPID = sitePUID;

                        NodeInfo AddInfo = new NodeInfo();
                        AddInfo.m_ChannelType = CommonLib.CHANNEL_TYPE.SITE;
                        AddInfo.m_UpdateCmd = UpdateCmd.ADD;
                        AddInfo.m_nUID = siteUID;
                        AddInfo.m_nPID = sitePUID;
                        AddInfo.m_nPPID = Guid.Empty;

                        if (!m_dicUpdateInfo.ContainsKey(AddKey)) m_dicUpdateInfo.Add(AddKey, AddInfo);
                    }

                    // The recursion runs before this site's channels are processed, unlike in
                    // Init_AssignDictionary.
                    List<CommonLib.Channels.SiteTable.ChannelNode> site = childNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE);
                    if (site != null && site.Count != 0)
                    {
                        UpdateAssignInfo(childNode.m_lstChild, dicAssignInfoNew);
                    }



                    Dictionary<Dickey, NodeInfo> siteorderinfo = new Dictionary<Dickey, NodeInfo>();
                    Dictionary<Dickey, NodeInfo> deviceorderinfo = new Dictionary<Dickey, NodeInfo>();
                    bool hasChildNode = false;
                    foreach (CommonLib.Channels.SiteTable.ChannelNode ch in childNode.m_lstChild)
                    {
                        // Set for any child, RELAY or not, and it only gates the queueing step
                        // below.
                        hasChildNode = true;
                        if (ch.m_nChannelType == CommonLib.CHANNEL_TYPE.RELAY)
                        {
                            CommonLib.BaseUnit unit = m_parent.m_DataCenter.GetParentChannel(ch.m_Uuid);
                            CommonLib.BaseUnit chUnit = m_parent.m_DataCenter.GetChannel(ch.m_Uuid);

                            // Same skip as in Init_AssignDictionary, but logged here with the
                            // channel UID.
                            if (unit == null)
                            {
                                LogLib.LogManager.OutputDebugString(7, this, string.Format("Site Assginment {0} : parent uid not found.", ch.m_Uuid), LogLib.SUB_LOG_TYPE.DEBUG);
                                continue;
                            }

                            Guid DeviceUID = unit.Uuid;
                            Guid ChUID = ch.m_Uuid;
                            uint LV = 0;

                            //디바이스 노드 추가 


                            Dickey deviceDickey = new Dickey();
                            deviceDickey.m_nUID = DeviceUID;
                            deviceDickey.m_nPID = ch.m_LParentUuid;

                            NodeInfo deviceNodeInfo = new NodeInfo();
                            deviceNodeInfo.m_ChannelType = CommonLib.CHANNEL_TYPE.RECORDER;
                            deviceNodeInfo.m_UpdateCmd = UpdateCmd.NONE;
                            deviceNodeInfo.m_nUID = DeviceUID;
                            deviceNodeInfo.m_nPID = ch.m_LParentUuid;
                            deviceNodeInfo.m_nPPID = Guid.Empty;

                            if (unit != null)
                            {
                                deviceNodeInfo.CreateTime = unit.CreateTime;
                            }

                            // A device with several channels in this site is added to the fresh
                            // map once. Later channels find the key already present.
                            if (!dicAssignInfoNew.ContainsKey(deviceDickey)) dicAssignInfoNew.Add(deviceDickey, deviceNodeInfo);

                            //추가될 디바이스  노드 
                            bool devicebfound = m_dicAssignInfoOrg.ContainsKey(deviceDickey);
                            if (devicebfound == false)
                            {
                                Dickey deviceAddKey = new Dickey();
                                deviceAddKey.m_nUID = DeviceUID;
                                deviceAddKey.m_nPID = ch.m_LParentUuid;

                                NodeInfo deviceAddInfo = new NodeInfo();
                                deviceAddInfo.m_ChannelType = CommonLib.CHANNEL_TYPE.RECORDER;
                                deviceAddInfo.m_UpdateCmd = UpdateCmd.ADD;
                                deviceAddInfo.m_nUID = DeviceUID;
                                deviceAddInfo.m_nPID = ch.m_LParentUuid;
                                deviceAddInfo.m_nPPID = Guid.Empty;

                                if (unit != null)
                                {
                                    deviceAddInfo.CreateTime = unit.CreateTime;
                                }

                                // New devices are staged in deviceorderinfo and new channels in
                                // siteorderinfo, so each group can be sorted by CreateTime before
                                // being queued.
                                if (!deviceorderinfo.ContainsKey(deviceAddKey)) deviceorderinfo.Add(deviceAddKey, deviceAddInfo);
                            }



                            // DI 노드 추가 
                            Dickey dickey2 = new Dickey();
                            dickey2.m_nUID = ChUID;
                            dickey2.m_nPID = DeviceUID;

                            NodeInfo nodeInfo2 = new NodeInfo();
                            nodeInfo2.m_ChannelType = ch.m_nChannelType;
                            nodeInfo2.m_UpdateCmd = UpdateCmd.NONE;
                            nodeInfo2.m_nUID = ChUID;
                            nodeInfo2.m_nPID = DeviceUID;
                            nodeInfo2.m_nPPID = ch.m_LParentUuid;
                            nodeInfo2.m_nLV = LV;

                            if (chUnit != null)
                            {
                                nodeInfo2.CreateTime = chUnit.CreateTime;
                            }


                            if (!dicAssignInfoNew.ContainsKey(dickey2)) dicAssignInfoNew.Add(dickey2, nodeInfo2);

                            //추가될 DI 노드 
                            bool dibfound = m_dicAssignInfoOrg.ContainsKey(dickey2);
                            if (dibfound == false)
                            {
                                Dickey AddKey2 = new Dickey();
                                AddKey2.m_nUID = ChUID;
                                AddKey2.m_nPID = DeviceUID;

                                NodeInfo AddInfo2 = new NodeInfo();
                                AddInfo2.m_ChannelType = ch.m_nChannelType;
                                AddInfo2.m_UpdateCmd = UpdateCmd.ADD;
                                AddInfo2.m_nUID = ChUID;
                                AddInfo2.m_nPID = DeviceUID;
                                AddInfo2.m_nPPID = ch.m_LParentUuid;
                                AddInfo2.m_nLV = LV;

                                if (chUnit != null)
                                {
                                    AddInfo2.CreateTime = chUnit.CreateTime;
                                }

                                // Staged per site. Duplicate channel keys within one site are
                                // dropped here, and duplicates across sites are dropped when
                                // queueing below.
                                if (!siteorderinfo.ContainsKey(AddKey2)) siteorderinfo.Add(AddKey2, AddInfo2);
                            }
                        }
                    }

                    if (hasChildNode && (siteorderinfo.Count > 0 || deviceorderinfo.Count > 0))
                    {
                        // All new device entries are queued before all new channel entries, each
                        // group oldest first. This lets Add_AlarmNodes find its parent device
                        // through GetDeviceNode.
                        foreach (var i in deviceorderinfo.OrderBy(i => i.Value.CreateTime))
                        {
                            // Example: new devices created at times 30 and 10 are queued as 10,
                            // then 30, and their new channels follow in the same order.
                            m_dicUpdateInfo.Add(i.Key, i.Value);
                        }

                        // Channel keys carry no site, so a channel already queued under another
                        // site is not queued again.
                        foreach (var i in siteorderinfo.OrderBy(i => i.Value.CreateTime))
                        {
                            if (!m_dicUpdateInfo.ContainsKey(i.Key))
                                m_dicUpdateInfo.Add(i.Key, i.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a structure change incrementally. It recomputes the snapshot and work list, then
        /// removes and creates nodes entry by entry. An exception stops the remaining entries, is
        /// written to the trace and is not rethrown.
        /// </summary>
        private void Update_Object_Tree()
        {
            try
            {
                Update_AssignDictionary();

                NodeInfo nodeInfo;
                // m_dicUpdateInfo is a Dictionary, so iteration order is not guaranteed by the
                // type. The DELETE entries and the site, device and channel ADD entries are
                // expected to come out in the order they were added, because later additions look
                // up nodes created by earlier ones.
                foreach (KeyValuePair<Dickey, NodeInfo> kv in m_dicUpdateInfo)
                {
                    nodeInfo = kv.Value;

                    if (nodeInfo.m_UpdateCmd == UpdateCmd.DELETE)
                    {
                        // Delete_Nodes removes one node by UID, which also removes the node's
                        // whole subtree.
                        Delete_Nodes(nodeInfo.m_ChannelType, nodeInfo.m_nUID);
                    }
                    else if (nodeInfo.m_UpdateCmd == UpdateCmd.ADD)
                    {
                        // Each ADD builder depends on lookups filled by earlier ADDs in the same
                        // pass: sites register in m_dicSiteAlarmNodes and devices in
                        // m_dicDeviceNoedsDic.
                        switch (nodeInfo.m_ChannelType)
                        {
                            case CommonLib.CHANNEL_TYPE.SITE:
                                Add_SiteNodes(nodeInfo);
                                break;
                            case CommonLib.CHANNEL_TYPE.RECORDER:
                                Add_DeviceNodes(nodeInfo);
                                break;
                            case CommonLib.CHANNEL_TYPE.RELAY:
                                {
                                    Add_AlarmNodes(nodeInfo);
                                    break;
                                }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[EXCEPTION] DeviceTreeCtrl2.Update_Object_Tree : " + ex.Message + " // 위치 : " + ex.StackTrace);
            }
            // This runs even if the update threw part-way through, so the lookup dictionaries
            // always reflect the tree as it actually stands.
            Init_TreeNodeDictionary();
        }

        /// <summary>
        /// Creates one site node for an ADD entry and places it under its parent site or system
        /// node, creating the system node chain when no parent exists. The node is registered in
        /// m_dicSiteAlarmNodes so that device ADDs later in the same pass find it.
        /// </summary>
        private void Add_SiteNodes(NodeInfo UpdateInfo)
        {
            TreeNode Site_Node = new TreeNode("Site: " + UpdateInfo.m_nUID.ToString());

            CommonLib.BaseUnit SiteInfo = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);

            // A site the data center no longer knows is skipped without creating a node.
            if (SiteInfo == null) return;

            Site_Node.Text = SiteInfo.Name;
            Site_Node.Name = UpdateInfo.m_nUID.ToString();

            CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
            nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.SITE;
            // Site and system nodes are created in GOOD status. Only system nodes change later,
            // through ChangeSystemNodeStatus.
            nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
            nodeInfo.UID = UpdateInfo.m_nUID.ToString();
            Site_Node.Tag = nodeInfo;

            // The parent is looked up by node Name: the site's SystemGuid names the root, and
            // ParentUuid names the parent site under it.
            TreeNode[] Parent_Node = FindSiteParentNode((CommonLib.Site)SiteInfo);
            if (Parent_Node == null || Parent_Node.Length == 0)
            {
                // A site with no parent node in the tree gets its system node created first. A
                // missing federation unit falls back to a unit with empty GUIDs.
                CommonLib.Channels.BaseConfig BaseConfig = m_parent.m_DataCenter.GetFederationUnit(((CommonLib.Site)SiteInfo).SystemGuid);
                CommonLib.Channels.FederationSiteInfo FederationSiteInfo = new CommonLib.Channels.FederationSiteInfo(Guid.Empty, Guid.Empty);
                if (BaseConfig != null)
                {
                    FederationSiteInfo = (CommonLib.Channels.FederationSiteInfo)BaseConfig;
                }

                TreeNode SystemNode = AddSystemNode(FederationSiteInfo);
                Parent_Node = new TreeNode[1] { SystemNode };
            }

            TreeNode Parent_Group = Parent_Node[0];

            if (Parent_Group != null)
            {
                if (Parent_Group.Nodes.Count > 0)
                {
                    // Example: with siblings Alpha and Gamma and new site Beta, at j 0 Alpha is
                    // not greater and j is not the last index; at j 1 Gamma is greater, so Beta is
                    // inserted at index 1. A site that sorts after all siblings is appended when j
                    // reaches the last index.
                    for (int j = 0; j < Parent_Group.Nodes.Count; j++)
                    {
                        string New_Node_Text = Parent_Node[0].Nodes[j].Text;
                        string Old_Node_Text = Site_Node.Text;

                        // Sites are placed in ordinal text order among their siblings, so the tree
                        // stays sorted by name without calling Sort.
                        if (New_Node_Text.CompareTo(Old_Node_Text) > 0)
                        {
                            Parent_Node[0].Nodes.Insert(j, Site_Node);
                            break;
                        }
                        else if (j == Parent_Node[0].Nodes.Count - 1)
                        {
                            Parent_Node[0].Nodes.Add(Site_Node);
                            break;
                        }
                    }
                }
                else
                {
                    Parent_Node[0].Nodes.Add(Site_Node);
                }
            }
            else
            {
                m_parent.CustomAlarmTreeview.treeView.Nodes.Add(Site_Node);
            }

            // Registered only if absent, so an existing entry for this UID keeps its node.
            if (!m_dicSiteAlarmNodes.ContainsKey(UpdateInfo.m_nUID)) m_dicSiteAlarmNodes.Add(UpdateInfo.m_nUID, Site_Node);
        }

        /// <summary>
        /// Creates a device node for an ADD entry under its site, found through
        /// m_dicSiteAlarmNodes, or at the tree root when that site has no registered node. It then
        /// records the node in m_dicDeviceNoedsDic under (device, site), so channel ADDs later in
        /// the same pass find their parent.
        /// </summary>
        private void Add_DeviceNodes(NodeInfo UpdateInfo)
        {
            TreeNode newDeviceNode = null;

            // The placeholder text stays when the data center has no exact Recorder for this UID.
            newDeviceNode = new TreeNode("Device: " + UpdateInfo.m_nUID.ToString());

            if (newDeviceNode != null)
            {
                newDeviceNode.Name = UpdateInfo.m_nUID.ToString();
                CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
                nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE;

                CommonLib.BaseUnit deviceInfo = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);
                // GetType is compared exactly, so a unit of any type derived from Recorder is
                // handled like an unknown one.
                if (deviceInfo != null && deviceInfo.GetType() == typeof(CommonLib.Channels.Recorder))
                {
                    CommonLib.Channels.Recorder temp_deviceInfo = (CommonLib.Channels.Recorder)deviceInfo;
                    // 장치 이름 하면 카메라 이름 라디오선택
                    if (m_nViewCameraNameOfDevice == 0)
                    {
                        // Mode 0 shows Name and mode 1 shows Name2. Any other mode value keeps the
                        // placeholder text.
                        newDeviceNode.Text = string.Format("{0}({1})", temp_deviceInfo.Name, temp_deviceInfo.PeerAddress);
                    }
                    else if (m_nViewCameraNameOfDevice == 1)
                    {
                        newDeviceNode.Text = string.Format("{0}({1})", temp_deviceInfo.Name2, temp_deviceInfo.PeerAddress);
                    }

                    // Status is derived in this order: LOST, then Disable, then zero status. A
                    // device matching none of these keeps the default NodeStatus.
                    if ((temp_deviceInfo.Status & CommonLib.ENTITY_STATUS.LOST) != CommonLib.ENTITY_STATUS.NONE)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
                    else if (temp_deviceInfo.Disable == true)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;
                    else if (temp_deviceInfo.Status == 0 || temp_deviceInfo.Status == 0)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;

                    // NowRecording follows the REC_NOW bit, independently of the status chosen
                    // above.
                    if ((temp_deviceInfo.Status & CommonLib.ENTITY_STATUS.REC_NOW) != CommonLib.ENTITY_STATUS.NONE)
                        nodeInfo.NowRecording = true;
                    else
                        nodeInfo.NowRecording = false;
                }

                nodeInfo.NodeOvered = false;
                nodeInfo.NodeOnTile = false;
                nodeInfo.UID = UpdateInfo.m_nUID.ToString();
                nodeInfo.NodePID = UpdateInfo.m_nPID.ToString();

                // The ordering number comes from the parent site's ordering entry for this device.
                // Without an entry, the tag keeps its default.
                CommonLib.Site saveSiteInfo = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nPID) as CommonLib.Site;

                if (saveSiteInfo != null)
                {
                    CommonLib.Site.Ordering od = saveSiteInfo.m_lstOrdering.Find(x => x.m_nDeviceID.Equals(UpdateInfo.m_nUID));
                    if (od != null)
                    {
                        nodeInfo.nOrderingNumber = od.m_nOrderingNumber;
                    }
                }

                newDeviceNode.Tag = nodeInfo;

                // The site must already be registered, which the site-before-device queue order
                // provides within one update pass.
                TreeNode parent_Node = GetSiteAlarmNode(UpdateInfo.m_nPID);
                if (parent_Node != null)
                {
                    if (parent_Node.Nodes.Count != 0)
                    {
                        // Inserting at Count appends, so a new device always goes after the
                        // existing children of its site.
                        parent_Node.Nodes.Insert(parent_Node.Nodes.Count, newDeviceNode);
                    }
                    else
                        parent_Node.Nodes.Add(newDeviceNode);
                }
                else
                {
                    m_parent.CustomAlarmTreeview.treeView.Nodes.Add(newDeviceNode);
                }                    
            }

            Dictionary<Guid, TreeNode> deviceSiteDic = null;
            // Dictionary.Add on the inner map throws if this device already has a node registered
            // for the same site.
            m_dicDeviceNoedsDic.TryGetValue(UpdateInfo.m_nUID, out deviceSiteDic);
            if (deviceSiteDic != null)
            {
                deviceSiteDic.Add(UpdateInfo.m_nPID, newDeviceNode);
            }
            else
            {
                deviceSiteDic = new Dictionary<Guid, TreeNode>();
                deviceSiteDic.Add(UpdateInfo.m_nPID, newDeviceNode);
                m_dicDeviceNoedsDic.Add(UpdateInfo.m_nUID, deviceSiteDic);
            }
        }

        /// <summary>
        /// Creates an output node for a RELAY ADD entry under its device within its site. It
        /// returns silently when either the site node (m_nPPID) or the device node under that site
        /// (m_nPID) is not registered, which is why device ADDs are queued ahead of channel ADDs.
        /// </summary>
        private void Add_AlarmNodes(NodeInfo UpdateInfo)
        {
            if (UpdateInfo.m_ChannelType == CommonLib.CHANNEL_TYPE.RELAY)
            {
                TreeNode parent_Node = GetSiteAlarmNode(UpdateInfo.m_nPPID);
                if (parent_Node == null) return;

                TreeNode parentDevice = GetDeviceNode(UpdateInfo.m_nPID, UpdateInfo.m_nPPID);
                if (parentDevice == null) return;

                TreeNode newAlarmNode = null;

                // The placeholder text and the default ALARM_OUT type remain when the data center
                // has no exact Relay for this UID.
                newAlarmNode = new TreeNode("Camera: " + UpdateInfo.m_nUID.ToString());
                newAlarmNode.Name = UpdateInfo.m_nUID.ToString();

                CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
                nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT;

                CommonLib.BaseUnit alarmInfo = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);

                if (alarmInfo != null && alarmInfo.GetType() == typeof(CommonLib.Channels.Relay))
                {
                    CommonLib.Channels.Relay temp_alarmInfo = (CommonLib.Channels.Relay)alarmInfo;

                    newAlarmNode.Text = string.Format("{0}({1})", temp_alarmInfo.Name, temp_alarmInfo.PeerAddress);
                    nodeInfo.NodeSubType = GetNodeSubType(temp_alarmInfo);

                    // Same status order as for devices, with an extra NOT_SUPPORT step when the
                    // capability carries that bit. SetNode_ImageColor at the end may then replace
                    // the status based on the parent device.
                    if ((temp_alarmInfo.Status & CommonLib.ENTITY_STATUS.LOST) != CommonLib.ENTITY_STATUS.NONE)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
                    else if (temp_alarmInfo.Disable == true)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;
                    else if ((temp_alarmInfo.Capability & CommonLib.ENTITY_CAPABILITY.NOT_SUPPORT) == CommonLib.ENTITY_CAPABILITY.NOT_SUPPORT)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.NOT_SUPPORT;
                    else if (temp_alarmInfo.Status == 0 || temp_alarmInfo.Status == 0)
                        nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;

                    if ((temp_alarmInfo.Status & CommonLib.ENTITY_STATUS.REC_NOW) != CommonLib.ENTITY_STATUS.NONE)
                        nodeInfo.NowRecording = true;
                    else
                        nodeInfo.NowRecording = false;

                    // Beep takes priority over aux; a relay with neither flag is a plain output.
                    if (temp_alarmInfo.IsBeep == true)
                    {
                        nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF;
                    }
                    else if (temp_alarmInfo.IsAux == true)
                    {
                        nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX;
                    }
                    else
                    {
                        nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT;
                    }

                    // The tag's CreateTime is what the sibling ordering below compares. An unknown
                    // relay keeps the tag default.
                    nodeInfo.CreateTime = alarmInfo.CreateTime;
                }

                nodeInfo.NodeOvered = false;
                nodeInfo.NodeOnTile = false;
                nodeInfo.UID = UpdateInfo.m_nUID.ToString();
                nodeInfo.NodePID = UpdateInfo.m_nPID.ToString();
                nodeInfo.CameraLevel = UpdateInfo.m_nLV;
                newAlarmNode.Tag = nodeInfo;

                /////////////////////////////////////////////////////////////////
                /// 시간순 정렬하도록
                if (parentDevice.Nodes.Count > 0)
                {
                    // Inserting before the first sibling with a later CreateTime keeps a device's
                    // children in creation order. Equal times go after the existing nodes.
                    // Example: siblings at 10 and 30, new node at 20 goes to index 1.
                    for (int i = 0; i < parentDevice.Nodes.Count; i++)
                    {
                        long createTime1 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)parentDevice.Nodes[i].Tag).CreateTime;
                        long createTime2 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)newAlarmNode.Tag).CreateTime;
                        // Strictly greater only, so a node whose CreateTime equals a sibling's
                        // goes after that sibling.
                        if (createTime1 > createTime2)
                        {
                            parentDevice.Nodes.Insert(i, newAlarmNode);
                            break;
                        }
                        else if (i == parentDevice.Nodes.Count - 1)
                        {
                            parentDevice.Nodes.Add(newAlarmNode);
                            break;
                        }
                    }
                }
                else
                {
                    parentDevice.Nodes.Add(newAlarmNode);
                }
                /////////////////////////////////////////////////////////////////

                SetNode_ImageColor(newAlarmNode, alarmInfo, parentDevice);

                // Add throws if this channel UID is already present. Callers must not add the same
                // channel twice before the dictionary is rebuilt.
                m_dicSiteAlarmNodes.Add(UpdateInfo.m_nUID, newAlarmNode);
            }
        }


        /// <summary>
        /// Returns the first node whose (UID, NodePID) pair is not in the current assignment, or
        /// the first node when none qualifies.
        /// </summary>
        private TreeNode FindUnassignedNode(TreeNode[] nodes, Guid UID)
        {
            // Used when several nodes share one UID, as a device shown under several sites does.
            // The caller passes a non-empty array.
            foreach (TreeNode node in nodes)
            {
                Guid PID;
                Dickey key;
                // Nodes whose tag has no NodePID that parses as a GUID are never picked by the
                // loop, only by the fallback below.
                if (node.Tag is CommonCustomControlLib.CustomTreeView.NodeInfo && Guid.TryParse(((CommonCustomControlLib.CustomTreeView.NodeInfo)node.Tag).NodePID, out PID))
                {
                    key.m_nUID = UID;
                    key.m_nPID = PID;
                    if (m_dicAssignInfoOrg.ContainsKey(key) == false) return node;
                }
            }
            // When every candidate is still assigned, the first found node is removed.
            return nodes[0];
        }

        /// <summary>
        /// Deletes one tree node for a DELETE entry and, for a top site, its system node once that
        /// node is empty. Find searches every level by node Name, which holds the UID for all nodes
        /// built in this class.
        /// </summary>
        private void Delete_Nodes(CommonLib.CHANNEL_TYPE UnitType, Guid UID)
        {
            TreeNode[] Delete_Node = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(UID.ToString(), true);
            if (Delete_Node.Length > 0)
            {
                // Only one node with this UID is removed, preferably one whose parent is no longer
                // assigned. A device shown under several sites loses only that node here.
                FindUnassignedNode(Delete_Node, UID).Remove();
            }

            if (UnitType == CommonLib.CHANNEL_TYPE.SITE)
            {
                // The site is read from the data center after its node is gone. A site the data
                // center no longer knows leaves its system node in place.
                CommonLib.Site SaveSiteInfo = m_parent.m_DataCenter.GetChannel(UID) as CommonLib.Site;

                if (SaveSiteInfo != null && SaveSiteInfo.IsTopSite == true)
                {
                    TreeNode[] Foundtemp = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(SaveSiteInfo.SystemGuid.ToString(), true);

                    // Deleting a top site also removes its system node once that node has no
                    // children left.
                    if (Foundtemp.Length > 0 && Foundtemp[0].Nodes.Count == 0)
                    {
                        Foundtemp[0].Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Builds site, device and output nodes for a list of site-table nodes, recursing into
        /// child sites. A site with an ordering list is filled from the snapshot, device by device
        /// in ordering-number order, so Init_AssignDictionary must have run first. A site without
        /// an ordering list is filled from its site-table children in table order, with ordering
        /// number 0.
        /// </summary>
        public void AddTreeNode(List<CommonLib.Channels.SiteTable.ChannelNode> childNodes)
        {
            foreach (CommonLib.Channels.SiteTable.ChannelNode childNode in childNodes)
            {
                if (childNode.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE)
                {
                    CommonLib.Site siteInfo = m_parent.m_DataCenter.GetChannel(childNode.m_Uuid) as CommonLib.Site;
                    if (siteInfo == null)
                    {
                        continue;
                    }
                    // AddSiteNode returns null only for a null site, which the check above
                    // excludes.
                    TreeNode siteChild = AddSiteNode(siteInfo);

                    if (siteInfo.m_lstOrdering.Count > 0)
                    {
                        // This sorts the site's ordering list itself, so the site object's list
                        // order is changed.
                        siteInfo.m_lstOrdering.Sort((x, y) => x.m_nOrderingNumber.CompareTo(y.m_nOrderingNumber));
                        foreach (CommonLib.Site.Ordering ordering in siteInfo.m_lstOrdering)
                        {
                            // For each device in ordering-number order, all assignment entries
                            // whose parent is that device and whose grandparent is this site are
                            // collected. Devices are therefore built in site ordering, and their
                            // channels follow.
                            Dictionary<Dickey, NodeInfo> dicAssignInfo = m_dicAssignInfoOrg.Where(kv =>
                                kv.Key.m_nPID == ordering.m_nDeviceID
                                && kv.Value.m_nPPID == siteInfo.Uuid).ToDictionary(t => t.Key, t => t.Value);

                            List < CommonLib.Channels.SiteTable.ChannelNode> temp = new List<CommonLib.Channels.SiteTable.ChannelNode>();
                            foreach (var kv in dicAssignInfo)
                            {
                                // The rebuilt ChannelNode needs only the UID and channel type,
                                // which are the fields AddDeviceAlarmNode reads. m_LParentUuid
                                // holds the device here.
                                CommonLib.Channels.SiteTable.ChannelNode tempNode= new CommonLib.Channels.SiteTable.ChannelNode();
                                tempNode.m_nChannelType = kv.Value.m_ChannelType;
                                tempNode.m_LParentUuid = kv.Value.m_nPID;
                                tempNode.m_Uuid = kv.Value.m_nUID;
                                AddDeviceAlarmNode(siteChild, tempNode , ordering.m_nOrderingNumber);
                            }
                        }
                    }
                    else
                    {
                        // Without an ordering list, only RELAY children are passed on, in
                        // site-table order.
                        foreach (CommonLib.Channels.SiteTable.ChannelNode ch in childNode.m_lstChild)
                        {
                            if (ch.m_nChannelType == CommonLib.CHANNEL_TYPE.RELAY)
                                AddDeviceAlarmNode(siteChild, ch, 0);
                        }
                    }

                    // Child sites are built after this site's devices, so they are inserted by
                    // text among the device nodes already present.
                    List<CommonLib.Channels.SiteTable.ChannelNode> site = childNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE);
                    if (site != null && site.Count != 0)
                    {
                        AddTreeNode(childNode.m_lstChild);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one output under a site. When devices are shown and none is registered for this
        /// site yet, the parent device node is created first. Channels of other types, and relays
        /// with the VIDEO capability, add nothing beyond that device node. New nodes are registered
        /// in the lookup dictionaries.
        /// </summary>
        private void AddDeviceAlarmNode(TreeNode SiteNode, CommonLib.Channels.SiteTable.ChannelNode channelNode , uint nOrderingNum)
        {
            // 만일 사이트에 장치 노드가 없다면 SiteNode에 Device를 먼저 추가하고 DI를 추가한다 
            if (m_bShowDevice)
            {
                bool bFound = false;
                CommonLib.BaseUnit unit = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);
                Dictionary<Guid, TreeNode> deviceSiteDic = null;
                // The device dictionary is keyed by device UID, then by site UID. A device already
                // shown under this site is not added a second time.
                if (unit != null) m_dicDeviceNoedsDic.TryGetValue(unit.Uuid, out deviceSiteDic);
                if (deviceSiteDic != null)
                {
                    // Site node Names hold a GUID string, so Parse throws on any site node created
                    // without one.
                    bFound = deviceSiteDic.ContainsKey(Guid.Parse(SiteNode.Name));
                }
                else if (unit != null)
                {
                    deviceSiteDic = new Dictionary<Guid, TreeNode>();
                    m_dicDeviceNoedsDic.Add(unit.Uuid, deviceSiteDic);
                }

                // bFound is false both when the device is new to this site and when the parent
                // unit is unknown. The null check on temp_dUnit below covers the second case.
                if (bFound == false)
                {
                    CommonLib.BaseUnit temp_dUnit = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);
                    if (temp_dUnit != null)
                    {
                        CommonLib.Channels.Recorder temp_Device = (CommonLib.Channels.Recorder)temp_dUnit;

                        TreeNode DeviceNode = new TreeNode("Device" + temp_dUnit.Uuid);

                        if (m_nViewCameraNameOfDevice == 0)
                        {
                            DeviceNode.Text = string.Format("{0}({1})", temp_Device.Name, temp_Device.PeerAddress);
                        }
                        else if (m_nViewCameraNameOfDevice == 1)
                        {
                            DeviceNode.Text = string.Format("{0}({1})", temp_Device.Name2, temp_Device.PeerAddress);
                        }

                        DeviceNode.Name = temp_Device.Uuid.ToString();

                        CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
                        nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE;

                        // Only DISABLE is set here. SetNode_ImageColor, called after the node is
                        // attached, recomputes NodeStatus from the device's LOST and Disable
                        // flags.
                        if (temp_Device.Disable == true)
                            nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;

                        if ((temp_Device.Status & CommonLib.ENTITY_STATUS.REC_NOW) == CommonLib.ENTITY_STATUS.REC_NOW)
                            nodeInfo.NowRecording = true;
                        else
                            nodeInfo.NowRecording = false;

                        nodeInfo.NodeOvered = false;
                        nodeInfo.NodeOnTile = false;
                        nodeInfo.UID = temp_Device.Uuid.ToString();
                        // The ordering number passed by AddTreeNode is stored in the tag, and the
                        // ordering-change event later refreshes it.
                        nodeInfo.nOrderingNumber = nOrderingNum;
                        nodeInfo.NodePID = SiteNode.Name;

                        DeviceNode.Tag = nodeInfo;

                        SiteNode.Nodes.Add(DeviceNode);
                        SetNode_ImageColor(DeviceNode, temp_Device);

                        // The inner map exists at this point, because it was found or created
                        // above for the same parent unit.
                        deviceSiteDic.Add(Guid.Parse(SiteNode.Name), DeviceNode);
                    }
                }
            }

            // Every channel type reaches the device step above, but only RELAY channels produce an
            // output node.
            if (channelNode.m_nChannelType == CommonLib.CHANNEL_TYPE.RELAY)
            {
                CommonLib.BaseUnit AlarmInfo = m_parent.m_DataCenter.GetChannel(channelNode.m_Uuid);

                if (AlarmInfo != null)
                {
                    CommonLib.Channels.Relay temp_AlarmIO = (CommonLib.Channels.Relay)AlarmInfo;

                    // Channels that have the VIDEO capability are cameras and never get an alarm
                    // node. Only relay-type outputs are shown.
                    if (((CommonLib.ENTITY_CAPABILITY)temp_AlarmIO.Capability & CommonLib.ENTITY_CAPABILITY.VIDEO) == CommonLib.ENTITY_CAPABILITY.NONE)
                    {
                        TreeNode parentDevice = null;
                        // The search runs from the end because the parent device is usually the
                        // node added last.
                        for (int i = SiteNode.Nodes.Count - 1; i >= 0; i--)
                        {
                            // Only the site's direct children are searched, matching a device
                            // node's Name against the relay's ParentUuid.
                            if (SiteNode.Nodes[i].Name == temp_AlarmIO.ParentUuid.ToString())
                            {
                                parentDevice = SiteNode.Nodes[i];
                                break;
                            }
                        }

                        // The label always uses the relay's Name, whatever the device naming mode.
                        TreeNode y = new TreeNode(string.Format("{0}({1})", temp_AlarmIO.Name, temp_AlarmIO.PeerAddress));

                        y.Name = channelNode.m_Uuid.ToString();

                        CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();

                        if (temp_AlarmIO.IsBeep == true)
                        {
                            nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF;
                        }
                        else if (temp_AlarmIO.IsAux == true)
                        {
                            nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX;
                        }
                        else
                        {
                            nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT;
                        }

                        nodeInfo.NodeSubType = GetNodeSubType(temp_AlarmIO);

                        // The initial status comes from the relay's own flags. When a parent
                        // device exists, SetNode_ImageColor below replaces it according to the
                        // device's status.
                        if ((temp_AlarmIO.Status & CommonLib.ENTITY_STATUS.LOST) != CommonLib.ENTITY_STATUS.NONE)
                            nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
                        else if (temp_AlarmIO.Disable == true)
                            nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;
                        else
                            nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;
                            
                        // NowAlarmON mirrors the ALM_NOW bit, which decides whether ON or OFF is
                        // offered.
                        if ((temp_AlarmIO.Status & CommonLib.ENTITY_STATUS.ALM_NOW) == CommonLib.ENTITY_STATUS.ALM_NOW)
                            nodeInfo.NowAlarmON = true;
                        else
                            nodeInfo.NowAlarmON = false;

                        if ((temp_AlarmIO.Status & CommonLib.ENTITY_STATUS.REC_NOW) != CommonLib.ENTITY_STATUS.NONE)
                            nodeInfo.NowRecording = true;
                        else
                            nodeInfo.NowRecording = false;

                        nodeInfo.NodeOvered = false;
                        nodeInfo.NodePID = temp_AlarmIO.ParentUuid.ToString();
                        nodeInfo.UID = temp_AlarmIO.Uuid.ToString();
                        nodeInfo.CreateTime = temp_AlarmIO.CreateTime;

                        y.Tag = nodeInfo;

                        if (parentDevice != null)
                        {
                            /////////////////////////////////////////////////////////////////
                            /// 시간순 정렬하도록
                            if (parentDevice.Nodes.Count > 0)
                            {
                                for (int i = 0; i < parentDevice.Nodes.Count; i++)
                                {
                                    long createTime1 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)parentDevice.Nodes[i].Tag).CreateTime;
                                    long createTime2 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)y.Tag).CreateTime;
                                    if (createTime1 > createTime2)
                                    {
                                        parentDevice.Nodes.Insert(i, y);
                                        break;
                                    }
                                    else if (i == parentDevice.Nodes.Count - 1)
                                    {
                                        parentDevice.Nodes.Add(y);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                parentDevice.Nodes.Add(y);
                            }
                            /////////////////////////////////////////////////////////////////
                            SetNode_ImageColor(y, temp_AlarmIO, parentDevice);
                        }
                        else
                        {
                            // When the parent device is hidden or missing, the output is attached
                            // directly under the site. Device-status inheritance through
                            // SetNode_ImageColor is then skipped.
                            SiteNode.Nodes.Add(y);
                        }

                        // Registered only if absent, so a relay already shown under another site
                        // keeps its first node in the dictionary.
                        if (!m_dicSiteAlarmNodes.ContainsKey(channelNode.m_Uuid)) m_dicSiteAlarmNodes.Add(channelNode.m_Uuid, y);
                    }
                }
            }
        }


        #endregion

        #region OnResponse

        /// <summary>
        /// Handles results of requests sent to the server. Product info may switch the naming mode,
        /// configuration edits delete device or site nodes, and connection, add, edit, open and
        /// disable results refresh node status. Every handled response ends by recalculating the
        /// tree size and invalidating the tree.
        /// </summary>
        public int OnResponse(CommonLib.RequestObj ResObj)
        {
            // Responses may come from another thread, so they are marshalled onto the UI thread.
            // The caller always gets ERR_OK, because Invoke's result is discarded.
            if (this.InvokeRequired)
            {
                CommonLib.IManager.DeleOnResponse DeleOnResponse = new CommonLib.IManager.DeleOnResponse(this.OnResponse);
                this.Invoke(DeleOnResponse, new object[] { ResObj });
                return (int)CommonLib.ErrorCode.ERR_OK;
            }
            else
            {
                int sReturnValue = (int)CommonLib.ErrorCode.ERR_OK;

                switch (ResObj.m_nCommand)
                {
                    case CommonLib.REQ_TYPE.EDIT_DEVICE:
                        break;
                    case CommonLib.REQ_TYPE.DEL_DEVICE:
                        break;
                    case CommonLib.REQ_TYPE.RDX_PRODUCTINFO:
                        {
                            // Product info received during a login without a site table does not
                            // change the naming mode.
                            if (ResObj.m_nSubCommand != CommonLib.SUB_REQ_TYPE.SEO_LOGIN_WITHOUT_SITETABLE) CheckViewCameraNameOfDevice(ResObj.m_lstData, false);
                            break;
                        }
                    case CommonLib.REQ_TYPE.EDIT_CONFIG:
                        {
                            // Both deletions are followed by a dictionary rebuild, because
                            // Delete_Device_Tree and Delete_Site_Tree remove nodes without
                            // updating the lookup dictionaries.
                            if (ResObj.m_nSubCommand == CommonLib.SUB_REQ_TYPE.SEO_DEL_DEVICE) Delete_Device_Tree(ResObj.m_lstData);
                            if (ResObj.m_nSubCommand == CommonLib.SUB_REQ_TYPE.DEL_SITE) Delete_Site_Tree(ResObj.m_lstData);

                            Init_TreeNodeDictionary();

                            break;
                        }
                    case CommonLib.REQ_TYPE.RDX_CONNECT:
                    case CommonLib.REQ_TYPE.SEO_ADD_DEVICE:
                    case CommonLib.REQ_TYPE.SEO_EDIT_DEVICE:
                    case CommonLib.REQ_TYPE.OPEN_RECORDER:
                        {
                            // The returned data list is applied directly as a status update,
                            // whatever the command's outcome.
                            Update_NodeStatus(ResObj.m_lstData);
                            break;
                        }
                    case CommonLib.REQ_TYPE.DEVICE_DISABLE:
                        {
                            Update_NodeStatus(ResObj.m_lstData);
                            break;
                        }
                    case CommonLib.REQ_TYPE.GREP_DEVICE_STATUS:
                    case CommonLib.REQ_TYPE.SET_UG_RIGHT:
                    case CommonLib.REQ_TYPE.SET_USER_UG:
                    case CommonLib.REQ_TYPE.ADD_UG_CONTENT:
                        {
                            // DO Nothing
                            break;
                        }
                    case CommonLib.REQ_TYPE.ALARM_OUT:
                        {
                            // Only these two result codes are reported. Any other failure of an
                            // alarm output request is silent.
                            if (ResObj.m_nResCode == CommonLib.ErrorCode.ERR_NO_SCHEDULED || ResObj.m_nResCode == CommonLib.ErrorCode.ERR_IN_USE)
                            {
                                CommonMessageForms.OneBtnForm form = new CommonMessageForms.OneBtnForm(CommonLib.Language.GetInstance().GetText("IDS_CMS_WARNING"), CommonMessageForms.MSG_IMAGE_TYPE.WARNING, Screen.FromControl(m_parent));
                                form.MessageText = CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_OUT_ERROR");
                                form.TopMost = true;
                                // Show, not ShowDialog, so the warning does not block the response
                                // handler.
                                form.Show();
                            }
                        }
                        break;
                    case CommonLib.REQ_TYPE.SET_ALARMOUT_TEST:
                        break;
                    case CommonLib.REQ_TYPE.ADD_AUTH_USER:
                        {
                            // User Account에서 Update 해준다. 우하단의 Update버튼과 연결되니까 여기서 업데이트 하는것이 아니다.
                            break;
                        }
                }

                // Runs after every handled command, including those that do nothing.
                m_parent.CustomAlarmTreeview.ChangeTreeSize();
                m_parent.CustomAlarmTreeview.treeView.Invalidate();

                return sReturnValue;

            }
        }

        #endregion

        #region OnEvent

        /// <summary>
        /// Dispatches pushed events. Unlike OnResponse it does not check InvokeRequired, so callers
        /// must be on the thread that owns the tree. Handled events end with Refresh, which redraws
        /// at once, and events that reach the default branch return before it.
        /// </summary>
        public int OnEvent(CommonLib.EventObj EvtObj)
        {
            switch (EvtObj.m_nCommand)
            {
                #region EVT_CHANGE

                case CommonLib.EVENT_TYPE.EVT_CHANGE:
                    break;
                #endregion

                #region EVT_CONNECTION
                case CommonLib.EVENT_TYPE.EVT_CONNECTION:
                    {
                        // A new connection clears the tree. Rebuilding is left to the later
                        // EVT_NET event.
                        ClearAllInfoTree();
                        break;
                    }
                #endregion

                #region EVT_NET

                case CommonLib.EVENT_TYPE.EVT_NET:
                    // Full rebuild from the site table. An empty, non-null data list leaves the
                    // tree as it is.
                    Add_Object_Tree(EvtObj.m_lstData, EvtObj.m_nCommand);
                    m_parent.CustomAlarmTreeview.ChangeTreeSize();
                    break;

                #endregion

                #region EVT_STRUCTURE
                case CommonLib.EVENT_TYPE.EVT_STRUCTURE:
                    {
                        // Only UPDATE_STRUCTURE triggers the incremental update. Other subcommands
                        // only fall through to the final Refresh.
                        if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.UPDATE_STRUCTURE)
                        {
                            Update_Object_Tree();
                        }

                        break;
                    }

                #endregion

                #region EVT_DELETE
                case CommonLib.EVENT_TYPE.EVT_REMOVE:
                case CommonLib.EVENT_TYPE.EVT_DELETE:
                    {
                        // Either subcommand is followed by a size recalculation and a dictionary
                        // rebuild, because the delete methods leave the dictionaries stale.
                        if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.DELETE_DEVICE)
                            Delete_Device_Tree(EvtObj.m_lstData);
                        else if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.DELETE_SITE)
                            Delete_Site_Tree(EvtObj.m_lstData);

                        m_parent.CustomAlarmTreeview.ChangeTreeSize();
                        Init_TreeNodeDictionary();
                        break;
                    }
                #endregion

                #region EVT_STATUS
                case CommonLib.EVENT_TYPE.EVT_STATUS:
                    {
                        if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.STATUS_UPDATED)
                        {
                            Update_NodeStatus(EvtObj.m_lstData);
                        }
                        else if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.CONFIRM_OBJECT)
                        {
                            // CONFIRM_OBJECT passes true, so device labels are rewritten when the
                            // naming mode changes. The rewrite replaces nodes with clones, which
                            // is why the dictionaries are rebuilt right after.
                            CheckViewCameraNameOfDevice(EvtObj.m_lstData, true);
                            Init_TreeNodeDictionary();
                        }
                        else if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.HEARTBEAT)
                        {
                        }
                        else if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.LOCAL_MONITOR)
                        {
                            // The label refresh covers only the first item. The status refresh
                            // covers every item in the list.
                            Update_DeviceNode(EvtObj.m_lstData);
                            Update_NodeStatus(EvtObj.m_lstData);
                        }
                        else if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.CHANGED_ORDERING)
                        {
                            // 싱크장치에서 변경된 Ordering정보를 받아서 트리의 order정보를 갱신한다.
                            TreeNode[] siteNodes = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(((CommonLib.Site)EvtObj.m_lstData[0]).Uuid.ToString(), true);

                            uint UnUsedNodeCount = 0;
                            if (siteNodes.Length > 0)
                            {
                                bool SortingCheck = false;
                                foreach (TreeNode node_device in siteNodes[0].Nodes)
                                {
                                    CommonCustomControlLib.CustomTreeView.NodeInfo TN = (CommonCustomControlLib.CustomTreeView.NodeInfo)node_device.Tag;
                                    if (TN.NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.SITE)
                                    {
                                        UnUsedNodeCount++;
                                        continue;
                                    }

                                    // Each device node's Name is parsed as a GUID, so every
                                    // non-site child of this site must be named by its UID.
                                    CommonLib.Site.Ordering od = ((CommonLib.Site)EvtObj.m_lstData[0]).m_lstOrdering.Find(x => x.m_nDeviceID.Equals(System.Guid.Parse(node_device.Name)));

                                    if (od == null)
                                        continue;

                                    // Site child nodes sit among the device nodes, so they are
                                    // counted and subtracted to get a 1-based device position.
                                    // Example: site, site, device at Index 2 gives 2+1-2 = 1,
                                    // which matches ordering number 1.
                                    if((node_device.Index+1-(int)UnUsedNodeCount) != od.m_nOrderingNumber)
                                    {
                                        SortingCheck = true;
                                    }
                                    // The tag is written back after the change, as elsewhere in
                                    // this class, so the node holds the new ordering number.
                                    TN.nOrderingNumber = od.m_nOrderingNumber;
                                    node_device.Tag = TN;
                                }
                                if(SortingCheck == true)
                                {
                                    // 정렬 먼저 실행후 예외처리 나타남 삭제 금지
                                    GroundMenu_SortUID_Click(null, null);
                                }

                            }
                        }
                        else if (EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.MOTION_ALARM_ACTIVE ||
                            EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.EXTERNAL_ALARM_ACTIVE ||
                            EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.VIDEOLOSS_DETECTED ||
                            EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.VIDEOLOSS_RECOVERD ||
                            EvtObj.m_nSubCommand == CommonLib.SUB_EVENT_TYPE.NONE)
                        {
                            Update_DeviceNode(EvtObj.m_lstData);
                            Update_NodeStatus(EvtObj.m_lstData);
                        }

                        // Runs for every EVT_STATUS subcommand, including the empty HEARTBEAT
                        // branch.
                        m_parent.CustomAlarmTreeview.ChangeTreeSize();
                        break;
                    }

                #endregion

                #region EVT_DEVICE_STATUS
                case CommonLib.EVENT_TYPE.EVT_DEVICE_STATUS:
                    Update_NodeStatus(EvtObj.m_lstData);
                    break;
                #endregion

                #region EVT_ALARM_STATUS
                case CommonLib.EVENT_TYPE.EVT_ALARM_STATUS:
                    Update_NodeStatus(EvtObj.m_lstData);
                    break;
                #endregion

                #region Do Nothing
                case CommonLib.EVENT_TYPE.EVT_SEVERITY:
                case CommonLib.EVENT_TYPE.EVT_RECOVERY:
                case CommonLib.EVENT_TYPE.EVT_SERVER_STATUS:
                case CommonLib.EVENT_TYPE.EVT_USER:
                case CommonLib.EVENT_TYPE.EVT_USER_GROUP:
                case CommonLib.EVENT_TYPE.EVT_SCHEDULE:
                case CommonLib.EVENT_TYPE.EVT_CONFIG:
                case CommonLib.EVENT_TYPE.EVT_MAP:
                case CommonLib.EVENT_TYPE.EVT_NOTICE:
                case CommonLib.EVENT_TYPE.EVT_SYNC:
                    break;
                #endregion

                #region EVT_ALARM_UPDATE
                case CommonLib.EVENT_TYPE.EVT_LOG:
                    {
                        if (EvtObj.m_lstData.Count > 0)
                        {
                            // Only the first item's type and log code decide. Every item is then
                            // applied with the same flag, whatever its own code.
                            if (((object)EvtObj.m_lstData[0]).GetType() == typeof(CommonLib.Control.Log))
                            {
                                // Only these two log type codes switch the alarm flag, and only
                                // when the first item is a Log. The whole list is then applied
                                // with the same on or off value.
                                if ((int)((CommonLib.Control.Log)EvtObj.m_lstData[0]).m_nType == 6001)
                                {
                                    AlarmNodeON_OFF(EvtObj.m_lstData, true);
                                }
                                else if ((int)((CommonLib.Control.Log)EvtObj.m_lstData[0]).m_nType == 6002)
                                {
                                    AlarmNodeON_OFF(EvtObj.m_lstData, false);
                                }
                            }
                        }
                    }

                    break;
                #endregion

                #region EVT_OBJECT

                // EVT_OBJECT takes the same incremental path as a structure update.
                case CommonLib.EVENT_TYPE.EVT_OBJECT:
                    {
                        Update_Object_Tree();
                        break;
                    }

                #endregion

                // Unhandled events return without refreshing the tree.
                default:
                    return (int)CommonLib.ErrorCode.ERR_OK;
            }

            // Refresh redraws at once; OnResponse only invalidates.
            m_parent.CustomAlarmTreeview.treeView.Refresh();
            return (int)CommonLib.ErrorCode.ERR_OK;
        }

        /// <summary>
        /// Sets or clears NowAlarmON on the first node named after each Log's Uuid. Items of other
        /// types are skipped. Nothing is redrawn here; OnEvent refreshes the tree afterwards.
        /// </summary>
        private void AlarmNodeON_OFF(List<CommonLib.BaseObj> Object_info, bool bAlarmON)
        {
            if (Object_info == null)
                return;

            for (int i = 0; i < Object_info.Count; i++)
            {
                if (((object)Object_info[i]).GetType() == typeof(CommonLib.Control.Log))
                {
                    // Find searches every level by Name, which for outputs is the relay UID.
                    TreeNode[] Update_Node = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(((CommonLib.Control.Log)Object_info[i]).Uuid.ToString(), true);
                    if (Update_Node.Length > 0)
                    {
                        // NodeInfo is read, changed and written back to Tag. If it is a struct,
                        // changing the unboxed copy alone would not update the node.
                        CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)Update_Node[0].Tag;

                        nodeInfo.NowAlarmON = bAlarmON;

                        Update_Node[0].Tag = nodeInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every node but leaves the lookup dictionaries and the snapshot to the caller.
        /// </summary>
        private void ClearAllInfoTree()
        {
            // Every link is checked, so this is harmless to call before the view exists.
            if (m_parent != null && m_parent.CustomAlarmTreeview != null && m_parent.CustomAlarmTreeview.treeView != null && m_parent.CustomAlarmTreeview.treeView.Nodes != null && m_parent.CustomAlarmTreeview.treeView.Nodes.Count > 0)
                m_parent.CustomAlarmTreeview.treeView.Nodes.Clear();
        }
        #endregion

        #region Add, Remove, Update Object Tree

        /// <summary>
        /// Full rebuild. It empties the lookup dictionaries, clears the tree, rebuilds the snapshot
        /// from the top site's site-table node, builds the tree from that snapshot and reindexes
        /// it.
        /// </summary>
        private void Add_Object_Tree(List<CommonLib.BaseObj> Object_info, CommonLib.EVENT_TYPE Event_Type)
        {
            // A null list means a full rebuild requested locally, for example after the hide or
            // show device toggle. An empty non-null list means there is nothing to do.
            if (Object_info != null && Object_info.Count <= 0)
                return;

            m_dicSiteAlarmNodes.Clear();
            m_dicDeviceNoedsDic.Clear();

            List<CommonLib.Channels.BaseConfig> bconfigs = m_parent.m_DataCenter.GetConfigList(CommonLib.Channels.CONFIGURATION_TYPE.SITE_TABLE);
            if(bconfigs != null && bconfigs.Count>0)
            {
                // The tree is cleared only when a site table exists. Without one, the old nodes
                // stay visible.
                ClearAllInfoTree();
            }
            if (bconfigs == null || bconfigs.Count == 0)
                return;

            // The top site is found from the first DEVICE channel, as in Update_AssignDictionary.
            // When none is found, the tree stays cleared and the snapshot keeps its previous
            // content.
            List<CommonLib.BaseUnit> lstTopSiteUnit = m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.DEVICE);

            CommonLib.Site topSite = null;
            if (lstTopSiteUnit != null && lstTopSiteUnit.Count > 0)
            {
                topSite = m_parent.m_DataCenter.GetTopSite(lstTopSiteUnit[0].Uuid) as CommonLib.Site;
            }
            
            CommonLib.Channels.SiteTable sitetable = m_parent.m_DataCenter.GetSiteTable(bconfigs[0].Uuid);
            List<CommonLib.Channels.SiteTable.ChannelNode> foundnodes = sitetable.List;

            if (topSite != null)
            {
                // Only the top site's node is handed to the builders. Every other site is reached
                // by recursion through its child lists.
                CommonLib.Channels.SiteTable.ChannelNode cn = foundnodes.Find(x => x.m_Uuid == topSite.Uuid);

                if (cn != null)
                {
                    // The assignment snapshot is rebuilt alongside the tree, so the next structure
                    // update compares against what is actually shown.
                    m_dicAssignInfoOrg.Clear();
                    Init_AssignDictionary(new List<CommonLib.Channels.SiteTable.ChannelNode>() { cn });
                    AddTreeNode(new List<CommonLib.Channels.SiteTable.ChannelNode>() { cn });
                }
            }



            // Rebuilding the lookup dictionaries from the finished tree replaces whatever entries
            // AddTreeNode recorded along the way.
            Init_TreeNodeDictionary();
        }

        private bool IsFederationConfigured()
        {
            return true;
        }

        public void BuildTreeWithFederation()
        {
            
        }

        /// <summary>
        /// Creates a site node during a full rebuild and places it among its siblings in text
        /// order, under its parent site, under its system node, or under a newly created system
        /// node chain. The new node is returned so AddTreeNode can attach devices to it. It is not
        /// registered in the lookup dictionaries here.
        /// </summary>
        private TreeNode AddSiteNode(CommonLib.Site site)
        {
            if (site == null)
                return null;

            // The site's UID goes into Name, which every Find call and the device dictionary's
            // site key rely on.
            TreeNode siteTreeNode = new TreeNode(site.Name);
            siteTreeNode.Name = site.Uuid.ToString();

            TreeNode[] SiteParents = FindSiteParentNode((CommonLib.Site)site);
            if (SiteParents == null || SiteParents.Length == 0)
            {
                CommonLib.Channels.BaseConfig BaseConfig = m_parent.m_DataCenter.GetFederationUnit(((CommonLib.Site)site).SystemGuid);
                CommonLib.Channels.FederationSiteInfo FederationSiteInfo = new CommonLib.Channels.FederationSiteInfo(Guid.Empty, Guid.Empty);
                if (BaseConfig != null)
                {
                    FederationSiteInfo = (CommonLib.Channels.FederationSiteInfo)BaseConfig;
                }
                TreeNode SystemNode = AddSystemNode(FederationSiteInfo);
                SiteParents = new TreeNode[1] { SystemNode };
            }

            CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
            nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.SITE;
            nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
            nodeInfo.NodeOvered = false;
            nodeInfo.NodeOnTile = false;


            nodeInfo.UID = site.Uuid.ToString();
            siteTreeNode.Tag = nodeInfo;

            if (SiteParents != null && SiteParents.Length > 0)
            {
                if (SiteParents[0].Nodes.Count > 0)
                {
                    for (int j = 0; j < SiteParents[0].Nodes.Count; j++)
                    {
                        string New_Node_Text = SiteParents[0].Nodes[j].Text;
                        string Old_Node_Text = siteTreeNode.Text;

                        // String.CompareTo applies the current culture's comparison rules, so this
                        // placement follows culture-aware ordering of names.
                        if (New_Node_Text.CompareTo(Old_Node_Text) > 0)
                        {
                            SiteParents[0].Nodes.Insert(j, siteTreeNode);
                            break;
                        }
                        else if (j == SiteParents[0].Nodes.Count - 1)
                        {
                            SiteParents[0].Nodes.Add(siteTreeNode);
                            break;
                        }
                    }
                }
                else
                {
                    SiteParents[0].Nodes.Add(siteTreeNode);
                }
            }
            else
            {
                m_parent.CustomAlarmTreeview.treeView.Nodes.Add(siteTreeNode);
            }
            return siteTreeNode;
        }

        /// <summary>
        /// Returns the nodes under which a site should hang: the node named by the site's
        /// ParentUuid inside its system root, else the system root itself, else null when no root
        /// node exists. Only the first matching root is searched.
        /// </summary>
        private TreeNode[] FindSiteParentNode(CommonLib.Site site)
        {
            TreeNode[] SiteParent = null;
            TreeNode[] FedetationRoot = null;
            // When the SystemGuid is empty, the federation unit registered for the empty GUID is
            // used as the root. Otherwise the root is found by its node Name.
            if (site.SystemGuid == Guid.Empty)
            {
                CommonLib.Channels.FederationSiteInfo federationSiteInfo = m_parent.m_DataCenter.GetFederationUnit(site.SystemGuid) as CommonLib.Channels.FederationSiteInfo;
                if (federationSiteInfo != null)
                {
                    FedetationRoot = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(federationSiteInfo.Uuid.ToString(), true);
                }
            }
            else
            {
                FedetationRoot = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(site.SystemGuid.ToString(), true);
            }
            if (FedetationRoot != null && FedetationRoot.Length > 0)
            {
                // The search covers every level below the root, so a parent site nested at any
                // depth is found.
                SiteParent = FedetationRoot[0].Nodes.Find(site.ParentUuid.ToString(), true);
            }

            if (SiteParent == null || SiteParent.Length == 0)
            {
                // With no matching parent site under the root, the system node itself becomes the
                // parent. The result can be null if no root node exists yet.
                SiteParent = FedetationRoot;
            }

            return SiteParent;
        }

        /// <summary>
        /// Creates a system node for a federation unit and attaches it under its parent system
        /// node, creating missing ancestors first. Callers reach it only after failing to find a
        /// root node. NodeStatus keeps the tag default until ChangeSystemNodeStatus sets it.
        /// </summary>
        private TreeNode AddSystemNode(CommonLib.Channels.FederationSiteInfo federationSiteInfo)
        {
            TreeNode systemTreeNode = new TreeNode("System:" + federationSiteInfo.Uuid.ToString());
            systemTreeNode.Text = federationSiteInfo.Name;
            systemTreeNode.Name = federationSiteInfo.Uuid.ToString();

            CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
            // System nodes carry SYSTEM and SITE combined. ChangeSystemNodeStatus recognises
            // nested system nodes by this exact combination.
            nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.SYSTEM | CommonCustomControlLib.CustomTreeView.NODETYPE.SITE;
            nodeInfo.NodeOvered = false;
            nodeInfo.NodeOnTile = false;

            nodeInfo.UID = federationSiteInfo.Uuid.ToString();
            systemTreeNode.Tag = nodeInfo;

            // The parent is looked up by Name anywhere in the tree, so a parent system node
            // created by an earlier call is reused.
            TreeNode[] FoundParentNode = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(federationSiteInfo.ParentUuid.ToString(), true);
            if (FoundParentNode != null && FoundParentNode.Length > 0)
            {
                FoundParentNode[0].Nodes.Add(systemTreeNode);
            }
            else
            {
                TreeNode parentTreeNode = null;
                // A missing ancestor system node is created recursively, up the ParentUuid chain,
                // before the child is attached. A unit with an empty ParentUuid becomes a
                // top-level node.
                if (federationSiteInfo.ParentUuid != Guid.Empty && (FoundParentNode == null || FoundParentNode.Length == 0))
                {
                    // The recursion stops at a unit whose parent is unknown to the data center,
                    // and that unit's node then becomes a top-level node.
                    CommonLib.Channels.FederationSiteInfo parent = (CommonLib.Channels.FederationSiteInfo)m_parent.m_DataCenter.GetFederationUnit(federationSiteInfo.ParentUuid);
                    if (parent != null)
                        parentTreeNode = AddSystemNode(parent);

                }
                if (parentTreeNode != null)
                {
                    parentTreeNode.Nodes.Add(systemTreeNode);
                }
                else
                {
                    m_parent.CustomAlarmTreeview.treeView.Nodes.Add(systemTreeNode);
                }
            }
            return systemTreeNode;
        }

        /// <summary>
        /// Derives a system node's status: GOOD unless the unit or its nearest top-level ancestor
        /// reports a failed last sync. Example: C's parent is B, B's parent is A, A has an empty
        /// ParentUuid and lastSyncStatus false, so C, B and A all resolve to DISCONNECT. An
        /// ancestor missing from the data center ends the walk with GOOD.
        /// </summary>
        private CommonCustomControlLib.CustomTreeView.NODESTATUS GetFedetationSiteStatus(CommonLib.Channels.FederationSiteInfo federationSiteInfo)
        {
            CommonCustomControlLib.CustomTreeView.NODESTATUS nodestats = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
            if (federationSiteInfo != null && federationSiteInfo.Uuid != Guid.Empty)
            {
                // Only a top-level federation unit has its own sync state. A child unit inherits
                // its status from its nearest top-level ancestor.
                if (federationSiteInfo.ParentUuid == Guid.Empty)
                {
                    if (federationSiteInfo.syncObj.lastSyncStatus == false)
                    {
                        nodestats = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;
                    }
                }
                else
                {
                    CommonLib.Channels.FederationSiteInfo parent = (CommonLib.Channels.FederationSiteInfo)m_parent.m_DataCenter.GetFederationUnit(federationSiteInfo.ParentUuid);
                    if (parent != null)
                        nodestats = GetFedetationSiteStatus(parent);
                }
            }

            return nodestats;
        }

        /// <summary>
        /// Rebuilds both lookup dictionaries from the nodes actually in the tree. Any exception is
        /// swallowed, which leaves whatever entries were added before it.
        /// </summary>
        private void Init_TreeNodeDictionary()
        {
            try
            {
                m_dicSiteAlarmNodes.Clear();
                m_dicDeviceNoedsDic.Clear();
                Init_TreeNodeDictionary(m_parent.CustomAlarmTreeview.treeView.Nodes);
            }
            catch (Exception)
            {
                // 트리갱신시 오류날시 예외처리
            }
        }
        /// <summary>
        /// 입력되어진 TreeNodes의 하위 트리들은 Dictionary에 입력을 시키고 
        /// </summary>
        /// <param name="Nodes"></param>
        private void Init_TreeNodeDictionary(TreeNodeCollection Nodes)
        {
            // Children are indexed before their parent. Each node's Name must parse as a GUID and
            // each Tag must hold a NodeInfo; otherwise the walk stops at that node with an
            // exception that the caller absorbs.
            for (int i = 0; i < Nodes.Count; i++)
            {
                TreeNode node = Nodes[i];
                if (node.Nodes.Count > 0)
                {
                    Init_TreeNodeDictionary(node.Nodes);
                }
                CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)node.Tag;

                // The NodeType values are compared as ints. A system node, which has SYSTEM
                // combined with SITE, does not equal SITE and is not indexed here.
                if ((int)nodeInfo.NodeType == (int)CommonCustomControlLib.CustomTreeView.NODETYPE.SITE
                    || nodeInfo.NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT
                    || (int)nodeInfo.NodeType == (int)CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF
                    || (int)nodeInfo.NodeType == (int)CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX)
                {
                    // Sites and all three alarm output kinds share one dictionary keyed by UID. A
                    // channel and a site must never have the same UID.
                    if (!m_dicSiteAlarmNodes.ContainsKey(Guid.Parse(node.Name))) m_dicSiteAlarmNodes.Add(Guid.Parse(node.Name), node);
                }
                else if (nodeInfo.NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
                {
                    Dictionary<Guid, TreeNode> temp = null;

                    // Keyed by the device UID from the node Name, then by the parent node's Name.
                    m_dicDeviceNoedsDic.TryGetValue(Guid.Parse(node.Name), out temp);

                    if (temp == null)
                    {
                        temp = new Dictionary<Guid, TreeNode>();
                        // A device node always sits directly under its site, so the parent node's
                        // Name gives the site key.
                        temp.Add(Guid.Parse(node.Parent.Name), node);
                        m_dicDeviceNoedsDic.Add(Guid.Parse(node.Name), temp);
                    }
                    else
                    {
                        // A device already indexed under this site keeps its first node.
                        if (!temp.ContainsKey(Guid.Parse(node.Parent.Name))) temp.Add(Guid.Parse(node.Parent.Name), node);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a relay's channel subtype to the node subtype that the context menu and the
        /// double-click handler test for, DOOROPEN in particular.
        /// </summary>
        private CommonCustomControlLib.CustomTreeView.NODESUBTYPE GetNodeSubType(CommonLib.Channels.Relay AlarmInfo)
        {
            // Only the AUX, BUZZER and DOOR channel subtypes map to a node subtype. Every other
            // value gives NONE.
            CommonLib.Channels.CHANNEL_SUB_TYPE t = AlarmInfo.ChannelSubType;
            if (t == (CommonLib.Channels.CHANNEL_SUB_TYPE.AUXIO))
            {
                return CommonCustomControlLib.CustomTreeView.NODESUBTYPE.AUX;
            }
            else if (t == (CommonLib.Channels.CHANNEL_SUB_TYPE.BUZZER))
            {
                return CommonCustomControlLib.CustomTreeView.NODESUBTYPE.BUZZER;
            }
            else if (t == (CommonLib.Channels.CHANNEL_SUB_TYPE.DOOR))
            {
                return CommonCustomControlLib.CustomTreeView.NODESUBTYPE.DOOROPEN;
            }
            else
            {
                return CommonCustomControlLib.CustomTreeView.NODESUBTYPE.NONE;
            }

            //0x0000000100000000 AUX
            //0x0000000200000000 BUZZER
            //0x0000000400000000 DOOR_OPEN


        }

        /// <summary>
        /// Returns every node of one device, one per site, or null when the device has no node at
        /// all. Callers must check for null, not only for length.
        /// </summary>
        private System.Windows.Forms.TreeNode[] GetDeviceNodes(System.Guid DeviceUID)
        {
            TreeNode[] node = null;

            Dictionary<Guid, TreeNode> siteNod = null;
            m_dicDeviceNoedsDic.TryGetValue(DeviceUID, out siteNod);

            if (siteNod != null)
            {
                node = new TreeNode[siteNod.Count];
                // Nodes are returned one per site. Order follows the dictionary enumeration.
                int count = 0; ;
                foreach (KeyValuePair<Guid, TreeNode> kv in siteNod)
                {
                    node[count] = kv.Value;
                    count++;
                }
            }

            return node;
        }

        /// <summary>
        /// Returns the device's node under one site, or null when either the device or that site is
        /// not indexed.
        /// </summary>
        private TreeNode GetDeviceNode(Guid DeviceUID, Guid SiteUID)
        {
            Dictionary<Guid, TreeNode> siteNod = null;
            m_dicDeviceNoedsDic.TryGetValue(DeviceUID, out siteNod);

            if (siteNod != null)
            {
                TreeNode node = null;
                siteNod.TryGetValue(SiteUID, out node);
                return node;
            }

            return null;
        }

        /// <summary>
        /// Returns the site or output node for a UID, or null when it is not indexed.
        /// </summary>
        private TreeNode GetSiteAlarmNode(Guid UID)
        {
            TreeNode node = null;

            m_dicSiteAlarmNodes.TryGetValue(UID, out node);

            return node;
        }
        #endregion

        #region Update TreeNode Status

        /// <summary>
        /// Updata Alarm Node Image
        /// </summary>
        /// <param name="Object_info"></param>
        private void Update_NodeStatus(List<CommonLib.BaseObj> Object_info)
        {
            // Holds the last device node updated in this call, across loop iterations. The relay
            // branch uses it.
            TreeNode device = null;

            for (int i = 0; i < Object_info.Count; i++)
            {
                // Exact type tests route each item to the Recorder, Relay or FederationSiteInfo
                // branch. Items of other types are ignored.
                if (((object)Object_info[i]).GetType() == typeof(CommonLib.Channels.Recorder))
                {
                    try
                    {
                        CommonLib.BaseUnit NodeInfo = (CommonLib.BaseUnit)(object)Object_info[i];

                        TreeNode[] nodeDevices = GetDeviceNodes(NodeInfo.Uuid);

                        if (nodeDevices == null || nodeDevices.Length <= 0)
                            continue;

                        if (nodeDevices.Length > 0)
                        {
                            for (int j = 0; j < nodeDevices.Length; j++)
                            {
                                // Every node of the device, one per site, gets its status from the
                                // device's flags.
                                SetNode_ImageColor(nodeDevices[j], NodeInfo);
                                device = nodeDevices[j];

                                if (nodeDevices[j].Nodes.Count > 0)
                                {
                                    for (int k = 0; k < nodeDevices[j].Nodes.Count; k++)
                                    {
                                        // The Recorder is passed as the unit, so
                                        // SetNode_ImageColor takes its non-relay path and sets
                                        // each child's status from the device's flags. The
                                        // children's NowAlarmON and subtype stay as they were.
                                        SetNode_ImageColor(nodeDevices[j].Nodes[k], NodeInfo, device);
                                    }
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException Ex)
                    {
                        // Only InvalidOperationException is caught, per item, and the loop
                        // continues with the next item.
                        System.Diagnostics.Trace.WriteLine(Ex.Message);
                        System.Diagnostics.Trace.WriteLine("i = " + i);
                    }
                }
                else if (((object)Object_info[i]).GetType() == typeof(CommonLib.Channels.Relay))
                {
                    try
                    {
                        CommonLib.BaseUnit NodeInfo = (CommonLib.BaseUnit)(object)Object_info[i];

                        // A relay that now reports the VIDEO capability is treated as a camera and
                        // removed from the tree.
                        if (((CommonLib.ENTITY_CAPABILITY)((CommonLib.Channels.Relay)(object)NodeInfo).Capability & CommonLib.ENTITY_CAPABILITY.VIDEO) != CommonLib.ENTITY_CAPABILITY.NONE)
                        {
                            Delete_AlarmOut_Tree((CommonLib.Channels.Relay)(object)NodeInfo);
                        }
                        else
                        {
                            CommonLib.Channels.Relay temp_alarmInfo = (CommonLib.Channels.Relay)(object)NodeInfo;

                            // Output nodes are found through m_dicSiteAlarmNodes, so an output
                            // missing from that index is not updated even if it is in the tree.
                            TreeNode siteNode = GetSiteAlarmNode(temp_alarmInfo.Uuid);

                            if (siteNode != null)
                            {
                                // A relay takes its status from its parent device only when that
                                // device was updated earlier in the same batch. Otherwise it is
                                // computed from the relay's own status flags.
                                if (device != null && device.Name == NodeInfo.ParentUuid.ToString())
                                    SetNode_ImageColor(siteNode, NodeInfo, device);
                                else
                                    SetNode_ImageColor(siteNode, NodeInfo);

                                // The label is refreshed only in naming mode 0 and only when it
                                // differs.
                                if (m_nViewCameraNameOfDevice == 0 && siteNode.Text != string.Format("{0}({1})", temp_alarmInfo.Name, temp_alarmInfo.PeerAddress))
                                    siteNode.Text = string.Format("{0}({1})", temp_alarmInfo.Name, temp_alarmInfo.PeerAddress);
                            }
                        }
                    }
                    catch (InvalidOperationException Ex)
                    {
                        System.Diagnostics.Trace.WriteLine(Ex.Message);
                        System.Diagnostics.Trace.WriteLine("i = " + i);
                    }
                }
                else if (((object)Object_info[i]).GetType() == typeof(CommonLib.Channels.FederationSiteInfo))
                {
                    CommonLib.Channels.FederationSiteInfo systemNode = (CommonLib.Channels.FederationSiteInfo)(object)Object_info[i];
                    if (systemNode != null)
                    {
                        // System nodes are found by Name anywhere in the tree. The status then
                        // cascades from the first match to the system nodes nested below it.
                        TreeNode[] temp = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(systemNode.Uuid.ToString(), true);
                        if (temp != null && temp.Length > 0)
                        {
                            TreeNode targetNode = temp[0];
                            CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)targetNode.Tag;
                            ChangeSystemNodeStatus(targetNode, GetFedetationSiteStatus(systemNode));
                        }
                    }
                }
            }

            m_parent.CustomAlarmTreeview.treeView.Invalidate();
        }

        /// <summary>
        /// Sets a status on a system node and on every system node nested beneath it, descending
        /// only through system nodes. Example: system A holds site S and system B. B gets the
        /// status, but S and everything below S do not.
        /// </summary>
        private void ChangeSystemNodeStatus(TreeNode node, CommonCustomControlLib.CustomTreeView.NODESTATUS status)
        {
            if (node != null)
            {
                CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)node.Tag;
                nodeInfo.NodeStatus = status;
                node.Tag = nodeInfo;

                if (node.Nodes != null)
                {
                    foreach (TreeNode cNode in node.Nodes)
                    {
                        nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)cNode.Tag;
                        // Status cascades only through nested system nodes. Ordinary sites and
                        // devices below keep their own status.
                        if (nodeInfo.NodeType == (CommonCustomControlLib.CustomTreeView.NODETYPE.SYSTEM | CommonCustomControlLib.CustomTreeView.NODETYPE.SITE))
                        {
                            nodeInfo.NodeStatus = status;
                            cNode.Tag = nodeInfo;
                            ChangeSystemNodeStatus(cNode, status);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a node's status from its own unit: the LOST bit selects GOOD, else Disable selects
        /// DISABLE, else DISCONNECT, so every call ends in one of these three. For an exact Relay
        /// it also refreshes the subtype and NowAlarmON.
        /// </summary>
        private void SetNode_ImageColor(TreeNode UpdateNode, CommonLib.BaseUnit Unit_Info)
        {
            CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Tag;
            if ((Unit_Info.Status & CommonLib.ENTITY_STATUS.LOST) == CommonLib.ENTITY_STATUS.LOST) //Device
                nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
            else if (Unit_Info.Disable == true)
                nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;
            else
                nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;

            // Device nodes pass a Recorder here, so only outputs get their subtype and alarm flag
            // refreshed.
            if (Unit_Info.GetType() == typeof(CommonLib.Channels.Relay))
            {
                nodeInfo.NodeSubType = GetNodeSubType((CommonLib.Channels.Relay)(object)Unit_Info);

                // NowAlarmON mirrors the ALM_NOW flag. The double-click handler and the context
                // menu read it to decide whether ON or OFF is allowed.
                if ((((CommonLib.Channels.Relay)(object)Unit_Info).Status & CommonLib.ENTITY_STATUS.ALM_NOW) == CommonLib.ENTITY_STATUS.ALM_NOW)
                    nodeInfo.NowAlarmON = true;
                else
                    nodeInfo.NowAlarmON = false;
            }

            UpdateNode.Tag = nodeInfo;
        }

        /// <summary>
        /// Sets an output's status with its parent device taken into account. For an exact Relay, a
        /// DISCONNECT or DISABLE parent passes its status down, a GOOD parent makes the output GOOD
        /// whatever the relay's own flags, and any other parent status falls through to the relay's
        /// own flags. Example: a relay with Disable set under a GOOD device ends GOOD.
        /// </summary>
        private void SetNode_ImageColor(TreeNode UpdateNode, CommonLib.BaseUnit Unit_Info, TreeNode Parent_Node)
        {
            if (Unit_Info.GetType() == typeof(CommonLib.Channels.Relay))
            {
                CommonCustomControlLib.CustomTreeView.NodeInfo ParentnodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)Parent_Node.Tag;

                // A disconnected or disabled parent device overrides the output's own status,
                // while the alarm-on flag still follows the relay.
                if (ParentnodeInfo.NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT
                    || ParentnodeInfo.NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE)
                {
                    CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Tag;

                    nodeInfo.NodeStatus = ParentnodeInfo.NodeStatus;

                    if ((((CommonLib.Channels.Relay)(object)Unit_Info).Status & CommonLib.ENTITY_STATUS.ALM_NOW) == CommonLib.ENTITY_STATUS.ALM_NOW)
                        nodeInfo.NowAlarmON = true;
                    else
                        nodeInfo.NowAlarmON = false;

                    UpdateNode.Tag = nodeInfo;
                    return;
                }
                else if (ParentnodeInfo.NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD)
                {
                    CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Tag;

                    // Only this branch refreshes the subtype. The DISCONNECT or DISABLE branch
                    // keeps the subtype already in the tag.
                    nodeInfo.NodeSubType = GetNodeSubType((CommonLib.Channels.Relay)(object)Unit_Info);

                    nodeInfo.NodeStatus = ParentnodeInfo.NodeStatus;

                    if ((((CommonLib.Channels.Relay)(object)Unit_Info).Status & CommonLib.ENTITY_STATUS.ALM_NOW) == CommonLib.ENTITY_STATUS.ALM_NOW)
                        nodeInfo.NowAlarmON = true;
                    else
                        nodeInfo.NowAlarmON = false;

                    UpdateNode.Tag = nodeInfo;
                    return;
                }

            }

            // A relay under a device with any other status, or a non-relay unit, falls through to
            // its own status flags.
            CommonCustomControlLib.CustomTreeView.NodeInfo _nodeInfo = (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Tag;

            if ((Unit_Info.Status & CommonLib.ENTITY_STATUS.LOST) == CommonLib.ENTITY_STATUS.LOST) //Device
                _nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
            else if (Unit_Info.Disable == true)
                _nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;
            else
                _nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;

            UpdateNode.Tag = _nodeInfo;
        }
        #endregion

        #region Node Util

        /// <summary>
        /// Returns the selected node's UID, read from its Name.
        /// </summary>
        public Guid Selected_Node_UID()
        {
            Guid UID = Guid.Empty;
            try
            {
                TreeNode Selected_Node = m_parent.CustomAlarmTreeview.treeView.SelectedNode;

                // An unselected tree, or a node whose Name is not a GUID, yields Guid.Empty
                // instead of an error.
                UID = Guid.Parse(Selected_Node.Name);
            }
            catch (Exception)
            {
                return Guid.Empty;
            }

            return UID;
        }

        /// <summary>
        /// 현재 선택된 트리 노드가 장치인지 체크하는 함수 
        /// </summary>
        /// <param name="Selected_Node"></param>
        /// <param name="device">장치라면 장치의 정보를 건네준다.</param>
        /// <returns></returns>
        public bool Check_Node_DeviceType(TreeNode Selected_Node, ref CommonLib.Channels.Recorder device)
        {
            try
            {
                string UID = Selected_Node.Name;
                Guid UID_Guid = Guid.Parse(UID);

                // A linear scan, so the cost grows with the number of recorders.
                List<CommonLib.BaseUnit> devicelist = m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.RECORDER);

                for (int i = 0; i < devicelist.Count; i++)
                {
                    CommonLib.Channels.Recorder Check_Device = (CommonLib.Channels.Recorder)devicelist[i];

                    if (Check_Device.Uuid == UID_Guid)
                    {
                        device = Check_Device;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 현재 선택된 트리 노드가 장치인지 체크하는 함수 
        /// </summary>
        /// <param name="Selected_Node"></param>
        /// <returns></returns>
        public bool Check_Node_DeviceType(TreeNode Selected_Node)
        {
            try
            {
                string UID = Selected_Node.Name;
                Guid UID_Guid = Guid.Parse(UID);

                List<CommonLib.BaseUnit> devicelist = m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.RECORDER);

                for (int i = 0; i < devicelist.Count; i++)
                {
                    CommonLib.Channels.Recorder Check_Device = (CommonLib.Channels.Recorder)devicelist[i];

                    if (Check_Device.Uuid == UID_Guid)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Device Tree trash can
        /// </summary>
        /// <param name="m_lstData"></param>
        public void Delete_Device_Tree(List<CommonLib.BaseObj> m_lstData)
        {
            try
            {
                for (int i = 0; i < m_lstData.Count; i++)
                {
                    if (((object)m_lstData[i]).GetType() == typeof(CommonLib.Channels.Recorder))
                    {
                        CommonLib.Channels.Recorder Device = (CommonLib.Channels.Recorder)(object)m_lstData[i];

                        // Items of any type other than Recorder are skipped.
                        TreeNode[] Delete_Node = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(Device.Uuid.ToString(), true);
                        if (Delete_Node.Length > 0)
                        {
                            // A device placed under several sites has a node under each, and all
                            // of them are removed.
                            for (int j = 0; j < Delete_Node.Length; j++)
                            {
                                Delete_Node[j].Remove();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[EXCEPTION] Delete_Device_Tree(): " + ex.Message + "\n Location: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Site Tree trash can
        /// </summary>
        /// <param name="m_lstData"></param>
        public void Delete_Site_Tree(List<CommonLib.BaseObj> m_lstData)
        {
            try
            {
                for (int i = 0; i < m_lstData.Count; i++)
                {
                    if (((object)m_lstData[i]).GetType() == typeof(CommonLib.Site))
                    {
                        CommonLib.Site Site = (CommonLib.Site)(object)m_lstData[i];

                        TreeNode[] Delete_Node = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(Site.Uuid.ToString(), true);
                        if (Delete_Node.Length > 0)
                        {
                            for (int j = 0; j < Delete_Node.Length; j++)
                            {
                                Delete_Node[j].Remove();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[EXCEPTION] Delete_Site_Tree(): " + ex.Message + "\n Location: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the first node named by the relay's UID and returns true. It returns false when
        /// no node exists, when the relay is null, or when an exception occurs.
        /// </summary>
        public bool Delete_AlarmOut_Tree(CommonLib.Channels.Relay Alarm_info)
        {
            try
            {
                if (Alarm_info != null)
                {
                    TreeNode[] Delete_Node = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(Alarm_info.Uuid.ToString(), true);
                    // The dictionary entry is removed even when no tree node is found, so the two
                    // stay consistent.
                    m_dicSiteAlarmNodes.Remove(Alarm_info.Uuid);

                    if (Delete_Node.Length > 0)
                    {
                        Delete_Node[0].Remove();

                        return true;
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes an edited node label back as the Name of the matching recorder, or failing that
        /// of the matching site, in the data center's objects. This method itself sends no request.
        /// </summary>
        public int Modify_NodeName(TreeNode Changed_Node)
        {
            try
            {
                string UID = Changed_Node.Name;
                Guid UID_Guid = Guid.Parse(UID);

                List<CommonLib.BaseUnit> device = m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.RECORDER);

                int i = 0;
                for (; i < device.Count; i++)
                {
                    CommonLib.Channels.Recorder temp_device = (CommonLib.Channels.Recorder)device[i];
                    if (temp_device.Uuid == UID_Guid)
                    {
                        temp_device.Name = Changed_Node.Text.ToString();

                        // Returns 1 for a renamed recorder, 2 for a renamed site, and 0 when there
                        // is no match or on any error.
                        return 1;
                    }
                }

                // Sites are searched only when no recorder matched, so a UID shared by a recorder
                // and a site renames the recorder.
                List<CommonLib.BaseUnit> site = m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.SITE);

                i = 0;
                for (; i < site.Count; i++)
                {
                    CommonLib.Site temp_site = (CommonLib.Site)site[i];
                    if (temp_site.Uuid == UID_Guid)
                    {
                        temp_site.Name = Changed_Node.Text.ToString();

                        return 2;
                    }
                }
            }
            catch (Exception)
            {
            }

            return 0;
        }

        #endregion

        #region Update Nodes (Camera Info, Site Info)

        /// <summary>
        /// Refreshes the label of the first item's node: a site's name, a device's label in the
        /// current naming mode, or a relay's label. A relay with the VIDEO capability is removed
        /// instead, and an assigned relay with no node yet gets one under its parent device. Every
        /// path returns 0.
        /// </summary>
        private int Update_DeviceNode(List<CommonLib.BaseObj> m_lstData)
        {
            // Only the first item in the list is considered. The rest are ignored.
            if (!(m_lstData.Count > 0)) return 0;

            if (((object)m_lstData[0]).GetType() == typeof(CommonLib.Site))
            {
                CommonLib.Site SiteInfo = (CommonLib.Site)(object)m_lstData[0];

                TreeNode[] temp_UpdateNode_Arr = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(SiteInfo.Uuid.ToString(), true);
                if (!(temp_UpdateNode_Arr.Length > 0)) return 0;

                if(temp_UpdateNode_Arr[0].Text != SiteInfo.Name)
                    temp_UpdateNode_Arr[0].Text = SiteInfo.Name;
            }
            else if (((object)m_lstData[0]).GetType() == typeof(CommonLib.Channels.Recorder))
            {
                CommonLib.Channels.Recorder temp_Device = (CommonLib.Channels.Recorder)(object)m_lstData[0];
                TreeNode[] temp_UpdateNode_Arr = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(temp_Device.Uuid.ToString(), true);
                if (!(temp_UpdateNode_Arr.Length > 0)) return 0;
                // Each mode line rewrites the text only when it differs. Only the first node with
                // the device's UID is relabelled.
                if (m_nViewCameraNameOfDevice == 0 && temp_UpdateNode_Arr[0].Text != string.Format("{0}({1})", temp_Device.Name, temp_Device.PeerAddress)) temp_UpdateNode_Arr[0].Text = string.Format("{0}({1})", temp_Device.Name, temp_Device.PeerAddress);
                if (m_nViewCameraNameOfDevice == 1 && temp_UpdateNode_Arr[0].Text != string.Format("{0}({1})", temp_Device.Name2, temp_Device.PeerAddress)) temp_UpdateNode_Arr[0].Text = string.Format("{0}({1})", temp_Device.Name2, temp_Device.PeerAddress);
            }
            else if (((object)m_lstData[0]).GetType() == typeof(CommonLib.Channels.Relay))
            {
                if (((CommonLib.ENTITY_CAPABILITY)((CommonLib.Channels.Relay)(object)m_lstData[0]).Capability & CommonLib.ENTITY_CAPABILITY.VIDEO) != CommonLib.ENTITY_CAPABILITY.NONE)
                {
                    Delete_AlarmOut_Tree((CommonLib.Channels.Relay)(object)m_lstData[0]);
                }
                else
                {
                    CommonLib.Channels.Relay AlarmInfo = (CommonLib.Channels.Relay)(object)m_lstData[0];
                    TreeNode[] temp_UpdateNode_Arr = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(AlarmInfo.Uuid.ToString(), true);

                    if (temp_UpdateNode_Arr.Length > 0)
                    {
                        // An existing output node is relabelled unconditionally, regardless of
                        // naming mode.
                        temp_UpdateNode_Arr[0].Text = string.Format("{0}({1})", AlarmInfo.Name, AlarmInfo.PeerAddress);
                    }
                    else if(IsAssignedCamera(AlarmInfo.Uuid))
                    {
                        if ((AlarmInfo.Capability & CommonLib.ENTITY_CAPABILITY.VIDEO ) == CommonLib.ENTITY_CAPABILITY.NONE)
                        {
                            TreeNode parentDevice = null;

                            // The parent device is the first node with that Name anywhere in the
                            // tree, so a device shown under several sites gets the new output
                            // under only one of them.
                            TreeNode[] res = m_parent.CustomAlarmTreeview.treeView.Nodes.Find(AlarmInfo.ParentUuid.ToString(), true);

                            if (res.Length > 0) parentDevice = res[0];

                            if (parentDevice != null)
                            {
                                // The new node is built with the same fields and sibling ordering
                                // as in AddDeviceAlarmNode.
                                TreeNode newAlarmNode = new TreeNode(string.Format("{0}({1})", AlarmInfo.Name, AlarmInfo.PeerAddress));

                                newAlarmNode.Name = AlarmInfo.Uuid.ToString();

                                CommonCustomControlLib.CustomTreeView.NodeInfo nodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();

                                if (AlarmInfo.IsBeep == true)
                                {
                                    nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_BEEF;
                                }
                                else if (AlarmInfo.IsAux == true)
                                {
                                    nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_AUX;
                                }
                                else
                                {
                                    nodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.ALARM_OUT;
                                }

                                nodeInfo.NodeSubType = GetNodeSubType(AlarmInfo);

                                if ((AlarmInfo.Status & CommonLib.ENTITY_STATUS.LOST) != CommonLib.ENTITY_STATUS.NONE)
                                    nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.GOOD;
                                else if (AlarmInfo.Disable == true)
                                    nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE;
                                else
                                    nodeInfo.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;

                                if ((AlarmInfo.Status & CommonLib.ENTITY_STATUS.ALM_NOW) == CommonLib.ENTITY_STATUS.ALM_NOW)
                                    nodeInfo.NowAlarmON = true;
                                else
                                    nodeInfo.NowAlarmON = false;

                                if ((AlarmInfo.Status & CommonLib.ENTITY_STATUS.REC_NOW) != CommonLib.ENTITY_STATUS.NONE)
                                    nodeInfo.NowRecording = true;
                                else
                                    nodeInfo.NowRecording = false;

                                nodeInfo.NodeOvered = false;
                                nodeInfo.NodePID = AlarmInfo.ParentUuid.ToString();
                                nodeInfo.UID = AlarmInfo.Uuid.ToString();
                                nodeInfo.CreateTime = AlarmInfo.CreateTime;

                                newAlarmNode.Tag = nodeInfo;

                                /////////////////////////////////////////////////////////////////
                                /// 시간순 정렬하도록
                                if (parentDevice.Nodes.Count > 0)
                                {
                                    for (int i = 0; i < parentDevice.Nodes.Count; i++)
                                    {
                                        long createTime1 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)parentDevice.Nodes[i].Tag).CreateTime;
                                        long createTime2 = ((CommonCustomControlLib.CustomTreeView.NodeInfo)newAlarmNode.Tag).CreateTime;
                                        if (createTime1 > createTime2)
                                        {
                                            parentDevice.Nodes.Insert(i, newAlarmNode);
                                            break;
                                        }
                                        else if (i == parentDevice.Nodes.Count - 1)
                                        {
                                            parentDevice.Nodes.Add(newAlarmNode);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    parentDevice.Nodes.Add(newAlarmNode);
                                }
                                /////////////////////////////////////////////////////////////////

                                SetNode_ImageColor(newAlarmNode, AlarmInfo, parentDevice);
                                // Registered only if absent, as in the builders.
                                if (!m_dicSiteAlarmNodes.ContainsKey(AlarmInfo.Uuid)) m_dicSiteAlarmNodes.Add(AlarmInfo.Uuid, newAlarmNode);
                            }
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// A channel counts as assigned when some entry of the first site table's List has its UID.
        /// FindAll checks the entries of that List itself, not their child lists.
        /// </summary>
        private bool IsAssignedCamera(Guid UID)
        {
            List<CommonLib.Channels.BaseConfig> bconfigs = m_parent.m_DataCenter.GetConfigList(CommonLib.Channels.CONFIGURATION_TYPE.SITE_TABLE);

            if (bconfigs == null || bconfigs.Count == 0)
                return false;

            CommonLib.Channels.SiteTable sitetable = m_parent.m_DataCenter.GetSiteTable(bconfigs[0].Uuid);
            List<CommonLib.Channels.SiteTable.ChannelNode> foundnodes = sitetable.List;
            List<CommonLib.Channels.SiteTable.ChannelNode> SiteChannelNode = foundnodes.FindAll(ch => ch.m_Uuid == UID);

            if (SiteChannelNode != null && SiteChannelNode.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads the naming mode from each SystemInfo item, and the last such item in the list
        /// wins. Example: mode 0 and an item with m_bViewCamName2 true give mode 1. With
        /// bNeedsChange true the device labels are rewritten at once; with false only the mode
        /// changes, and labels follow on later builds and updates.
        /// </summary>
        private void CheckViewCameraNameOfDevice(List<CommonLib.BaseObj> m_lstData, bool bNeedsChange)
        {
            for (int i = 0; i < m_lstData.Count; i++)
            {
                if (((object)m_lstData[i]).GetType() == typeof(CommonLib.Channels.SystemInfo))
                {
                    CommonLib.Channels.SystemInfo temp_Info = (CommonLib.Channels.SystemInfo)(object)m_lstData[i];

                    int temp_ViewCameraNameOfDevice = m_nViewCameraNameOfDevice;

                    // The naming mode is 1 for the secondary name (Name2) and 0 for Name. Device
                    // texts are rewritten only if the caller asked for it and the mode actually
                    // changed.
                    m_nViewCameraNameOfDevice = (temp_Info.m_bViewCamName2 == true) ? 1 : 0;

                    if (m_nViewCameraNameOfDevice == temp_ViewCameraNameOfDevice) bNeedsChange = false;

                    if (bNeedsChange) ChangeViewCameraNameOfDevice(m_parent.CustomAlarmTreeview.treeView.Nodes);
                }
            }
        }

        /// <summary>
        /// 디바이스이름 카메라 이름을 어떤 이름으로 표해줄것인가에 대한 함수
        /// </summary>
        /// <param name="Nodes"></param>
        private void ChangeViewCameraNameOfDevice(TreeNodeCollection Nodes)
        {
            // Children are relabelled before their parent, so a cloned device node already carries
            // relabelled descendants. The clone replaces the original in the tree, which leaves
            // the lookup dictionaries pointing at removed nodes until Init_TreeNodeDictionary
            // runs, as the CONFIRM_OBJECT handler does next.
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Nodes.Count > 0)
                {
                    ChangeViewCameraNameOfDevice(Nodes[i].Nodes);
                }
                if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
                {
                    CommonLib.Channels.Recorder Device_Info = null;
                    // The node Name is parsed as a GUID, so every node in the tree must be named
                    // by a UID for this walk to complete.
                    CommonLib.BaseUnit Device = m_parent.m_DataCenter.GetChannel(Guid.Parse(Nodes[i].Name));
                    if (Device != null && Device.GetType() == typeof(CommonLib.Channels.Recorder))
                    {
                        Device_Info = (CommonLib.Channels.Recorder)Device;
                    }
                    if (Device_Info != null)
                    {
                        

                        // The node is cloned and swapped in at the same index, so the view redraws
                        // with the new text. Expanded state is copied by hand before the original
                        // is removed.
                        object New_Node = Nodes[i].Clone();

                        // 여기서 장치이름 카메라 이름
                        string temp = "";

                        if (m_nViewCameraNameOfDevice > 0)
                        {
                            if (((TreeNode)New_Node).Text != string.Format("{0}({1})", Device_Info.Name2, Device_Info.PeerAddress)) ((TreeNode)New_Node).Text = string.Format("{0}({1})", Device_Info.Name2, Device_Info.PeerAddress);
                        }
                        else
                        {
                            if (((TreeNode)New_Node).Text != string.Format("{0}({1})", Device_Info.Name, Device_Info.PeerAddress)) ((TreeNode)New_Node).Text = string.Format("{0}({1})", Device_Info.Name, Device_Info.PeerAddress);
                        }

                        // Only the device node's own expanded state is carried over to the clone.
                        if (Nodes[i].IsExpanded)
                        {
                            ((TreeNode)New_Node).Expand();
                        }

                        Nodes[i].Remove();
                        Nodes.Insert(i, (TreeNode)New_Node);
                    }
                }
            }
        }
        #endregion
    }
}
