/*
 * Keeps the device tree's check boxes consistent and turns user checks into authority requests for
 * recorders and cameras. EventViewerAfterCheck copies a node's check state down to all descendants
 * and then recomputes each ancestor from its children. treeView_AfterCheck filters the event, sets
 * the camera-limit flag, and dispatches by unit type to HandleSystemNodeCheck, GroupAfterCheck,
 * DeviceAfterCheck or CameraAfterCheck. Those handlers share nTotal_CheckedCamera,
 * m_bIsCameraCountFull, m_nCheckableNodeCount and bCheckedPOSDevice, call Request_Authority to
 * gain or release access, and refresh the timeline. treeView_AfterCheck detaches itself before
 * changing any check box and reattaches on each shown return after that point.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonCustomControlLib;
using CommonMessageForms;
using System.Security.Cryptography;
using CommonModuleLib;



namespace CommonModuleLib
{
    public partial class DeviceTreeCtrl : System.Windows.Forms.Control, IDisposable
    {
        /// <summary>
        /// Setting Checked from code raises AfterCheck again, so m_bEntrance is cleared while the
        /// cascade runs and those nested events fall through without recursing.
        /// </summary>
        void EventViewerAfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (m_bEntrance == true)
            {
                m_bEntrance = false;
                // Descendants are set first and ancestors second, so the parent pass sees final
                // child states. Example: checking a recorder with three cameras checks all three,
                // and if every sibling recorder is already checked, the parent site becomes
                // checked as well.
                ChildTreeNodeCheck(e.Node, e.Node.Checked);
                ParentTreeNodeCheck(e.Node, e.Node.Checked);
                m_bEntrance = true;
            }
        }
        /// <summary>
        /// Post-order recursion sets every descendant before the node itself. Depth is bounded by
        /// the tree's depth, and a leaf only sets its own state.
        /// </summary>
        private void ChildTreeNodeCheck(TreeNode node, bool Checked)
        {
            foreach (TreeNode childNode in node.Nodes)
            {
                ChildTreeNodeCheck(childNode, Checked);
            }
            node.Checked = Checked;
        }
        /// <summary>
        /// The Checked argument is not read; each level's state comes only from the parent's
        /// children. The recursion stops at a root node, where Parent is null.
        /// </summary>
        private void ParentTreeNodeCheck(TreeNode node, bool Checked)
        {
            if (node.Parent == null) return;

            // A parent counts as checked only when all of its direct children are checked. The
            // first unchecked child ends the scan.
            bool bNodeCheck = true;

            foreach (TreeNode tn in node.Parent.Nodes)
            {
                if (tn.Checked == false)
                {
                    bNodeCheck = false;
                    break;
                }
            }
            node.Parent.Checked = bNodeCheck;

            ParentTreeNodeCheck(node.Parent, bNodeCheck);
        }
        /// <summary>
        /// Runs only for nodes whose status allows authority; these two early returns happen before
        /// the handler detaches itself.
        /// </summary>
        private void treeView_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (AfterCheckDisable) return;
            if (CheckNodeStatusForAuthority(e.Node) == false) return;

            ((TreeView)m_parent.CustomDeviceTreeview.treeView).AfterCheck -= new TreeViewEventHandler(treeView_AfterCheck);

            // During a POS search the click is reverted. The handler is already detached, so the
            // revert does not re-enter it.
            if (m_parent.m_bIsPosSearching) // POS를 검색 중에 좌측 트리에서 선택할 수 없다.
            {
                if (e.Node.Checked == true)
                    e.Node.Checked = false;
                else
                    e.Node.Checked = true;
                ((TreeView)m_parent.CustomDeviceTreeview.treeView).AfterCheck += new TreeViewEventHandler(treeView_AfterCheck);
                return;
            }


            // 최대 할당 가능 Camera수에 만족하는지 확인한다.
            // 현시 할당된 camera
            // 사용자가 확인한 child camera
            if (e.Node.Checked && nTotal_CheckedCamera <= MAX_ALL_CHECK_COUNT)
            {
                if (!(nTotal_CheckedCamera + GetCheckableNodeCount(e.Node) > MAX_ALL_CHECK_COUNT))
                {
                    if (((nTotal_CheckedCamera >= MAX_ALL_CHECK_COUNT) && (GetCheckableNodeCount(e.Node) == 0)))
                        m_bIsCameraCountFull = true;
                    else
                        m_bIsCameraCountFull = false;
                }
                else
                {
                    m_bIsCameraCountFull = true;
                }
            }

            // GetCheckableNodeCount adds into this field instead of a local, so it is zeroed here
            // for the next call.
            m_nCheckableNodeCount = 0;

            // Recorders use their own Uuid and cameras or EPOS use their parent's. For any other
            // type the key stays Guid.Empty.
            Guid nodeParentUid = Guid.Empty;
            Boolean bCheck = false;

            BaseUnit Info = Get_Unit_Info(e.Node);

            if (Info == null)
            {
                ((TreeView)m_parent.CustomDeviceTreeview.treeView).AfterCheck += new TreeViewEventHandler(treeView_AfterCheck);
                return;
            }

            // Recorder, Site and FederationSiteInfo are matched by exact type, while `is Camera`
            // also accepts subclasses of Camera.
            if (Info.GetType() == typeof(Recorder))
            {
                nodeParentUid = Info.Uuid;
            }
            else if (Info is Camera || Info.GetType() == typeof(Epos))
            {
                nodeParentUid = Info.ParentUuid;
            }

            // Searches the whole tree for nodes whose Name key equals the device GUID string.
            TreeNode[] arTreeNode = ((TreeView)m_parent.CustomDeviceTreeview.treeView).Nodes.Find(nodeParentUid.ToString(), true);

            if (arTreeNode.Length > 0)
            {
                // bCheck is overwritten on each pass, so only the last matching node's
                // DeviceAlreadyAuthority result is used.
                for (int i = 0; i < arTreeNode.Length; i++)
                {
                    bCheck = DeviceAlreadyAuthority(arTreeNode[i]);
                }
            }

            if (Info.GetType() == typeof(FederationSiteInfo))   // 연동 서버는 전체 체크를 할 수 있어야 한다.
            {
                HandleSystemNodeCheck(e.Node);
            }

            if (Info.GetType() == typeof(Site))
            {
                GroupAfterCheck(e.Node);
            }

            if (Info.GetType() == typeof(Recorder))
            {
                DeviceAfterCheck(e.Node, bCheck, nodeParentUid);
            }
            else if (Info is Camera || Info.GetType() == typeof(Epos))
            {
                CameraAfterCheck(e.Node, bCheck, nodeParentUid);
            }

            ((TreeView)m_parent.CustomDeviceTreeview.treeView).AfterCheck += new TreeViewEventHandler(treeView_AfterCheck);
        }

        /// <summary>
        /// Subsystem nodes only recurse into their children. Other nodes count only when they are
        /// unchecked and connected: a save server adds all of its descendants and a camera or EPOS
        /// node adds one. The return value is the field's running total; recursive results are
        /// ignored because the field already holds them.
        /// </summary>
        private int GetCheckableNodeCount(TreeNode Node)
        {
            if (((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_SUBSYSTEM)
            {
                for (int nChild = 0; nChild < Node.Nodes.Count; nChild++)
                {
                    GetCheckableNodeCount(Node.Nodes[nChild]);
                }
            }
            else
            {
                if (!Node.Checked)
                {
                    if (((CustomTreeView.NodeInfo)Node.Tag).NodeStatus == CustomTreeView.NODESTATUS.NS_CONNECTED)
                        if (((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_SAVE_SERVER)
                            m_nCheckableNodeCount += Node.GetNodeCount(true);
                        else if ((((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_CAMERA) ||
                            ((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_EPOS)
                            m_nCheckableNodeCount++;
                }
            }
            return m_nCheckableNodeCount;
        }

        /// <summary>
        /// Connected, open-site and the two transfer statuses allow check and authority actions;
        /// every other status, including NS_NONE, returns false.
        /// </summary>
        public bool CheckNodeStatusForAuthority(TreeNode Node)
        {
            bool bCheck = false;

            CustomTreeView.NODESTATUS status = ((CustomTreeView.NodeInfo)Node.Tag).NodeStatus;
            switch (status)
            {
                case CustomTreeView.NODESTATUS.NS_CONNECTED:
                case CustomTreeView.NODESTATUS.NS_OPEN_SITE:
                case CustomTreeView.NODESTATUS.NS_TRANSFER_NOTHING:
                case CustomTreeView.NODESTATUS.NS_TRANSFER_OK:
                    {
                        bCheck = true;
                        break;
                    }
                default:
                    {
                        bCheck = false;
                        break;
                    }
            }

            return bCheck;
        }

        /// <summary>
        /// Looks only at the direct nodes in the collection, not deeper levels; an empty collection
        /// gives false.
        /// </summary>
        public bool IsChildNodesHaveAutholity(TreeNodeCollection Nodes)
        {
            for (int nNode = 0; nNode < Nodes.Count; nNode++)
            {
                if (Nodes[nNode].Checked == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the federation node's state to its direct Site children, which then run
        /// GroupAfterCheck, and to nested federation nodes, which recurse. Children of any other
        /// type, or with no unit info, are skipped.
        /// </summary>
        private void HandleSystemNodeCheck(TreeNode systemNode)
        {
            if (systemNode == null) return;

            bool bCheck = systemNode.Checked;
            BaseUnit Info;
            foreach (TreeNode tn in systemNode.Nodes)
            {
                Info = Get_Unit_Info(tn);
                if (Info == null) continue;
                if (Info.GetType() == typeof(Site))
                {
                    tn.Checked = bCheck;
                    GroupAfterCheck(tn);
                }
                else if (Info.GetType() == typeof(FederationSiteInfo))
                {
                    tn.Checked = bCheck;
                    HandleSystemNodeCheck(tn);
                }
            }
        }

        private void GroupAfterCheck(TreeNode Node)
        {
            // Shows the pending limit popup once and clears the flag so the next handler does not
            // show it again.
            if (m_bIsCameraCountFull)
            {
                m_bIsCameraCountFull = false;
                string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CH_CHECK_COUNT_FULL");    // MAX 카메라수 초과하는 경우 유효성 체크
                ErrMsgPopup(strMessage);
            }

            // A local running total of descendants of recorders handled in this pass. It starts at
            // zero on each call and is separate from the global nTotal_CheckedCamera.
            int nTotalCheckedCount = 0;
            int nNode = 0;
            for (nNode = 0; nNode < Node.Nodes.Count; nNode++)
            {
                BaseUnit Info = Get_Unit_Info(Node.Nodes[nNode].Name);
                if (Info == null) continue;

                if (Node.Checked == true)    // Check
                {
                    // In POS mode only one device may be checked; if checked devices exist both in
                    // the whole tree and under this group, the pass stops with a popup.
                    if (m_parent.nSearchMode == SEARCH_MODE.POS && (IsCheckedDeviceExist(((TreeView)m_parent.CustomDeviceTreeview.treeView).Nodes) && IsCheckedDeviceExist(Node)))
                    {
                        string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CMS_POS_CHECK_FULL");
                        ErrMsgPopup(strMessage);
                        return;
                    }

                    if (Info.GetType() == typeof(Recorder))
                    {
                        if (m_parent.nSearchMode == SEARCH_MODE.POS && IsCheckedDeviceExist(((TreeView)m_parent.CustomDeviceTreeview.treeView).Nodes))
                        {
                            string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CMS_POS_CHECK_FULL");
                            ErrMsgPopup(strMessage);
                            return;
                        }

                        if (CheckNodeStatusForAuthority(Node.Nodes[nNode]))
                        {
                            if (((CustomTreeView.NodeInfo)Node.Nodes[nNode].Tag).Authority == false)
                            {
                                // The limit is tested before the recorder's own count is added. So
                                // a request is still sent while the running total is at or below
                                // the limit. Example with a limit of 64: after 60, a recorder with
                                // 16 nodes is requested and the total becomes 76; the next
                                // recorder is skipped.
                                if (!(nTotalCheckedCount > MAX_ALL_CHECK_COUNT))
                                {
                                    Guid sSiteID = GetParentSiteNodeUID(Node);
                                    Request_Authority(Info.Uuid, ((CustomTreeView.NodeInfo)Node.Nodes[nNode].Tag).Authority, true, Info.Uuid, sSiteID);
                                    if (m_parent.nSearchMode == SEARCH_MODE.POS)
                                        bCheckedPOSDevice = true;
                                }
                                nTotalCheckedCount = nTotalCheckedCount + Node.Nodes[nNode].GetNodeCount(true);
                            }
                            else
                            {
                                // With authority already held, unchecked cameras are checked one
                                // by one. CameraAfterCheck increments the global count, so
                                // checking stops as soon as the limit is reached.
                                for (int nChildNode = 0; nChildNode < Node.Nodes[nNode].Nodes.Count; nChildNode++)
                                {
                                    if (Node.Nodes[nNode].Nodes[nChildNode].Checked == false)
                                    {
                                        if (nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT)
                                        {
                                            Node.Nodes[nNode].Nodes[nChildNode].Checked = true;
                                            CameraAfterCheck(Node.Nodes[nNode].Nodes[nChildNode], true, Info.Uuid);
                                        }
                                    }
                                }

                            }
                        }

                        // The search starts at the sibling after the current recorder. Once a POS
                        // device has been requested, another connected device among the remaining
                        // siblings ends the pass with a popup.
                        if (bCheckedPOSDevice && IsExistConnectedDevice(nNode + 1, Node))
                        {
                            bCheckedPOSDevice = false;
                            string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CMS_POS_CHECK_FULL");
                            ErrMsgPopup(strMessage);
                            return;
                        }

                        if (m_parent.nSearchMode == SEARCH_MODE.POS)
                        {
                            if (((CustomTreeView.NodeInfo)Node.Nodes[nNode].Tag).Authority)
                            {
                                string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CMS_POS_CHECK_FULL");
                                ErrMsgPopup(strMessage);
                                return;
                            }
                        }
                    }
                    else if (Info.GetType() == typeof(Site))
                    {
                        Node.Nodes[nNode].Checked = true;
                        GroupAfterCheck(Node.Nodes[nNode]);
                    }
                }
                else // Unchecked
                {
                    // Release is requested only when the recorder has no camera on any screen tile
                    // and it or one of its cameras is still checked.
                    if (Info.GetType() == typeof(Recorder))
                    {
                        if (CheckNodeStatusForAuthority(Node.Nodes[nNode]) && IsNodeCameraOnTile(Node.Nodes[nNode]) == false)
                        {
                            Guid sSiteID = GetParentSiteNodeUID(Node);
                            if (Node.Nodes[nNode].Checked || IsChildNodesHaveAutholity(Node.Nodes[nNode].Nodes))
                                Request_Authority(Info.Uuid, ((CustomTreeView.NodeInfo)Node.Nodes[nNode].Tag).Authority, false, Info.Uuid, sSiteID);
                        }
                    }
                    else if (Info.GetType() == typeof(Site))
                    {
                        Node.Nodes[nNode].Checked = false;
                        GroupAfterCheck(Node.Nodes[nNode]);
                    }
                }
            }
        }

        /// <summary>
        /// On a check, the node is first unchecked and is re-checked only when authority is already
        /// held. Otherwise it stays unchecked while Request_Authority is sent. Because the node is
        /// unchecked first, it does not count itself in the POS scan below.
        /// </summary>
        void DeviceAfterCheck(TreeNode Node, Boolean AlreadyAuthority, Guid Device_UID)
        {
            if (m_bIsCameraCountFull)
            {
                m_bIsCameraCountFull = false;
                string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CH_CHECK_COUNT_FULL");        // MAX 카메라수 초과하는 경우 유효성 체크
                ErrMsgPopup(strMessage);
            }

            if (Node.Checked)
            {
                Node.Checked = false;
                if (CheckNodeStatusForAuthority(Node))
                {
                    if (m_parent.nSearchMode == SEARCH_MODE.POS && IsCheckedDeviceExist(((TreeView)m_parent.CustomDeviceTreeview.treeView).Nodes))
                    {
                        string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CMS_POS_CHECK_FULL");
                        ErrMsgPopup(strMessage);
                    }
                    else if (AlreadyAuthority)
                    {
                        Node.Checked = true;

                        // Counted before CheckChildrenNodes runs, so the value reflects the
                        // children's states before this check.
                        int CheckedCamera = GetCheckedCameraCount(Node);
                        CustomTreeView.NodeInfo Node_Info = (CustomTreeView.NodeInfo)Node.Tag;
                        Node_Info.Authority = AlreadyAuthority;
                        Node.Tag = Node_Info;

                        // Estimates the total if every usable child were checked. Already-checked
                        // children are taken off the global count, and children whose status is
                        // NONE, PARENT_TREE_DELETED or CLOSE_SITE are not counted. Example with a
                        // limit of 64: a count of 60 with 2 of 8 usable children checked gives 58
                        // + 8 = 66, so the limit test applies.
                        int TempAllcheckCount = nTotal_CheckedCamera;
                        int iRecDeviceNodeCount = 0;
                        foreach (TreeNode ChildNode in Node.Nodes)
                        {
                            CustomTreeView.NodeInfo ChildNode_Info = (CustomTreeView.NodeInfo)ChildNode.Tag;
                            if (ChildNode_Info.NodeStatus != CustomTreeView.NODESTATUS.NS_NONE
                                && ChildNode_Info.NodeStatus != CustomTreeView.NODESTATUS.NS_PARENT_TREE_DELETED
                                && ChildNode_Info.NodeStatus != CustomTreeView.NODESTATUS.NS_CLOSE_SITE)
                            {
                                iRecDeviceNodeCount++;
                            }

                            if (ChildNode.Checked == true)
                            {
                                TempAllcheckCount--;
                            }
                        }

                        if (Node.Nodes.Count > 0)
                            CheckChildrenNodes(Node.Nodes, true, AlreadyAuthority, CheckedCamera);

                        if (TempAllcheckCount + iRecDeviceNodeCount > MAX_ALL_CHECK_COUNT)
                        {
                            // This reads the global count after CheckChildrenNodes has run, so the
                            // popup appears only if the limit was actually reached.
                            if (nTotal_CheckedCamera >= MAX_ALL_CHECK_COUNT)
                            {
                                m_bIsCameraCountFull = false;
                                string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CH_CHECK_COUNT_FULL");    // MAX 카메라수 초과하는 경우 유효성 체크

                                ErrMsgPopup(strMessage);
                            }
                        }
                        m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
                    }
                    else
                    {
                        Guid parentSiteUid = GetParentSiteNodeUID(Node);
                        Request_Authority(Device_UID, ((CustomTreeView.NodeInfo)Node.Tag).Authority, true, Guid.Parse(Node.Name), parentSiteUid);
                    }
                }
            }
            else
            {
                // A device that is on a screen tile, or has a disallowed status, cannot be
                // unchecked, so its check is restored.
                if (CheckNodeStatusForAuthority(Node) && IsNodeCameraOnTile(Node) == false)
                {
                    Guid sSiteID = GetParentSiteNodeUID(Node);
                    Request_Authority(Device_UID, ((CustomTreeView.NodeInfo)Node.Tag).Authority, false, Guid.Parse(Node.Name), sSiteID);
                }
                else
                {
                    // This assignment raises AfterCheck, but treeView_AfterCheck is detached while
                    // it runs.
                    Node.Checked = true;
                }

            }
        }

        /// <summary>
        /// Works like DeviceAfterCheck for a single camera or EPOS node. The node is checked again
        /// only while the global count is under the limit, so at the limit a click leaves it
        /// unchecked.
        /// </summary>
        void CameraAfterCheck(TreeNode Node, Boolean AlreadyAuthority, Guid Device_UID)
        {
            if (m_bIsCameraCountFull)
            {
                m_bIsCameraCountFull = false;
                string strMessage = CommonLib.Language.GetInstance().GetText("IDS_CH_CHECK_COUNT_FULL");    // MAX 카메라수 초과하는 경우 유효성 체크
                ErrMsgPopup(strMessage);
            }

            if (Node.Checked == true)
            {
                Node.Checked = false;
                if (CheckNodeStatusForAuthority(Node))
                {
                    if (AlreadyAuthority == true)
                    {
                        int CheckedCamera = GetCheckedCameraCount(Node.Parent);

                        if (nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT)
                        {
                            Node.Checked = true;
                            // Each checked camera adds one to the shared count that the capacity
                            // tests in treeView_AfterCheck and GroupAfterCheck read.
                            nTotal_CheckedCamera++;
                            Trace.WriteLine("[nTotal_CheckedCamera++] Count: " + nTotal_CheckedCamera.ToString());
                            CustomTreeView.NodeInfo Node_Info = (CustomTreeView.NodeInfo)Node.Tag;
                            Node_Info.Authority = AlreadyAuthority;
                            Node.Tag = Node_Info;
                            m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
                        }
                    }
                    else
                    {
                        Guid parentSiteUid = GetParentSiteNodeUID(Node);
                        Request_Authority(Device_UID, ((CustomTreeView.NodeInfo)Node.Tag).Authority, true, Guid.Parse(Node.Name), parentSiteUid);
                    }
                }
            }
            else
            {
                if ((CheckNodeStatusForAuthority(Node)) && IsNodeCameraOnTile(Node) == false)
                {
                    // Release goes to the server only when no sibling camera is checked and the
                    // parent recorder is unchecked. Otherwise only the local count and Authority
                    // flag are cleared.
                    if (!Checked_CameraInNodes(Node.Parent, Node.Name) && !Node.Parent.Checked)
                    {
                        Guid parentSiteUid = GetParentSiteNodeUID(Node);
                        Request_Authority(Device_UID, ((CustomTreeView.NodeInfo)Node.Tag).Authority, false, Guid.Parse(Node.Name), parentSiteUid);
                    }
                    else
                    {
                        // Guarded so the shared count never drops below zero.
                        if (nTotal_CheckedCamera > 0)
                        {
                            nTotal_CheckedCamera--;
                            Trace.WriteLine("[nTotal_CheckedCamera--] Count: " + nTotal_CheckedCamera.ToString());
                        }
                        CustomTreeView.NodeInfo Node_Info = (CustomTreeView.NodeInfo)Node.Tag;
                        Node_Info.Authority = false;
                        Node.Tag = Node_Info;
                        m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
                    }
                }
                else
                    Node.Checked = true;


            }

        }

        /// <summary>
        /// Reports whether unchecking the node would affect something that is shown on a screen
        /// tile. Node.Name must be a GUID string, because Guid.Parse throws FormatException
        /// otherwise.
        /// </summary>
        public bool IsNodeCameraOnTile(TreeNode Node)
        {
            if (((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_SAVE_SERVER)
            {
                if (m_parent.nSearchMode == SEARCH_MODE.POS)
                {
                    // In POS mode only the first POS_CAMERA configuration's site table is checked.
                    // Any of its channels being on any screen's tile returns true, and an empty or
                    // null list returns false.
                    List<BaseConfig> m_lstPOSConfig = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.POS_CAMERA);
                    if (m_lstPOSConfig == null || m_lstPOSConfig.Count == 0) return false;

                    SiteTable siteTable = m_parent.m_DataCenter.GetSiteTable(m_lstPOSConfig[0].Uuid);
                    List<SiteTable.ChannelNode> arrCameraNode = siteTable.List;

                    if (arrCameraNode != null)
                    {
                        for (int i = 0; i < arrCameraNode.Count; i++)
                        {
                            for (int j = 0; j < m_parent.m_lstScreen.Count; j++)
                            {
                                if (m_parent.m_lstScreen[j].IsCameraOnTile(Guid.Parse(arrCameraNode[i].m_Uuid.ToString()))) return true;
                            }
                        }
                    }

                    return false;
                }
                
                // Each pass tests the recorder's own Name, so a recorder with no child nodes is
                // reported as not on a tile.
                for (int i = 0; i < Node.Nodes.Count; i++)
                {
                    if (m_parent.m_lstScreen == null)
                    {
                        return false;
                    }
                    for (int j = 0; j < m_parent.m_lstScreen.Count; j++)
                    {
                        if (m_parent.m_lstScreen[j].IsDeviceOnTile(Guid.Parse(Node.Name))) return true;
                    }
                }
            }
            else if (((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_CAMERA || ((CustomTreeView.NodeInfo)Node.Tag).NodeType == CustomTreeView.NODETYPE.NODE_EPOS)
            {
                // Camera and EPOS nodes are true when any screen shows them; a null screen list
                // and all other node types give false.
                if (m_parent.m_lstScreen != null)
                {
                    for (int j = 0; j < m_parent.m_lstScreen.Count; j++)
                    {
                        if (m_parent.m_lstScreen[j].IsCameraOnTile(Guid.Parse(Node.Name))) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when any direct child other than the named one is checked. Names are compared with
        /// ordinal string inequality, and a node without children gives false.
        /// </summary>
        bool Checked_CameraInNodes(TreeNode Device_Node, String Checked_nodeName)
        {
            for (int nChld = 0; nChld < Device_Node.Nodes.Count; nChld++)
            {
                if (Device_Node.Nodes[nChld].Name != Checked_nodeName)
                {
                    if (Device_Node.Nodes[nChld].Checked)
                        return true;
                }
            }
            return false;
        }
    }
}
