/*
 * Manages stream authority for the device tree's checkboxes. Request_Authority sends a
 * DS_AUTHORITY_CONTROL request through the parent, and the reply comes back to
 * CheckNode_AfterReponse. That method checks or unchecks the matching nodes, sets the Authority
 * flag in each node's TreeNodeInfo Tag and assigns the info back, and keeps the shared counters
 * nTotal_CheckedCamera and m_nTotal_DeviceAuthoCount in step. MAX_ALL_CHECK_COUNT caps checked
 * nodes both when a request is sent and when children are checked. Connect and reconnect events
 * re-request or clear a recorder's checks, and a rights error opens a password form whose OK
 * handler resends the request.
 */
using CommonCustomControlLib.CustomTreeView;
using TreeNodeInfo = CommonCustomControlLib.CustomTreeView.NodeInfo;
using CommonLib;
using CommonLib.Channels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;

using CommonLib.Control;
using CommonMessageForms;
using CommonCustomControlLib;

using System.Diagnostics;

namespace CommonModuleLib
{
    public partial class DeviceTreeCtrl : System.Windows.Forms.Control, System.IDisposable
    {
        private void CheckNode_AfterReponse(RequestObj resobj)
        {
            // The flag is set for the whole of the reply handling and cleared again on both normal
            // exits, the early return below and the last line. Any new return path must also clear
            // it.
            AfterCheckDisable = true;
            // Expects the first data item to be the SearchAuthority built by Request_Authority or
            // multipwForm_OKEvent. Its Uuid is the device, its ParentUuid is the site, and the
            // request's m_nNodeUuid is the node that was checked.
            SearchAuthority search = (SearchAuthority)resobj.m_lstData[0];
            // Only record-mode stream replies are applied. Any other stream type leaves the tree
            // and counters untouched.
            if (search.m_nStreamType != STREAM_TYPE.REC_MOD_TYPE)
            {
                AfterCheckDisable = false;
                return;
            }

            string parenteUuid = search.ParentUuid.ToString();
            string childeUuid = search.Uuid.ToString();
            string nodeUuid = resobj.m_nNodeUuid.ToString();
            // Find with searchAllChildren true returns every node of that name at any depth. The
            // same device under more than one site therefore yields several nodes, and the site
            // comparisons below choose among them.
            TreeNode[] find_Upper = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(childeUuid, true);
            TreeNode[] find_Lower = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(nodeUuid, true);
            // When the requested node is no longer in the tree, nothing is checked. A successful
            // reply only triggers a full recount of checked cameras in the else branch.
            if (find_Lower.Length > 0)
            {
                switch (resobj.m_nResCode)
                {
                    case RES_CODE.SUCCESS:
                        // A granted stream request. Device nodes check themselves and their
                        // eligible descendants, while camera-type nodes check only themselves.
                        if (resobj.m_nSubCommand == SUB_REQ_TYPE.AUTH_GET_SREAM)
                        {
                            TreeNodeInfo lower_nodeInfo = (TreeNodeInfo)find_Lower[0].Tag;
                            int nCheckedCameraCount = 0;
                            // The device authority counter rises only when the first match was not
                            // yet authorized, so a repeated success for the same node is not
                            // counted twice.
                            if (lower_nodeInfo.Authority == false) m_nTotal_DeviceAuthoCount++;

                            if (lower_nodeInfo.NodeType == NODETYPE.DEVICE)
                            {
                                for (int i = 0; i < find_Lower.Count(); i++)
                                {
                                    // Only the copy of the node whose direct parent is the reply's
                                    // site is changed. Copies under other sites keep their state.
                                    if (find_Lower[i].Parent.Name == parenteUuid)
                                    {
                                        // Snapshot of the total taken before the children are
                                        // checked, so the check after the loop can tell whether
                                        // this device's children would push the total past the
                                        // cap.
                                        int nFindLowerNodeParentCameraCount = nTotal_CheckedCamera;
                                        if (nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT)
                                        {
                                            find_Lower[i].Checked = true;
                                            lower_nodeInfo.Authority = true;
                                            find_Lower[i].Tag = lower_nodeInfo;
                                            nCheckedCameraCount = GetCheckedCameraCount(find_Lower[i]);
                                            // Checks eligible descendants bottom-up and adds one
                                            // to nTotal_CheckedCamera for each node that flips. It
                                            // stops as soon as the total reaches the cap, so a
                                            // device may end up only partly checked.
                                            CheckChildrenNodes(find_Lower[i].Nodes, true, lower_nodeInfo.Authority, nCheckedCameraCount);

                                            // Counts the direct children whose status is not one
                                            // of the event kinds. For example, with a cap of 16, a
                                            // snapshot of 10 and 8 such children, 10 + 8 = 18 >
                                            // 16, so the full-count popup appears if the total has
                                            // now reached 16.
                                            int checkCount = 0;
                                            foreach (TreeNode node in find_Lower[0].Nodes)
                                            {
                                                TreeNodeInfo nodeinfo = (TreeNodeInfo)node.Tag;
                                                if (nodeinfo.NodeStatus != NODESTATUS.EVENT &&
                                                    nodeinfo.NodeStatus != NODESTATUS.IPEVENT &&
                                                    nodeinfo.NodeStatus != NODESTATUS.BACKUPEVENT)
                                                {
                                                    ++checkCount;
                                                }
                                            }

                                            if (nFindLowerNodeParentCameraCount + checkCount > MAX_ALL_CHECK_COUNT)
                                            {
                                                if (!(nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT))
                                                {
                                                    m_bIsCameraCountFull = false;
                                                    string message = Language.GetInstance().GetText("IDS_CH_CHECK_COUNT_FULL");
                                                    ErrMsgPopup(message);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // When the total is already at the cap, a request with
                                            // get_authority false is sent. Request_Authority turns
                                            // that into AUTH_GET_SREAM_FAILOVER, whose reply comes
                                            // back to the branch below and unchecks the node.
                                            Request_Authority(Guid.Parse(find_Lower[0].Name), lower_nodeInfo.Authority, false, Guid.Parse(find_Lower[0].Name), Guid.Parse(find_Lower[0].Parent.Name));
                                        }
                                    }
                                }
                            }
                            else if (lower_nodeInfo.NodeType == NODETYPE.CHANNEL
                                || lower_nodeInfo.NodeType == NODETYPE.IPCAMERA
                                || lower_nodeInfo.NodeType == NODETYPE.CAMERA)
                            {
                                // Each camera-type node counts as one toward the total and is
                                // checked only while the total is under the cap. At the cap it
                                // stays as it was.
                                nCheckedCameraCount = GetCheckedCameraCount(find_Lower[0]);
                                if (nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT)
                                {
                                    find_Lower[0].Checked = true;
                                    ++nTotal_CheckedCamera;
                                    System.Diagnostics.Trace.WriteLine("[nTotal_CheckedCamera++] Count: " + nTotal_CheckedCamera.ToString());
                                    lower_nodeInfo.Authority = true;
                                    find_Lower[0].Tag = lower_nodeInfo;
                                }
                            }
                        }
                        else if (resobj.m_nSubCommand == SUB_REQ_TYPE.AUTH_GET_SREAM_FAILOVER)
                        {
                            for (int i = 0; i < find_Lower.Count(); i++)
                            {
                                // The site is found by walking up the ancestors, because a
                                // camera's direct parent is its device, not the site.
                                Guid g = GetParentSiteNodeUID(find_Lower[i]);
                                if (parenteUuid != g.ToString())
                                {
                                    continue;
                                }
                                else
                                {
                                    find_Lower[i].Checked = false;
                                    TreeNodeInfo ninfo = (TreeNodeInfo)find_Lower[i].Tag;

                                    // This mirrors the increment on grant: the device counter
                                    // drops only for a node that was authorized.
                                    if (ninfo.Authority == true) m_nTotal_DeviceAuthoCount--;

                                    ninfo.Authority = false;
                                    find_Lower[i].Tag = ninfo;

                                    if (((TreeNodeInfo)find_Lower[i].Tag).NodeType == NODETYPE.CHANNEL
                                        || ((TreeNodeInfo)find_Lower[i].Tag).NodeType == NODETYPE.CAMERA
                                        || ((TreeNodeInfo)find_Lower[i].Tag).NodeType == NODETYPE.IPCAMERA)
                                    {
                                        // The total is floored at zero, so releasing a node that
                                        // was never counted cannot make it negative.
                                        if (nTotal_CheckedCamera > 0)
                                        {
                                            --nTotal_CheckedCamera;
                                            System.Diagnostics.Trace.WriteLine("[nTotal_CheckedCamera--] Count: " + nTotal_CheckedCamera.ToString());
                                        }

                                        // For a camera, every device node with the reply's Uuid
                                        // under the same site is also unchecked, de-authorized and
                                        // cleared down through all its children.
                                        for (int j = 0; j < find_Upper.Count(); j++)
                                        {
                                            Guid g2 = GetParentSiteNodeUID(find_Upper[j]);
                                            if (parenteUuid == g2.ToString())
                                            {
                                                find_Upper[j].Checked = false;
                                                TreeNodeInfo ninfo2 = (TreeNodeInfo)find_Upper[j].Tag;
                                                ninfo2.Authority = false;
                                                find_Upper[j].Tag = ninfo2;
                                                if (find_Upper[j].Nodes.Count > 0)
                                                {
                                                    CheckChildrenNodes(find_Upper[j].Nodes, false, false, 0);
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // For a device node, all descendants are unchecked. Each
                                        // one that flips lowers the total by one through
                                        // SetCheckProperty.
                                        if (find_Lower[i].Nodes.Count > 0)
                                        {
                                            CheckChildrenNodes(find_Lower[i].Nodes, false, false, 0);
                                        }
                                    }
                                }
                            }
                        }

                        // Reports the device authority count to the parent only after SUCCESS
                        // replies, and only if a delegate is attached.
                        if (m_parent.deleDeviceAutholityCount != null) m_parent.deleDeviceAutholityCount(m_nTotal_DeviceAuthoCount);

                        break;
                    // Applies a grant the same way as the success path, but without changing the
                    // device counter, without the over-cap popup, and handling only the CHANNEL
                    // and CAMERA node types.
                    case RES_CODE.CM_UNEXPECTED_ERROR:
                        for (int i = 0; i < find_Lower.Count(); i++)
                        {
                            TreeNodeInfo lower_nodeInfo = (TreeNodeInfo)find_Lower[0].Tag;
                            int nCheckedCameraCount = 0;

                            if (lower_nodeInfo.NodeType == NODETYPE.DEVICE)
                            {
                                if (find_Lower[i].Parent.Name == parenteUuid)
                                {
                                    if (nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT)
                                    {
                                        find_Lower[i].Checked = true;
                                        lower_nodeInfo.Authority = true;
                                        find_Lower[i].Tag = lower_nodeInfo;
                                        nCheckedCameraCount = GetCheckedCameraCount(find_Lower[i]);
                                        CheckChildrenNodes(find_Lower[i].Nodes, true, lower_nodeInfo.Authority, nCheckedCameraCount);
                                    }
                                }

                            }
                            else if (lower_nodeInfo.NodeType == NODETYPE.CHANNEL || lower_nodeInfo.NodeType == NODETYPE.CAMERA)
                            {
                                nCheckedCameraCount = GetCheckedCameraCount(find_Lower[i]);
                                if (nTotal_CheckedCamera < MAX_ALL_CHECK_COUNT)
                                {
                                    find_Lower[i].Checked = true;
                                    ++nTotal_CheckedCamera;
                                    System.Diagnostics.Trace.WriteLine("[nTotal_CheckedCamera++] Count: " + nTotal_CheckedCamera.ToString());
                                    lower_nodeInfo.Authority = true;
                                    find_Lower[i].Tag = lower_nodeInfo;
                                }
                            }
                        }
                        break;
                    // Over the license limit: every match and all its descendants are unchecked
                    // and de-authorized before a modal warning is shown. The warning is disposed
                    // once the user closes it.
                    case RES_CODE.NET_PERRMISION_LICENSE_OVER:
                        for (int i = 0; i < find_Lower.Count(); i++)
                        {
                            find_Lower[i].Checked = false;
                            TreeNodeInfo ninfo = (TreeNodeInfo)find_Lower[i].Tag;
                            ninfo.Authority = false;
                            find_Lower[i].Tag = ninfo;
                            if (find_Lower[i].Nodes.Count > 0)
                                CheckChildrenNodes(find_Lower[i].Nodes, false, false, 0);
                        }

                        Screen screen = Screen.FromControl(this.m_parent);
                        OneBtnForm form = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.WARNING, screen);
                        form.MessageText = Language.GetInstance().GetText("IDS_CMS_MSG_SEARCH_AUTHORITY");
                        form.BringToFront();
                        form.ShowDialog();
                        form.Dispose();
                        break;
                    // The device wants extra passwords. Only one MultiPasswordForm is kept in
                    // multipwForm, and ShowDialog blocks here until it is closed.
                    case RES_CODE.SEARCH_AUTHORITY_INFO_REPLY_ERROR_AUTHORITY_RIGHITS:
                        Screen s = Screen.FromControl(this.m_parent);

                        if (this.multipwForm == null)
                        {
                            multipwForm = new MultiPasswordForm(s);
                            multipwForm.TopMost = true;

                            Recorder recorder = null;
                            // The login ID and display name are filled only when the channel is a
                            // Recorder. The name uses Name2 when m_nViewCameraNameOfDevice is
                            // above zero and Name otherwise, followed by the peer address in
                            // parentheses.
                            if (m_parent.m_DataCenter.GetChannel(search.Uuid) is Recorder)
                            {
                                recorder = (Recorder)m_parent.m_DataCenter.GetChannel(search.Uuid);

                                if (recorder != null)
                                {
                                    multipwForm.ID = recorder.NetInfo.m_strID;

                                    if (m_nViewCameraNameOfDevice > 0)
                                    {
                                        multipwForm.DeviceName = string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress);
                                    }
                                    else
                                    {
                                        multipwForm.DeviceName = string.Format("{0}({1})", recorder.Name, recorder.PeerAddress);
                                    }
                                }
                            }

                            // These ids are stored on the form so multipwForm_OKEvent can rebuild
                            // the same request later.
                            multipwForm.AuthorityUID = search.Uuid;
                            multipwForm.AuthorityParentUID = search.ParentUuid;
                            multipwForm.CamearUID = resobj.m_nNodeUuid;

                            // Removing the handler before adding it keeps exactly one
                            // subscription, so OK sends a single request.
                            multipwForm.OKEvent -= multipwForm_OKEvent;
                            multipwForm.OKEvent += multipwForm_OKEvent;

                            multipwForm.ShowDialog();
                        }
                        else
                        {
                            // A form whose handle still exists is just brought forward. Otherwise
                            // the old form is disposed and a new one is built exactly as in the
                            // branch above.
                            if (multipwForm.IsHandleCreated)
                            {
                                multipwForm.Activate();
                            }
                            else
                            {
                                multipwForm.Dispose();
                                multipwForm = null;

                                multipwForm = new MultiPasswordForm(s);
                                multipwForm.TopMost = true;

                                Recorder recorder = null;
                                if (m_parent.m_DataCenter.GetChannel(search.Uuid) is Recorder)
                                {
                                    recorder = (Recorder)m_parent.m_DataCenter.GetChannel(search.Uuid);
                                    if (recorder != null)
                                    {
                                        multipwForm.ID = recorder.NetInfo.m_strID;

                                        if (m_nViewCameraNameOfDevice > 0)
                                        {
                                            multipwForm.DeviceName = string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress);
                                        }
                                        else
                                        {
                                            multipwForm.DeviceName = string.Format("{0}({1})", recorder.Name, recorder.PeerAddress);
                                        }
                                    }
                                }

                                multipwForm.AuthorityUID = search.Uuid;
                                multipwForm.AuthorityParentUID = search.ParentUuid;
                                multipwForm.CamearUID = resobj.m_nNodeUuid;

                                multipwForm.OKEvent -= multipwForm_OKEvent;
                                multipwForm.OKEvent += multipwForm_OKEvent;

                                multipwForm.ShowDialog();
                            }
                        }

                        break;
                    // Any other result code unchecks and de-authorizes every match. A match with
                    // children has its descendants cleared, while a leaf match has its siblings
                    // cleared through its parent.
                    default:
                        for (int i = 0; i < find_Lower.Count(); i++)
                        {
                            find_Lower[i].Checked = false;
                            TreeNodeInfo ninfo = (TreeNodeInfo)find_Lower[i].Tag;
                            ninfo.Authority = false;
                            find_Lower[i].Tag = ninfo;

                            if (find_Lower[i].Nodes.Count > 0)
                                CheckChildrenNodes(find_Lower[i].Nodes, false, false, 0);
                            else if (find_Lower[i].Parent != null)
                                CheckChildrenNodes(find_Lower[i].Parent.Nodes, false, false, 0);
                        }
                        break;

                }
            }
            else
            {
                // With no matching node, a successful reply recomputes nTotal_CheckedCamera from
                // scratch. It sums GetCheckedCameraCount over the device nodes found under each
                // root node.
                if (resobj.m_nResCode == RES_CODE.SUCCESS)
                {
                    int nPrevCount = 0;

                    for (int i = 0; i < m_parent.CustomDeviceTreeview.treeView.Nodes.Count; i++)
                    {
                        List<TreeNode> treeList = FindDeviceNode(m_parent.CustomDeviceTreeview.treeView.Nodes[i]);
                        if (treeList != null)
                        {
                            for (int j = 0; j < treeList.Count; j++)
                            {
                                nPrevCount += GetCheckedCameraCount(treeList[j]);
                            }
                        }
                    }

                    nTotal_CheckedCamera = nPrevCount;
                }
            }



            // The timeline is refreshed when no node matched or when the first match ended up
            // unchecked. A checked first match skips the refresh.
            if (find_Lower.Length == 0)
                m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
            else if (!find_Lower[0].Checked)
                m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);

            AfterCheckDisable = false;

        }

        /// <summary>
        /// Rebuilds the AUTH_GET_SREAM request from the ids saved on the form and adds passwords 2,
        /// 3 and 4 in that order. The reply returns through CheckNode_AfterReponse like any other
        /// grant.
        /// </summary>
        void multipwForm_OKEvent(object sender, EventArgs e)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.DS_AUTHORITY_CONTROL;

            SearchAuthority authority = new SearchAuthority();
            authority.ParentUuid = multipwForm.AuthorityParentUID;
            authority.Uuid = multipwForm.AuthorityUID;
            req.m_nNodeUuid = multipwForm.CamearUID;
            authority.m_nStreamType = STREAM_TYPE.REC_MOD_TYPE;
            authority.m_MultiPasswordInfo.AdditionalPasswordList.Add(multipwForm.PASSWORD2);
            authority.m_MultiPasswordInfo.AdditionalPasswordList.Add(multipwForm.PASSWORD3);
            authority.m_MultiPasswordInfo.AdditionalPasswordList.Add(multipwForm.PASSWORD4);
            req.m_lstData.Add(authority);
            req.m_nSubCommand = SUB_REQ_TYPE.AUTH_GET_SREAM;

            this.m_parent.Request(req);
        }

