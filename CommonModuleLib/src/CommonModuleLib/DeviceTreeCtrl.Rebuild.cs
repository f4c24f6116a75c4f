/*
 * Rebuilds the device tree from the data center's site table and keeps its lookup dictionaries in
 * step with it. Add_Object_Tree first saves the current node tags and then clears the tree and
 * both node dictionaries. It fills m_dicAssignInfoOrg from the top site, has AddTreeNode build the
 * new nodes and reindexes them. It then puts saved tags and check marks back onto matching nodes
 * and recounts checked cameras. Other helpers confirm and send a force-connect request, show a
 * tree error popup, add federation system nodes whose status comes from their root, and flag
 * recording state on nodes.
 */
using CommonCustomControlLib.CustomTreeView;
using CommonLib;
using CommonLib.Channels;
using CommonMessageForms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using TreeNodeInfo = CommonCustomControlLib.CustomTreeView.NodeInfo;

namespace CommonModuleLib
{
    public partial class DeviceTreeCtrl : Control, IDisposable
    {
        /// <summary>
        /// Asks the user to confirm, then sends a Set__/ForceConnect request for one recorder. The
        /// Uuid comes from the first item of m_lstData whose runtime type is exactly Recorder, so
        /// subclasses do not match. The request carries the data center's recorder object with that
        /// Uuid, with Disable cleared.
        /// </summary>
        private void ForceConnect(List<BaseObj> m_lstData)
        {
            Screen curScreen = Screen.FromControl(m_parent);
            var form = new TwoBtnForm(Language.GetInstance().GetText("IDS_CMS_FORCE_CONNECT_TITLE"), MSG_IMAGE_TYPE.ALERT, MSG_FORM_TYPE.YES_NO, curScreen);
            // Turns literal backslash-n sequences in the resource string into real line breaks.
            form.MessageText = m_parent.Strings.str_ForceConnect.Replace("\\n", "\n");
            form.ShowDialog();
            // Only an OK result sends the request; any other way of closing the dialog does
            // nothing.
            if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                RequestObj pReqObj = new RequestObj();
                // This placeholder is what gets sent when no data center recorder matches the
                // chosen Uuid.
                CommonLib.Channels.Recorder pcrec = new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, 0);

                // Stays Guid.Empty if no item in m_lstData is a Recorder.
                Guid ifrecorGuid = Guid.Empty;
                for (int i = 0; i < m_lstData.Count; i++)
                {
                    if (m_lstData[i].GetType() == typeof(CommonLib.Channels.Recorder))
                    {
                        ifrecorGuid = (m_lstData[i] as CommonLib.Channels.Recorder).Uuid;
                        break;
                    }
                }

                var recList = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.RECORDER);
                for (int i = 0; i < recList.Count; i++)
                {
                    if ((recList[i] as CommonLib.Channels.Recorder).Uuid == ifrecorGuid)
                    {
                        pcrec = (recList[i] as CommonLib.Channels.Recorder);
                        break;
                    }
                }

                pcrec.Disable = false;
                pReqObj.m_lstData.Add(pcrec);
                pReqObj.m_nCommand = REQ_TYPE.Set__;
                pReqObj.m_nSubCommand = SUB_REQ_TYPE.ForceConnect;

