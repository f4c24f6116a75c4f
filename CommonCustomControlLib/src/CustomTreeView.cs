using System.Windows.Forms;

namespace CommonCustomControlLib.CustomTreeView
{
    /// <summary>
    /// What a tree node stands for. The other names the trees use for the same kind are aliases;
    /// AUXOUT keeps the value 0x111 the AUX tree tests.
    /// </summary>
    public enum NODETYPE
    {
        NONE,
        SITE,
        SYSTEM,
        DEVICE,
        CAMERA,
        PTZ,
        PANORAMA,
        FIRE,
        HDFS,
        LIVE_CAMERA,
        VMD_LIVE_CAMERA,
        EPOS,
        POS_GROUP_DEVICE,
        SENSOR,
        ALARM_OUT,
        ALARM_BEEF,
        ALARM_AUX,
        ALARMOUTDEVICE,
        DIO,
        CHANNEL,
        CLIENT,
        NODE_SAVE_SERVER,
        NODE_SUBSYSTEM,
        NODE_LAYOUT,
        NODE_MAPLAYOUT,
        NODE_TOURLAYOUT,
        NODE_FAVORITE,
        AUXOUT = 0x111,
        GROUP = SITE,
        RECORDER = DEVICE,
        IPCAMERA = CAMERA,
        NODE_CAMERA = CAMERA,
        PTZCAM = PTZ,
        PTZCAMERA = PTZ,
        PTZ_CAMERA = PTZ,
        CAMERA_PTZ = PTZ,
        POS = EPOS,
        NODE_EPOS = EPOS,
        RELAY = ALARM_OUT,
    }

    /// <summary>
    /// The state a node shows. The other spellings the trees use are aliases.
    /// </summary>
    public enum NODESTATUS
    {
        NONE,
        NORMAL,
        CONNECT,
        DISCONNECT,
        DISABLE,
        CONNECT_TRY,
        CONNECT_OUTSERVER,
        DEACTIVATED,
        GOOD,
        NOT_SUPPORT,
        MOTION,
        RECORD,
        BACKUP,
        ALERT,
        CAM,
        POINTER,
        ADMIN_OFF,
        POLICY_OFF,
        NODISKPOWER,
        EVENT,
        IPEVENT,
        BACKUPEVENT,
        BROKENCAMERA,
        UNAUTHORIZED,
        SYNCFAIL,
        DISESTABLISHED,
        ConnectOfDegree,
        DisableOfDegree,
        Morethanspec,
        Wrongless,
        NS_NONE,
        NS_OPEN_SITE,
        NS_CLOSE_SITE,
        NS_TRANSFER_NOTHING,
        NS_TRANSFER_OK,
        NS_PARENT_TREE_DELETED,
        Normal = NORMAL,
        NODE_NORMAL = NORMAL,
        CONNECTED = CONNECT,
        DISCONNECTED = DISCONNECT,
        Disconnect = DISCONNECT,
        NODE_NOT_CONNECTED = DISCONNECT,
        DISABLED = DISABLE,
        Disable = DISABLE,
        NotSupport = NOT_SUPPORT,
        RETRYING = CONNECT_TRY,
        NS_CONNECTED = NORMAL,
    }

    /// <summary>
    /// The kind of camera lens or alarm output under the node type.
    /// </summary>
    public enum NODESUBTYPE
    {
        NONE,
        FRONT_FISHEYE,
        FRONT_FISHEYE_PTZ,
        SIDE_FISHEYE,
        SIDE_FISHEYE_PTZ,
        RING,
        RING_PTZ,
        THERMAL,
        BOX,
        BUZZER,
        AUX,
        DOOROPEN,
    }

    /// <summary>
    /// The Tag of every tree node: the unit it stands for and what the node shows of it.
    /// </summary>
    public class NodeInfo
    {
        public string UID = "";
        public string NodePID = "";
        public NODETYPE NodeType;
        public NODESUBTYPE NodeSubType;
        public NODESTATUS NodeStatus;
        public bool Authority;
        public bool NodeOnTile;
        public bool NodeOvered;
        public bool NowAlarmON;
        public bool NowRecording;
        public uint CameraLevel;
        public long CreateTime;
        public uint nOrderingNumber;
    }

    /// <summary>
    /// The bounds of the node a click landed on; the sender of OnNodeClick.
    /// </summary>
    public class NodeBound
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public delegate void DeleNodeMouseClick(object sender, MouseEventArgs e);
    public delegate void DeleNodeDrag(TreeNode DragedItem);

    /// <summary>
    /// The tree of the panels. A click raises OnNodeClick with the bounds of the node on the row
    /// clicked (empty bounds when there is none), and dragging a node selects it and raises
    /// OnNodeDrag.
    /// bExpandAll / bCollapseAll are raised by the owner while it expands or collapses the whole
    /// tree, so per-node work can wait for the end.
    /// </summary>
    public class CustomTreeView : TreeView
    {
        public event DeleNodeMouseClick OnNodeClick;
        public event DeleNodeDrag OnNodeDrag;

        public bool bExpandAll;
        public bool bCollapseAll;

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (OnNodeClick == null)
                return;
            TreeNode node = GetNodeAt(e.X, e.Y);
            NodeBound bound = new NodeBound();
            if (node != null)
                bound = new NodeBound { Left = node.Bounds.Left, Top = node.Bounds.Top, Right = node.Bounds.Right, Bottom = node.Bounds.Bottom };
            OnNodeClick(bound, e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The right button selects the node too, so the context menus act on it.
            if (e.Button == MouseButtons.Right)
            {
                TreeNode node = GetNodeAt(e.X, e.Y);
                if (node != null)
                    SelectedNode = node;
            }
            base.OnMouseDown(e);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            // The node dragged becomes the selected one: the panels drag what is selected.
            if (e.Item is TreeNode)
                SelectedNode = (TreeNode)e.Item;
            if (OnNodeDrag != null && e.Item is TreeNode)
                OnNodeDrag((TreeNode)e.Item);
        }
    }
}
