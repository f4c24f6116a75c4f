/*
 * Keeps a device tree view, owned by the parent menu component, in step with the devices the
 * manager reports. Device-status events and a full-configuration reply each lead to a monitoring
 * request through the parent. The monitoring reply then clears the tree and rebuilds one node per
 * device, marked connected or disconnected. Manager replies may arrive off the UI thread and are
 * re-run on it before any control is touched. A warning or notice box can be shown on the parent's
 * screen for a single device's state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLib;
using CommonCustomControlLib.CustomTreeView;
using CommonMessageForms;

namespace CommonModuleLib
{
    public class BitTreeCtrl : Control
    {
        /// <summary>
        /// Parent that owns the tree view being rebuilt and the Request channel to the manager; the
        /// methods here reach both only through it.
        /// </summary>
        private MenuComponent m_parent;

        # region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        
        /********* Constructor *********/
        public BitTreeCtrl( MenuComponent parent )
        {
            m_parent = parent;
        }


        //////////////////////////////////////////////////////////////////////////
        // Manager Response Message Handler
        public int OnResponse(RequestObj ResObj)
        {
            // Replies can come from a non-UI thread. Invoke runs this same method synchronously on
            // the control's thread, so the tree is only changed there, and the early return stops
            // a second pass on the calling thread.
            if (InvokeRequired == true)
            {
                IManager.DeleOnResponse preOnResponseFunc = OnResponse;

                Invoke(preOnResponseFunc, new object[] { ResObj });

                return 0;
            }

            int DeviceState = 0;
            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE:
                    // A full-configuration reply only serves as a cue: it is answered by asking
                    // for the monitoring sub-view, whose reply rebuilds the tree in the branch
                    // below.
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_GET_ALL)
                    {
                        RequestObj tempObj = new RequestObj();
                        tempObj.m_nCommand = REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE;
                        tempObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_GET_DEVICE_INFO_MONITORING;
                        m_parent.Request(tempObj);
                    }
                    else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_GET_DEVICE_INFO_MONITORING)
                    {
                        // Clearing first leaves only the devices in this reply and avoids
                        // duplicate keys left from an earlier rebuild.
                        m_parent.m_BitTree.treeView.Nodes.Clear();
                        AddTreeNode(ResObj.m_lstData);
                    }
                    break;
            };

            // Runs after every reply, including commands not handled above, so the tree is resized
            // and redrawn each time.
            m_parent.m_BitTree.ChangeTreeSize();
            m_parent.m_BitTree.treeView.Invalidate();

            return 0;
        }

        public int OnEvent(EventObj EvtObj)
        {
            RequestObj ReqObj = new RequestObj();

            // Camera recovery, camera bit failure, system status and backup muxer status all send
            // the same monitoring request, so each of them refreshes the whole tree. Disk bit
            // status and any other event change nothing.
            switch(EvtObj.m_nCommand)
            {
                case EVENT_TYPE.EVENT_CAM_RECOVERY:
                    {
                        // Request for Bit tree ui.
                        ReqObj.m_nCommand = REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE;
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_GET_DEVICE_INFO_MONITORING;
                        m_parent.Request(ReqObj);
                    }
                    break;
                case EVENT_TYPE.EVENT_CAM_BIT_FAIL_STATUS:
                    {
                        // Request for Bit tree ui.
                        ReqObj.m_nCommand = REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE;
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_GET_DEVICE_INFO_MONITORING;
                        m_parent.Request(ReqObj);
                    }
                    break;
                case EVENT_TYPE.EVENT_DISK_BIT_STATUS:
                    {
                    }
                    break;
                case EVENT_TYPE.EVENT_SYSTEM_STATUS:
                    {
                        ReqObj.m_nCommand = REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE;
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_GET_DEVICE_INFO_MONITORING;
                        m_parent.Request(ReqObj);
                    }
                    break;
                case EVENT_TYPE.EVENT_BACKUP_MUXER_STATUS:
                    {
                        // Request for Bit tree ui.
                        ReqObj.m_nCommand = REQ_TYPE.REQ_GET_DEVICE_INFO_CONFIGURE;
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_GET_DEVICE_INFO_MONITORING;
                        m_parent.Request(ReqObj);
                    }
                    break;
            }
          
           return 0;
        }



        /// <summary>
        /// One node a device of the monitoring reply, named by its Uuid and showing its name and
        /// address; its status is the node's.
        /// </summary>
        private void AddTreeNode(List<BaseObj> Objectlist)
        {
            foreach (BaseUnit device in Objectlist.FindAll(obj => obj is BaseUnit))
            {
                TreeNode node = m_parent.m_BitTree.treeView.Nodes.Add(device.Uuid.ToString(), string.Format("{0}({1})", device.Name, device.PeerAddress));
                // Only the CONNECTED flag is tested. A status holding that bit alongside others
                // still counts as connected, and any status without it, zero included, counts as
                // disconnected.
                node.Tag = new NodeInfo { UID = device.Uuid.ToString(), NodeType = NODETYPE.DEVICE, NodeStatus = (device.Status & ENTITY_STATUS.CONNECTED) != 0 ? NODESTATUS.CONNECT : NODESTATUS.DISCONNECT };
            }
        }

        private void UpdateBitDevice(List<BaseObj> Objectlist)
        {
            string DeviceName = "";
            int DevieceStatus = 0 ;  //1:normal , 0: error

            m_parent.m_BitTree.treeView.Invalidate();

            ShowBitMessage(DeviceName, DevieceStatus);
        }
        # endregion

        ///////////////////
        // PRIVATE METHODS

        # region PRIVATE METHODS

        private void ShowBitMessage(string DeviceName, int DeviceStatus)
        {
            // 운용프로그램이 실행될 때마다 오류메시지가 발생 면서
            // 입력된 DeviceName 이 어떠한 경우에도 "" 로 들어오기에 return;
            if (DeviceName == "")
                return;

            // 모니터가 여러대 사용중일 경우 부모 컨트롤이 위치하는 스크린에 메세지 박스 출력을 위한 코드
            Screen scr = Screen.FromControl(m_parent);

            // The title comes from the language table, so it follows the chosen UI language while
            // the body text below stays fixed Korean.
            OneBtnForm  msgBox = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.MSG_WARNING, scr);

            if (DeviceStatus == 0)
            {
                msgBox.MessageText = "경고 : " + DeviceName + " 장비에 이상이 발생하였습니다." + "\n" + "일시 : " + DateTime.Now.ToString();
            }
            else if (DeviceStatus == 1)
            {
                msgBox.MessageText = "알림 : " + DeviceName + " 장비가 정상으로 동작합니다." + "\n" + "일시 : " + DateTime.Now.ToString();
            }

            // Show is modeless, so the caller is not blocked and several boxes may be open at
            // once.
            msgBox.Show();
        }


        # endregion
    }
}
