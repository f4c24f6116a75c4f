using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.IManager;
using CommonCustomControlLib;
using CustomControls;
using XScreenCtrl;
using TreeNodeInfo = CommonCustomControlLib.CustomTreeView.NodeInfo;

namespace CommonModuleLib
{
    /// <summary>
    /// The menu texts of the panels; the host replaces them with those of its language.
    /// </summary>
    public class MenuStrings
    {
        public string str_Add = "Add", str_Delete = "Delete", str_Modify = "Modify", str_InputName = "Input a name.";
        public string str_Favortie = "Favorite", str_FavoriteDelete = "Delete the favorite?";
        public string str_Connect = "Connect", str_DisConnect = "Disconnect", str_ForceConnect = "Force connect";
        public string str_DeviceInfo = "Device information", str_Device_Webpage = "Device web page", str_CameraInfo = "Camera information";
        public string str_AlarmViewer = "Alarm viewer", str_AlarmOutON = "Alarm out ON", str_AlarmOutOFF = "Alarm out OFF";
        public string str_FindTile = "Find tile", str_AddVideo = "Add video", str_RemoveTile = "Remove tile";
        public string str_SortUID = "Sort by UID", str_SortName = "Sort by name", str_SortType = "Sort by type", str_SortConnected = "Sort by connection";
        public string str_ExpandAllTree = "Expand all", str_CollapseAllTree = "Collapse all", str_ExpandThisGroup = "Expand this group", str_CollapseThisGroup = "Collapse this group";
        public string str_FindObject = "Find", str_HideDeviceNode = "Hide devices", str_ShowDeviceNode = "Show devices";
        public string str_BasicSearch = "Basic search", str_SmartSearch = "Smart search", str_MaskingBackup = "Masking backup", str_FolderSearch = "Folder search", str_POSSearch = "POS search";
        public string str_ScrollMoveHere = "Scroll here", str_ScrollMoveTop = "Top", str_ScrollMoveBottom = "Bottom", str_ScrollMovePageUp = "Page up";
        public string str_ScrollMovePageDown = "Page down", str_ScrollMoveUp = "Scroll up", str_ScrollMoveDown = "Scroll down";
        public string str_All = "All", str_Continuous = "Continuous", str_Manual = "Manual", str_AudioDetect = "Audio detection", str_EdgeStorageBackup = "Edge storage backup";
        public string str_UserDefinedEvent = "User defined event", str_Sensor = "Sensor", str_Motion = "Motion", str_VideoLoss = "Video loss", str_IV = "IV";
        public string str_Passing = "Passing", str_Entering = "Entering", str_Exiting = "Exiting", str_Appearing = "Appearing", str_Disappearing = "Disappearing";
        public string str_Tracking = "Tracking", str_FaceDetecting = "Face detection", str_SceneChange = "Scene change";
    }

    /// <summary>
    /// The event categories of the advanced search, one label each.
    /// </summary>
    public class AdvancedSearchCategory : FlowLayoutPanel
    {
        public Label lbl_All = new Label(), lbl_Continue = new Label(), lbl_Manual = new Label(), lbl_AudioDetect = new Label();
        public Label lbl_EdgeStorageBackup = new Label(), lbl_UserDefinedEvent = new Label(), lbl_Alarm = new Label(), lbl_Motion = new Label();
        public Label lbl_Loss = new Label(), lbl_IV = new Label(), lbl_pass = new Label(), lbl_Enter = new Label(), lbl_Exit = new Label();
        public Label lbl_Appear = new Label(), lbl_CheckTracking = new Label(), lbl_CheckFace = new Label(), lbl_CheckScene = new Label();
        public Label lbl_IVNormal = new Label(), lbl_RSDefocus = new Label();

        public AdvancedSearchCategory()
        {
            FlowDirection = FlowDirection.TopDown;
            Controls.AddRange(new Control[] { lbl_All, lbl_Continue, lbl_Manual, lbl_AudioDetect, lbl_EdgeStorageBackup, lbl_UserDefinedEvent, lbl_Alarm,
                lbl_Motion, lbl_Loss, lbl_IV, lbl_pass, lbl_Enter, lbl_Exit, lbl_Appear, lbl_CheckTracking, lbl_CheckFace, lbl_CheckScene, lbl_IVNormal, lbl_RSDefocus });
            // Each label as wide as its text (CategoryCtrl fills them), so none is cut.
            foreach (Label label in Controls)
                label.AutoSize = true;
        }
    }