        private void CheckNode_AfterConnect(EventObj EvtObj)
        {
            // The AfterCheck handler is detached while this runs and reattached at the end, so it
            // stays subscribed exactly once. Re-adding it without this removal would subscribe it
            // twice.
            this.m_parent.CustomDeviceTreeview.treeView.AfterCheck -= this.treeView_AfterCheck;

            // Only a Recorder payload is acted on, and only the first tree node with its Uuid is
            // considered.
            if (EvtObj.m_lstData.Count > 0 && ((Object)EvtObj.m_lstData[0]).GetType() == typeof(Recorder))
            {
                Recorder recorder = (Recorder)EvtObj.m_lstData[0];
                string UID = recorder.Uuid.ToString();
                TreeNode[] find_Upper = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(UID, true);

                if (find_Upper.Length > 0)
                {
                    // A checked device asks for authority for the whole device. Otherwise the
                    // request is made for the first checked child only, and the rest wait for its
                    // reply.
                    if (find_Upper[0].Checked == true)
                    {
                        Guid parent_uuid = GetParentSiteNodeUID(find_Upper[0]);
                        // Passing get_authority true makes Request_Authority send AUTH_GET_SREAM
                        // and skip the request when the total is at the cap.
                        Request_Authority(recorder.Uuid, ((TreeNodeInfo)find_Upper[0].Tag).Authority, true, recorder.Uuid, parent_uuid);
                    }
                    else
                    {
                        for (int i = 0; i < find_Upper[0].Nodes.Count; i++)
                        {
                            if (find_Upper[0].Nodes[i].Checked == true)
                            {
                                Guid parent_uuid = GetParentSiteNodeUID(find_Upper[0]);
                                Request_Authority(recorder.Uuid, ((TreeNodeInfo)find_Upper[0].Tag).Authority, true, Guid.Parse(find_Upper[0].Nodes[i].Name), parent_uuid);
                                break;
                            }
                        }
                    }
                }
            }

            this.m_parent.CustomDeviceTreeview.treeView.AfterCheck += this.treeView_AfterCheck;
        }
        /// <summary>
        /// On reconnect, the check is cleared on the device node, or else on its first checked
        /// child. The AfterCheck handler is not detached here, so these unchecks raise AfterCheck
        /// as usual.
        /// </summary>
        private void CheckNode_AfterReConnect(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count > 0)
            {
                if (((Object)EvtObj.m_lstData[0]).GetType() == typeof(Recorder))
                {
                    Recorder recorder = (Recorder)EvtObj.m_lstData[0];
                    string UID = recorder.Uuid.ToString();
                    TreeNode[] find_Upper = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(UID, true);
                    if (find_Upper.Length > 0)
                    {
                        if (find_Upper[0].Checked == true)
                            find_Upper[0].Checked = false;
                        else
                        {
                            for (int i = 0; i < find_Upper[0].Nodes.Count; i++)
                            {
                                if (find_Upper[0].Nodes[i].Checked == true)
                                {
                                    find_Upper[0].Nodes[i].Checked = false;
                                    break;
                                }
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Recurses depth-first, so grandchildren are set before their parent. While checking, it
        /// returns once the total reaches the cap. Because the return leaves only the current
        /// level, each outer level tests the cap again after its recursive call.
        /// </summary>
        private void CheckChildrenNodes(TreeNodeCollection ChildNodes, bool check, bool authority, int CheckedCameraCount)
        {
            for (int i = 0; i < ChildNodes.Count; ++i)
            {
                CheckChildrenNodes(ChildNodes[i].Nodes, check, authority, CheckedCameraCount);
                if (check && nTotal_CheckedCamera >= MAX_ALL_CHECK_COUNT) return;

                // When granting authority, a node is set only if CheckNodeStatusForAuthority
                // accepts it. Unchecking applies to every node.
                if (authority)
                {
                    if (CheckNodeStatusForAuthority(ChildNodes[i]))
                    {
                        SetCheckProperty(ChildNodes[i], check, authority, CheckedCameraCount);
                    }
                }
                else
                {
                    SetCheckProperty(ChildNodes[i], check, authority, CheckedCameraCount);
                }
            }
        }

        /// <summary>
        /// The total changes only when Checked actually flips: plus one from unchecked to checked,
        /// minus one (floored at zero) from checked to unchecked. Setting a node to the state it
        /// already has leaves the count alone.
        /// </summary>
        private void SetCheckProperty(TreeNode ChildNode, bool bCheck, bool bAuthority, int nCheckedCameraCount)
        {
            if (bCheck && ChildNode.Checked != bCheck)
            {
                ++nTotal_CheckedCamera;
                ++nCheckedCameraCount;
                System.Diagnostics.Trace.WriteLine("[nTotal_CheckedCamera++] Count: " + nTotal_CheckedCamera.ToString());
            }
            else if (ChildNode.Checked != bCheck)
            {
                if (nTotal_CheckedCamera > 0)
                {
                    --nTotal_CheckedCamera;
                    System.Diagnostics.Trace.WriteLine("[nTotal_CheckedCamera--] Count: " + nTotal_CheckedCamera.ToString());
                }
            }

            // Checked and Authority are always written, even when the count did not change. The
            // updated info is assigned back to Tag.
            ChildNode.Checked = bCheck;
            TreeNodeInfo child_info = (TreeNodeInfo)ChildNode.Tag;
            child_info.Authority = bAuthority;
            ChildNode.Tag = child_info;
        }

        /// <summary>
        /// Device노드의 자식노드들에서 선택되어진 Camera들을 추출한다.
        /// </summary>
        /// <param name="DeviceNode">기준이 되는 장비 노드</param>
        /// <returns>장비의 자식 카메라 중 Checked = true 인 항목들을 UID type으로 구성하여 리턴한다.</returns>
        private List<Guid> SearchCamList(TreeNode DeviceNode)
        {
            // Looks only at direct children. Each checked child's Name must parse as a Guid, or
            // Guid.Parse throws.
            List<Guid> returnList = new List<Guid>();
            for (int i = 0; i < DeviceNode.Nodes.Count; ++i)
            {
                if (DeviceNode.Nodes[i].Checked)
                {
                    returnList.Add(Guid.Parse(DeviceNode.Nodes[i].Name.ToString()));
                }
            }

            return returnList;
        }

        /// <summary>
        /// Any exception, including a Name that is not a Guid, makes the result null rather than
        /// being thrown.
        /// </summary>
        private BaseUnit Get_Unit_Info(string NodeName)
        {
            try
            {
                string Device_UID = NodeName;
                Guid Guid_Uid = Guid.Parse(Device_UID);
                BaseUnit deviceInfo = m_parent.m_DataCenter.GetChannel(Guid_Uid);
                return deviceInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// CLIENT nodes are looked up by the UID stored in their Tag. Every other node type goes
        /// through its Name. A null node or any exception gives null.
        /// </summary>
        private BaseUnit Get_Unit_Info(TreeNode node)
        {
            if (node == null)
                return null;

            try
            {
                TreeNodeInfo treeNode_Info = (TreeNodeInfo)node.Tag;
                if (treeNode_Info.NodeType == NODETYPE.CLIENT)
                {
                    BaseUnit unitInfo = m_parent.m_DataCenter.GetChannel(Guid.Parse(treeNode_Info.UID));
                    return unitInfo;
                }
                return Get_Unit_Info(node.Name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when the device node or one of its direct children has Authority set, and
        /// false otherwise.
        /// </summary>
        private bool DeviceAlreadyAuthority(TreeNode DeviceNode)
        {
            if (((TreeNodeInfo)DeviceNode.Tag).Authority)
                return ((TreeNodeInfo)DeviceNode.Tag).Authority;

            for (int i = 0; i < DeviceNode.Nodes.Count; i++)
            {
                if (((TreeNodeInfo)DeviceNode.Nodes[i].Tag).Authority)
                    return ((TreeNodeInfo)DeviceNode.Nodes[i].Tag).Authority;

                if (DeviceNode.Nodes[i].Nodes.Count > 0)
                    DeviceAlreadyAuthority(DeviceNode.Nodes[i]);
            }
            return false;
        }

        /// <summary>
        /// get_authority true sends AUTH_GET_SREAM and is skipped at the cap. False sends
        /// AUTH_GET_SREAM_FAILOVER and is always sent. The device, site and node ids set here are
        /// what the reply handler uses to find find_Upper, find_Lower and the site.
        /// </summary>
        private void Request_Authority(Guid Device_UID, bool authority, bool get_authority, Guid Node_UID, Guid SiteUid)
        {
            if (get_authority && nTotal_CheckedCamera >= MAX_ALL_CHECK_COUNT)
                return;

            RequestObj req = new RequestObj();
            SearchAuthority recorder = new SearchAuthority();
            recorder.Uuid = Device_UID;
            recorder.ParentUuid = SiteUid;
            recorder.m_nStreamType = STREAM_TYPE.REC_MOD_TYPE;

            if (get_authority)
            {
                req.m_nSubCommand = SUB_REQ_TYPE.AUTH_GET_SREAM;
            }
            else
            {
                req.m_nSubCommand = SUB_REQ_TYPE.AUTH_GET_SREAM_FAILOVER;
            }

            req.m_lstData.Add(recorder);
            req.m_nNodeUuid = Node_UID;
            req.m_nCommand = REQ_TYPE.DS_AUTHORITY_CONTROL;
            this.m_parent.Request(req);
        }

        /// <summary>
        /// Returns the node's own id if it is a site, otherwise the nearest site ancestor. For a
        /// camera under a device under a site, the loop passes the device and returns the site's
        /// Name. A null node or one with no site ancestor gives Guid.Empty.
        /// </summary>
        public Guid GetParentSiteNodeUID(TreeNode node)
        {
            Guid siteUid = Guid.Empty;
            if (node != null)
            {
                if (((TreeNodeInfo)node.Tag).NodeType == NODETYPE.SITE)
                {
                    siteUid = Guid.Parse(node.Name);
                    return siteUid;
                }

                for (TreeNode prntNode = node; prntNode.Parent != null; prntNode = prntNode.Parent)
                {
                    if (((TreeNodeInfo)prntNode.Parent.Tag).NodeType == NODETYPE.SITE)
                    {
                        siteUid = Guid.Parse(prntNode.Parent.Name);
                        break;
                    }
                }
            }
            return siteUid;
        }

        /// <summary>
        /// Only the first node with this id is examined. A device returns its own id when
        /// authorized. A channel or camera returns its parent device's id when that parent is
        /// authorized. Every other case returns Guid.Empty.
        /// </summary>
        public Guid GetAuthoritedNode(Guid UID)
        {

            TreeNode[] find_Upper = m_parent.CustomDeviceTreeview.treeView.Nodes.Find(UID.ToString(), true);

            if (find_Upper.Length <= 0)
                return Guid.Empty;

            TreeNode node = find_Upper[0];
            if (((TreeNodeInfo)node.Tag).NodeType == NODETYPE.DEVICE)
            {
                if (((TreeNodeInfo)node.Tag).Authority)
                    return Guid.Parse(node.Name);
                else
                    return Guid.Empty;
            }
            else if (((TreeNodeInfo)node.Tag).NodeType == NODETYPE.CHANNEL
                || ((TreeNodeInfo)node.Tag).NodeType == NODETYPE.CAMERA)
            {
                if (((TreeNodeInfo)node.Parent.Tag).Authority)
                    return Guid.Parse((node.Parent.Name));
                else
                    return Guid.Empty;
            }

            return Guid.Empty;
        }
    }
}
