/*
 * Keeps a device tree view in step with channel data by removing, relabeling and inserting nodes;
 * tree lookups match a TreeNode's Name against an object's Guid string, using a recursive
 * Nodes.Find over the whole tree. Recorder and site nodes are deleted by exact type. Deleting a
 * camera also clears its entry in m_dicSiteCameraNodes and asks each screen in the parent's screen
 * list to close media for that camera. Update_DeviceNode walks a batch of mixed objects: it
 * renames sites and recorders, refreshes the tag and image of existing camera nodes, and adds
 * nodes for cameras found in the site camera table, placed under their parent in CreateTime order.
 * Lookups of per-device and per-site nodes read shared dictionaries under m_LockTreeDic.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using XScreenCtrl;
using System.Runtime.InteropServices;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib;
using CommonCustomControlLib.CustomTreeView;
using CommonMessageForms;


namespace CommonModuleLib
{
    public partial class DeviceTreeCtrl:Control
    {
        /// <summary>
        /// Has the same shape as Update_DeviceNode (a batch of BaseObj in, an int out), so that
        /// method can be wrapped in this delegate.
        /// </summary>
        public delegate int DeleUpdate_DeviceNode(List<BaseObj> m_lstData);
        private delegate void ErrResponsetDelegate(RequestObj ResObj);

        //---------------------------------------------------------------------------------------------
        private struct Dickey
        {
            public Guid m_nUID;
            public Guid m_nPID;
        }


        /// <summary>
        /// Inside this class, this nested struct hides the NodeInfo type that tree nodes carry in
        /// their Tag, so code here that reads or builds tags names
        /// CommonCustomControlLib.CustomTreeView.NodeInfo in full.
        /// </summary>
        private struct NodeInfo
        {
            public CHANNEL_TYPE m_ChannelType;
            public UpdateCmd m_UpdateCmd;
            public long CreateTime;
            public Guid m_nUID;
            public Guid m_nPID;
            public Guid m_nPPID;
            public uint m_nLV;
        }
        public enum SORT_MODE
        {
            UID = 0,
            NAME,
            CONNECT,
            TYPE,
        }

        /// <summary>
        /// Members count up from 0, so each value is its position in the list, for example Device =
        /// 1, DisCamera = 8, AlarmOut = 10.
        /// </summary>
        public enum TreeImage
        {
            Group = 0,
            Device,
            IPCamera,
            PTZCamera,
            Camera,
            DisDevice,
            DisIPCamera,
            DisPTZCamera,
            DisCamera,
            AlarmIn,
            AlarmOut,
            DisAlarmIn,
            DisAlarmOut

        }
        /// <summary>
        /// NONE is 0, so it is also the default value of an UpdateCmd field in a freshly created
        /// NodeInfo struct.
        /// </summary>
        private enum UpdateCmd
        {
            NONE = 0,
            ADD,
            DELETE,
            UPDATE
        }

        /// <summary>
        /// Parses the node's Name as a Guid and scans the camera channel list linearly for a
        /// matching Uuid, storing the first match in camera. A null node or no match returns false
        /// and leaves camera unchanged. Any exception returns false in the same way, such as a Name
        /// that is not a Guid or a list element that is not a Camera.
        /// </summary>
        public bool Check_Node_CameraType(TreeNode Selected_Node, ref Camera camera)
        {
            try
            {
                if (Selected_Node != null)
                {
                    string sUID = Selected_Node.Name;
                    Guid CameraUID = System.Guid.Parse(sUID);
                    List<BaseUnit> listChannels = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.CAMERA);
                    for (int i = 0; i < listChannels.Count; i++)
                    {
                        Camera temp = (Camera)listChannels[i];
                        if (temp.Uuid == CameraUID)
                        {
                            camera = temp;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Same lookup as Check_Node_CameraType, but it searches the sensor channel list and fills
        /// alarmIn; a null node, no match or any exception returns false.
        /// </summary>
        public bool Check_Node_AlarmInType(TreeNode Selected_Node, ref Sensor alarmIn)
        {
            try
            {
                if (Selected_Node != null)
                {
                    string sUID = Selected_Node.Name;
                    Guid AlramInUID = System.Guid.Parse(sUID);
                    List<BaseUnit> listChannels = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.SENSOR);
                    for (int i = 0; i < listChannels.Count; i++)
                    {
                        Sensor temp = (Sensor)listChannels[i];
                        if (temp.Uuid == AlramInUID)
                        {
                            alarmIn = temp;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Same lookup again over the relay channel list, filling alarmout on a match and returning
        /// false otherwise.
        /// </summary>
        public bool Check_Node_AlarmOutType(TreeNode Selected_Node, ref Relay alarmout)
        {
            try
            {
                if (Selected_Node != null)
                {
                    string sUID = Selected_Node.Name;
                    Guid AlramOutUID = System.Guid.Parse(sUID);
                    List<BaseUnit> listChannels = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.RELAY);
                    for (int i = 0; i < listChannels.Count; i++)
                    {
                        Relay temp = (Relay)listChannels[i];
                        if (temp.Uuid == AlramOutUID)
                        {
                            alarmout = temp;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        public void Req_MediaCloseWithUID(Guid UID)
        {
            // The screen list is copied to an array under its lock, and the close calls below run
            // on that copy after the lock is released, so other threads can change the list while
            // media is being closed.
            XScreen[] lstScreen = null;
            if (m_parent.m_lstScreen != null)
            {
                lock (m_parent.m_lstScreen)
                {
                    lstScreen = m_parent.m_lstScreen.ToArray();
                    foreach (XScreen xS in lstScreen)
                    {
                        if (xS.bSelectedScreen)
                        {
                            break;
                        }
                    }
                }
            }

            if (lstScreen != null)
            {
                // Every screen in the snapshot is asked to close media for this camera UID, not
                // only the selected one.
                for (int i = 0; i < lstScreen.Length; i++)
                {
                    lstScreen[i].MediaClose_WithCamUID(UID);
                }
            }
        }

        public bool Delete_Camera_Tree(Guid uid)
        {
            try
            {
                // The search goes through all levels of the tree, so the camera is found wherever
                // it hangs; only the first match is handled below.
                TreeNode[] Find_Node = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(uid.ToString(), true);
                // The dictionary entry is dropped before the node is looked for, so it is gone
                // even when the tree holds no node for this UID and the method returns false.
                m_dicSiteCameraNodes.Remove(uid);
                if (Find_Node.Length > 0)
                {
                    // If Camera Check Node is checked then uncheck.
                    if ((MAN_TYPE.SEARCH == m_parent.ParentMan_Type) && (Find_Node[0].Checked))
                    {
                        // In SEARCH mode the check state is cleared before the node is removed, so
                        // any handling tied to unchecking runs while the node is still in the
                        // tree.
                        Find_Node[0].Checked = false;
                    }

                    Find_Node[0].Remove();
                    // The node's Name is the uid string it was found by, so parsing it gives back
                    // uid. A parse or close failure is caught below and the method returns false,
                    // even though the node is already gone.
                    Req_MediaCloseWithUID(Guid.Parse(Find_Node[0].Name));
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A null camera returns false; otherwise the result is Delete_Camera_Tree's: true only if
        /// a tree node with the camera's Uuid was found and removed.
        /// </summary>
        public bool DeleteCameraNode(Camera camera)
        {
            try
            {
                if (camera != null)
                {
                    return Delete_Camera_Tree(camera.Uuid);
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Delete_Device_Tree(List<BaseObj> m_lstData)
        {
            try
            {
                for (int i = 0; i < m_lstData.Count; i++)
                {
                    // The exact type is compared, so objects of a class derived from Recorder are
                    // not matched, and items of any other type are ignored.
                    if (m_lstData[i].GetType() == typeof(Recorder))
                    {
                        Recorder record = (Recorder)m_lstData[i];
                        TreeNode[] Find_Node = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(record.Uuid.ToString(), true);

                        if (Find_Node.Length > 0)
                        {
                            // Every node whose Name matches the recorder's Uuid is removed, not
                            // only the first, so duplicates anywhere in the tree are cleared too.
                            for (int j = 0; j < Find_Node.Length; j++)
                            {
                                Find_Node[j].Remove();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The loop sits inside the try, so one exception stops the whole pass and items
                // after the failing one are not processed; the error is only written to the trace
                // output.
                System.Diagnostics.Trace.WriteLine("[EXCEPTION] Delete_Device_Tree(): " + ex.Message + "\n Location: " + ex.StackTrace);
            }
        }

        public void Delete_Site_Tree(List<BaseObj> m_lstData)
        {
            try
            {
                for (int i = 0; i < m_lstData.Count; i++)
                {
                    // As in Delete_Device_Tree, only objects whose runtime type is exactly Site
                    // are handled, and each node matching its Uuid is removed.
                    if (m_lstData[i].GetType() == typeof(Site))
                    {
                        Site doma = (Site)m_lstData[i];
                        TreeNode[] Find_Node = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(doma.Uuid.ToString(), true);
                        if (Find_Node.Length > 0)
                        {
                            for (int j = 0; j < Find_Node.Length; j++)
                            {
                                Find_Node[j].Remove();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the pass early, and the remaining sites stay in the tree.
                System.Diagnostics.Trace.WriteLine("[EXCEPTION] Delete_Site_Tree(): " + ex.Message + "\n Location: " + ex.StackTrace);
            }
        }

        //---------------------------------------------------------
        /// <summary>
        /// 비트 디바이스 Update
        /// </summary>
        private void UpdateBitDevice(List<BaseObj> Objectlist)
        {
        }

        private void Update_FirstSiteNode()
        {
        }

        /// <summary>
        /// 디바이스 Node Update
        /// </summary>
        /// <param name="m_lstData"></param>
        private int Update_DeviceNode(List<BaseObj> m_lstData)
        {
            // Handles each object by its type. Sites and recorders only get their node text
            // refreshed. IS_INSTANCE cameras are deleted from the tree. Other cameras either have
            // their existing node refreshed or get a new node. This method has no catch of its
            // own, so an exception (for example from a tag cast) reaches the caller and ends the
            // batch.
            for (int i = 0; i < m_lstData.Count; i++)
            {
                if (m_lstData[i].GetType() == typeof(CommonLib.Site))
                {
                    CommonLib.Site siteTemp = (CommonLib.Site)m_lstData[i];
                    TreeNode[] Find_Device = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(siteTemp.Uuid.ToString(), true);
                    if (Find_Device.Length > 0)
                    {
                        // Text is only written when it differs, so unchanged names leave the node
                        // untouched; only the first node found is renamed.
                        if (Find_Device[0].Text != siteTemp.Name)
                        {
                            Find_Device[0].Text = siteTemp.Name;
                        }
                    }
                    else
                    {
                        // A site that is not in the tree is skipped, and the remaining items are
                        // still processed.
                        continue;
                    }
                }
                else if (m_lstData[i].GetType() == typeof(Recorder))
                {
                    Recorder rec = (Recorder)m_lstData[i];
                    TreeNode[] Find_Device = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(rec.Uuid.ToString(), true);
                    if (Find_Device.Length > 0)
                    {
                        // Locks on the TreeNode object itself, which only excludes other code that
                        // locks the same node instance.
                        lock (Find_Device[0])
                        {
                            // Mode 0 shows Name and mode 1 shows Name2, each followed by the peer
                            // address in parentheses, so name A with address B becomes "A(B)"; any
                            // other mode leaves the text as it is.
                            if (m_nViewCameraNameOfDevice.Equals(0))
                            {
                                if (Find_Device[0].Text != (rec.Name + "(" + rec.PeerAddress + ")"))
                                {
                                    
                                    Find_Device[0].Text = rec.Name + "(" + rec.PeerAddress + ")";
                                }
                            }
                            else if (m_nViewCameraNameOfDevice.Equals(1))
                            {
                                //Name2
                                if (Find_Device[0].Text != (rec.Name2 + "(" + rec.PeerAddress + ")"))
                                {
                                    Find_Device[0].Text = rec.Name2 + "(" + rec.PeerAddress + ")";
                                }
                            }
                            else
                            { }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (m_lstData[i] is Camera)
                {
                    // This check uses "is Camera", so derived camera classes are matched here,
                    // unlike the exact-type checks for Site and Recorder. An IS_INSTANCE camera is
                    // removed from the tree and skipped, so it is never relabeled or added below.
                    if (((Camera)(m_lstData[i])).Capability.HasFlag(CommonLib.CGAP.IS_INSTANCE))
                    {
                        if (m_lstData[i] as CommonLib.Channels.Camera != null)
                        {
                            Delete_Camera_Tree(((CommonLib.Channels.Camera)m_lstData[i] as CommonLib.Channels.Camera).Uuid);
                            continue;
                        }
                    }
                    if (m_lstData[i] as Camera != null)
                    {
                        TreeNode[] Find_Camera = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(((Camera)m_lstData[i]).Uuid.ToString(), true);
                        // A camera that already has a node is refreshed in place; one without a
                        // node falls to the else branch and may be created.
                        if (Find_Camera.Length > 0)
                        {
                            if (m_nViewCameraNameOfDevice.Equals(0))
                            {
                                if (Find_Camera[0].Text != (((Camera)m_lstData[i]).Name + "(" + ((Camera)m_lstData[i]).PeerAddress + ")"))
                                {
                                    Find_Camera[0].Text = ((Camera)m_lstData[i]).Name + "(" + ((Camera)m_lstData[i]).PeerAddress + ")";
                                }
                            }
                            else if (m_nViewCameraNameOfDevice.Equals(1))
                            {
                                //Name2
                                if (Find_Camera[0].Text != (((Camera)(m_lstData[i])).Name2 + "(" + ((Camera)m_lstData[i]).PeerAddress + ")"))
                                {
                                    Find_Camera[0].Text = ((Camera)m_lstData[i]).Name2 + "(" + ((Camera)m_lstData[i]).PeerAddress + ")";
                                }
                            }
                            else
                            { }
                            // A node whose Tag is null or not this NodeInfo makes this cast or the
                            // writes below throw, which stops the rest of the batch.
                            CommonCustomControlLib.CustomTreeView.NodeInfo cameraTag = (CommonCustomControlLib.CustomTreeView.NodeInfo)Find_Camera[0].Tag;

                            //Node Type -----------------------------------------------//
                            bool bPtz = ((int)((Camera)m_lstData[i]).m_nPtzCap&(int)CommonLib.PTZ_CAP.ALL)!=0;
                            if (bPtz)
                                cameraTag.NodeType = NODETYPE.PTZ;
                            else
                                cameraTag.NodeType = NODETYPE.CAMERA;

                            cameraTag.NodeSubType = GetNodeSubType((Camera)m_lstData[i]);

                            if (((CommonLib.Channels.Camera)m_lstData[i]).Status.HasFlag((CommonLib.CESTS.C_REC)))
                                cameraTag.NowRecording = true;

                            // Connection wins over the Disable flag: a connected camera is
                            // CONNECT, or CONNECT_OUTSERVER when it lacks SMART_CAMERA and the
                            // parent is in SEARCH mode. A disabled camera only shows DISABLED when
                            // it is not connected.
                            if (((CommonLib.Channels.Camera)m_lstData[i]).Status.HasFlag((CommonLib.CESTS.C_CONNECTED)))
                            {
                                if ((!((CommonLib.Channels.Camera)m_lstData[i]).Capability.HasFlag(CGAP.SMART_CAMERA))
                                    && (m_parent.ParentMan_Type == MAN_TYPE.SEARCH))
                                {
                                    cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.CONNECT_OUTSERVER;
                                }
                                else
                                {
                                    cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.CONNECT;
                                }
                            }
                            else if (((CommonLib.Channels.Camera)m_lstData[i]).Disable)
                            {
                                cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLED;
                            }
                            else
                            {
                                cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;
                            }


                            // This second check sets NowRecording both ways, so it overrides the
                            // earlier one-way assignment and clears the flag when C_REC is off.
                            if (((CommonLib.Channels.Camera)m_lstData[i]).Status.HasFlag((CommonLib.CESTS.C_REC)))
                                cameraTag.NowRecording = true;
                            else
                                cameraTag.NowRecording = false;

                            // Assigning the tag back makes the edits stick whether NodeInfo is a
                            // class or a struct; with a struct, the changes above only touched a
                            // local copy until this line.
                            Find_Camera[0].Tag = cameraTag;

                            SetNode_ImageColor(Find_Camera[0],(CommonLib.Channels.Camera)(m_lstData[i]));

                            if (MAN_TYPE.SEARCH == m_parent.ParentMan_Type)
                            {
                                // In SEARCH mode the timeline is refreshed once for every camera
                                // node updated in the batch.
                                m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
                            }
                        }
                        else
                        {
                            // A camera with no node is only added when its Uuid appears in the
                            // site camera table; otherwise it gets no node.
                            if (IsAssignedCamera(((CommonLib.Channels.Camera)m_lstData[i]).Uuid))
                            {
                                // The new camera node hangs under the node whose Name equals the
                                // camera's ParentUuid. If that parent is not in the tree, the
                                // camera is skipped and the rest of the batch is still processed.
                                TreeNode[] Find_Device = this.m_parent.CustomDeviceTreeview.treeView.Nodes.Find(((CommonLib.Channels.Camera)m_lstData[i]).ParentUuid.ToString(), true);
                                if (Find_Device.Length > 0)
                                {
                                    var nodes = Find_Device[0].Nodes;

                                    CommonLib.Channels.Camera cameraInst = (CommonLib.Channels.Camera)m_lstData[i];


                                    TreeNode tNode = null;

                                    // IS_INSTANCE cameras have already been deleted and skipped
                                    // above, so a new node is always built in this branch.
                                    if (!(((CommonLib.Channels.Camera)(m_lstData[i])).Capability.HasFlag(CommonLib.CGAP.IS_INSTANCE)))
                                    {
                                        if (m_nViewCameraNameOfDevice.Equals(0))
                                        {
                                            tNode = new TreeNode(((CommonLib.Channels.Camera)(m_lstData[i])).Name + "(" + ((CommonLib.Channels.Camera)m_lstData[i]).PeerAddress + ")");
                                        }
                                        else if (m_nViewCameraNameOfDevice.Equals(1))
                                        {
                                            //Name2
                                            tNode = new TreeNode(((CommonLib.Channels.Camera)(m_lstData[i])).Name2 + "(" + ((CommonLib.Channels.Camera)m_lstData[i]).PeerAddress + ")");
                                        }

                                        // When the name mode is neither 0 nor 1, no node is built
                                        // and the method returns at once, so later objects in the
                                        // batch are not processed.
                                        if (tNode == null) return 0;
                                        tNode.Name = cameraInst.Uuid.ToString();
                                        CommonCustomControlLib.CustomTreeView.NodeInfo cameraTag = new CommonCustomControlLib.CustomTreeView.NodeInfo();

                                        //Node Type -----------------------------------------------//

                                        bool bPtz = ((int)cameraInst.m_nPtzCap & (int)CommonLib.PTZ_CAP.ALL) != 0;
                                        if (bPtz)
                                            cameraTag.NodeType = NODETYPE.PTZ;
                                        else
                                            cameraTag.NodeType = NODETYPE.CAMERA;

                                        cameraTag.NodeSubType = GetNodeSubType(cameraInst);

                                        if (cameraInst.Status.HasFlag((CommonLib.CESTS.C_REC)))
                                            cameraTag.NowRecording = true;

                                        if (cameraInst.Status.HasFlag((CommonLib.CESTS.C_CONNECTED)))
                                        {
                                            if ((!cameraInst.Capability.HasFlag(CGAP.SMART_CAMERA))
                                                && (m_parent.ParentMan_Type == MAN_TYPE.SEARCH))
                                            {
                                                cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.CONNECT_OUTSERVER;
                                            }
                                            else
                                            {
                                                cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.CONNECT;
                                            }
                                        }
                                        else if (cameraInst.Disable)
                                        {
                                            cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLED;
                                        }
                                        else
                                        {
                                            cameraTag.NodeStatus = CommonCustomControlLib.CustomTreeView.NODESTATUS.DISCONNECT;
                                        }


                                        if (((CommonLib.Channels.Camera)m_lstData[i]).Status.HasFlag((CommonLib.CESTS.C_REC)))
                                            cameraTag.NowRecording = true;
                                        else
                                            cameraTag.NowRecording = false;

                                        // UID, NodePID and CreateTime are stored on the tag;
                                        // CreateTime is what the sibling ordering below compares.
                                        cameraTag.UID = cameraInst.Uuid.ToString();
                                        cameraTag.NodePID = cameraInst.ParentUuid.ToString();
                                        cameraTag.CreateTime = cameraInst.CreateTime;
                                        tNode.Tag = cameraTag;
                                        SetNode_ImageColor(tNode, cameraInst);
                                        // The node is registered for GetSiteCameraNode lookups
                                        // before it is placed in the tree, and an existing entry
                                        // for the same Uuid is kept as is.
                                        if (!m_dicSiteCameraNodes.ContainsKey(cameraInst.Uuid))
                                            m_dicSiteCameraNodes.Add(cameraInst.Uuid, tNode);
                                    }
                                    else
                                    {
                                    }

                                    // In POS search mode the new node is registered in the
                                    // dictionary but never added under its parent.
                                    if ((tNode != null) && (m_parent.nSearchMode != SEARCH_MODE.POS))
                                    {
                                        if (nodes.Count > 0)
                                        {
                                            // Siblings are kept in rising CreateTime order: the
                                            // new node goes before the first sibling with a larger
                                            // CreateTime, or at the end. For siblings 10, 20, 30
                                            // and a new 25, j = 2 is the first with 30 > 25,
                                            // giving 10, 20, 25, 30; a new 20 lands after the
                                            // existing 20 because the test is strictly greater.
                                            for (int j = 0; j < nodes.Count; j++)
                                            {
                                                // Each sibling's Tag is read as a NodeInfo, so a
                                                // sibling without one makes this cast throw.
                                                long p1 = (((CommonCustomControlLib.CustomTreeView.NodeInfo)nodes[j].Tag).CreateTime);
                                                long p2 = (((CommonCustomControlLib.CustomTreeView.NodeInfo)tNode.Tag).CreateTime);
                                                if (p1 > p2)
                                                {
                                                    nodes.Insert(j, tNode);
                                                    break;
                                                }
                                                else if ((j == nodes.Count - 1))
                                                {
                                                    nodes.Add(tNode);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            nodes.Add(tNode);
                                        }
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                    }

                }
            }
            // Every return in this method yields 0, so the result carries no status.
            return 0;
        }
        private bool IsAssignedCamera(Guid UID)
        {
            // Only the first SITE_CAMERA_TABLE configuration is checked; when none exists, no
            // camera counts as assigned.
            var configList = m_parent.m_DataCenter.GetConfigList(CommonLib.Channels.CONFIGURATION_TYPE.SITE_CAMERA_TABLE);

            if (configList == null || configList.Count == 0)
                return false;

            var SiteTable = m_parent.m_DataCenter.GetSiteTable(configList[0].Uuid);

            var listChNode = SiteTable.List;

            // The result is true if at least one entry in that site table has an m_Uuid equal to
            // UID.
            var findNode = listChNode.FindAll(ch => ch.m_Uuid == UID);

            if (findNode != null && findNode.Count > 0)
                return true;

            return false;
        }
        /// <summary>
        /// 같은 장치에 속한 카메라 노드만 가져옵미다.
        /// </summary>
        /// <param name="DeviceUID"></param>
        /// <returns></returns>
        public TreeNode[] GetDeviceNodes(Guid DeviceUID)
        {
            // m_dicDeviceNoedsDic maps a device UID to an inner dictionary of nodes keyed by site
            // UID, as GetDeviceNode reads it. This copies the inner values into a new array under
            // m_LockTreeDic, in the dictionary's enumeration order, and returns null when the
            // device has no entry.
            TreeNode[] ret = null;
            lock (m_LockTreeDic)
            {
                Dictionary<Guid, TreeNode> DiscameraNode = null;
                // TryGetValue leaves DiscameraNode null on a miss, which is what the null test
                // below relies on.
                m_dicDeviceNoedsDic.TryGetValue(DeviceUID, out DiscameraNode);
                if (DiscameraNode != null)
                {
                    // The array is sized from the inner dictionary while the lock is held, so the
                    // count cannot change during the copy; later changes to the dictionary do not
                    // affect the returned array.
                    ret = new TreeNode[DiscameraNode.Count];

                    int i = 0;
                    foreach (var item in DiscameraNode)
                    {
                        ret[i] = item.Value;
                        i++;
                    }
                }
            }
            return ret;
        }
        public TreeNode GetDeviceNode(Guid DeviceUID, Guid SiteUID)
        {
            // Both lookups run under m_LockTreeDic; null comes back when either the device UID or
            // the site UID has no entry.
            lock (m_LockTreeDic)
            {
                Dictionary<Guid, TreeNode> DiscameraNode = null;
                m_dicDeviceNoedsDic.TryGetValue(DeviceUID, out DiscameraNode);
                if (DiscameraNode != null)
                {
                    TreeNode ret =null;
                    
                    DiscameraNode.TryGetValue(SiteUID, out ret);

                    return ret;
                }
            }
            return null;
        }

        public TreeNode GetSiteCameraNode(Guid UID)
        {
            TreeNode ret = null;
            lock (m_LockTreeDic)
            {
                // Returns the node that Update_DeviceNode registered for this camera UID, or null
                // when there is none.
                m_dicSiteCameraNodes.TryGetValue(UID, out ret);
            }
            return ret;
        }

        public void Refresh_nTotal_CheckedCamera(TreeNodeCollection Nodes)
        {
            // Adds to nTotal_CheckedCamera without resetting it, so the caller must zero the
            // counter first to get a fresh total. Camera and PTZ nodes whose tag has Authority set
            // count once each; every other node is searched recursively through its children.
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Camera and PTZ nodes are leaves for this count: their children are not visited.
                // Every node reached must carry a NodeInfo tag, or the cast throws.
                if ((((CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag).NodeType == NODETYPE.CAMERA)
                    || (((CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag).NodeType == NODETYPE.PTZ))
                {
                    if (((CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag).Authority)
                    {
                        nTotal_CheckedCamera++;
                    }
                }
                else
                {
                    Refresh_nTotal_CheckedCamera(Nodes[i].Nodes);
                }
            }
        }
    }
}
