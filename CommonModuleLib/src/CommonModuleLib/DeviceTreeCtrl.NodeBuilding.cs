/*
 * Builds and prunes the device tree in the parent's CustomDeviceTreeview: site nodes sorted by
 * name under a system node, recorder (device) nodes under each site, and camera or POS nodes under
 * each recorder, with cameras ordered by creation time. AddTreeNode walks a SiteTable.ChannelNode
 * hierarchy recursively. It creates each site node with AddSiteNode and fills it through
 * AddDeviceCameraNode, using either the site's ordering groups from m_dicAssignInfoOrg or the
 * node's own camera and POS children. Add_CameraNodes adds one camera under an existing site and
 * device node, and Delete_Nodes removes nodes found by their Guid-string Name. Every node carries
 * a CustomTreeView.NodeInfo in Tag, whose type and status come from status bits, capability flags,
 * the search mode and the management type, and the node dictionaries are guarded by m_LockTreeDic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using CommonCustomControlLib;
using XScreenCtrl;

using CommonLib;
using CommonLib.Channels;
using CommonMessageForms;

namespace CommonModuleLib
{
    public partial class DeviceTreeCtrl : Control, IDisposable
    {
        #region TreeNode 관리
        /// <summary>
        /// Adds one camera node for a CAM update under the device node identified by m_nPID inside
        /// the site camera node for m_nPPID. Other channel types are ignored, and nothing is added
        /// when either ancestor node cannot be found, so both must already exist in the tree.
        /// </summary>
        private void Add_CameraNodes(NodeInfo UpdateInfo)
        {
            if (UpdateInfo.m_ChannelType == CHANNEL_TYPE.CAM)
            {
                #region Site의 camera node
                TreeNode siteCameraNode = GetSiteCameraNode(UpdateInfo.m_nPPID);
                if (siteCameraNode == null)
                    return;

                TreeNode deviceNode = GetDeviceNode(UpdateInfo.m_nPID, UpdateInfo.m_nPPID);
                if (deviceNode == null)
                    return;

                // The node Name is the camera Guid string, which is the key Delete_Nodes and other
                // Nodes.Find calls search on; the Text placeholder is replaced below only when the
                // channel is a Camera and the name mode is 0 or 1.
                TreeNode cameraNode = new TreeNode("Camera: " + UpdateInfo.m_nUID.ToString());
                cameraNode.Name = UpdateInfo.m_nUID.ToString();
                CustomTreeView.NodeInfo nInfo = new CustomTreeView.NodeInfo();

                // Type, status and creation time are filled only when the DataCenter returns a
                // Camera; otherwise the node keeps whatever defaults NodeInfo has for those
                // members.
                BaseUnit channelUnit = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);
                if (channelUnit != null && channelUnit is Camera)
                {
                    Camera channel = (Camera)channelUnit;

                    // CreateTime is the sort key used below to place the camera among its
                    // siblings.
                    nInfo.CreateTime = channel.CreateTime;

                    if (m_nViewCameraNameOfDevice == 0)
                        cameraNode.Text = string.Format("{0}({1})", channel.Name, channel.PeerAddress);
                    else if (m_nViewCameraNameOfDevice == 1)
                        cameraNode.Text = string.Format("{0}({1})", channel.Name2, channel.PeerAddress);
                    // Any PTZ capability bit inside ALL_CAP makes this a PTZ camera node; no bits
                    // gives a plain camera node.
                    if (((int)channel.m_nPtzCap & (int)PTZ_CAP.ALL_CAP) != (int)PTZ_CAP.PTZ_CAP_NONE)
                        nInfo.NodeType = CustomTreeView.NODETYPE.CAMERA_PTZ;
                    else
                        nInfo.NodeType = CustomTreeView.NODETYPE.CAMERA;
                    nInfo.NodeSubType = GetNodeSubType(channel);
                    // Online cameras get CAM or POINTER status. Offline ones get POLICY_OFF,
                    // ADMIN_OFF or ALERT, checked in that priority order.
                    if (((int)channel.Status & (int)ENTITY_STATUS.ONLINE) == (int)ENTITY_STATUS.ONLINE)
                    {
                        if (m_parent.nSearchMode == SEARCH_MODE.MOTION)
                        {
                            //Camera(PID) = Recorder(UID)
                            BaseUnit recorder = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nPID);
                            // The exact type check means subclasses of Recorder do not qualify,
                            // and in that case NodeStatus is left unset.
                            if (recorder != null && recorder.GetType() == typeof(Recorder))
                            {
                                Recorder recorder_Value = (Recorder)recorder;
                                // In motion search a camera is only a POINTER when its recorder
                                // lacks camera-search capability or is a VMSX recorder; otherwise
                                // it is a normal CAM node.
                                if (((uint)recorder_Value.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH ||
                                    recorder_Value.RecorderType == RECORDER_TYPE.VMSX_RECORDER)
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;
                                else
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                            }
                        }
                        else
                        {
                            // Outside motion search the camera's own capability is used, and
                            // POINTER needs both a missing camera-search flag and a VMSX
                            // management type.
                            if (((uint)channel.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH &&
                                    m_parent.ParentMan_Type == MAN_TYPE.VMSX)
                                nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;
                            else
                                nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                        }
                    }
                    else
                    {
                        // Disabled by policy takes priority over the admin-disable capability
                        // flag, and ALERT is chosen only when the status word is exactly zero.
                        if (channel.Disable)
                            nInfo.NodeStatus = CustomTreeView.NODESTATUS.POLICY_OFF;
                        else if (((uint)channel.Capability & (uint)DEVICE_CONFIG_CAP.CAP_DISABLE) != 0)
                            nInfo.NodeStatus = CustomTreeView.NODESTATUS.ADMIN_OFF;
                        else if ((int)channel.Status == 0)
                            nInfo.NodeStatus = CustomTreeView.NODESTATUS.ALERT;
                    }
                    // The recording flag is independent of the online test, so an offline camera
                    // may still be marked as recording if that bit is set.
                    if (((int)channel.Status & (int)ENTITY_STATUS.RECORDING) == (int)ENTITY_STATUS.RECORDING)
                        nInfo.NowRecording = true;
                    else
                        nInfo.NowRecording = false;
                }
                nInfo.NodeOvered = false;
                nInfo.NodeOnTile = false;
                // UID and NodePID are stored as Guid strings so later handlers can match nodes
                // back to DataCenter channels.
                nInfo.UID = UpdateInfo.m_nUID.ToString();
                nInfo.NodePID = UpdateInfo.m_nPID.ToString();
                nInfo.CameraLevel = UpdateInfo.m_nLV;
                cameraNode.Tag = nInfo;

                // Keeps the device's children sorted by ascending CreateTime. The camera goes
                // before the first sibling created later, or at the end if there is none; ties go
                // after existing nodes. For example, with siblings at 10, 20 and 30, a new camera
                // at 25 is inserted at index 2.
                if (deviceNode.Nodes.Count > 0)
                {
                    for (int k = 0; k < deviceNode.Nodes.Count; k++)
                    {
                        // Every existing child of the device node must carry a NodeInfo in Tag for
                        // this cast to succeed.
                        long ncreate_time = ((CustomTreeView.NodeInfo)deviceNode.Nodes[k].Tag).CreateTime;
                        long ncreate_time1 =((CustomTreeView.NodeInfo)cameraNode.Tag).CreateTime;

                        if(ncreate_time > ncreate_time1)
                        {
                            deviceNode.Nodes.Insert(k, cameraNode);
                            break;
                        }
                        else if(k == deviceNode.Nodes.Count -1)
                        {
                            deviceNode.Nodes.Add(cameraNode);
                            break;
                        }
                    }
 
                }

                else
                {
                    deviceNode.Nodes.Add(cameraNode);
                }
               

                // The image colour is applied after insertion, using channelUnit even when it is
                // not a Camera.
                SetNode_ImageColor(cameraNode, channelUnit);

                // Registers the camera once per UID. A repeated UID still adds another tree node,
                // but the dictionary keeps pointing at the first one.
                lock (m_LockTreeDic)
                {
                    if (!m_dicSiteCameraNodes.ContainsKey(UpdateInfo.m_nUID))
                        m_dicSiteCameraNodes.Add(UpdateInfo.m_nUID, cameraNode);
                }
                #endregion
            }

        }
        /// <summary>
        /// Removes nodes by Guid-string Name. For CHANNEL units the UID is searched only beneath
        /// the first node named after PID. For other units the first node named UID anywhere in the
        /// tree is removed, and only that first match is affected.
        /// </summary>
        private void Delete_Nodes(CHANNEL_TYPE UnitType, Guid PID, Guid UID)
        {
            XScreen[] array = null;
            if (m_parent.m_lstScreen != null)
            {
                lock (m_parent.m_lstScreen)
                {
                    // The screen list is copied under its own lock so it is not read while another
                    // thread changes it.
                    array = m_parent.m_lstScreen.ToArray();
                    foreach (XScreen xscreen in array)
                    {
                        if (xscreen.bSelectedScreen)
                        {
                            break;
                        }
                    }
                }
            }
            if (UnitType == CHANNEL_TYPE.CHANNEL)
            {
                // Find with searchAllChildren true matches the Name key at any depth, not just at
                // the root.
                TreeNode[] array2 = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(PID.ToString(), true);
                if (array2.Length > 0)
                {
                    TreeNode[] array3 = array2[0].Nodes.Find(UID.ToString(), true);
                    if (array3.Length > 0)
                    {
                        array3[0].Remove();
                    }
                }
            }
            else
            {
                TreeNode[] array5 = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(UID.ToString(), true);
                if (array5.Length > 0)
                {
                    array5[0].Remove();
                }
                // After a top-level site is removed, its system node, named by SystemGuid, is also
                // removed if it has no children left.
                if (UnitType == CHANNEL_TYPE.SITE)
                {
                    Site site = m_parent.m_DataCenter.GetChannel(UID) as Site;
                    if (site != null && site.IsTopSite)
                    {
                        TreeNode[] array7 = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(site.SystemGuid.ToString(), true);
                        if (array7.Length > 0 && array7[0].Nodes.Count == 0)
                        {
                            array7[0].Remove();
                        }
                    }
                }
            }
        }

        #endregion 트리 갱신 끝


        #region OnPaint & MouseEvent

        /// <summary>
        /// baseuid에 해당하는 트리뷰 갱신
        /// </summary>
        public void AddTreeNode(List<SiteTable.ChannelNode> childNodes)
        {
            // BeginUpdate suspends tree redraw during the bulk insert; each call, including the
            // recursive one below, pairs it with the EndUpdate at the end.
            m_parent.CustomDeviceTreeview.treeView.BeginUpdate();
            foreach (SiteTable.ChannelNode childNode in childNodes)
            {
                // Only SITE entries are processed at this level; cameras and POS entries are
                // reached through their site's children or the ordering table.
                if (childNode.m_nChannelType == CHANNEL_TYPE.SITE)
                {
                    #region Site의 하위 트리 그리기
                    // Sites unknown to the DataCenter are skipped with all their descendants.
                    var siteInfo = m_parent.m_DataCenter.GetChannel(childNode.m_Uuid) as Site;
                    if (siteInfo == null)
                    {
                        continue;
                    }
                    var siteNode = AddSiteNode(siteInfo);



                    // When the site has ordering groups, its devices and cameras come from
                    // m_dicAssignInfoOrg rather than from childNode.m_lstChild.
                    if (siteInfo.m_lstOrdering.Count > 0)
                    {
                        // Sorting m_lstOrdering in place changes the order stored on the Site
                        // object itself, so groups are added in ascending ordering number.
                        siteInfo.m_lstOrdering.Sort(delegate (Site.Ordering x, Site.Ordering y)
                        {
                            return x.m_nOrderingNumber.CompareTo(y.m_nOrderingNumber);
                        });



                        foreach (Site.Ordering ordering in siteInfo.m_lstOrdering)
                        {
                            List<SiteTable.ChannelNode> lstChildNodes = new List<SiteTable.ChannelNode>();
                            // Selects the assignment entries whose parent is this site and whose
                            // level equals the current ordering number. For example, ordering
                            // number 2 picks entries with m_nPID == site Uuid and m_nLV == 2.
                            Dictionary<Dickey, NodeInfo> assign_info_org = m_dicAssignInfoOrg.Where(x => x.Value.m_nPID == siteInfo.Uuid && x.Value.m_nLV == ordering.m_nOrderingNumber).ToDictionary(x => x.Key, x => x.Value);

                            foreach (KeyValuePair<Dickey, NodeInfo> nodeInfo in assign_info_org)
                            {
                                // A ChannelNode is rebuilt from each assignment so it can share
                                // the same AddDeviceCameraNode path as the unordered branch, with
                                // the ordering number passed through.
                                SiteTable.ChannelNode oInfo_org = new SiteTable.ChannelNode();
                                oInfo_org.m_nChannelType = nodeInfo.Value.m_ChannelType;
                                oInfo_org.m_LParentUuid = nodeInfo.Value.m_nPID;
                                oInfo_org.m_Uuid = nodeInfo.Value.m_nUID;
                                AddDeviceCameraNode(siteNode, oInfo_org, ordering.m_nOrderingNumber);
                            }
                        }
                    }

                    else
                    {
                        // Without ordering groups, only CAM and POS children are placed, all with
                        // ordering number 0.
                        foreach (SiteTable.ChannelNode subNode in childNode.m_lstChild)
                        {
                            if (subNode.m_nChannelType == CHANNEL_TYPE.CAM || subNode.m_nChannelType == CHANNEL_TYPE.POS)
                                AddDeviceCameraNode(siteNode, subNode, 0);
                        }
                    }


                    // If any child is itself a site, the whole child list is passed to a recursive
                    // call, whose site-type check ignores the non-site entries.
                    var siteNodes = childNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CHANNEL_TYPE.SITE);

                    if (siteNodes != null && siteNodes.Count > 0)
                    {
                        AddTreeNode(childNode.m_lstChild);
                    }
                    #endregion
                }
            }
            m_parent.CustomDeviceTreeview.treeView.EndUpdate();
        }
        /// <summary>
        /// siteinfo에 해당하는 트리뷰 반환
        /// </summary>
        private TreeNode AddSiteNode(Site site)
        {
            // Returns the newly created and inserted site node, or null when site is null.
            TreeNode ret;
            if (site == null)
                return null;

            TreeNode node = new TreeNode(site.Name);
            node.Name = site.Uuid.ToString();
            // FindSiteParentNode supplies candidate parents, and only the first is used. When it
            // finds none, a system node is created from the site's federation unit.
            var nodes = FindSiteParentNode(site);
            
            if (nodes == null || nodes.Length == 0)
            {
                var federationInfo = m_parent.m_DataCenter.GetFederationUnit(site.SystemGuid);
                // Empty Guids are the fallback when the DataCenter has no federation unit for the
                // site's SystemGuid.
                FederationSiteInfo info = new FederationSiteInfo(Guid.Empty, Guid.Empty);

                if (federationInfo != null)
                {
                    info = (FederationSiteInfo)federationInfo;
                }
                var systemnode = AddSystemNode(info);
                nodes = new TreeNode[] { systemnode };
            }
            CustomTreeView.NodeInfo nInfo = new CustomTreeView.NodeInfo();
            // Site nodes always start with SITE type and CAM status.
            nInfo.NodeType = CustomTreeView.NODETYPE.SITE;
            nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
            nInfo.NodeOvered = false;
            nInfo.NodeOnTile = false;
            nInfo.UID = site.Uuid.ToString();
            node.Tag = nInfo;

            if (nodes != null && nodes.Length > 0)
            {
                // Keeps sibling sites sorted by Text with string.CompareTo, a culture-sensitive
                // comparison. The new node goes before the first sibling that sorts after it,
                // otherwise last. For example, with "Alpha" and "Charlie" present, "Bravo" is
                // inserted at index 1.
                if (nodes[0].Nodes.Count > 0)
                {
                    for (int k = 0; k < nodes[0].Nodes.Count; k++)
                    {
                        string str_name_compare = nodes[0].Nodes[k].Text;
                        string str_name_compare1 = node.Text;

                        if(str_name_compare.CompareTo(str_name_compare1) > 0)
                        {
                            nodes[0].Nodes.Insert(k, node);
                            break;
                        }
                        else if(k == nodes[0].Nodes.Count -1)
                        {
                            nodes[0].Nodes.Add(node);
                            break;
                        }
                    }
                }
                else
                {
                    nodes[0].Nodes.Add(node);
                }

                ret = node;
            }
            else
            {
                m_parent.CustomDeviceTreeview.treeView.Nodes.Add(node);

                ret = node;
            }
            return ret;
        }
        /// <summary>
        /// channelnode, siteNode에 해당하는 트리뷰 추가
        /// </summary>
        void AddDeviceCameraNode(TreeNode SiteNode, SiteTable.ChannelNode channelNode, uint nOrderingNum)
        {
            // Step one, shown only when m_bShowDevice is set, makes sure a recorder node for this
            // channel's parent exists under SiteNode. Step two then adds the camera or POS node
            // beneath it.
            if (m_bShowDevice)
            {
                var samePID = false;
                Dictionary<Guid, TreeNode> dicCameraNodes = null;
                // m_dicDeviceNoedsDic maps recorder Uuid to a map of site Guid to the device node,
                // so one recorder can have a separate node under each site it appears in.
                lock (m_LockTreeDic)
                {
                    if(channelNode.m_nChannelType == CHANNEL_TYPE.CAM || channelNode.m_nChannelType == CHANNEL_TYPE.POS)
                    {
                        BaseUnit recorder = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);
                        if (recorder == null)
                        {
                            // Returning from inside the lock block still releases the lock. A
                            // channel without a parent in the DataCenter adds nothing at all.
                            return;
                        }
                        m_dicDeviceNoedsDic.TryGetValue(recorder.Uuid, out dicCameraNodes);

                        if (dicCameraNodes != null)
                        {
                            // SiteNode.Name must be a Guid string, as AddSiteNode sets it, or
                            // Guid.Parse throws. samePID true means this recorder already has a
                            // node under this site.
                            samePID = dicCameraNodes.ContainsKey(Guid.Parse(SiteNode.Name));
                        }
                        else
                        {
                            dicCameraNodes = new Dictionary<Guid, TreeNode>();
                            m_dicDeviceNoedsDic.Add(recorder.Uuid, dicCameraNodes);
                        }
                    }
                }

                // A POS entry creates a device node only in POS search mode, while a CAM entry
                // does so in every mode.
                bool CheckPosConfig = (m_parent.nSearchMode == SEARCH_MODE.POS && channelNode.m_nChannelType == CHANNEL_TYPE.POS);

                if (samePID == false && (channelNode.m_nChannelType == CHANNEL_TYPE.CAM || CheckPosConfig))
                {
                    BaseUnit recorder = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);
                    // The exact Recorder type is required, so other parent unit types get no
                    // device node.
                    if (recorder != null && recorder.GetType() == typeof(Recorder))
                    {
                        Recorder recorder_Value = (Recorder)recorder;
                        TreeNode deviceNode = new TreeNode();

                        // Name mode 0 shows Name and 1 shows Name2, each with the peer address.
                        // Any other value leaves Text empty.
                        if (m_nViewCameraNameOfDevice == 0)
                        {
                            deviceNode.Text = string.Format("{0}({1})", recorder_Value.Name, recorder_Value.PeerAddress);
                        }
                        else if (m_nViewCameraNameOfDevice == 1)
                        {
                            deviceNode.Text = string.Format("{0}({1})", recorder_Value.Name2, recorder_Value.PeerAddress);
                        }


                        deviceNode.Name = recorder_Value.Uuid.ToString();
                        CustomTreeView.NodeInfo nInfo = new CustomTreeView.NodeInfo();
                        nInfo.NodeType = CustomTreeView.NODETYPE.RECORDER;
                        // Offline recorders get no NodeStatus here; the colour comes from
                        // SetNode_ImageColor.
                        if ((recorder_Value.Status & ENTITY_STATUS.ONLINE) == ENTITY_STATUS.ONLINE)
                        {
                            if(m_parent.nSearchMode == SEARCH_MODE.POS)
                            {
                                // In POS search under VMSX management, the recorder is a POINTER
                                // if it lacks camera search, or if it has neither the failover nor
                                // the NVR recording-type flag.
                                if ((((uint)recorder_Value.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH
                                 || (((uint)recorder_Value.Capability & (uint)DEVICE_CONFIG_CAP.CAP_RECORDING_TYPE_FAILOVER) != (uint)DEVICE_CONFIG_CAP.CAP_RECORDING_TYPE_FAILOVER
                                 && ((uint)recorder_Value.Capability & (uint)DEVICE_CONFIG_CAP.CAP_RECORDING_TYPE_NVR) != (uint)DEVICE_CONFIG_CAP.CAP_RECORDING_TYPE_NVR)) && m_parent.ParentMan_Type == MAN_TYPE.VMSX)
                                {
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;

                                }
                                else
                                {
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                                }
                            }
                            else if(m_parent.nSearchMode == SEARCH_MODE.MOTION)
                            {
                                // Motion search uses the same rule as Add_CameraNodes: POINTER
                                // without camera search or for VMSX recorders.
                                if (((uint)recorder_Value.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH ||
                                    recorder_Value.RecorderType == RECORDER_TYPE.VMSX_RECORDER)
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;
                                else
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                            }
                            else
                            {
                                // Other modes make it a POINTER only when camera search is missing
                                // and the management type is VMSX.
                                if (((uint)recorder_Value.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH &&
                                    m_parent.ParentMan_Type == MAN_TYPE.VMSX)
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;
                                else
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                            }
                           
                        }
                        nInfo.NodeOvered = false;
                        nInfo.NodeOnTile = false;
                        nInfo.UID = recorder_Value.Uuid.ToString();
                        // The ordering number passed by AddTreeNode is stored on the device node,
                        // not on its cameras.
                        nInfo.nOrderingNumber = nOrderingNum;
                        nInfo.NodePID = SiteNode.Name;
                        deviceNode.Tag = nInfo;

                        // Device nodes are appended in arrival order, unsorted. The dictionary
                        // entry added afterwards is what makes later calls for the same recorder
                        // and site skip creation.
                        SiteNode.Nodes.Add(deviceNode);
                        SetNode_ImageColor(deviceNode, recorder_Value);
                        dicCameraNodes.Add(Guid.Parse(SiteNode.Name), deviceNode);
                    }
                }
            }

            // Camera nodes are drawn in every search mode except POS, and POS nodes only in POS
            // mode.
            if (m_parent.nSearchMode != SEARCH_MODE.POS && channelNode.m_nChannelType == CHANNEL_TYPE.CAM)
            {
                #region 카메라 노드 그리기
                BaseUnit channelUnit = m_parent.m_DataCenter.GetChannel(channelNode.m_Uuid);
                if (channelUnit != null && channelUnit is Camera)
                {
                    Camera channel = (Camera)channelUnit;

                    // Channels with the metadata-clip capability get no tree node.
                    if (((uint)channel.Capability & (uint)DEVICE_CONFIG_CAP.CAP_METADATA_CLIP) != (uint)DEVICE_CONFIG_CAP.CAP_METADATA_CLIP)
                    {
                        TreeNode pNode = null;
                        // The device node is looked up among SiteNode's direct children only,
                        // scanning from the last child back to the first.
                        for (int k = SiteNode.Nodes.Count - 1; k >= 0; k--)
                        {
                            if (SiteNode.Nodes[k].Name == channel.ParentUuid.ToString())
                            {
                                pNode = SiteNode.Nodes[k];
                                break;
                            }
                        }

                        TreeNode cameraNode = new TreeNode();

                        // The display text is set only when the parent recorder exists in the
                        // DataCenter; otherwise the camera node has empty Text.
                        BaseUnit Parent_Recoreder = m_parent.m_DataCenter.GetChannel(channelUnit.ParentUuid);
                        if (Parent_Recoreder != null)
                        {
                            if (m_nViewCameraNameOfDevice == 0)
                            {
                                cameraNode.Text = string.Format("{0}({1})", channel.Name, channel.PeerAddress);
                            }
                            else if (m_nViewCameraNameOfDevice == 1)
                            {
                                cameraNode.Text = string.Format("{0}({1})", channel.Name2, channel.PeerAddress);
                            }

                        }

                        cameraNode.Name = channelNode.m_Uuid.ToString();

                        CustomTreeView.NodeInfo nInfo = new CustomTreeView.NodeInfo();
                        // Type, subtype and status follow the same rules as in Add_CameraNodes,
                        // except that in motion search the recorder is read from the camera's
                        // ParentUuid and is not tested for the VMSX recorder type.
                        if (((int)channel.m_nPtzCap & (int)PTZ_CAP.ALL_CAP) != (int)PTZ_CAP.PTZ_CAP_NONE)
                            nInfo.NodeType = CustomTreeView.NODETYPE.CAMERA_PTZ;
                        else
                            nInfo.NodeType = CustomTreeView.NODETYPE.CAMERA;
                        nInfo.NodeSubType = GetNodeSubType(channel);
                        if ((channel.Status & ENTITY_STATUS.ONLINE) == ENTITY_STATUS.ONLINE)
                        {
                            if(m_parent.nSearchMode == SEARCH_MODE.MOTION)
                            {
                                var recorder = m_parent.m_DataCenter.GetChannel(channel.ParentUuid);
                                if(recorder != null)
                                {
                                    Recorder o_recorder = (Recorder)recorder;
                                    if(((uint)o_recorder.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH)
                                        nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;
                                    else
                                        nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                                }
                            }
                            else
                            {
                                if (((uint)channel.Capability & (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH) != (uint)DEVICE_CONFIG_CAP.CAP_CAMERA_SEARCH &&
                                    m_parent.ParentMan_Type == MAN_TYPE.VMSX)
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.POINTER;
                                else
                                    nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                            }
                        }
                        else
                        {
                            // POLICY_OFF takes priority over ADMIN_OFF for offline cameras.
                            if (channel.Disable)
                                nInfo.NodeStatus = CustomTreeView.NODESTATUS.POLICY_OFF;
                            else if (((uint)channel.Capability & (uint)DEVICE_CONFIG_CAP.CAP_DISABLE) != 0)
                                nInfo.NodeStatus = CustomTreeView.NODESTATUS.ADMIN_OFF;
                            else if ((channel.Status & 0) > 0)
                                nInfo.NodeStatus = CustomTreeView.NODESTATUS.ALERT;
                        }
                        if ((channel.Status & ENTITY_STATUS.RECORDING) == ENTITY_STATUS.RECORDING)
                            nInfo.NowRecording = true;
                        else
                            nInfo.NowRecording = false;
                        nInfo.NodeOvered = false;
                        nInfo.NodeOnTile = false;
                        nInfo.NodePID = channel.ParentUuid.ToString();
                        nInfo.UID = channel.Uuid.ToString();
                        // CreateTime is set here so the sorted insertion below, and later
                        // Add_CameraNodes calls, can order this camera among its siblings.
                        nInfo.CreateTime = channel.CreateTime;

                        cameraNode.Tag = nInfo;
                        // With a device node found, the camera is inserted in ascending CreateTime
                        // order and coloured. Without one it is appended straight to SiteNode, and
                        // SetNode_ImageColor is not called.
                        if (pNode != null)
                        {
                            if (pNode.Nodes.Count > 0)
                            {
                                for (int k = 0; k < pNode.Nodes.Count; k++)
                                {
                                    long ncreate_time = ((CustomTreeView.NodeInfo)pNode.Nodes[k].Tag).CreateTime;
                                    long ncreate_time1 = ((CustomTreeView.NodeInfo)cameraNode.Tag).CreateTime;

                                    // The camera goes before the first sibling created later. Ties
                                    // and later times fall through to the end, for example times 5
                                    // and 9 with a new 9 put the camera last.
                                    if (ncreate_time > ncreate_time1)
                                    {
                                        pNode.Nodes.Insert(k, cameraNode);
                                        break;
                                    }
                                    else if (k == pNode.Nodes.Count - 1)
                                    {
                                        pNode.Nodes.Add(cameraNode);
                                        break;
                                    }
                                }

                            }

                            else
                            {
                                pNode.Nodes.Add(cameraNode);
                            }

                            SetNode_ImageColor(cameraNode, channel);
                        }
                        else
                        {
                            SiteNode.Nodes.Add(cameraNode);
                        }
                    }
                }
                #endregion
            }

            else if(m_parent.nSearchMode == SEARCH_MODE.POS && channelNode.m_nChannelType == CHANNEL_TYPE.POS)
            {
                #region pos 노드 그리기
                BaseUnit UnitInfo = m_parent.m_DataCenter.GetChannel(channelNode.m_Uuid);
                // Only units whose exact type is Epos become POS nodes, and those with the
                // metadata-clip capability are skipped.
                if (UnitInfo != null && UnitInfo.GetType() == typeof(Epos))
                {
                    Epos Epos_info = UnitInfo as Epos;

                    if (((uint)Epos_info.Capability & (uint)DEVICE_CONFIG_CAP.CAP_METADATA_CLIP) != (uint)DEVICE_CONFIG_CAP.CAP_METADATA_CLIP)
                    {
                        TreeNode pNode = null;
                        // As with cameras, the device node is looked up among SiteNode's direct
                        // children by the POS unit's ParentUuid.
                        for (int k = SiteNode.Nodes.Count - 1; k >= 0; k--)
                        {
                            if (SiteNode.Nodes[k].Name == Epos_info.ParentUuid.ToString())
                            {
                                pNode = SiteNode.Nodes[k];
                                break;
                            }
                        }


                        TreeNode POSNODE = new TreeNode();
                        // POS text has no peer address. Name mode 0 shows Name, 1 shows Name2, and
                        // any other value leaves it empty.
                        if (m_nViewCameraNameOfDevice == 0)
                        {
                            POSNODE.Text = Epos_info.Name;
                        }
                        else if (m_nViewCameraNameOfDevice == 1)
                        {
                            POSNODE.Text = Epos_info.Name2;
                        }
                      

                        POSNODE.Name = UnitInfo.Uuid.ToString();

                        CustomTreeView.NodeInfo nInfo = new CustomTreeView.NodeInfo();
                        nInfo.NodeType = CustomTreeView.NODETYPE.POS;

                        // An online POS gets CAM status; offline ones keep their default status
                        // here.
                        if ((Epos_info.Status & ENTITY_STATUS.ONLINE) == ENTITY_STATUS.ONLINE)
                        {
                            nInfo.NodeStatus = CustomTreeView.NODESTATUS.CAM;
                        }
                        else
                        {
                            if ((Epos_info.Status & 0) > 0)
                            {
                                nInfo.NodeStatus = CustomTreeView.NODESTATUS.ALERT;
                            }
                        }
                        nInfo.NodeOvered = false;
                        nInfo.NodeOnTile = false;
                        nInfo.NodePID = Epos_info.ParentUuid.ToString();
                        nInfo.UID = Epos_info.Uuid.ToString();

                        POSNODE.Tag = nInfo;

                        // A POS node is attached only when its device node was found. Unlike
                        // cameras, it is never placed directly under the site.
                        if (pNode != null)
                        {
                            if (pNode.Nodes.Count > 0)
                            {
                                for (int j = 0; j < pNode.Nodes.Count; j++)
                                {
                                    uint ullcomp0 = 0;
                                    uint ullcomp1 = 0;

                                    Guid guid1 = Guid.Parse(((CustomTreeView.NodeInfo)pNode.Nodes[j].Tag).UID);
                                    Guid guid2 = Guid.Parse(((CustomTreeView.NodeInfo)POSNODE.Tag).UID);
                                    if (ullcomp0 > ullcomp1)
                                    {
                                        pNode.Nodes.Insert(j, POSNODE);
                                        break;
                                    }
                                    else if (j == pNode.Nodes.Count - 1)
                                    {
                                        pNode.Nodes.Add(POSNODE);
                                        break;
                                    }

                                }
                            }
                            else
                            {
                                pNode.Nodes.Add(POSNODE);
                            }

                            SetNode_ImageColor(POSNODE, Epos_info);
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Maps the camera's sub type to a tree icon subtype. The two fisheye channels and the ring
        /// type have PTZ variants chosen by any ALL_CAP bit, box has one variant, thermal and smoke
        /// share THERMAL, and every other sub type gives NONE.
        /// </summary>
        private CustomTreeView.NODESUBTYPE GetNodeSubType(Camera channelInfo)
        {
            switch (channelInfo.ChannelSubType)
            {
                case CHANNEL_SUB_TYPE.CHANNEL1:
                    if (((int)channelInfo.m_nPtzCap & (int)PTZ_CAP.ALL_CAP) != (int)PTZ_CAP.PTZ_CAP_NONE)
                        return CustomTreeView.NODESUBTYPE.FRONT_FISHEYE_PTZ;
                    else
                        return CustomTreeView.NODESUBTYPE.FRONT_FISHEYE;
                case CHANNEL_SUB_TYPE.CHANNEL2:
                    if (((int)channelInfo.m_nPtzCap & (int)PTZ_CAP.ALL_CAP) != (int)PTZ_CAP.PTZ_CAP_NONE)
                        return CustomTreeView.NODESUBTYPE.SIDE_FISHEYE_PTZ;
                    else
                        return CustomTreeView.NODESUBTYPE.SIDE_FISHEYE;
                case CHANNEL_SUB_TYPE.RING:
                    if (((int)channelInfo.m_nPtzCap & (int)PTZ_CAP.ALL_CAP) != (int)PTZ_CAP.PTZ_CAP_NONE)
                        return CustomTreeView.NODESUBTYPE.RING_PTZ;
                    else
                        return CustomTreeView.NODESUBTYPE.RING;
                case CHANNEL_SUB_TYPE.BOX:
                    return CustomTreeView.NODESUBTYPE.BOX;
                case CHANNEL_SUB_TYPE.THERMAL:
                case CHANNEL_SUB_TYPE.SMOKE:
                    return CustomTreeView.NODESUBTYPE.THERMAL;
            }

            return CustomTreeView.NODESUBTYPE.NONE;
        }
        #endregion 이벤트 끝

        /// <summary>
        /// Handles mouse release on the device tree. The node under the pointer is resolved first,
        /// and only a right-click on empty space, where node is null, opens the background context
        /// menu.
        /// </summary>
        private void DeviceTreeView_MouseUp(object sender, MouseEventArgs e)
        {
            TreeNode node = m_parent.CustomDeviceTreeview.treeView.GetNodeAt(e.X, e.Y);

            if (e.Button == MouseButtons.Right)
            {
                // The cursor position is converted to the tree parent's client coordinates and
                // moved up 30 pixels before it is used as the menu position.
                Point xy = m_parent.CustomDeviceTreeview.Parent.PointToClient(Cursor.Position);
                xy.Y -= 30;
                if (node == null)
                    m_parent.CustomDeviceTreeview.Context_Ground.Show(m_parent.CustomDeviceTreeview, xy);
            }
        }


    }
}
