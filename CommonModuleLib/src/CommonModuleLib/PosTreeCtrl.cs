/*
 * Builds and maintains a WinForms tree of federation systems, sites, devices and Epos encoder
 * channels inside the parent MenuComponent's CustomPosTreeview, reading all unit data through the
 * parent's data center. MakeEposTree rebuilds the whole tree from the top site of the first
 * site-table config and records a (UID, parent UID) snapshot in m_dicAssignInfoOrg. UpdateEposTree
 * later diffs a fresh snapshot against that one and applies ADD and DELETE commands node by node.
 * OnEvent and OnResponse route channel events to relabeling, removal and status updates, which
 * rewrite each node's NodeInfo tag before a redraw. Two lookup maps, site/Epos nodes by UID and
 * device nodes per device and site, are rebuilt from the tree after structural changes and feed
 * the incremental add path.
 */
#define TRACE


using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using Microsoft.Win32;
using CommonLib;
using CommonLib.Channels;
using SiteTable = CommonLib.Channels.SiteTable;
using XScreenCtrl;
using CommonMessageForms;
using CommonCustomControlLib;

using LogLib;

namespace CommonModuleLib
{
    /// <summary>
    /// Derives from Control, but every visual it changes belongs to m_parent.CustomPosTreeview, so
    /// the parent and its tree view must exist before construction and for as long as events keep
    /// arriving.
    /// </summary>
    public class PosTreeCtrl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Owner reached for everything: the tree view and its context menus, localized strings,
        /// the screen list, the data center and Request for outgoing commands. It is set once in
        /// the constructor and is dereferenced without a null check everywhere except
        /// ClearAllInfoTree.
        /// </summary>
        private MenuComponent m_parent;
        /// <summary>
        /// Holds the most recently opened find palette. A new form is created only while the
        /// parent's FindObjectExist flag is false, and its FindNode event is wired either to the
        /// whole-tree search or to the in-group search, depending on which menu opened it.
        /// </summary>
        public FindForm FindObjectForm = null;

        private List<UserGroup> m_lstUserGroup = new List<UserGroup>();
        /// <summary>
        /// Set to false for the duration of one EventViewerAfterCheck call, so the AfterCheck
        /// events raised by writing Checked on children and ancestors return immediately instead of
        /// recursing.
        /// </summary>
        private bool m_bEntrance = true;                            //<--// 체크박스 이벤트 중첩 방지용 플래그
        /// <summary>
        /// Read only by AddEposNode, so toggling it changes nothing until the next full
        /// MakeEposTree, which GroundMenu_HideDevice_Click triggers right after flipping the flag.
        /// </summary>
        private bool m_bShowDevice = true;                          //<--// 디바이스 노드 보이기, 숨기기
        /// <summary>
        /// Starts at 0 and is updated only from SystemInfo.m_bViewCamName2. Device labels are
        /// "Name(PeerAddress)" for 0 and "Name2(PeerAddress)" for 1, and every label builder in
        /// this class checks those two values.
        /// </summary>
        private int m_nViewCameraNameOfDevice;                      //<--// 디바이스명 보이기 0:제품명 1:카메라명
        // Map for channels
        private Dictionary<Guid, TreeNode> m_dicSiteAlarmNodes = null;		//<--// 사이트와 알람 아이템의 노드 <UID, TreeNode>
        /// <summary>
        /// Outer key is a device UID; the inner key is the UID in the parent site node's Name and
        /// the value is the device's node under that site. One device can therefore sit under
        /// several sites. GetDeviceNodes and GetDeviceNode read this map.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, TreeNode>> m_dicDeviceNoedsDic = null;
        /// <summary>
        /// Outer key is a device UID. The inner map holds the device itself under its own UID plus
        /// every Epos channel whose ParentUuid is that device. It stays null until the first
        /// InitDeviceInfoDictionary, which MakeEposTree runs before GetBaseObjInfo reads it.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, BaseUnit>> m_dicDeviceInfoDic = null;

        // 보안시스템에 할당된 유닛들의 Dictionary
        Dictionary<Dickey, NodeInfo> m_dicAssignInfoOrg = new Dictionary<Dickey, NodeInfo>();
        /// <summary>
        /// Pending ADD and DELETE commands. Update_AssignDictionary clears and refills it;
        /// UpdateEposTree then walks it. Keys pair UID and parent UID, so the same unit under two
        /// parents yields two separate commands.
        /// </summary>
        Dictionary<Dickey, NodeInfo> m_dicUpdateInfo = new Dictionary<Dickey, NodeInfo>();

        /// <summary>
        /// Held across the diff and the application of the commands in UpdateEposTree. The lookup
        /// maps are rebuilt only after it is released.
        /// </summary>
        private object treeUpdateInfoLocker = new object();         // tree info lock

        /// <summary>
        /// Public switch: when false and the parent is an EVENTOR, a right-click on a node opens no
        /// context menu at all.
        /// </summary>
        public bool m_bHasAlarmPermission = true;

        /// <summary>
        /// 메타데이터 오픈/닫기용 맵
        /// </summary>
        private Dictionary<System.Guid, uint> mediaIdDictionay = new Dictionary<Guid, uint>();

        #region Init
        /// <summary>
        /// Stores the owner and allocates the two node maps. The device info map is left null on
        /// purpose, because MakeEposTree builds it. Init_Event then subscribes to the parent's tree
        /// view, which must already exist at this point.
        /// </summary>
        public PosTreeCtrl(MenuComponent send_Instance)
        {
            this.m_parent = send_Instance;

            m_dicSiteAlarmNodes = new Dictionary<System.Guid, TreeNode>();
            m_dicDeviceNoedsDic = new Dictionary<System.Guid, Dictionary<Guid, TreeNode>>();
            
            Init_Event();
        }

        /// <summary>
        /// Handlers are attached only for an EVENTOR parent. For any other type the tree can still
        /// be built and updated, but this class gives it no mouse, keyboard, menu or checkbox
        /// behaviour. Nothing here detaches the handlers again.
        /// </summary>
        private void Init_Event()
        {
            if (this.m_parent.ParentMan_Type == MAN_TYPE.EVENTOR )
            {
                // 트리뷰 마우스 이벤트처리
                this.m_parent.CustomPosTreeview.treeView.MouseUp += treeView_MouseUp;
                this.m_parent.CustomPosTreeview.treeView.OnNodeClick += treeView_NodeMouseClick;
                this.m_parent.CustomPosTreeview.pnlMain.MouseClick += pnlMain_MouseClick;
                this.m_parent.CustomPosTreeview.GroundMenu_FindObject.Click += GroundMenu_FindObject_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_SortUID.Click += GroundMenu_SortUID_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_SortName.Click += GroundMenu_SortName_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_SortType.Click += GroundMenu_SortType_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_SortConnected.Click += GroundMenu_SortConnected_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_ExpandAll.Click += GroundMenu_ExpandAll_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_CollapseAll.Click += GroundMenu_CollapseAll_Click;
                this.m_parent.CustomPosTreeview.GroundMenu_HideDevice.Click += GroundMenu_HideDevice_Click;
                this.m_parent.CustomPosTreeview.Context_Group.ItemClicked += Context_Group_ItemClicked;
                this.m_parent.CustomPosTreeview.Context_Device.ItemClicked += Context_Device_ItemClicked;

                // 키 처리
                this.m_parent.CustomPosTreeview.treeView.KeyDown += treeView_KeyDown;

                // Every checkbox change on the tree, including changes made in code, arrives here.
                // EventViewerAfterCheck uses m_bEntrance to limit the cascade to one pass.
                this.m_parent.CustomPosTreeview.treeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(EventViewerAfterCheck);
            }
        }

        /// <summary>
        /// Copies the parent's localized strings onto each tree menu item. The first group menu
        /// item reuses the find-object text. The method only assigns Text, so it can be run again
        /// whenever the strings object changes.
        /// </summary>
        public void Init_Language()
        {
            // 트리 좌측 메뉴
            this.m_parent.CustomPosTreeview.GroundMenu_FindObject.Text = this.m_parent.Strings.str_FindObject;
            this.m_parent.CustomPosTreeview.GroundMenu_SortUID.Text = this.m_parent.Strings.str_SortUID;
            this.m_parent.CustomPosTreeview.GroundMenu_SortName.Text = this.m_parent.Strings.str_SortName;
            this.m_parent.CustomPosTreeview.GroundMenu_SortType.Text = this.m_parent.Strings.str_SortType;
            this.m_parent.CustomPosTreeview.GroundMenu_SortConnected.Text = this.m_parent.Strings.str_SortConnected;

            // 알람 트리 좌측 메뉴
            this.m_parent.CustomPosTreeview.GroundMenu_ExpandAll.Text = this.m_parent.Strings.str_ExpandAllTree;
            this.m_parent.CustomPosTreeview.GroundMenu_CollapseAll.Text = this.m_parent.Strings.str_CollapseAllTree; 
            this.m_parent.CustomPosTreeview.GroundMenu_HideDevice.Text = this.m_parent.Strings.str_HideDeviceNode;

            // 알람 트리 그룹 선택 메뉴
            this.m_parent.CustomPosTreeview.Group_item1.Text = this.m_parent.Strings.str_FindObject;
            this.m_parent.CustomPosTreeview.Group_item2.Text = this.m_parent.Strings.str_ExpandThisGroup;
            this.m_parent.CustomPosTreeview.Group_item3.Text = this.m_parent.Strings.str_CollapseThisGroup;

            // 알람 트리 유닛 선택 메뉴
            this.m_parent.CustomPosTreeview.AlarmOut_item1.Text = this.m_parent.Strings.str_AlarmOutON;
            this.m_parent.CustomPosTreeview.AlarmOut_item2.Text = this.m_parent.Strings.str_AlarmOutOFF;

            // 알람 트리 아이템 선택 메뉴
            this.m_parent.CustomPosTreeview.AlarmIn_item1.Text = this.m_parent.Strings.str_AlarmViewer;

            // 디바이스 선택 메뉴
            this.m_parent.CustomPosTreeview.Device_item1.Text = this.m_parent.Strings.str_Connect;
            this.m_parent.CustomPosTreeview.Device_item2.Text = this.m_parent.Strings.str_DisConnect;
            this.m_parent.CustomPosTreeview.Device_item3.Text = this.m_parent.Strings.str_DeviceInfo;
            this.m_parent.CustomPosTreeview.Device_item4.Text = this.m_parent.Strings.str_Device_Webpage;
        }
        #endregion

        #region 키, 마우스 처리

        /// <summary>
        ///  노드 찾기 처리함수
        /// </summary>
        private void GroundMenu_FindObject_Click(object sender, EventArgs e)
        {
            // 팔레트 창을 선택된 모니터에 위치시키기
            if (m_parent.FindObjectExist == false)
            {
                // Raising the flag before Show means a second click while the palette is open does
                // nothing; the parent's Close_FindObjectFormStatus, hooked to CloseForm below,
                // handles the closing side.
                m_parent.FindObjectExist = true;
                // Screen.FromControl returns the monitor holding the largest part of the parent,
                // so the palette opens on the monitor the user is looking at.
                Screen scr = Screen.FromControl(m_parent);

                FindObjectForm = new FindForm(scr, 2);
                // This palette searches the whole tree; the group menu wires the in-group search
                // instead.
                FindObjectForm.FindNode += NodeFindForm_FindNode_ALL;
                FindObjectForm.CloseForm += m_parent.Close_FindObjectFormStatus;
                FindObjectForm.Show();
            }
        }


        /// <summary>
        ///  노드 정렬 (Sort by UID)
        /// </summary>
        private void GroundMenu_SortUID_Click(object sender, EventArgs e)
        {
            // Assigning TreeViewNodeSorter and calling Sort reorders the children at every level
            // with that comparer. ChangeTreeSize then lets the custom view recompute its layout
            // for the new order. The SITE_ORDERING event handler calls this same method when
            // device positions disagree with the stored ordering numbers.
            m_parent.CustomPosTreeview.treeView.TreeViewNodeSorter = new NodeSorterByUID();
            m_parent.CustomPosTreeview.treeView.Sort();
            m_parent.CustomPosTreeview.ChangeTreeSize();
        }


        /// <summary>
        ///  노드 정렬 (Sort by Name)
        /// </summary>
        private void GroundMenu_SortName_Click(object sender, EventArgs e)
        {
            // Name, type and connection sorts share the same three steps and differ only in the
            // comparer class.
            SortbyName();
        }

        /// <summary>
        ///  노드 정렬 (Sort by Type)
        /// </summary>
        private void GroundMenu_SortType_Click(object sender, EventArgs e)
        {
            // SortbyType sorts the whole tree whatever collection is passed to it.
            SortbyType(m_parent.CustomPosTreeview.treeView.Nodes);
        }


        /// <summary>
        ///  노드 정렬 (Sort by Connected)
        /// </summary>
        private void GroundMenu_SortConnected_Click(object sender, EventArgs e)
        {
            SortbyConnected(m_parent.CustomPosTreeview.treeView.Nodes);
        }

        /// <summary>
        ///  노드 모두 확장 / 축소
        /// </summary>
        private void GroundMenu_ExpandAll_Click(object sender, EventArgs e)
        {
            m_parent.CustomPosTreeview.treeView.ExpandAll();
        }

        private void GroundMenu_CollapseAll_Click(object sender, EventArgs e)
        {
            m_parent.CustomPosTreeview.treeView.CollapseAll();
        }

        /// <summary>
        ///  디바이스 노드 숨기기 / 보이기
        /// </summary>
        private void GroundMenu_HideDevice_Click(object sender, EventArgs e)
        {
            // Flips the flag, sets the menu caption to the opposite action, and rebuilds the tree
            // from scratch, because device nodes are only created or omitted during MakeEposTree.
            if (m_bShowDevice)
            {
                m_parent.CustomPosTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_ShowDeviceNode;
                m_bShowDevice = false;
                MakeEposTree();
            }
            else
            {
                m_parent.CustomPosTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_HideDeviceNode;
                m_bShowDevice = true;
                MakeEposTree();
            }
        }