    /// <summary>
    /// The side menu of a client screen: a group-pane bar holding the device, alarm, AUX, POS and
    /// BIT trees, the layout and favorite lists and the search categories. The panel controls
    /// (DeviceTreeCtrl, ...) work on these widgets, read the units from m_DataCenter and the
    /// screens from m_lstScreen, and send their requests through Request to the manager that hosts
    /// the menu; that manager hands the answers and events back to the controls' OnResponse and
    /// OnEvent. The delegates tell the host what the user did.
    /// </summary>
    public class MenuComponent : UserControl
    {
        public delegate void DeleDeviceTreeNodeDrag(BaseUnit unit);
        public delegate void DeleItemDrag(string strName, EventArgs e);
        public delegate void DeleDeviceAuthorityCount(int nCount);
        public delegate void DeleUpdateTimeLine(SEARCH_MODE nSearchMode, List<Guid> lstCheckedCamera);
        public delegate void DeleNotifyLoadLayout(Guid layoutUuid);

        public DeleDeviceTreeNodeDrag Dele_DeviceTreeNodeDrag;
        public DeleItemDrag ItemDragEventHandler;
        public DeleDeviceAuthorityCount deleDeviceAutholityCount;
        public DeleUpdateTimeLine deleUpdateTimeLine;
        public DeleNotifyLoadLayout deleNotifyLoadLayout;

        public MAN_TYPE ParentMan_Type;
        public SEARCH_MODE nSearchMode = SEARCH_MODE.BASIC;
        public bool m_bIsPosSearching;
        /// <summary>
        /// True while a find box of a tree is open; only one is shown at a time.
        /// </summary>
        public bool FindObjectExist;
        public DataCenter m_DataCenter = DataCenter.GetInstance();
        public List<XScreen> m_lstScreen = new List<XScreen>();

        public MenuStrings Strings = new MenuStrings();
        public AdvancedSearchCategory AdvancedSearchPanel = new AdvancedSearchCategory();
        public CustomScrollTree CustomDeviceTreeview = new CustomScrollTree();
        public CustomScrollTree CustomAlarmTreeview = new CustomScrollTree();
        public CustomScrollTree CustomAuxTreeview = new CustomScrollTree();
        public CustomScrollTree CustomPosTreeview = new CustomScrollTree();
        public CustomScrollTree m_BitTree = new CustomScrollTree();
        public CustomLayoutList LayoutPanels = new CustomLayoutList();
        public CustomLayoutList FavoirtePanels = new CustomLayoutList();
        /// <summary>
        /// The folder search button of the search screen; its Tag is "Folder" while that search is on.
        /// </summary>
        public Button folderBtn = new Button();

        private IBaseMan m_ParentMan;
        private CtrlGroupPaneBarEx m_PaneBar;

        public MenuComponent(IBaseMan parentMan, MAN_TYPE nParentManType)
        {
            m_ParentMan = parentMan;
            ParentMan_Type = nParentManType;
            m_PaneBar = new CtrlGroupPaneBarEx(this) { Dock = DockStyle.Fill };
            Controls.Add(m_PaneBar);
            Control[] arrPane = { CustomDeviceTreeview, CustomAlarmTreeview, CustomAuxTreeview, CustomPosTreeview, m_BitTree, LayoutPanels, FavoirtePanels, AdvancedSearchPanel };
            string[] arrTitle = { "Device", "Alarm", "AUX", "POS", "BIT", "Layout", "Favorite", "Category" };
            for (int i = 0; i < arrPane.Length; i++)
            {
                arrPane[i].Height = 300;
                m_PaneBar.InsertPane(i, arrPane[i], arrTitle[i]);
            }
            m_PaneBar.Init_Language();
            // Check boxes where the panels handle checks: the device tree asks search authority
            // for checked units in a search, the POS and alarm trees pass a check on to the
            // nodes above and below in the event viewer and in the monitor client.
            CustomDeviceTreeview.treeView.CheckBoxes = nParentManType == MAN_TYPE.SEARCH;
            CustomPosTreeview.treeView.CheckBoxes = nParentManType == MAN_TYPE.EVENTOR;
            CustomAlarmTreeview.treeView.CheckBoxes = nParentManType == MAN_TYPE.MONITOR;
        }