                m_parent.Request(pReqObj);
            }
        }

        /// <summary>
        /// Builds a topmost warning box for errMsg and hands it to the shared SingletoneDialog
        /// under the key ERR_TREE_ERR instead of showing it modally here.
        /// </summary>
        private void ErrMsgPopup(string errMsg)
        {
            Screen curScreen = Screen.FromControl(m_parent);

            OneBtnForm messageForm = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.ALERT, curScreen);
            messageForm.MessageText = errMsg;
            messageForm.TopMost = true;

            var singleton = SingletoneDialog.Instance;
            singleton.Show(ref messageForm, "ERR_TREE_ERR");
        }

        /// <summary>
        /// Collects CAMERA nodes at or below treeNode, depth-first in child order. A camera node is
        /// returned alone, without searching its children. Example: a site holding camera A and a
        /// recorder with cameras B and C gives [A, B, C].
        /// </summary>
        private List<TreeNode> FindDeviceNode(TreeNode treeNode)
        {
            List<TreeNode> Devices = new List<TreeNode>();
            if (((TreeNodeInfo)treeNode.Tag).NodeType == NODETYPE.CAMERA)
            {
                Devices.Add(treeNode);
            }
            else
            {
                // A non-camera node with no children returns null rather than an empty list, and
                // the recursive call below drops it; outside callers must check for null.
                if (treeNode.Nodes.Count == 0) return null;
                for (int i = 0; i < treeNode.Nodes.Count; i++)
                {
                    if (((TreeNodeInfo)treeNode.Nodes[i].Tag).NodeType == NODETYPE.CAMERA)
                        Devices.Add(treeNode.Nodes[i]);
                    else
                    {
                        List<TreeNode> childDevices = FindDeviceNode(treeNode.Nodes[i]);
                        if (childDevices != null)
                            Devices.AddRange(childDevices);
                    }
                }
            }
            return Devices;
        }

        /// <summary>
        /// Appends every node's Tag to NodeInfoList depth-first, each node's descendants before the
        /// node itself, so the list holds the state of the whole tree before it is cleared.
        /// </summary>
        private void BackupNodeInfo(List<TreeNodeInfo> NodeInfoList, TreeNodeCollection Nodes)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Nodes.Count > 0)
                    BackupNodeInfo(NodeInfoList, Nodes[i].Nodes);
                NodeInfoList.Add(((TreeNodeInfo)Nodes[i].Tag));
            }
        }

        /// <summary>
        /// Puts saved tags back onto the matching nodes of a rebuilt tree, so
        /// Init_TreeNodeDictionary must have filled the dictionaries first. Entries with no
        /// matching node are skipped. Any exception, such as a UID or NodePID that Guid.Parse
        /// rejects, is logged and ends the loop, so later entries are not restored.
        /// </summary>
        private void RepresentNodeInfo(List<TreeNodeInfo> NodeInfoList)
        {
            try
            {
                for (int i = 0; i < NodeInfoList.Count; i++)
                {
                    TreeNode tmpNode = null;

                    // The lock covers only the dictionary lookups; the tag and check changes below
                    // run outside it.
                    lock (m_LockTreeDic)
                    {

                        if (NodeInfoList[i].NodeType == NODETYPE.SITE || NodeInfoList[i].NodeType == NODETYPE.PTZ_CAMERA || (int)NodeInfoList[i].NodeType == (int)NODETYPE.FIRE)
                        {
                            // SITE, PTZ_CAMERA and FIRE entries are found by their own UID.
                            m_dicSiteCameraNodes.TryGetValue(Guid.Parse(NodeInfoList[i].UID), out tmpNode);
                        }
                        else if (NodeInfoList[i].NodeType == NODETYPE.CAMERA)
                        {
                            // CAMERA entries use the two-level device table: first the UID, then
                            // the saved NodePID as the parent key.
                            Dictionary<Guid, TreeNode> treeNodeParentLink = null;
                            m_dicDeviceNoedsDic.TryGetValue(Guid.Parse(NodeInfoList[i].UID), out treeNodeParentLink);
                            if (treeNodeParentLink != null)
                            {
                                treeNodeParentLink.TryGetValue(Guid.Parse(NodeInfoList[i].NodePID), out tmpNode);
                            }
                        }
                    }

                    if (tmpNode == null)
                        continue;
                    // If either the saved tag or the new tag is BROKENCAMERA or UNAUTHORIZED, the
                    // node keeps its freshly built tag and check state.
                    if (((TreeNodeInfo)tmpNode.Tag).NodeStatus == NODESTATUS.BROKENCAMERA || NodeInfoList[i].NodeStatus == NODESTATUS.BROKENCAMERA || ((TreeNodeInfo)tmpNode.Tag).NodeStatus == NODESTATUS.UNAUTHORIZED || NodeInfoList[i].NodeStatus == NODESTATUS.UNAUTHORIZED)
                    {
                        continue;
                    }
                    else
                    {
                        // The whole saved tag replaces the new one, so every saved field is
                        // carried over, not just the check state.
                        tmpNode.Tag = NodeInfoList[i];
                        // Only a true Authority sets the check; a false one leaves the new node's
                        // check as built.
                        if (NodeInfoList[i].Authority)
                        {
                            // AfterCheckDisable is true only during this Checked assignment and is
                            // cleared right after it.
                            AfterCheckDisable = true;
                            tmpNode.Checked = true;
                            AfterCheckDisable = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("[EXCEPTION] Msg: " + e.Message + " \n Trace: " + e.StackTrace);
            }
        }

        private void ClearTree()
        {
            // Each link is checked for null so this can run before the parent's tree view exists;
            // an empty collection is left alone.
            if (m_parent != null && m_parent.CustomDeviceTreeview != null && m_parent.CustomDeviceTreeview.treeView != null && m_parent.CustomDeviceTreeview.treeView.Nodes != null && m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
                m_parent.CustomDeviceTreeview.treeView.Nodes.Clear();

        }

        /// <summary>
        /// Object_info and Event_Type are not read; the tree is always rebuilt from the first
        /// SITE_TABLE configuration.
        /// </summary>
        public void Add_Object_Tree(List<BaseObj> Object_info, EVENT_TYPE Event_Type)
        {
            List<TreeNodeInfo> NodeInfoList = new List<TreeNodeInfo>();
            // The tags are taken before clearing because ClearTree drops the nodes whose tags
            // RepresentNodeInfo needs later.
            BackupNodeInfo(NodeInfoList, m_parent.CustomDeviceTreeview.treeView.Nodes);

            // Clear
            var config = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.SITE_TABLE);

            if (config.Count > 0)
            {
                ClearTree();
            }
            // The dictionaries are cleared even when the tree is not. With an empty SITE_TABLE
            // list the method returns at the next check, leaving the old nodes without index
            // entries.
            lock (m_LockTreeDic)
            {
                m_dicSiteCameraNodes.Clear();
                m_dicDeviceNoedsDic.Clear();
            }

            List<BaseConfig> configs = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.SITE_TABLE);


            if (configs == null || configs.Count == 0)
                return;

            List<BaseUnit> sites = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.SITE);
            Site topSite = null;
            if (sites != null && sites.Count > 0)
            {
                // The top of the site hierarchy is looked up from the first site channel's Uuid.
                topSite = (m_parent.m_DataCenter.GetTopSite(sites[0].Uuid) as Site);
            }

            SiteTable st = m_parent.m_DataCenter.GetSiteTable(configs[0].Uuid);
            if (st == null)
                return;
            List<SiteTable.ChannelNode> source = st.List;

            // If there is no top site, or it is not in the site table's list, no nodes are added,
            // but the empty tree is still reindexed and recounted below.
            if (topSite != null)
            {
                var top = source.Find(ch => ch.m_Uuid == topSite.Uuid);
                if (top != null)
                {
                    // m_dicAssignInfoOrg is rebuilt only when a top site is found; otherwise its
                    // old entries stay.
                    m_dicAssignInfoOrg.Clear();
                    lock (treeUpdateInfoLocker)
                    {
                        Init_AssignDictionary(new List<SiteTable.ChannelNode>() { top });
                    }
                    AddTreeNode(new List<SiteTable.ChannelNode>() { top });
                }
            }

            // Must run before RepresentNodeInfo, whose lookups use the dictionaries it fills.
            Init_TreeNodeDictionary();
            RepresentNodeInfo(NodeInfoList);
            // Init_TreeNodeDictionary counted checks before the saved checks were restored, so the
            // count is reset and taken again from the final tree.
            nTotal_CheckedCamera = 0;
            Refresh_nTotal_CheckedCamera(m_parent.CustomDeviceTreeview.treeView.Nodes);

        }
        /// <summary>
        /// Fills m_dicAssignInfoOrg with one NodeInfo per site, per recorder under a site and per
        /// camera, keyed by a Dickey of the item's own Guid and its parent Guid. An existing key
        /// keeps its first entry. Only SITE items in childNodes are handled, cameras come from a
        /// site's direct children, and the method recurses when any child is a site. Example:
        /// camera C on recorder R listed under sites S1 and S2 adds recorder keys (R,S1) and (R,S2)
        /// but only one camera key (C,R), whose m_nPPID stays S1.
        /// </summary>
        public void Init_AssignDictionary(List<SiteTable.ChannelNode> childNodes)
        {
            foreach (SiteTable.ChannelNode node in childNodes)
            {
                if (node.m_nChannelType == CHANNEL_TYPE.SITE)
                {
                    // A site Uuid that the data center does not return as a Site is skipped, and
                    // so is its whole subtree.
                    var siteUnit = m_parent.m_DataCenter.GetChannel(node.m_Uuid) as Site;
                    if (siteUnit == null)
                    {
                        continue;
                    }
                    Guid siteUuid = siteUnit.Uuid;
                    Guid parentUuid = siteUnit.ParentUuid;
                    Dickey siteDickey = new Dickey();
                    siteDickey.m_nUID = siteUuid;
                    siteDickey.m_nPID = parentUuid;
                    NodeInfo siteTag = new NodeInfo();
                    siteTag.m_ChannelType = CHANNEL_TYPE.SITE;
                    siteTag.m_UpdateCmd = UpdateCmd.NONE;
                    siteTag.m_nUID = siteUuid; //server Uuid
                    siteTag.m_nPID = parentUuid; //Parent Control Uuid
                    siteTag.m_nPPID = Guid.Empty; //Not Use
                    if (!m_dicAssignInfoOrg.ContainsKey(siteDickey))
                        m_dicAssignInfoOrg.Add(siteDickey, siteTag);
                    Dictionary<Dickey, NodeInfo> treeDictionary = new Dictionary<Dickey, NodeInfo>();
                    foreach (var child in node.m_lstChild)
                    {
                        // CAMERA_COLLECT children count as cameras only in POS search mode.
                        if (child.m_nChannelType == CHANNEL_TYPE.CAMERA || (m_parent.nSearchMode == SEARCH_MODE.POS && child.m_nChannelType == CHANNEL_TYPE.CAMERA_COLLECT))
                        {
                            var recorder = m_parent.m_DataCenter.GetParentChannel(child.m_Uuid);
                            var camera = m_parent.m_DataCenter.GetChannel(child.m_Uuid);
                            // The recorder comes from the data center parent of the camera; a
                            // camera whose recorder is not found is skipped.
                            if (recorder == null)
                                continue;
                            Guid recorderUid = recorder.Uuid;
                            Guid cameraUid = child.m_Uuid;
                            UInt32 seqNo = 0;
                            Dickey recorderDickey = new Dickey();
                            recorderDickey.m_nUID = recorderUid;
                            // The recorder key uses the site the camera is listed under, so one
                            // recorder shared by several sites gets one entry per site.
                            recorderDickey.m_nPID = child.m_LParentUuid;
                            NodeInfo recorderTag = new NodeInfo();
                            recorderTag.m_ChannelType = CHANNEL_TYPE.RECORDER;
                            recorderTag.m_UpdateCmd = UpdateCmd.NONE;
                            recorderTag.m_nUID = recorderUid; //server Uuid
                            recorderTag.m_nPID = child.m_LParentUuid; //Parent Control Uuid
                            recorderTag.m_nPPID = Guid.Empty; //Not Use
                            if (recorder != null)
                            {
                                recorderTag.CreateTime = recorder.CreateTime;
                            }
                            if (!m_dicAssignInfoOrg.ContainsKey(recorderDickey))
                                m_dicAssignInfoOrg.Add(recorderDickey, recorderTag);

                            Dickey cameraDickey = new Dickey();
                            cameraDickey.m_nUID = cameraUid;
                            // The camera key holds the recorder, not the site, as its parent.
                            cameraDickey.m_nPID = recorderUid;
                            NodeInfo cameraTag = new NodeInfo();
                            cameraTag.m_ChannelType = child.m_nChannelType;
                            cameraTag.m_UpdateCmd = UpdateCmd.NONE;
                            cameraTag.m_nUID = cameraUid; //server Uuid
                            cameraTag.m_nPID = recorderUid; //Parent Control Uuid
                            cameraTag.m_nPPID = child.m_LParentUuid;
                            cameraTag.m_nLV = seqNo; //Not Use
                            if (camera != null)
                            {
                                cameraTag.CreateTime = camera.CreateTime;
                            }
                            if (!m_dicAssignInfoOrg.ContainsKey(cameraDickey))
                                m_dicAssignInfoOrg.Add(cameraDickey, cameraTag);
                        }
                    }
                    var siteChild = node.m_lstChild.FindAll(ch => ch.m_nChannelType == CHANNEL_TYPE.SITE);
                    if (siteChild != null && siteChild.Count != 0)
                    {
                        // The whole child list is passed, and the type check at the top of the
                        // loop passes over its non-site items.
                        Init_AssignDictionary(node.m_lstChild);
                    }
                }
            }
        }

        bool IsFederationConfigured()
        {
            return false;
        }

        /// <summary>
        /// Finds the node a site should hang under: the node named by site.ParentUuid inside the
        /// site's system node. If that parent is not found, it returns the system node matches
        /// themselves, and it returns null when no system node exists.
        /// </summary>
        TreeNode[] FindSiteParentNode(Site site)
        {
            TreeNode[] parent = null;
            TreeNode[] nodeSystem = null;
            // With an empty SystemGuid, the system node comes from the federation unit the data
            // center returns for Guid.Empty, if there is one.
            if (site.SystemGuid == Guid.Empty)
            {
                var systemNode = m_parent.m_DataCenter.GetFederationUnit(site.SystemGuid) as FederationSiteInfo;
                if (systemNode != null)
                {
                    nodeSystem = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(systemNode.Uuid.ToString(), true);
                }
            }
            else
                nodeSystem = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(site.SystemGuid.ToString(), true);
            if (nodeSystem != null && nodeSystem.Length > 0)
            {
                // Nodes.Find with true searches all descendants by node Name, which holds a Guid
                // string.
                parent = nodeSystem[0].Nodes.Find(site.ParentUuid.ToString(), true);
            }
            if (parent == null || parent.Length == 0)
            {
                parent = nodeSystem;
            }
            return parent;
        }

        /// <summary>
        /// Creates a SYSTEM node for a federation unit and attaches it under the node named by its
        /// ParentUuid. If that node is missing and ParentUuid is not empty, the parent unit is
        /// fetched and added first by recursion, so a missing chain of systems is built upward. A
        /// unit with an empty ParentUuid, or one whose parent the data center does not return, ends
        /// up at the root.
        /// </summary>
        TreeNode AddSystemNode(FederationSiteInfo federationSiteInfo)
        {
            if (federationSiteInfo == null)
                return null;
            else
            {
                TreeNode newNode = new TreeNode("System:" + federationSiteInfo.Uuid.ToString());
                // The constructor text is replaced by the unit's Name, and Name holds the Uuid
                // string that Find searches by.
                newNode.Text = federationSiteInfo.Name;
                newNode.Name = federationSiteInfo.Uuid.ToString();
                // Fields not set here keep their zero values.
                TreeNodeInfo siteTag = new TreeNodeInfo();
                siteTag.NodeType = NODETYPE.SYSTEM;
                siteTag.NodeStatus = GetFedetationSiteStatus(federationSiteInfo);
                siteTag.NodeOvered = false;
                siteTag.NodeOnTile = false;
                siteTag.UID = federationSiteInfo.Uuid.ToString();
                newNode.Tag = siteTag;
                TreeNode[] nodes = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(federationSiteInfo.ParentUuid.ToString(), true);
                if (nodes != null && nodes.Length > 0)
                {
                    nodes[0].Nodes.Add(newNode);
                }
                else
                {
                    TreeNode parent = null;
                    if (federationSiteInfo.ParentUuid != Guid.Empty && (nodes == null || nodes.Length == 0))
                    {
                        FederationSiteInfo unitSys = (FederationSiteInfo)m_parent.m_DataCenter.GetFederationUnit(federationSiteInfo.ParentUuid);
                        parent = AddSystemNode(unitSys);
                    }
                    if (parent != null)
                    {
                        parent.Nodes.Add(newNode);
                    }
                    else
                    {
                        m_parent.CustomDeviceTreeview.treeView.Nodes.Add(newNode);
                    }
                }
                return newNode;
            }
        }

        /// <summary>
        /// A unit's status comes from the root of its federation chain, found by following
        /// ParentUuid up to a unit whose ParentUuid is empty. The result is SYNCFAIL if that root's
        /// last sync failed and DISESTABLISHED otherwise; a null unit or an empty Uuid also gives
        /// DISESTABLISHED. Example: a child of a root whose lastSyncStatus is false shows SYNCFAIL.
        /// </summary>
        NODESTATUS GetFedetationSiteStatus(FederationSiteInfo federationSiteInfo)
        {
            NODESTATUS status = NODESTATUS.DISESTABLISHED;
            if (federationSiteInfo != null && federationSiteInfo.Uuid != Guid.Empty)
            {
                if (federationSiteInfo.ParentUuid == Guid.Empty)
                {
                    if (!federationSiteInfo.syncObj.lastSyncStatus)
                    {
                        status = NODESTATUS.SYNCFAIL;

                    }
                }
                else
                {
                    FederationSiteInfo parentSys = (FederationSiteInfo)m_parent.m_DataCenter.GetFederationUnit(federationSiteInfo.ParentUuid);
                    status = GetFedetationSiteStatus(parentSys);
                }
            }
            return status;
        }

        /// <summary>
        /// TreeNode Dictionary 초기화
        /// </summary>
        void Init_TreeNodeDictionary()
        {
            // A C# lock is reentrant, so the nested lock on the same object in the recursive
            // overload does not block this thread.
            lock (m_LockTreeDic)
            {
                // Reset here because the recursive pass below adds to it.
                nTotal_CheckedCamera = 0;
                m_dicSiteCameraNodes.Clear();
                m_dicDeviceNoedsDic.Clear();
                Init_TreeNodeDictionary(m_parent.CustomDeviceTreeview.treeView.Nodes);
            }
        }

        /// <summary>
        /// Node.Name must parse as a Guid for every node, or Guid.Parse throws. Device nodes also
        /// need a parent node with a Guid name.
        /// </summary>
        void Init_TreeNodeDictionary(TreeNodeCollection Nodes)
        {
            // Children are indexed before their parent, and when a Guid is seen twice in
            // m_dicSiteCameraNodes, the first node visited in this order is kept.
            for (int i = 0; i < Nodes.Count; i++)
            {
                TreeNode node = Nodes[i];
                if (node.Nodes.Count > 0)
                {
                    Init_TreeNodeDictionary(node.Nodes);
                }

                // Nodes of types other than those tested below and DEVICE are neither indexed nor
                // counted.
                TreeNodeInfo nodeInfo = (TreeNodeInfo)node.Tag;
                // SYSTEM nodes are indexed for lookup but not counted as checked cameras; sites,
                // cameras, PTZ and FIRE nodes are counted when checked. Devices are indexed by site.
                if ((int)nodeInfo.NodeType == (int)NODETYPE.SYSTEM || nodeInfo.NodeType == NODETYPE.SITE || nodeInfo.NodeType == NODETYPE.CAMERA || nodeInfo.NodeType == NODETYPE.PTZ_CAMERA || (int)nodeInfo.NodeType == (int)NODETYPE.FIRE)
                {
                    if (!((int)nodeInfo.NodeType == (int)NODETYPE.SYSTEM))
                    {
                        if (node.Checked)
                            nTotal_CheckedCamera++;
                    }
                    if (!m_dicSiteCameraNodes.ContainsKey(Guid.Parse(node.Name)))
                        m_dicSiteCameraNodes.Add(Guid.Parse(node.Name), node);
                }
                else if (nodeInfo.NodeType == NODETYPE.DEVICE)
                {
                    // m_dicDeviceNoedsDic maps a device Guid to a table from parent-node Guid to
                    // node. Example: device D under sites S1 and S2 gives D mapped to {S1: node1,
                    // S2: node2}.
                    Dictionary<Guid, TreeNode> treeNodeParentLink = null;

                    lock (m_LockTreeDic)
                    {
                        m_dicDeviceNoedsDic.TryGetValue(Guid.Parse(node.Name), out treeNodeParentLink);

                        if (treeNodeParentLink == null)
                        {
                            treeNodeParentLink = new Dictionary<Guid, TreeNode>();
                            treeNodeParentLink.Add(Guid.Parse(node.Parent.Name), node);
                            m_dicDeviceNoedsDic.Add(Guid.Parse(node.Name), treeNodeParentLink);
                        }
                        else
                        {
                            // A device seen again under the same site keeps its first node.
                            if (!treeNodeParentLink.ContainsKey(Guid.Parse(node.Parent.Name)))
                                treeNodeParentLink.Add(Guid.Parse(node.Parent.Name), node);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// On RECORD_START, sets NowRecording on the first node whose Name equals the event Uuid,
        /// and on RECORD_STOP clears it. Other commands are ignored, and further nodes with the
        /// same name are left unchanged.
        /// </summary>
        void UpdateRecStatus(CommonLib.EventObj EvtObj)
        {
            try
            {
                if (m_parent.CustomDeviceTreeview.treeView != null && m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
                {
                    var nodes = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(EvtObj.m_Uuid.ToString(), true);
                    if (nodes.Length > 0)
                    {
                        TreeNodeInfo nodeInfo;
                        if (EvtObj.m_nCommand == EVENT_TYPE.RECORD_START)
                        {
                            nodeInfo = ((TreeNodeInfo)nodes[0].Tag);
                            nodeInfo.NowRecording = true;
                            // The tag is written back so the change holds whether TreeNodeInfo is
                            // a class or a struct.
                            nodes[0].Tag = nodeInfo;
                        }
                        else if (EvtObj.m_nCommand == EVENT_TYPE.RECORD_STOP)
                        {
                            nodeInfo = ((TreeNodeInfo)nodes[0].Tag);
                            nodeInfo.NowRecording = false;
                            nodes[0].Tag = nodeInfo;
                        }
                    }
                }
            }
            catch (InvalidOperationException ioex)
            {
                // Only InvalidOperationException is caught and logged here; other exceptions reach
                // the caller.
                System.Diagnostics.Trace.WriteLine(ioex.Message);
            }
        }
    }
}