        /// <summary>
        /// 전체역 차일드 노드 찾기
        /// </summary>
        /// <param name="text">노드 검색 문자값</param>
        private void NodeFindForm_FindNode_ALL(bool IsDown,string text)
        {
            // The warning box is created before the search runs, whether or not it is shown.
            // ShowDialog blocks until the user closes it. On a hit, focus returns to the tree so
            // the new selection is visible and keyboard input goes there.
            Screen scr = Screen.FromControl(m_parent);
            // The title and message come from the Language string table by resource ID.
            OneBtnForm InfoMsgForm = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"), MSG_IMAGE_TYPE.WARNING, scr);
            InfoMsgForm.TopMost = true;
            InfoMsgForm.MessageText = Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

            // IsDown selects the direction: the Next search walks in pre-order, the Prev search
            // walks backwards.
            if (IsDown)
            {
                if (TreeNodeNextFindAll(text))
                {
                    m_parent.CustomPosTreeview.treeView.Focus();
                }
                else
                {
                    InfoMsgForm.ShowDialog();
                }
            }
            else
            {
                if (TreeNodePrevFindAll(text))
                {
                    m_parent.CustomPosTreeview.treeView.Focus();
                }
                else
                {
                    InfoMsgForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 노드 찾기(아래) (전체)
        /// </summary>
        /// <param name="NodeText"></param>
        private bool TreeNodeNextFindAll(string NodeText)
        {
            // Search starts from the selected node, or from the first root when nothing is
            // selected, and returns false on an empty tree. The start node itself is never tested;
            // only its successors are. The result is true only after a match has been made the
            // selected node.
            TreeNode SelectedNode = new TreeNode();
            TreeNode NextFindNode = new TreeNode();

            if (m_parent.CustomPosTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomPosTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomPosTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomPosTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // Successor rule: first child, else next sibling, else the parent's next sibling, else
            // the grandparent's next sibling. It climbs at most two levels. Example: roots A(A1,
            // A2) and B, selected A2: A2 has no child and no next sibling, so the walk moves to
            // A's next sibling, B.
            if (SelectedNode.FirstNode != null)
            {
                NextFindNode = SelectedNode.FirstNode;
            }
            else if (SelectedNode.NextNode != null)
            {
                NextFindNode = SelectedNode.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.NextNode != null)
            {
                NextFindNode = SelectedNode.Parent.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.Parent != null && SelectedNode.Parent.Parent.NextNode != null)
            {
                NextFindNode = SelectedNode.Parent.Parent.NextNode;
            }
            else
            {
                NextFindNode = null;
            }

            // Each step compares lower-cased texts with IndexOf, so the match is a
            // case-insensitive substring search. Search text "cam" matches "Front CAM 1". An empty
            // search text matches at index 0, so the first successor is selected.
            while(NextFindNode != null)
            {
                string OldText = NextFindNode.Text.ToLower();
                NodeText = NodeText.ToLower();

                int nIndex = OldText.IndexOf(NodeText); ;

                if (nIndex >= 0)
                {
                    // Making the match the selected node means the next Find Down starts after it,
                    // so repeated searches step through the matches one by one.
                    m_parent.CustomPosTreeview.treeView.SelectedNode = NextFindNode;
                    return true;
                }
                else
                {
                    // The same successor rule as the start step, applied to the node just
                    // rejected.
                    if (NextFindNode.FirstNode != null)
                    {
                        NextFindNode = NextFindNode.FirstNode;
                    }
                    else if (NextFindNode.NextNode != null)
                    {
                        NextFindNode = NextFindNode.NextNode;
                    }
                    else if (NextFindNode.Parent != null && NextFindNode.Parent.NextNode != null)
                    {
                        NextFindNode = NextFindNode.Parent.NextNode;
                    }
                    else if (NextFindNode.Parent != null && NextFindNode.Parent.Parent != null && NextFindNode.Parent.Parent.NextNode != null)
                    {
                        NextFindNode = NextFindNode.Parent.Parent.NextNode;
                    }
                    else
                    {
                        NextFindNode = null;
                    }
                }
            }

            // Reached when the walk runs out of successors without a match. The caller then shows
            // the not-found box.
            return false;
        }

        /// <summary>
        /// 노드 찾기(위) (전체)
        /// </summary>
        /// <param name="NodeText"></param>
        private bool TreeNodePrevFindAll(string NodeText)
        {
            // Backward counterpart of TreeNodeNextFindAll, with the same start node, the same
            // case-insensitive test and the same selection side effect on a hit.
            TreeNode SelectedNode = new TreeNode();
            TreeNode PrevFindNode = new TreeNode();

            if (m_parent.CustomPosTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomPosTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomPosTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomPosTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // Predecessor rule: if there is a previous sibling, go to its last grandchild, else to
            // its last child, else to the sibling itself; if there is no previous sibling, go to
            // the parent. It descends at most two levels. Example: roots A(A1(A1a, A1b)) and B;
            // from B the walk visits A1b, A1a, A1, A, then stops.
            if (SelectedNode.PrevNode != null)
            {
                if (SelectedNode.PrevNode.LastNode != null && SelectedNode.PrevNode.LastNode.LastNode != null)
                    PrevFindNode = SelectedNode.PrevNode.LastNode.LastNode;
                else if (SelectedNode.PrevNode.LastNode != null)
                    PrevFindNode = SelectedNode.PrevNode.LastNode;
                else
                    PrevFindNode = SelectedNode.PrevNode;
            }
            else if (SelectedNode.Parent != null)
            {
                PrevFindNode = SelectedNode.Parent;
            }
            else
            {
                PrevFindNode = null;
            }
            
            // Each rejected node moves on by the same predecessor rule. The walk ends when a root
            // with no previous sibling is passed.
            while (PrevFindNode != null)
            {
                string OldText = PrevFindNode.Text.ToLower();
                NodeText = NodeText.ToLower();

                int nIndex = OldText.IndexOf(NodeText); ;

                if (nIndex >= 0)
                {
                    m_parent.CustomPosTreeview.treeView.SelectedNode = PrevFindNode;
                    return true;
                }
                else
                {
                    if (PrevFindNode.PrevNode != null)
                    {
                        if (PrevFindNode.PrevNode.LastNode != null && PrevFindNode.PrevNode.LastNode.LastNode != null)
                            PrevFindNode = PrevFindNode.PrevNode.LastNode.LastNode;
                        else if (PrevFindNode.PrevNode.LastNode != null)
                            PrevFindNode = PrevFindNode.PrevNode.LastNode;
                        else
                            PrevFindNode = PrevFindNode.PrevNode;
                    }
                    else if (PrevFindNode.Parent != null)
                    {
                        PrevFindNode = PrevFindNode.Parent;
                    }
                    else
                    {
                        PrevFindNode = null;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 이름별 정렬
        /// </summary>
        private void SortbyName()
        {
            // Sorts every level of the tree with the name comparer and then refreshes the custom
            // view's size.
            m_parent.CustomPosTreeview.treeView.TreeViewNodeSorter = new NodeSorterByName();
            m_parent.CustomPosTreeview.treeView.Sort();
            m_parent.CustomPosTreeview.ChangeTreeSize();
        }

        /// <summary>
        /// 타입별 정렬
        /// </summary>
        /// <param name="sendNodes"></param>
        private void SortbyType(TreeNodeCollection sendNodes)
        {
            m_parent.CustomPosTreeview.treeView.TreeViewNodeSorter = new NodeSorterByType();
            m_parent.CustomPosTreeview.treeView.Sort();
            m_parent.CustomPosTreeview.ChangeTreeSize();

        }

        /// <summary>
        /// 상태별 정렬
        /// </summary>
        /// <param name="sendNodes"></param>
        private void SortbyConnected(TreeNodeCollection sendNodes)
        {
            // Applies the connection-state comparer to the whole tree, whatever collection is
            // passed in.
            m_parent.CustomPosTreeview.treeView.TreeViewNodeSorter = new NodeSorterByConnect();
            m_parent.CustomPosTreeview.treeView.Sort();
            m_parent.CustomPosTreeview.ChangeTreeSize();
        }


        /// <summary>
        ///  알람 트리 그룹 메뉴 > 선택항목
        /// </summary>
        private void Context_Group_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // 노드찾기 (노드 찾기 팔렛트 출력)
            if (m_parent.CustomPosTreeview.Context_Group.Items[0].Selected)
            {
                // The branch is picked by the Selected (highlighted) state of each menu item at
                // click time, not by e.ClickedItem, and the three checks are independent ifs.
                if (m_parent.FindObjectExist == false)
                {
                    // 팔레트 창을 선택된 모니터에 위치시키기
                    m_parent.FindObjectExist = true;
                    Screen scr = Screen.FromControl(m_parent);

                    // Same single-instance rule as the ground-menu find, but the palette is wired
                    // to the search that stays inside the current top-level group.
                    FindObjectForm = new FindForm(scr, 1);
                    FindObjectForm.FindNode += NodeFindForm_FindNode_In_GROUP;
                    FindObjectForm.CloseForm += m_parent.Close_FindObjectFormStatus;
                    FindObjectForm.Show();
                }
            }

            // 그룹 확장
            if (m_parent.CustomPosTreeview.Context_Group.Items[1].Selected)
            {
                // ExpandAll on the selected node opens that node and every descendant below it;
                // other branches of the tree are left as they are.
                m_parent.CustomPosTreeview.treeView.SelectedNode.ExpandAll();
            }

            // 그룹 축소
            if (m_parent.CustomPosTreeview.Context_Group.Items[2].Selected)
            {
                // Collapses the selected group node.
                m_parent.CustomPosTreeview.treeView.SelectedNode.Collapse();
            }
        }


        /// <summary>
        /// 알람 트리 노드찾기 (그룹 내부)
        /// </summary>
        /// <param name="text">노드 검색 문자값</param>
        void NodeFindForm_FindNode_In_GROUP(bool IsDown,string text)
        {
            Screen scr = Screen.FromControl(m_parent);
            OneBtnForm InfoMsgForm = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"), MSG_IMAGE_TYPE.WARNING, scr);
            InfoMsgForm.TopMost = true;
            InfoMsgForm.MessageText = Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

            if (IsDown)
            {
                if (TreeNodeNextFind_In_GROUP(text))
                {
                    m_parent.CustomPosTreeview.treeView.Focus();
                }
                else
                {
                    InfoMsgForm.ShowDialog();
                }
            }
            else
            {
                if (TreeNodePrevFind_In_GROUP(text))
                {
                    m_parent.CustomPosTreeview.treeView.Focus();
                }
                else
                {
                    InfoMsgForm.ShowDialog();
                }
            }
        }


        /// <summary>
        /// 노드 찾기(아래) (그룹 내부)
        /// </summary>
        /// <param name="NodeText"></param>
        private bool TreeNodeNextFind_In_GROUP(string NodeText)
        {
            // Same start node, successor rule and match test as TreeNodeNextFindAll. The
            // difference is that a step which climbs out through an ancestor at Level 0 ends the
            // search, so the walk stays under the top-level node it started in.
            TreeNode SelectedNode = new TreeNode();
            TreeNode NextFindNode = new TreeNode();

            if (m_parent.CustomPosTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomPosTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomPosTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomPosTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            if (SelectedNode.FirstNode != null)
            {
                NextFindNode = SelectedNode.FirstNode;
            }
            else if (SelectedNode.NextNode != null)
            {
                NextFindNode = SelectedNode.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.NextNode != null)
            {
                // The parent is a root here, so moving to its next sibling would leave the group;
                // the search ends instead.
                if (SelectedNode.Parent.Level == 0)
                    NextFindNode = null;
                else
                    NextFindNode = SelectedNode.Parent.NextNode;
            }
            else if (SelectedNode.Parent != null && SelectedNode.Parent.Parent != null && SelectedNode.Parent.Parent.NextNode != null)
            {
                // The grandparent is a root here, so its next sibling belongs to another group and
                // the search ends.
                if (SelectedNode.Parent.Parent.Level == 0)
                    NextFindNode = null;
                else
                    NextFindNode = SelectedNode.Parent.Parent.NextNode;
            }
            else
            {
                NextFindNode = null;
            }

            // Example: roots S1(D1(E1), D2) and S2, starting at E1. D1 is Level 1, so the walk
            // moves to D2. From D2 the next hop would be S1's sibling S2, and S1 is Level 0, so
            // the search ends.
            while (NextFindNode != null)
            {
                string OldText = NextFindNode.Text.ToLower();
                NodeText = NodeText.ToLower();

                int nIndex = OldText.IndexOf(NodeText); ;

                if (nIndex >= 0)
                {
                    m_parent.CustomPosTreeview.treeView.SelectedNode = NextFindNode;
                    return true;
                }
                else
                {
                    if (NextFindNode.FirstNode != null)
                    {
                        NextFindNode = NextFindNode.FirstNode;
                    }
                    else if (NextFindNode.NextNode != null)
                    {
                        NextFindNode = NextFindNode.NextNode;
                    }
                    else if (NextFindNode.Parent != null && NextFindNode.Parent.NextNode != null)
                    {
                        // The loop repeats the group boundary checks of the start step, so no hop
                        // lands beyond the top-level group.
                        if (NextFindNode.Parent.Level == 0)
                            NextFindNode = null;
                        else
                            NextFindNode = NextFindNode.Parent.NextNode;
                    }
                    else if (NextFindNode.Parent != null && NextFindNode.Parent.Parent != null && NextFindNode.Parent.Parent.NextNode != null)
                    {
                        if (NextFindNode.Parent.Parent.Level == 0)
                            NextFindNode = null;
                        else
                            NextFindNode = NextFindNode.Parent.Parent.NextNode;
                    }
                    else
                    {
                        NextFindNode = null;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 노드 찾기(위) (그룹 내부)
        /// </summary>
        /// <param name="NodeText"></param>
        private bool TreeNodePrevFind_In_GROUP(string NodeText)
        {
            // Backward in-group search. It follows the predecessor rule of TreeNodePrevFindAll but
            // ends when the previous sibling is a root, or when the parent's previous sibling is a
            // root.
            TreeNode SelectedNode = new TreeNode();
            TreeNode PrevFindNode = new TreeNode();

            if (m_parent.CustomPosTreeview.treeView.SelectedNode != null)
            {
                SelectedNode = m_parent.CustomPosTreeview.treeView.SelectedNode;
            }
            else
            {
                if (m_parent.CustomPosTreeview.treeView.Nodes.Count > 0)
                {
                    SelectedNode = m_parent.CustomPosTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            int nNodeLevel = SelectedNode.Level;

            // A root-level previous sibling means the node itself is a root, so stepping back
            // would enter another group.
            if (SelectedNode.PrevNode != null)
            {
                if (SelectedNode.PrevNode.Level == 0)
                {
                    PrevFindNode = null;
                }
                else
                {
                    if (SelectedNode.PrevNode.LastNode != null && SelectedNode.PrevNode.LastNode.LastNode != null)
                        PrevFindNode = SelectedNode.PrevNode.LastNode.LastNode;
                    else if (SelectedNode.PrevNode.LastNode != null)
                        PrevFindNode = SelectedNode.PrevNode.LastNode;
                    else
                        PrevFindNode = SelectedNode.PrevNode;
                }
            }
            else if (SelectedNode.Parent != null)
            {
                // The parent is a root when its previous sibling sits at Level 0. Such a parent is
                // not visited; the search ends.
                if (SelectedNode.Parent.PrevNode != null && SelectedNode.Parent.PrevNode.Level == 0)
                {
                    PrevFindNode = null;
                }
                else
                    PrevFindNode = SelectedNode.Parent;
            }
            else
            {
                PrevFindNode = null;
            }
            
            // Same loop as the whole-tree Prev search, with the two root-level stops applied to
            // every step.
            while (PrevFindNode != null)
            {
                string OldText = PrevFindNode.Text.ToLower();
                NodeText = NodeText.ToLower();

                int nIndex = OldText.IndexOf(NodeText); ;

                if (nIndex >= 0)
                {
                    m_parent.CustomPosTreeview.treeView.SelectedNode = PrevFindNode;
                    return true;
                }
                else
                {
                    if (PrevFindNode.PrevNode != null)
                    {
                        if (PrevFindNode.PrevNode.Level == 0)
                        {
                            PrevFindNode = null;
                        }
                        else
                        {
                            if (PrevFindNode.PrevNode.LastNode != null && PrevFindNode.PrevNode.LastNode.LastNode != null)
                                PrevFindNode = PrevFindNode.PrevNode.LastNode.LastNode;
                            else if (PrevFindNode.PrevNode.LastNode != null)
                                PrevFindNode = PrevFindNode.PrevNode.LastNode;
                            else
                                PrevFindNode = PrevFindNode.PrevNode;
                        }
                    }
                    else if (PrevFindNode.Parent != null)
                    {
                        if (PrevFindNode.Parent.PrevNode != null && PrevFindNode.Parent.PrevNode.Level == 0)
                        {
                            PrevFindNode = null;
                        }
                        else
                            PrevFindNode = PrevFindNode.Parent;
                    }
                    else
                    {
                        PrevFindNode = null;
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///  알람 트리 디바이스 선택 메뉴 처리 (SetUp, SetDown, Info)
        /// </summary>
        private void Context_Device_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Screen numbers are 1-based; 0 means no selected screen was found.
            uint nSelectScreenNum = 0;

            XScreen[] arrScreen = null;

            // The screen list is copied to an array under its own lock, so other threads can
            // change the list while the menu action uses the copy.
            lock (m_parent.m_lstScreen)
            {
                arrScreen = m_parent.m_lstScreen.ToArray();   // 재생을 위한 카메라 조회		

                foreach (XScreen item in arrScreen)
                {
                    if (item.bSelectedScreen == true)
                    {
                        nSelectScreenNum = item.nScreenID;
                        break;
                    }
                }

                // With no selected screen, screen 1, the first array element, is used.
                if (nSelectScreenNum == 0)
                    nSelectScreenNum = 1;
            }


            // 연결
            if (m_parent.CustomPosTreeview.Context_Device.Items[0].Selected)
            {
                // Connect: a blank Recorder is filled in from the selected tree node by the
                // parent. Disable is cleared and the unit is sent back as CHANGE_CHANNEL_INFO. The
                // response comes back through OnResponse and recolours the node.
                RequestObj Req_UnitInfo = new RequestObj();
                Recorder SelDevice = new Recorder(System.Guid.Empty, System.Guid.Empty, CommonLib.Channels.RECORDER_TYPE.OTHERS);

                // Check_SelectedNodeDevice_In_EposTree fills SelDevice from the current selection;
                // the parent decides how the node maps to a recorder.
                m_parent.Check_SelectedNodeDevice_In_EposTree(ref SelDevice);
                SelDevice.Disable = false;

                Req_UnitInfo.m_lstData.Add(SelDevice);

                Req_UnitInfo.m_nCommand = REQ_TYPE.CHANGE_CHANNEL_INFO;

                m_parent.Request(Req_UnitInfo);
            }

            // 연결 해제
            else if (m_parent.CustomPosTreeview.Context_Device.Items[1].Selected)
            {
                // Disconnect mirrors Connect: Disable is set and the unit is sent as PUT_CHANNEL,
                // whose response also ends in Update_NodeStatus.
                RequestObj Req_UnitInfo = new RequestObj();
                Recorder SelDevice = new Recorder(System.Guid.Empty, System.Guid.Empty, CommonLib.Channels.RECORDER_TYPE.OTHERS);

                m_parent.Check_SelectedNodeDevice_In_EposTree(ref SelDevice);
                SelDevice.Disable = true;

                Req_UnitInfo.m_lstData.Add(SelDevice);

                Req_UnitInfo.m_nCommand = REQ_TYPE.PUT_CHANNEL;

                m_parent.Request(Req_UnitInfo);

            }

            // 디바이스 정보
            else if (m_parent.CustomPosTreeview.Context_Device.Items[2].Selected)
            {
                // Device node Names hold the device UID as a string, so Guid.Parse recovers it. A
                // Name that is not a Guid throws here.
                Guid DeviceUID = Guid.Parse(m_parent.CustomPosTreeview.treeView.SelectedNode.Name);

                // Falls back to the first screen when the stored number is beyond the array.
                // Example: with two screens, number 3 uses arrScreen[0], while number 2 uses
                // arrScreen[1].
                if (nSelectScreenNum > arrScreen.Length || nSelectScreenNum == 0)
                    arrScreen[0].CameraPropertie(DeviceUID);
                else
                    arrScreen[nSelectScreenNum - 1].CameraPropertie(DeviceUID);
            }
            // 디바이스 웹페이지 열기
            else if (m_parent.CustomPosTreeview.Context_Device.Items[3].Selected)
            {
                // Web page: the device is resolved from the selection, its setup type is read from
                // the registry, and the URL is built and launched from those.
                Recorder SelDevice = new Recorder(System.Guid.Empty, System.Guid.Empty, RECORDER_TYPE.OTHERS);
                m_parent.Check_SelectedNodeDevice_In_EposTree(ref SelDevice);

                string strModelName1 = SelDevice.NetInfo.m_strModelType;
                string strSetupType = Get_DeviceModeTypeInfo(SelDevice);

                CallCreatedUrl(strSetupType, SelDevice);
            }
        }

        /// <summary>
        /// Builds a device web URL from the registry setup type and the device's address entries,
        /// then launches the browser named in the call. The setup-type substrings are tested in
        /// order and the first match wins. That order matters: "Ipcam2" is tested before "Ipcam",
        /// because the plain "Ipcam" test would also match "Ipcam2".
        /// </summary>
        private void CallCreatedUrl(string setupType, Recorder deviceInfo)
        {
            string strUrl = "";

            // ip set in Admin, set port  (Port URL)
            string netAddress = deviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.HTTP);
            // netAddress and netPort come from the HTTP entries. LocalAddress comes from the LOCAL
            // entry and falls back to the NETWORK address when it is empty or 0.0.0.0.
            ushort netPort = deviceInfo.NetInfo.GetPort(ADDRESS_TYPE.HTTP);

            // ip set in Admin		(Paper IP)
            string LocalAddress = deviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.LOCAL);

            // If IP is not set then use network address.
            if (LocalAddress.Length == 0 || LocalAddress == "0.0.0.0")
                LocalAddress = deviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.NETWORK);


            // HTTP Devices
            // Depend on ConnectType	
            if (setupType.Contains("HTTP"))
            {
                // HTTP setup types use the NETWORK port. Port plus 3 is computed in int, so a port
                // of 65534 gives 65537 in the text rather than wrapping.
                ushort localPort = deviceInfo.NetInfo.GetPort(ADDRESS_TYPE.NETWORK);

                // 허브
                if (((long)deviceInfo.Capability & (long)CAPABILITY.WEB_GATE) == (long)(CAPABILITY.WEB_GATE))
                {
                    // Units with the WEB_GATE capability bit use the HTTP address and port
                    // unchanged.
                    strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                }
                // P2P
                else if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                    deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                {
                    strUrl = string.Format("http://{0}:{1}", netAddress, localPort + 3);
                }
                else if (deviceInfo.NetInfo.m_strModelName.Contains("SHR-204") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-208") ||
                    deviceInfo.NetInfo.m_strModelName.Contains("SHR-216") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-508") ||
                    deviceInfo.NetInfo.m_strModelName.Contains("SHR-516"))
                {
                    // The listed model-name substrings use the local address and the NETWORK port
                    // without an offset. The context menu keeps the web item disabled for these
                    // same models.
                    strUrl = string.Format("http://{0}:{1}", LocalAddress, localPort);
                }
                else
                {
                    // All other HTTP units use the local address with the NETWORK port plus 3.
                    strUrl = string.Format("http://{0}:{1}", LocalAddress, localPort + 3);
                }

                // The HTTP branch launches and returns here, so it never reaches the shared launch
                // at the end.
                Process.Start("IExplore.exe", strUrl);
                return;
            }

            // HTTP Devices
            // SANYO
            else if (setupType.Contains("Sanyo"))
            {
                // This branch passes the bare HTTP address, with no scheme or port.
                strUrl = netAddress.ToString();
            }
            else if (setupType.Contains("SIS"))
            {
                // For this setup type, NVR or SVR variants go to the P2P address when connected by
                // P2P, and to the fixed DEF_VALUE.DDNS_URL host otherwise. Other variants use the
                // local address with the HTTP port.
                if (setupType.Contains("NVR") || setupType.Contains("SVR"))
                {
                    if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                        deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                        strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                    else
                        strUrl = string.Format("http://{0}", DEF_VALUE.DDNS_URL);
                }
                else
                {
                    if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                        deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                        strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                    else
                        strUrl = string.Format("http://{0}:{1}", LocalAddress, netPort);
                }               
            }

            // HTTP Devices
            // WONWOO
            else if (setupType.Contains("Ipcam2"))
            {
                // This branch and the next differ only in the substring tested. Both use the HTTP
                // address for P2P and the local address otherwise, each with the HTTP port.
                if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                    deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                    strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                else
                    strUrl = string.Format("http://{0}:{1}", LocalAddress, netPort);
            }

            else if (setupType.Contains("Ipcam"))
            {
                if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                    deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                    strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                else
                    strUrl = string.Format("http://{0}:{1}", LocalAddress, netPort);
            }

            else if (setupType.Contains("Nadatel"))
            {
                // Like the NVR/SVR case above: the P2P address and HTTP port, or the fixed DDNS
                // host when not P2P.
                if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                    deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                    strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                else
                    strUrl = string.Format("http://{0}", DEF_VALUE.DDNS_URL);
            }
            else if (setupType.Contains("HWNVR"))
            {
                // The HWNVR and SWNVR branches below build the same URL as the Ipcam branches.
                if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                    deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                    strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                else
                    strUrl = string.Format("http://{0}:{1}", LocalAddress, netPort);
            }
            else if (setupType.Contains("SWNVR"))
            {
                if (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P_NVR ||
                    deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.P2P)
                    strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
                else
                    strUrl = string.Format("http://{0}:{1}", LocalAddress, netPort);
            }
            else if (setupType.Contains("Advantech"))
            {
                // This setup type always uses the HTTP address and port, whatever the connect
                // type.
                strUrl = string.Format("http://{0}:{1}", netAddress, netPort);
            }


            // Shared launch for every non-HTTP branch; strUrl is passed as the browser's
            // command-line argument.
            Process.Start("IExplore.exe", strUrl); 
        }

        /// <summary>
        /// A right-click on the background panel around the tree opens the ground menu (find, sort,
        /// expand, hide devices) at the click point.
        /// </summary>
        private void pnlMain_MouseClick(object sender, MouseEventArgs e)
        {
            // 마우스 우측 버튼
            if (e.Button == MouseButtons.Right)
            {
                // 마우스 위치
                System.Drawing.Point cursorPoint = new System.Drawing.Point(e.X, e.Y);
                m_parent.CustomPosTreeview.Context_Ground.Show(m_parent.CustomPosTreeview, cursorPoint);
            }
        }


        /// <summary>
        /// 트리뷰의 빈 공간 클릭 시 우측버튼 
        /// </summary>
        private void treeView_MouseUp(object sender, MouseEventArgs e)
        {
            //  트리뷰 노드 얻기
            TreeNode SelectedNode = m_parent.CustomPosTreeview.treeView.GetNodeAt(e.X, e.Y);

            // 마우스 우측 버튼
            if (e.Button == MouseButtons.Right)
            {
                // 마우스 위치
                Point cursorPoint = m_parent.CustomPosTreeview.Parent.PointToClient(Cursor.Position);

                // y값 보정
                cursorPoint.Y -= 30;

                // 노드가 없을 경우
                if (SelectedNode == null)
                    m_parent.CustomPosTreeview.Context_Ground.Show(m_parent.CustomPosTreeview, cursorPoint);
            }
        }


        /// <summary>
        ///  트리 마우스 이벤트 처리 (우측 버튼 누르면 팝업 메뉴 출력)
        /// </summary>
        private void treeView_NodeMouseClick(object sender, MouseEventArgs e)
        {
            // 마우스 우측 버튼
            if (e.Button == MouseButtons.Right)
            {
                // Without alarm permission, an EVENTOR parent shows no menu at all, not even the
                // ground menu.
                if (m_bHasAlarmPermission == false && m_parent.ParentMan_Type == MAN_TYPE.EVENTOR)
                    return;

                // 마우스 위치
                Point cursorPoint = m_parent.CustomPosTreeview.Parent.PointToClient(Cursor.Position);

                // y값 보정
                cursorPoint.Y -=30;

                // GetNodeAt is asked for the node in the click's row. The custom bounds in sender
                // then decide whether the click was on the node's label itself.
                TreeNode SelectedNode = m_parent.CustomPosTreeview.treeView.GetNodeAt(e.X, e.Y);

                // The custom tree raises OnNodeClick with a NodeBound as sender, holding the
                // clicked node's drawn rectangle.
                CustomTreeView.NodeBound NodeBoundInfo = (CustomTreeView.NodeBound)sender;

                // No node at the point: the final else shows the ground menu. A node row clicked
                // outside its label clears the selection and shows the same menu.
                if (SelectedNode != null)
                {
                    // 노드의 좌표 밖에 위치할 경우 노드 선택 해제
                    if (NodeBoundInfo.Right < e.X || NodeBoundInfo.Left > e.X || NodeBoundInfo.Top > e.Y || NodeBoundInfo.Bottom < e.Y)
                    {
                        // Clearing the selection keeps later menu actions from acting on a node
                        // the user did not click.
                        m_parent.CustomPosTreeview.treeView.SelectedNode = null;

                        // 우측 버튼 (그룹 X)
                        m_parent.CustomPosTreeview.Context_Ground.Show(m_parent.CustomPosTreeview, cursorPoint);
                    }

                    // 노드의 좌표 안에 위치할 경우 노드 선택
                    else
                    {
                        // The clicked node becomes the selection before any menu opens, because
                        // every menu action reads treeView.SelectedNode.
                        m_parent.CustomPosTreeview.treeView.SelectedNode = SelectedNode;

                        // 우측 버튼 (그룹)
                        if (((CustomTreeView.NodeInfo)SelectedNode.Tag).NodeType == CustomTreeView.NODETYPE.GROUP)
                        {
                            // Group nodes (sites) get the find, expand and collapse menu. EPOS and
                            // SYSTEM nodes fall through both branches and get no menu.
                            m_parent.CustomPosTreeview.Context_Group.Show(m_parent.CustomPosTreeview, cursorPoint);
                        }

                        // 우측 버튼 (디바이스)
                        else if (((CustomTreeView.NodeInfo)SelectedNode.Tag).NodeType == CustomTreeView.NODETYPE.DEVICE)
                        {
                            // 각 아이템별 권한에 따른 Eanabled 제어
                            m_parent.CustomPosTreeview.Context_Device.Items[0].Enabled = true;
                            // The rules below run in order and later ones override earlier ones.
                            // Example: a CONNECT device whose setup type contains HTTP, with a
                            // model not in the list and a user lacking the maintenance right, ends
                            // with Connect off, Disconnect off, Info on and Web page off.
                            m_parent.CustomPosTreeview.Context_Device.Items[1].Enabled = true;
                            m_parent.CustomPosTreeview.Context_Device.Items[2].Enabled = true;
                            m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = true;

                            // The connection state picks which of Connect and Disconnect is
                            // offered. A RETRYING node offers both, so a retry can be forced or
                            // stopped.
                            if (((CustomTreeView.NodeInfo)SelectedNode.Tag).NodeStatus == CustomTreeView.NODESTATUS.CONNECT)
                            {
                                m_parent.CustomPosTreeview.Context_Device.Items[0].Enabled = false;
                                m_parent.CustomPosTreeview.Context_Device.Items[1].Enabled = true;
                            }
                            else if (((CustomTreeView.NodeInfo)SelectedNode.Tag).NodeStatus == CustomTreeView.NODESTATUS.DISABLE)
                            {
                                m_parent.CustomPosTreeview.Context_Device.Items[0].Enabled = true;
                                m_parent.CustomPosTreeview.Context_Device.Items[1].Enabled = false;
                            }
                            else if (((CustomTreeView.NodeInfo)SelectedNode.Tag).NodeStatus == CustomTreeView.NODESTATUS.RETRYING)
                            {
                                m_parent.CustomPosTreeview.Context_Device.Items[0].Enabled = true;
                                m_parent.CustomPosTreeview.Context_Device.Items[1].Enabled = true;
                            }

                            // 웹페이지 열기 버튼 타입별 권한 처리
                            Recorder Device_Info = null;
                            // An empty string stands for "no setup type found" and is handled by
                            // the third branch below.
                            string strModelName = "";

                            // Device_Info starts null and is filled by the parent from the
                            // selected node. If it stays null, the last rule below disables every
                            // item.
                            m_parent.Check_SelectedNodeDevice_In_EposTree(ref Device_Info);

                            // The setup type is read from the registry only when a recorder was
                            // resolved.
                            if (Device_Info != null)
                                strModelName = Get_DeviceModeTypeInfo(Device_Info);

                            // HUB or Codicom은 안열림
                            if (strModelName.Contains("WebGate, DVR") || strModelName.Contains("Codicom"))
                            {
                                // The two setup-type substrings tested here never get a web page
                                // item.
                                m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;
                            }
                            // HTTP 제품은 특정기종 외는 모두 열림
                            else if (strModelName.Contains("HTTP"))
                            {
                                // A setup type containing HTTP implies Device_Info was resolved,
                                // because an unresolved device leaves strModelName empty. The
                                // listed model-name substrings match the ones CallCreatedUrl
                                // treats specially.
                                if (Device_Info != null)
                                {
                                    if (Device_Info.NetInfo.m_strModelName.Contains("SHR-204") || Device_Info.NetInfo.m_strModelName.Contains("SHR-208") ||
                                        Device_Info.NetInfo.m_strModelName.Contains("SHR-216") || Device_Info.NetInfo.m_strModelName.Contains("SHR-508") ||
                                        Device_Info.NetInfo.m_strModelName.Contains("SHR-516"))
                                    {
                                        m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;
                                    }
                                    else
                                        m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = true;
                                }
                            }
                            // 모델타입 없으면 안열림
                            else if (strModelName == "")
                            {
                                // An empty setup type reaches this test only after the Contains
                                // checks above, which an empty string cannot satisfy.
                                m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;
                            }
                            // Sensor는 안열림
                            else if (Device_Info != null && Device_Info.RecorderType == CommonLib.Channels.RECORDER_TYPE.SENSOR)
                            {
                                // SENSOR recorders get no web page item, whatever their setup
                                // type.
                                m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;
                            }
                            else
                            {
                                m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = true;
                            }

                            // 재연결 중인 장비는 웹페이지 열기 불가
                            if (((CustomTreeView.NodeInfo)SelectedNode.Tag).NodeStatus == CustomTreeView.NODESTATUS.RETRYING)
                            {
                                // A device that is still retrying cannot open its web page, even
                                // when its type would allow it.
                                m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;
                            }

                            //**Maintenance 항목 처리(유저권한)
                            if (Device_Info != null)
                            {
                                // Without the per-device maintenance right, Connect, Disconnect
                                // and Web page are turned off, while Info stays available.
                                if (!m_parent.m_DataCenter.CheckUserPermission(Device_Info.Uuid, USER_CAP.USER_CAP_DEVICEMAINT))
                                {
                                    m_parent.CustomPosTreeview.Context_Device.Items[0].Enabled = false;
                                    m_parent.CustomPosTreeview.Context_Device.Items[1].Enabled = false;
                                    m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;
                                }
                            }

                            // Epos에는 Device Menu가 없어야 함
                            if (Device_Info == null || Device_Info.Extension)
                            {
                                // Extension units and unresolved devices get a menu with every
                                // item disabled; the menu still opens.
                                m_parent.CustomPosTreeview.Context_Device.Items[0].Enabled = false;
                                m_parent.CustomPosTreeview.Context_Device.Items[1].Enabled = false;
                                m_parent.CustomPosTreeview.Context_Device.Items[2].Enabled = false;
                                m_parent.CustomPosTreeview.Context_Device.Items[3].Enabled = false;

                            }

                            // 디바이스 메뉴 (오른쪽버튼)
                            m_parent.CustomPosTreeview.Context_Device.Show(m_parent.CustomPosTreeview, cursorPoint);
                        }
                    }
                }

                // 우측 버튼 (그룹 X)
                else m_parent.CustomPosTreeview.Context_Ground.Show(m_parent.CustomPosTreeview, cursorPoint);
            }
        }


        /// <summary>
        ///  레지스트리에 저장된 디바이스 모델 타입의 Setup Type을 얻어옴
        /// </summary>
        /// <param name="Device_Info"></param>
        /// <returns></returns>
        private string Get_DeviceModeTypeInfo(Recorder Device_Info)
        {
            // Returns the "Setup Type" value of the device model's registry key, or an empty
            // string when the key or the value is missing. The result drives both menu enabling
            // and URL building.
            string model_name = Device_Info.NetInfo.m_strModelType;
            // The key path is a fixed base under HKLM plus the device's m_strModelType, so each
            // model type has its own key.
            string Software_Item_Name = @"SOFTWARE\Samsung\Techwin\TSM-2100\XNS\Vendor\Samsung\" + model_name;

            // Opened read-only (writable false). A null result means the key does not exist for
            // this model type.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(Software_Item_Name, false);
            if (rk == null)
            {
                System.Diagnostics.Trace.WriteLine("regkey null");
                return "";
            }

            // The loop compares value names with ordinal, case-sensitive equality, so only a value
            // named exactly "Setup Type" counts; a value that exists but is null leaves the result
            // empty.
            string[] nKeyArr = rk.GetValueNames();

            string SetupType = "";

            for (int i = 0; i < nKeyArr.Length; i++)
            {
                if (nKeyArr[i] == "Setup Type")
                {
                    object value = rk.GetValue(nKeyArr[i]);
                    
                    if (value != null)
                        SetupType = value.ToString();
                }
            }

            // Close releases the registry handle opened above.
            rk.Close();

            return SetupType;
        }


        /// <summary>
        /// 트리 이벤트 처리
        /// </summary>
        private void treeView_KeyDown(object sender, KeyEventArgs e)
        {
            // 노드 찾기
            if (e.Control && e.KeyCode == Keys.F)
            {
                // 팔레트 창을 선택된 모니터에 위치시키기
                if (m_parent.FindObjectExist == false)
                {
                    // Ctrl+F opens the whole-tree search palette under the same single-instance
                    // flag as the ground menu.
                    m_parent.FindObjectExist = true;
                    Screen scr = Screen.FromControl(m_parent);

                    // The second constructor argument here is 1, the value the group menu passes;
                    // the search wired below is still the whole-tree one.
                    FindObjectForm = new FindForm(scr, 1);
                    FindObjectForm.FindNode += NodeFindForm_FindNode_ALL;
                    FindObjectForm.CloseForm += m_parent.Close_FindObjectFormStatus;
                    FindObjectForm.Show();
                }
            }
        }

         /// <summary>
        /// 이벤트 뷰어 이벤트선택
        /// </summary>
        private void EventViewerAfterCheck(object sender, TreeViewEventArgs e)
        {
            // Without the guard, writing Checked on a child would raise AfterCheck again, and each
            // nested call would run its own child and parent passes.
            if (m_bEntrance)
            {
                m_bEntrance = false;

                // Children are updated first, so the parent pass below sees the new child states.
                ChildTreeNodeCheck(e.Node, e.Node.Checked);
                // Then ancestors are reconciled from the clicked node upward.
                ParentTreeNodeCheck(e.Node, e.Node.Checked);

                // Re-armed so the next user click is handled normally.
                m_bEntrance = true;
            }
        }

        /// <summary>
        /// 체크상태체크(입력한 노드에 하위노드 체크상태를 반영)
        /// </summary>
        void ChildTreeNodeCheck(TreeNode node, bool Checked)
        {
            // 하위 자식 노드를 입력한 상태로 체크를 한다
            foreach (TreeNode tr in node.Nodes)
            {
                // Depth-first: every descendant takes the clicked node's state before the node
                // itself is set.
                ChildTreeNodeCheck(tr, Checked);
            }
            node.Checked = Checked;
        }

        /// <summary>
        /// 체크상태체크(입력한 노드에 상위 노드 체크상태를 반영)
        /// </summary>
        void ParentTreeNodeCheck(TreeNode node, bool Checked)
        {
            // Root nodes have no parent to reconcile, which ends the upward recursion.
            if (node.Parent == null)
                return;

            bool CheckParent = true;
            // A parent is checked only if all its children are checked. Example: P with C1 checked
            // and C2 unchecked; checking C2 checks P, and then P's own parent is evaluated the
            // same way.
            foreach (TreeNode tr in node.Parent.Nodes)
            {

                if (!tr.Checked)
                {
                    CheckParent = false;
                    break;
                }
            }

            // Unchecking any child therefore unchecks every ancestor up to the root.
            node.Parent.Checked = CheckParent;
            ParentTreeNodeCheck(node.Parent, CheckParent);
        }

        #endregion

        #region 이벤트 처리

        /// <summary>
        /// 이벤트 처리
        /// </summary>
        public int OnEvent(EventObj EvtObj)
        {
            // Central event dispatcher. Handled cases fall through to a synchronous Refresh;
            // unknown event types return before it. The return value is 0 in every case.
            switch (EvtObj.m_nCommand)
            {
                // A full site list arrived, so the tree is rebuilt from scratch and resized.
                case EVENT_TYPE.RESPONSE_SITE_ALL:
                    {
                        MakeEposTree();
                        m_parent.CustomPosTreeview.ChangeTreeSize();
                    }
                    break;

                case EVENT_TYPE.INIT_MODEL:
                    {
                        // Only the visible nodes are cleared here; the lookup maps and the
                        // assignment snapshot keep their contents until the next rebuild.
                        ClearAllInfoTree();
                    }
                    break;

                case EVENT_TYPE.CONFIGURATION:
                    {
                        // Only the site-ordering configuration change triggers the incremental
                        // diff; other configuration events just refresh the view.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CONFIG_SITE_ORDERING)
                        {
                            UpdateEposTree();
                        }
                    }
                    break;
                case EVENT_TYPE.EVENT_CHANNEL:
                    {
                        // 장비나 대역폭 등 갱신
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.NODE_NETWORK_INFO)
                        {
                            // Network info changes only recolour nodes; text and structure stay
                            // unchanged.
                            Update_NodeStatus(EvtObj.m_lstData);
                        }
                        // 텍스트 갱신시에만.
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.NODE_CHANGE)
                        {
                            // Passing true lets the method relabel devices, unless the name option
                            // turns out unchanged. The map rebuild that follows is needed because
                            // relabeling swaps device nodes for clones.
                            CheckViewCameraNameOfDevice(EvtObj.m_lstData, true);
                            Init_TreeNodeDictionary();
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.NODE_CREATE)
                        {
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SITE_SEQUENCE)
                        {
                            // SITE_SEQUENCE, CONNECT, DISCONNECT, RECONNECT and STATUS_CHANGE all
                            // do the same two steps: refresh the first item's label or position,
                            // then recolour every listed recorder.
                            Update_DeviceNode(EvtObj.m_lstData);
                            Update_NodeStatus(EvtObj.m_lstData);
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SITE_ORDERING)
                        {
                            // Assumes the first data item is a Site; another type makes this cast
                            // throw.
                            Site SiteInfo = (Site)EvtObj.m_lstData[0];

                            TreeNode[] TargetNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(SiteInfo.Uuid.ToString(), true);
                            // Counts the group (sub-site) children seen so far, so device
                            // positions can be measured among non-group children only.
                            uint SiteDeviceCount = 0;
                            bool bResordering = false;
                            // Only the first node found with the site's UID is checked.
                            if (TargetNodes.Length > 0)
                            {
                                foreach (TreeNode Node in TargetNodes[0].Nodes)
                                {
                                    CustomTreeView.NodeInfo NodeInfo = (CustomTreeView.NodeInfo)Node.Tag;

                                    //사이트 제외한 차일드정렬
                                    if (NodeInfo.NodeType != CustomTreeView.NODETYPE.GROUP)
                                    {
                                        // Non-group child nodes carry a device UID in Name, which
                                        // is looked up in the site's ordering list.
                                        Guid NodeUID = Guid.Parse(Node.Name);
                                        Site.Ordering OrderingData = SiteInfo.m_lstOrdering.Find(x => x.m_nDeviceID == NodeUID);

                                        // Devices with no ordering entry keep their place and
                                        // their old ordering number.
                                        if (OrderingData == null)
                                        {
                                            continue;
                                        }

                                        // Expected position: index plus 1, minus the groups before
                                        // it. Example: children [SubSite, D1, D2] with D1 at index
                                        // 1 and one group seen gives 1+1-1 = 1. If D1's ordering
                                        // number is 2, the tree must be reordered.
                                        if (Node.Index + 1 - SiteDeviceCount != OrderingData.m_nOrderingNumber)
                                        {
                                            bResordering = true;
                                        }

                                        // The new ordering number is stored on every matched
                                        // device node, even when no reordering follows. The tag is
                                        // written back so the change reaches the node whether
                                        // NodeInfo is a value or a reference type.
                                        NodeInfo.nOrderingNumber = OrderingData.m_nOrderingNumber;
                                        Node.Tag = NodeInfo;

                                    }
                                    else
                                    {
                                        SiteDeviceCount++;
                                    }
                                }

                                // Any mismatch resorts the whole tree with the UID sorter, through
                                // the same handler as the menu item.
                                if (bResordering)
                                {
                                    GroundMenu_SortUID_Click(null, null);
                                }
                            }
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CONNECT)
                        {
                            Update_DeviceNode(EvtObj.m_lstData);
                            Update_NodeStatus(EvtObj.m_lstData);
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DISCONNECT)
                        {
                            Update_DeviceNode(EvtObj.m_lstData);
                            Update_NodeStatus(EvtObj.m_lstData);
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.RECONNECT || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.STATUS_CHANGE)
                        {
                            Update_DeviceNode(EvtObj.m_lstData);
                            Update_NodeStatus(EvtObj.m_lstData);
                        }

                        // Every EVENT_CHANNEL sub-type, including ones that change nothing, ends
                        // with a resize.
                        m_parent.CustomPosTreeview.ChangeTreeSize();
                    }
                    break;
                case EVENT_TYPE.EVENT_OBJECT:
                    {
                        // Removes the nodes for the listed recorders and sites, then rebuilds the
                        // maps so no entry points at a removed node.
                        DeleteTreeNode(EvtObj);
                        m_parent.CustomPosTreeview.ChangeTreeSize();
                        Init_TreeNodeDictionary();
                    }
                    break;

                case EVENT_TYPE.EVENT_DIO:
                    {
                        // Digital I/O and alarm events only recolour recorders; other data types
                        // in the list are ignored.
                        Update_NodeStatus(EvtObj.m_lstData);
                    }
                    break;
                case EVENT_TYPE.EVENT_ALARM:
                    {
                        Update_NodeStatus(EvtObj.m_lstData);
                    }
                    break;
                // Local create, change and delete events run the incremental diff instead of a
                // full rebuild.
                case EVENT_TYPE.EVENT_LOCAL:
                    {
                        // 생성/수정/삭제/Epos OutOnOff 이벤트
                        UpdateEposTree();
                    }
                    break;
                default:
                    // Unhandled event types skip the Refresh below.
                    return 0;
            }

            // Refresh repaints synchronously, so the status changes, which only live in node tags,
            // become visible.
            m_parent.CustomPosTreeview.treeView.Refresh();
            return 0;
        }

        /// <summary>
        /// Looks only at the first data item and dispatches on its exact runtime type; subclasses
        /// match none of the branches. The return value is 0 on every path.
        /// </summary>
        private int Update_DeviceNode(List<BaseObj> m_lstData)
        {
            if (m_lstData.Count > 0)
            {
                if (m_lstData[0].GetType() == typeof(Site))
                {
                    Site site = (Site)m_lstData[0];
                    TreeNode[] FindNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(site.Uuid.ToString(), true);
                    // The early return applies when the site has no node yet; nothing is created
                    // here.
                    if (FindNodes.Length <= 0) return 0;
                    // Only the first node with this UID is renamed.
                    if (FindNodes[0].Text != site.Name) FindNodes[0].Text = site.Name;
                }

                else if (m_lstData[0].GetType() == typeof(Recorder))
                {
                    Recorder recorder = (Recorder)m_lstData[0];
                    TreeNode[] FindNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(recorder.Uuid.ToString(), true);
                    if (FindNodes.Length <= 0) return 0;
                    // The device label follows the current name option. Only the first match is
                    // relabeled, so copies of the device under other sites keep their old text
                    // until the tree is rebuilt.
                    if (m_nViewCameraNameOfDevice == 0 && FindNodes[0].Text != string.Format("{0}({1})", recorder.Name, recorder.PeerAddress)) FindNodes[0].Text = string.Format("{0}({1})", recorder.Name, recorder.PeerAddress);
                    if (m_nViewCameraNameOfDevice == 1 && FindNodes[0].Text != string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress)) FindNodes[0].Text = string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress);                    
                }

                else if (m_lstData[0].GetType() == typeof(Epos))
                {
                    // An Epos with capability bit value 1 set is removed from the tree instead of
                    // updated. AddEposNode and the creation path below skip such units for the
                    // same reason.
                    if (((long)((Epos)m_lstData[0]).Capability & 1) != 0)
                    {
                        DeleteTreeNode((Epos)m_lstData[0]);
                    }
                    else
                    {
                        // An existing node is renamed and then moved to its CreateTime position
                        // under its current parent device.
                        Epos epos = (Epos)m_lstData[0];
                        TreeNode[] FindNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(epos.Uuid.ToString(), true);
                        if (FindNodes.Length > 0)
                        {
                            FindNodes[0].Text = epos.Name;

                            TreeNode tr = null;

                            // With no parent device node in the tree, the node's current
                            // parent collection is used instead.
                            TreeNode[] tn = m_parent.CustomPosTreeview.treeView.Nodes.Find(epos.ParentUuid.ToString(), true);
                            
                            // The target collection is captured before Remove, so detaching the
                            // node below cannot change which collection is used.
                            TreeNodeCollection nc = tn.Length > 0 ? tn[0].Nodes : (FindNodes[0].Parent != null ? FindNodes[0].Parent.Nodes : m_parent.CustomPosTreeview.treeView.Nodes);
                            // tr keeps the node object, so the same node, with its tag and
                            // children, is reinserted rather than rebuilt.
                            tr = FindNodes[0];

                            // Detaching first keeps the node from being compared against itself
                            // during the insertion scan.
                            FindNodes[0].Remove();


                            // Inserts before the first sibling with a larger CreateTime, otherwise
                            // appends; equal times go after existing nodes. Example: siblings with
                            // 10, 20 and 30 plus a node with 25 gives 10, 20, 25, 30, while 40 is
                            // appended.
                            if (nc.Count > 0)
                            {
                                for (int i = 0; i < nc.Count; i++)
                                {
                                    long x = ((CustomTreeView.NodeInfo)nc[i].Tag).CreateTime;
                                    long y = ((CustomTreeView.NodeInfo)tr.Tag).CreateTime;


                                    if (x > y)
                                    {
                                        nc.Insert(i, tr);
                                        break;
                                    }
                                    else if (i == nc.Count - 1)
                                    {
                                        // Reached on the last sibling when no sibling had a later
                                        // CreateTime.
                                        nc.Add(tr);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                nc.Add(tr);
                            }
                        }
                        else
                        {
                            // site에 할당된 unit일 경우
                            if (IsAssignedUnit(epos.Uuid) == true)
                            {
                                // Repeats the bit check already made above, so this path creates
                                // nodes only for units without that bit.
                                if (((long)epos.Capability & 1) == 0)
                                {
                                    TreeNode ParentNode = null;
                                    // The new node is placed only under an existing device node
                                    // found by ParentUuid anywhere in the tree. Without one,
                                    // nothing is created.
                                    TreeNode[] ParentArr = m_parent.CustomPosTreeview.treeView.Nodes.Find(epos.ParentUuid.ToString(), true);
                                    if (ParentArr.Length > 0) ParentNode = ParentArr[0];

                                    if (ParentNode != null)
                                    {
                                        TreeNode NewNode = new TreeNode(epos.Name);
                                        NewNode.Name = epos.Uuid.ToString();

                                        CustomTreeView.NodeInfo tempInfo = new CustomTreeView.NodeInfo();

                                        // Status precedence: the CONNECT bit, then Disable, then a
                                        // status of zero meaning RETRYING. Any other nonzero
                                        // status without CONNECT keeps the NodeInfo default.
                                        if ((epos.Status & ENTITY_STATUS.CONNECT) != 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
                                        else if (epos.Disable) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
                                        else if (epos.Status == 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;

                                        tempInfo.NodeType = CustomTreeView.NODETYPE.EPOS;
                                        tempInfo.NodeOvered = false;
                                        tempInfo.NodePID = epos.ParentUuid.ToString();
                                        tempInfo.UID = epos.Uuid.ToString();
                                        tempInfo.CreateTime = epos.CreateTime;
                                        NewNode.Tag = tempInfo;

                                        // Same CreateTime insertion as the move branch above.
                                        if (ParentNode.Nodes.Count > 0)
                                        {
                                            for (int i = 0; i < ParentNode.Nodes.Count; i++)
                                            {
                                                long x = ((CustomTreeView.NodeInfo)ParentNode.Nodes[i].Tag).CreateTime;
                                                long y = ((CustomTreeView.NodeInfo)NewNode.Tag).CreateTime;

                                                if (x > y)
                                                {
                                                    ParentNode.Nodes.Insert(i, NewNode);
                                                    break;
                                                }
                                                else if (i == ParentNode.Nodes.Count - 1)
                                                {
                                                    ParentNode.Nodes.Add(NewNode);
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ParentNode.Nodes.Add(NewNode);
                                        }

                                        // The three-argument overload applies the parent rule only
                                        // to Sensor units, so an Epos gets its own status rule
                                        // here.
                                        this.SetNode_ImageColor(NewNode, epos, ParentNode);

                                        // Registering the node lets later incremental adds find
                                        // it. The first node registered for a UID is kept.
                                        if (m_dicSiteAlarmNodes.ContainsKey(epos.Uuid) == false)
                                            m_dicSiteAlarmNodes.Add(epos.Uuid, NewNode);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// IsAssignedUnit
        /// </summary>		
        private bool IsAssignedUnit(Guid UID)
        {
            // site에 할당된 unit일 경우
            List<BaseUnit> lstChannels = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.SITE);
            // Scans every SITE channel's site table and returns true at the first entry whose UID
            // matches. The cost grows with sites times table entries.
            foreach (BaseUnit EachUnit in lstChannels)
            {
                // The table's List is searched with List.Find, which checks only its own entries.
                SiteTable SiteTableInfo = m_parent.m_DataCenter.GetSiteTable(EachUnit.Uuid);

                List<SiteTable.ChannelNode> Site_lst = SiteTableInfo.List;

                SiteTable.ChannelNode ChannelNode = Site_lst.Find(ch => ch.m_Uuid == UID);
                if (ChannelNode != null)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// (장비) 장치명 변경 이벤트 처리
        /// </summary>
        private void CheckViewCameraNameOfDevice(List<BaseObj> m_lstData, bool bNeedsChange)
        {
            // Every SystemInfo in the list updates the option. Once one of them finds the option
            // unchanged, bNeedsChange stays false for the rest of the loop.
            for (int i = 0; i < m_lstData.Count; i++)
            {
                // 러닝에서 말하는 옵션이 SystemInfo에 들어가 있음
                if (m_lstData[i].GetType() == typeof(SystemInfo))
                {
                    // bViewCamName($) - true: Camera Name, false: Product Name
                    // m_nViewCameraNameOfDevice에서 0이 Product Name, 1이 Camera Name
                    SystemInfo stInfo = (SystemInfo)m_lstData[i];
                    // Remembers the old value, so a repeated event with the same setting does not
                    // rebuild every device node.
                    int nTemp = m_nViewCameraNameOfDevice;

                    // m_bViewCamName2 true maps to 1 (Name2), false maps to 0 (Name).
                    m_nViewCameraNameOfDevice = stInfo.m_bViewCamName2 ? 1 : 0;
                    if (m_nViewCameraNameOfDevice == nTemp) bNeedsChange = false;

                    // 장치명 변경
                    if (bNeedsChange) ChangeViewCameraNameOfDevice(m_parent.CustomPosTreeview.treeView.Nodes);
                }
            }
        }


        /// <summary>
        /// (장비) 장치명 변경
        /// </summary>
        private void ChangeViewCameraNameOfDevice(TreeNodeCollection Nodes)
        {
            // Recurses into children first, then replaces each device node in place. Other node
            // types are only walked through.
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Nodes.Count > 0)
                {
                    ChangeViewCameraNameOfDevice(Nodes[i].Nodes);
                }

                if (((CustomTreeView.NodeInfo)Nodes[i].Tag).NodeType == CustomTreeView.NODETYPE.DEVICE)
                {
                    Recorder recorder = null;
                    // Device node Names hold the device UID; only units that are exactly Recorder
                    // get relabeled.
                    BaseUnit unit = m_parent.m_DataCenter.GetChannel(Guid.Parse(Nodes[i].Name));
                    if (unit != null && unit.GetType() == typeof(Recorder))
                    {
                        recorder = (Recorder)unit;
                    }

                    if (recorder != null)
                    {
                        // The device node is replaced by a relabeled clone at the same index.
                        // TreeNode.Clone copies the whole subtree, so children move along.
                        // References to the old node in the lookup maps go stale, which is why the
                        // NODE_CHANGE handler rebuilds the maps right afterwards.
                        TreeNode NewNode = (TreeNode)Nodes[i].Clone();
                        if (m_nViewCameraNameOfDevice > 0)
                        {
                            if (NewNode.Text != string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress)) NewNode.Text = string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress);
                        }
                        else
                        {
                            if (NewNode.Text != string.Format("{0}({1})", recorder.Name, recorder.PeerAddress)) NewNode.Text = string.Format("{0}({1})", recorder.Name, recorder.PeerAddress);
                        }
                        // A clone starts collapsed, so the old node's expansion is carried over
                        // before it is removed.
                        if (Nodes[i].IsExpanded) NewNode.Expand();
                        Nodes[i].Remove();
                        Nodes.Insert(i, NewNode);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every node whose Name matches each listed Recorder or Site UID, so copies under
        /// several sites all go. An exception ends the loop, so later items in the list stay in the
        /// tree.
        /// </summary>
        public void DeleteTreeNode(EventObj EvtObj)
        {
            try
            {
                for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                {
                    string findNodeUID = "";

                    // Only Recorder and Site items set a UID; other item types go on to the Find
                    // with the default value.
                    if (EvtObj.m_lstData[i].GetType() == typeof(Recorder))
                    {
                        Recorder RecorderInfo = (Recorder)EvtObj.m_lstData[i];
                        findNodeUID = RecorderInfo.Uuid.ToString();
                    }
                    else if (EvtObj.m_lstData[i].GetType() == typeof(Site))
                    {
                        Site SiteInfo = (Site)EvtObj.m_lstData[i];
                        findNodeUID = SiteInfo.Uuid.ToString();
                    }

                    // A deep Find searches every level, so nested copies are found as well.
                    TreeNode[] TargetNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(findNodeUID, true);

                    if (TargetNodes.Length > 0)
                    {
                        for (int j = 0; j < TargetNodes.Length; j++)
                        {
                            TargetNodes[j].Remove();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // The failure is written to the trace, not rethrown, so OnEvent still resizes and
                // rebuilds the maps.
                Trace.WriteLine("[EXCEPTION] Delete_Device_Tree(): " + ex.Message + "\n Location: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Epos 노드 삭제
        /// </summary>
        public bool DeleteTreeNode(Epos epos)
        {
            // Drops the UID from the site/Epos map even when no node is found, then removes only
            // the first node with that UID. It returns true only when a node was actually removed;
            // null or any exception returns false.
            try
            {
                if (epos != null)
                {
                    TreeNode[] NodeArr = m_parent.CustomPosTreeview.treeView.Nodes.Find(epos.Uuid.ToString(), true);
                    // remove alarm node dic
                    m_dicSiteAlarmNodes.Remove(epos.Uuid);
                    if (NodeArr.Length > 0)
                    {
                        NodeArr[0].Remove();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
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
        /// Copies the per-site device nodes into an array. It returns null, not an empty array,
        /// when the device is unknown, so callers test for null first.
        /// </summary>
        private TreeNode[] GetDeviceNodes(Guid DeviceUID)
        {
            TreeNode[] arrTargetNodes = null;
            Dictionary<Guid, TreeNode> dicTargetNodes = null;

            m_dicDeviceNoedsDic.TryGetValue(DeviceUID, out dicTargetNodes);

            if (dicTargetNodes != null)
            {
                arrTargetNodes = new TreeNode[dicTargetNodes.Count];
                int i = 0;
                foreach (KeyValuePair<Guid, TreeNode> item in dicTargetNodes)
                {
                    arrTargetNodes[i] = item.Value;
                    i++;
                }
            }

            return arrTargetNodes;
        }


        /// <summary>
        /// NodeStatus 갱신
        /// </summary>
        private void Update_NodeStatus(List<BaseObj> Object_info)
        {
            // Walks the data list once. Recorders recolour their node under every site and that
            // node's direct children; federation systems recolour their node chain. Other types
            // are skipped. Only tags change, so the final Invalidate queues a repaint.
            TreeNode TempNode = null;

            for (int i = 0; i < Object_info.Count; i++)
            {
                if (Object_info[i].GetType() == typeof(Recorder))
                {
                    try
                    {
                        Recorder DeviceInfo = (Recorder)Object_info[i];

                        // The array comes from the device map, so it is as current as the last
                        // Init_TreeNodeDictionary or incremental add.
                        TreeNode[] FoundNodeArr = GetDeviceNodes(DeviceInfo.Uuid);

                        if (FoundNodeArr != null && FoundNodeArr.Length > 0)
                        {
                            if (FoundNodeArr.Length > 0)
                            {
                                for (int j = 0; j < FoundNodeArr.Length; j++)
                                {
                                    // The device node takes the recorder's own status.
                                    this.SetNode_ImageColor(FoundNodeArr[j], DeviceInfo);

                                    TempNode = FoundNodeArr[j];

                                    if (FoundNodeArr[j].Nodes.Count > 0)
                                    {
                                        for (int k = 0; k < FoundNodeArr[j].Nodes.Count; k++)
                                        {
                                            // Direct children are recoloured with the Recorder
                                            // passed in, so the Sensor branch of the overload is
                                            // not taken and children get the device's status by
                                            // the general rule. Deeper levels are not visited.
                                            this.SetNode_ImageColor(FoundNodeArr[j].Nodes[k], DeviceInfo, TempNode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // A collection changing under the loop is logged with the item index, and
                        // the walk goes on with the next item.
                        Trace.WriteLine(ex.Message);
                        Trace.WriteLine("i = " + i.ToString());
                    }
                }
                else if(Object_info[i].GetType() == typeof(FederationSiteInfo))
                {
                    FederationSiteInfo federationSiteInfo = (FederationSiteInfo)Object_info[i];
                    
                    if (federationSiteInfo != null )
                    {
                        // System nodes are found by a deep Find on their UID, and only the first
                        // match is updated.
                        TreeNode[] FoundNodeArr = m_parent.CustomPosTreeview.treeView.Nodes.Find(federationSiteInfo.Uuid.ToString(), true);
                        TreeNode node;
                        CustomTreeView.NodeInfo tempInfo;
                        if (FoundNodeArr != null && FoundNodeArr.Length > 0)
                        {
                            node = FoundNodeArr[0];
                            tempInfo = (CustomTreeView.NodeInfo)node.Tag;
                            // The status is derived from the root of the federation chain and
                            // pushed down through nested system nodes.
                            ChangeSystemNodeStatus(node, GetFedetationSiteStatus(federationSiteInfo));
                        }
                    }
                }
            }

            // Invalidate only schedules a repaint; the OnEvent paths also call Refresh afterwards.
            m_parent.CustomPosTreeview.treeView.Invalidate();
        }

        /// <summary>
        /// Sets the node's status and recurses only through children of type SYSTEM. Site nodes
        /// below a system keep their own status.
        /// </summary>
        private void ChangeSystemNodeStatus(TreeNode node, CustomTreeView.NODESTATUS status)
        {
            if (node != null)
            {
                CustomTreeView.NodeInfo tempInfo = (CustomTreeView.NodeInfo)node.Tag;
                tempInfo.NodeStatus = status;
                node.Tag = tempInfo;
          
                if (node.Nodes != null )
                {
                    foreach (TreeNode subNode in node.Nodes)
                    {
                        tempInfo = (CustomTreeView.NodeInfo)subNode.Tag;

                        // Non-system children are skipped, so the recursion follows the chain of
                        // nested systems only.
                        if (tempInfo.NodeType == CustomTreeView.NODETYPE.SYSTEM)
                        {
                            tempInfo.NodeStatus = status;
                            subNode.Tag = tempInfo;
                            ChangeSystemNodeStatus(subNode, status);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The status depends only on the topmost ancestor. A root (empty ParentUuid) is RETRYING
        /// when its last sync failed and CONNECT otherwise, and descendants inherit that result.
        /// Example: C under B under root A, with A's last sync false, gives RETRYING for C. A null
        /// unit or an empty UID gives CONNECT.
        /// </summary>
        private CustomTreeView.NODESTATUS GetFedetationSiteStatus(FederationSiteInfo federationSiteInfo)
        {
            CustomTreeView.NODESTATUS status = CustomTreeView.NODESTATUS.CONNECT;

            if (federationSiteInfo != null && federationSiteInfo.Uuid != Guid.Empty )
            {
                if (federationSiteInfo.ParentUuid == Guid.Empty)
                {
                    if(federationSiteInfo.syncObj.lastSyncStatus == false ) status = CustomTreeView.NODESTATUS.RETRYING;
                }
                else
                {
                    // The parent is fetched from the data center on each level, so the recursion
                    // ends at a root or when a lookup returns null, which yields CONNECT.
                    FederationSiteInfo parent = (FederationSiteInfo)m_parent.m_DataCenter.GetFederationUnit(federationSiteInfo.ParentUuid);
                    status = GetFedetationSiteStatus(parent);
                }
            }

            return status;
        }

        /// <summary>
        /// Maps a unit's state onto a node's tag. The CONNECT bit wins, then Disable, then a status
        /// of zero gives RETRYING. When none applies, the node keeps its previous status.
        /// </summary>
        private void SetNode_ImageColor(TreeNode UpdateNode, BaseUnit Unit_Info)
        {
            CustomTreeView.NodeInfo NodeInfo = (CustomTreeView.NodeInfo)UpdateNode.Tag;

            if ((Unit_Info.Status & ENTITY_STATUS.CONNECT) ==  ENTITY_STATUS.CONNECT )
                NodeInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
            else if (Unit_Info.Disable)
                NodeInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
            else if (Unit_Info.Status == 0L)
                NodeInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;

            // The tag is stored back so the edited status reaches the node for either kind of
            // NodeInfo.
            UpdateNode.Tag = NodeInfo;
        }

        /// <summary>
        /// Sensor units mirror their parent node's status when it is RETRYING, DISABLE or CONNECT.
        /// Every other case, and every non-Sensor unit, falls through to the rule of the
        /// two-argument overload.
        /// </summary>
        private void SetNode_ImageColor(TreeNode UpdateNode, BaseUnit Unit_Info, TreeNode Parent_Node)
        {

            if (Unit_Info.GetType() == typeof(Sensor))
            {
                CustomTreeView.NodeInfo UpInfo = (CustomTreeView.NodeInfo)Parent_Node.Tag;
                CustomTreeView.NodeInfo NodeInfo = (CustomTreeView.NodeInfo)UpdateNode.Tag;

                // For a sensor, a parent that is retrying or disabled overrides the sensor's own
                // state.
                if (UpInfo.NodeStatus == CustomTreeView.NODESTATUS.RETRYING || UpInfo.NodeStatus == CustomTreeView.NODESTATUS.DISABLE)
                {
                    NodeInfo.NodeStatus = UpInfo.NodeStatus;
                    UpdateNode.Tag = NodeInfo;
                    return;
                }
                else if (UpInfo.NodeStatus == CustomTreeView.NODESTATUS.CONNECT)
                {
                    NodeInfo.NodeStatus = UpInfo.NodeStatus;
                    UpdateNode.Tag = NodeInfo;
                    return;
                }
            }

            // General rule, the same as the two-argument overload.
            CustomTreeView.NodeInfo InfoInfo = (CustomTreeView.NodeInfo)UpdateNode.Tag;

            if ((Unit_Info.Status & ENTITY_STATUS.CONNECT) == ENTITY_STATUS.CONNECT) InfoInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
            else if (Unit_Info.Disable) InfoInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
            else if (Unit_Info.Status == 0L) InfoInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;

            UpdateNode.Tag = InfoInfo;
        }


        #endregion

        #region 응답 처리
        /// <summary>
        /// Response from COMMON module
        /// </summary>
        /// <param name="ResObj">RequestObj</param>
        /// <returns></returns>
        public int OnResponse(RequestObj ResObj)
        {
            // Metadata responses keep the media-ID map in sync. Connect and disconnect responses
            // recolour the returned units. The return value is 0 whatever the command.
            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.OPEN_METADATA:
                    OnResponseMetadataOpen(ResObj);
                    break;
                case REQ_TYPE.CLOSE_METADATA:
                    OnResponseMetadataClose(ResObj);
                    break;

                case REQ_TYPE.CHANGE_CHANNEL_INFO:
                    Update_NodeStatus(ResObj.m_lstData);
                    break;
                case REQ_TYPE.PUT_CHANNEL:
                    Update_NodeStatus(ResObj.m_lstData);
                    break;
                default:
                    break;
            }

            return 0;
        }
        #endregion

        #region 트리 구축

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        private bool IsFederationConfigured()
        {
            return true;
        }


        /// <summary>
        /// 트리 구축
        /// </summary>
        public void MakeEposTree()
        {
            // Full rebuild: node maps are cleared and the device info map is recreated before any
            // node is built, because AddEposNode reads it.
            m_dicSiteAlarmNodes.Clear();
            m_dicDeviceNoedsDic.Clear();
            InitDeviceInfoDictionary();

            // The first site-table config defines the whole tree; any further configs are not
            // read.
            List<BaseConfig> Config_Info = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.SITE_TABLE);
            // Nodes and the assignment snapshot are cleared only when a config exists, so an empty
            // config list leaves the previous tree on screen.
            if (Config_Info.Count > 0) {
                ClearAllInfoTree();
                m_dicAssignInfoOrg.Clear();
            }

            if (Config_Info == null || Config_Info.Count == 0) return;

            // Only the first TOP_SITE channel is used as the root of the build.
            List<BaseUnit> listTopSites = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.TOP_SITE);
            Site topSite = null;
            if (listTopSites != null && listTopSites.Count > 0)
            {
                topSite = m_parent.m_DataCenter.GetTopSite(listTopSites[0].Uuid) as Site;
            }

            // Site Table
            SiteTable SiteTableInfo = m_parent.m_DataCenter.GetSiteTable(Config_Info[0].Uuid);
            // The tree is built only from the table entry whose UID equals the top site. Without a
            // top site, or without that entry, the tree stays empty.
            List<SiteTable.ChannelNode> Site_lst = SiteTableInfo.List;

            if (topSite != null)
            {
                SiteTable.ChannelNode ChannelNode = Site_lst.Find(x => x.m_Uuid == topSite.Uuid);
                if (ChannelNode != null)
                {
                    // The snapshot is taken from the same entry the tree is built from, so the
                    // first UpdateEposTree diff starts from what is on screen.
                    Init_AssignDictionary(new List<SiteTable.ChannelNode>{ChannelNode});
                    AddTreeNode(new List<SiteTable.ChannelNode>{ChannelNode});
                }
            }

            // Rebuilds both maps from the finished tree. This replaces the device entries
            // AddEposNode kept during the build with the layout actually displayed.
            Init_TreeNodeDictionary();
        }

        public void BuildTreeWithFederation()
        {
        }

        private void BuildTreeWithoutFederation()
        {
        }

        /// <summary>
        /// 사이트 노드에 디바이스 노드와 Epos 노드 추가
        /// </summary>
        private void AddEposNode(TreeNode SiteNode, SiteTable.ChannelNode channelNode, uint nOrderingNum)
        {
            // When devices are shown, one device node per (device, site) pair is created before
            // its first encoder. Hidden devices make the encoder nodes go straight under the site.
            if (m_bShowDevice) // 디바이스 노드 보이기
            {
                // 중복된 UID(m_nUID)가 있는지 검사
                bool bInList = false;
                Dictionary<Guid, TreeNode> dicTargetNodeList = null;
                // The parent channel of the encoder is its device; its UID keys the per-site
                // device map.
                BaseUnit device = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);

                m_dicDeviceNoedsDic.TryGetValue(device.Uuid, out dicTargetNodeList);

                // bInList is true when this device already has a node under this site, so later
                // encoders reuse that node.
                if (dicTargetNodeList != null)
                {
                    bInList = dicTargetNodeList.ContainsKey(Guid.Parse(SiteNode.Name));
                }
                else
                {
                    // The inner map is registered before the node exists, so the device has an
                    // entry even if no node is created below.
                    dicTargetNodeList = new Dictionary<Guid, TreeNode>();
                    m_dicDeviceNoedsDic.Add(device.Uuid, dicTargetNodeList);
                }

                // Only ENCODER channels cause a device node.
                if (bInList == false && (int)channelNode.m_nChannelType == (int)CHANNEL_TYPE.ENCODER)
                {
                    BaseUnit parentDevice = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);

                    // The device itself is stored in its own group under its own UID, so looking
                    // up (UID, UID) returns the Recorder.
                    BaseUnit DeviceInfo = GetBaseObjInfo(parentDevice.Uuid, parentDevice.Uuid);
                    if (DeviceInfo != null && DeviceInfo.GetType() == typeof(Recorder))
                    {
                        Recorder RecorderInfo = (Recorder)DeviceInfo;

                        // "Device" plus UID is a placeholder label, replaced below for name
                        // options 0 and 1.
                        TreeNode NewNode = new TreeNode("Device" + parentDevice.Uuid);
                        if (m_nViewCameraNameOfDevice == 0)
                        {
                            NewNode.Text = string.Format("{0}({1})", RecorderInfo.Name, RecorderInfo.PeerAddress);
                        }
                        else if (m_nViewCameraNameOfDevice == 1)
                        {
                            NewNode.Text = string.Format("{0}({1})", RecorderInfo.Name2, RecorderInfo.PeerAddress);
                        }
                        NewNode.Name = RecorderInfo.Uuid.ToString();

                        CustomTreeView.NodeInfo tempInfo = new CustomTreeView.NodeInfo();
                        tempInfo.NodeType = CustomTreeView.NODETYPE.DEVICE;

                        // Initial status from Disable or a nonzero Status. SetNode_ImageColor
                        // below overrides it: a Status with the CONNECT bit ends as CONNECT, and a
                        // zero Status ends as RETRYING.
                        if (RecorderInfo.Disable) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
                        else if (RecorderInfo.Status != 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;

                        tempInfo.NodeOvered = false;
                        tempInfo.NodeOnTile = false;
                        tempInfo.UID = RecorderInfo.Uuid.ToString();
                        // The ordering number given by AddTreeNode is stored on the device node,
                        // where the SITE_ORDERING check reads it later.
                        tempInfo.nOrderingNumber = nOrderingNum;
                        tempInfo.NodePID = SiteNode.Name;

                        NewNode.Tag = tempInfo;

                        // Device nodes are appended in the order AddTreeNode calls this method,
                        // which follows the site's ordering list when it has one.
                        SiteNode.Nodes.Add(NewNode);

                        // Set img
                        this.SetNode_ImageColor(NewNode, RecorderInfo);

                        // Recording the node under this site's UID makes the next encoder of the
                        // same device reuse it.
                        dicTargetNodeList.Add(Guid.Parse(SiteNode.Name), NewNode);
                    }

                }
            }

            // 노드 트리
            if ((int)channelNode.m_nChannelType == (int)CHANNEL_TYPE.ENCODER)
            {
                // Every ENCODER channel gets an Epos node, whether or not a device node was made
                // above.
                BaseUnit parentDevice = m_parent.m_DataCenter.GetParentChannel(channelNode.m_Uuid);
                // The Epos object comes from the device info map, grouped under its parent device.
                // A channel missing from that map adds nothing.
                var epos = (GetBaseObjInfo(parentDevice.Uuid, channelNode.m_Uuid)) as CommonLib.Channels.Epos;

                if (epos != null)
                {
                    // Units with capability bit value 1 set get no node, matching the incremental
                    // paths.
                    if (((long)epos.Capability & 1) == 0)
                    {
                        TreeNode ParentNode = null;
                        // The device node is searched among the site's direct children only, from
                        // the end, where the device node created above was just appended.
                        for (int i = SiteNode.Nodes.Count - 1; i >= 0; i--)
                        {
                            if (SiteNode.Nodes[i].Name == epos.ParentUuid.ToString())
                            {
                                ParentNode = SiteNode.Nodes[i];
                                break;
                            }
                        }

                        TreeNode NewNode = new TreeNode(epos.Name);
                        NewNode.Name = channelNode.m_Uuid.ToString();

                        CustomTreeView.NodeInfo tempInfo = new CustomTreeView.NodeInfo();
                        tempInfo.NodeType = CustomTreeView.NODETYPE.EPOS;

                        // Same status precedence as in Update_DeviceNode: the CONNECT bit, then
                        // Disable, then a status of zero.
                        if ((epos.Status & ENTITY_STATUS.CONNECT) != 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
                        else if (epos.Disable) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
                        else if (epos.Status == 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;

                        tempInfo.NodeOvered = false;
                        tempInfo.NodePID = epos.ParentUuid.ToString();
                        tempInfo.UID = epos.Uuid.ToString();
                        tempInfo.CreateTime = epos.CreateTime;
                        NewNode.Tag = tempInfo;

                        // Under a device node, Epos nodes are kept in CreateTime order by the same
                        // insert-before-later rule used elsewhere.
                        if (ParentNode != null)
                        {
                            if (ParentNode.Nodes.Count > 0)
                            {
                                for (int i = 0; i < ParentNode.Nodes.Count; i++)
                                {
                                    long x = ((CustomTreeView.NodeInfo)ParentNode.Nodes[i].Tag).CreateTime;
                                    long y = ((CustomTreeView.NodeInfo)NewNode.Tag).CreateTime;


                                    if (x > y)
                                    {
                                        ParentNode.Nodes.Insert(i, NewNode);
                                        break;
                                    }
                                    else if (i == ParentNode.Nodes.Count - 1)
                                    {
                                        ParentNode.Nodes.Add(NewNode);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                ParentNode.Nodes.Add(NewNode);
                            }
                        }
                        else
                        {
                            // With no device node, for example while devices are hidden, the Epos
                            // node is appended directly under the site.
                            SiteNode.Nodes.Add(NewNode);
                        }

                        // The first node per UID is kept. The rebuild at the end of MakeEposTree
                        // recreates this map from the tree in any case.
                        if (m_dicSiteAlarmNodes.ContainsKey(channelNode.m_Uuid) == false)
                            m_dicSiteAlarmNodes.Add(channelNode.m_Uuid, NewNode);
                    }
                }
            }
        }

        /// <summary>
        /// Two-level lookup: device group first, then the unit inside it. Either step missing
        /// returns null.
        /// </summary>
        private BaseUnit GetBaseObjInfo(Guid DeviceUID, Guid nUID)
        {
            Dictionary<Guid, BaseUnit> dicObjInfo = null;
            BaseUnit objInfo = null;

            m_dicDeviceInfoDic.TryGetValue(DeviceUID, out dicObjInfo);

            if (dicObjInfo != null)
            {
                dicObjInfo.TryGetValue(nUID, out objInfo);
            }

            return objInfo;
        }

        /// <summary>
        /// Groups every DEVICE channel under its own UID and every ENCODER channel under its
        /// ParentUuid. An encoder whose parent is not a listed device gets a group of its own. Any
        /// exception is traced, and the map is left as far as it got.
        /// </summary>
        public void InitDeviceInfoDictionary()
        {
            try
            {
                // Clearing before reassigning empties the old map for any code that still holds a
                // reference to it.
                if (m_dicDeviceInfoDic != null)
                {
                    m_dicDeviceInfoDic.Clear();
                }

                m_dicDeviceInfoDic = new Dictionary<Guid, Dictionary<Guid, BaseUnit>>();

                // Device에 대한 dictionary 설정
                List<BaseUnit> listDevice = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.DEVICE);
                for (int i = 0; i < listDevice.Count; i++)
                {
                    // Each DEVICE entry is cast to Recorder; another type throws into the catch
                    // below and ends the build.
                    Recorder DeviceInfo = (Recorder)listDevice[i];

                    Dictionary<Guid, BaseUnit> dicObjInfo = null;

                    // A group is created on first sight of a UID. Adding a UID already present in
                    // the group throws, which also ends the build.
                    m_dicDeviceInfoDic.TryGetValue(DeviceInfo.Uuid, out dicObjInfo);

                    if (dicObjInfo == null)
                    {
                        dicObjInfo = new Dictionary<Guid, BaseUnit>();
                        dicObjInfo.Add(DeviceInfo.Uuid, DeviceInfo);

                        m_dicDeviceInfoDic.Add(DeviceInfo.Uuid, dicObjInfo);
                    }
                    else
                    {
                        dicObjInfo.Add(DeviceInfo.Uuid, DeviceInfo);
                    }
                }

                // Epos에 대한 dictionary 설정
                List<BaseUnit> listEpos = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.ENCODER);
                // Encoders are grouped after devices, so they join the group their device opened.
                for (int i = 0; i < listEpos.Count; i++)
                {
                    CommonLib.Channels.Epos EposInfo = (CommonLib.Channels.Epos)listEpos[i];

                    Dictionary<Guid, BaseUnit> dicObjInfo = null;

                    // Grouping by ParentUuid is what lets GetBaseObjInfo(device, encoder) find the
                    // encoder.
                    m_dicDeviceInfoDic.TryGetValue(EposInfo.ParentUuid, out dicObjInfo);

                    if (dicObjInfo == null)
                    {
                        dicObjInfo = new Dictionary<Guid, BaseUnit>();
                        dicObjInfo.Add(EposInfo.Uuid, EposInfo);

                        m_dicDeviceInfoDic.Add(EposInfo.ParentUuid, dicObjInfo);
                    }
                    else
                    {
                        dicObjInfo.Add(EposInfo.Uuid, EposInfo);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The trace message carries the exception text and stack; the caller continues
                // with a partial map.
                System.Diagnostics.Trace.WriteLine("[AlarmTree - InitDeviceInfoDictionary] ErrMsg : " + ex.Message + " / ErrLine : " + ex.StackTrace);
            }
        }

        /// <summary>
        ///  Site 노드 추가
        /// </summary>
        private TreeNode AddSiteNode(Site site)
        {
            // Creates a site node under its parent site or system node, in name order, and returns
            // it. A null site returns null.
            if( site == null ) return null;

            // 노드 생성
            TreeNode NewNode = new TreeNode( site.Name);
            NewNode.Name = site.Uuid.ToString();

            // Looks for the parent site inside the site's system node, falling back to the system
            // node itself.
            TreeNode[] findParent = FindSiteParentNode(site);
            
            // When the site's system node is not in the tree yet, it is created first. A system
            // that the data center does not know becomes a FederationSiteInfo with empty IDs.
            if (findParent == null || findParent.Length == 0)
            {
                var federationSiteBase = m_parent.m_DataCenter.GetFederationUnit(site.SystemGuid);
                FederationSiteInfo federationSiteInfo = new FederationSiteInfo(Guid.Empty, Guid.Empty);

                if (federationSiteBase != null)
                {
                    federationSiteInfo = (FederationSiteInfo)federationSiteBase;
                }

                // AddSystemNode also creates any missing ancestor systems, so the new site always
                // gets a parent node.
                TreeNode systemNode = AddSystemNode(federationSiteInfo);

                findParent = new TreeNode[] { systemNode };
            }

            // 노드 정보 - NODEINFO
            CustomTreeView.NodeInfo NodeInfo = new CustomTreeView.NodeInfo();
            // Site nodes are GROUP nodes and start as CONNECT; the SYSTEM and device nodes carry
            // the status shown in the tree.
            NodeInfo.NodeType = CustomTreeView.NODETYPE.GROUP;
            NodeInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
            NodeInfo.NodeOvered = false;
            NodeInfo.NodeOnTile = false;
            NodeInfo.UID = site.Uuid.ToString();

            NewNode.Tag = NodeInfo;

            // 최상위 사이트가 아니면 부모 사이트를 검색하여 해당 노드에 추가
            // 최상위 사이트이면 Tree 맨 끝에 추가
            if (findParent != null && findParent.Length > 0)
            {
                // 정렬
                if (findParent[0].Nodes.Count > 0)
                {
                    // Inserts before the first sibling whose text sorts after the new name, using
                    // the culture-aware string.CompareTo; otherwise appends. Example: siblings
                    // "Alpha" and "Delta" with the new site "Charlie" gives Alpha, Charlie, Delta.
                    for (int i=0; i<findParent[0].Nodes.Count; i++)
                    {
                        string existNode = findParent[0].Nodes[i].Text;
                        string newNode = NewNode.Text;

                        // The scan compares against every child, including device nodes already
                        // placed under the parent site.
                        if (existNode.CompareTo(newNode) > 0)
                        {
                            findParent[0].Nodes.Insert(i, NewNode);
                            break;
                        }                            
                        else if (i == findParent[0].Nodes.Count - 1)
                        {
                            findParent[0].Nodes.Add(NewNode);
                            break;
                        }
                    }
                }
                else
                {
                    findParent[0].Nodes.Add(NewNode);
                }
            }
            else
            {
                // A site is added at the root only when no parent node at all was found.
                m_parent.CustomPosTreeview.treeView.Nodes.Add(NewNode);
            }

            return NewNode;
        }

        /// <summary>
        /// Returns the parent site's node inside the site's system node, the system node itself
        /// when the parent site is not found there, or null when the system node is absent.
        /// </summary>
        private TreeNode[] FindSiteParentNode(Site site)
        {
            TreeNode[] findParent = null;
            TreeNode[] parent = null;
            // With an empty SystemGuid, the federation unit stored under the empty key is asked
            // for its UID, and that UID locates the system node.
            if (site.SystemGuid == Guid.Empty)
            {
                FederationSiteInfo federation = m_parent.m_DataCenter.GetFederationUnit(site.SystemGuid) as FederationSiteInfo;
                if (federation != null)
                {
                    parent = m_parent.CustomPosTreeview.treeView.Nodes.Find(federation.Uuid.ToString(), true);
                }
            }
            else
            {
                // Otherwise the system node is found directly by SystemGuid anywhere in the tree.
                parent = m_parent.CustomPosTreeview.treeView.Nodes.Find(site.SystemGuid.ToString(), true);
            }

            if (parent != null && parent.Length > 0)
            {
                // Searching inside the system node keeps a same-UID node under a different system
                // from being picked.
                findParent = parent[0].Nodes.Find(site.ParentUuid.ToString(), true);
            }

            // Example: a top site whose ParentUuid is not a node under its system gets the system
            // node itself as parent.
            if (findParent == null || findParent.Length == 0 )
            {
                findParent = parent;
            }

            return findParent;
        }

        /// <summary>
        ///  System 노드 추가
        /// </summary>
        private TreeNode AddSystemNode(FederationSiteInfo federationSiteInfo)
        {
            // Creates a SYSTEM node and attaches it under its parent system. A missing parent is
            // created first, recursively up the chain; a root system goes at the tree root. A null
            // argument returns null.
            if (federationSiteInfo == null) return null;

            TreeNode NewNode = new TreeNode("System:" + federationSiteInfo.Uuid.ToString());
            // The "System:" text is only a placeholder; the federation name replaces it.
            NewNode.Text = federationSiteInfo.Name;
            NewNode.Name = federationSiteInfo.Uuid.ToString();

            CustomTreeView.NodeInfo NodeInfo = new CustomTreeView.NodeInfo();
            NodeInfo.NodeType = CustomTreeView.NODETYPE.SYSTEM;
            // The status comes from the root of the federation chain.
            NodeInfo.NodeStatus = GetFedetationSiteStatus(federationSiteInfo);
            NodeInfo.NodeOvered = false;
            NodeInfo.NodeOnTile = false;
            NodeInfo.UID = federationSiteInfo.Uuid.ToString();

            NewNode.Tag = NodeInfo;

            // A parent system already in the tree, at any depth, takes the new node directly.
            TreeNode[] findParent = m_parent.CustomPosTreeview.treeView.Nodes.Find(federationSiteInfo.ParentUuid.ToString(), true);

            if (findParent != null && findParent.Length > 0)
            {
                findParent[0].Nodes.Add(NewNode);
            }
            else
            {
                TreeNode ParentNode = null;

                // A non-empty ParentUuid with no node causes the parent to be created first. Each
                // recursion climbs one level until a root or a known node is reached.
                if ((federationSiteInfo.ParentUuid != Guid.Empty) && (findParent == null || findParent.Length == 0 ) )
                {
                    FederationSiteInfo parent = (FederationSiteInfo)m_parent.m_DataCenter.GetFederationUnit(federationSiteInfo.ParentUuid);
                    // If the data center does not know the parent, the recursive call gets null
                    // and returns null, and the node falls back to the root.
                    ParentNode = AddSystemNode(parent);
                }

                if (ParentNode != null)
                {
                    ParentNode.Nodes.Add(NewNode);
                }
                else
                {
                    m_parent.CustomPosTreeview.treeView.Nodes.Add(NewNode);
                }

            }

            return NewNode;
        }


        /// <summary>
        /// 트리 컨트롤 클리어
        /// </summary>
        private void ClearAllInfoTree()
        {

            // Each link of the chain is checked before Clear, so the method can run before the
            // view is fully set up. Only nodes are removed; the maps are left alone.
            if (m_parent != null 
                && m_parent.CustomPosTreeview != null
                && m_parent.CustomPosTreeview.treeView != null
                && m_parent.CustomPosTreeview.treeView.Nodes != null
                && m_parent.CustomPosTreeview.treeView.Nodes.Count > 0)
            {
                m_parent.CustomPosTreeview.treeView.Nodes.Clear();
            }
        }

        /// <summary>
        /// 조회 메뉴에서 이름으로 찾기를 위한 dictionary 생성
        /// </summary>
        private void Init_TreeNodeDictionary()
        {
            // Rebuilds both node maps from the tree as it stands. Any exception, for example a
            // node Name that is not a Guid, is swallowed and leaves the maps partly filled.
            try
            {
                m_dicSiteAlarmNodes.Clear();
                m_dicDeviceNoedsDic.Clear();
                // Both maps are emptied first, so entries for removed nodes disappear.
                Init_TreeNodeDictionary(m_parent.CustomPosTreeview.treeView.Nodes);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Walks depth-first, children before their parent, registering GROUP and EPOS nodes by UID
        /// and DEVICE nodes per parent site. SYSTEM nodes are not registered.
        /// </summary>
        private void Init_TreeNodeDictionary(TreeNodeCollection Nodes)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                TreeNode TempNode = Nodes[i];

                if (TempNode.Nodes.Count > 0)
                {
                    Init_TreeNodeDictionary(TempNode.Nodes);
                }

                CustomTreeView.NodeInfo NodeInfo = (CustomTreeView.NodeInfo)TempNode.Tag;

                // Site and Epos nodes share one map. GetSiteAlarmNode can therefore return either
                // kind, and the first node seen for a UID is kept.
                if (NodeInfo.NodeType == CustomTreeView.NODETYPE.GROUP ||
                    NodeInfo.NodeType == CustomTreeView.NODETYPE.EPOS)
                {
                    if (m_dicSiteAlarmNodes.ContainsKey(Guid.Parse(TempNode.Name)) == false)
                        m_dicSiteAlarmNodes.Add(Guid.Parse(TempNode.Name), TempNode);
                }

                else if (NodeInfo.NodeType == CustomTreeView.NODETYPE.DEVICE)
                {
                    // Device nodes are keyed by device UID and then by their parent node's Name.
                    // Copies of one device under several sites each get their own entry.
                    Dictionary<Guid, TreeNode> dicTargetNodeList = null;
                    m_dicDeviceNoedsDic.TryGetValue(Guid.Parse(TempNode.Name), out dicTargetNodeList);
                    if (dicTargetNodeList == null)
                    {
                        dicTargetNodeList = new Dictionary<Guid, TreeNode>();
                        dicTargetNodeList.Add(Guid.Parse(TempNode.Parent.Name), TempNode);
                        m_dicDeviceNoedsDic.Add(Guid.Parse(TempNode.Name), dicTargetNodeList);
                    }
                    else
                    {
                        if (dicTargetNodeList.ContainsKey(Guid.Parse(TempNode.Parent.Name)) == false)
                            dicTargetNodeList.Add(Guid.Parse(TempNode.Parent.Name), TempNode);
                    }
                }
            }
        }


      
        /// <summary>
        /// 선택한 트리노드가 장비인지 스위치인지 처리
        /// type으로 구분
        /// </summary>
        /// <param name="Selected_Node"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool Check_Node_DeviceType(System.Windows.Forms.TreeNode Selected_Node, ref Recorder device)
        {
            // Linear search of the DEVICE channel list for the UID in the node's Name. On a hit,
            // device is set and true is returned. A parse or cast failure returns false and leaves
            // device unchanged.
            try
            {
                // 트리뷰에서 선택된 UID
                string DeviceUID = Selected_Node.Name;

                // Guid.Parse throws on a Name that is not a Guid, which the catch turns into
                // false.
                System.Guid nSelected_UID = System.Guid.Parse(DeviceUID);

                List<BaseUnit> Devicelist = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.DEVICE);

                for (int i = 0; i < Devicelist.Count; i++)
                {
                    Recorder DeviceInfo = (Recorder)Devicelist[i];

                    if (DeviceInfo.Uuid == nSelected_UID)
                    {
                        device = DeviceInfo;

                        return true;
                    }
                }

                return false;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        #endregion

        /// <summary>
        /// [RESPONSE] Open Metadata
        /// </summary>
        public UInt32 OnResponseMetadataOpen(RequestObj ResObj)
        {
            // A successful open response records each media ID by channel UID, overwriting any
            // earlier ID. Failed responses change nothing. The return value is 0.
            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                foreach (BaseObj obj in ResObj.m_lstData)
                {
                    if ((obj).GetType() == typeof(CommonLib.Control.MediaReq))
                    {
                        CommonLib.Control.MediaReq request = (CommonLib.Control.MediaReq)obj;
                        // Indexer assignment adds or replaces, so a repeated open for the same
                        // channel keeps the newest ID.
                        mediaIdDictionay[request.Uuid] = request.m_nMediaID;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// [RESPONSE] Close Metadata
        /// </summary>
        public UInt32 OnResponseMetadataClose(RequestObj response)
        {
            // A successful close response removes the channel's media ID. Removing an absent UID
            // is a no-op for Dictionary.Remove.
            if (response.m_nResCode == RES_CODE.SUCCESS)
            {
                foreach (BaseObj obj in response.m_lstData)
                {
                    if ((obj).GetType() == typeof(CommonLib.Control.MediaReq))
                    {
                        CommonLib.Control.MediaReq request = (CommonLib.Control.MediaReq)obj;
                        mediaIdDictionay.Remove(request.Uuid);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// [REQUEST] Close Metadata
        /// </summary>
        private void RequestMetaDataClose(CommonLib.Channels.Epos epos)
        {
            // Sends a CLOSE_METADATA request for the Epos telemetry stream. The media ID is
            // included only when an open response recorded one; otherwise the MediaReq keeps its
            // default ID.
            RequestObj request = new RequestObj();
            request.m_nCommand = REQ_TYPE.CLOSE_METADATA;
            CommonLib.Control.MediaReq mediaInfo = new CommonLib.Control.MediaReq();
            mediaInfo.Uuid = epos.Uuid;
            mediaInfo.ParentUuid = epos.ParentUuid;
            mediaInfo.m_nStreamType = STREAM_TYPE.TELEMETRY;
            // The entry stays in the map until the close response arrives and
            // OnResponseMetadataClose removes it.
            if (mediaIdDictionay.ContainsKey(epos.Uuid))
            {
                mediaInfo.m_nMediaID = mediaIdDictionay[mediaInfo.Uuid];
            }
            request.m_lstData.Add(mediaInfo);
            // Sent through the parent; the response returns through OnResponse.
            m_parent.Request(request);
        }

        #region 다중 장비 트리 구축

        /// <summary>
        /// 트리구축
        /// </summary>
        public void AddTreeNode(List<SiteTable.ChannelNode> childNodes)
        {
            // Builds the nodes for each SITE channel in the list and then descends into sub-sites.
            // Non-site entries in the list are skipped, which lets the recursion pass a site's
            // whole child list.
            foreach (SiteTable.ChannelNode channelNode in childNodes)
            {
                if (channelNode.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE)
                {
                    Site site = m_parent.m_DataCenter.GetChannel(channelNode.m_Uuid) as Site;
                    // A channel the data center cannot resolve to a Site is skipped, together with
                    // its sub-sites.
                    if (site == null) continue;

                    // The site node is created before its devices, so AddEposNode has a parent to
                    // attach to.
                    TreeNode SiteNode = AddSiteNode(site);

                    if (site.m_lstOrdering.Count > 0)
                    {
                        // List.Sort reorders the site's own ordering list in place by ordering
                        // number, and the data center's Site object keeps that order.
                        site.m_lstOrdering.Sort((x,y) => x.m_nOrderingNumber.CompareTo(y.m_nOrderingNumber));

                        foreach (Site.Ordering ordering in site.m_lstOrdering)
                        {
                            // For each ordering entry, in order, the encoders whose parent device
                            // is that entry's device are collected. Example: ordering [(D2, 1),
                            // (D1, 2)] builds D2's device node and encoders before D1's. Encoders
                            // of devices without an ordering entry are not added on this path.
                            var List = channelNode.m_lstChild.FindAll(x => m_parent.m_DataCenter.GetParentUuid(x.m_Uuid) == ordering.m_nDeviceID
                                && x.m_nChannelType == CommonLib.CHANNEL_TYPE.ENCODER);

                            foreach (SiteTable.ChannelNode Node in List)
                            {
                                // Each encoder of the device carries the device's ordering number
                                // to AddEposNode.
                                AddEposNode(SiteNode, Node, ordering.m_nOrderingNumber);
                            }
                        }
                    }
                    else
                    {
                        // Without an ordering list, encoders are added in table order with
                        // ordering number 0.
                        foreach (SiteTable.ChannelNode Node in channelNode.m_lstChild)
                        {
                            if ((int)Node.m_nChannelType == (int)CHANNEL_TYPE.ENCODER) AddEposNode(SiteNode, Node, 0);
                        }
                    }

                    // The recursion runs only when at least one child is a site.
                    var lstChilds = channelNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE);
                    if (lstChilds != null && lstChilds.Count != 0)
                    {
                        // The whole child list is passed; the SITE check at the top filters it.
                        AddTreeNode(channelNode.m_lstChild);
                    }
                }
            }
        }

        #endregion



        #region 다중 장비 트리 업데이트

        /// <summary>
        /// Composite key of a unit UID and its parent's UID. Default struct equality compares both
        /// Guid fields, so one unit under two parents gives two distinct keys.
        /// </summary>
        struct Dickey
        {
            public Guid m_nUID;
            public Guid m_nPID;
        }

        /// <summary>
        /// Snapshot and command record. Inside this class the unqualified name NodeInfo means this
        /// struct; tree tags use CustomTreeView.NodeInfo. For encoders, m_nPID is the device and
        /// m_nPPID the channel node's m_LParentUuid. m_nLV is set from a local that is 0 in the
        /// shown paths.
        /// </summary>
        struct NodeInfo
        {
            public CHANNEL_TYPE m_ChannelType;		// UID와 함께 Primary Key
            public UpdateCmd m_UpdateCmd;
            public long CreateTime;
            public Guid m_nUID;
            public Guid m_nPID;
            public Guid m_nPPID;
            public uint m_nLV;
        }

        // 트리 데이터 업데이트 명령
        enum UpdateCmd
        {
            /// <summary>
            /// NONE marks snapshot entries; ADD and DELETE are the commands UpdateEposTree applies.
            /// </summary>
            NONE = 0, 
            ADD = 1,
            DELETE = 2,
            UPDATE = 3,
        }

        /// <summary>
        /// Fills m_dicAssignInfoOrg recursively with one site key per site, one (device,
        /// m_LParentUuid) key per device and one (encoder, device) key per encoder. Keys already
        /// present keep their first value.
        /// </summary>
        private void Init_AssignDictionary(List<SiteTable.ChannelNode> childNodes)
        {

            foreach (SiteTable.ChannelNode channelNode in childNodes)
            {
                if (channelNode.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE)
                {
                    Site site = m_parent.m_DataCenter.GetChannel(channelNode.m_Uuid) as Site;
                    if (site == null) continue;

                    // A site's key is its own UID and ParentUuid, the same key UpdateAssignInfo
                    // builds for it later.
                    Guid UID = site.Uuid;
                    Guid PID = site.ParentUuid;

                    Dickey OrgItemKey;							// key = new UID, PID
                    NodeInfo OrgItemInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                    OrgItemKey.m_nUID = UID;
                    OrgItemKey.m_nPID = PID;
                    OrgItemInfo.m_ChannelType = CHANNEL_TYPE.SITE;
                    OrgItemInfo.m_UpdateCmd = UpdateCmd.NONE;
                    OrgItemInfo.m_nUID = UID;
                    OrgItemInfo.m_nPID = PID;
                    OrgItemInfo.m_nPPID = Guid.Empty;

                    // dic에 우선 subSite Root 정보를 넣어야함
                    if (m_dicAssignInfoOrg.ContainsKey(OrgItemKey) == false)
                        m_dicAssignInfoOrg.Add(OrgItemKey, OrgItemInfo);

                    // 현재 sub site의 affilation 정보 생성
                    Dictionary<Dickey, NodeInfo> dicNodesOrg = new Dictionary<Dickey, NodeInfo>();
                    // Only ENCODER children add entries. A device appears in the snapshot only
                    // through its encoders.
                    foreach (SiteTable.ChannelNode node in channelNode.m_lstChild)
                    {
                        if (node.m_nChannelType == CHANNEL_TYPE.ENCODER)
                        {
                            // The encoder's parent channel is its device. Its UID and CreateTime
                            // go into the device entry.
                            BaseUnit deviceNode = m_parent.m_DataCenter.GetParentChannel(node.m_Uuid);
                            BaseUnit devNode = m_parent.m_DataCenter.GetChannel(node.m_Uuid);

                            Guid DUID = deviceNode.Uuid;
                            Guid nUID = node.m_Uuid;
                            UInt32 nLV = 0;

                            Dickey DevItemKey;							// key = new UID, PID
                            NodeInfo DevItemInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                            DevItemKey.m_nUID = DUID;
                            // The device key's parent comes from the channel node's m_LParentUuid,
                            // so the same device under another site makes a separate key.
                            DevItemKey.m_nPID = node.m_LParentUuid;
                            DevItemInfo.m_ChannelType = CHANNEL_TYPE.DEVICE;
                            DevItemInfo.m_UpdateCmd = UpdateCmd.NONE;
                            DevItemInfo.m_nUID = DUID;
                            DevItemInfo.m_nPID = node.m_LParentUuid;
                            DevItemInfo.m_nPPID = Guid.Empty;
                            if (deviceNode != null)
                            {
                                DevItemInfo.CreateTime = deviceNode.CreateTime;
                            }

                            if (m_dicAssignInfoOrg.ContainsKey(DevItemKey) == false)
                                m_dicAssignInfoOrg.Add(DevItemKey, DevItemInfo);

                            Dickey NodeItemKey;							// key = new UID, PID
                            NodeInfo NodeItemInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                            NodeItemKey.m_nUID = nUID;
                            // The encoder key's parent is the device, not the site, so one encoder
                            // reached through several sites gives a single key.
                            NodeItemKey.m_nPID = DUID;
                            NodeItemInfo.m_ChannelType = node.m_nChannelType;
                            NodeItemInfo.m_UpdateCmd = UpdateCmd.NONE;
                            NodeItemInfo.m_nUID = nUID;
                            NodeItemInfo.m_nPID = DUID;
                            NodeItemInfo.m_nPPID = node.m_LParentUuid;
                            NodeItemInfo.m_nLV = nLV;
                            if (devNode != null)
                            {
                                NodeItemInfo.CreateTime = devNode.CreateTime;
                            }

                            if (m_dicAssignInfoOrg.ContainsKey(NodeItemKey) == false)
                                m_dicAssignInfoOrg.Add(NodeItemKey, NodeItemInfo);
                        }
                    }

                    // subsite가 있으면 순환
                    List<SiteTable.ChannelNode> childChnnlNodes = channelNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE);
                    // Recursion on the whole child list, filtered by the SITE check, as in
                    // AddTreeNode.
                    if (childChnnlNodes != null && childChnnlNodes.Count != 0)
                    {
                        Init_AssignDictionary(channelNode.m_lstChild);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the new snapshot into dicAssignInfoNew with the same keys as
        /// Init_AssignDictionary. Each key missing from the old snapshot is queued as an ADD in
        /// m_dicUpdateInfo: sites at once, devices and encoders after the site's sub-sites.
        /// </summary>
        private void UpdateAssignInfo(List<SiteTable.ChannelNode> childNodes, Dictionary<Dickey, NodeInfo> dicAssignInfoNew)
        {
            foreach (SiteTable.ChannelNode channelNode in childNodes)
            {
                if (channelNode.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE)
                {
                    // A UID that is not a Site makes site null, and the next line throws.
                    // UpdateEposTree's catch then ends the whole pass.
                    Site site = m_parent.m_DataCenter.GetChannel(channelNode.m_Uuid) as Site;
                    Guid UID = site.Uuid;
                    Guid PID = site.ParentUuid;
                    // 현재 추가한 내용을 Dic에 넣어 준다.
                    Dickey NewItemKey;							// key = new UID, PID
                    NodeInfo NewItemInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                    NewItemKey.m_nUID = UID;
                    NewItemKey.m_nPID = PID;
                    NewItemInfo.m_ChannelType = CHANNEL_TYPE.SITE;
                    NewItemInfo.m_UpdateCmd = UpdateCmd.NONE;
                    NewItemInfo.m_nUID = UID;
                    NewItemInfo.m_nPID = PID;
                    NewItemInfo.m_nPPID = Guid.Empty;
                    // The new snapshot gets every key, whether it is new or already known.
                    if (!dicAssignInfoNew.ContainsKey(NewItemKey)) dicAssignInfoNew.Add(NewItemKey, NewItemInfo);

                    // A site missing from the old snapshot is queued straight away, before its
                    // sub-sites and before its own devices.
                    bool bFound = m_dicAssignInfoOrg.ContainsKey(NewItemKey);
                    if (bFound == false)
                    {
                        Dickey UpdateKey;							// key = new UID, PID
                        NodeInfo UpdateInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                        UpdateKey.m_nUID = UID;
                        UpdateKey.m_nPID = PID;
                        UpdateInfo.m_ChannelType = CHANNEL_TYPE.SITE;
                        UpdateInfo.m_UpdateCmd = UpdateCmd.ADD;
                        UpdateInfo.m_nUID = UID;
                        UpdateInfo.m_nPID = PID;
                        UpdateInfo.m_nPPID = Guid.Empty;

                        // Queued before the recursion below, so a parent site's ADD precedes its
                        // sub-sites' ADDs in the pending list.
                        if (!m_dicUpdateInfo.ContainsKey(UpdateKey)) m_dicUpdateInfo.Add(UpdateKey, UpdateInfo);
                    }

                    // sub site가 있는지 검사
                    List<SiteTable.ChannelNode> childChnnlNodes = channelNode.m_lstChild.FindAll(ch => ch.m_nChannelType == CommonLib.CHANNEL_TYPE.SITE);
                    if (childChnnlNodes != null && childChnnlNodes.Count != 0)
                    {
                        // Sub-sites are handled before this site's devices and encoders, so their
                        // device ADDs are queued first.
                        UpdateAssignInfo(channelNode.m_lstChild, dicAssignInfoNew);
                    }

                    // 현재 사이트 테이블로부터 얻어진 affilation 정보로 맵 생성
                    Dictionary<Dickey, NodeInfo> dicNodesOrg = new Dictionary<Dickey, NodeInfo>();

                    // Collects this site's new device ADDs. New encoder ADDs go into dicNodesOrg
                    // despite the names.
                    Dictionary<Dickey, NodeInfo> dicNodesNew = new Dictionary<Dickey, NodeInfo>();
                    // Set by any child at all, so any site with children can queue its collected
                    // ADDs below.
                    bool bDevFound = false;

                    foreach (SiteTable.ChannelNode node in channelNode.m_lstChild)
                    {
                        // Set inside the loop even for non-encoder children, so any child counts.
                        bDevFound = true;

                        if (node.m_nChannelType == CHANNEL_TYPE.ENCODER)
                        {
                            BaseUnit deviceNode = m_parent.m_DataCenter.GetParentChannel(node.m_Uuid);
                            BaseUnit devNode = m_parent.m_DataCenter.GetChannel(node.m_Uuid);

                            // An encoder whose parent channel cannot be found is logged at debug
                            // level and left out of both the snapshot and the commands.
                            if (deviceNode == null)
                            {
                                // LogManager writes the skipped channel UID at debug level 7.
                                LogManager.OutputDebugString(7, this, string.Format("Site Assginment {0} : parent uid not found.", node.m_Uuid), default(SUB_LOG_TYPE));
                                continue;
                            }

                            Guid DUID = deviceNode.Uuid;
                            Guid nUID = node.m_Uuid;
                            UInt32 nLV = 0;

                            Dickey DevItemKey;							// key = new UID, PID
                            NodeInfo DevItemInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                            DevItemKey.m_nUID = DUID;
                            DevItemKey.m_nPID = node.m_LParentUuid;
                            DevItemInfo.m_ChannelType = CHANNEL_TYPE.DEVICE;
                            DevItemInfo.m_UpdateCmd = UpdateCmd.NONE;
                            DevItemInfo.m_nUID = DUID;
                            DevItemInfo.m_nPID = node.m_LParentUuid;
                            DevItemInfo.m_nPPID = Guid.Empty;
                            if (deviceNode != null)
                            {
                                DevItemInfo.CreateTime = deviceNode.CreateTime;
                            }

                            // The device key joins the new snapshot whether or not an ADD is
                            // queued for it.
                            if (!dicAssignInfoNew.ContainsKey(DevItemKey)) dicAssignInfoNew.Add(DevItemKey, DevItemInfo);

                            // Only devices absent from the old snapshot are queued for ADD; a
                            // device already shown keeps its node.
                            bool bFoundDevice = m_dicAssignInfoOrg.ContainsKey(DevItemKey);
                            if (!bFoundDevice)
                            {
                                Dickey UpdateKey;							// key = new UID, PID
                                NodeInfo UpdateInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                                UpdateKey.m_nUID = DUID;
                                UpdateKey.m_nPID = node.m_LParentUuid;
                                UpdateInfo.m_ChannelType = CHANNEL_TYPE.DEVICE;
                                UpdateInfo.m_UpdateCmd = UpdateCmd.ADD;
                                UpdateInfo.m_nUID = DUID;
                                UpdateInfo.m_nPID = node.m_LParentUuid;
                                UpdateInfo.m_nPPID = Guid.Empty;
                                if (deviceNode != null)
                                {
                                    UpdateInfo.CreateTime = deviceNode.CreateTime;
                                }

                                // m_dicUpdateInfo에 넣기 루틴은 하단 부분
                                if (!dicNodesNew.ContainsKey(UpdateKey)) dicNodesNew.Add(UpdateKey, UpdateInfo);
                            }

                            Dickey NodeItemKey;							// key = new UID, PID
                            NodeInfo NodeItemInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                            NodeItemKey.m_nUID = nUID;
                            NodeItemKey.m_nPID = DUID;
                            NodeItemInfo.m_ChannelType = node.m_nChannelType;
                            NodeItemInfo.m_UpdateCmd = UpdateCmd.NONE;
                            NodeItemInfo.m_nUID = nUID;
                            NodeItemInfo.m_nPID = DUID;
                            NodeItemInfo.m_nPPID = node.m_LParentUuid;
                            NodeItemInfo.m_nLV = nLV;
                            if (devNode != null)
                            {
                                NodeItemInfo.CreateTime = devNode.CreateTime;
                            }

                            if (!dicAssignInfoNew.ContainsKey(NodeItemKey)) dicAssignInfoNew.Add(NodeItemKey, NodeItemInfo);

                            // An encoder absent from the old snapshot, meaning a new (encoder,
                            // device) pair, is queued for ADD.
                            bool dfFoundNode = m_dicAssignInfoOrg.ContainsKey(NodeItemKey);
                            if (!dfFoundNode)
                            {
                                Dickey UpdateKey;							// key = new UID, PID
                                NodeInfo UpdateInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid
                                UpdateKey.m_nUID = nUID;
                                UpdateKey.m_nPID = DUID;
                                UpdateInfo.m_ChannelType = node.m_nChannelType;
                                UpdateInfo.m_UpdateCmd = UpdateCmd.ADD;
                                UpdateInfo.m_nUID = nUID;
                                UpdateInfo.m_nPID = DUID;
                                UpdateInfo.m_nPPID = node.m_LParentUuid;
                                UpdateInfo.m_nLV = nLV;
                                if (devNode != null)
                                {
                                    UpdateInfo.CreateTime = devNode.CreateTime;
                                }

                                // m_dicUpdateInfo에 넣기 루틴은 하단 부분
                                if (!dicNodesOrg.ContainsKey(UpdateKey)) dicNodesOrg.Add(UpdateKey, UpdateInfo);
                            }
                        }
                    }
                    // Device adds (dicNodesNew) are queued before encoder adds (dicNodesOrg).
                    // AddEposTreeNodes looks up the device node, so a device must exist before its
                    // Epos children. Both lists are queued when a device or an encoder entry is new.
                    if (bDevFound && (dicNodesOrg.Count > 0 || dicNodesNew.Count > 0))
                    {
                        // 디바이스를 먼저, 각각 생성 시간 순으로 추가 목록에 넣는다
                        foreach (KeyValuePair<Dickey, NodeInfo> item in dicNodesNew.OrderBy(i => i.Value.CreateTime))
                        {
                            // Devices are queued in CreateTime order. Their keys include the site,
                            // so one site cannot queue the same device twice. Example: new device
                            // D with encoders E1 (time 7) and E2 (time 9) queues D, E1, E2.
                            m_dicUpdateInfo.Add(item.Key, item.Value);
                        }
                        // Encoder keys carry no site, so an encoder already queued under another
                        // site is not queued again.
                        foreach (KeyValuePair<Dickey, NodeInfo> item in dicNodesOrg.OrderBy(i => i.Value.CreateTime))
                        {
                            // Encoders are queued in CreateTime order after the devices.
                            if (!m_dicUpdateInfo.ContainsKey(item.Key))
                                m_dicUpdateInfo.Add(item.Key, item.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 슬롯의 차일드 정보가 변경되었을 경우 호출
        /// 수정된 정보와 기존의 할당 정보를 비교하여 삭제된 요소만 m_dicUpdateInfo 에 넣는다.
        /// </summary>
        private void Update_AssignDictionary()
        {
            // Computes the pending commands for one update pass: ADDs from UpdateAssignInfo, then
            // DELETEs for old keys missing from the new snapshot. The new snapshot then replaces
            // the old one.
            Dictionary<Dickey, NodeInfo> dicAssignInfoNew = new Dictionary<Dickey, NodeInfo>();
            // Commands from an earlier pass are dropped before the diff.
            m_dicUpdateInfo.Clear();

            // Same top-site choice as MakeEposTree, so both compare the same part of the table.
            List<BaseUnit> Top_Site_Info = m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.TOP_SITE);

            Site topSite = null;
            if (Top_Site_Info != null && Top_Site_Info.Count > 0)
            {
                topSite = m_parent.m_DataCenter.GetTopSite(Top_Site_Info[0].Uuid) as Site;
            }

            // Site Table
            List<BaseConfig> Config_Info = m_parent.m_DataCenter.GetConfigList(CONFIGURATION_TYPE.SITE_TABLE);
            
            // Without a site-table config the method returns with the pending list empty and the
            // old snapshot kept.
            if (Config_Info == null || Config_Info.Count == 0) return;

            SiteTable SiteTableInfo = m_parent.m_DataCenter.GetSiteTable(Config_Info[0].Uuid);
            List<SiteTable.ChannelNode> Site_lst = SiteTableInfo.List;

            if (topSite != null)
            {
                SiteTable.ChannelNode ChannelNode = Site_lst.Find(x => x.m_Uuid == topSite.Uuid);
                if (ChannelNode != null)
                {
                    // Without a top site, or without its table entry, the new snapshot stays empty
                    // and every old key is queued for DELETE below.
                    UpdateAssignInfo(new List<SiteTable.ChannelNode> { ChannelNode }, dicAssignInfoNew);
                }
            }
            
            // DELETEs are queued after the ADDs, so UpdateEposTree applies them after all adds of
            // the pass.
            foreach (KeyValuePair<Dickey, NodeInfo> keyNinfo_item in m_dicAssignInfoOrg)
            {
                // Example: a device moved from site S1 to S2 has old key (D, S1) missing from the
                // new snapshot, so DELETE D is queued, while (D, S2) was already queued as ADD.
                bool bFound = dicAssignInfoNew.ContainsKey(keyNinfo_item.Key);
                if (bFound == false)
                {
                    Dickey UID_PID = keyNinfo_item.Key;
                    NodeInfo ItemInfo = keyNinfo_item.Value;

                    Dickey UpdateKey;							// key = new UID, PID
                    NodeInfo UpdateInfo = new NodeInfo();		// value = cmd, sys.lv, sys.uid, site.uid, device.uid

                    UpdateKey.m_nUID = UID_PID.m_nUID;
                    UpdateKey.m_nPID = UID_PID.m_nPID;
                    UpdateInfo.m_ChannelType = ItemInfo.m_ChannelType;
                    UpdateInfo.m_UpdateCmd = UpdateCmd.DELETE;
                    UpdateInfo.m_nUID = ItemInfo.m_nUID;
                    UpdateInfo.m_nPID = ItemInfo.m_nPID;
                    UpdateInfo.m_nPPID = ItemInfo.m_nPPID;

                    // A key already queued as ADD is not overwritten by a DELETE.
                    if (m_dicUpdateInfo.ContainsKey(UpdateKey) == false)
                        m_dicUpdateInfo.Add(UpdateKey, UpdateInfo);
                }
            }

            // 갱신 완료 후 현재 할당 정보 변경
            m_dicAssignInfoOrg.Clear();
            // The swap happens before any command is applied. FindUnassignedNode therefore
            // compares against the new assignment when a DELETE runs.
            m_dicAssignInfoOrg = null;
            m_dicAssignInfoOrg = dicAssignInfoNew;
        }

        /// <summary>
        /// 업데이트할 정보들을 트리 노드에 반영시킨다.
        /// </summary>
        private void UpdateEposTree()
        {
            // Applies one diff pass to the tree. An exception at any step is traced, stops the
            // remaining commands and skips the map rebuild.
            try
            {
                // The lock covers both the diff and the application, so two passes through this
                // method cannot interleave.
                lock (treeUpdateInfoLocker)
                {

                    // 삭제된 항목 제거
                    Update_AssignDictionary();

                    // 추가/제거된 항목 트리에 반영
                    foreach (KeyValuePair<Dickey, NodeInfo> keyNitem in m_dicUpdateInfo)
                    {
                        // Commands run in the pending list's enumeration order: site ADDs and
                        // device ADDs before encoder ADDs, and DELETEs last.
                        NodeInfo item = keyNitem.Value;

                        if (item.m_UpdateCmd == UpdateCmd.DELETE)
                        {

                            // A delete removes one matching node, preferably one whose parent no
                            // longer holds the unit.
                            Delete_Nodes(item.m_ChannelType, item.m_nUID);
                        }
                        else if (item.m_UpdateCmd == UpdateCmd.ADD)
                        {
                            switch (item.m_ChannelType)
                            {
                                case CHANNEL_TYPE.SITE:
                                    // Site and device adds register their new nodes in the lookup
                                    // maps at once, so later encoder adds in the same pass can
                                    // find them.
                                    Add_SiteNodes(item);
                                    break;
                                case CHANNEL_TYPE.DEVICE:
                                    Add_DeviceNodes(item);
                                    break;
                                case CHANNEL_TYPE.ENCODER:
                                    // Encoder adds need both their site node and their device node
                                    // in the maps; without them they are skipped.
                                    AddEposTreeNodes(item);
                                    break;
                            }
                        }
                    }
                }

                // Rebuilds both maps from the final tree, dropping entries for nodes the deletes
                // removed.
                Init_TreeNodeDictionary();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[EXCEPTION] DeviceTreeCtrl2.Update_Object_Tree : " + ex.Message + " // 위치 : " + ex.StackTrace);
            }
        }


        /// <summary>
        /// site 트리노드 추가
        /// </summary>
        private void Add_SiteNodes(NodeInfo UpdateInfo)
        {
            // Creates a node for a newly assigned site under its parent site or system node, in
            // name order, and registers it. A UID the data center does not know adds nothing.
            TreeNode NewNode = new TreeNode("Site: " + UpdateInfo.m_nUID.ToString());
            BaseUnit site = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);
            // The "Site:" text is a placeholder; the data center's name replaces it.
            if (site == null) return;
            NewNode.Text = site.Name;
            NewNode.Name = UpdateInfo.m_nUID.ToString();

            CustomTreeView.NodeInfo tempInfo = new CustomTreeView.NodeInfo();
            tempInfo.NodeType = CustomTreeView.NODETYPE.GROUP;
            tempInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
            tempInfo.UID = UpdateInfo.m_nUID.ToString();

            NewNode.Tag = tempInfo;
            // 최상위 사이트가 아니면 부모 사이트를 검색하여 해당 노드에 추가
            // 최상위 사이트이면 Tree 맨 끝에 추가
            TreeNode[] findParent = FindSiteParentNode((Site)(site));

            // Same parent resolution as AddSiteNode: a missing system node is created, with its
            // ancestors, before the site is attached.
            if (findParent == null || findParent.Length == 0)
            {
                var federationSiteBase = m_parent.m_DataCenter.GetFederationUnit(((Site)(site)).SystemGuid);
                FederationSiteInfo federationSiteInfo = new FederationSiteInfo(Guid.Empty, Guid.Empty);

                if (federationSiteBase != null)
                {
                    federationSiteInfo = (FederationSiteInfo)federationSiteBase;
                }

                TreeNode Sys_Node = AddSystemNode(federationSiteInfo);

                findParent = new TreeNode[] { Sys_Node };
            }


            // findParent has at least one element here, either from the search or from the system
            // node just created.
            TreeNode ParentNode = findParent[0];
    
            if (ParentNode != null)
            {
                if (ParentNode.Nodes.Count > 0)
                {
                    // Same alphabetical insertion as AddSiteNode, using culture-aware CompareTo on
                    // the node texts.
                    for (int i = 0; i < ParentNode.Nodes.Count; i++)
                    {
                        string x = findParent[0].Nodes[i].Text;
                        string y = NewNode.Text;

                        if (x.CompareTo(y) > 0)
                        {
                            findParent[0].Nodes.Insert(i, NewNode);
                            break;
                        }
                        else if (i == findParent[0].Nodes.Count - 1)
                        {
                            findParent[0].Nodes.Add(NewNode);
                            break;
                        }
                    }
                }
                else
                {
                    findParent[0].Nodes.Add(NewNode);
                }
            }
            else
            {
                m_parent.CustomPosTreeview.treeView.Nodes.Add(NewNode);
            }
            // Registering the site lets device ADDs later in this pass find it as their parent.
            if (m_dicSiteAlarmNodes.ContainsKey(UpdateInfo.m_nUID) == false) m_dicSiteAlarmNodes.Add(UpdateInfo.m_nUID, NewNode);
        }


        /// <summary>
        /// device 트리노드 추가
        /// </summary>
        private void Add_DeviceNodes(NodeInfo UpdateInfo)
        {
            // Creates a device node under a newly assigned site and registers it per (device,
            // site). The "Device:" placeholder text stays when the unit is not a Recorder.
            TreeNode NewNode = null;
            NewNode = new TreeNode("Device: " + UpdateInfo.m_nUID.ToString());

            if (NewNode != null)
            {
                NewNode.Name = UpdateInfo.m_nUID.ToString();

                CustomTreeView.NodeInfo tempInfo;
                tempInfo = new CustomTreeView.NodeInfo();
                tempInfo.NodeType = CustomTreeView.NODETYPE.DEVICE;

                // Label, status and recording flag come from the Recorder, when the unit is one.
                BaseUnit unit = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);
                if (unit != null && unit.GetType() == typeof(Recorder))
                {
                    Recorder recorder = (Recorder)unit;
                    if (m_nViewCameraNameOfDevice == 0)
                    {
                        NewNode.Text = string.Format("{0}({1})", recorder.Name, recorder.PeerAddress);
                    }
                    else if (m_nViewCameraNameOfDevice == 1)
                    {
                        NewNode.Text = string.Format("{0}({1})", recorder.Name2, recorder.PeerAddress);
                    }

                    // The CONNECT bit wins, then Disable. Every remaining non-negative status
                    // becomes RETRYING, so a new device node always gets one of these three states
                    // in that case.
                    if ((recorder.Status & ENTITY_STATUS.CONNECT) != 0L)
                    {
                        tempInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
                    }
                    else if (recorder.Disable) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
                    else if (recorder.Status > 0L || recorder.Status == 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;

                    // Recording Status Update
                    if ((recorder.Status & ENTITY_STATUS.RECORD) != 0L)
                        tempInfo.NowRecording = true;
                    else
                        tempInfo.NowRecording = false;

                    
                }

                tempInfo.NodeOvered = false;
                tempInfo.NodeOnTile = false;
                tempInfo.UID = UpdateInfo.m_nUID.ToString();
                tempInfo.NodePID = UpdateInfo.m_nPID.ToString();

                // The ordering number comes from the parent site's ordering list when the site is
                // known and lists this device.
                Site site = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nPID) as Site;
                if (site != null)
                {
                    // Missing entries leave the ordering number at the NodeInfo default.
                    Site.Ordering ordering = site.m_lstOrdering.Find(x => x.m_nDeviceID == UpdateInfo.m_nUID);

                    if (ordering != null)
                    {
                        tempInfo.nOrderingNumber = ordering.m_nOrderingNumber;
                    }
                }
                NewNode.Tag = tempInfo;

                // 사이트 노드를 찾아야함 key=UpdateInfo.m_nPID
                TreeNode parentNode = GetSiteAlarmNode(UpdateInfo.m_nPID);
                // The parent site node is looked up in the site/Epos map, which the site ADDs of
                // this pass have already extended.
                if (parentNode != null)
                {
                    // add dictionary
                    if (parentNode.Nodes.Count != 0)
                    {
                        // Insert at Count is the same as appending: new devices go after every
                        // existing child.
                        parentNode.Nodes.Insert(parentNode.Nodes.Count, NewNode);
                    }
                    else 
                    {
                        parentNode.Nodes.Add(NewNode);
                    }
                }
                // root에 추가
                else
                {
                    // A device whose site node cannot be found is placed at the tree root.
                    m_parent.CustomPosTreeview.treeView.Nodes.Add(NewNode);
                }
            }

           

            // The node is registered per (device, site). Dictionary.Add throws when that pair is
            // already registered, and UpdateEposTree's catch then ends the pass.
            Dictionary<Guid, TreeNode> dicTargetNodeList = null;
            m_dicDeviceNoedsDic.TryGetValue(UpdateInfo.m_nUID, out dicTargetNodeList);

            if (dicTargetNodeList != null)
            {
                // Adds the new site's entry for a device that already has nodes under other sites.
                dicTargetNodeList.Add(UpdateInfo.m_nPID, NewNode);
            }
            else
            {
                dicTargetNodeList = new Dictionary<Guid, TreeNode>();
                dicTargetNodeList.Add(UpdateInfo.m_nPID, NewNode);
                m_dicDeviceNoedsDic.Add(UpdateInfo.m_nUID, dicTargetNodeList);
            }
        }


        /// <summary>
        /// CHANNEL_TYPE.ENCODER 디바이스 정보 TREE에 추가
        /// </summary>
        private void AddEposTreeNodes(NodeInfo UpdateInfo)
        {
            // Places a newly assigned Epos under its device node within its site, in CreateTime
            // order, and registers it. A missing site node or device node skips the command.
            if ((int)UpdateInfo.m_ChannelType == (int)CHANNEL_TYPE.ENCODER)
            {
                // m_nPPID carries the site from the encoder's snapshot entry, and m_nPID the
                // device.
                TreeNode SiteNode = GetSiteAlarmNode(UpdateInfo.m_nPPID);
                if (SiteNode == null) return;
                // The device must already have a node under this site, which is why device ADDs
                // are queued before encoder ADDs.
                TreeNode ParentNode = GetDeviceNode(UpdateInfo.m_nPID, UpdateInfo.m_nPPID);
                if (ParentNode == null) return;

                TreeNode NewNode = null;

                NewNode = new TreeNode("Epos: " + UpdateInfo.m_nUID.ToString());
                NewNode.Name = UpdateInfo.m_nUID.ToString();

                CustomTreeView.NodeInfo tempInfo;
                tempInfo = new CustomTreeView.NodeInfo();
                tempInfo.NodeType = CustomTreeView.NODETYPE.EPOS;


                // Label and status come from the Epos when the unit is one. Otherwise the "Epos:"
                // placeholder text and default status remain.
                BaseUnit unit = m_parent.m_DataCenter.GetChannel(UpdateInfo.m_nUID);
                if (unit != null && unit.GetType() == typeof(Epos))
                {
                    Epos epos = (Epos)unit;
                    NewNode.Text = epos.Name;
                    // Precedence: the CONNECT bit, then Disable, then capability bit value 2
                    // giving BACKUP, then any non-negative status giving RETRYING.
                    if ((epos.Status & ENTITY_STATUS.CONNECT) != 0L)
                    {
                        tempInfo.NodeStatus = CustomTreeView.NODESTATUS.CONNECT;
                    }
                    else if (epos.Disable) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.DISABLE;
                    else if (((long)epos.Capability & 2) != 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.BACKUP;
                    else if (epos.Status > 0L || epos.Status == 0L) tempInfo.NodeStatus = CustomTreeView.NODESTATUS.RETRYING;
                }
                tempInfo.NodeOvered = false;
                tempInfo.NodeOnTile = false;
                tempInfo.UID = UpdateInfo.m_nUID.ToString();
                tempInfo.NodePID = UpdateInfo.m_nPID.ToString();
                // The camera level comes from the snapshot entry's m_nLV.
                tempInfo.CameraLevel = UpdateInfo.m_nLV;
                NewNode.Tag = tempInfo;

                // 디바이스 노드에 생성 시간 순으로 추가
                if (ParentNode.Nodes.Count > 0)
                {
                    for (int i = 0; i < ParentNode.Nodes.Count; i++)
                    {
                        // Epos nodes built in AddEposNode or Update_DeviceNode store CreateTime.
                        // Nodes from this method keep the NodeInfo default.
                        long x = ((CustomTreeView.NodeInfo)ParentNode.Nodes[i].Tag).CreateTime;
                        long y = ((CustomTreeView.NodeInfo)NewNode.Tag).CreateTime;


                        if (x > y)
                        {
                            ParentNode.Nodes.Insert(i, NewNode);
                            break;
                        }
                        else if (i == ParentNode.Nodes.Count - 1)
                        {
                            ParentNode.Nodes.Add(NewNode);
                            break;
                        }
                    }
                }
                else
                {
                    ParentNode.Nodes.Add(NewNode);
                }

                // An Epos unit is not a Sensor, so this call re-applies the general status rule,
                // which can overwrite the BACKUP state set above.
                this.SetNode_ImageColor(NewNode, unit, ParentNode);

                // Dictionary.Add throws when the UID is already registered, for example by an
                // earlier node of the same Epos; UpdateEposTree's catch then ends the pass.
                m_dicSiteAlarmNodes.Add(UpdateInfo.m_nUID, NewNode);
            }
        }

        /// <summary>
        /// 업데이트 위치의 노드를 반환한다.
        /// </summary>
        private TreeNode GetSiteAlarmNode(Guid UID)
        {
            // Returns the site or Epos node registered under the UID, or null.
            TreeNode SiteEposNode = null;

            m_dicSiteAlarmNodes.TryGetValue(UID, out SiteEposNode);

            return SiteEposNode;
        }


        /// <summary>
        /// Returns the device's node under the given site, or null when either key is missing.
        /// </summary>
        private TreeNode GetDeviceNode(Guid DeviceUID, Guid SiteUID)
        {
            Dictionary<Guid, TreeNode> dicTargetNodes = null;

            m_dicDeviceNoedsDic.TryGetValue(DeviceUID, out dicTargetNodes);

            if (dicTargetNodes != null)
            {
                TreeNode targetNode = null;
                dicTargetNodes.TryGetValue(SiteUID, out targetNode);

                return targetNode;
            }
            else
                return null;
        }


        /// <summary>
        /// Returns the first node whose (UID, NodePID) pair is not in the current assignment, or
        /// the first node when none qualifies.
        /// </summary>
        private TreeNode FindUnassignedNode(TreeNode[] nodes, Guid UID)
        {
            // Nodes whose tag is not a CustomTreeView.NodeInfo, or whose NodePID does not parse as
            // a Guid, are skipped.
            foreach (TreeNode node in nodes)
            {
                Guid PID;
                Dickey key;
                // Device nodes store their site as NodePID and Epos nodes store their device,
                // which matches the parent half of the snapshot keys.
                if (node.Tag is CustomTreeView.NodeInfo && Guid.TryParse(((CustomTreeView.NodeInfo)node.Tag).NodePID, out PID))
                {
                    key.m_nUID = UID;
                    key.m_nPID = PID;
                    // The snapshot is already the new assignment, so a missing key marks the stale
                    // copy. Example: device D shown under S1 and S2 with only (D, S2) assigned
                    // returns the S1 node.
                    if (m_dicAssignInfoOrg.ContainsKey(key) == false) return node;
                }
            }
            // The caller guarantees at least one node, so the fallback to the first element is
            // always in range.
            return nodes[0];
        }

        /// <summary>
        /// 트리 노드 삭제
        /// </summary>
        private void Delete_Nodes(CommonLib.CHANNEL_TYPE UnitType, Guid UID)
        {
            // Only one match is removed, preferably one whose parent is no longer assigned. Other
            // nodes with the same UID stay in the tree.
            TreeNode[] DelNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(UID.ToString(), true);

            // Nothing is removed when no node has this UID; the top-site cleanup below still runs.
            if( DelNodes.Length > 0)
            {
                // Chooses which of the same-UID nodes goes away.
                TreeNode DelNode = FindUnassignedNode(DelNodes, UID);
                // The check state is read before Remove, because it decides whether a metadata
                // stream must be closed.
                bool bChecked =  DelNode.Checked;
                DelNode.Remove();

                // A checked node whose UID is an Epos had its metadata opened, so a close request
                // is sent for it.
                if (bChecked)
                {
                    var epos = m_parent.m_DataCenter.GetChannel(UID) as CommonLib.Channels.Epos;

                    if (epos != null)
                        RequestMetaDataClose(epos);
                }
            }

            // 최상위 사이트인 경우 시스템 노드에 하위 노드가 없을시 제거
            if( UnitType == CommonLib.CHANNEL_TYPE.SITE)
            {
                // The site is looked up after its node is gone. A site the data center no longer
                // holds skips the system cleanup.
                Site SiteInfo = m_parent.m_DataCenter.GetChannel(UID) as Site;

                // Only top sites trigger the cleanup of their system node.
                if( SiteInfo != null && SiteInfo.IsTopSite)
                {
                    TreeNode[] FederationNodes = m_parent.CustomPosTreeview.treeView.Nodes.Find(SiteInfo.SystemGuid.ToString(), true);
                    if( FederationNodes.Length > 0 )
                    {
                        // The system node is removed only when the removal left it without
                        // children.
                        if (FederationNodes[0].Nodes.Count == 0)
                        {
                            FederationNodes[0].Remove();
                        }
                    }
                    
                }
            }
        }

        #endregion
    }
}