        /// <summary>
        /// Hands the request to the manager that hosts the menu.
        /// </summary>
        public int Request(RequestObj ReqObj)
        {
            return m_ParentMan.Request(ref ReqObj);
        }

        public void Close_FindObjectFormStatus()
        {
            FindObjectExist = false;
        }

        public Guid Selected_DeviceNode_UID()
        {
            return SelectedUuid(CustomDeviceTreeview);
        }

        public Guid Selected_AlarmDeviceNode_UID()
        {
            return SelectedUuid(CustomAlarmTreeview);
        }

        /// <summary>
        /// The Check_Selected* calls set the unit of the tree's selected node, when it is of the
        /// kind asked; otherwise they leave it as it is.
        /// </summary>
        public void Check_SelectedNodeDevice(ref Recorder device)
        {
            SelectedUnit(CustomDeviceTreeview, ref device);
        }

        public void Check_SelectedNodeDevice_In_AlarmTree(ref Recorder device)
        {
            SelectedUnit(CustomAlarmTreeview, ref device);
        }

        public void Check_SelectedNodeDevice_In_EposTree(ref Recorder device)
        {
            SelectedUnit(CustomPosTreeview, ref device);
        }

        public void Check_SelectedNodeCamera(ref Camera camera)
        {
            SelectedUnit(CustomDeviceTreeview, ref camera);
        }

        /// <summary>
        /// Alarm outputs are chosen in the device tree or in the alarm tree.
        /// </summary>
        public void Check_SelectedNodeAlarmOut(ref Relay relay)
        {
            if (!SelectedUnit(CustomDeviceTreeview, ref relay))
                SelectedUnit(CustomAlarmTreeview, ref relay);
        }

        /// <summary>
        /// Marks the nodes whose camera a screen shows.
        /// </summary>
        public void CheckNodeOnTile(TreeView treeView)
        {
            Stack<TreeNode> stkNode = new Stack<TreeNode>();
            foreach (TreeNode node in treeView.Nodes)
                stkNode.Push(node);
            while (stkNode.Count > 0)
            {
                TreeNode node = stkNode.Pop();
                foreach (TreeNode child in node.Nodes)
                    stkNode.Push(child);
                Guid uuid;
                TreeNodeInfo info = node.Tag as TreeNodeInfo;
                if (info != null && Guid.TryParse(node.Name, out uuid))
                    lock (m_lstScreen)
                        info.NodeOnTile = m_lstScreen.Exists(screen => screen.IsCameraOnTile(uuid));
            }
            treeView.Invalidate();
        }

        /// <summary>
        /// Tells the host the cameras checked in the device tree, for its time line.
        /// </summary>
        public void UpdateTimeLineInfo(SEARCH_MODE nMode)
        {
            if (deleUpdateTimeLine == null)
                return;
            List<Guid> lstCamera = new List<Guid>();
            Stack<TreeNode> stkNode = new Stack<TreeNode>();
            foreach (TreeNode node in CustomDeviceTreeview.treeView.Nodes)
                stkNode.Push(node);
            while (stkNode.Count > 0)
            {
                TreeNode node = stkNode.Pop();
                foreach (TreeNode child in node.Nodes)
                    stkNode.Push(child);
                Guid uuid;
                if (node.Checked && Guid.TryParse(node.Name, out uuid) && m_DataCenter.GetChannel(uuid) is Camera)
                    lstCamera.Add(uuid);
            }
            deleUpdateTimeLine(nMode, lstCamera);
        }

        public void OnNotifyLoadLayout(Guid layoutUuid)
        {
            if (deleNotifyLoadLayout != null)
                deleNotifyLoadLayout(layoutUuid);
        }

        private static Guid SelectedUuid(CustomScrollTree tree)
        {
            Guid uuid;
            TreeNode node = tree.treeView.SelectedNode;
            return (node != null && Guid.TryParse(node.Name, out uuid)) ? uuid : Guid.Empty;
        }

        private bool SelectedUnit<T>(CustomScrollTree tree, ref T unit) where T : BaseUnit
        {
            T found = m_DataCenter.GetChannel(SelectedUuid(tree)) as T;
            if (found != null)
                unit = found;
            return found != null;
        }
    }
}
