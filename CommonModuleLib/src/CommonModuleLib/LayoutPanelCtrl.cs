/*
 * Runs the layout tree panel that belongs to a parent MenuComponent. It rebuilds the tree from the
 * parent's data center when layout-list, permission and site events arrive, and keeps the node
 * captions numbered as presets. It also turns tree gestures into work on the parent's XScreen
 * list: a double-click loads the selected layout onto the screen whose ID equals the panel's
 * MonitorScreenID, and a drag wraps a filtered copy of the layout in a RequestObj for DoDragDrop.
 * Every node must carry its layout Guid string in Name and a NodeInfo in Tag, because most
 * handlers call Guid.Parse on Name and cast Tag. The constructor wires all the tree events, so the
 * parent's LayoutPanels must already exist when this control is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using XScreenCtrl;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

using CommonCustomControlLib.CustomTreeView;

namespace CommonModuleLib
{
    /// <summary>
    /// Holds no UI of its own; every tree, menu, screen and configuration access goes through the
    /// parent passed to the constructor.
    /// </summary>
    public class LayoutPanelCtrl : Control
    {
        /// <summary>
        /// Supplies the layout tree, the shared m_lstScreen list, the data center, the localized
        /// strings and the drag callback used throughout.
        /// </summary>
        MenuComponent m_Parent = null;

        /// <summary>
        /// Maps a layout Uuid to the tree node built for it. Add_Layout_tree clears it on each
        /// rebuild and InsertLayoutNode fills it; the first node stored for a Uuid is kept.
        /// </summary>
        Dictionary<Guid, TreeNode> m_dicLayoutNode;

        List<UserGroup> m_lstUserGroup = new List<UserGroup>();

        /// <summary>
        /// When true, SetLayoutPresetNum adds a running "(n)" to each layout caption; when false,
        /// it restores the plain layout names.
        /// </summary>
        private bool m_bPresetEnable = false;

        /// <summary>
        /// The parent must not be null and must already have its LayoutPanels tree, because
        /// InitEvents runs here and reaches straight into it.
        /// </summary>
        public LayoutPanelCtrl(MenuComponent sendParent)
        {
            m_Parent = sendParent;

            m_dicLayoutNode = new Dictionary<Guid, TreeNode>();

            InitEvents();
        }

        /// <summary>
        /// Subscribes handlers with +=, so each call adds another copy; the constructor calls it
        /// once.
        /// </summary>
        private void InitEvents()
        {            
            m_Parent.LayoutPanels.OnChangeMonitorBtn_Click += new CustomControls.CustomLayoutList.ChangeMonitorBtn_Click(
                m_Parent_OnChangeMonitorBtn_Click);

            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(
                On_NodeMouseDoubleClick);

            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.MouseClick += new MouseEventHandler(treeView_MouseClick);

            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_SortUID.Click += new EventHandler(
                GroundMenu_SortUID_Click);

            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_SortName.Click += new EventHandler(
                GroundMenu_SortName_Click);

            // Drops are allowed on the tree itself; the drag source side is handled by
            // treeView_OnNodeDrag below.
            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.AllowDrop = true;

            // The custom tree raises OnNodeDrag when a node drag starts; the handler works from
            // the selected node rather than the dragged argument.
            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.OnNodeDrag += new CommonCustomControlLib.CustomTreeView.DeleNodeDrag(
                treeView_OnNodeDrag);
        }

        /// <summary>
        /// Tells the parent which node is dragged, then starts a copy drag that carries a
        /// REQ_Layout request for the selected layout. Plain layouts are sent at once. Map layouts
        /// are refused with a message when no screen exists or when the panel's target monitor is
        /// running a sequence. The DragedItem argument is ignored; only SelectedNode counts.
        /// </summary>
        void treeView_OnNodeDrag(TreeNode DragedItem)
        {
            TreeNode item = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode;

            if (item != null)
            {
                // The parent callback gets the node Name, which is the layout Guid string for
                // nodes built here.
                if (m_Parent.ItemDragEventHandler != null)
                    m_Parent.ItemDragEventHandler(item.Name, new EventArgs());

                XScreen[] xscreen = null;

                if (m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode != null)
                {
                    // The direct cast assumes the Tag is a NodeInfo, which holds for nodes made by
                    // MakeLayoutNode and CopyInfoLayoutToTreenode; any other Tag would throw here.
                    if (((NodeInfo)m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Tag).NodeType ==
                        NODETYPE.NODE_LAYOUT)
                    {
                        // Guid.Parse throws if the node Name is not a GUID string.
                        System.Guid LayoutUID = Guid.Parse(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Name);

                        RequestObj ReqObj = new RequestObj();

                        ReqObj.m_DestMan = m_Parent.ParentMan_Type;
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_LAYOUT_MAP;
                        // If the Guid is not in the data center's layout list, MakeLayoutReq
                        // leaves ReqObj unchanged, and the request is still dragged with no data.
                        MakeLayoutReq(LayoutUID, ref ReqObj);
                        DoDragDrop(ReqObj, DragDropEffects.Copy);
                    }
                    else if (((NodeInfo)m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Tag).NodeType ==
                    NODETYPE.NODE_MAPLAYOUT)
                    {
                        // The lock covers only the checks on the shared screen list; the request
                        // is built after the lock is released.
                        lock (m_Parent.m_lstScreen)
                        {
                            if (m_Parent.m_lstScreen.Count == 0)
                            {
                                Show_LayoutErrMessage("IDS_CMS_MSG_MAP_ERR_SELECT_MONITOR");
                                return;
                            }
                            
                            xscreen = m_Parent.m_lstScreen.ToArray();

                            // Only the screen whose nScreenID equals the panel's MonitorScreenID
                            // is checked for a running sequence; sequences on other screens don't
                            // block the drag.
                            for (int i = 0; i < xscreen.Length; i++)
                            {
                                if (xscreen[i].nScreenID == m_Parent.LayoutPanels.MonitorScreenID)
                                {
                                    if (xscreen[i].bSequence == true)
                                    {
                                        Show_LayoutErrMessage("IDS_CMS_MSG_MAP_ERR_SEQUENCE");
                                        return;
                                    }
                                }
                            }
                        }

                        System.Guid LayoutUID = Guid.Parse(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Name);

                        RequestObj ReqObj = new RequestObj();

                        ReqObj.m_DestMan = m_Parent.ParentMan_Type;
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_LAYOUT_MAP;
                        MakeLayoutReq(LayoutUID, ref ReqObj);

                        DoDragDrop(ReqObj, DragDropEffects.Copy);
                    }
                }
            }
        }

        #region Context Menu Event Method
        
        /// <summary>
        /// Cuts the shared tree's background menu down to sort-by-UID and sort-by-name, and sets
        /// their texts from the parent's localized strings; every other item is hidden.
        /// </summary>
        public void Init_Context()
        {
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_FindObject.Visible = false;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_SortUID.Text = m_Parent.Strings.str_SortUID;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_SortName.Text = m_Parent.Strings.str_SortName;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_SortType.Visible = false;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_SortConnected.Visible = false;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_ExpandAll.Visible = false;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_CollapseAll.Visible = false;
            m_Parent.LayoutPanels.sTree_LayoutTree.GroundMenu_HideDevice.Visible = false;
        }

        /// <summary>
        /// A right click opens the sort menu that Init_Context prepares.
        /// </summary>
        void treeView_MouseClick(object sender, MouseEventArgs e)
        {
            // The menu opens at the click point in tree coordinates, whether or not a node is
            // under the cursor.
            if (e.Button == MouseButtons.Right)
                m_Parent.LayoutPanels.sTree_LayoutTree.Context_Ground.Show(m_Parent.LayoutPanels.sTree_LayoutTree.treeView, e.Location);
        }

        /// <summary>
        /// Installs a UID comparer and re-sorts the tree. The "(n)" preset captions are not
        /// recomputed here, so they keep the numbers given before the sort.
        /// </summary>
        void GroundMenu_SortUID_Click(object sender, EventArgs e)
        {
            ((TreeView)m_Parent.LayoutPanels.sTree_LayoutTree.treeView).TreeViewNodeSorter =
                new NodeSorterByUID();
 
            ((TreeView)m_Parent.LayoutPanels.sTree_LayoutTree.treeView).Sort();
        }

        /// <summary>
        /// Same steps as the UID sort, but with the name comparer.
        /// </summary>
        void GroundMenu_SortName_Click(object sender, EventArgs e)
        {
            ((TreeView)m_Parent.LayoutPanels.sTree_LayoutTree.treeView).TreeViewNodeSorter =
                new NodeSorterByName();

            ((TreeView)m_Parent.LayoutPanels.sTree_LayoutTree.treeView).Sort();
        }

        #endregion
        #region 프로퍼티
        

        /// <summary>
        /// Changing this value renumbers the whole tree right away, starting from 1.
        /// </summary>
        public bool bPresetEnable
        {
            get { return m_bPresetEnable; }
            set 
            { 
                m_bPresetEnable = value;
                // The tree must already hold nodes named by layout Guid, since SetLayoutPresetNum
                // parses every Name.
                SetLayoutPresetNum(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
                    1);
            }

        }

        #endregion
        #region 068B Response, Event Method
        /// <summary>
        /// Every command listed here only breaks, so each response, listed or not, ends by resizing
        /// the tree and returning 0.
        /// </summary>
        public int OnResponse(RequestObj ResObj)
        {
            int nRet = 0;

            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.REQ_NotifyIntDevInfo:
                    break;
                case REQ_TYPE.REQ_UpdateIntDevInfo:
                    break;
                case REQ_TYPE.REQ_DeleteIntDevInfo:
                    break;
                case REQ_TYPE.REQ_StatusIntDevInfo:
                    break;
                case REQ_TYPE.REQ_Acknowledge:
                case REQ_TYPE.REQ_GetMultiMonitoringInfo:
                case REQ_TYPE.REQ_SetMultiMonitoringInfo:
                    {
                        break;
                    }               
                case REQ_TYPE.REQ_NotifyLayoutInfo:
                    {                       
                        break;
                    }
                case REQ_TYPE.REQ_DeleteLayoutInfo:
                    break;
                case REQ_TYPE.REQ_StatusLayoutInfo:
                    break;
                case REQ_TYPE.REQ_UpdateLayout:
                    break;
                case REQ_TYPE.REQ_NotifyVideoLoss:
                    break;
                case REQ_TYPE.REQ_FreezeLayout:
                    break;
                case REQ_TYPE.REQ_UnFreezeLayout:
                    break;
                case REQ_TYPE.REQ_FreezeMonitor:
                    break;
                case REQ_TYPE.REQ_UnFreezeMonitor:
                    break;
                case REQ_TYPE.REQ_RequestVideo:
                    break;
                case REQ_TYPE.REQ_FreezeVideo:
                    break;
                default:
                    break;
            }
            
             // The tree is resized after every response, whatever the command.
             m_Parent.LayoutPanels.sTree_LayoutTree.ChangeTreeSize();

            return 0;
        }

        /// <summary>
        /// Commands with no case return 0 at once and skip the tree resize; every handled command
        /// falls through to ChangeTreeSize at the end.
        /// </summary>
        public int OnEvent(EventObj EvtObj)
        {
            switch (EvtObj.m_nCommand)
            {
                case EVENT_TYPE.EVENT_NotifyLayoutList:
                    {
                        // A layout list event carries a UserGroup, and its Uuid selects the layout
                        // table the tree is rebuilt from.
                        Add_Layout_tree(EvtObj.m_lstData, EVENT_TYPE.EVENT_NotifyLayoutList);

                        SetLayoutPresetNum(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
                            1);

                        // After the rebuild, the cached map icon files of every channel in the
                        // first site table are deleted from disk.
                        DeleteAllMapIcons();
                        break;
                    }
                    
                case EVENT_TYPE.EVENT_StatusLayoutInfo:
                    {
                        // A permission change rebuilds the tree exactly like a layout list. The
                        // numbering below runs for every sub command, so in this case it runs
                        // twice.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SUB_EVENT_LAYOUT_PERMISSION)
                        {
                            Add_Layout_tree(EvtObj.m_lstData, EVENT_TYPE.EVENT_NotifyLayoutList);

                            SetLayoutPresetNum(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
                            1);

                            DeleteAllMapIcons(); 
                        }
                        
                        SetLayoutPresetNum(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
                            1);
                    }
                    break;
                case EVENT_TYPE.EVENT_NotifySite:
                    {
                        // Site permission events carry a LayoutTableInfo to rebuild from; site
                        // updates carry Layout objects whose nodes are refreshed in place.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SUB_EVENT_SITEPERMISSION)
                        {
                            Add_Layout_tree(EvtObj.m_lstData, EVENT_TYPE.EVENT_NotifySite);
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SUB_EVENT_UPDATE_SITE)
                        {
                            Update_Layout_tree(EvtObj.m_lstData);
                        }
                        
                        SetLayoutPresetNum(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
                            1);
                    }
                    break;
                case EVENT_TYPE.EVENT_UpdateSite:
                    {
                        break;
                    }
                case EVENT_TYPE.EVENT_DeleteSite:
                    {        
                        // The deleted layouts' children move up one level before each node is
                        // removed, so the numbering afterwards covers the new positions.
                        Delete_Layout_tree(EvtObj.m_lstData);
                        
                        SetLayoutPresetNum(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
                            1);
                    }
                    break;
                case EVENT_TYPE.EVENT_LinkedMapChanged:
                    break;
                case EVENT_TYPE.EVENT_AlarmUnLocked:
                    break;
                case EVENT_TYPE.EVENT_GetMultiMonitoringInfo:
                    {
                        // Only the EventObj overload of UpdateMultiMonitor is reached from here.
                        UpdateMultiMonitor(EvtObj);
                        break;
                    }
                
                default:
                    // Unhandled events leave the tree size unchanged.
                    return 0;
            }

            m_Parent.LayoutPanels.sTree_LayoutTree.ChangeTreeSize();
            
            return 0;
        }
        #endregion
        #region Method For LayoutTree
        /// <summary>
        /// nIndex is zero-based, while FindNodeByCount counts from 1 in depth-first order; nIndex 0
        /// picks the first root node, and nIndex 1 its first child if it has one, otherwise the
        /// second root.
        /// </summary>
        public void SelectLayoutPreset(int nIndex)
        {
            int nCount = 0;

            TreeNode node = FindNodeByCount(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
            nIndex + 1,
            ref nCount);

            if (node != null)
            {
                m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode = node;
                // Passing null arguments works because the double-click handler reads only
                // SelectedNode, which was just set.
                On_NodeMouseDoubleClick(null, null);
            }
        }

        /// <summary>
        /// Uses the same position lookup as SelectLayoutPreset and returns Guid.Empty when no node
        /// sits at that position or the node has no Name.
        /// </summary>
        public System.Guid GetLayoutUID(int nIndex)
        {
            int nCount = 0;

            TreeNode node = FindNodeByCount(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes,
            nIndex + 1,
            ref nCount);

            if (node != null)
            {
                if (node.Name != string.Empty && node.Name != null)
                {
                    // Guid.Parse throws if a node at that position has a non-GUID Name.
                    return Guid.Parse(node.Name);
                }
            }

            return Guid.Empty;
        }
        
        /// <summary>
        /// Walks the tree depth-first, parent before children, and adds one to the shared counter
        /// for every node it visits, layout or not. Because nCount is passed by ref, the count
        /// keeps going across branches. With roots A (children A1, A2) and B, the counts run A=1,
        /// A1=2, A2=3, B=4, so a target of 4 returns B. A target below 1 or above the node total
        /// returns null.
        /// </summary>
        private TreeNode FindNodeByCount(TreeNodeCollection Nodes, int nDestiCnt, ref int nCount)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Counting before the compare makes the first node visited count as 1.
                nCount++;
 
                if (nDestiCnt == nCount)
                {
                    return Nodes[i];
                }

                if (Nodes[i].Nodes.Count > 0)
                {
                    TreeNode node = FindNodeByCount(Nodes[i].Nodes, nDestiCnt,
                        ref nCount);

                    if (node != null) return node;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Numbers the layout nodes depth-first, parents before children, starting from nCount, and
        /// returns the next unused number so the caller can continue after a subtree. Only nodes
        /// whose data center config has exactly the type Layout get a caption and a number. With
        /// roots A (child A1) and B, all layouts and presets on, the captions become "A(1)",
        /// "A1(2)" and "B(3)", and the method returns 4.
        /// </summary>
        private int SetLayoutPresetNum(TreeNodeCollection Nodes, int nCount)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                Layout layoutinfo = null;

                // Every node Name must be a GUID string, or Guid.Parse throws before the type
                // check.
                object obj = m_Parent.m_DataCenter.GetConfig(Guid.Parse(Nodes[i].Name));

                // The exact type compare skips any subclass of Layout, leaving its caption
                // untouched and unnumbered.
                if ((obj != null) && ( obj.GetType() == typeof(Layout)))
                {
                    layoutinfo = (Layout)obj;
                }

                if (layoutinfo != null && m_bPresetEnable == true)
                {
                    Nodes[i].Text = layoutinfo.Name + "(" + nCount.ToString() + ")";

                    nCount++;
                }
                else if (layoutinfo != null && m_bPresetEnable == false)
                {
                    Nodes[i].Text = layoutinfo.Name;

                    // The counter still advances when presets are off, so turning them back on
                    // gives the same numbers again.
                    nCount++;
                }


                if (Nodes[i].Nodes.Count > 0)
                {
                    // The child call starts from the current number and hands back the next free
                    // one, so the numbers run on through the tree instead of restarting in each
                    // subtree.
                    int nCount_ret = SetLayoutPresetNum(Nodes[i].Nodes,
                        nCount);

                    nCount = nCount_ret;
                }
            }

            return nCount;
        }
        
        /// <summary>
        /// Builds a caption-only node: the Name is the layout Guid, and only MP_Screen and the
        /// three single-picture map modes set a NodeType. Unlike MakeLayoutNode, it does not map
        /// SP_Tour and sets no UID.
        /// </summary>
        private TreeNode CopyInfoLayoutToTreenode(Layout Layout_Info)
        {
            TreeNode node = new TreeNode(Layout_Info.Name);

            node.Name = Layout_Info.Uuid.ToString();

            NodeInfo node_info;

            node_info = new NodeInfo();

            if (Layout_Info.m_nScreenMode == SCREEN_MODE.MP_Screen)
                node_info.NodeType = NODETYPE.NODE_LAYOUT;
            else if (Layout_Info.m_nScreenMode == SCREEN_MODE.SP_Telephoto ||
                Layout_Info.m_nScreenMode == SCREEN_MODE.SP_Wide ||
                Layout_Info.m_nScreenMode == SCREEN_MODE.SP_PTZ)
                node_info.NodeType = NODETYPE.NODE_MAPLAYOUT;

            node_info.NodeStatus = NODESTATUS.NODE_NOT_CONNECTED;
            node_info.NodeOvered = false;
            node_info.NodeOnTile = false;           

            node.Tag = node_info;

            return node;
        }
        
        /// <summary>
        /// The two lists are parallel by index. Each layout's node is attached under the node of
        /// the first layout whose Uuid equals its ParentUuid. Layouts with no matching parent are
        /// left unattached, for the caller to place. The double loop makes this quadratic in the
        /// list length.
        /// </summary>
        private void ArrangeLayoutNode(List<Layout> lLayoutInfo, List<TreeNode> lLayoutNode)
        {
            for (int i = 0; i < lLayoutInfo.Count; i++)
            {
                for (int j = 0; j < lLayoutInfo.Count; j++)
                {
                    if (lLayoutInfo[i].ParentUuid == lLayoutInfo[j].Uuid)
                    {
                        lLayoutNode[j].Nodes.Add(lLayoutNode[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the first site table the data center returns. For each channel node in it, the
        /// method deletes the files directly inside that channel's IconInfo folder; subfolders and
        /// the folders themselves are kept.
        /// </summary>
        private void DeleteAllMapIcons()
        {
            List<BaseConfig> slist = m_Parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.ALL_SITE_TABLE);

            if (slist == null || slist.Count == 0) return;

            SiteTable LayoutTable = m_Parent.m_DataCenter.GetSiteTable((Guid)slist[0].Uuid);
            if (LayoutTable == null) return;

            List<SiteTable.ChannelNode> LayoutNodes = LayoutTable.List;
            foreach (SiteTable.ChannelNode ch in LayoutNodes)
            {
                // Console, configuration manager and VMD builds each keep their data in their own
                // subfolder; any other model type adds no folder segment.
                string model_string = (CommonLib.CommUtil.GetModelType() == MODEL_TYPE.Type_Console)? @"\Console" :
                                      (CommonLib.CommUtil.GetModelType() == MODEL_TYPE.Type_config_manager) ? @"\ConfigurationManager" :
                                      (CommonLib.CommUtil.GetModelType() == MODEL_TYPE.Type_Vmd) ? @"\VMD" : string.Empty;
                
                // For a Console build this gives the DB path, then \Console\Layout\Layout_
                // followed by the channel Guid, then \IconInfo\.
                string path = CommonLib.CommUtil.GetDBPath() + model_string + @"\Layout\" + "Layout_" + ch.m_Uuid.ToString() + @"\IconInfo\";

                if (System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);
                    foreach (System.IO.FileInfo file in info.GetFiles())
                    {
                        file.Delete();
                    }
                }
            }  
        }
        #endregion
        #region Method For Layout Node Update
        /// <summary>
        /// The constructor's placeholder text is replaced by the layout name further down. Unlike
        /// CopyInfoLayoutToTreenode, this also maps SP_Tour to a tour node and stores the Uuid in
        /// NodeInfo.UID.
        /// </summary>
        private TreeNode MakeLayoutNode(Layout LayoutInfo)
        {
            TreeNode node = new TreeNode("Layout:" + LayoutInfo.Uuid.ToString());
            node.Name = LayoutInfo.Uuid.ToString();
            NodeInfo node_info = new NodeInfo();

            if (LayoutInfo.m_nScreenMode == SCREEN_MODE.MP_Screen)
                node_info.NodeType = NODETYPE.NODE_LAYOUT;
            else if (LayoutInfo.m_nScreenMode == SCREEN_MODE.SP_Telephoto ||
                    LayoutInfo.m_nScreenMode == SCREEN_MODE.SP_Wide ||
                    LayoutInfo.m_nScreenMode == SCREEN_MODE.SP_PTZ)
                node_info.NodeType = NODETYPE.NODE_MAPLAYOUT;
            else if (LayoutInfo.m_nScreenMode == SCREEN_MODE.SP_Tour)
                node_info.NodeType = NODETYPE.NODE_TOURLAYOUT;
            node_info.NodeStatus = NODESTATUS.NODE_NOT_CONNECTED;
            node_info.NodeOvered = false;
            node_info.NodeOnTile = false;

            node.Text = LayoutInfo.Name;
            node_info.UID = LayoutInfo.Uuid.ToString();
            node.Tag = node_info;

            return node;
        }

        /// <summary>
        /// Puts layoutNode under the first node of ParentNode, or at the root when the array is
        /// null or empty, in front of the first sibling whose Text sorts after the new node's text.
        /// The compare uses string.CompareTo, which is culture-sensitive. Siblings "Alpha", "Delta"
        /// plus a new "Beta" insert at index 1; a new "Zulu" reaches the last sibling without a
        /// match and is appended.
        /// </summary>
        public void AddLayoutNode(TreeNode[] ParentNode, TreeNode layoutNode)
        {
            if (ParentNode != null && ParentNode.Length > 0)
            {
                if (ParentNode[0].Nodes.Count > 0)
                {
                    for (int i = 0; i < ParentNode[0].Nodes.Count; i++)
                    {
                        string strLayoutNodeText = ParentNode[0].Nodes[i].Text;
                        string strLayoutName = layoutNode.Text;

                        // A sibling with equal text does not sort after the new node, so equal
                        // names go after the existing ones.
                        if (strLayoutNodeText.CompareTo(strLayoutName) > 0)
                        {
                            ParentNode[0].Nodes.Insert(i, layoutNode);
                            break;
                        }

                        // This check runs after the compare on the last sibling, so the node is
                        // appended only when no sibling sorts after it.
                        if (i == ParentNode[0].Nodes.Count - 1)
                        {
                            ParentNode[0].Nodes.Add(layoutNode);
                            break;
                        }
                    }
                }
                else
                {
                   ParentNode[0].Nodes.Add(layoutNode);
                }
            }
            else
            {
                if (m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Count > 0)
                {
                    for (int i = 0; i < m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Count; i++)
                    {
                        string strLayoutNodeText = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes[i].Text;
                        string strLayoutName = layoutNode.Text;

                        if (strLayoutNodeText.CompareTo(strLayoutName) > 0)
                        {
                            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Insert(i, layoutNode);
                            break;
                        }

                        if (i == m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Count - 1)
                        {
                            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Add(layoutNode);
                            break;
                        }
                    }
                }
                else
                {
                    m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Add(layoutNode);
                }                  
            }
        }

        /// <summary>
        /// Adds the table node and then, recursively, all its children, so each child finds the
        /// node of its parent already in the tree. A node whose Uuid is not a Layout in the data
        /// center is skipped along with its whole subtree.
        /// </summary>
        public void InsertLayoutNode(LayoutTable.LayoutNode layoutNode)
        {
            Layout LayoutInfo = m_Parent.m_DataCenter.GetConfig(layoutNode.m_Uuid) as Layout;

            if (LayoutInfo == null) return;

            TreeNode node = MakeLayoutNode(LayoutInfo);

            // Searches the whole tree by Name for the parent; if nothing is found, AddLayoutNode
            // puts the node at the root.
            TreeNode[] foundTrees = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Find(layoutNode.m_parentUuid.ToString(), true);
            AddLayoutNode(foundTrees, node);

            if (!m_dicLayoutNode.ContainsKey(LayoutInfo.Uuid))
                m_dicLayoutNode.Add(LayoutInfo.Uuid, node);

            if (layoutNode.m_lstChild.Count > 0)
            {
                foreach (LayoutTable.LayoutNode LayoutChildNode in layoutNode.m_lstChild)
                {
                    InsertLayoutNode(LayoutChildNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds the tree from scratch. The event type decides which object in the list gives
        /// the layout table Uuid: a UserGroup for layout lists, a LayoutTableInfo for sites. Only
        /// the first object of exactly that type is used.
        /// </summary>
        void Add_Layout_tree(List<BaseObj> ObjectList, EVENT_TYPE Event_Type)
        {
            //이벤트의 타입이 EVENT_NotifyLayoutList이면 UserGroup에 대한 정보가 들어오고
            //EVENT_NotifySite이면 LayoutTable에 대한 정보가 들어옵니다.
            LayoutTable LayoutTable = null;
            BaseObj receivedInfo = null;

            // The map and the tree are both cleared before the table lookup, so a missing object
            // or table leaves the tree empty.
            m_dicLayoutNode.Clear();

            if (Event_Type == EVENT_TYPE.EVENT_NotifyLayoutList)
            {
                receivedInfo = ObjectList.Find(item => item.GetType() == typeof(UserGroup));
            }
            else if (Event_Type == CommonLib.EVENT_TYPE.EVENT_NotifySite)
            {
                receivedInfo = ObjectList.Find(item => item.GetType() == typeof(LayoutTableInfo));
            }

            if (receivedInfo != null)
            {
                LayoutTable = m_Parent.m_DataCenter.GetLayoutList(receivedInfo.Uuid);
            }

            m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Clear();

            if (LayoutTable == null)
                return;

            // Top-level layouts are those whose parent is the first multi-management channel;
            // without such a channel, the tree stays empty.
            List<BaseUnit> MangeMentServerUnitList = m_Parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.CHANNEL_MGMT_MULTI);
            if (MangeMentServerUnitList != null && MangeMentServerUnitList.Count > 0)
            {            
                // List.FindAll returns an empty list when nothing matches, so the Count test is
                // what decides whether anything is inserted.
                List<LayoutTable.LayoutNode> lstLayoutNode = LayoutTable.List.FindAll(item => item.m_parentUuid == MangeMentServerUnitList[0].Uuid);
                if (lstLayoutNode != null && lstLayoutNode.Count > 0)
                {
                    foreach (LayoutTable.LayoutNode LayoutNode in lstLayoutNode)
                        InsertLayoutNode(LayoutNode);
                }
            }
        }
         
        /// <summary>
        /// For each Layout in the list, finds its node anywhere in the tree and refreshes the
        /// caption, Name and Tag. A fresh NodeInfo resets the status flags. The node moves when the
        /// first site table gives it a different parent. Map-mode layouts that any screen is
        /// showing are then reloaded there.
        /// </summary>
        private void Update_Layout_tree(List<BaseObj> ObjectList)
        {
            if (ObjectList == null) return;

            for (int i = 0; i < ObjectList.Count; i++)
            {
                if (ObjectList[i].GetType() == typeof(Layout))
                {
                    Layout layout_info = (Layout)ObjectList[i];

                    //선택된 키에 맞는 노드를 검색해서 반환한다.
                    TreeNode[] nodes = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Find(layout_info.Uuid.ToString(), true);

                    // Layouts with no node in the tree are ignored; this method only updates
                    // nodes, it never adds them.
                    if (nodes.Length > 0)
                    {
                        nodes[0].Text = layout_info.Name;
                        nodes[0].Name = layout_info.Uuid.ToString();

                        NodeInfo node_info;

                        node_info = new NodeInfo();

                        if (layout_info.m_nScreenMode == SCREEN_MODE.MP_Screen)
                            node_info.NodeType = NODETYPE.NODE_LAYOUT;
                        else if (layout_info.m_nScreenMode == SCREEN_MODE.SP_Telephoto ||
                            layout_info.m_nScreenMode == SCREEN_MODE.SP_Wide ||
                            layout_info.m_nScreenMode == SCREEN_MODE.SP_PTZ)
                            node_info.NodeType = NODETYPE.NODE_MAPLAYOUT;
                        else if (layout_info.m_nScreenMode == SCREEN_MODE.SP_Tour)
                            node_info.NodeType = NODETYPE.NODE_TOURLAYOUT;

                        node_info.NodeStatus = NODESTATUS.NODE_NOT_CONNECTED;
                        node_info.NodeOvered = false;
                        node_info.NodeOnTile = false;

                        nodes[0].Tag = node_info;
                        
                        //모 노드에 대한 처리
                        Guid ParentUID = Guid.Empty;

                        //지금 추가된 Layout이 어떠한 LayoutTable에 속하느냐를 찾기 위해 씁니다.
                        List<BaseConfig> slist = m_Parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.ALL_SITE_TABLE);
                        // This return leaves the whole method, so any Layout objects after this
                        // one in the list are not processed.
                        if (slist == null || slist.Count == 0) return;
                       
                        SiteTable LayoutTable = m_Parent.m_DataCenter.GetSiteTable(slist[0].Uuid);
                        List<SiteTable.ChannelNode> ChLayoutNode = LayoutTable.List;

                        SiteTable.ChannelNode node = ChLayoutNode.Find(ch => ch.m_Uuid.Equals(layout_info.Uuid));
                        
                        if (node != null)
                        {
                            // When the layout is not in the site table, ParentUID stays Guid.Empty
                            // and is compared against the current parent below.
                            ParentUID = node.m_LParentUuid;
                        }

                         //Layout의 부모가 바뀐 경우
                        if (nodes[0].Parent != null)
                        {
                            // The current parent's Name must be a GUID string for this compare.
                            if (ParentUID != Guid.Parse(nodes[0].Parent.Name))
                            {
                                TreeNode[] ParentFound = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Find(ParentUID.ToString(), true);

                                if (ParentFound.Length > 0)
                                {
                                    // The node moves as a clone of itself and its whole subtree.
                                    // The clone is added first and the original removed after, so
                                    // the node in the tree afterwards is a new object.
                                    TreeNode clone = (TreeNode)nodes[0].Clone();

                                    ParentFound[0].Nodes.Add(clone);
                                    nodes[0].Parent.Nodes.Remove(nodes[0]);
                                }
                                else
                                {
                                    //찾을 수 없다면 최상위에 배치한다.
                                    TreeNode clone = (TreeNode)nodes[0].Clone();
                                    // With no matching parent in the tree, the moved layout goes
                                    // to the root level.
                                    m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Add(clone);
                                    nodes[0].Parent.Nodes.Remove(nodes[0]);
                                }
                            }

                            //일치하면 신경 쓸 바 없다.
                        }
                        //루트 노드로 추가된 Layout이 부모가 없기때문에 새로운 부모에 맞게 정렬 되어야...
                        else
                        {
                            // A root node moves only if a node named after its site-table parent
                            // exists; otherwise it stays at the root.
                            TreeNode[] ParentFound = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Find(ParentUID.ToString(), true);

                            if (ParentFound.Length > 0)
                            {                          
                                TreeNode clone = (TreeNode)nodes[0].Clone();

                                ParentFound[0].Nodes.Add(clone);
                                m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Remove(nodes[0]);
                            }
                            else
                            {
                            }                           
                        }

                        //좌측의 레이아웃 노드만 바꿔서는 해당 레이아웃의 화면에 보이는
                        //모니터가 바뀌지 않음. 즉 UpdateLayout이 온 시점에 강제적으로 Layout을 한 번
                        //로드해준다.
                        
                        //local section
                        XScreen[] Xscreen_tmp = null;

                        // The shared screen list is copied here without taking the lock that the
                        // other paths use.
                        Xscreen_tmp = m_Parent.m_lstScreen.ToArray();
                       
                        //맵핑형 레이아웃일때
                        if (layout_info.m_nScreenMode == SCREEN_MODE.SP_Telephoto ||
                            layout_info.m_nScreenMode == SCREEN_MODE.SP_Wide ||
                            layout_info.m_nScreenMode == SCREEN_MODE.SP_PTZ)
                        {
                            // The screen's index u is passed as nUpdateMonitor, so
                            // LoadLayoutOnXScreen can refresh that screen even when it is not the
                            // panel's monitor.
                            for (int u = 0; u < Xscreen_tmp.Length; u++)
                            {
                                if (Xscreen_tmp[u].nLayputUID == layout_info.Uuid)
                                {
                                    LoadLayoutOnXScreen(layout_info.Uuid, u, true);
                                }
                            }
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Removes each deleted Layout's node from the tree after moving its children up one level,
        /// to the deleted node's parent or to the root. Map screens that were showing the layout
        /// are then blanked.
        /// </summary>
        void Delete_Layout_tree(List<BaseObj> ObjectList)
        {
            if (ObjectList == null) return;

            for (int i = 0; i < ObjectList.Count; i++)
            {
                if (ObjectList[i].GetType() == typeof(Layout))
                {
                    Layout layout_info = (Layout)ObjectList[i];

                    TreeNode[] nodes = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Find(layout_info.Uuid.ToString(), true);

                    if (nodes.Length > 0)
                    {
                        TreeNode rootNode = nodes[0];

                        // Each pass moves the first child as a clone with its subtree and removes
                        // the original, so the loop ends once the node has no children left.
                        while (rootNode.Nodes.Count > 0)
                        {
                            if (rootNode.Parent != null)
                            {
                                TreeNode cloneNode = (TreeNode)rootNode.Nodes[0].Clone();
                                rootNode.Nodes.RemoveAt(0);
                                rootNode.Parent.Nodes.Add(cloneNode);
                            }
                            else
                            {
                                TreeNode cloneNode = (TreeNode)rootNode.Nodes[0].Clone();
                                rootNode.Nodes.RemoveAt(0);
                                m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Add(cloneNode);
                            }
                        }

                        m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Remove(rootNode);

                      
                        // Only map-mode layouts are cleared from the screens; plain layouts stay
                        // on any screen showing them.
                        DeleteLayoutOnXScreen(layout_info);
                    }    
                }
            }
        }

        /// <summary>
        /// Each screen whose nLayputUID equals the deleted layout's Uuid gets a new, empty SP_Wide
        /// layout. The screen list is copied without the lock.
        /// </summary>
        private void DeleteLayoutOnXScreen(Layout layout_info)
        {
            XScreen[] xscreen_info = null;

            xscreen_info = m_Parent.m_lstScreen.ToArray();

            if (layout_info.m_nScreenMode == SCREEN_MODE.SP_Telephoto ||
            layout_info.m_nScreenMode == SCREEN_MODE.SP_Wide ||
            layout_info.m_nScreenMode == SCREEN_MODE.SP_PTZ)
            {
                for (int i = 0; i < xscreen_info.Length; i++)
                {
                    if (xscreen_info[i].nLayputUID == layout_info.Uuid)
                    {
                        Layout layout = new Layout();
                        layout.m_nScreenMode = SCREEN_MODE.SP_Wide;
                        xscreen_info[i].SetLayout(layout, false);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a filtered copy of a layout onto a screen. If another map-mode screen exists, the
        /// copy goes only to the screen at index nUpdateMonitor, and only when bIsUpdate is true.
        /// Otherwise it goes to the panel's monitor. The camera filter keeps only slots that pass
        /// both IsInObjLstCamUID and IsAssignedCamera.
        /// </summary>
        private void LoadLayoutOnXScreen(Guid LayoutUID, int nUpdateMonitor, bool bIsUpdate)
        {
            Layout layout_info = null;
            Layout copyinfo = new Layout();

            XScreen[] xscreen_info = null;

            List<BaseConfig> LayoutList = m_Parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.LAYOUT);

            foreach (BaseConfig layout in LayoutList)
            {
                if (layout.Uuid == LayoutUID)
                {
                    layout_info = (Layout)layout;
                    break;
                }
            }

            // An unknown Guid returns before the parent is notified.
            if (layout_info == null) return;

            // The parent is told about the load before the copy is built and before any screen is
            // touched.
            m_Parent.OnNotifyLoadLayout(layout_info.Uuid);

            copyinfo.m_bDeleteMap = layout_info.m_bDeleteMap;
            copyinfo.m_lstMap = layout_info.m_lstMap;
            copyinfo.ParentUuid = layout_info.ParentUuid;
            copyinfo.m_nPattern = layout_info.m_nPattern;
            copyinfo.m_nScreenID = layout_info.m_nScreenID;
            copyinfo.m_nScreenMode = layout_info.m_nScreenMode;
            copyinfo.ConfigType = layout_info.ConfigType;
            copyinfo.Uuid = layout_info.Uuid;
            copyinfo.Description = layout_info.Description;
            copyinfo.Name = layout_info.Name;
            copyinfo.m_PanoramaInfo = layout_info.m_PanoramaInfo;

            //camguid와 profileid에 대한 정보만 가져온다.
            for (int i = 0; i < layout_info.m_lstCamGUID.Length; i++)
            {
                Guid uuid = layout_info.m_lstCamGUID[i];
                bool bInclude = IsInObjLstCamUID(uuid);
                bool bAssigined = IsAssignedCamera(uuid);

                if (bInclude && bAssigined)
                {
                    copyinfo.m_lstCamGUID[i] = uuid;
                    copyinfo.m_lstProfileID[i] = layout_info.m_lstProfileID[i];
                }
            }

            lock (m_Parent.m_lstScreen)
            {
                if (copyinfo != null)
                {
                    xscreen_info = m_Parent.m_lstScreen.ToArray();

                    //맵핑 레이아웃일떄
                    if ((copyinfo.m_nScreenMode == SCREEN_MODE.SP_Telephoto ||
                        copyinfo.m_nScreenMode == SCREEN_MODE.SP_Wide ||
                        copyinfo.m_nScreenMode == SCREEN_MODE.SP_PTZ ||
                        copyinfo.m_nScreenMode == SCREEN_MODE.SP_Tour))
                    {
                        for (int dix = 0; dix < xscreen_info.Length; dix++)
                        {
                            // A map-mode screen other than the panel's monitor ends the method
                            // here. On a plain load (bIsUpdate false) nothing is shown, so a
                            // double-click on a map layout does nothing while another screen shows
                            // a map.
                            if ((xscreen_info[dix].nScreenMode == SCREEN_MODE.SP_Telephoto ||
                                xscreen_info[dix].nScreenMode == SCREEN_MODE.SP_Wide ||
                                xscreen_info[dix].nScreenMode == SCREEN_MODE.SP_PTZ) &&
                            xscreen_info[dix].nScreenID != m_Parent.LayoutPanels.MonitorScreenID)
                            {
                                if (bIsUpdate == true)
                                {
                                    // nUpdateMonitor indexes the copied screen array, so it must
                                    // be a valid index into it; Update_Layout_tree passes the
                                    // matching screen's index.
                                    xscreen_info[nUpdateMonitor].UpdateMapLayout(copyinfo);
                                    xscreen_info[nUpdateMonitor].SetLayout(copyinfo, false);
                                }

                                return;
                            }
                        }

                        // With no other map screen, an update first refreshes the map data on the
                        // panel's monitor, and the SetLayout loop below then applies the layout
                        // itself.
                        if (bIsUpdate == true)
                        {
                            for (int dix = 0; dix < xscreen_info.Length; dix++)
                            {
                                if (xscreen_info[dix].nScreenID == m_Parent.LayoutPanels.MonitorScreenID)
                                {
                                    xscreen_info[dix].UpdateMapLayout(copyinfo);
                                }
                            }
                        }
                    }

                    // Every screen whose ID equals the panel's MonitorScreenID gets the copy,
                    // usually just one.
                    for (int dix = 0; dix < xscreen_info.Length; dix++)
                    {

                        if (xscreen_info[dix].nScreenID == m_Parent.LayoutPanels.MonitorScreenID)
                        {
                            xscreen_info[dix].SetLayout(copyinfo, false);
                        }

                    }
                }
            }

            return;
        }

        /// <summary>
        /// Fills ReqObj with a filtered copy of the layout and sets its command to REQ_Layout. When
        /// the Guid is not found, ReqObj is left unchanged. Unlike LoadLayoutOnXScreen, it copies
        /// no profile IDs and no panorama info, and it notifies no one.
        /// </summary>
        private void MakeLayoutReq(Guid LayoutUID, ref RequestObj ReqObj)
        {
            Layout layout_info = null;
            Layout copyinfo = new Layout();
            MapLayout mp = new MapLayout();

            List<BaseConfig> LayoutList = m_Parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.LAYOUT);


            foreach (BaseConfig layout in LayoutList)
            {
                if (layout.Uuid == LayoutUID)
                {
                    layout_info = (Layout)layout;
                    break;
                }
            }

            if (layout_info == null) return;

            copyinfo.m_bDeleteMap = layout_info.m_bDeleteMap;
            copyinfo.m_lstMap = layout_info.m_lstMap;
            copyinfo.ParentUuid = layout_info.ParentUuid;
            copyinfo.m_nPattern = layout_info.m_nPattern;
            copyinfo.m_nScreenID = layout_info.m_nScreenID;
            copyinfo.m_nScreenMode = layout_info.m_nScreenMode;
            copyinfo.ConfigType = layout_info.ConfigType;
            copyinfo.Uuid = layout_info.Uuid;
            copyinfo.Description = layout_info.Description;
            copyinfo.Name = layout_info.Name;

            // Cameras that fail either check leave their slot as the new Layout set it, so the
            // receiver sees only usable, assigned cameras.
            for (int i = 0; i < layout_info.m_lstCamGUID.Length; i++)
            {
                Guid uuid = layout_info.m_lstCamGUID[i];
                bool bInclude = IsInObjLstCamUID(uuid);
                bool bAssigined = IsAssignedCamera(uuid);
                
                if (bInclude && bAssigined )
                {
                    copyinfo.m_lstCamGUID[i] = uuid;
                }
            }

            lock (m_Parent.m_lstScreen)
            {
                if (copyinfo != null)
                {
                           // The copy is added to whatever data the caller's request already
                           // holds; the callers here pass a fresh RequestObj.
                           ReqObj.m_lstData.Add(copyinfo);
                           ReqObj.m_nCommand = REQ_TYPE.REQ_Layout;
               }
            }

            return;
        }

        /// <summary>
        /// True only when the Guid names a Camera channel whose capability bit 0 is clear: a
        /// Capability of 6 gives 6 &amp; 1 = 0 and true, 5 gives false. Unknown Guids and channels
        /// that are not cameras give false.
        /// </summary>
        bool IsInObjLstCamUID(Guid CamUID)
        {
            CommonLib.Channels.Camera cam = null;

            CommonLib.BaseUnit unit = m_Parent.m_DataCenter.GetChannel(CamUID);
            
            if (unit != null && unit is CommonLib.Channels.Camera)
            {
                cam = (CommonLib.Channels.Camera)unit;
            }
            
            if (cam != null && ((long)cam.Capability & 1L) != 1L)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when the first site table lists a channel node with this Uuid; the other site
        /// tables are not searched.
        /// </summary>
        private bool IsAssignedCamera(Guid UID)
        {
            List<BaseConfig> slist = m_Parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.ALL_SITE_TABLE);

            if (slist == null || slist.Count == 0) return false;

            // The site table is used without a null check, unlike in DeleteAllMapIcons.
            SiteTable LayoutTable = m_Parent.m_DataCenter.GetSiteTable(slist[0].Uuid);
            
            List<SiteTable.ChannelNode> lstLayoutNode = LayoutTable.List;
            
            List<SiteTable.ChannelNode> NodesFound = lstLayoutNode.FindAll(ch => ch.m_Uuid.Equals(UID));
            
            if (NodesFound != null && NodesFound.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The key is both the case label and the resource id of the text. Only the sequence and
        /// select-monitor keys show a dialog; any other key builds the form and shows nothing.
        /// </summary>
        private void Show_LayoutErrMessage(string ErrMsg)
        {
            // The dialog goes on the display that holds the parent control.
            CommonMessageForms.OneBtnForm OneBtn_Form = 
               new CommonMessageForms.OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"),
                   CommonMessageForms.MSG_IMAGE_TYPE.BT_WARNING, Screen.FromControl(this.m_Parent));

            switch (ErrMsg)
            {
                case "IDS_CMS_MSG_MAP_ERR_SEQUENCE":
                    OneBtn_Form.MessageText = Language.GetInstance().GetText("IDS_CMS_MSG_MAP_ERR_SEQUENCE");
                    CommonMessageForms.SingletoneDialog.Instance.Show(ref OneBtn_Form, "Show_LayoutErrMessage");
                    break;
                case "IDS_CMS_MSG_MAP_ERR_SELECT_MONITOR":
                    OneBtn_Form.MessageText = Language.GetInstance().GetText("IDS_CMS_MSG_MAP_ERR_SELECT_MONITOR");
                    CommonMessageForms.SingletoneDialog.Instance.Show(ref OneBtn_Form, "Show_LayoutErrMessage");
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 트리 이벤트 제어 메소드

        
        /// <summary>
        /// Works only from SelectedNode and never reads sender or e, which is why
        /// SelectLayoutPreset can call it with nulls. Plain layouts load directly. Map and tour
        /// layouts first need at least one screen and a target monitor that is not running a
        /// sequence.
        /// </summary>
        void On_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            XScreen[] xscreen_info = null;
            
            if (m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode == null)
                return;

            if (((NodeInfo)m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Tag).NodeType ==
                NODETYPE.NODE_LAYOUT)
            {
                System.Guid LayoutUID = Guid.Parse(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Name);

                // Index 0 is never used, because bIsUpdate is false.
                LoadLayoutOnXScreen(LayoutUID, 0, false);
            }
            else if (((NodeInfo)m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Tag).NodeType ==
                NODETYPE.NODE_MAPLAYOUT || ((NodeInfo)m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Tag).NodeType ==
                NODETYPE.NODE_TOURLAYOUT)
            {

                // The lock covers only the screen checks; the load below takes the same lock again
                // itself.
                lock (m_Parent.m_lstScreen)
                {
                   if (m_Parent.m_lstScreen.Count == 0)
                   {
                       Show_LayoutErrMessage("IDS_CMS_MSG_MAP_ERR_SELECT_MONITOR");
                       return;
                   }

                   xscreen_info = m_Parent.m_lstScreen.ToArray();

                    for (int i = 0; i < xscreen_info.Length; i++)
                    {
                        if (xscreen_info[i].nScreenID == m_Parent.LayoutPanels.MonitorScreenID)
                        {
                            if (xscreen_info[i].bSequence == true)
                            {
                                Show_LayoutErrMessage("IDS_CMS_MSG_MAP_ERR_SEQUENCE");
                                return;
                            }
                        }
                    }
                }

                System.Guid LayoutUID = Guid.Parse(m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode.Name);

                LoadLayoutOnXScreen(LayoutUID, 0, false);
            }
        }
        #endregion

        /// <summary>
        /// Under the screen lock, puts LinkedLayout on the panel's monitor and asks that screen to
        /// show the linked map by MID and Uuid. It then selects the tree node whose Name is the
        /// MID's string form, if one exists. A null LinkedLayout does nothing.
        /// </summary>
        public void GoToLinkedMap(MapOrder Order, Layout LinkedLayout)
        {
            XScreen[] xscreen_info = null;

            MapLayout MapInfo = new MapLayout();

            lock (m_Parent.m_lstScreen)
            {
                if (LinkedLayout != null)
                {
                    xscreen_info = m_Parent.m_lstScreen.ToArray();

                    for (int i = 0; i < xscreen_info.Length; i++)
                    {
                        if (xscreen_info[i].nScreenID == m_Parent.LayoutPanels.MonitorScreenID)
                        {
                            xscreen_info[i].SetLayout(LinkedLayout, false);
                            // One MapLayout object is reused for each matching screen; its fields
                            // are the same on every pass.
                            MapInfo.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_COMMAND_MAP;
                            MapInfo.SelectedMID = (int)Order.m_nLinkedMID;
                            MapInfo.Uuid = Order.m_LinkedUuid;

                            xscreen_info[i].RequestMapSet(MapInfo);
                        }
                    }

                    // Layout nodes built here are named by Guid, so this finds a node only if one
                    // is named by the MID number itself.
                    TreeNode[] nodes = m_Parent.LayoutPanels.sTree_LayoutTree.treeView.Nodes.Find(Order.m_nLinkedMID.ToString(), true);

                    if (nodes.Length <= 0) return;

                    TreeNode node = nodes[0];

                    m_Parent.LayoutPanels.sTree_LayoutTree.treeView.SelectedNode = node;
                }
            }

        }

        /// <summary>
        /// Hands the monitor number and the shared screen list to the panel, which does the switch.
        /// </summary>
        public void MonitorChangeOnLayoutList(int MonitorNum)
        {
            m_Parent.LayoutPanels.ChangeMonitor(MonitorNum, m_Parent.m_lstScreen);
        }

        /// <summary>
        /// Same as MonitorChangeOnLayoutList, but the monitor is named by the clicked button.
        /// </summary>
        void m_Parent_OnChangeMonitorBtn_Click(string btnName)
        {
               m_Parent.LayoutPanels.ChangeMonitor(btnName, m_Parent.m_lstScreen);
        }

        /// <summary>
        /// The response argument is ignored; the panel removes monitors based on the shared screen
        /// list.
        /// </summary>
        private void UpdateMultiMonitor(RequestObj resobj)
        {
            m_Parent.LayoutPanels.DeleteMonitor(m_Parent.m_lstScreen);
        }

        private void UpdateMultiMonitor(EventObj evtobj)
        {
            // Reached from OnEvent for EVENT_GetMultiMonitoringInfo; the event's data is not read.
            m_Parent.LayoutPanels.DeleteMonitor(m_Parent.m_lstScreen);
        }
    }
}
