/*
 * Gathers authorised device and camera nodes from the device tree, releases authority on recorders
 * and cameras, and turns a dragged tree node into a media request. GetAuthoritedNodes reads the
 * site and device node dictionaries under m_LockTreeDic, while the release methods walk the
 * TreeView's own nodes, uncheck them and call Request_Authority. Cancel_DeviceAuthority is shared
 * by the list cancel and the media gateway change, and the gateway change refreshes the timeline
 * once after all devices. On a drag, the selected node is tested as recorder, camera and site in
 * that order, and the matching Make_RequestObj overload fills m_lstData with second-stream
 * MediaReq entries before DoDragDrop; in event setting mode the object goes to a delegate instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


using System.Diagnostics;


using CommonCustomControlLib.CustomTreeView;
using TreeNodeInfo = CommonCustomControlLib.CustomTreeView.NodeInfo;
using CommonLib;
using CommonLib.Channels;


namespace CommonModuleLib {
    public partial class DeviceTreeCtrl : System.Windows.Forms.Control, System.IDisposable {

        #region GetAuthoritedNodes
        /// <summary>
        /// In POS mode the list holds new TreeNode copies with "Camera" children named by camera
        /// UUID; in every other mode it holds the tree's own device nodes. Any exception is traced
        /// and the nodes gathered so far are returned, so a partial list is possible.
        /// </summary>
        public List<TreeNode> GetAuthoritedNodes() {
            List<TreeNode> listNode = new List<TreeNode>();

            try {
                // POS mode pairs recorders with the POS camera entries of the POS integration
                // configuration.
                if (m_parent.nSearchMode == SEARCH_MODE.POS) {
                    lock (m_LockTreeDic) {

                        List<BaseConfig> clist = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.POIntegration);

                        // With no POS integration configuration there is nothing to pair with, so
                        // an empty list comes back.
                        if (clist == null || clist.Count == 0) return listNode;

                        // Only the first configuration's site table is read; its List holds the
                        // POS camera entries matched below.
                        SiteTable table = m_parent.m_DataCenter.GetSiteTable(clist[0].Uuid);
                        List<SiteTable.ChannelNode> POSCameraList = table.List;

                        // m_dicDeviceNoedsDic maps a site key to that site's device nodes keyed by
                        // GUID; kvpSite.Key is later compared with an EPOS entry's NodePID.
                        foreach (KeyValuePair<Guid, Dictionary<Guid, TreeNode>> kvpSite in m_dicDeviceNoedsDic) {
                            using (Dictionary<Guid, TreeNode>.Enumerator ConverterEnum = kvpSite.Value.GetEnumerator()) {
                                while (ConverterEnum.MoveNext()) {
                                    var tt = ConverterEnum.Current;

                                    TreeNodeInfo dicValInfo = tt.Value.Tag as TreeNodeInfo;

                                    // Each node's UID must parse as a GUID, or the outer catch
                                    // ends the whole scan; nodes whose channel is not a Recorder
                                    // are skipped before either branch.
                                    Recorder FindObj = m_parent.m_DataCenter.GetChannel(Guid.Parse(dicValInfo.UID)) as Recorder;
                                    if (FindObj == null) continue;

                                    // An authorised recorder becomes a detached copy keeping Text,
                                    // Name and Checked, so the caller can change it without
                                    // touching the tree.
                                    if (dicValInfo.NodeType == NODETYPE.RECORDER && dicValInfo.Authority) {

                                        TreeNode parent = new TreeNode(tt.Value.Text);
                                        parent.Name = tt.Value.Name;
                                        parent.Checked = tt.Value.Checked;

                                        // Every site-table entry whose m_Uuid equals the
                                        // recorder's PO_Camera_Uuid becomes a checked "Camera"
                                        // child; repeated entries in the table give repeated
                                        // children.
                                        List<SiteTable.ChannelNode> FindPOSCameraList = POSCameraList.FindAll(delegate(SiteTable.ChannelNode posCamera) {
                                            return posCamera.m_Uuid == FindObj.PO_Camera_Uuid;
                                        });

                                        if (FindPOSCameraList != null) {
                                            foreach (SiteTable.ChannelNode FindNode in FindPOSCameraList) {
                                                TreeNode POSCamera = new TreeNode("Camera");
                                                POSCamera.Name = FindNode.m_Uuid.ToString();
                                                POSCamera.Checked = true;
                                                parent.Nodes.Add(POSCamera);
                                            }
                                        }

                                        listNode.Add(parent);
                                        continue;
                                    }
                                    else if (FindObj.RecorderType == RECORDER_TYPE.EPOS) {
                                        // The lock is already held by this thread, and C# lock is
                                        // re-entrant, so this nested lock does not block.
                                        lock (m_LockTreeDic) {
                                            foreach (KeyValuePair<Guid, TreeNode> kvpSiteEpos in m_dicSiteCameraNodes) {

                                                TreeNodeInfo eposNodeInfo = kvpSiteEpos.Value.Tag as TreeNodeInfo;
                                                // Only authorised non-site entries whose NodePID
                                                // equals the current site key contribute.
                                                if (eposNodeInfo.NodeType != NODETYPE.SITE && eposNodeInfo.Authority == true) {  //epos
                                                    if (kvpSite.Key == Guid.Parse(eposNodeInfo.NodePID)) {
                                                        // Whether an unchecked node is already collected
                                                        // decides the path: with none, copies of the site's
                                                        // device nodes are added with cameras; with one, the
                                                        // cameras go onto the first list entry.
                                                        TreeNode eposParent = listNode.Find(delegate(TreeNode parent) {
                                                            return parent.Checked == false;
                                                        });

                                                        if (eposParent == null) {
                                                            Dictionary<Guid, TreeNode> kvpEposDic = new Dictionary<Guid, TreeNode>();
                                                            // The dictionary created above is replaced by
                                                            // TryGetValue's out value; when the site key is
                                                            // missing nothing is added.
                                                            bool bgetValue = m_dicDeviceNoedsDic.TryGetValue(Guid.Parse(eposNodeInfo.NodePID), out kvpEposDic);

                                                            if (bgetValue) {
                                                                foreach (KeyValuePair<Guid, TreeNode> kvpCameraData in kvpEposDic) {
                                                                    // Every device node of the site gets a copy, and
                                                                    // each copy gets the full camera list of this EPOS
                                                                    // entry; e.g. two device nodes and three cameras
                                                                    // give two parents with three "Camera" children
                                                                    // each.
                                                                    TreeNode parent = new TreeNode(kvpCameraData.Value.Text);
                                                                    parent.Name = kvpCameraData.Value.Name;
                                                                    parent.Checked = kvpCameraData.Value.Checked;

                                                                    Epos EposObj = m_parent.m_DataCenter.GetChannel(Guid.Parse(eposNodeInfo.UID)) as Epos;

                                                                    if (EposObj != null) {
                                                                        foreach (var Camera in EposObj.m_lstCameraGuid) {
                                                                            Guid item = Camera;

                                                                            TreeNode POSCamera = new TreeNode("Camera");
                                                                            POSCamera.Name = item.ToString();
                                                                            POSCamera.Checked = true;
                                                                            parent.Nodes.Add(POSCamera);
                                                                        }
                                                                    }
                                                                    listNode.Add(parent);
                                                                }
                                                            }
                                                        }
                                                        else {
                                                            Epos EposObj = m_parent.m_DataCenter.GetChannel(Guid.Parse(eposNodeInfo.UID)) as Epos;

                                                            if (EposObj != null) {
                                                                foreach (var Camera in EposObj.m_lstCameraGuid) {
                                                                    Guid item = Camera;

                                                                    TreeNode POSCamera = new TreeNode("Camera");
                                                                    POSCamera.Name = item.ToString();
                                                                    POSCamera.Checked = true;
                                                                    // Cameras are appended to listNode[0], the first
                                                                    // collected node; the list is non-empty here because
                                                                    // eposParent was found in it.
                                                                    listNode[0].Nodes.Add(POSCamera);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else {
                    //other search mode
                    lock (m_LockTreeDic) {
                        // Outside POS mode, each authorised, non-site entry of
                        // m_dicSiteCameraNodes names through NodePID the site whose device nodes
                        // are added.
                        using (Dictionary<Guid, TreeNode>.Enumerator CameraConvertEnum = m_dicSiteCameraNodes.GetEnumerator()) {
                            while (CameraConvertEnum.MoveNext()) {
                                var dicVal = CameraConvertEnum.Current;

                                if ((((TreeNodeInfo)dicVal.Value.Tag).NodeType == NODETYPE.SITE)
                                    || ((TreeNodeInfo)dicVal.Value.Tag).Authority == false) continue;

                                // While any unchecked node is already collected, later authorised
                                // nodes add nothing, and a node already collected is not added
                                // again.
                                TreeNode eposParent = listNode.Find(delegate(TreeNode parentNode) {
                                    return parentNode.Checked == false;
                                });

                                if (eposParent == null) {//Height Node가 없다면
                                    Dictionary<Guid, TreeNode> kvpDic = new Dictionary<Guid, TreeNode>();
                                    // NodePID must parse as a GUID; a site key missing from
                                    // m_dicDeviceNoedsDic adds nothing.
                                    bool bgetValue = m_dicDeviceNoedsDic.TryGetValue(Guid.Parse((dicVal.Value.Tag as TreeNodeInfo).NodePID), out kvpDic);
                                    if (bgetValue) {
                                        foreach (KeyValuePair<Guid, TreeNode> kvpData in kvpDic) {
                                            // These are the tree's own TreeNode objects, not
                                            // copies, so a caller changing them changes the
                                            // displayed tree.
                                            if (!listNode.Contains(kvpData.Value)) listNode.Add(kvpData.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e) {
                // The trace carries message and stack trace; the nodes gathered so far are
                // returned instead of rethrowing.
                Trace.WriteLine("[EXCEPTION] GetAuthoritedNodes() : " + e.Message + "\n Locate: " + e.StackTrace);

                return listNode;
            }

            return listNode;
        }
        #endregion

        #region Cancel_DeviceListAuthority
        /// <summary>
        /// Only entries whose runtime type is exactly Recorder are cancelled; subclasses of
        /// Recorder and other object types are passed over, and a null list does nothing.
        /// </summary>
        public void Cancel_DeviceListAuthority(List<BaseObj> ObjectList) {
            if (ObjectList == null) return;

            for (int i = 0; i < ObjectList.Count; i++) {
                if (ObjectList[i].GetType() == typeof(Recorder)) {
                    Cancel_DeviceAuthority(((Recorder)ObjectList[i]).Uuid);
                }
            }
        }

        /// <summary>
        /// Unchecks every node in the whole tree whose Name equals the device GUID string, clears
        /// its Authority flag and passes any children to CheckChildrenNodes. AfterCheckDisable is
        /// raised first and lowered both on the early return and inside the loop.
        /// </summary>
        private void Cancel_DeviceAuthority(Guid DeviceUID) {
            AfterCheckDisable = true;

            // Nodes.Find with true searches all levels by node Name, so a device shown under
            // several parents is found at each place.
            TreeNode[] Found_NodeArr = ((TreeView)m_parent.CustomDeviceTreeview.treeView).Nodes.Find(DeviceUID.ToString(), true);
            if (Found_NodeArr.Length <= 0) {
                AfterCheckDisable = false;
                return;
            }

            for (int i = 0; i < Found_NodeArr.Length; i++) {
                TreeNode TargetNode = Found_NodeArr[i];
                TargetNode.Checked = false;

                TreeNodeInfo Changed_Info = (TreeNodeInfo)TargetNode.Tag;
                Changed_Info.Authority = false;
                // The edited info is written back to Tag before the children are processed.
                TargetNode.Tag = Changed_Info;

                if (TargetNode.Nodes.Count > 0) CheckChildrenNodes(TargetNode.Nodes, false, false, 0);

                AfterCheckDisable = false;
            }
        }
        #endregion


        #region ctor/dtor
        /// <summary>
        /// Clearing the field after disposing keeps a repeated Disposed event from disposing the
        /// find form twice.
        /// </summary>
        private void CustomDeviceTreeview_Disposed(object sender, EventArgs e) {
            if (FindObjectForm != null) {
                FindObjectForm.Dispose();
                FindObjectForm = null;
            }
        }
        #endregion

        public void InitTotalDeviceAuthoCount() {
            m_nTotal_DeviceAuthoCount = 0;
        }

        /// <summary>
        /// Walks depth-first, releasing children before their parent, and sends one
        /// Request_Authority per authorised recorder or live camera node, lowering
        /// nTotal_CheckedCamera by one per request. Any exception, such as a Name that is not a
        /// GUID, is swallowed and ends the walk where it stands, leaving earlier requests sent and
        /// later nodes untouched.
        /// </summary>
        public void ReleaseAllDevcieAuthority(TreeNodeCollection Nodes) {
            try {
                for (int i = 0; i < Nodes.Count; i++) {
                    if (Nodes[i].Nodes.Count > 0)
                        ReleaseAllDevcieAuthority(Nodes[i].Nodes);

                    if (((TreeNodeInfo)Nodes[i].Tag).NodeType == NODETYPE.RECORDER) {
                        if (((TreeNodeInfo)Nodes[i].Tag).Authority) {
                            // The site GUID comes from GetParentSiteNodeUID; the recorder's own
                            // GUID fills both the first and fourth arguments, and the second is
                            // its Authority, true in this branch.
                            Guid parentUID = GetParentSiteNodeUID(Nodes[i]);
                            Request_Authority(Guid.Parse(Nodes[i].Name), ((TreeNodeInfo)Nodes[i].Tag).Authority, false, Guid.Parse(Nodes[i].Name), parentUID);
                            nTotal_CheckedCamera--;
                        }
                    }
                    else if (((TreeNodeInfo)Nodes[i].Tag).NodeType == NODETYPE.LIVE_CAMERA || ((TreeNodeInfo)Nodes[i].Tag).NodeType == NODETYPE.VMD_LIVE_CAMERA) {
                        if (((TreeNodeInfo)Nodes[i].Tag).Authority) {
                            Guid parentUID = GetParentSiteNodeUID(Nodes[i]);
                            // For a camera the first argument is its parent node's GUID and the
                            // fourth is the camera's own GUID, so the camera must sit under a node
                            // whose Name is a GUID.
                            Request_Authority(Guid.Parse(Nodes[i].Parent.Name), ((TreeNodeInfo)Nodes[i].Tag).Authority, false, Guid.Parse(Nodes[i].Name), parentUID);
                            nTotal_CheckedCamera--;
                        }
                    }
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// For each device in the media gateway change, its tree nodes are unchecked and their
        /// authority cleared, then one Request_Authority with false is sent per node found. A null
        /// argument does nothing, not even the timeline refresh.
        /// </summary>
        public void ReleaseDevcieAuthorityByChangeMediaGate(CommonLib.Control.ChangeMediagatewayInfo MgInfo) {
            if (MgInfo != null) {
                foreach (CommonLib.Control.ChangeMediagatewayInfo.DeviceInfo device in MgInfo.ltDevice) {
                    this.Cancel_DeviceAuthority(device.m_DeviceUuid);

                    //not exist -> controller or mediaserver처럼 device하위에 있지 않은 camera는 여기서 잡지 못 한다.
                    TreeNode[] found_NodeArr = ((TreeView)m_parent.CustomDeviceTreeview.treeView).Nodes.Find(device.m_DeviceUuid.ToString(), true);
                    foreach (TreeNode node in found_NodeArr) {
                        //get siteuid
                        Guid siteUID = Guid.Empty;
                        // A root-level node has no parent, so Guid.Empty is sent as the site;
                        // otherwise the parent's Name must parse as a GUID.
                        if (node.Parent != null)
                            siteUID = Guid.Parse(node.Parent.Name);

                        //set request
                        Request_Authority(device.m_DeviceUuid, false, false, device.m_DeviceUuid, siteUID);
                    }
                }

                // The timeline is refreshed once, after all devices, with the current search mode.
                m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
            }
        }

        /// <summary>
        /// Unchecks authorised nodes the given search mode cannot use, then descends into children.
        /// ONLINE, SEARCHMODE_EX and POS change nothing at any level, and modes absent from the
        /// switch also change nothing.
        /// </summary>
        public void ReleaseDevcieAuthorityBySearchMode(SEARCH_MODE SearchMode, TreeNodeCollection Nodes) {
            foreach (TreeNode node in Nodes) {
                switch (SearchMode) {
                    case SEARCH_MODE.ONLINE:
                    case SEARCH_MODE.SEARCHMODE_EX:
                    case SEARCH_MODE.POS:
                        break;
                    case SEARCH_MODE.MOTION:
                        if (((TreeNodeInfo)node.Tag).NodeType == NODETYPE.RECORDER) {
                            Recorder Rinfo = null;
                            // The exact type test GetType() == typeof(Recorder) leaves Rinfo null
                            // for a derived recorder type.
                            BaseUnit Binfo = m_parent.m_DataCenter.GetChannel(Guid.Parse(node.Name));
                            if (Binfo != null && Binfo.GetType() == typeof(CommonLib.Channels.Recorder)) {
                                Rinfo = (CommonLib.Channels.Recorder)Binfo;
                            }

                            // In motion mode only MP7 recorders are touched: their authorised
                            // children and the recorder itself are unchecked, while any other
                            // recorder, or a node without a Recorder channel, stays as it is. This
                            // break leaves only the switch, so the children are still visited
                            // below.
                            if (Rinfo == null || Rinfo.RecorderType != RECORDER_TYPE.MP7) {
                                break;
                            }

                            for (int i = 0; i < node.Nodes.Count; i++) {
                                if (((TreeNodeInfo)node.Nodes[i].Tag).Authority) node.Nodes[i].Checked = false;
                            }
                            if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                        }
                        break;
                    case SEARCH_MODE.SMART:
                    case SEARCH_MODE.VIDEO_SUMMARY:
                    case SEARCH_MODE.HEATMAP:
                        //smart/video_summary/heatmap mode에서는 해당 모드처리가 가능한 mp7과 camera만 활성화시킨다.
                        if (((TreeNodeInfo)node.Tag).NodeType == NODETYPE.RECORDER) {
                            Recorder Rinfo = null;
                            BaseUnit Binfo = m_parent.m_DataCenter.GetChannel(Guid.Parse(node.Name));
                            if (Binfo != null && Binfo.GetType() == typeof(CommonLib.Channels.Recorder)) {
                                Rinfo = (CommonLib.Channels.Recorder)Binfo;
                            }

                            if (SearchMode == SEARCH_MODE.SMART) {
                                // (Capability & flag) != flag holds when the bit is absent; e.g. a
                                // recorder with only HEATMAP_ANALYSIS set fails the SMART test
                                // and, if authorised, is unchecked. A node without a Recorder
                                // channel keeps its state.
                                if (Rinfo != null && ((Rinfo.Capability & CommonLib.RecorderCapa.SMART_ANALYSIS) != CommonLib.RecorderCapa.SMART_ANALYSIS)) {
                                    if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                                }
                            }
                            else if (SearchMode == SEARCH_MODE.VIDEO_SUMMARY) {
                                if (Rinfo != null && ((Rinfo.Capability & CommonLib.RecorderCapa.VIDEOSUMMARY_ANALYSIS) != CommonLib.RecorderCapa.VIDEOSUMMARY_ANALYSIS)) {
                                    if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                                }
                            }
                            else if (SearchMode == SEARCH_MODE.HEATMAP) {
                                if (Rinfo != null && ((Rinfo.Capability & CommonLib.RecorderCapa.HEATMAP_ANALYSIS) != CommonLib.RecorderCapa.HEATMAP_ANALYSIS)) {
                                    if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                                }
                            }
                        }
                        else if (((TreeNodeInfo)node.Tag).NodeType == NODETYPE.LIVE_CAMERA || ((TreeNodeInfo)node.Tag).NodeType == NODETYPE.VMD_LIVE_CAMERA) {
                            CommonLib.Channels.Camera Cinfo = null;
                            BaseUnit CBinfo = m_parent.m_DataCenter.GetChannel(Guid.Parse(node.Name));
                            // Cameras are matched with is, so derived camera types count too;
                            // their Capability is tested against the same RecorderCapa flags.
                            if (CBinfo != null && CBinfo is CommonLib.Channels.Camera) {
                                Cinfo = (CommonLib.Channels.Camera)CBinfo;
                            }

                            if (SearchMode == SEARCH_MODE.SMART) {
                                if (Cinfo != null && ((Cinfo.Capability & CommonLib.RecorderCapa.SMART_ANALYSIS) != CommonLib.RecorderCapa.SMART_ANALYSIS)) {
                                    if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                                }
                            }
                            else if (SearchMode == SEARCH_MODE.VIDEO_SUMMARY) {
                                // The same bit test as the other modes, taken into a bool first; a
                                // missing camera channel leaves the node as it is.
                                bool bVideosummary = (Cinfo != null && (Cinfo.Capability & CommonLib.RecorderCapa.VIDEOSUMMARY_ANALYSIS) == CommonLib.RecorderCapa.VIDEOSUMMARY_ANALYSIS) ? true : false;

                                if (Cinfo != null && !bVideosummary) {
                                    if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                                }
                            }
                            else if (SearchMode == SEARCH_MODE.HEATMAP) {
                                if (Cinfo != null && ((Cinfo.Capability & CommonLib.RecorderCapa.HEATMAP_ANALYSIS) != CommonLib.RecorderCapa.HEATMAP_ANALYSIS)) {
                                    if (((TreeNodeInfo)node.Tag).Authority) node.Checked = false;
                                }
                            }
                        }
                        break;
                }

                // Children are visited for every mode, so lower levels get the same filtering.
                for (int i = 0; i < node.Nodes.Count; i++) {
                    ReleaseDevcieAuthorityBySearchMode(SearchMode, node.Nodes);
                }
            }
        }

        /// <summary>
        /// Desc :  현재 선택된 Device 하위 Node중 체크 되어있는 Camera수 Return
        /// </summary>
        /// <param name="DeviceNode">현재 선택된 Device Node</param>
        /// <returns></returns>
        private int GetCheckedCameraCount(TreeNode DeviceNode) {
            // Counts only direct children that are checked, of any node type; grandchildren are
            // not counted, and a node with no children gives 0.
            int Count = 0;
            for (int i = 0; i < DeviceNode.Nodes.Count; i++) {

                if (DeviceNode.Nodes[i].Checked) Count++;
            }
            return Count;
        }

        /// <summary>
        /// Desc : Device 하위 Node중 Check 되어있는 Camera가 있는가 체크
        /// </summary>
        /// <param name="DeviceNode">현재 선택된 Device Node</param>
        /// <returns></returns>
        private bool IsCheckedDeviceExist(TreeNodeCollection Nodes) {
            // Nodes that are neither a container nor a recorder are skipped, and the search goes
            // on with their siblings.
            for (int i = 0; i < Nodes.Count; i++) {
                // SITE and POS_GROUP_DEVICE nodes are containers searched recursively; the first
                // checked RECORDER at any depth returns true at once.
                if (((TreeNodeInfo)Nodes[i].Tag).NodeType == NODETYPE.SITE || ((TreeNodeInfo)Nodes[i].Tag).NodeType == NODETYPE.POS_GROUP_DEVICE) {
                    bool bCheck = IsCheckedDeviceExist(Nodes[i].Nodes);
                    if (bCheck) return true;
                }
                else if (((TreeNodeInfo)Nodes[i].Tag).NodeType == NODETYPE.RECORDER) {

                    if (Nodes[i].Checked) return true;
                }
                else continue;
            }
            return false;
        }

        /// <summary>
        /// Unlike the collection overload, this one starts below the given node, never looks at the
        /// node itself, and descends only into SITE children, so recorders inside a
        /// POS_GROUP_DEVICE are not reached.
        /// </summary>
        private bool IsCheckedDeviceExist(TreeNode node) {
            for (int i = 0; i < node.Nodes.Count; i++) {
                if (((TreeNodeInfo)node.Nodes[i].Tag).NodeType == NODETYPE.RECORDER) //CameraList의 경우
                {
                    if (node.Nodes[i].Checked) {

                        return true;
                    }

                }
                else if (((TreeNodeInfo)node.Nodes[i].Tag).NodeType == NODETYPE.SITE) {
                    if (IsCheckedDeviceExist(node.Nodes[i])) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Desc :  DeviceListTree에서 POS Device ListNode 자식 Node들중 Connect상태인 Node가 있는지 체크
        /// </summary>
        /// <param name="index">Node Index</param>
        /// <param name="Node">Node Info</param>
        /// <returns></returns>
        private bool IsExistConnectedDevice(int index, TreeNode Node) {
            // bCheckedPOSDevice is reset to false on every call, before the scan and whatever its
            // result.
            bCheckedPOSDevice = false; // all listnodes check initialize

            // Scans children from index to the end; e.g. index 2 of five children checks children
            // 2, 3 and 4. An index at or past the end gives false, and a negative index throws
            // from the indexer.
            for (int i = index; i < Node.Nodes.Count; i++) {
                if (((TreeNodeInfo)Node.Nodes[i].Tag).NodeStatus == NODESTATUS.CONNECT) return true;
            }

            return false;
        }

        /// <summary>
        /// Desc : Start TreeView Drag&Drop
        /// </summary>
        /// <param name="DragedItem">Selected TreeView Node</param>
        private void treeView_OnNodeDrag(TreeNode DragedItem) {
            // The drag works from the tree's selected node. Event-setting screens receive the
            // recorder, camera or site object through Dele_DeviceTreeNodeDrag, and nothing happens
            // while that delegate is unset.
            if (m_parent.ParentMan_Type == MAN_TYPE.EVENT_SETTING) {
                if (m_parent.Dele_DeviceTreeNodeDrag != null) {
                    Recorder recorder = null;
                    Camera camera = null;
                    Site site = null;
                    // The checks run in the order device, camera, site; the first that matches
                    // decides, and the object it returns through ref is passed on.
                    if (Check_Node_DeviceType(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref recorder)) {
                        m_parent.Dele_DeviceTreeNodeDrag(recorder);
                    }
                    else if (Check_Node_CameraType(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref camera)) {
                        m_parent.Dele_DeviceTreeNodeDrag(camera);
                    }
                    else if (Check_Node_SiteType(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref site)) {
                        m_parent.Dele_DeviceTreeNodeDrag(site);
                    }
                }
            }
            else {
                // Other screens get a RequestObj addressed to the parent's manager type; the
                // placeholders with empty GUIDs are passed by ref to the check methods.
                RequestObj reqObj = new RequestObj();
                reqObj.m_DestMan = m_parent.ParentMan_Type;
                Recorder recorder = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.UNDEFINED);
                Camera camera = new Camera(Guid.Empty, Guid.Empty);
                Site site = new Site(Guid.Empty, Guid.Empty);

                // A recorder drag asks for a group of its cameras, a camera drag is an overview
                // drag of one camera, and a site drag is again a group; if no check matches, no
                // drag starts.
                if (Check_Node_DeviceType(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref recorder)) {
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.ADD_GROUP;

                    Make_RequestObj(recorder, ref reqObj);

                    // DoDragDrop runs until the drop completes or is cancelled, and only a Copy
                    // effect is offered.
                    DoDragDrop(reqObj, DragDropEffects.Copy); //Map이나 PIP에 Drag&Drop하기 위한 Message

                }
                else if (Check_Node_CameraType(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref camera)) {
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.OVERVIEW_DRAG;

                    Make_RequestObj(camera, ref reqObj);

                    DoDragDrop(reqObj, DragDropEffects.Copy); //Map이나 PIP에 Drag&Drop하기 위한 Message
                }
                else if (Check_Node_SiteType(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref site)) {
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.ADD_GROUP;

                    // For a site, the node overload is used instead of the site object, so every
                    // camera beneath the site is gathered.
                    Make_RequestObj(((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode, ref reqObj);

                    DoDragDrop(reqObj, DragDropEffects.Copy); //Map이나 PIP에 Drag&Drop하기 위한 Message
                }
            }
        }

        /// <summary>
        /// Desc : Make Request Object from selected node
        /// </summary>
        /// <param name="Selected_Node">Selected Node</param>
        /// <param name="reqobj">Request Object</param>
        private void Make_RequestObj(TreeNode Selected_Node, ref RequestObj reqobj) {

            // A null node leaves the request unchanged; this overload does not set m_nCommand.
            if (Selected_Node != null) {
                List<CommonLib.Control.MediaReq> MediaReqList = new List<CommonLib.Control.MediaReq>();
                // Cameras are gathered into a fresh list and then appended, so entries already in
                // m_lstData are kept.
                GetUnderSiteAllNode(Selected_Node, ref MediaReqList);
                reqobj.m_lstData.AddRange(MediaReqList);
            }
        }

        //Sitecamlist 에만 사용하기 때문에 상위 노드가 해당 구조를 모두 포함해야 하기 때문에 선택 노드만 있지 않고 모두 살펴본다(2018.02.28)
        public void GetUnderSiteAllNode(TreeNode trNode, ref List<CommonLib.Control.MediaReq> lstBaseObj) {
            // Recursive depth-first walk: SITE and RECORDER nodes are descended into, each live or
            // VMD live camera adds one second-stream MediaReq, and any other node type is skipped
            // along with its subtree. Entries are appended to the caller's list, which is not
            // cleared, and a null node adds nothing.
            if (trNode != null) {
                foreach (TreeNode node in trNode.Nodes) {
                    TreeNodeInfo SelectedNodeInfo = (TreeNodeInfo)node.Tag;

                    if (SelectedNodeInfo.NodeType == NODETYPE.SITE) {//device + epos group region
                        GetUnderSiteAllNode(node, ref lstBaseObj);
                    }
                    else if (SelectedNodeInfo.NodeType == NODETYPE.RECORDER) {//camera list
                        GetUnderSiteAllNode(node, ref lstBaseObj);
                    }
                    else if (SelectedNodeInfo.NodeType == NODETYPE.LIVE_CAMERA || SelectedNodeInfo.NodeType == NODETYPE.VMD_LIVE_CAMERA) {
                        CommonLib.Control.MediaReq data = new CommonLib.Control.MediaReq();
                        data.Uuid = Guid.Parse(node.Name);
                        // The parent GUID comes from the data center by camera GUID, not from the
                        // tree's structure.
                        data.ParentUuid = m_parent.m_DataCenter.GetParentUuid(data.Uuid);
                        data.m_nStreamType = STREAM_TYPE.SECOND;

                        lstBaseObj.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// Desc : Make Request Object from Device
        /// </summary>
        /// <param name="Device_Info">Device Info</param>
        /// <param name="reqobj">Request Object</param>
        private void Make_RequestObj(Recorder Device_Info, ref RequestObj reqobj) {
            // Reads the tree's selected node, which must not be null. When it is a RECORDER node,
            // one second-stream MediaReq is added per direct child with the recorder node's GUID
            // as parent; otherwise nothing is added.
            TreeNode selected_node = null;

            if (((TreeNodeInfo)((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode.Tag).NodeType == NODETYPE.RECORDER) {
                selected_node = ((TreeView)m_parent.CustomDeviceTreeview.treeView).SelectedNode;
            }

            if (selected_node != null) {
                // Children are not filtered by type, and each child Name must parse as a GUID; a
                // FormatException stops the loop with the earlier entries already added.
                for (int i = 0; i < selected_node.Nodes.Count; i++) {
                    TreeNode node = selected_node.Nodes[i];
                    CommonLib.Control.MediaReq data = new CommonLib.Control.MediaReq();
                    data.Uuid = Guid.Parse(node.Name);
                    data.ParentUuid = Guid.Parse(selected_node.Name);
                    data.m_nStreamType = STREAM_TYPE.SECOND;

                    reqobj.m_lstData.Add(data);
                }
            }
        }

        /// <summary>
        /// Desc : Make Reqeust Object from Camera
        /// </summary>
        /// <param name="Camera_Info">Camera_Into</param>
        /// <param name="reqobj">Request Object</param>
        private void Make_RequestObj(Camera Camera_Info, ref RequestObj reqobj) {
            // A single camera becomes one MediaReq carrying its own and its parent's GUID; of the
            // three overloads only this one sets m_nCommand, to REQ_TYPE.DEVICE.
            CommonLib.Control.MediaReq data = new CommonLib.Control.MediaReq();
            data.Uuid = Camera_Info.Uuid;
            data.ParentUuid = Camera_Info.ParentUuid;
            data.m_nStreamType = STREAM_TYPE.SECOND;
            reqobj.m_lstData.Add(data);
            reqobj.m_nCommand = REQ_TYPE.DEVICE;
        }



    }//end class
}
