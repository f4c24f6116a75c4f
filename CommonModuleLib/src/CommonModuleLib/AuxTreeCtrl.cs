/*
 * Keeps the parent MenuComponent's tree of recorders, cameras and AUX outputs in step with
 * responses and events, and turns right-click menu choices on that tree into RequestObj commands
 * sent through m_parent.Request. OnResponse and OnEvent are the entry points: each switches on the
 * command, calls a handler that adds nodes or rewrites the NodeInfo held in a node's Tag, then
 * resizes and refreshes the parent's CustomAuxTreeview. Nodes are found by Name, which AddUnitNode
 * sets to a unit's Uuid string and Add_AuxNodes sets to "0" plus an AUX number, so the menu
 * handlers parse that Name back into a Guid or an index. Search helpers step through the tree from
 * the selected node in either direction, and sort helpers rebuild each child collection from
 * clones ordered by node type or status. The constructor needs a parent whose CustomAuxTreeview
 * already exists, because it hooks that view's events and fills its menus at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using CommonLib;
using CommonLib.Channels;
using Microsoft.Win32;
using CommonLib.Control;

namespace CommonModuleLib
{
    /// <summary>
    /// Its Control base supplies the InvokeRequired and Invoke that OnResponse uses to get onto the
    /// UI thread; every node and menu it touches belongs to m_parent.CustomAuxTreeview.
    /// </summary>
    public class AuxTreeCtrl : Control
    {

        // 상위 Control Instance
        MenuComponent m_parent;

        /// <summary>
        /// Holds 1 when the last SystemInfo seen had m_bViewCamName2 set and 0 otherwise;
        /// CheckViewCameraNameOfDevice compares each new value with this one to tell whether the
        /// camera-name setting changed.
        /// </summary>
        int m_nViewCameraNameOfDevice;

        /// <summary>
        /// Members take implicit values counting up from Group = 0, so DisAlarmOut is 12; adding a
        /// member in the middle shifts the value of every member after it.
        /// </summary>
        public enum TreeImage           // 트리 이미지 정보
        {
            Group = 0,                  // 그룹 이미지
            Device,                     // 일반 디바이스 이미지
            IPCamera,                   // IP카메라 타입 디바이스 이미지
            PTZCamera,                  // PTZ카메라 타입 디바이스 이미지
            Camera,                     // 채널 이미지.
            DisDevice,                  // 비활성화 일반 디바이스 이미지
            DisIPCamera,                // 비활성화 IP카메라 타입 디바이스 이미지
            DisPTZCamera,               // 비활성화 PTZ카메라 타입 디바이스 이미지
            DisCamera,                  // 비활성화 채널 이미지.
            AlarmIn,                    // 센서 이미지
            AlarmOut,                   // AUX 이미지
            DisAlarmIn,                 // 비활성화 센서 이미지
            DisAlarmOut                 // 비활성화 보조장치 이미지
        }

        /// <summary>
        /// Its signature, a list of BaseObj in and an int out, matches Update_DeviceNode.
        /// </summary>
        public delegate int DeleUpdate_DeviceNode(List<BaseObj> m_lstData);
        
        // 캐싱된 그룹 / 폴더 아이템과 실제 그룹 / 폴더 TreeNode를 연결해주는 리스트. (UID 참조)
        Dictionary<uint, uint> m_DicDeviceGroup = new Dictionary<uint, uint>();
        // 캐싱된 카메라 아이템과 실제 카메라 TreeNode를 연결해주는 리스트. (UID 참조)
        Dictionary<uint, uint> m_DicCameraItems = new Dictionary<uint, uint>();
        // 캐싱된 Add 아이템과 실제 Node를 연결해주는 리스트
        Dictionary<uint, uint> m_DicAddObj = new Dictionary<uint, uint>();

        // AddTmp를 통해 받은 item 리스트
        Dictionary<uint, uint> m_DicAddTempObj = new Dictionary<uint, uint>();

        // 캐싱된 Delete 아이템을 Node에 동시에 처리하기 위한 리스트
        Dictionary<uint, uint> m_DicDelObj = new Dictionary<uint, uint>();

        // 캐싱된 Update Node 리스트
        Dictionary<uint, uint> m_DicUpdObj = new Dictionary<uint, uint>();

        // Device를 숨겨진 상태로 트리를 그리는가?
        bool m_bShowDevice = true;
        bool m_bPosTree = false;
        /// <summary>
        /// Stored by SetSearchMode; the timeline refresh in OnEvent reads the parent's nSearchMode
        /// instead of this field.
        /// </summary>
        int m_nSearchMode = 0;

        // 상하위 트리 구조에 사용
        private UserGroup userGroup = null;

        int nAddCnt = 0;
        int nAddTmpCnt = 0;

        // 트리 오른쪽버튼 클릭시 컨트롤 번호
        int m_nFind_Tile = 0;
        /// <summary>
        /// Positions of the items in Context_Camera: 0 find tile, 1 add video, 2 remove tile, 3
        /// properties. Context_Camera_ItemClicked tests them in that order, and each test first
        /// checks that the value is not negative, so setting one to -1 turns that branch off
        /// without ever indexing Items with it.
        /// </summary>
        int m_nAdd_Video = 1;
        int m_nRemove_Tile = 2;
        int m_nPropertie = 3;

        // 능동적 단축키 , FindObject 창을 하나만 띄우도록
        public CommonMessageForms.FindForm FindObjectForm = null;

        public AuxTreeCtrl(MenuComponent send_Instance)
        {
            // m_parent is stored first because the Disposed hook and InitAuxTreeEvent both reach
            // through it to CustomAuxTreeview; a null parent throws NullReferenceException before
            // any handler is attached.
            m_parent = send_Instance;
            // Starts at 0, so the first SystemInfo with m_bViewCamName2 set counts as a change.
            m_nViewCameraNameOfDevice = 0;

            // Ties the find form's lifetime to the tree view, so a FindForm still open is disposed
            // when the view goes away.
            m_parent.CustomAuxTreeview.Disposed += new EventHandler(CustomAuxTreeview_Disposed);

            InitAuxTreeEvent();
        }
        private void CustomAuxTreeview_Disposed(object sender, EventArgs e)
        {
            // Clearing the field after Dispose means a repeated Disposed event finds null and
            // skips a second Dispose.
            if (FindObjectForm != null)
            {
                FindObjectForm.Dispose();
                FindObjectForm = null;
            }
        }
        #region [오브젝트 트리 생성 및 업데이트]

        /// <summary>
        /// AuxTreeCtrl에서 상위기능 모듈(장치 응답 받은 데이터)로 부터 받은 응답 처리
        /// </summary>
        /// <param name="ResObj">수신 Respond Class</param>
        /// <returns>0:OK, etc:Error</returns>
        public int OnResponse(RequestObj ResObj)    // I : AuxTreeCtrl에서 사용하는 Respond 수신
        {
            // Called off the UI thread, the method re-enters itself through Invoke, which blocks
            // until the UI thread has run it, and then returns 0; every path in the method returns
            // 0, so no result is lost by not passing the marshalled one back.
            if (InvokeRequired)
            {
                CommonLib.IManager.DeleOnResponse dele = new CommonLib.IManager.DeleOnResponse(OnResponse);

                Invoke(dele, new object[1] { ResObj });
                return 0;
            }
            
            // 관리자 권한이 없는 조작(화면 분할 등) 수행 시, 요청 실패에 대한 팝업 처리
            if (ResObj.m_nResCode != RES_CODE.REQ_SUCCESS)
            {
                // Failures split three ways: a permission refusal for Roi_SetRequest is dropped
                // silently, SA_ERR_RECORD_NOT_FOUND falls through to the command switch as if the
                // request had succeeded, and every other code goes to Err_Response and ends here
                // without resizing the tree.
                if ((CommonLib.RES_CODE)ResObj.m_nResCode == RES_CODE.SA_ERR_RIGHT_NOT_ALLOWED && ResObj.m_nCommand == REQ_TYPE.Roi_SetRequest)
                    return 0;
                else if ((CommonLib.RES_CODE)ResObj.m_nResCode == RES_CODE.SA_ERR_RECORD_NOT_FOUND)
                {
                }
                else
                {
                    Err_Response(ResObj);
                    return 0;
                }
            }

            // Cases that break reach the resize and refresh at the end; cases that return 0 leave
            // the tree layout untouched.
            switch (ResObj.m_nCommand)
            {
                // Request, GetInfo, GetList, AddCustomObject and single device info change no node
                // but still reach the resize and refresh.
                case REQ_TYPE.Request:
                    break;
                case REQ_TYPE.GetInfo:
                    break;
                case REQ_TYPE.GetList:
                    break;
                case REQ_TYPE.AddCustomObject:
                    break;
                // 장치 등록 상세 조회
                case REQ_TYPE.Device_GetSingleInfo:
                    break;
                case REQ_TYPE.Device_GetList:
                    // With SYSTEM_VIEW_CAM_NAME4 the list goes to UpdateBitDevice; any other
                    // sub-command records the camera-name flag with bNeedsChange false, so the
                    // stored value is updated without renaming nodes.
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM_VIEW_CAM_NAME4)
                        UpdateBitDevice(ResObj.m_lstData);
                    else
                        CheckViewCameraNameOfDevice(ResObj.m_lstData, false);
                    break;
                // The two sub-commands are tested with separate if statements rather than else-if,
                // and a sub-command matching neither still reaches the resize.
                case REQ_TYPE.Device_Set:
                    // 장치 삭제
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.UNREGISTER_RECORDER)
                        Delete_Device_Tree(ResObj.m_lstData);
                    // 그룹 삭제
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DELETE_GROUP)
                        Delete_Group_Tree(ResObj.m_lstData);

                    break;
                // These capability and codec updates return before the resize, so nothing in the
                // tree is redrawn for them.
                case REQ_TYPE.Camera_SetPTZCapa:
                case REQ_TYPE.Camera_SetDisable:
                case REQ_TYPE.Camera_SetErrorCodec:
                    return 0;
                // Connect and disconnect results take the same Update_NodeStatus call; nothing but
                // the object list tells them apart there.
                case REQ_TYPE.Device_Connect:
                    Update_NodeStatus(ResObj.m_lstData);
                    break;
                case REQ_TYPE.Device_Disconnect:
                    Update_NodeStatus(ResObj.m_lstData);
                    break;
                // Media open sets, and media close clears, the NodeOnTile flag of each camera
                // named in the MediaReq items.
                case REQ_TYPE.AUX_Media_Open:
                    Node_MediaStatusChange(true, ResObj.m_lstData);
                    break;
                case REQ_TYPE.AUX_Media_Close:
                    Node_MediaStatusChange(false, ResObj.m_lstData);
                    break;
                // AUX info, PTZ moves and ROI results need no tree change and return before the
                // resize.
                case REQ_TYPE.AUX_Control_GetInfo:
                case REQ_TYPE.PTZ_Control_Pan:
                case REQ_TYPE.PTZ_Control_Tilt:
                case REQ_TYPE.PTZ_Control_Zoom:
                case REQ_TYPE.PTZ_Control_Pos:
                case REQ_TYPE.PTZ_Control_Go_Pos:
                case REQ_TYPE.Roi_SetRequest:
                    return 0;
            }

            // 트리 변경 후 트리 사이즈 업데이트
            m_parent.CustomAuxTreeview.ChangeTreeSize();
            // Refresh repaints at once, after ChangeTreeSize has settled the new size.
            m_parent.CustomAuxTreeview.treeView.Refresh();

            return 0;
        }
        /// <summary>
        /// Maps a failure code to a localized message and picks how it is reported: network and
        /// send errors are only written to Trace, login, user-limit and permission errors open a
        /// modal ErrMsgPopup, SA_ERR_RIGHT_NOT_ALLOWED goes through the single-instance dialog, and
        /// REG_FNC_ERR_REGISTERED asks about a forced connection instead. Codes without a case do
        /// nothing.
        /// </summary>
        private void Err_Response(RequestObj ResObj)
        {
            string strErrMsg = "";

            switch (ResObj.m_nResCode)
            {
                #region DB ERROR CODE

                // This code is reported with the duplicated-device text and is only traced, not
                // shown to the user.
                case RES_CODE.SA_ERR_NOT_FOUND_RECORDER_IN_SRC_LIST:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                    System.Diagnostics.Trace.WriteLine(strErrMsg);
                    break;
                case RES_CODE.SA_ERR_EVENT_NOT_FOUND:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_ERR_PERMISSION");
                    ErrMsgPopup(strErrMsg);
                    break;
                // Unlike ErrMsgPopup this form is TopMost and is shown through SingletoneDialog
                // under the key "ERR_NOT_ALLOWED"; it is passed by ref, so the singleton may
                // replace the local reference with another form.
                case RES_CODE.SA_ERR_RIGHT_NOT_ALLOWED:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_NONE_PERMISSION");
                    CommonMessageForms.OneBtnForm wForm =
                        new CommonMessageForms.OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"), CommonMessageForms.MSG_IMAGE_TYPE.MSG_ERROR,
                            Screen.FromControl(this));
                    wForm.TopMost = true;
                    wForm.MessageText = strErrMsg;
                    CommonMessageForms.SingletoneDialog.Instance.Show(ref wForm, "ERR_NOT_ALLOWED");
                    break;

                #endregion DB ERROR CODE

                #region INTELL ERROR CODE

                case RES_CODE.SA_ERR_NETWORK:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_ERR_NETWORK");
                    System.Diagnostics.Trace.WriteLine(strErrMsg);
                    break;
                case RES_CODE.SA_ERR_SEND:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                    System.Diagnostics.Trace.WriteLine(strErrMsg);        
                    break;
                case RES_CODE.SA_ERR_RECV_NULL:
                    // Same connection-failure text as SA_ERR_SEND with a fixed suffix appended, so
                    // the two codes stay distinguishable in the trace.
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION") + "(TSM)";
                    System.Diagnostics.Trace.WriteLine(strErrMsg);
                    break;

                #endregion INTELL ERROR CODE

                #region ERSC ERROR CODE
                case RES_CODE.REG_ERR_USER_LIMIT_EXCEEDED:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_LOGIN_USER_FULL");
                    ErrMsgPopup(strErrMsg);
                    break;
                case RES_CODE.REG_ERR_USER_FULL:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MEDIA_USER_FULL");
                    ErrMsgPopup(strErrMsg);
                    break;
                // No message here: ForceConnect asks the user and, on OK, sends a new connect
                // request.
                case RES_CODE.REG_FNC_ERR_REGISTERED:  //강제 접속이 필요함
                    ForceConnect(ResObj.m_lstData);
                    break;
                case RES_CODE.REG_FNC_ERR_INVALID_PASSWD: //잘못된 비밀번호
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_ERR_PW");
                    ErrMsgPopup(strErrMsg);
                    break;
                case RES_CODE.REG_FNC_ERR_INVALID_ID: //잘못된 id
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_ERR_ID");
                    ErrMsgPopup(strErrMsg);
                    break;
                case RES_CODE.REG_FNC_ERR_PERMISSION:
                    strErrMsg = Language.GetInstance().GetText("IDS_CMS_MSG_ERR_PERMISSION");
                    ErrMsgPopup(strErrMsg);
                    break;

                #endregion ERSC ERROR CODE

                default:
                    break;
            }
        }
        /// <summary>
        /// Dev-Layout에서 장치수신된 데이터 Update 요청
        /// </summary>
        /// <param name="EvtObj">수신 Event Class</param>
        /// <returns>0:OK, 1~:Error</returns>
        public int OnEvent(EventObj EvtObj)         // I : Device Changed, Layout Changed
        {
            // Unlike OnResponse this method does not marshal to the UI thread, so its caller must
            // already be on it, since most branches touch the tree view.
            switch (EvtObj.m_nCommand)
            {
                case EVENT_TYPE.OBJECT_ADD:
                case EVENT_TYPE.OBJECT_ADD_TEMP:
                    // Both add events feed Add_Object_Tree; after the resize the parent's
                    // CheckNodeOnTile is run over the whole tree view, once the new nodes exist.
                    Add_Object_Tree(EvtObj.m_lstData, EvtObj.m_nCommand);
                    m_parent.CustomAuxTreeview.ChangeTreeSize();

                    m_parent.CheckNodeOnTile(m_parent.CustomAuxTreeview.treeView);

                    break;
                // Delete and update events change nothing here but still reach the final Refresh.
                case EVENT_TYPE.OBJECT_DELETE:
                    break;
                case EVENT_TYPE.OBJECT_UPDATE:
                    break;
                case EVENT_TYPE.REALTIME_EVENT:
                    if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SYSTEM_VIEW_CAM_NAME)
                    {
                        // Passing true lets a real change of the camera-name flag call
                        // ChangeViewCameraNameOfDevice.
                        CheckViewCameraNameOfDevice(EvtObj.m_lstData, true);
                    }
                    // 상하위 트리 구조
                    else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CONTROL_ENABLE_STATE)
                    {
                        // Set_UserGroup receives REALTIME_EVENT as its event type here, so only
                        // its UserGroup branch runs. In TIME_LINE mode the parent's timeline is
                        // then refreshed with the parent's own nSearchMode, not this class's
                        // m_nSearchMode.
                        Set_UserGroup(EvtObj.m_lstData, EvtObj.m_nCommand);
                        Update_Object_Tree();
                        if (MAN_TYPE.TIME_LINE == m_parent.ParentMan_Type)
                        {
                            m_parent.UpdateTimeLineInfo(m_parent.nSearchMode);
                        }
                    }
                    // Device State List 저장 영속성에 대한 Node 처리
                    else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DB_RECORDER || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DB_CAMERA
                        || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DB_AUX_MAP || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DB_IO_MAP
                        || EvtObj.m_nSubCommand == SUB_EVENT_TYPE.DB_DISABLE)
                    {
                        // The DB sub-commands run the same two calls as CAMERA_LIST, in the same
                        // order: Update_DeviceNode, then Update_NodeStatus.
                        Update_DeviceNode(EvtObj.m_lstData);
                        Update_NodeStatus(EvtObj.m_lstData);
                    }

                    // Runs for every REALTIME_EVENT, including sub-commands that matched none of
                    // the branches above.
                    m_parent.CustomAuxTreeview.ChangeTreeSize();
                    break;
                // These only resize; the shared Refresh after the switch still runs.
                case EVENT_TYPE.DEVICE_INFO:
                case EVENT_TYPE.REMOTE_DEVICE_LIST:
                    m_parent.CustomAuxTreeview.ChangeTreeSize();
                    break;
                case EVENT_TYPE.CAMERA_LIST:
                    Update_DeviceNode(EvtObj.m_lstData);
                    Update_NodeStatus(EvtObj.m_lstData);
                    break;
                case EVENT_TYPE.CONDITION_CONNECTION:   // 연결 상태   
                    Update_NodeStatus(EvtObj.m_lstData);
                    break;
                case EVENT_TYPE.AUX_CONTROL:
                    break;
                // Smart-search events return before the Refresh, and so does any command not
                // listed.
                case EVENT_TYPE.SMARTSEARCH_OPT:
                case EVENT_TYPE.SMARTSEARCH_DONE:
                case EVENT_TYPE.SMARTSEARCH_PAUSE:
                case EVENT_TYPE.SMARTSEARCH_PLAY:
                case EVENT_TYPE.SMARTSEARCH_STOP:
                case EVENT_TYPE.SMARTSEARCH_READY:
                case EVENT_TYPE.SMARTSEARCH_POSDONE:
                case EVENT_TYPE.SMARTSEARCH_CHKDEVICE:
                case EVENT_TYPE.SMARTSEACH_POSEVENT:
                case EVENT_TYPE.SMARTSEARCH_POSSTATUS:
                    // 작업없음.
                    return 0;
                default:
                    return 0;
            }

            m_parent.CustomAuxTreeview.treeView.Refresh();

            return 0;

        }

        /// <summary>
        /// Walks the list for objects whose exact type is SystemInfo (GetType equality, so
        /// subclasses are skipped), stores each one's m_bViewCamName2 as 1 or 0, and calls
        /// ChangeViewCameraNameOfDevice when the value differs from the one stored before it and
        /// bNeedsChange is true. Example: stored 0, item true gives 1, which differs, so the rename
        /// runs if the caller passed true. Once an unchanged item resets bNeedsChange to false,
        /// later SystemInfo items in the same list cannot trigger the rename.
        /// </summary>
        private void CheckViewCameraNameOfDevice(List<CommonLib.BaseObj> m_lstData, bool bNeedsChange)
        {
            for (int i = 0; i < m_lstData.Count; i++)
            {
                if (m_lstData[i].GetType() == typeof(CommonLib.Channels.SystemInfo))
                {
                    SystemInfo syyteminf = (CommonLib.Channels.SystemInfo)m_lstData[i];

                    int nCheckViewCameraNameOfDevice = m_nViewCameraNameOfDevice;
                    
                    m_nViewCameraNameOfDevice = (syyteminf.m_bViewCamName2 ? 1 : 0);

                    if (m_nViewCameraNameOfDevice == nCheckViewCameraNameOfDevice)
                        bNeedsChange = false;

                    // 노드 이름을 변경하며 Update합니다.
                    if (bNeedsChange == true)
                        ChangeViewCameraNameOfDevice();
                }
            }
        }

        private void ChangeViewCameraNameOfDevice()
        {

        }

        /// <summary>
        /// Shows a modal two-button dialog. On OK it takes the Uuid of the first Recorder in the
        /// response list, looks that Uuid up in the data center's recorder list, clears Disable on
        /// the match and sends it with Device_Connect. With no Recorder in the list, or no match,
        /// the Recorder with empty Uuids built below is the one sent.
        /// </summary>
        private void ForceConnect(List<BaseObj> m_lstData)
        {
            Screen selectScreen = Screen.FromControl(m_parent);
            CommonMessageForms.TwoBtnForm dialog =
                new CommonMessageForms.TwoBtnForm(Language.GetInstance().GetText("IDS_CMS_FORCE_CONNECT_TITLE"),
                                                CommonMessageForms.MSG_IMAGE_TYPE.MSG_ERROR,
                                                CommonMessageForms.MSG_FORM_TYPE.MSG_USER_FORCE,
                                                selectScreen);
            // The resource text holds literal backslash-n pairs; Replace turns each into a real
            // line break before display.
            dialog.MessageText = m_parent.Strings.str_ForceConnect.Replace("\\n","\n");
            dialog.ShowDialog();

            if (dialog.DialogResult == DialogResult.OK)
            {
                RequestObj objReq = new RequestObj();
                // Built with empty Uuids so that a Recorder is always available to send, even when
                // the lookup below finds nothing.
                Recorder recorder = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.ET_NONE);
                Guid wUid = Guid.Empty;

                for (int i = 0; i < m_lstData.Count; i++)
                {
                    if (m_lstData[i].GetType() == typeof(Recorder))
                    {
                        // Only the first Recorder in the list is used; wUid stays Guid.Empty when
                        // the list has none.
                        wUid = ((Recorder)m_lstData[i]).Uuid;
                        break;
                    }
                }

                List<BaseUnit> lstRecorder =
                    m_parent.m_DataCenter.GetChannelList(CommonLib.CHANNEL_TYPE.RECORDER_LIST);

                // Each entry is cast to Recorder, so the recorder list must hold nothing else or
                // the cast throws InvalidCastException.
                for (int i = 0; i < lstRecorder.Count; i++)
                {
                    if (((Recorder)lstRecorder[i]).Uuid == wUid)
                    {
                        recorder = (Recorder)lstRecorder[i];
                        break;
                    }
                }

                recorder.Disable = false;

                objReq.m_lstData.Add(recorder);

                objReq.m_nCommand = REQ_TYPE.Device_Connect;
                m_parent.Request(objReq);

            }

        }
        /// <summary>
        /// Modal, built for the screen holding the parent; the returned DialogResult is not acted
        /// on, so the call only blocks until the user closes the message.
        /// </summary>
        private void ErrMsgPopup(string errMsg)
        {
            Screen selectScreen = Screen.FromControl(m_parent);
            DialogResult dr = new CommonMessageForms.OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"),
                                            CommonMessageForms.MSG_IMAGE_TYPE.MSG_ERROR,
                                            selectScreen) { MessageText = errMsg }.ShowDialog();
        }
        private void UpdateNodeInfo(List<BaseObj> Object_info)
        {
        }
        /// <summary>
        /// Device를 하위에 포함하고 있는 item을 찾아 리스트로 리턴
        /// </summary>
        /// <param name="treeNode">장치 노드</param>
        /// <returns></returns>
        private List<TreeNode> FindDeviceNode(TreeNode treeNode)
        {
            List<TreeNode> wLstTreeNodes = new List<TreeNode>();

            // A DEVICE node is returned alone, without looking below it; every node reached must
            // carry a NodeInfo Tag or the cast throws.
            if (((CommonCustomControlLib.CustomTreeView.NodeInfo)treeNode.Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
            {
                wLstTreeNodes.Add(treeNode);
            }
            else
            {
                // A non-device leaf yields null rather than an empty list, which is why the
                // recursion checks for null before AddRange. Example: a group holding devices D1
                // and D2 and a subgroup with D3 returns [D1, D2, D3]; an empty group returns null.
                if (treeNode.Nodes.Count == 0)
                {
                    return null;
                }
                else
                {
                    for (int i = 0; i < treeNode.Nodes.Count; i++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)treeNode.Nodes[i].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
                            wLstTreeNodes.Add(treeNode.Nodes[i]);
                        else
                        {
                            List<TreeNode> wChildNodes = FindDeviceNode(treeNode.Nodes[i]);
                            if (wChildNodes != null)
                                wLstTreeNodes.AddRange(wChildNodes);
                        }
                    }
                }
            }
            return wLstTreeNodes;
        }
        // MonitorView 상세 보기창으로 넘길 정보 취합
        private void BackupNodeInfo(List<CommonCustomControlLib.CustomTreeView.NodeInfo> NodeInfoList, TreeNodeCollection Nodes)
        {
            // Nodes가 있으면 동시에 백업
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Children are added before their parent, giving post-order: a node P with
                // children A and B adds A, B, then P. The list passed in must not be null.
                if (Nodes[i].Nodes.Count > 0)
                    BackupNodeInfo(NodeInfoList, Nodes[i].Nodes);
                NodeInfoList.Add((CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag);
            }
        }
        /// <summary>
        /// Each camera among the objects gets a node under the node of its recorder, with its AUX
        /// outputs below it; units already in the tree keep their node.
        /// </summary>
        public void Add_Object_Tree(List<BaseObj> Object_info, EVENT_TYPE Event_Type)
        {
            TreeNodeCollection Nodes = m_parent.CustomAuxTreeview.treeView.Nodes;
            // FindAll with is selects Camera and its subclasses; every other object in the list is
            // ignored.
            foreach (Camera camera in Object_info.FindAll(obj => obj is Camera))
            {
                BaseUnit recorder = m_parent.m_DataCenter.GetParentChannel(camera.Uuid);
                // A camera is skipped when the data center knows no parent for it, or when a node
                // named by its Uuid already exists anywhere in the tree, so a repeated add event
                // leaves one node per camera.
                if (recorder == null || Nodes.Find(camera.Uuid.ToString(), true).Length > 0)
                    continue;
                // Recorder nodes are looked up among the root nodes only; when none matches, a new
                // DEVICE node is added at the root, and later cameras of that recorder find it
                // there.
                TreeNode[] wDeviceNode = Nodes.Find(recorder.Uuid.ToString(), false);
                TreeNode DeviceNode = wDeviceNode.Length > 0 ? wDeviceNode[0] : AddUnitNode(Nodes, recorder, CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE);
                // A camera with any PTZ capability other than NONE becomes a PTZCAMERA node, any
                // other an IPCAMERA node; its AUX output nodes are then added below it.
                Add_AuxNodes(camera, AddUnitNode(DeviceNode.Nodes, camera, camera.m_nPtzCap != PTZ_CAP_TYPE.NONE ?
                    CommonCustomControlLib.CustomTreeView.NODETYPE.PTZCAMERA : CommonCustomControlLib.CustomTreeView.NODETYPE.IPCAMERA));
            }
        }

        /// <summary>
        /// A node named by the unit's Uuid and showing its name and address.
        /// </summary>
        private TreeNode AddUnitNode(TreeNodeCollection Nodes, BaseUnit Unit_Info, CommonCustomControlLib.CustomTreeView.NODETYPE nType)
        {
            // Nodes.Add(key, text) makes the Uuid string the node's Name, which is what every
            // Nodes.Find in this class matches; the visible text is the unit's Name followed by
            // its PeerAddress in parentheses.
            TreeNode wNode = Nodes.Add(Unit_Info.Uuid.ToString(), string.Format("{0}({1})", Unit_Info.Name, Unit_Info.PeerAddress));
            // NodePID keeps the parent's Uuid string; status and the other NodeInfo fields keep
            // their defaults.
            wNode.Tag = new CommonCustomControlLib.CustomTreeView.NodeInfo { UID = Unit_Info.Uuid.ToString(), NodePID = Unit_Info.ParentUuid.ToString(), NodeType = nType };
            return wNode;
        }
        private void DrawDeviceTree()
        {

        }
        private void DrawDeviceHideTree()
        {

        }
        private void DrawSmartSearchTree()
        {

        }
        private void DrawPosDeviceTree()
        {

        }
        private void UpdateRecStatus(CommonLib.EventObj EvtObj)
        {
            try
            {
                if (m_parent.CustomAuxTreeview.treeView != null && m_parent.CustomAuxTreeview.treeView.Nodes.Count > 0)
                {
                    // Searches the whole tree for the node named by the event's Uuid and changes
                    // only the first match.
                    TreeNode[] wFindNode = m_parent.CustomAuxTreeview.treeView.Nodes.Find(EvtObj.m_Uuid.ToString(), true);

                    if (wFindNode.Length > 0)
                    {
                        if (EvtObj.m_nCommand == CommonLib.EVENT_TYPE.EVENT_RECORD_START)
                        {
                            // The NodeInfo is copied out, changed and stored back in Tag, which
                            // keeps the change even if NodeInfo is a value type; the same pattern
                            // recurs wherever this class edits a node.
                            CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                                (CommonCustomControlLib.CustomTreeView.NodeInfo)wFindNode[0].Tag;

                            wNodeInfo.NowRecording = true;
                            wFindNode[0].Tag = wNodeInfo;
                        }
                        else if (EvtObj.m_nCommand == CommonLib.EVENT_TYPE.EVENT_RECORD_STOP)
                        {
                            CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                                (CommonCustomControlLib.CustomTreeView.NodeInfo)wFindNode[0].Tag;

                            wNodeInfo.NowRecording = false;
                            wFindNode[0].Tag = wNodeInfo;
                        }

                    }
                }
            }
            catch (InvalidOperationException wInvalidEx)
            {
                // Only InvalidOperationException is caught and traced; other exceptions from the
                // cast or the search reach the caller.
                Trace.WriteLine(wInvalidEx.Message);
            }

        }
        private void Update_NodeStatus(List<BaseObj> Object_info)
        {
        }
        #endregion
    
        /// <summary>
        /// Node의 Tag값을 파라미터로 받은 설정값으로 변경된 Object의 값을 넣는다
        /// </summary>
        /// <param name="UpdateNode">변경할 Node</param>
        /// <param name="Unit_Info">변경할 Object</param>
        private void SetNode_ImageColor(TreeNode UpdateNode, BaseUnit Unit_Info)
        {             
            // For a camera node that is not DISABLE, the camera's NodeStatus is copied to each
            // child node, which Add_AuxNodes makes AUX outputs; a DISABLE camera returns before
            // touching its children. Example: a camera in CONNECT with two AUX children leaves
            // both children in CONNECT. Non-camera units are only read and stored back.
            if (Unit_Info is Camera)                // 받아온 Object가 카메라일 경우
            {
                CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                    (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Tag;

                if (wNodeInfo.NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE)
                    return;

                UpdateNode.Tag = wNodeInfo;

                if (UpdateNode.Nodes != null && UpdateNode.Nodes.Count > 0)
                {
                    for (int i = 0; i < UpdateNode.Nodes.Count; i++)
                    {
                        CommonCustomControlLib.CustomTreeView.NodeInfo wAuxNodeInfo =
                            (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Nodes[i].Tag;

                        wAuxNodeInfo.NodeStatus
                            = wNodeInfo.NodeStatus;
                        UpdateNode.Nodes[i].Tag = wAuxNodeInfo;
                    }
                }
            }
            else
            {
                CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                    (CommonCustomControlLib.CustomTreeView.NodeInfo)UpdateNode.Tag;

                if (wNodeInfo.NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE)
                    return;

                UpdateNode.Tag = wNodeInfo;
            }
        }
        private void Node_MediaStatusChange(bool IsOpened, List<BaseObj> Object_info)
        {
            // Only items whose exact type is MediaReq count; for each, the first node anywhere in
            // the tree named by its Uuid gets NodeOnTile set to IsOpened, and one Invalidate after
            // the loop repaints them all.
            for (int i = 0; i < Object_info.Count; i++)
            {
                if (Object_info[i].GetType() == typeof(MediaReq))
                {
                    MediaReq req = (CommonLib.Control.MediaReq)Object_info[i];
                    // MediaReq Uuids are matched against node Names, so they must be the camera
                    // Uuid strings AddUnitNode uses.
                    TreeNode[] wAuxNodes = m_parent.CustomAuxTreeview.treeView.Nodes.Find(req.Uuid.ToString(), true);

                    if (wAuxNodes.Length > 0)
                    {
                        CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                            (CommonCustomControlLib.CustomTreeView.NodeInfo)wAuxNodes[0].Tag;

                        wNodeInfo.NodeOnTile = IsOpened;
                        wAuxNodes[0].Tag = wNodeInfo;
                    }

                }
            }

            m_parent.CustomAuxTreeview.treeView.Invalidate();

        }

        // Tile화면에서 선택된 Screen의 Tile 오픈 상태의 카메라 목록을 전달 받아 Tree에 반영
        public void Node_MediaStatusChange(XScreenCtrl.XScreen SelectedScreen)
        {
            // Clears every node's NodeOnTile before marking, so the tree reflects only the
            // selected screen's tiles; reversing the two steps would wipe the new marks.
            InitializeNode_MediaStatus(m_parent.CustomAuxTreeview.treeView.Nodes);

            List<TileStatus> lstMediaStatus = SelectedScreen.GetMediaOpenedTilesStatus();
        
            if(lstMediaStatus.Count > 0)
            {
                for(int i= 0; i<lstMediaStatus.Count; i++)
                {
                    // Tiles reporting an empty camera Uuid are skipped.
                    if(lstMediaStatus[i].m_CamUuid != Guid.Empty)
                    {
                        TreeNode[] wAuxNodes = m_parent.CustomAuxTreeview.treeView.Nodes.Find(lstMediaStatus[i].m_CamUuid.ToString(), true);

                        if (wAuxNodes.Length > 0)
                        {
                            CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                                (CommonCustomControlLib.CustomTreeView.NodeInfo)wAuxNodes[0].Tag;

                            wNodeInfo.NodeOnTile = true;
                            wAuxNodes[0].Tag = wNodeInfo;
                        }
                    }
                }
            }

            m_parent.CustomAuxTreeview.treeView.Invalidate();
        }

        // Tree의 모든 Node의 NodeOnTile을 초기화한다.
        private void InitializeNode_MediaStatus(TreeNodeCollection Nodes)
        {
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Every node is cleared, a camera with its AUX outputs below it as well.
                if (Nodes[i].Nodes.Count > 0)
                    InitializeNode_MediaStatus(Nodes[i].Nodes);

                // Every node, at any depth, must carry a NodeInfo Tag or this cast throws.
                CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                                    (CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag;
                wNodeInfo.NodeOnTile = false;

                Nodes[i].Tag = wNodeInfo;
            }

        }
        /// <summary>
        /// Parses the selected node's Name as an int and reinterprets it as uint; the cast is
        /// unchecked by default, so "-1" becomes 4294967295 and an AUX Name such as "05" becomes 5.
        /// No selection, or a Name that is not an integer, lands in the catch and gives 0, the same
        /// value a node named "0" gives.
        /// </summary>
        public uint Selected_Node_UID()          // 선택한 노드의 UID 를 반환한다 .

        {
            uint nuid = 0;
            try
            {
                TreeNode selectedNode = m_parent.CustomAuxTreeview.treeView.SelectedNode;
                nuid = (uint)int.Parse(selectedNode.Name);
            }
            catch (Exception)
            {
                return 0;
            }

            return nuid;
        }

        /// <summary>
        /// Reads the node's Name as a Guid and returns, through device, the recorder in the data
        /// center list with that Uuid. Any failure, whether no node, a Name that is not a Guid or a
        /// non-Recorder entry in the list, gives false and leaves device as the caller passed it,
        /// so callers that pass a prepared Recorder still hold it after a false result.
        /// </summary>
        public bool Check_Node_DeviceType(TreeNode Selected_Node, ref Recorder device)
        {
            
            try
            {
                if (Selected_Node != null)
                {
                    String sUID = Selected_Node.Name;
                    
                    Guid devUuid = Guid.Parse(sUID);
                    
                        List<BaseUnit> lstRecorders =
                            m_parent.m_DataCenter.GetChannelList(CHANNEL_TYPE.RECORDER_LIST);

                    for (int i = 0; i < lstRecorders.Count; i++)
                    {
                        Recorder nodeRecorder = ((Recorder)lstRecorders[i]);
                        if (nodeRecorder.Uuid == devUuid)
                        {
                            device = nodeRecorder;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // 트리에 올라와 있는 채널을 삭제 한다
        public bool Delete_Camera_Tree(Camera camera_info)
        {
            try
            {
                XScreenCtrl.XScreen[] wScreens = null;
                if (m_parent.m_lstScreen != null)
                {

                    List<XScreenCtrl.XScreen> wScreensTemp = m_parent.m_lstScreen;
                    lock (wScreensTemp)
                    {
                        wScreens = m_parent.m_lstScreen.ToArray();
                        for (int i = 0; i < wScreens.Length; i++)
                        {
                            if (wScreens[i].bSelectedScreen)
                            {
                                break;
                            }
                        }
                    }
                }

                if (camera_info != null)
                {
                    return false;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public bool Delete_Device_Tree(List<BaseObj> m_lstData)
        {
            return false;
        }
        public bool Delete_Group_Tree(List<BaseObj> m_lstData)
        {
            return false;
        }
        private void UpdateBitDevice(List<BaseObj> Objectlist)
        {
        }
        private int Update_DeviceNode(List<BaseObj> m_lstData)
        {
            return 0;
        }

        private void Add_DeviceNodes(Recorder Device_Info, uint ParentUID)
        {
        }
        private void Add_AuxNodes(CommonLib.Channels.Camera Camera_Info, TreeNode Camera_Node)
        {
            // Adds nAUXCount AUX nodes. The text is the configured name at that index if one
            // exists, else "AUX " plus the configured ID, else "AUX " plus the index; the Name is
            // "0" plus the ID, or "0" plus the index. Example: count 2, names ["Light"], IDs [5,
            // 7] gives "Light" named "05" and "AUX 7" named "07". uint.Parse in the AlarmOut menu
            // reads "05" back as 5.
            for (int i = 0; i < CommonLib.INI_VALUE.nAUXCount; i++)
            {
                TreeNode wAuxNode = null;

                if (CommonLib.INI_VALUE.LIST_AUX_NAME.Count > i)
                {
                    wAuxNode = new TreeNode(CommonLib.INI_VALUE.LIST_AUX_NAME[i]);
                }
                else if (CommonLib.INI_VALUE.LIST_AUX_ID.Count > i)
                {
                    wAuxNode = new TreeNode("AUX " + CommonLib.INI_VALUE.LIST_AUX_ID[i].ToString());
                }
                else
                {
                    wAuxNode = new TreeNode("AUX " + i.ToString());
                }

                if (CommonLib.INI_VALUE.LIST_AUX_ID.Count > i)
                {
                    wAuxNode.Name = "0" +
                        CommonLib.INI_VALUE.LIST_AUX_ID[i].ToString();
                }
                else
                {
                    wAuxNode.Name = "0" + i.ToString();
                }

                CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo = new CommonCustomControlLib.CustomTreeView.NodeInfo();
                // Marked AUXOUT with hover and alarm flags off; UID and NodePID are not set on
                // these nodes.
                wNodeInfo.NodeType = CommonCustomControlLib.CustomTreeView.NODETYPE.AUXOUT;
                wNodeInfo.NodeOvered = false;
                wNodeInfo.NowAlarmON = false;

                wAuxNode.Tag = wNodeInfo;

                Camera_Node.Nodes.Add(wAuxNode);
            }

        }
        private void Add_CameraNodes(Camera Camera_Info, uint Level)
        {
        }
        private void Delete_Nodes(uint UID) // 삭제 요청된 장치 트리에서 제거, Tile에서 닫힘 처리
        {
            
            XScreenCtrl.XScreen[] wScreens = null;
            if (m_parent.m_lstScreen != null)
            {

                List<XScreenCtrl.XScreen> wScreensTemp = m_parent.m_lstScreen;
                // The screen list is copied to an array while holding a lock on the list object,
                // the same lock the menu handlers take, so the copy is made while no other code
                // holding that lock changes the list.
                lock (wScreensTemp)
                {
                    wScreens = m_parent.m_lstScreen.ToArray();
                    for (int i = 0; i < wScreens.Length; i++)
                    {
                        if (wScreens[i].bSelectedScreen)
                        {
                            break;
                        }
                    }
                }
            }


            TreeNode[] wFindNodes =
                m_parent.CustomAuxTreeview.treeView.Nodes.Find(UID.ToString(), true);

            if (wFindNodes.Length > 0)
            {
                // Only the first match is removed; afterwards each screen in the snapshot is asked
                // to close media for that node's Name, read back as a Guid.
                wFindNodes[0].Remove();

                if (wScreens != null)
                {
                    for (int i = 0; i < wScreens.Length; i++)
                    {
                        wScreens[i].MediaClose_WithCamUID(Guid.Parse(wFindNodes[0].Name));
                    }
                }
            }
        }

        /// <summary>
        /// Moves a node by cloning it, adding the clone under the node found by ParentUID or at the
        /// root when none is found, and then removing the original. Clone copies the child nodes
        /// too, so the subtree moves whole, but any stored reference to the old TreeNode now points
        /// at a removed node.
        /// </summary>
        private void Change_Node_Parent(uint Uid, uint ParentUID)
        {
            TreeNode[] wSelectNode = m_parent.CustomAuxTreeview.treeView.Nodes.Find(Uid.ToString(), true);

            if (wSelectNode != null && wSelectNode.Length > 0)
            {
                TreeNode wCloneNode = (TreeNode)wSelectNode[0].Clone();

                TreeNode[] wParentNode = m_parent.CustomAuxTreeview.treeView.Nodes.Find(ParentUID.ToString(), true);

                if (wParentNode != null && wParentNode.Length > 0)
                {
                    TreeNodeCollection wAddNodes = wParentNode[0].Nodes;
                    wAddNodes.Add(wCloneNode);
                }
                else
                {
                    m_parent.CustomAuxTreeview.treeView.Nodes.Add(wCloneNode);
                }

                wSelectNode[0].Parent.Nodes.Remove(wSelectNode[0]);
            }
        }
        /// <summary>
        /// Only stores the value; nothing in this class reacts to the change.
        /// </summary>
        public void SetSearchMode(int nSearchMode)
        {
            m_nSearchMode = nSearchMode;
        }

        public TreeNode FindIPCam(TreeNode Node)
        {
            return null;
        }

        private void Set_UserGroup(List<BaseObj> Object_info, EVENT_TYPE Event_Type)
        {
            // With OBJECT_ADD, each User sets userUid to its ParentUuid and a UserGroup is kept
            // when its Uuid equals the userUid seen so far, so a User must come before its group
            // in the list. With REALTIME_EVENT, a group with the stored group's Uuid replaces it,
            // and the first group is taken when none is stored; a group with another Uuid writes a
            // trace and returns, leaving the rest of the list unread. A null list changes nothing.
            Guid userUid = Guid.Empty;

            if (Object_info != null && Event_Type == EVENT_TYPE.OBJECT_ADD)
            {
                for (int x = 0; x < Object_info.Count; x++)
                {
                    if (Object_info[x].GetType() == typeof(User))
                        userUid = ((User)Object_info[x]).ParentUuid;

                    if (Object_info[x].GetType() == typeof(UserGroup))
                    {
                        if (Object_info[x].Uuid == userUid)
                        {
                            userGroup = (UserGroup)Object_info[x];
                        }
                    }
                }
            }
            else if (Object_info != null && Event_Type == EVENT_TYPE.REALTIME_EVENT)
            {
                for (int x = 0; x < Object_info.Count; x++)
                {
                    if (Object_info[x].GetType() == typeof(UserGroup))
                    {
                        UserGroup wUserGroup = (UserGroup)Object_info[x];

                        // 일반적인 트리의 경우 객체가 이미 잡혀 있으므로 UID에 따라 복사한다.
                        if (userGroup != null)
                        {
                            if (userGroup.Uuid == wUserGroup.Uuid)
                            {
                                userGroup = wUserGroup;
                                userUid = userGroup.Uuid;
                            }
                            else
                            {
                                Trace.WriteLine("[UPDATE_OBJECT] Add_Object_Tree() : Error UserGroup Update");
                                return;
                            }

                        }
                        else
                        {
                            userGroup = (UserGroup)Object_info[x];
                            userUid = userGroup.Uuid;
                        }
                    }
                }
            }



        }

        private void Init_AssignDictionary()
        {
        }

        private void Set_AssignDictionary()
        {
        }

        private void Update_Object_Tree()
        {
        }

        #region [트리UI Event Handler]

        private void InitAuxTreeEvent()
        {

            // With day/night enabled, the all-camera item joins the ground menu and the
            // single-camera item joins the camera menu, hidden and disabled until
            // treeView_NodeMouseClick shows it for a camera.
            if (INI_VALUE.bDayNightEnable)
            {
                m_parent.CustomAuxTreeview.Context_Ground.Items.Add(m_parent.CustomAuxTreeview.DAY_NIGHT_ALL_CTRL_item);
                m_parent.CustomAuxTreeview.Context_Camera.Items.Add(m_parent.CustomAuxTreeview.DAY_NIGHT_CTRL_item);

                m_parent.CustomAuxTreeview.DAY_NIGHT_CTRL_item.Enabled = false;
                m_parent.CustomAuxTreeview.DAY_NIGHT_CTRL_item.Visible = false;
            }

            // The AUX ON-for-all and OFF-for-all items appear only when at least one AUX output is
            // configured; their sub-items come from InitAuxAllCtrlMenu.
            if (INI_VALUE.nAUXCount > 0)
            {
                m_parent.CustomAuxTreeview.Context_Ground.Items.Add(m_parent.CustomAuxTreeview.AUX_ALL_ON_item);
                m_parent.CustomAuxTreeview.Context_Ground.Items.Add(m_parent.CustomAuxTreeview.AUX_ALL_OFF_item);
            }

            // Each += adds another subscription, so this method must run once per instance; a
            // second call would make every click send its request twice.
            m_parent.CustomAuxTreeview.treeView.MouseDown += new MouseEventHandler(AuxTreeView_MouseDown);
            m_parent.CustomAuxTreeview.treeView.OnNodeClick += new CommonCustomControlLib.CustomTreeView.DeleNodeMouseClick(treeView_NodeMouseClick);
            m_parent.CustomAuxTreeview.pnlMain.MouseClick += new MouseEventHandler(pnlMain_MouseClick);

            m_parent.CustomAuxTreeview.Context_Ground.ItemClicked += new ToolStripItemClickedEventHandler(Context_Ground_ItemClicked);
            m_parent.CustomAuxTreeview.Context_Group.ItemClicked += new ToolStripItemClickedEventHandler(Context_Group_ItemClicked);
            m_parent.CustomAuxTreeview.Context_AlarmOut.ItemClicked += new ToolStripItemClickedEventHandler(Context_AlarmOut_ItemClicked);
            m_parent.CustomAuxTreeview.Context_Camera.ItemClicked += new ToolStripItemClickedEventHandler(Context_Camera_ItemClicked);
            m_parent.CustomAuxTreeview.Context_Device.ItemClicked += new ToolStripItemClickedEventHandler(Context_Device_ItemClicked);
            if (INI_VALUE.bDayNightEnable)
            {
                m_parent.CustomAuxTreeview.COLOR_ALL_item.Click += new EventHandler(COLOR_ALL_item_Click);
                m_parent.CustomAuxTreeview.BW_ALL_item.Click += new EventHandler(BW_ALL_item_Click);
                m_parent.CustomAuxTreeview.AUTO_ALL_item.Click += new EventHandler(AUTO_ALL_item_Click);

                m_parent.CustomAuxTreeview.COLOR_item.Click += new EventHandler(COLOR_item_Click);
                m_parent.CustomAuxTreeview.BW_item.Click += new EventHandler(BW_item_Click);
                m_parent.CustomAuxTreeview.AUTO_item.Click += new EventHandler(AUTO_item_Click);
            }
            // Runs even with nAUXCount 0, in which case it adds no items.
            InitAuxAllCtrlMenu();
        }
        private void InitAuxAllCtrlMenu()
        {
            // Builds one ON and one OFF sub-item per AUX index, with the same text rules as
            // Add_AuxNodes but a Name without the leading "0": IDs [5, 7] give Names "5" and "7".
            // The click handlers parse that Name as the AUX index sent in the request.
            for (int i = 0; i < INI_VALUE.nAUXCount; i++)
            {
                ToolStripMenuItem wONItem = new ToolStripMenuItem();
                ToolStripMenuItem wOFFItem = new ToolStripMenuItem();

                if (INI_VALUE.LIST_AUX_NAME.Count > i)
                {
                    wONItem.Text = INI_VALUE.LIST_AUX_NAME[i];
                    wOFFItem.Text = INI_VALUE.LIST_AUX_NAME[i];
                }
                else if (INI_VALUE.LIST_AUX_ID.Count > i)
                {
                    wONItem.Text = "AUX " + INI_VALUE.LIST_AUX_ID[i].ToString();
                    wOFFItem.Text = "AUX " + INI_VALUE.LIST_AUX_ID[i].ToString();
                }
                else
                {
                    wONItem.Text = "AUX " + i.ToString();
                    wOFFItem.Text = "AUX " + i.ToString();
                }

                if (INI_VALUE.LIST_AUX_ID.Count > i)
                {
                    wONItem.Name = INI_VALUE.LIST_AUX_ID[i].ToString();
                    wOFFItem.Name = INI_VALUE.LIST_AUX_ID[i].ToString();
                }
                else
                {
                    wONItem.Name = i.ToString();
                    wOFFItem.Name = i.ToString();
                }


                // The ON and OFF handlers differ only in the status they send, 1 or 2.
                wONItem.Click += new EventHandler(AuxAllCtrlMenuON_Click);
                m_parent.CustomAuxTreeview.AUX_ALL_ON_item.DropDownItems.Add(wONItem);

                wOFFItem.Click += new EventHandler(AuxAllCtrlMenuOFF_Click);
                m_parent.CustomAuxTreeview.AUX_ALL_OFF_item.DropDownItems.Add(wOFFItem);
            }
        }

        private void AuxAllCtrlMenuON_Click(object sender, EventArgs e)
        {
            ToolStripDropDownItem wItem = (ToolStripDropDownItem)sender;

            // An empty Name is skipped; a Name that is not an unsigned integer makes uint.Parse
            // throw. Status 1 is the same value the per-node ON item sends.
            if (wItem != null && wItem.Name != "")
                Req_AuxAllCtrl(m_parent.CustomAuxTreeview.treeView.Nodes, uint.Parse(wItem.Name), 1);
        }

        private void AuxAllCtrlMenuOFF_Click(object sender, EventArgs e)
        {
            ToolStripDropDownItem wItem = (ToolStripDropDownItem)sender;

            // Same walk with status 2, the value the per-node OFF item also sends.
            if (wItem != null && wItem.Name != "")
                Req_AuxAllCtrl(m_parent.CustomAuxTreeview.treeView.Nodes, uint.Parse(wItem.Name), 2);
        }

        void AuxTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a right click on empty space opens the ground menu here; clicks on a node go to
            // treeView_NodeMouseClick through OnNodeClick.
            TreeNode selectNode = m_parent.CustomAuxTreeview.treeView.GetNodeAt(e.X, e.Y);

            if (e.Button == MouseButtons.Right)
            {
                Point pos = new Point(e.X, e.Y);
             
                if(selectNode == null)
                    m_parent.CustomAuxTreeview.Context_Ground.Show(m_parent.CustomAuxTreeview, pos);
            }
        }
        /// <summary>
        /// A right click on a node opens the menu of its kind: the ON/OFF menu on an AUX output,
        /// the camera menu with its day/night item on a camera, the device menu on a recorder.
        /// </summary>
        void treeView_NodeMouseClick(object sender, MouseEventArgs e)
        {
            TreeNode Selected_Node = m_parent.CustomAuxTreeview.treeView.GetNodeAt(e.X, e.Y);
            if (e.Button != MouseButtons.Right || Selected_Node == null)
                return;

            CommonCustomControlLib.CustomTreeView.NODETYPE nType = ((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType;
            if (nType == CommonCustomControlLib.CustomTreeView.NODETYPE.AUXOUT)
                m_parent.CustomAuxTreeview.Context_AlarmOut.Show(m_parent.CustomAuxTreeview, e.Location);
            else if (nType == CommonCustomControlLib.CustomTreeView.NODETYPE.IPCAMERA || nType == CommonCustomControlLib.CustomTreeView.NODETYPE.PTZCAMERA)
            {
                // Visible and Enabled are set true in one chained assignment; in this class only
                // InitAuxTreeEvent sets them false.
                m_parent.CustomAuxTreeview.DAY_NIGHT_CTRL_item.Visible = m_parent.CustomAuxTreeview.DAY_NIGHT_CTRL_item.Enabled = true;
                m_parent.CustomAuxTreeview.Context_Camera.Show(m_parent.CustomAuxTreeview, e.Location);
            }
            else if (nType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
                m_parent.CustomAuxTreeview.Context_Device.Show(m_parent.CustomAuxTreeview, e.Location);
        }
        void pnlMain_MouseClick(object sender, MouseEventArgs e)
        {
            // 백업버튼이 켜져있지 않을때만 정상 작동
            if (e.Button == MouseButtons.Right)
            {
                // While the parent's folderBtn carries the "Folder" tag, a right click on the
                // panel does nothing.
                if (m_parent.folderBtn.Tag == "Folder")
                    return;

                Point pos = new Point(e.X, e.Y);
                m_parent.CustomAuxTreeview.Context_Ground.Show(m_parent.CustomAuxTreeview, pos);
            }
        }
        public void Init_Language()
        {
            // Each call overwrites every menu text from the parent's string table, the INI names
            // and the language resources, so it can be rerun after the language changes.
            m_parent.CustomAuxTreeview.GroundMenu_FindObject.Text = m_parent.Strings.str_FindObject;
            m_parent.CustomAuxTreeview.GroundMenu_SortName.Text = m_parent.Strings.str_SortName;
            m_parent.CustomAuxTreeview.GroundMenu_SortType.Text = m_parent.Strings.str_SortType;
            m_parent.CustomAuxTreeview.GroundMenu_SortConnected.Text = m_parent.Strings.str_SortConnected;
            m_parent.CustomAuxTreeview.GroundMenu_ExpandAll.Text = m_parent.Strings.str_ExpandAllTree;
            m_parent.CustomAuxTreeview.GroundMenu_CollapseAll.Text = m_parent.Strings.str_CollapseAllTree;
            m_parent.CustomAuxTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_HideDeviceNode;


            m_parent.CustomAuxTreeview.DAY_NIGHT_ALL_CTRL_item.Text = INI_VALUE.DAY_NIGHT_ALL_CTRL_NAME;
            m_parent.CustomAuxTreeview.COLOR_ALL_item.Text = INI_VALUE.COLOR_MODE_NAME;
            m_parent.CustomAuxTreeview.BW_ALL_item.Text = INI_VALUE.BW_MODE_NAME;
            m_parent.CustomAuxTreeview.AUTO_ALL_item.Text = INI_VALUE.AUTO_MODE_NAME;
            m_parent.CustomAuxTreeview.AUX_ALL_ON_item.Text = INI_VALUE.AUX_ALL_ON_NAME;
            m_parent.CustomAuxTreeview.AUX_ALL_OFF_item.Text = INI_VALUE.AUX_ALL_OFF_NAME;


            m_parent.CustomAuxTreeview.Group_item1.Text = m_parent.Strings.str_FindObject;
            m_parent.CustomAuxTreeview.Group_item2.Text = m_parent.Strings.str_ExpandThisGroup;
            m_parent.CustomAuxTreeview.Group_item3.Text = m_parent.Strings.str_CollapseThisGroup;
            m_parent.CustomAuxTreeview.AlarmOut_item1.Text = Language.GetInstance().GetText("IDS_CMS_ON");
            m_parent.CustomAuxTreeview.AlarmOut_item2.Text = Language.GetInstance().GetText("IDS_CMS_OFF");
            m_parent.CustomAuxTreeview.AlarmIn_item1.Text = m_parent.Strings.str_AlarmViewer;
            m_parent.CustomAuxTreeview.Device_item1.Text = m_parent.Strings.str_Connect;
            m_parent.CustomAuxTreeview.Device_item2.Text = m_parent.Strings.str_DisConnect;
            m_parent.CustomAuxTreeview.Device_item3.Text = m_parent.Strings.str_DeviceInfo;
            m_parent.CustomAuxTreeview.Device_item4.Text = m_parent.Strings.str_Device_Webpage;
            m_parent.CustomAuxTreeview.Camera_item1.Text = m_parent.Strings.str_FindTile;
            m_parent.CustomAuxTreeview.Camera_item2.Text = m_parent.Strings.str_AddVideo;
            m_parent.CustomAuxTreeview.Camera_item3.Text = m_parent.Strings.str_RemoveTile;
            m_parent.CustomAuxTreeview.Camera_item4.Text = m_parent.Strings.str_CameraInfo;


            m_parent.CustomAuxTreeview.DAY_NIGHT_CTRL_item.Text = INI_VALUE.DAY_NIGHT_CTRL_NAME;
            m_parent.CustomAuxTreeview.COLOR_item.Text = INI_VALUE.COLOR_MODE_NAME;
            m_parent.CustomAuxTreeview.BW_item.Text = INI_VALUE.BW_MODE_NAME;
            m_parent.CustomAuxTreeview.AUTO_item.Text = INI_VALUE.AUTO_MODE_NAME;
        }

        void Context_Device_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Finds the selected screen's ID under the list lock, falling back to 1 when none is
            // selected; IDs are used as 1-based positions, so screen ID n is wScreens[n - 1].
            uint nScreenID = 0;

            XScreenCtrl.XScreen[] wScreens = null;

            List<XScreenCtrl.XScreen> wScreensTemp = m_parent.m_lstScreen;
            lock (wScreensTemp)
            {
                wScreens = m_parent.m_lstScreen.ToArray();
                foreach (XScreenCtrl.XScreen item in wScreens)
                {
                    if (item.bSelectedScreen)
                    {
                        nScreenID = item.nScreenID;
                        break;
                    }
                }
                if (nScreenID == 0)
                    nScreenID = 1;
            }

            // Items are identified by position through Selected: 0 connect, 1 disconnect, 2
            // properties, 3 device setup page.
            if (m_parent.CustomAuxTreeview.Context_Device.Items[0].Selected)
            {
                /////////////////// 장치 연결
                
                RequestObj wDevReRequest = new RequestObj();

                // If the selected node matches no recorder, Check_Node_DeviceType leaves this
                // empty-Uuid Recorder in place and it is the one sent.
                Recorder wDevice = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.ET_NONE);
                Check_Node_DeviceType(m_parent.CustomAuxTreeview.treeView.SelectedNode, ref wDevice);
                wDevice.Disable = false;
                
                wDevReRequest.m_lstData.Add(wDevice);
                
                wDevReRequest.m_nCommand = REQ_TYPE.Device_Connect;
                m_parent.Request(wDevReRequest);
            }
            else if (m_parent.CustomAuxTreeview.Context_Device.Items[1].Selected)
            {
                /////////////////// 장치 연결 해제
                RequestObj wDevReRequest = new RequestObj();

                Recorder wDevice = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.ET_NONE);
                Check_Node_DeviceType(m_parent.CustomAuxTreeview.treeView.SelectedNode, ref wDevice);
                // Disconnect mirrors connect with Disable set true and the Device_Disconnect
                // command.
                wDevice.Disable = true;

                wDevReRequest.m_lstData.Add(wDevice);

                wDevReRequest.m_nCommand = REQ_TYPE.Device_Disconnect;
                m_parent.Request(wDevReRequest);
            }
            else if (m_parent.CustomAuxTreeview.Context_Device.Items[2].Selected)
            {
                // The device menu opens only on DEVICE nodes, whose Names are Uuid strings from
                // AddUnitNode; properties go to the selected screen with the recorder's Uuid.
                Guid nDeviceUid = Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name);

                // An ID beyond the array falls back to the first screen; example: three screens
                // and ID 5 open properties on wScreens[0].
                if (nScreenID > wScreens.Length || nScreenID == 0)
                    wScreens[0].CameraPropertie(nDeviceUid);
                else
                    wScreens[nScreenID - 1].CameraPropertie(nDeviceUid);
            }
            else if (m_parent.CustomAuxTreeview.Context_Device.Items[3].Selected)
            {
                Recorder wDevice = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.ET_NONE);
                Check_Node_DeviceType(m_parent.CustomAuxTreeview.treeView.SelectedNode, ref wDevice);

                string strModelType = (wDevice.NetInfo.m_strModelType);
                // The setup type read from the registry for the device's model is handed, with the
                // device, to CallCreatedUrl.
                string strSetupType = Get_DeviceModeTypeInfo(wDevice);

                CallCreatedUrl(strSetupType, wDevice);
            }
        }

        private String Get_DeviceModeTypeInfo(Recorder Device_Info)
        {
            // Opens a fixed subkey of HKEY_LOCAL_MACHINE with the model type appended as the last
            // path part. A missing key is traced and gives an empty string. The value names are
            // scanned for an exact, case-sensitive match with "Setup Type", and that value's text
            // is returned, or an empty string when it is absent. The key is closed before
            // returning.
            String ModelType = Device_Info.NetInfo.m_strModelType;

            String KeyParam = @"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor" + @"\Samsung\" + ModelType;

            RegistryKey Temp_Key = Registry.LocalMachine.OpenSubKey(KeyParam);
                        
            if (Temp_Key == null)
            {
                Trace.WriteLine("regkey null");
                return "";
            }
            
            String[] ValueNameList = Temp_Key.GetValueNames();
            String SetupType = "";

            for (int i = 0; i < ValueNameList.Length; i++)
            {
                if (ValueNameList[i] == "Setup Type")
                {
                    Object rValue = Temp_Key.GetValue(ValueNameList[i]);

                    // A value that is present but null leaves SetupType empty.
                    if(rValue != null)
                        SetupType = rValue.ToString();
                }
            }

            Temp_Key.Close();

            return SetupType;
        }

        private void CallCreatedUrl(string setupType, Recorder deviceInfo)
        {
            String DeviceInfo = "";
        }

        void Context_Group_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The three items are tested with separate ifs on Selected. Item 0 opens a find form
            // wired to the group search only while the parent's FindObjectExist flag is false, and
            // setting that flag before Show keeps a second form from opening.
            if (m_parent.CustomAuxTreeview.Context_Group.Items[0].Selected)
            {
                if (!m_parent.FindObjectExist)
                {
                    m_parent.FindObjectExist = true;
                    Screen selectScreen = Screen.FromControl(m_parent);
                    FindObjectForm = new CommonMessageForms.FindForm(selectScreen, 0);
                    FindObjectForm.FindNode += new CommonMessageForms.FindForm.OnFind(NodeFindForm_FindNode_In_GROUP);
                    // Closing the form notifies the parent through Close_FindObjectFormStatus.
                    FindObjectForm.CloseForm += new CommonMessageForms.FindForm.OnClose(m_parent.Close_FindObjectFormStatus);
                    FindObjectForm.Show();
                }
            }
            if (m_parent.CustomAuxTreeview.Context_Group.Items[1].Selected)
            {
                // Items 1 and 2 expand the selected node's whole subtree or collapse just that
                // node.
                m_parent.CustomAuxTreeview.treeView.SelectedNode.ExpandAll();
            }
            if (m_parent.CustomAuxTreeview.Context_Group.Items[2].Selected)
            {
                m_parent.CustomAuxTreeview.treeView.SelectedNode.Collapse();
            }
        }

        // Ctrl+F 찾기
        // Find on Group찾기 이벤트 핸들러
        void NodeFindForm_FindNode_In_GROUP(bool IsDown, string text)
        {
            Screen selectScreen = Screen.FromControl(m_parent);
            // The not-found dialog is built up front but shown only when the search fails; a hit
            // moves focus back to the tree so the new selection shows.
            CommonMessageForms.OneBtnForm wForm = new CommonMessageForms.OneBtnForm(Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"),
                                                                                   CommonMessageForms.MSG_IMAGE_TYPE.MSG_ERROR,
                                                                                   selectScreen);
            wForm.TopMost = true;
            wForm.MessageText = Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

            // IsDown true picks the forward search, false the backward one.
            if (IsDown)
            {
                if (TreeNodeNextFind_In_GROUP(text))
                {
                    m_parent.CustomAuxTreeview.treeView.Focus();
                }
                else
                {
                    wForm.ShowDialog();
                }
            }
            else
            {
                if (TreeNodePrevFind_In_GROUP(text))
                {
                    m_parent.CustomAuxTreeview.treeView.Focus();
                }
                else
                {
                    wForm.ShowDialog();
                }
            }
        }
        // Find on Group찾기 다음 문자열 찾기 함수
        private bool TreeNodeNextFind_In_GROUP(string NodeText)
        {
            // Starts from the selected node, or the first root when none is selected, and tests
            // only nodes after it. Each step goes to the first child, else the next sibling, else
            // the parent's next sibling, else the grandparent's; a step that would reach a sibling
            // of a root (Level 0) ends the search instead, so it never leaves the current root's
            // subtree.
            TreeNode Selected_Node = new TreeNode();
            TreeNode Find_Node = new TreeNode();

            if (m_parent.CustomAuxTreeview.treeView.SelectedNode != null)
            {
                Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;
            }
            else		// 선택된 노드가 없으면 첫번째 선택
            {
                if (m_parent.CustomAuxTreeview.treeView.Nodes.Count > 0)
                {
                    Selected_Node = m_parent.CustomAuxTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // 다음노드 찾기
            if (Selected_Node.FirstNode != null)				// 하위 노드에 데이터를 먼저 검색
            {
                Find_Node = Selected_Node.FirstNode;
            }
            else if (Selected_Node.NextNode != null)
            {
                Find_Node = Selected_Node.NextNode;
            }
            else if (Selected_Node.Parent != null && Selected_Node.Parent.NextNode != null)
            {
                // 루트의 NextNode는 검색하지 않음
                if (Selected_Node.Parent.Level == 0)
                    Find_Node = null;
                else
                    Find_Node = Selected_Node.Parent.NextNode;
            }
            else if (Selected_Node.Parent != null && Selected_Node.Parent.Parent != null
                                                  && Selected_Node.Parent.Parent.NextNode != null)
            {
                if (Selected_Node.Parent.Parent.Level == 0)
                    Find_Node = null;
                else
                    Find_Node = Selected_Node.Parent.Parent.NextNode;
            }
            else // 최하위 폴더이면
            {
                Find_Node = null;
            }
            // Example: root R holds G1, with children A and B, and G2. From B there is no child
            // and no next sibling, and parent G1 is at Level 1 with next sibling G2, so G2 is
            // tested next; from G2 the parent is R at Level 0, so the search stops.
            while (Find_Node != null)
            {
                string SmallCapsForNode = Find_Node.Text.ToLower();
                NodeText = NodeText.ToLower();

                // Matching is a case-insensitive substring test through ToLower and IndexOf; an
                // empty search text gives IndexOf 0, so the first node tested matches.
                int Step = SmallCapsForNode.IndexOf(NodeText);

                if (!(Step < 0))
                {
                    m_parent.CustomAuxTreeview.treeView.SelectedNode = Find_Node;

                    return true;
                }

                if (Find_Node.FirstNode != null)
                {
                    Find_Node = Find_Node.FirstNode;
                }
                else if (Find_Node.NextNode != null)
                {
                    Find_Node = Find_Node.NextNode;
                }
                else if (Find_Node.Parent != null && Find_Node.Parent.NextNode != null)
                {
                    if (Find_Node.Parent.Level == 0)
                        Find_Node = null;
                    else
                        Find_Node = Find_Node.Parent.NextNode;
                }
                else if (Find_Node.Parent != null && Find_Node.Parent.Parent != null
                                                      && Find_Node.Parent.Parent.NextNode != null)
                {
                    if (Find_Node.Parent.Parent.Level == 0)
                        Find_Node = null;
                    else
                        Find_Node = Find_Node.Parent.Parent.NextNode;
                }
                else // 최하위 폴더이면
                {
                    Find_Node = null;
                }
            }

            return false;
        }
        // Find on Group찾기 이전 문자열 찾기 함수
        private bool TreeNodePrevFind_In_GROUP(string NodeText)
        {
            // Tests nodes before the selection. Each step goes to the previous sibling's last
            // child's last child, or the deepest of those that exists, else to the parent. A
            // previous sibling at Level 0, or a parent that is a root with another root before it,
            // ends the search, so it stays inside one root. Example: node C follows B, whose last
            // child B2 has last child B2a; from C the next tested node is B2a.
            TreeNode Selected_Node = new TreeNode();
            TreeNode Find_Node = new TreeNode();

            if (m_parent.CustomAuxTreeview.treeView.SelectedNode != null)
            {
                Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;
            }
            else        // 선택된 노드가 없으면 첫번째 선택
            {
                if (m_parent.CustomAuxTreeview.treeView.Nodes.Count > 0)
                {
                    Selected_Node = m_parent.CustomAuxTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            int CurLevel = Selected_Node.Level;
            // 이전 Node찾기
            if (Selected_Node.PrevNode != null)
            {
                if (Selected_Node.PrevNode.Level == 0)
                {
                    Find_Node = null;
                }
                else
                {
                    if (Selected_Node.PrevNode.LastNode != null && Selected_Node.PrevNode.LastNode.LastNode != null)
                        Find_Node = Selected_Node.PrevNode.LastNode.LastNode;
                    else
                    if (Selected_Node.PrevNode.LastNode != null)
                        Find_Node = Selected_Node.PrevNode.LastNode;
                    else
                        Find_Node = Selected_Node.PrevNode;
                }
            }
            else if (Selected_Node.Parent != null)
            {
                if (Selected_Node.Parent.PrevNode != null && Selected_Node.Parent.PrevNode.Level == 0)
                {
                    Find_Node = null;
                }
                else
                    Find_Node = Selected_Node.Parent;
            }
            else // 최하위 폴더 이면
            {
                Find_Node = null;
            }

            while (Find_Node != null)
            {
                string SmallCapsForNode = Find_Node.Text.ToLower();
                NodeText = NodeText.ToLower();

                int Step = SmallCapsForNode.IndexOf(NodeText);

                if (!(Step < 0))
                {
                    m_parent.CustomAuxTreeview.treeView.SelectedNode = Find_Node;

                    return true;
                }

                if (Find_Node.PrevNode != null)
                {
                    if (Find_Node.PrevNode.Level == 0)
                    {
                        Find_Node = null;
                    }
                    else
                    {
                        if (Find_Node.PrevNode.LastNode != null && Find_Node.PrevNode.LastNode.LastNode != null)
                            Find_Node = Find_Node.PrevNode.LastNode.LastNode;
                        else
                        if (Find_Node.PrevNode.LastNode != null)
                            Find_Node = Find_Node.PrevNode.LastNode;
                        else
                            Find_Node = Find_Node.PrevNode;
                    }
                }
                else if (Find_Node.Parent != null)
                {
                    if (Find_Node.Parent.PrevNode != null && Find_Node.Parent.PrevNode.Level == 0)
                    {
                        Find_Node = null;
                    }
                    else
                        Find_Node = Find_Node.Parent;
                }
                else // 최하위 폴더 이면
                {
                    Find_Node = null;
                }
            }

            return false;
        }

        void Context_Camera_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            uint nScreenID = 0;

            XScreenCtrl.XScreen[] wScreens = null;

            List<XScreenCtrl.XScreen> wScreensTemp = m_parent.m_lstScreen;
            // The whole handler runs inside the lock on the screen list, so the tile and media
            // calls below are made while the lock is held.
            lock (wScreensTemp)
            {
                wScreens = m_parent.m_lstScreen.ToArray();
                foreach (XScreenCtrl.XScreen item in wScreens)
                {
                    if (item.bSelectedScreen)
                    {
                        nScreenID = item.nScreenID;
                        break;
                    }
                }

                if (nScreenID == 0)
                {
                    nScreenID = 1;
                }

                // 해당 카메라 타일 찾기           
                if (m_nFind_Tile >= 0 && m_parent.CustomAuxTreeview.Context_Camera.Items[m_nFind_Tile].Selected)
                {
                    CommonLib.Control.TileStatus target = null;

                    // In LIVE_0 the tile search starts at the selected screen and wraps to the
                    // earlier ones: with four screens and ID 3 it tries wScreens[2], wScreens[3],
                    // then wScreens[0], wScreens[1], stopping at the first hit. Other modes search
                    // only the first screen.
                    if (m_parent.ParentMan_Type == MAN_TYPE.LIVE_0)
                    {
                        for (int i = (int)(nScreenID - 1); i < wScreens.Length; i++)
                        {
                            // The selected node's Name is parsed once per screen tried; a Name
                            // that is not a Guid throws FormatException, which nothing here
                            // catches.
                            target = wScreens[i].FindTile(Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name));
                            if (target != null)
                                break;
                        }
                        if (target == null)
                        {
                            for (int i = 0; i < (int)(nScreenID - 1); i++)
                            {
                                target = wScreens[i].FindTile(Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name));
                                if (target != null)
                                    break;
                            }
                        }
                    }
                    else
                    {
                        target = wScreens[0].FindTile(Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name));
                    }
                }
                #region [DYNAMIC TEST MODE 2012.05.25]
                // 해당 카메라 타일에 추가.
                else if (m_nAdd_Video >= 0 && m_parent.CustomAuxTreeview.Context_Camera.Items[m_nAdd_Video].Selected)
                {
                    // A single SENS_VIDEO request for the selected camera opens in an empty tile
                    // of the selected screen when one exists, otherwise in that screen's selected
                    // tile.
                    List<CommonLib.Control.MediaReq> wListReq = new List<MediaReq>();

                    MediaReq wReq = new MediaReq();
                    wReq.Uuid = Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name);
                    wReq.m_nStreamType = STREAM_TYPE.SENS_VIDEO;
                    wListReq.Add(wReq);

                    if (wScreens[nScreenID - 1].Is_EmptyTileExist())
                    {
                        wScreens[nScreenID - 1].MediaOpen_FromEmptyTile(ref wListReq, false, false);
                    }
                    else
                    {
                        wScreens[nScreenID - 1].MediaOpen_FromSelectedTile(ref wListReq);
                    }
                }
                // 해당 카메라 타일 제거.
                else if (m_nRemove_Tile >= 0 && m_parent.CustomAuxTreeview.Context_Camera.Items[m_nRemove_Tile].Selected)
                {
                    // Removal closes the camera on every screen, not only the selected one.
                    for (int i = 0; i < wScreens.Length; i++)
                    {
                        wScreens[i].MediaClose_WithCamUID(Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name));
                    }
                }
                #endregion [DYNAMIC TEST MODE 2012.05.25]
                else if (m_nPropertie >= 0 && m_parent.CustomAuxTreeview.Context_Camera.Items[m_nPropertie].Selected)
                {
                    Guid nDeviceUid = Guid.Parse(m_parent.CustomAuxTreeview.treeView.SelectedNode.Name);

                    // Same fallback as the device menu: an ID past the end of the array uses the
                    // first screen.
                    if (nScreenID > wScreens.Length)
                        wScreens[0].CameraPropertie(nDeviceUid);
                    else
                        wScreens[nScreenID - 1].CameraPropertie(nDeviceUid);
                }
            }
        }
        void COLOR_item_Click(object sender, EventArgs e)
        {
            TreeNode Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;

            if (Selected_Node != null)
            {
                // The selected node's Name must be a Guid string, as AddUnitNode makes it, or
                // Guid.Parse throws FormatException.
                Guid uid = Guid.Parse(Selected_Node.Name);
                // The color item sends mode 0, BW sends 1 and AUTO 2; the all-camera items further
                // down use the same numbers.
                Req_DayNightCtrl(uid, 0);
            }
        }
        void BW_item_Click(object sender, EventArgs e)
        {
            TreeNode Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;

            if (Selected_Node != null)
            {
                Guid uid = Guid.Parse(Selected_Node.Name);
                Req_DayNightCtrl(uid, 1);
            }
        }
        void AUTO_item_Click(object sender, EventArgs e)
        {
            TreeNode Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;

            if (Selected_Node != null)
            {
                Guid uid = Guid.Parse(Selected_Node.Name);
                Req_DayNightCtrl(uid, 2);
            }
        }
        private void Req_DayNightCtrl(Guid nUid, int nMode)
        {
            // Wraps one DayNightCtrl with the target Uuid and mode in a Day_Night_Ctrl_Set
            // request; each call sends one request.
            RequestObj wRequest = new RequestObj();
            DayNightCtrl Camera = new DayNightCtrl();
            wRequest.m_nCommand = REQ_TYPE.Day_Night_Ctrl_Set;
            Camera.Uuid = nUid;
            Camera.m_nMode = nMode;

            wRequest.m_lstData.Add(Camera);
            m_parent.Request(wRequest);
        }

        void Context_AlarmOut_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            TreeNode Selected_Node;
            // 해당 AUX를 ON
            if (m_parent.CustomAuxTreeview.Context_AlarmOut.Items[0].Selected)
            {
                Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;
                if (Selected_Node != null)
                {
                    // The request is built only when the node type's integer value equals 0x111.
                    // The AUX index comes from the node's Name, so "05" from Add_AuxNodes sends 5,
                    // and the target Uuid comes from the parent node's Name, the camera under
                    // which Add_AuxNodes placed the AUX node.
                    if ((int)((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == 0x111)
                    {
                        ExtAuxCtrl ExtAuxInfo = new ExtAuxCtrl();
                        ExtAuxCtrl.ListItem wListItem = new ExtAuxCtrl.ListItem();
                        wListItem.m_nIndex = uint.Parse(Selected_Node.Name);
                        // Status 1 with type 1 here, status 2 in the OFF branch; everything else
                        // in the two branches is the same.
                        wListItem.m_nStatus = 1;
                        wListItem.m_nType = 1;

                        ExtAuxInfo.m_lstItem.Add(wListItem);
                        ExtAuxInfo.Uuid = Guid.Parse(Selected_Node.Parent.Name);

                        RequestObj wRequest = new RequestObj();
                        wRequest.m_nCommand = REQ_TYPE.AUX_Control_Set;
                        wRequest.m_lstData.Add(ExtAuxInfo);

                        m_parent.Request(wRequest);
                    }
                }
            }
            // 해당 AUX를 OFF
            else if (m_parent.CustomAuxTreeview.Context_AlarmOut.Items[1].Selected)
            {
                Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;
                if (Selected_Node != null)
                {
                    if ((int)((CommonCustomControlLib.CustomTreeView.NodeInfo)Selected_Node.Tag).NodeType == 0x111)
                    {
                        ExtAuxCtrl ExtAuxInfo = new ExtAuxCtrl();
                        ExtAuxCtrl.ListItem wListItem = new ExtAuxCtrl.ListItem();
                        wListItem.m_nIndex = uint.Parse(Selected_Node.Name);
                        wListItem.m_nStatus = 2;
                        wListItem.m_nType = 1;

                        ExtAuxInfo.m_lstItem.Add(wListItem);
                        ExtAuxInfo.Uuid = Guid.Parse(Selected_Node.Parent.Name);

                        RequestObj wRequest = new RequestObj();
                        wRequest.m_nCommand = REQ_TYPE.AUX_Control_Set;
                        wRequest.m_lstData.Add(ExtAuxInfo);

                        m_parent.Request(wRequest);
                    }
                }
            }
        }
        void Context_Ground_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        void COLOR_ALL_item_Click(object sender, EventArgs e)
        {
            // The all-camera items send Guid.Empty as the Uuid, with the same mode numbers as the
            // single-camera items.
            Req_DayNightCtrl(Guid.Empty, 0);
        }
        void BW_ALL_item_Click(object sender, EventArgs e)
        {
            Req_DayNightCtrl(Guid.Empty, 1);
        }
        void AUTO_ALL_item_Click(object sender, EventArgs e)
        {
            Req_DayNightCtrl(Guid.Empty, 2);
        }

        private void Req_AuxAllCtrl(TreeNodeCollection Nodes, uint Idx, int nstatus)
        {
            // Walks the tree depth-first and sends one AUX_Control_Set per IP or PTZ camera node
            // that has children, carrying the camera's Uuid, the AUX index and the status. It does
            // not descend into a camera, while other nodes with children are recursed into.
            // Example: two root devices with three and two cameras, each with AUX children, send
            // five requests; cameras with no child nodes send none.
            for (int i = 0; i < Nodes.Count; i++)
            {
                CommonCustomControlLib.CustomTreeView.NodeInfo wNodeInfo =
                    (CommonCustomControlLib.CustomTreeView.NodeInfo)Nodes[i].Tag;

                if (
                    (wNodeInfo.NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.IPCAMERA ||
                     wNodeInfo.NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.PTZCAMERA) &&
                    Nodes[i].Nodes != null && Nodes[i].Nodes.Count > 0)
                {
                    ExtAuxCtrl ExtAuxInfo = new ExtAuxCtrl();
                    ExtAuxCtrl.ListItem wListItem = new ExtAuxCtrl.ListItem();
                    // Idx is the configured AUX number taken from the menu item's Name, sent
                    // unchanged to each camera.
                    wListItem.m_nIndex = Idx;
                    wListItem.m_nStatus = nstatus;
                    wListItem.m_nType = 1;

                    ExtAuxInfo.m_lstItem.Add(wListItem);

                    // Camera node Names are Uuid strings from AddUnitNode; any other Name would
                    // make Guid.Parse throw and stop the walk part way.
                    ExtAuxInfo.Uuid = Guid.Parse(Nodes[i].Name);

                    RequestObj wRequest = new RequestObj();
                    wRequest.m_nCommand = REQ_TYPE.AUX_Control_Set;
                    wRequest.m_lstData.Add(ExtAuxInfo);

                    m_parent.Request(wRequest);
                }
                else if (Nodes[i].Nodes != null && Nodes[i].Nodes.Count > 0)
                {
                    Req_AuxAllCtrl(Nodes[i].Nodes, Idx, nstatus);
                }
            }
        }

        // Ctrl+F 찾기
        // Find찾기 이벤트 핸들러
        void NodeFindForm_FindNode_ALL(bool IsDown, string text)
        {
            // Same as the group handler but uses the unrestricted searches, which can move into
            // the next or previous root.
            Screen selectScreen = Screen.FromControl(m_parent);
            CommonMessageForms.OneBtnForm wForm = new CommonMessageForms.OneBtnForm(Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"),
                                                                                   CommonMessageForms.MSG_IMAGE_TYPE.MSG_ERROR,
                                                                                   selectScreen);
            wForm.TopMost = true;
            wForm.MessageText = Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");

            if (IsDown)
            {
                if (TreeNodeNextFindAll(text))
                {
                    m_parent.CustomAuxTreeview.treeView.Focus();
                }
                else
                {
                    wForm.ShowDialog();
                }
            }
            else
            {
                if (TreeNodePrevFindAll(text))
                {
                    m_parent.CustomAuxTreeview.treeView.Focus();
                }
                else
                {
                    wForm.ShowDialog();
                }
            }
        }
        // Find찾기 다음 문자열 찾기 함수
        private bool TreeNodeNextFindAll(string NodeText)
        {
            // Same stepping as the group search without the Level 0 checks, climbing at most to
            // the grandparent's next sibling. Example: from B, the last child of root R1, the next
            // node tested is R1's next root R2.
            TreeNode Selected_Node = new TreeNode();
            TreeNode Find_Node = new TreeNode();

            if (m_parent.CustomAuxTreeview.treeView.SelectedNode != null)
            {
                Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;
            }
            else        // 선택된 노드가 없으면 첫번째 선택
            {
                if (m_parent.CustomAuxTreeview.treeView.Nodes.Count > 0)
                {
                    Selected_Node = m_parent.CustomAuxTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // 다음노드 찾기
            if (Selected_Node.FirstNode != null)                // 하위 노드에 데이터를 먼저 검색
            {
                Find_Node = Selected_Node.FirstNode;
            }
            else if (Selected_Node.NextNode != null)
            {
                Find_Node = Selected_Node.NextNode;
            }
            else if (Selected_Node.Parent != null && Selected_Node.Parent.NextNode != null)
            {
                Find_Node = Selected_Node.Parent.NextNode;
            }
            else if (Selected_Node.Parent != null && Selected_Node.Parent.Parent != null
                                                  && Selected_Node.Parent.Parent.NextNode != null)
            {
                Find_Node = Selected_Node.Parent.Parent.NextNode;
            }
            else // 최하위 폴더이면
            {
                Find_Node = null;
            }

            while (Find_Node != null)
            {
                string SmallCapsForNode = Find_Node.Text.ToLower();
                NodeText = NodeText.ToLower();

                int Step = SmallCapsForNode.IndexOf(NodeText);

                if (!(Step < 0))
                {
                    m_parent.CustomAuxTreeview.treeView.SelectedNode = Find_Node;
                    return true;
                }

                if (Find_Node.FirstNode != null)
                {
                    Find_Node = Find_Node.FirstNode;
                }
                else if (Find_Node.NextNode != null)
                {
                    Find_Node = Find_Node.NextNode;
                }
                else if (Find_Node.Parent != null && Find_Node.Parent.NextNode != null)
                {
                    Find_Node = Find_Node.Parent.NextNode;
                }
                else if (Find_Node.Parent != null && Find_Node.Parent.Parent != null
                                                      && Find_Node.Parent.Parent.NextNode != null)
                {
                    Find_Node = Find_Node.Parent.Parent.NextNode;
                }
                else // 최하위 폴더이면
                {
                    Find_Node = null;
                }
            }

            return false;
        }
        // Find찾기 이전 문자열 찾기 함수
        private bool TreeNodePrevFindAll(string NodeText)
        {
            // Backward counterpart without the Level 0 checks: the previous sibling's deepest last
            // descendant up to two levels down, else the parent. Example: from root R2, after R1
            // whose last child A has last child A2, the next node tested is A2.
            TreeNode Selected_Node = new TreeNode();
            TreeNode Find_Node = new TreeNode();

            if (m_parent.CustomAuxTreeview.treeView.SelectedNode != null)
            {
                Selected_Node = m_parent.CustomAuxTreeview.treeView.SelectedNode;
            }
            else        // 선택된 노드가 없으면 첫번째 선택
            {
                if (m_parent.CustomAuxTreeview.treeView.Nodes.Count > 0)
                {
                    Selected_Node = m_parent.CustomAuxTreeview.treeView.Nodes[0];
                }
                else
                    return false;
            }

            // 이전 Node찾기
            if (Selected_Node.PrevNode != null)
            {
                if (Selected_Node.PrevNode.LastNode != null && Selected_Node.PrevNode.LastNode.LastNode != null)
                    Find_Node = Selected_Node.PrevNode.LastNode.LastNode;
                else
                if (Selected_Node.PrevNode.LastNode != null)
                    Find_Node = Selected_Node.PrevNode.LastNode;
                else
                    Find_Node = Selected_Node.PrevNode;
            }
            else if (Selected_Node.Parent != null)
            {
                Find_Node = Selected_Node.Parent;
            }
            else // 최하위 폴더 이면
            {
                Find_Node = null;
            }

            while (Find_Node != null)
            {
                string SmallCapsForNode = Find_Node.Text.ToLower();
                NodeText = NodeText.ToLower();

                int Step = SmallCapsForNode.IndexOf(NodeText);

                if (!(Step < 0))
                {
                    m_parent.CustomAuxTreeview.treeView.SelectedNode = Find_Node;

                    return true;
                }

                if (Find_Node.PrevNode != null)
                {
                    if (Find_Node.PrevNode.LastNode != null && Find_Node.PrevNode.LastNode.LastNode != null)
                        Find_Node = Find_Node.PrevNode.LastNode.LastNode;
                    else
                    if (Find_Node.PrevNode.LastNode != null)
                        Find_Node = Find_Node.PrevNode.LastNode;
                    else
                        Find_Node = Find_Node.PrevNode;
                }
                else if (Find_Node.Parent != null)
                {
                    Find_Node = Find_Node.Parent;
                }
                else // 최하위 폴더 이면
                {
                    Find_Node = null;
                }
            }

            return false;
        }

        #region Sort 관련 함수

        private void SortbyName()
        {
            // TreeView.Sort orders every level with the view's comparer, by text when none is set,
            // and the size is then recalculated for the new layout.
            m_parent.CustomAuxTreeview.treeView.Sort();

            m_parent.CustomAuxTreeview.ChangeTreeSize();
        }
        private void SortbyType(TreeNodeCollection sendNodes)
        {
            // 트리속성을 UnSorted로 변경
            m_parent.CustomAuxTreeview.treeView.Sorted = false;

            // Sorted is turned off first so the view does not re-sort the rebuilt collections by
            // text. Children are sorted before their own collection is rebuilt, and the rebuild
            // waits for the last index so every child has been visited first.
            for (int i = 0; i < sendNodes.Count; i++)
            {
                if (sendNodes[i].Nodes.Count > 0)
                {
                    SortbyType(sendNodes[i].Nodes);
                }
                // 트리의 Node타입에 따른 정렬처리
                if (i == sendNodes.Count - 1)
                {
                    // The rebuild clones each node into a new array in seven passes: GROUP,
                    // DEVICE, IPCAMERA, PTZCAMERA, CAMERA, SENSOR, AUXOUT, keeping the original
                    // order within a type. Example: [camera X, group G, device D] becomes [G, D,
                    // X]. Clone copies the already sorted children, and the clones replace the
                    // originals, so any saved TreeNode reference then points at a removed node.
                    TreeNode[] wTreeNodeList = new TreeNode[sendNodes.Count];
                    int cnt = 0;
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.GROUP)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.DEVICE)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.IPCAMERA)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.PTZCAMERA)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.CAMERA)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.SENSOR)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeType == CommonCustomControlLib.CustomTreeView.NODETYPE.AUXOUT)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    // 정렬된 배열 Clear
                    sendNodes.Clear();

                    // 정렬된 배열 대입
                    sendNodes.AddRange(wTreeNodeList);
                }
            }
            // ChangeTreeSize runs at the end of every recursive call, once per collection visited.
            m_parent.CustomAuxTreeview.ChangeTreeSize();
        }
        // 접속상태 (연결, 녹화, 모션, 접속해제)
        private void SortbyConnected(TreeNodeCollection sendNodes)
        {
            // 트리속성을 UnSorted로 변경
            m_parent.CustomAuxTreeview.treeView.Sorted = false;

            for (int i = 0; i < sendNodes.Count; i++)
            {
                if (sendNodes[i].Nodes.Count > 0)
                {
                    SortbyConnected(sendNodes[i].Nodes);
                }
                // 트리의 Node타입에 따른 정렬처리
                if (i == sendNodes.Count - 1)
                {
                    // Same rebuild keyed on NodeStatus, in the order NONE, RECORD, MOTION,
                    // CONNECT, DISABLE.
                    TreeNode[] wTreeNodeList = new TreeNode[sendNodes.Count];
                    int cnt = 0;
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.NONE)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.RECORD)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.MOTION)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.CONNECT)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    for (int j = 0; j < sendNodes.Count; j++)
                    {
                        if (((CommonCustomControlLib.CustomTreeView.NodeInfo)sendNodes[j].Tag).NodeStatus == CommonCustomControlLib.CustomTreeView.NODESTATUS.DISABLE)
                        {
                            wTreeNodeList[cnt] = (TreeNode)sendNodes[j].Clone();
                            cnt++;
                        }
                    }
                    // 정렬된 배열 Clear
                    sendNodes.Clear();

                    // 정렬된 배열 대입
                    sendNodes.AddRange(wTreeNodeList);
                }
            }

            m_parent.CustomAuxTreeview.ChangeTreeSize();
        }

        #endregion Sort 관련 함수

        void CustomAuxTreeview_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+F opens one find form for the whole tree, guarded by the parent's
            // FindObjectExist flag like the group menu's find item.
            if (e.Control && e.KeyCode == Keys.F)
            {
                if (!m_parent.FindObjectExist)
                {
                    m_parent.FindObjectExist = true;
                    Screen selectScreen = Screen.FromControl(m_parent);
                    FindObjectForm = new CommonMessageForms.FindForm(selectScreen, 0);
                    FindObjectForm.FindNode += new CommonMessageForms.FindForm.OnFind(NodeFindForm_FindNode_ALL);
                    FindObjectForm.CloseForm += new CommonMessageForms.FindForm.OnClose(m_parent.Close_FindObjectFormStatus);
                    FindObjectForm.Show();
                }
            }
        }
#endregion
    }
}
