/*
 * Applies status changes for recorders, cameras, Epos devices, recording commands and federation
 * sites to the nodes of the parent's device tree, and answers queries about the selected node.
 * Update_NodeStatus walks a batch of objects, finds the matching tree nodes by UUID (node Name
 * holds the UUID string), and either deletes, adds or refreshes them; SetNode_ImageColor turns one
 * unit's status and capability bits into the NodeStatus and NowRecording fields kept in each
 * node's Tag. The two Node_MediaStatusChange overloads keep the NodeOnTile flag in step with the
 * tiles of a screen. The Check_ and Get_ methods look up sites and recorders in
 * m_parent.m_DataCenter and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonMessageForms;
using CommonCustomControlLib.CustomTreeView;
using XScreenCtrl;
using LogLib;
using TreeNodeInfo = CommonCustomControlLib.CustomTreeView.NodeInfo;


namespace CommonModuleLib
{
    public partial class DeviceTreeCtrl : Control, System.IDisposable
    {

        #region 노드 상태 갱신
        /// <summary>
        /// 정보를 Tag에 수정하고 트리상태 업대이트
        /// </summary>
        /// <param name="Object_info"></param>
        private void Update_NodeStatus(List<BaseObj> Object_info)
        {
            // Entry point for a batch of status objects: each item is routed by its runtime type
            // to one branch below, and unknown types are skipped without effect.
            LogManager.OutputDebugString(7, this, "[CommonModuleLib / Update_NodeStatus()]", LogLib.SUB_LOG_TYPE.FILE);

            // BeginUpdate stops the tree from repainting while many nodes change; the paired
            // EndUpdate and Invalidate after the loop redraw everything once.
            m_parent.CustomDeviceTreeview.treeView.BeginUpdate();
            // Each branch has its own try/catch for InvalidOperationException, so such a failure
            // on one item is traced with its index and the loop moves on to the next item.
            for (int i = 0; i < Object_info.Count; i++)
            {
                #region 레코더 처리 (by 그룹웨어팀)
                // Exact type match: only objects whose runtime type is Recorder itself enter here,
                // while the camera branch below uses "is" and also accepts subclasses.
                if (Object_info[i].GetType() == typeof(Recorder))
                {
                    try
                    {
                        BaseUnit RecorderInfo = (BaseUnit)Object_info[i];
                        LogManager.OutputDebugString(7, this, "DeviceUID: " + ((BaseObj)((Recorder)RecorderInfo)).Uuid + " / DeviceStatus: " + RecorderInfo.Status + " / DeviceCap: " + RecorderInfo.Capability, LogLib.SUB_LOG_TYPE.FILE);
                        // Nothing is done when the tree is empty, so status arriving before the
                        // tree is built is dropped rather than queued.
                        if (m_parent.CustomDeviceTreeview.treeView != null && m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
                        {
                            // 기기노드 처리시 연결되지 않는 노드를 찾기 위해 모든 트리 노드를 확인
                            TreeNode[] FindedNode = GetDeviceNodes(RecorderInfo.Uuid);

                            // GetDeviceNodes can return several nodes for one recorder UUID, and
                            // every one of them is refreshed in the loop below.
                            if (FindedNode != null && FindedNode.Length > 0)
                            {
                                for (int fineded_num = 0; fineded_num < FindedNode.Length; fineded_num++)
                                {
                                    // The recorder is not a Camera, so this goes through the
                                    // device branch of SetNode_ImageColor and sets the node's
                                    // NodeStatus and NowRecording.
                                    SetNode_ImageColor(FindedNode[fineded_num], RecorderInfo);
                                    // The status read here is the one just written to the first
                                    // found node; when it is Disconnect, the children of the
                                    // current node are recoloured with the recorder's own info, so
                                    // they take the recorder's disconnected state too.
                                    TreeNodeInfo info = (TreeNodeInfo)FindedNode[0].Tag;
                                    if (info.NodeStatus == NODESTATUS.Disconnect)
                                    {
                                        if (FindedNode[fineded_num].Nodes.Count > 0)
                                        {
                                            for (int child_num = 0; child_num < FindedNode[fineded_num].Nodes.Count; child_num++)
                                            {
                                                SetNode_ImageColor(FindedNode[fineded_num].Nodes[child_num], RecorderInfo);
                                            }
                                        }
                                    }

                                    // The node is expanded on every update, so its children are
                                    // shown even if the user had collapsed it.
                                    FindedNode[fineded_num].Expand();
                                    // The label depends on the naming mode: IP mode shows Name and
                                    // NAME_NO shows Name2, each followed by the peer address in
                                    // brackets, e.g. Name "Gate" and PeerAddress "host1" give
                                    // "Gate(host1)"; the text is only reassigned when it differs,
                                    // and in any other mode it is left alone.
                                    if ((m_nViewCameraNameOfDevice == (int)VIEWCAMERANAMEOFDEVICE.IP) && (FindedNode[fineded_num].Text != string.Format("{0}({1})", RecorderInfo.Name, RecorderInfo.PeerAddress)))
                                        FindedNode[fineded_num].Text = string.Format("{0}({1})", RecorderInfo.Name, RecorderInfo.PeerAddress);
                                    else if ((m_nViewCameraNameOfDevice == (int)VIEWCAMERANAMEOFDEVICE.NAME_NO) && (FindedNode[fineded_num].Text != string.Format("{0}({1})", RecorderInfo.Name2, RecorderInfo.PeerAddress)))
                                        FindedNode[fineded_num].Text = string.Format("{0}({1})", RecorderInfo.Name2, RecorderInfo.PeerAddress);
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException e0)
                    {
                        // The failing item is only traced; its node keeps whatever status it had
                        // before.
                        Trace.WriteLine(e0.Message);
                        Trace.WriteLine("i = " + i.ToString());
                    }
                }
                #endregion
                #region 카메라 처리 (by 그룹웨어팀)
                else if (Object_info[i] is Camera)
                {
                    try
                    {
                        BaseUnit CameraInfo = (BaseUnit)Object_info[i];
                        LogManager.OutputDebugString(7, this, "CameraUID: " + ((BaseObj)((Camera)CameraInfo)).Uuid + " / CameraStatus: " + CameraInfo.Status + " / CameraCap: " + CameraInfo.Capability, LogLib.SUB_LOG_TYPE.FILE);
                        // A camera whose Capability has the DELETED bit set is removed from the
                        // tree and gets no further status handling.
                        if (((long)CameraInfo.Capability & (long)CAP_UNIT.DELETED) != 0)
                        {
                            DeleteCameraNode((Camera)CameraInfo);
                        }
                        else
                        {
                            // Cameras are looked up with GetSiteCameraNode, which returns a single
                            // node, unlike the array used for recorders.
                            if (m_parent.CustomDeviceTreeview.treeView != null && m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
                            {

                                Camera _camera = (Camera)CameraInfo;
                                TreeNode FindedNode = GetSiteCameraNode(_camera.Uuid);
                                // No node yet: a camera that is now connected may need to be added
                                // to the tree.
                                if (FindedNode == null)
                                {
                                    if (((long)_camera.Status & (long)STATUS_UNIT.CONNECTED) != 0)
                                    {
                                        // Assignments are keyed by the pair of parent UUID and
                                        // camera UUID, so the same camera under another parent is
                                        // a different key.
                                        Dickey key = new Dickey();
                                        key.m_nPID = _camera.ParentUuid;
                                        key.m_nUID = _camera.Uuid;
                                        NodeInfo FindedInfo = new NodeInfo();
                                        // The return value of TryGetValue is not checked; the
                                        // result is only used if its m_nUID is non-empty.
                                        m_dicAssignInfoOrg.TryGetValue(key, out FindedInfo);
                                        // Cameras are added only outside POS search mode; in POS
                                        // mode the Epos branch below adds Epos nodes instead.
                                        if (FindedInfo.m_nUID.Equals(System.Guid.Empty) == false
                                            && m_parent.nSearchMode != SEARCH_MODE.POS
                                            )
                                        {
                                            Add_CameraNodes(FindedInfo);
                                        }
                                    }
                                }
                                else
                                {
                                    // Existing camera node: status, type and recording flag are
                                    // recomputed from the camera's bits, then the label is
                                    // refreshed the same way as for recorders.
                                    SetNode_ImageColor(FindedNode, CameraInfo);
                                    FindedNode.Expand();
                                    if ((m_nViewCameraNameOfDevice == (int)VIEWCAMERANAMEOFDEVICE.IP) && (FindedNode.Text != string.Format("{0}({1})", _camera.Name, _camera.PeerAddress)))
                                        FindedNode.Text = string.Format("{0}({1})", _camera.Name, _camera.PeerAddress);
                                    else if ((m_nViewCameraNameOfDevice == (int)VIEWCAMERANAMEOFDEVICE.NAME_NO) && (FindedNode.Text != string.Format("{0}({1})", _camera.Name2, _camera.PeerAddress)))
                                        FindedNode.Text = string.Format("{0}({1})", _camera.Name2, _camera.PeerAddress);


                                }
                            }
                        }
                    }
                    catch (InvalidOperationException e1)
                    {
                        Trace.WriteLine(e1.Message);
                        Trace.WriteLine("i = " + i.ToString());
                    }
                }
                #endregion
                #region Epos처리(by 그룹웨어팀)
                else if (Object_info[i].GetType() == typeof(Epos))
                {
                    try
                    {
                        Epos Info = Object_info[i] as Epos;
                        LogManager.OutputDebugString(7, this, "EposUID: " + Info.Uuid + " / EposStatus: " + Info.Status + " / EposCap: " + Info.Capability, LogLib.SUB_LOG_TYPE.FILE);
                        // Items with an empty UUID are skipped; the continue still leaves through
                        // the loop, so EndUpdate runs after the loop as usual.
                        if (Info.Uuid == System.Guid.Empty)
                            continue;
                        // Unlike the camera branch, which tests for any DELETED bit, this test
                        // needs all bits of CAP_UNIT.DELETED to be set before the node is removed
                        // through Delete_Camera_Tree.
                        if (((long)Info.Capability & (long)CAP_UNIT.DELETED) == (long)CAP_UNIT.DELETED)
                        {
                            Delete_Camera_Tree(Info.Uuid);
                        }
                        else
                        {
                            if (m_parent.CustomDeviceTreeview.treeView != null && m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
                            {

                                // Epos devices sit in the tree like cameras and are found with the
                                // same lookup.
                                TreeNode FindedNode = GetSiteCameraNode(Info.Uuid);
                                if (FindedNode == null)
                                {
                                    // As with cameras, a missing node is added only if the device
                                    // is connected and has an assignment entry for its
                                    // (ParentUuid, Uuid) key.
                                    if (((long)Info.Status & (long)STATUS_UNIT.CONNECTED) != 0)
                                    {
                                        Dickey key = new Dickey();
                                        key.m_nPID = Info.ParentUuid;
                                        key.m_nUID = Info.Uuid;
                                        NodeInfo FindedInfo = new NodeInfo();
                                        m_dicAssignInfoOrg.TryGetValue(key, out FindedInfo);
                                        // The mode test is the reverse of the camera branch: Epos
                                        // nodes are added only in POS search mode.
                                        if (FindedInfo.m_nUID.Equals(System.Guid.Empty) == false
                                            && m_parent.nSearchMode == SEARCH_MODE.POS
                                            )
                                        {
                                            AddEposNodes(FindedInfo);
                                        }
                                    }
                                }
                                else
                                {
                                    // Epos is not a Camera, so SetNode_ImageColor uses its device
                                    // branch; in POS mode a connected Epos becomes Normal.
                                    SetNode_ImageColor(FindedNode, Info);
                                    // Epos labels carry no peer address: IP mode shows Name and
                                    // NAME_NO shows Name2 alone.
                                    if ((m_nViewCameraNameOfDevice == (int)VIEWCAMERANAMEOFDEVICE.IP) && (FindedNode.Text != Info.Name))
                                    {
                                        FindedNode.Text = Info.Name;
                                    }
                                    else if ((m_nViewCameraNameOfDevice == (int)VIEWCAMERANAMEOFDEVICE.NAME_NO) && (FindedNode.Text != Info.Name2))
                                    {
                                        FindedNode.Text = Info.Name2;
                                    }

                                }
                            }
                        }
                    }
                    catch (InvalidOperationException e2)
                    {
                        Trace.WriteLine(e2.Message);
                        Trace.WriteLine("i = " + i.ToString());
                    }
                }

                #endregion
                #region MediaCtrl (by 그룹웨어팀)
                else if (Object_info[i].GetType() == typeof(CommonLib.Control.MediaCtrl))
                {
                    try
                    {
                        if (m_parent.CustomDeviceTreeview.treeView != null && m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
                        {
                            MediaCtrl mediaControlInfo = (MediaCtrl)Object_info[i];
                            // Find with true searches the whole tree by node Name, which holds the
                            // UUID string; it returns an empty array when nothing matches.
                            TreeNode[] tn = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(((BaseObj)mediaControlInfo).Uuid.ToString(), true);
                            if (tn.Length > 0)
                            {
                                // Only the first matching node is changed; RECORD_START sets
                                // NowRecording and RECORD_STOP clears it, while any other control
                                // value leaves the node as it is.
                                if (mediaControlInfo.m_nControl == MEDIA_CONTROL.RECORD_START)
                                {
                                    // The info is read from Tag, changed and stored back into Tag
                                    // so the node holds the new recording flag.
                                    TreeNodeInfo info = (TreeNodeInfo)tn[0].Tag;
                                    info.NowRecording = true;
                                    tn[0].Tag = info;
                                }
                                else if (mediaControlInfo.m_nControl == MEDIA_CONTROL.RECORD_STOP)
                                {
                                    TreeNodeInfo info = (TreeNodeInfo)tn[0].Tag;
                                    info.NowRecording = false;
                                    tn[0].Tag = info;
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException e3)
                    {
                        Trace.WriteLine(e3.Message);
                        Trace.WriteLine("i = " + i.ToString());
                    }
                }
                #endregion
                #region Federation Site Info (by 그룹웨어팀)
                else if (Object_info[i].GetType() == typeof(FederationSiteInfo))
                {
                    // This branch has no try/catch, so an exception here is not handled inside
                    // this loop.
                    FederationSiteInfo siteInfo = (FederationSiteInfo)Object_info[i];

                    //갱신대상이 연합 site가 아닌경우.
                    if (siteInfo == null)
                        continue;

                    // Federation sites are matched by UUID like the other items, and only the
                    // first match is used.
                    TreeNode[] tn = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(((BaseObj)siteInfo).Uuid.ToString(), true);
                    if (tn != null && tn.Length > 0)
                    {
                        TreeNode tnSystem = tn[0];
                        TreeNodeInfo ninfo = (TreeNodeInfo)tnSystem.Tag;
                        // The status derived by GetFedetationSiteStatus is written to the site
                        // node and passed down to its nested system nodes.
                        ChangeSystemNodeStatus(tnSystem, GetFedetationSiteStatus(siteInfo));
                    }
                }
                #endregion
            }
            // Runs once after the whole batch, pairing the BeginUpdate above and forcing one
            // repaint.
            m_parent.CustomDeviceTreeview.treeView.EndUpdate();
            m_parent.CustomDeviceTreeview.treeView.Invalidate();
        }

        /// <summary>
        /// SystemNode의 상태를 갱신함.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="status"></param>
        private void ChangeSystemNodeStatus(TreeNode node, NODESTATUS status)
        {
            // A null node is ignored, which also ends the recursion.
            if (node != null)
            {
                // The node's own status is always set first, whatever its NodeType.
                TreeNodeInfo load_info = (TreeNodeInfo)node.Tag;
                load_info.NodeStatus = status;
                node.Tag = load_info;
                if (node.Nodes != null)
                {
                    // Only children whose NodeType is SYSTEM take the status and are recursed
                    // into; other children and everything below them keep their status, so the
                    // change spreads through chains of system nodes only.
                    foreach (TreeNode _childnode in node.Nodes)
                    {
                        load_info = (TreeNodeInfo)_childnode.Tag;
                        if (load_info.NodeType == NODETYPE.SYSTEM)
                        {
                            load_info.NodeStatus = status;
                            _childnode.Tag = load_info;
                            // The recursive call sets the child's status again and then walks that
                            // child's own SYSTEM children.
                            ChangeSystemNodeStatus(_childnode, status);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 노드 아이콘 색상을 정한다
        /// </summary>
        /// <param name="UpdateNode"></param>
		private void SetNode_ImageColor(TreeNode UpdateNode, BaseUnit Unit_Info)
        {
            #region 카메라처리(by 그룹웨어팀)	
            if (Unit_Info is Camera)
            {
                // Camera path: NodeType, NodeSubType, NodeStatus and NowRecording are computed on
                // the info read from Tag, which is stored back once at the end of this branch.
                TreeNodeInfo taginfo = (TreeNodeInfo)UpdateNode.Tag;
                // When m_nPtzCap masked with 0x7 is non-zero the node becomes PTZCAM; otherwise
                // the node type it already had is kept.
                if (((int)((Camera)Unit_Info).m_nPtzCap & 0x7) != 0)
                {
                    taginfo.NodeType = NODETYPE.PTZCAM;
                }
                taginfo.NodeSubType = GetNodeSubType((Camera)Unit_Info);

                // Base status: connected gives Normal; otherwise Disable if the unit is disabled,
                // else Disconnect, and the later checks may replace it.
                if (((long)Unit_Info.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED)//접속 상태 일때
                {
                    taginfo.NodeStatus = NODESTATUS.Normal;
                }
                else
                {
                    if (Unit_Info.Disable)
                    {
                        taginfo.NodeStatus = NODESTATUS.Disable;
                        // In the sensor manager, a disabled camera whose parent recorder is
                        // connected gets DisableOfDegree instead of plain Disable.
                        if (m_parent.ParentMan_Type == MAN_TYPE.SENSOR_MANAGER)
                        {
                            // The parent is looked up by ParentUuid; it only counts when it exists
                            // and its exact type is Recorder.
                            BaseUnit _pdevice = m_parent.m_DataCenter.GetChannel(Unit_Info.ParentUuid);
                            if (_pdevice != null && _pdevice.GetType() == typeof(Recorder))
                            {
                                //recorder가 접속 상태인 경우
                                if (((long)_pdevice.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED)
                                {
                                    taginfo.NodeStatus = NODESTATUS.DisableOfDegree;
                                }
                            }
                        }
                    }
                    else//접속 상태 아닐때
                    {
                        // Not connected and not disabled gives Disconnect, raised to
                        // ConnectOfDegree in the sensor manager when the parent recorder is
                        // connected.
                        taginfo.NodeStatus = NODESTATUS.Disconnect;
                        if (m_parent.ParentMan_Type == MAN_TYPE.SENSOR_MANAGER)
                        {
                            BaseUnit _pdevice = m_parent.m_DataCenter.GetChannel(Unit_Info.ParentUuid);
                            if (_pdevice != null && _pdevice.GetType() == typeof(Recorder))
                            {
                                //recorder가 접속 상태인 경우
                                if (((long)_pdevice.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED)
                                {
                                    taginfo.NodeStatus = NODESTATUS.ConnectOfDegree;
                                }
                            }
                        }
                    }

                }

                // This overrides every status set above: a camera with the PTZ_SUPPORT bit is
                // shown as Morethanspec whether or not it is connected.
                if (((long)Unit_Info.Capability & (long)CAP_UNIT.PTZ_SUPPORT) == (long)CAP_UNIT.PTZ_SUPPORT) //지원가능 이디
                {
                    taginfo.NodeStatus = NODESTATUS.Morethanspec;
                }
                // NowRecording mirrors the RECORDING status bit on every update, so a stale flag
                // is always cleared.
                if (((long)Unit_Info.Status & (long)STATUS_UNIT.RECORDING) == (long)STATUS_UNIT.RECORDING)//녹화 상태일때
                {
                    taginfo.NowRecording = true;

                }
                else
                {
                    taginfo.NowRecording = false;
                }
                if (Unit_Info is Camera)
                {
                    // The support checks below run only in the sensor manager and only for a
                    // connected camera or one whose status is still ConnectOfDegree or
                    // DisableOfDegree; after the PTZ override above, that means a connected one.
                    if (m_parent.ParentMan_Type == MAN_TYPE.SENSOR_MANAGER &&
                        (((long)Unit_Info.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED ||
                        taginfo.NodeStatus == NODESTATUS.ConnectOfDegree ||
                        taginfo.NodeStatus == NODESTATUS.DisableOfDegree))
                    {
                        // A camera without ABNORMAL_LAY_SUPPORT is marked NotSupport in every
                        // search mode; only cameras with that bit reach the mode checks that
                        // follow.
                        if ((((long)Unit_Info.Capability & (long)CAP_UNIT.ABNORMAL_LAY_SUPPORT) == (long)CAP_UNIT.ABNORMAL_LAY_SUPPORT) == false)
                        {
                            taginfo.NodeStatus = NODESTATUS.NotSupport;
                        }
                        else if (m_parent.nSearchMode != SEARCH_MODE.BASIC)
                        {
                            // Each capability bit is turned into a flag so that the mode test
                            // below reads as one condition per search mode.
                            bool _ProcessofEvent = (((long)Unit_Info.Capability & (long)CAP_UNIT.EVENT_FILTER_SUPPORT) == (long)CAP_UNIT.EVENT_FILTER_SUPPORT) ? true : false;
                            bool _ProcessofHeadCounting = (((long)Unit_Info.Capability & (long)CAP_UNIT.HEADCOUNT_SUPPORT) == (long)CAP_UNIT.HEADCOUNT_SUPPORT) ? true : false;
                            bool _ProcessofFaceRecognitor = (((long)Unit_Info.Capability & (long)CAP_UNIT.FACERECOGNITOR_SUPPORT) == (long)CAP_UNIT.FACERECOGNITOR_SUPPORT) ? true : false;
                            bool _ProcessofLPR = true;

                            // A camera is NotSupport when the current mode needs a capability it
                            // lacks: SMART needs event filtering, HEATMAP head counting and
                            // VIDEO_SUMMARY face recognition; e.g. in HEATMAP mode a camera
                            // without HEADCOUNT_SUPPORT becomes NotSupport.
                            if ((m_parent.nSearchMode == SEARCH_MODE.SMART && !_ProcessofEvent) ||
                                (m_parent.nSearchMode == SEARCH_MODE.HEATMAP && !_ProcessofHeadCounting) ||
                                (m_parent.nSearchMode == SEARCH_MODE.VIDEO_SUMMARY && !(_ProcessofFaceRecognitor && _ProcessofLPR)))
                            {
                                taginfo.NodeStatus = NODESTATUS.NotSupport;
                            }
                        }
                        //모션 체크 기능
                        if (m_parent.nSearchMode == SEARCH_MODE.MOTION)
                        {
                            // In MOTION mode the parent recorder decides as well: a VIX recorder,
                            // or a camera without BASIC_EVENT_FILTER_SUPPORT, gives NotSupport.
                            BaseUnit _pdevice = m_parent.m_DataCenter.GetChannel(Unit_Info.ParentUuid);
                            Recorder _precoder = null;
                            if (_pdevice != null && _pdevice.GetType() == typeof(Recorder))
                                _precoder = (Recorder)_pdevice;

                            if (_precoder != null)
                            {
                                // When the parent is missing or is not a Recorder, the MOTION
                                // check is skipped and the earlier status stays.
                                if (_precoder.RecorderType == RECORDER_TYPE.VIX ||
                                    (((long)Unit_Info.Capability & (long)CAP_UNIT.BASIC_EVENT_FILTER_SUPPORT) == (long)CAP_UNIT.BASIC_EVENT_FILTER_SUPPORT) == false)
                                {
                                    taginfo.NodeStatus = NODESTATUS.NotSupport;
                                }
                            }
                        }
                    }
                }

                // Everything computed above takes effect only once it is stored back into the
                // node's Tag here.
                UpdateNode.Tag = taginfo;
            }
            #endregion
            #region 장치처리 (by 그룹웨어팀)
            else
            {
                // Device path for recorders, Epos and other non-camera units; POS mode is tested
                // first, so it wins over the sensor manager branch.
                TreeNodeInfo inode = (TreeNodeInfo)UpdateNode.Tag;
                #region POS
                if (m_parent.nSearchMode == SEARCH_MODE.POS)
                {
                    // In POS mode a connected recorder is Normal only with POS_SUPPORT or
                    // POS_TEXT_SUPPORT, else Wrongless; a connected Epos is always Normal.
                    if (((long)Unit_Info.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED)//접속 상태 일때
                    {
                        //POS가 지원하는 녹화기만 추가 가능 하도록.
                        if (Unit_Info is Recorder)
                        {
                            if (((long)Unit_Info.Capability & (long)CAP_UNIT.POS_SUPPORT) == (long)CAP_UNIT.POS_SUPPORT ||
                                ((long)Unit_Info.Capability & (long)CAP_UNIT.POS_TEXT_SUPPORT) == (long)CAP_UNIT.POS_TEXT_SUPPORT)
                            {
                                inode.NodeStatus = NODESTATUS.Normal;
                            }
                            else
                            {
                                inode.NodeStatus = NODESTATUS.Wrongless;
                            }
                        }

                        else if (Unit_Info is Epos)
                        {
                            // A connected unit that is neither Recorder nor Epos keeps the status
                            // it had in Tag.
                            inode.NodeStatus = NODESTATUS.Normal;
                        }
                    }
                    else//접속 상태 아닐때
                    {
                        // Not connected: disabled units show Disable, all others Disconnect.
                        if (Unit_Info.Disable)
                        {
                            inode.NodeStatus = NODESTATUS.Disable;
                        }
                        else
                        {
                            inode.NodeStatus = NODESTATUS.Disconnect;
                        }
                    }




                    // Recording flag follows the RECORDING bit, as in the camera path.
                    if (((long)Unit_Info.Status & (long)STATUS_UNIT.RECORDING) == (long)STATUS_UNIT.RECORDING)//녹화 상태일때
                    {
                        inode.NowRecording = true;
                    }
                    else
                    {
                        inode.NowRecording = false;
                    }

                    // Tag is updated here for the POS case and no other branch of this method
                    // runs.
                    UpdateNode.Tag = inode;
                }
                #endregion
                else if (m_parent.ParentMan_Type == MAN_TYPE.SENSOR_MANAGER)
                {
                    // Sensor manager, non-POS modes: a connected device is judged by its
                    // capabilities for the current search mode.
                    if (((long)Unit_Info.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED)//접속 상태 일때
                    {
                        if (m_parent.nSearchMode == SEARCH_MODE.MOTION)
                        {
                            // In MOTION mode a VIX recorder, or one without
                            // BASIC_EVENT_FILTER_SUPPORT, is Wrongless and the rest are Normal;
                            // this step casts the unit to Recorder.
                            if ((((Recorder)Unit_Info).RecorderType == RECORDER_TYPE.VIX) ||
                                (((long)Unit_Info.Capability & (long)CAP_UNIT.BASIC_EVENT_FILTER_SUPPORT) == (long)CAP_UNIT.BASIC_EVENT_FILTER_SUPPORT) == false)
                            {
                                inode.NodeStatus = NODESTATUS.Wrongless;
                            }
                            else
                            {
                                inode.NodeStatus = NODESTATUS.Normal;
                            }
                        }
                        else
                        {

                            // A device qualifies only with ABNORMAL_LAY_SUPPORT plus the bit its
                            // mode needs: none for BASIC, HEADCOUNT for HEATMAP, EVENT_FILTER for
                            // SMART and FACERECOGNITOR for VIDEO_SUMMARY; any other mode never
                            // qualifies.
                            bool _check = false;
                            if ((((long)Unit_Info.Capability & (long)CAP_UNIT.ABNORMAL_LAY_SUPPORT) == (long)CAP_UNIT.ABNORMAL_LAY_SUPPORT)
                                && (m_parent.nSearchMode == SEARCH_MODE.BASIC
                                || (m_parent.nSearchMode == SEARCH_MODE.HEATMAP && (((long)Unit_Info.Capability & (long)CAP_UNIT.HEADCOUNT_SUPPORT) == (long)CAP_UNIT.HEADCOUNT_SUPPORT))
                                || (m_parent.nSearchMode == SEARCH_MODE.SMART && (((long)Unit_Info.Capability & (long)CAP_UNIT.EVENT_FILTER_SUPPORT) == (long)CAP_UNIT.EVENT_FILTER_SUPPORT))
                                || (m_parent.nSearchMode == SEARCH_MODE.VIDEO_SUMMARY && (((long)Unit_Info.Capability & (long)CAP_UNIT.FACERECOGNITOR_SUPPORT) == (long)CAP_UNIT.FACERECOGNITOR_SUPPORT))))
                            {
                                _check = true;
                            }

                            if (_check)
                            {
                                inode.NodeStatus = NODESTATUS.Normal;
                            }
                            else
                            {
                                // Both outcomes end in Wrongless; when the node has Authority, a
                                // Request_Authority call is also sent for the node's UID with the
                                // parent site UUID.
                                if (inode.Authority)
                                {
                                    inode.NodeStatus = NODESTATUS.Wrongless;

                                    // The parent site UUID is taken from the node's place in the
                                    // tree before the request is sent.
                                    System.Guid Parent = GetParentSiteNodeUID(UpdateNode);

                                    // The node's UID string is parsed as a GUID here, so a UID
                                    // that is not a GUID throws FormatException.
                                    Request_Authority(Guid.Parse(inode.UID), inode.Authority, false, Guid.Parse(inode.UID),Parent);
                                }
                                else
                                    inode.NodeStatus = NODESTATUS.Wrongless;
                            }
                        }
                    }
                    else//접속 상태 아닐때
                    {
                        // Disconnected devices in the sensor manager get Disable or Disconnect, as
                        // in the other branches.
                        if (Unit_Info.Disable)
                        {
                            inode.NodeStatus = NODESTATUS.Disable;
                        }
                        else
                        {
                            inode.NodeStatus = NODESTATUS.Disconnect;
                        }
                    }

                    if (((long)Unit_Info.Status & (long)STATUS_UNIT.RECORDING) == (long)STATUS_UNIT.RECORDING)//녹화 상태일때
                    {
                        inode.NowRecording = true;
                    }
                    else
                    {
                        inode.NowRecording = false;
                    }

                    UpdateNode.Tag = inode;
                }
                else
                {

                    // Outside POS mode and the sensor manager, a node already marked Wrongless is
                    // left untouched, so neither its status nor its recording flag changes on
                    // later updates.
                    if (inode.NodeStatus == NODESTATUS.Wrongless)
                    {
                        return;
                    }
                    // Plain mapping for other managers: connected is Normal, else Disable or
                    // Disconnect.
                    if (((long)Unit_Info.Status & (long)STATUS_UNIT.CONNECTED) == (long)STATUS_UNIT.CONNECTED)
                    {
                        inode.NodeStatus = NODESTATUS.Normal;
                    }
                    else
                    {
                        if (Unit_Info.Disable)
                        {
                            inode.NodeStatus = NODESTATUS.Disable;
                        }
                        else
                        {
                            inode.NodeStatus = NODESTATUS.Disconnect;
                        }
                    }

                    if (((long)Unit_Info.Status & (long)STATUS_UNIT.RECORDING) == (long)STATUS_UNIT.RECORDING)//녹화 상태일때
                    {
                        inode.NowRecording = true;
                    }
                    else
                    {
                        inode.NowRecording = false;
                    }

                    // Final write-back for the default branch.
                    UpdateNode.Tag = inode;
                }
            }
            #endregion
        }
        #endregion

        #region 노드 미디어 상태 갱신
        /// <summary>
        /// 미디어 상태를 Node의 Node_Status에 저장
        /// </summary>
        /// <param name="IsOpened"></param>
        /// <param name="Object_info"></param>
        private void Node_MediaStatusChange(bool IsOpened, List<BaseObj> Object_info)
        {
            // Each MediaReq item sets NodeOnTile to IsOpened on the first node whose Name equals
            // its UUID; items of other types and UUIDs with no node are ignored.
            for (int i = 0; i < Object_info.Count; i++)
            {
                if (Object_info[i].GetType() == typeof(MediaReq))
                {
                    MediaReq _mediaInfo = (MediaReq)Object_info[i];
                    TreeNode[] FindedNode = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(_mediaInfo.Uuid.ToString(), true);

                    if (FindedNode.Length > 0)
                    {
                        TreeNodeInfo node_info = (TreeNodeInfo)FindedNode[0].Tag;
                        node_info.NodeOnTile = IsOpened;
                        FindedNode[0].Tag = node_info;
                    }
                }
            }
            // Only Invalidate is called here, with no BeginUpdate, because only Tag flags change
            // and the tree just needs a repaint.
            m_parent.CustomDeviceTreeview.treeView.Invalidate();
        }

        /// <summary>
        /// TileStatus의 미디어 Status를 Node의 Node_Status에 저장
        /// </summary>
        /// <param name="SelectedScreen"></param>
        public void Node_MediaStatusChange(XScreen SelectedScreen)
        {
            // All leaf flags are cleared first so that only the tiles still open in this screen
            // end up marked; doing it the other way round would wipe the new marks.
            InitializeNode_MediaStatus(m_parent.CustomDeviceTreeview.treeView.Nodes);

            // Each open tile with a non-empty camera UUID marks the first node with that UUID as
            // on a tile.
            List<TileStatus> MediaOpenedTilesStatus = SelectedScreen.GetMediaOpenedTilesStatus();
            if (MediaOpenedTilesStatus.Count > 0)
            {
                for (int i = 0; i < MediaOpenedTilesStatus.Count; i++)
                {
                    // Tiles whose camera UUID is empty have no node to mark and are skipped.
                    if (MediaOpenedTilesStatus[i].m_CamUuid != System.Guid.Empty)
                    {
                        TreeNode[] FindedNode = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(MediaOpenedTilesStatus[i].m_CamUuid.ToString(), true);

                        if (FindedNode.Length > 0)
                        {
                            TreeNodeInfo node_info = (TreeNodeInfo)FindedNode[0].Tag;
                            node_info.NodeOnTile = true;
                            FindedNode[0].Tag = node_info;
                        }
                    }
                }
            }

            m_parent.CustomDeviceTreeview.treeView.Invalidate();

        }

        /// <summary>
        /// Node_Status를 Close 상태로 초기화
        /// </summary>
        /// <param name="Nodes"></param>
        private void InitializeNode_MediaStatus(TreeNodeCollection Nodes)
        {
            // Recursive walk: only leaf nodes have NodeOnTile cleared, while nodes that have
            // children keep their flag and are only descended into.
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Nodes.Count > 0)
                    InitializeNode_MediaStatus(Nodes[i].Nodes);
                else
                {
                    TreeNodeInfo node_info = (TreeNodeInfo)Nodes[i].Tag;
                    node_info.NodeOnTile = false;
                    Nodes[i].Tag = node_info;
                }
            }
        }
        #endregion

        #region 노드 정보 확인
        /// <summary>
        /// TreeView 상에서 선택된 CameraNode의 UUID
        /// 디바이스 혹은 Site도 마찬가지
        /// </summary>
        /// <returns></returns>
        public Guid Selected_Node_UID()
        {
            // Guid.Empty is the result when nothing is selected or the selected node's Name is not
            // a GUID.
            Guid camera_uid = Guid.Empty;
            try
            {
                TreeNode Selected = m_parent.CustomDeviceTreeview.treeView.SelectedNode;
                // A null selection or a Name that is not a GUID makes this line throw, and the
                // catch turns that into Guid.Empty.
                camera_uid = Guid.Parse(Selected.Name);
            }
            catch (Exception fee)
            {
                return Guid.Empty;
            }

            return camera_uid;
        }

        /// <summary>
        /// 트리노드 상에 선택된 노드가 Site에 해당하는 uuid를 가지고 있는지 확인
        /// </summary>
        /// <param name="Selected_Node"></param>
        /// <returns></returns>			
        public bool Check_Node_SiteType(TreeNode Selected_Node, ref Site site)
        {
            try
            {
                // Returns true and fills site only when the node's Name parses as a GUID equal to
                // the UUID of a SITE channel; otherwise site is left as it was.
                if (Selected_Node != null)
                {
                    string selected_uid = Selected_Node.Name;
                    Guid g = Guid.Parse(selected_uid);
                    // The site list is fetched from the data center on each call and scanned in
                    // order; the first match wins.
                    List<BaseUnit> site_list = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.SITE);
                    for (int i = 0; i < site_list.Count; i++)
                    {
                        Site _site = (Site)site_list[i];
                        if (_site.Uuid == g)
                        {
                            site = _site;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception fee)
            {
                // Any exception, such as a bad GUID or a failed cast to Site, makes the result
                // false.
                return false;
            }
        }
        /// <summary>
        /// Same lookup as the overload above, without handing back the matched Site.
        /// </summary>
        public bool Check_Node_SiteType(TreeNode Selected_Node)
        {
            try
            {
                if (Selected_Node != null)
                {
                    string selected_uid = Selected_Node.Name;
                    Guid g = Guid.Parse(selected_uid);
                    List<BaseUnit> site_list = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.SITE);
                    for (int i = 0; i < site_list.Count; i++)
                    {
                        Site _site = (Site)site_list[i];
                        if (_site.Uuid == g)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception fee)
            {
                return false;
            }
        }
        /// <summary>
        /// 트리노드 상에 선택된 노드가 Recorder, Switcher, Epos 에 해당하는 uuid를 가지고 있는지 확인
        /// </summary>
        /// <param name="Selected_Node"></param>
        /// <returns></returns>
        public bool Check_Node_DeviceType(TreeNode Selected_Node, ref CommonLib.Channels.Recorder device)
        {
            try
            {
                if (Selected_Node != null)
                {
                    string selected_uid = Selected_Node.Name;
                    Guid g = Guid.Parse(selected_uid);
                    // Returns true and fills device only when a DEVICE channel has the node's
                    // UUID; each list entry is cast to Recorder during the scan.
                    List<BaseUnit> device_list = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.DEVICE);
                    for (int i = 0; i < device_list.Count; i++)
                    {
                        Recorder _Device = (Recorder)device_list[i];
                        if (_Device.Uuid == g)
                        {
                            device = _Device;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception fee)
            {
                // Any exception during the scan, such as a Name that is not a GUID or a failed
                // cast to Recorder, gives false and leaves device unchanged.
                return false;
            }
        }
        /// <summary>
        /// Same test as the overload above, without returning the matched Recorder.
        /// </summary>
        public bool Check_Node_DeviceType(TreeNode Selected_Node)
        {
            try
            {
                if (Selected_Node != null)
                {
                    string selected_uid = Selected_Node.Name;
                    Guid g = Guid.Parse(selected_uid);
                    List<BaseUnit> device_list = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.DEVICE);
                    for (int i = 0; i < device_list.Count; i++)
                    {
                        Recorder _Device = (Recorder)device_list[i];
                        if (_Device.Uuid == g)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception fee)
            {
                return false;
            }
        }
        public bool Get_DeviceFromPID(ref CommonLib.Channels.Recorder PDevice, System.Guid PID)
        {
            try
            {
                // Finds the recorder whose UUID equals PID in the DEVICE channel list; PDevice is
                // only assigned when a match is found.
                List<BaseUnit> device_list = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.DEVICE);
                for (int i = 0; i < device_list.Count; i++)
                {
                    Recorder info = (Recorder)device_list[i];
                    if (info.Uuid == PID)
                    {
                        PDevice = info;
                        return true;
                    }
                }
                // No matching UUID, or any exception during the scan, returns false.
                return false;
            }
            catch (Exception fee)
            {
                return false;
            }
        }
        #endregion
    }
}
