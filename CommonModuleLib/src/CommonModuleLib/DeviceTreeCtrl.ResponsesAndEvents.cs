/*
 * Handles responses to requests and pushed events for the device tree control, and turns them into
 * tree changes. OnResponse first moves itself onto the UI thread, filters failures through
 * Err_Response, and then routes by command to the class's node helpers. OnEvent routes device add,
 * delete, status, naming and ordering events in the same way. Most branches end by resizing and
 * refreshing the tree. The constructor trims the camera context menu to the manager type.
 * Double-clicking a node opens main-stream media for it on the selected screen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonMessageForms;

using ControllerResource = System.Resources.ResourceManager;

using CommonCustomControlLib.CustomTreeView;
using TreeNodeInfo = CommonCustomControlLib.CustomTreeView.NodeInfo;
using ScreenMode = CommonLib.SCREEN_MODE;

namespace CommonModuleLib
{
    /// <summary>
    /// This is control that implement DeviceTree.
    /// </summary>
    public partial class DeviceTreeCtrl : System.Windows.Forms.Control, IDisposable
    {
        private Dictionary<Dickey, NodeInfo> m_dicAssignInfoOrg = new Dictionary<Dickey, NodeInfo>();
        private Dictionary<Dickey, NodeInfo> m_dicUpdateInfo = new Dictionary<Dickey, NodeInfo>();

        private object treeUpdateInfoLocker = new object();

        /// <summary>
        /// Current sort order of the tree, starting at UID. CheckViewCameraNameOfDevice reads it so
        /// it can put the same order back after relabelling nodes.
        /// </summary>
        private SORT_MODE m_nSortMode = SORT_MODE.UID;
        public FindForm FindObjectForm = null;

        private bool AfterCheckDisable = false;

        private bool m_bIsCameraCountFull = false;
        private int nTotal_CheckedCamera = 0;
        private int m_nTotal_DeviceAuthoCount = 0;
        private int m_nCheckableNodeCount = 0;

        private bool bCheckedPOSDevice = false;

        private bool m_bEntrance = true;

        private bool m_bShowDevice = true;

        private List<UserGroup> m_lstUserGroup = new List<UserGroup>();

        /// <summary>
        /// Positions of the items in Context_Camera. InitContextMenu removes items and rewrites
        /// these values so each one still gives its item's current index. A value of -1 marks a
        /// removed item.
        /// </summary>
        private int m_nFind_Tile = 0;
        private int m_nAdd_Video = 1;
        private int m_nRemove_Tile = 2;
        private int m_nPropertie = 3;

        //tree view
        #region -. Device Tree View Event Process ▒

        private object m_LockTreeDic = new object();
        /// <summary>
        /// Camera nodes keyed by Guid. The constructor creates this map empty.
        /// </summary>
        private Dictionary<Guid, TreeNode> m_dicSiteCameraNodes = null;
        /// <summary>
        /// Two-level node map, where an outer Guid selects an inner Guid-to-node map. The
        /// constructor creates it empty.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, TreeNode>> m_dicDeviceNoedsDic = null;
        /// <summary>
        /// m_parent must be assigned first, because the following lines, including InitContextMenu,
        /// reach the tree and menus through it.
        /// </summary>
        public DeviceTreeCtrl(MenuComponent send_Instance)
        {
            m_parent = send_Instance;

            // Starts in mode 0, which shows Name rather than Name2. CheckViewCameraNameOfDevice
            // compares each new mode with this one, so only a SystemInfo with m_bViewCamName2 set
            // causes relabelling at first.
            m_nViewCameraNameOfDevice = 0;

            m_parent.CustomDeviceTreeview.Disposed += new EventHandler(CustomDeviceTreeview_Disposed);
            InitDeviceTreeEvent();
            // Removes the context-menu items that this manager type does not offer.
            InitContextMenu(m_parent.ParentMan_Type);

            m_dicSiteCameraNodes = new Dictionary<Guid, TreeNode>();
            m_dicDeviceNoedsDic = new Dictionary<Guid, Dictionary<Guid, TreeNode>>();
        }

        /// <summary>
        /// RemoveAt shifts every later item down by one, so after each removal the remaining index
        /// fields are lowered by hand. Each RemoveAt reads the field before it is rewritten, so the
        /// steps must stay in this order. Types other than SEARCH and MON keep all four items at
        /// indexes 0 to 3.
        /// </summary>
        private void InitContextMenu( MAN_TYPE ParentManType )
        {
            if ( ParentManType == MAN_TYPE.SEARCH )
            {
                // SEARCH removes Add_Video at index 1. Find_Tile stays at 0, Remove_Tile moves
                // from 2 to 1 and Propertie from 3 to 2.
                m_parent.CustomDeviceTreeview.Context_Camera.Items.RemoveAt( m_nAdd_Video );
                m_nFind_Tile = 0;
                m_nAdd_Video = -1;
                m_nRemove_Tile = 1;
                m_nPropertie = 2;

                m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Visible = false;
            }
            else if ( ParentManType == MAN_TYPE.MON )
            {
                m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Visible = false;

                // MON removes three items in turn, each at index 0 by the time it is removed:
                // Find_Tile, then Add_Video, then Remove_Tile. Only Propertie is left, at index 0.
                m_parent.CustomDeviceTreeview.Context_Camera.Items.RemoveAt( m_nFind_Tile );
                m_nFind_Tile = -1;
                m_nAdd_Video = 0;
                m_nRemove_Tile = 1;
                m_nPropertie = 2;

                m_parent.CustomDeviceTreeview.Context_Camera.Items.RemoveAt( m_nAdd_Video );
                m_nFind_Tile = -1;
                m_nAdd_Video = -1;
                m_nRemove_Tile = 0;
                m_nPropertie = 1;

                m_parent.CustomDeviceTreeview.Context_Camera.Items.RemoveAt( m_nRemove_Tile );
                m_nFind_Tile = -1;
                m_nAdd_Video = -1;
                m_nRemove_Tile = -1;
                m_nPropertie = 0;
            }
        }

        #endregion

        #region -. Device Treeview Response ▒

        //request에 대한 응답
        public int OnResponse( RequestObj ResObj )
        {
            // Called off the UI thread, it re-runs itself through a synchronous Invoke and returns
            // 0 once that pass has finished. The caller always receives 0.
            if ( InvokeRequired )
            {
                IManager.DeleOnResponse dele = new IManager.DeleOnResponse( OnResponse );
                Invoke( dele, new object[] { ResObj } );
                
                return 0;
            }

            // Failures of CHANGE_PRIVATE_INFO_REQ and CHANGE_PUBLIC_INFO_REQ skip error handling
            // and go straight to the switch, where CONFIG passes them to CheckNode_AfterReponse.
            // An ERR_REMOTE_UNIT_BUSY failure also reaches the switch, with no message.
            if ( ResObj.m_nResCode != RES_CODE.SUCCESS )
            {
                if ( ResObj.m_nSubCommand != SUB_REQ_TYPE.CHANGE_PRIVATE_INFO_REQ && ResObj.m_nSubCommand != SUB_REQ_TYPE.CHANGE_PUBLIC_INFO_REQ )
                {
                    // A remote-unit-state failure on an antivirus status request is dropped
                    // silently.
                    if ( ResObj.m_nResCode == RES_CODE.ERR_REMOTE_UNIT_STATE && ResObj.m_nCommand == REQ_TYPE.ANTIVIRUSSTATUS )
                    {
                        return 0;
                    }
                    else if ( ResObj.m_nResCode != RES_CODE.ERR_REMOTE_UNIT_BUSY )
                    {
                        // For PLAY_PERCENT, a failure is reported only when the stream is not
                        // MAIN. For example, a failed MAIN-stream PLAY_PERCENT shows nothing but
                        // still reaches the switch.
                        if ( ResObj.m_nCommand == REQ_TYPE.PLAY_PERCENT )
                        {
                            // This is an exact type comparison, so an object of a type derived
                            // from MediaReq does not match.
                            if ( ResObj.m_lstData[ 0 ].GetType() == typeof( MediaReq ) )
                            {
                                MediaReq media = ( MediaReq )( object )ResObj.m_lstData[ 0 ];
                                if ( media.m_nStreamType != STREAM_TYPE.MAIN )
                                    Err_Response( ResObj );
                            }
                        }
                        else
                            Err_Response( ResObj );

                        // After a reported error, only PLAY_PERCENT and STOP_PERCENT continue to
                        // the switch, so their tile status still updates. Every other failed
                        // command ends here with no tree refresh.
                        if ( ResObj.m_nCommand != REQ_TYPE.PLAY_PERCENT && ResObj.m_nCommand != REQ_TYPE.STOP_PERCENT )
                        {
                            return 0;
                        }
                    }

                }
            }

            // Cases that break fall through to the resize and refresh at the end. Cases that
            // return 0 leave the tree untouched.
            switch ( ResObj.m_nCommand )
            {
                case REQ_TYPE.SITE_ADD:
                    break;
                case REQ_TYPE.SITE_MODIFY:
                    break;
                case REQ_TYPE.CONNECT:
                    break;
                case REQ_TYPE.CONFIG:
                    if ( ResObj.m_nSubCommand == SUB_REQ_TYPE.CHANGE_PRIVATE_INFO_REQ || ResObj.m_nSubCommand == SUB_REQ_TYPE.CHANGE_PUBLIC_INFO_REQ )
                        CheckNode_AfterReponse( ResObj );
                    break;
                case REQ_TYPE.GET_CONFIG:
                    // Recorder info updates device bits. Any other GET_CONFIG result passes false,
                    // so the name mode is stored but no node is relabelled.
                    if ( ResObj.m_nSubCommand == SUB_REQ_TYPE.GET_RECORDER_INFO )
                        UpdateBitDevice( ResObj.m_lstData );
                    else
                        CheckViewCameraNameOfDevice( ResObj.m_lstData, false );
                    break;

                case REQ_TYPE.DELETE:
                    if ( ResObj.m_nSubCommand == SUB_REQ_TYPE.DEL_DEVICE_REQ )
                        Delete_Device_Tree( ResObj.m_lstData );

                    if ( ResObj.m_nSubCommand == SUB_REQ_TYPE.DEL_SITE_REQ )
                        Delete_Site_Tree( ResObj.m_lstData );

                    // The node dictionary is rebuilt after every DELETE response, whatever the
                    // subcommand.
                    Init_TreeNodeDictionary();
                    break;
                case REQ_TYPE.DISCONNECT:
                case REQ_TYPE.DISCONNECT_ALL:
                // These commands, like the status commands below, return without resizing or
                // refreshing the tree.
                case REQ_TYPE.PING:
                    return 0;

                case REQ_TYPE.PLAY:
                    Update_NodeStatus( ResObj.m_lstData );
                    break;
                case REQ_TYPE.STOP:
                    Update_NodeStatus( ResObj.m_lstData );

                    // In the search manager, a stopped stream also cancels the device list
                    // authority.
                    if ( m_parent.ParentMan_Type == MAN_TYPE.SEARCH )
                        Cancel_DeviceListAuthority( ResObj.m_lstData );
                    break;

                case REQ_TYPE.PLAY_PERCENT:
                    // A screen ID of 0 skips the media status change.
                    if ( ResObj.m_nScreenID != 0 )
                        Node_MediaStatusChange( true, ResObj.m_lstData );
                    break;
                case REQ_TYPE.STOP_PERCENT:
                    if ( ResObj.m_nScreenID != 0 )
                        Node_MediaStatusChange( false, ResObj.m_lstData );
                    break;
                case REQ_TYPE.GET_APP_LIST:
                    if ( ResObj.m_lstData.Count > 0 )
                    {
                        // Only the first data item is used, cast to OpenAppList.
                        Res_GetCameraAppList( ( OpenAppList )( object )ResObj.m_lstData[ 0 ] );
                    }
                    break;
                case REQ_TYPE.INFORMATION:
                case REQ_TYPE.RECORDINGSTATUS:
                case REQ_TYPE.OSD_OPTION:
                case REQ_TYPE.PLAY_IDLE:
                case REQ_TYPE.STOP_IDLE:
                case REQ_TYPE.TSM_MCU_STATUS:
                case REQ_TYPE.ANTIVIRUSSTATUS:
                    return 0;

                case REQ_TYPE.CTRL_PTZ:
                    break;
                case REQ_TYPE.MOVE_PTZ:
                    break;
                case REQ_TYPE.FOCUS_PTZ:
                    break;
                case REQ_TYPE.ZOOM_PTZ:
                    break;


                case REQ_TYPE.SEARCH_CS:
                    break;

                case REQ_TYPE.BITRATE_CTRL:
                    break;
                case REQ_TYPE.OSD_CTRL:
                    break;
                case REQ_TYPE.GUID_MAPPING:
                    break;


                case REQ_TYPE.LOCAL_FILESAVE:
                    break;
                case REQ_TYPE.LOCAL_FILESAVE_SEEKBAR:
                    break;
                case REQ_TYPE.MOVE:
                    break;
                case REQ_TYPE.MOVE_LIVEPLAY_SITE:
                    break;
                case REQ_TYPE.GET_RECORD:
                    break;
                case REQ_TYPE.RECORD_INFO:
                    break;
                case REQ_TYPE.UPLOAD_IMAGE_TO_RECORDER:
                    break;
                case REQ_TYPE.GET_CAMERA_LIST_FROM_EG:
                    break;
                case REQ_TYPE.SET_VIDEO_SHOW_TYPE:
                    break;
                case REQ_TYPE.GET_SET_VIDEO_SHOW_TYPE:
                    break;
                case REQ_TYPE.SET_EG_PRIVATE:
                    break;
                default:
                    break;
            }
            // The tree is resized before it is repainted, so the repaint uses the new size.
            m_parent.CustomDeviceTreeview.ChangeTreeSize();
            m_parent.CustomDeviceTreeview.treeView.Refresh();

            return 0;
        }

        /// <summary>
        /// Maps a failure code to a localized message. Connection and duplicate-device errors only
        /// go to the trace output, while password, ID, permission and gateway-limit errors open a
        /// popup. ERR_MEDIAGATEWAY_CHANGE_SECURITY shows no message and calls ForceConnect with the
        /// response data instead. Codes not listed here do nothing.
        /// </summary>
        private void Err_Response( RequestObj ResObj )
        {
            string Msg = "";

            switch ( ResObj.m_nResCode )
            {
                case RES_CODE.ERR_MEDIAGATEWAY_CHANGE_SECURITY:
                    ForceConnect( ResObj.m_lstData );
                    break;

                case RES_CODE.ERR_ALREADY_SAME_INFO:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_DUPLICATED_DEVICE" );
                    Trace.WriteLine( Msg );
                    break;
                case RES_CODE.ERR_INVALID_PW:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_ERR_PW" );
                    ErrMsgPopup( Msg );
                    break;
                case RES_CODE.ERR_INVALID_ID:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_ERR_ID" );
                    ErrMsgPopup( Msg );
                    break;

                case RES_CODE.ERR_RESTRICTION:
                case RES_CODE.ERR_DENIED_BY_USER_SECURITY_GROUP:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_ERR_PERMISSION" );
                    ErrMsgPopup( Msg );
                    break;

                case RES_CODE.ERR_ADDRESS_NOT_FOUND:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_ERR_NETWORK" );
                    Trace.WriteLine( Msg );
                    break;

                case RES_CODE.ERR_CONNECT:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_FAIL_CONNECTION" );
                    Trace.WriteLine( Msg );
                    break;

                case RES_CODE.TSM_ERR_CONNECT:
                    // Same text as ERR_CONNECT, with "(TSM)" appended to tell the two apart in the
                    // trace.
                    Msg = Language.GetInstance().GetText( "IDS_CMS_MSG_FAIL_CONNECTION" ) + "(TSM)";
                    Trace.WriteLine( Msg );
                    break;

                case RES_CODE.ERR_MEDIAGATEWAY_LIMIT:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_LOGIN_USER_FULL" );
                    ErrMsgPopup( Msg );
                    break;

                case RES_CODE.ERR_REMOTE_UNIT_STATE:
                    Msg = Language.GetInstance().GetText( "IDS_CMS_NONE_PERMISSION" );
                    // Shown as a topmost warning on the screen that holds this control, passed to
                    // SingletoneDialog under the key "ERR_NOT_ALLOWED".
                    OneBtnForm dlg = new OneBtnForm( Language.GetInstance().GetText( "IDS_CMS_WARNING" ), MSG_IMAGE_TYPE.WARNING, Screen.FromControl( this ) );
                    dlg.TopMost = true;
                    dlg.MessageText = Msg;

                    CommonMessageForms.SingletoneDialog.Instance.Show( ref dlg, "ERR_NOT_ALLOWED" );
                    break;
            }
        }

        /// <summary>
        /// 트리로 날라오는 이벤트
        /// </summary>
        /// <param name="EvtObj"></param>
        /// <returns></returns>

        public int OnEvent( EventObj EvtObj )
        {
            // There is no InvokeRequired check here, so tree controls are touched on whatever
            // thread calls this method. Handled cases end with a tree refresh, while unknown event
            // types return at default without one.
            switch ( EvtObj.m_nCommand )
            {
                case EVENT_TYPE.DEVICE_INFO:
                case EVENT_TYPE.DEVICE_ADD:
                    //site or device or camera
                    Add_Object_Tree( EvtObj.m_lstData, EvtObj.m_nCommand );
                    m_parent.CustomDeviceTreeview.ChangeTreeSize();
                    m_parent.CheckNodeOnTile( m_parent.CustomDeviceTreeview.treeView );
                    if ( MAN_TYPE.SEARCH == m_parent.ParentMan_Type )
                    {
                        Update_FirstSiteNode();
                    }
                    break;
                case EVENT_TYPE.DEVICE_CONNECT:
                    break;
                case EVENT_TYPE.DEVICE_DEL:
                    // Only DELETE_DEVICE_EVT rebuilds the tree, and other DEVICE_DEL subcommands
                    // do nothing.
                    if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DELETE_DEVICE_EVT )
                    {
                        Update_Object_Tree();

                        if ( MAN_TYPE.SEARCH == m_parent.ParentMan_Type )
                        {
                            Update_FirstSiteNode();
                        }
                    }
                    break;

                case EVENT_TYPE.DEVICE_INFO_UPDATE:
                    if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_STATUS_EVT )
                    {
                        Update_NodeStatus( EvtObj.m_lstData );
                    }
                    else if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_PRIVATE_INFO_EVT )
                    {
                        // Passing true relabels nodes if the name mode changed. The dictionary is
                        // then rebuilt.
                        CheckViewCameraNameOfDevice( EvtObj.m_lstData, true );
                        Init_TreeNodeDictionary();
                    }
                    else if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_SITE_INFO_EVT )
                    {
                        if ( MAN_TYPE.SEARCH == m_parent.ParentMan_Type )
                        {
                            Update_FirstSiteNode();
                        }
                    }
                    else if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_ADD_GROUP_DEVICE_EVT )
                    {
                        Update_DeviceNode( EvtObj.m_lstData );
                        Update_NodeStatus( EvtObj.m_lstData );
                    }
                    else if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_RECORDER_INFO_EVT ||
                              EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_CAMERA_INFO_EVT ||
                              EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_CAMERA_REQ_EVT ||
                              EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CAMERA_AUTHORITY_EVT ||
                              EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DEVICE_MOVE_EVT )
                    {
                        Update_DeviceNode( EvtObj.m_lstData );
                        Update_NodeStatus( EvtObj.m_lstData );
                    }
                    else if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_SYSTEMINFO_ORDERING_EVT )
                    {
                        // The first data item is taken as a Site. Its node is found by the Uuid
                        // string held in node names, searching every level.
                        TreeNode[] tnSite = m_parent.CustomDeviceTreeview.treeView.Nodes.Find( ( ( Site )( object )EvtObj.m_lstData[ 0 ] ).Uuid.ToString(), true );

                        // nIndexCount counts the child site nodes seen so far, so tn.Index + 1 -
                        // nIndexCount is a node's 1-based position among the non-site children.
                        // For children [SiteA, Dev1, Dev2], Dev1 has Index 1, giving 1 + 1 - 1 =
                        // 1. An ordering number of 2 for Dev1 sets bChanged.
                        UInt32 nIndexCount = 0;
                        if ( tnSite.Length > 0 )
                        {
                            bool bChanged = false;

                            foreach ( TreeNode tn in tnSite[ 0 ].Nodes )
                            {
                                TreeNodeInfo info = ( TreeNodeInfo )tn.Tag;
                                if ( info.NodeType != NODETYPE.SITE )
                                {
                                    Guid nNodeUID = Guid.Parse( tn.Name );
                                    Site.Ordering OrderingInfo = ( ( Site )( object )EvtObj.m_lstData[ 0 ] ).m_lstOrdering.Find( delegate( Site.Ordering order ) { return ( order.m_nUID == nNodeUID ); } );

                                    // A node with no ordering entry keeps its old number and does
                                    // not count as a change.
                                    if ( OrderingInfo == null )
                                    {
                                        continue;
                                    }

                                    if ( tn.Index + 1 - nIndexCount != OrderingInfo.m_nOrderingNumber )
                                    {
                                        bChanged = true;
                                    }
                                    // The new ordering number is written back into Tag for every
                                    // node that has an entry, whether or not it moved.
                                    info.nOrderingNumber = OrderingInfo.m_nOrderingNumber;
                                    tn.Tag = info;
                                }
                                else
                                {
                                    nIndexCount++;
                                }
                            }

                            if ( bChanged )
                            {
                                // The UID sort handler runs only when at least one node's position
                                // differs from its ordering number.
                                GroundMenu_SortUID_Click( null, null );
                            }

                        }
                    }

                    // This runs for every DEVICE_INFO_UPDATE subcommand, including ones that none
                    // of the branches above handle.
                    m_parent.CustomDeviceTreeview.ChangeTreeSize();
                    break;

                case EVENT_TYPE.DEVICE_DEL_ALL:
                    break;

                case EVENT_TYPE.DEVICE_STATE:
                    // Under DEVICE_STATE, CHANGE_CAMERA_INFO_EVT removes device nodes and
                    // CHANGE_ADD_GROUP_DEVICE_EVT removes site nodes.
                    if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_CAMERA_INFO_EVT )
                        Delete_Device_Tree( EvtObj.m_lstData );
                    else if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_ADD_GROUP_DEVICE_EVT )
                        Delete_Site_Tree( EvtObj.m_lstData );

                    m_parent.CustomDeviceTreeview.ChangeTreeSize();
                    Init_TreeNodeDictionary();
                    break;
                case EVENT_TYPE.DEVICE_EVENT:
                    Update_NodeStatus( EvtObj.m_lstData );
                    if ( MAN_TYPE.SEARCH == m_parent.ParentMan_Type )
                    {
                        // In the search manager, a recorder-info change re-checks nodes as a
                        // reconnect, and any other subcommand re-checks them as a fresh connect.
                        if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CHANGE_RECORDER_INFO_EVT )
                            CheckNode_AfterReConnect( EvtObj );
                        else
                            CheckNode_AfterConnect( EvtObj );
                    }
                    break;

                case EVENT_TYPE.DEVICE_DISCONNECT_EVENT:
                    Update_NodeStatus( EvtObj.m_lstData );
                    if ( MAN_TYPE.SEARCH == m_parent.ParentMan_Type )
                        Cancel_DeviceListAuthority( EvtObj.m_lstData );
                    break;

                case EVENT_TYPE.DEVICE_PING_HIDDEN_DEVICE:
                    break;
                case EVENT_TYPE.DEVICE_PING_DEVICE:
                    break;
                case EVENT_TYPE.DEVICE_NET_INFO:
                    break;
                case EVENT_TYPE.DEVICE_NET_INFO_SEC:
                    break;
                case EVENT_TYPE.SETTING_PORT:
                    break;
                case EVENT_TYPE.CHANGE_OSD:
                    break;
                case EVENT_TYPE.CHANGE_MEDIAGATEWAY_INFO:
                    // The handler needs a non-empty list whose first item is exactly
                    // ChangeMediagatewayInfo. Otherwise only the refresh happens.
                    if ( EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0 )
                    {
                        if ( EvtObj.m_lstData[ 0 ].GetType() == typeof( ChangeMediagatewayInfo ) )
                        {
                            ReleaseDevcieAuthorityByChangeMediaGate( ( ChangeMediagatewayInfo )( object )EvtObj.m_lstData[ 0 ] );
                        }
                    }
                    break;
                case EVENT_TYPE.DEVICE_NET_INFO_RESP:
                    break;
                case EVENT_TYPE.DEVICE_NET_INFO_SEC_RESP:
                    break;
                case EVENT_TYPE.SYSTEMTIME_INFO:
                    break;
                case EVENT_TYPE.SYSTEMTIME_INFO_SET:
                    Update_Object_Tree();
                    if ( MAN_TYPE.SEARCH == m_parent.ParentMan_Type )
                    {
                        // In the search manager, the timeline is also rebuilt for the current
                        // search mode.
                        m_parent.UpdateTimeLineInfo( m_parent.nSearchMode );
                    }
                    break;
                default:
                    return 0;
            }

            m_parent.CustomDeviceTreeview.treeView.Refresh();

            return 0;
        }

        /// <summary>
        /// ViewCameraNameOfDevice체크 후 디바이스 이름에 따라서 바꿔준다.m_bViewCamName2
        /// </summary>
        /// <param name="m_lstData"></param>
        private void CheckViewCameraNameOfDevice( List<BaseObj> m_lstData, bool bNeedsChange )
        {
            // Every SystemInfo in the list sets the name mode: 1 when m_bViewCamName2 is set,
            // otherwise 0. Nodes are relabelled only when the caller asked for it and the mode
            // actually changed. Once bNeedsChange becomes false it stays false for any later items
            // in the list.
            for ( int i = 0; i < m_lstData.Count; i++ )
            {
                if ( m_lstData[ i ].GetType() == typeof( SystemInfo ) )
                {
                    SystemInfo sysInfo = ( SystemInfo )( object )m_lstData[ i ];

                    int tempCheckNameOfDevice = this.m_nViewCameraNameOfDevice;
                    this.m_nViewCameraNameOfDevice = sysInfo.m_bViewCamName2 ? 1 : 0;

                    if ( m_nViewCameraNameOfDevice == tempCheckNameOfDevice )
                        bNeedsChange = false;

                    if ( bNeedsChange )
                    {
                        // BeginUpdate and EndUpdate hold back repainting while the nodes are
                        // renamed and sorted.
                        m_parent.CustomDeviceTreeview.treeView.BeginUpdate();

                        // The earlier mode is saved before the UID sort, so that it can be applied
                        // again after the labels change. Name, type and connection sorts are
                        // reapplied. UID needs no second pass.
                        SORT_MODE lastsortMode = m_nSortMode;
                        if ( m_nSortMode != SORT_MODE.UID )
                        {
                            GroundMenu_SortUID_Click( null, null );
                        }

                        this.ChangeViewCameraNameOfDevice( m_parent.CustomDeviceTreeview.treeView.Nodes );

                        switch ( lastsortMode )
                        {
                            case SORT_MODE.NAME:
                                this.SortbyName();
                                break;
                            case SORT_MODE.TYPE:
                                SortbyType( m_parent.CustomDeviceTreeview.treeView.Nodes );
                                break;
                            case SORT_MODE.CONNECT:
                                SortbyConnected( m_parent.CustomDeviceTreeview.treeView.Nodes );
                                break;
                        }

                        m_parent.CustomDeviceTreeview.treeView.EndUpdate();
                    }

                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first, handling children before their parent. Device and camera
        /// nodes are relabelled as "Name(PeerAddress)", or as "Name2(PeerAddress)" when the mode is
        /// above 0. The channel is looked up by the Guid held in the node's Name.
        /// </summary>
        private void ChangeViewCameraNameOfDevice( TreeNodeCollection Nodes )
        {
            for ( int i = 0; i < Nodes.Count; i++ )
            {
                if ( Nodes[ i ].Nodes.Count > 0 )
                {
                    ChangeViewCameraNameOfDevice( Nodes[ i ].Nodes );
                }

                if ( ( ( TreeNodeInfo )Nodes[ i ].Tag ).NodeType == NODETYPE.DEVICE )
                {
                    Recorder rec = null;

                    BaseUnit baseUnit = m_parent.m_DataCenter.GetChannel( Guid.Parse( Nodes[ i ].Name ) );
                    // Device nodes are relabelled only when the channel's type is exactly
                    // Recorder.
                    if ( baseUnit != null && baseUnit.GetType() == typeof( Recorder ) )
                    {
                        rec = ( Recorder )( object )baseUnit;
                    }

                    if ( rec != null )
                    {
                        Nodes[ i ].Expand();

                        if ( m_nViewCameraNameOfDevice > 0 )
                        {
                            // Text is assigned only when it differs, so an unchanged label is not
                            // set again.
                            if ( Nodes[ i ].Text != string.Format( "{0}({1})", rec.Name2, rec.PeerAddress ) )
                                Nodes[ i ].Text = string.Format( "{0}({1})", rec.Name2, rec.PeerAddress );
                        }
                        else
                        {
                            if ( Nodes[ i ].Text != string.Format( "{0}({1})", rec.Name, rec.PeerAddress ) )
                                Nodes[ i ].Text = string.Format( "{0}({1})", rec.Name, rec.PeerAddress );
                        }
                    }
                }
                else if ( ( ( TreeNodeInfo )Nodes[ i ].Tag ).NodeType == NODETYPE.CAMERA || ( ( TreeNodeInfo )Nodes[ i ].Tag ).NodeType == NODETYPE.PANORAMA )
                {
                    Camera cam = null;
                    BaseUnit baseunit = m_parent.m_DataCenter.GetChannel( Guid.Parse( Nodes[ i ].Name ) );
                    // Unlike the device branch, this uses "is", so types derived from Camera are
                    // accepted as well.
                    if ( baseunit != null && baseunit is Camera )
                    {
                        cam = ( Camera )( object )baseunit;
                    }

                    if ( cam != null )
                    {
                        Nodes[ i ].Expand();

                        if ( m_nViewCameraNameOfDevice > 0 )
                        {
                            if ( Nodes[ i ].Text != string.Format( "{0}({1})", cam.Name2, cam.PeerAddress ) )
                                Nodes[ i ].Text = string.Format( "{0}({1})", cam.Name2, cam.PeerAddress );
                        }
                        else
                        {
                            if ( Nodes[ i ].Text != string.Format( "{0}({1})", cam.Name, cam.PeerAddress ) )
                                Nodes[ i ].Text = string.Format( "{0}({1})", cam.Name, cam.PeerAddress );
                        }
                    }
                }
            }
        }
        #endregion

        #region -. Device Treeview Event Handler ▒
        private void treeView_NodeMouseDoubleClick( object sender, TreeNodeMouseClickEventArgs e )
        {
            UInt32 nScreenID = 0;

            XScreenCtrl.XScreen[] arrScreen = null;

            // The screen list is copied under its lock, and the loops below read only the copy.
            lock ( m_parent.m_lstScreen )
            {
                arrScreen = m_parent.m_lstScreen.ToArray();
            }

            foreach ( XScreenCtrl.XScreen screen in arrScreen )
            {
                if ( screen.bSelectedScreen )
                {
                    nScreenID = screen.nScreenID;
                    break;
                }
            }

            // With no selected screen, screen ID 1 is used.
            if ( nScreenID == 0 )
            {
                nScreenID = 1;
            }
            XScreenCtrl.XScreen[] dblClickScreen = new XScreenCtrl.XScreen[ 1 ];
            // If several screens share the ID, the last one in the list is used.
            for ( int i = 0; i < arrScreen.Count(); i++ )
            {
                if ( arrScreen[ i ].nScreenID == nScreenID )
                    dblClickScreen[ 0 ] = arrScreen[ i ];
            }

            // Does nothing when no node is selected.
            if ( m_parent.CustomDeviceTreeview.treeView.SelectedNode == null )
                return;

            if ( ( ( TreeNodeInfo )( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Tag ) ).NodeType == NODETYPE.CAMERA ||
                ( ( TreeNodeInfo )( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Tag ) ).NodeType == NODETYPE.PANORAMA )
            {
                // A camera or panorama opens one main stream, in an empty tile if one exists and
                // otherwise in the selected tile.
                List<MediaReq> lstMedia = new List<MediaReq>();

                MediaReq media = new MediaReq();
                media.Uuid = Guid.Parse( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Name );
                media.m_nStreamType = STREAM_TYPE.MAIN;
                lstMedia.Add( media );

                if ( dblClickScreen[ 0 ].Is_EmptyTileExist() )
                {
                    dblClickScreen[ 0 ].MediaOpen_FromEmptyTile( ref lstMedia, false, false );
                }
                else
                {
                    dblClickScreen[ 0 ].MediaOpen_FromSelectedTile( ref lstMedia );
                }

            }
            else if ( ( ( TreeNodeInfo )( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Tag ) ).NodeType == NODETYPE.DEVICE )
            {
                // The screen mode is tested as bit flags. A mode holding both PLAY and POSPLAY, or
                // both SEARCH and POSPLAY, stops here. For example, PLAY|POSPLAY masks to itself
                // and returns, while PLAY alone masks to PLAY and continues.
                if ( ( dblClickScreen[ 0 ].nScreenMode & ( ScreenMode.PLAY | ScreenMode.POSPLAY ) ) == ( ScreenMode.PLAY | ScreenMode.POSPLAY ) ||
                     ( dblClickScreen[ 0 ].nScreenMode & ( ScreenMode.SEARCH | ScreenMode.POSPLAY ) ) == ( ScreenMode.SEARCH | ScreenMode.POSPLAY ) )
                {
                    return;
                }

                List<MediaReq> lstMedia = new List<MediaReq>();

                // Only the device's direct camera and panorama children are opened, each as a main
                // stream.
                for ( int i = 0; i < m_parent.CustomDeviceTreeview.treeView.SelectedNode.Nodes.Count; i++ )
                {
                    if ( ( ( TreeNodeInfo )( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Nodes[ i ].Tag ) ).NodeType == NODETYPE.CAMERA ||
                       ( ( TreeNodeInfo )( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Nodes[ i ].Tag ) ).NodeType == NODETYPE.PANORAMA )
                    {
                        MediaReq media = new MediaReq();
                        media.Uuid = Guid.Parse( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Nodes[ i ].Name );
                        media.m_nStreamType = STREAM_TYPE.MAIN;
                        lstMedia.Add( media );
                    }
                }

                dblClickScreen[ 0 ].MediaOpen_FromEmptyTile( ref lstMedia, false, false );
            }
            else if ( ( ( TreeNodeInfo )( m_parent.CustomDeviceTreeview.treeView.SelectedNode.Tag ) ).NodeType == NODETYPE.SITE )
            {
                List<MediaReq> lstMedia = new List<MediaReq>();

                // GetUnderSiteAllNode fills the list from the site node, and the media is then
                // opened into empty tiles.
                GetUnderSiteAllNode( m_parent.CustomDeviceTreeview.treeView.SelectedNode, ref lstMedia );

                dblClickScreen[ 0 ].MediaOpen_FromEmptyTile( ref lstMedia, false, false );
            }
        }
        #endregion

        #region -. Calender ▒

        /// <summary>
        /// Only stores the date in m_curCalendarDate, with no other effect here.
        /// </summary>
        public void SetCurDate( DateTime curDate )
        {
            m_curCalendarDate = curDate;
        }
        #endregion
    }
}
