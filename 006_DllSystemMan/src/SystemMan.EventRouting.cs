/*
 * Routes each event that reaches the system manager. OnEvent first writes a debug trace of the
 * event, then dispatches it by command to one of three places: a dedicated Evt_ handler, the media
 * provider, or OnEventEx with an explicit list of the manager types that should receive it. Many
 * branches also check CommUtil.GetModelType, so the same event is handled differently on center,
 * manager, manager-lite, AP and master-viewer builds. RequestEx and OnResponseEx form a round
 * trip: RequestEx pushes this manager's type onto the request before handing it on, and
 * OnResponseEx pops that type to find the sink for the reply. OnMedia passes media objects
 * straight to the same media provider used for media events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonMessageForms;

using CabLib;
using CommonCustomControlLib;

using LogLib;

namespace DllSystemMan
{
    public partial class SystemMan : BaseFormMan
    {
        /// <summary>
        /// Works in two passes over the command: the first switch only writes a trace line, and the
        /// second picks the handler whose return value becomes the result. Branches that only send
        /// requests or marshal to the UI thread return 0 themselves. Commands with no case of their
        /// own end in OnEventEx with a null list.
        /// </summary>
        public override int OnEvent(EventObj EvtObj)
        {
            EVENT_TYPE eType = EvtObj.m_nCommand;

            switch (eType)
            {
                case EVENT_TYPE.EVT_LOG:
                    {
                        // The first data item is formatted as a Log only when its runtime type is
                        // exactly Log; a derived type fails this GetType comparison. Otherwise the
                        // else branch prints just the command, sub-command and event UID.
                        if (EvtObj.m_lstData.Count > 0 && EvtObj.m_lstData[0].GetType() == typeof(Log))
                        {
                            Log log = (Log)EvtObj.m_lstData[0];
                            LogManager.OutputDebugString(5, this, string.Format("[EVT] [CMD({0}/{1}),UID({2}),DevUID({3})] : Type({4}) / LogID({5}) / Status({6}) / Msg({7})",
                                EvtObj.m_nCommand, EvtObj.m_nSubCommand, log.Uuid, log.m_DeviceUuid, log.m_nType, log.m_nLogID, log.m_nStatus, log.m_strLogMsg), SUB_LOG_TYPE.SLT_SYSTEMMAN);
                        }
                        else
                            LogManager.OutputDebugString(5, this, string.Format("[EVT] [CMD({0}/{1}),UID({2})]",
                                EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid.ToString()), SUB_LOG_TYPE.SLT_SYSTEMMAN);
                    }
                    break;

                case EVENT_TYPE.EVT_DEVICE_IP_SCAN:
                    // Takes the first data item as a DeviceIpScan and logs its model type, model
                    // name, MAC address and IP address at level 7.
                    DeviceIpScan ipscan = (DeviceIpScan)EvtObj.m_lstData[0];
                    LogManager.OutputDebugString(7, this, string.Format("[EVT] [CMD({0}/{1})] : {2} / {3} / {4} / {5}",
                                EvtObj.m_nCommand, EvtObj.m_nSubCommand, ipscan.m_strModelType, ipscan.m_strModelName, ipscan.m_strMACAddress, ipscan.m_strIPAddress), SUB_LOG_TYPE.SLT_SYSTEMMAN);
                    break;

                case EVENT_TYPE.EVT_STREAM_PLAY_FORWARD:
                    // Forward-play events are traced at level 1 instead of the level 7 used by the
                    // default branch, with the same fields.
                    LogManager.OutputDebugString(1, this, string.Format("[EVT] [CMD({0}/{1}),UID({2}),PARAM({3})]", EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid.ToString(), EvtObj.m_nParam), SUB_LOG_TYPE.SLT_SYSTEMMAN);
                    break;

                default:
                    LogManager.OutputDebugString(7, this, string.Format("[EVT] [CMD({0}/{1}),UID({2}),PARAM({3})]", EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid.ToString(), EvtObj.m_nParam), SUB_LOG_TYPE.SLT_SYSTEMMAN);
                    break;
            }

            eType = EvtObj.m_nCommand;
            switch (eType)
            {
                case EVENT_TYPE.EVT_DATABASE_ADD:
                    return Evt_AddObject(EvtObj);

                case EVENT_TYPE.EVT_DATABASE_UPDATE:
                    return Evt_UpdateObject(EvtObj);

                case EVENT_TYPE.EVT_DATABASE_DELETE:
                    return Evt_DeleteObject(EvtObj);

                case EVENT_TYPE.EVT_STREAM_CONNECT:
                    return Evt_DeviceConnect(EvtObj);

                case EVENT_TYPE.EVT_DEVICE_IP_SCAN:
                case EVENT_TYPE.EVT_DEVICE_IP_SCAN_END:
                    // Scan results and the scan-end event go to APS on a manager build and to VMC
                    // on every other model, so exactly one manager type receives each of them.
                    switch (CommonLib.CommUtil.GetModelType())
                    {
                        case MODEL_TYPE.MDL_MANAGER:
                            return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_APS }));
                        default:
                            return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_VMC }));
                    }

                case EVENT_TYPE.EVT_STREAM_DISCONNECT:
                    return Evt_DeviceDisConnect(EvtObj);

                case EVENT_TYPE.EVT_DEVICE_RECORD_START:
                case EVENT_TYPE.EVT_DEVICE_RECORD_END:
                    return Evt_DeviceRecord(EvtObj);

                case EVENT_TYPE.EVT_MEDIA:
                case EVENT_TYPE.EVT_MEDIA_START:
                case EVENT_TYPE.EVT_MEDIA_STOP:
                case EVENT_TYPE.EVT_MEDIA_PAUSE:
                case EVENT_TYPE.EVT_MEDIA_RESUME:
                    // All five media commands skip OnEventEx and are handled entirely by the media
                    // provider.
                    return m_MedProvider.Evt_MediaEvent(EvtObj);

                case EVENT_TYPE.EVT_SYSTEM:
                    // System events are broadcast to eight managers; the motion start and end
                    // cases below use the same list.
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_VM, MAN_TYPE.MAN_CONNTROL, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_SAS, MAN_TYPE.MAN_PROJECT_MANAGER, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_THM }));

                case EVENT_TYPE.EVT_EVENT_VIDEO_LOSS_START:
                case EVENT_TYPE.EVT_EVENT_VIDEO_LOSS_END:
                    return Evt_VideoLoss(EvtObj);

                case EVENT_TYPE.EVT_EVENT_ALARM_OUT_START:
                case EVENT_TYPE.EVT_EVENT_ALARM_OUT_END:
                    return Evt_AlarmOut(EvtObj);

                case EVENT_TYPE.EVT_EVENT_MOTION_START:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_VM, MAN_TYPE.MAN_CONNTROL, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_SAS, MAN_TYPE.MAN_PROJECT_MANAGER, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_THM }));

                case EVENT_TYPE.EVT_EVENT_MOTION_END:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_VM, MAN_TYPE.MAN_CONNTROL, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_SAS, MAN_TYPE.MAN_PROJECT_MANAGER, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_THM }));

                case EVENT_TYPE.EVT_EVENT_ALARM_IN_START:
                    // Alarm-in start and end and power-mode events go to a shorter list than
                    // motion events: VM, CONNTROL and SAS are left out.
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_PROJECT_MANAGER, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_THM }));

                case EVENT_TYPE.EVT_EVENT_ALARM_IN_END:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_PROJECT_MANAGER, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_THM }));

                case EVENT_TYPE.EVT_POWERMODE:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_PROJECT_MANAGER, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_THM }));

                case EVENT_TYPE.EVT_LOG:
                    return Evt_Log(EvtObj);

                case EVENT_TYPE.EVT_CLOSE:
                    // On a manager build, a close event does not log out. The status is set back
                    // to running and APS is notified. User-info requests are then sent to NET and
                    // to CONN. Finally the data center is emptied and refilled by LoadLocalDB.
                    if (CommonLib.CommUtil.GetModelType() == MODEL_TYPE.MDL_MANAGER)
                    {
                        m_nStatus = SERVICE_STATUS.SRV_RUNNING;

                        List<MAN_TYPE> arrManMV = new List<MAN_TYPE>();
                        arrManMV.Add(MAN_TYPE.MAN_APS);

                        OnEventEx(EvtObj, arrManMV);

                        RequestObj reqPERIPMV = new RequestObj(REQ_TYPE.REQ_USERINFO);
                        RequestEx(ref reqPERIPMV, MAN_TYPE.MAN_NET);

                        RequestObj reqCTALRMMV = new RequestObj(REQ_TYPE.REQ_USERINFO);
                        RequestEx(ref reqCTALRMMV, MAN_TYPE.MAN_CONN);

                        m_DataCenter.Clear();
                        LoadLocalDB();
                        return 0;
                    }

                    // An AP build handles a restart close by calling OnEventEx with a null manager
                    // list, the same call used for unrouted commands, and it never reaches the
                    // logout below.
                    if (CommonLib.CommUtil.GetModelType() == MODEL_TYPE.MDL_AP && EvtObj.m_nSubCommand == SUB_EVENT_TYPE.EVT_SYSTEM_RESTART)
                    {
                        return OnEventEx(EvtObj, null);
                    }

                     // Every remaining close ends in Req_LogOut with this request. Only when the
                     // event parameter is 17 does the model type adjust it first, and a center
                     // build instead returns before reaching Req_LogOut.
                     RequestObj reqLOUT = new RequestObj(REQ_TYPE.REQ_USERINFO);
                    if (EvtObj.m_nParam == 17)
                    {
                        switch (CommonLib.CommUtil.GetModelType())
                        {
                            case MODEL_TYPE.MDL_CENTER:
                                // OnEvent can be entered off the UI thread. In that case the
                                // center branch calls itself again through the synchronous Invoke,
                                // so the logout request and Fire_Close run on the form's thread;
                                // the outer call then returns 0 without repeating that work.
                                if (this.InvokeRequired)
                                {
                                    DeleOnEvent del = new DeleOnEvent(OnEvent);
                                    Invoke(del, new object[] { EvtObj });
                                    return 0;
                                }

                                RequestEx(ref reqLOUT, MAN_TYPE.MAN_USERINFO);
                                // 2010.09.01 로그인 화면으로 돌아가는 타이밍을 메인 이벤트에서 발생시킴
                                Fire_Close();
                                return 0;

                            default:
                                // On other models the sub-command sets the logout parameter: 40
                                // for a restart, 38 for an exit, and any other sub-command leaves
                                // it unchanged. The event's result code is copied across as well,
                                // so Req_LogOut receives both values.
                                if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.EVT_SYSTEM_RESTART)
                                    reqLOUT.m_nParam = 40;
                                else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.EVT_SYSTEM_EXIT)
                                    reqLOUT.m_nParam = 38;

                                reqLOUT.m_nResCode = EvtObj.m_nResCode;
                                break;
                        }
                    }
                    Req_LogOut(reqLOUT);
                    return 0;

                case EVENT_TYPE.EVT_EXIT:
                    // Exit events go to DB, CONNTROL, CONFIG, LOG and APS.
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_CONNTROL, MAN_TYPE.MAN_CONFIG, MAN_TYPE.MAN_LOG, MAN_TYPE.MAN_APS }));

                case EVENT_TYPE.EVT_THEMA_CHANGE:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_OP, MAN_TYPE.MAN_CONFIG }));

                case EVENT_TYPE.EVT_ADD_USER:
                case EVENT_TYPE.EVT_UPDATE_USER:
                case EVENT_TYPE.EVT_DELETE_USER:
                case EVENT_TYPE.EVT_NUM_EVENT_USER:
                case EVENT_TYPE.EVT_ADD_USER_GROUP:
                case EVENT_TYPE.EVT_UPDATE_USER_GROUP:
                case EVENT_TYPE.EVT_DELETE_USER_GROUP:
                case EVENT_TYPE.EVT_ADD_USER_AUTH:
                case EVENT_TYPE.EVT_DELETE_USER_AUTH:
                    // All nine user, group and authority changes are forwarded only to the log
                    // manager.
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_LOG }));

                case EVENT_TYPE.EVT_CHANGE_PASSWORD:
                case EVENT_TYPE.EVT_UPDATE_USER_INFO:
                    // Password and user-info changes go only to the database manager.
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB }));

                case EVENT_TYPE.EVT_VMD_LOGIN:
                    // Only a center build turns a VMD login event into a REQ_VMD_LOGIN request for
                    // the user-info manager; every other model ignores it and returns 0. The first
                    // data item must be a VmdLogInInfo, and the event's session ID is copied onto
                    // the request.
                    if (CommonLib.CommUtil.GetModelType() == MODEL_TYPE.MDL_CENTER)
                    {
                        RequestObj reqLogin = new RequestObj(REQ_TYPE.REQ_VMD_LOGIN);
                        VmdLogInInfo loginInfo = (VmdLogInInfo)EvtObj.m_lstData[0];
                        reqLogin.m_lstData.Add(loginInfo);
                        reqLogin.m_nSessID = EvtObj.m_nSessID;
                        return RequestEx(ref reqLogin, MAN_TYPE.MAN_USERINFO);
                    }
                    return 0;

                case EVENT_TYPE.EVT_UPDATE_MOUSE:
                    // The mouse tick is raised locally first, and the event is then forwarded to
                    // DB, VMC and the project manager.
                    Fire_UpdateMouseTick();
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_DB, MAN_TYPE.MAN_VMC, MAN_TYPE.MAN_PROJECT_MANAGER }));
                case EVENT_TYPE.EVT_UI_LOCK:
                    RequestObj req = new RequestObj(REQ_TYPE.REQ_UI_LOCK);

                    // The UI-lock sub-command is carried over only for the master-viewer case; any
                    // other sub-command leaves the request's default in place.
                    if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SET_MASTER_VIEWER_UILOCK)
                    {
                        req.m_nSubCommand = SUB_REQ_TYPE.SET_MASTER_VIEWER_UILOCK;
                    }

                    switch (CommonLib.CommUtil.GetModelType())
                    {
                        // The master viewer queues Req_UILock on the UI thread with BeginInvoke,
                        // which returns without waiting, so this branch reports 0 before the lock
                        // has been applied.
                        case MODEL_TYPE.MDL_MASTER_VIEWER:
                            del_Req_UIlock del_UI = new del_Req_UIlock(Req_UILock);
                            BeginInvoke(del_UI, new object[] { req });
                            break;

                        case MODEL_TYPE.MDL_MANAGER:
                            {
                                // Manager and manager-lite builds set the status to running and
                                // forward the event to APS and THM respectively. Any model without
                                // a case here falls out of the switch and returns 0.
                                this.m_nStatus = SERVICE_STATUS.SRV_RUNNING;

                                List<MAN_TYPE> arrManMAN = new List<MAN_TYPE>();
                                arrManMAN.Add(MAN_TYPE.MAN_APS);

                                return OnEventEx(EvtObj, arrManMAN);
                            }

                        case  MODEL_TYPE.MDL_MANAGER_LITE:
                            {
                                this.m_nStatus = SERVICE_STATUS.SRV_RUNNING;

                                List<MAN_TYPE> arrManMAN = new List<MAN_TYPE>();
                                arrManMAN.Add(MAN_TYPE.MAN_THM);

                                return OnEventEx(EvtObj, arrManMAN);
                            }
                    }
                    return 0;

                case EVENT_TYPE.EVT_UPDATE_CAMERA:
                    return Evt_UpdateCameraMask(EvtObj);

                case EVENT_TYPE.EVT_STREAM_CONFIG:
                    // Stream configuration changes, like project updates and deletes, are handled
                    // only by APS.
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_APS }));

                case EVENT_TYPE.EVT_EVENT_TABLE_ADD:
                case EVENT_TYPE.EVT_EVENT_TABLE_UPDATE:
                case EVENT_TYPE.EVT_EVENT_TABLE_DELETE:
                    return Evt_EventTable(EvtObj);

                case EVENT_TYPE.EVT_CHANGE_MEDIA_GATEWAY:
                    return Evt_ChangeMediaGateway(EvtObj);

                case EVENT_TYPE.EVT_FILTER_CHANGE:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_FILTERING }));

                case EVENT_TYPE.EVT_PROJECT_UPDATE:
                case EVENT_TYPE.EVT_PROJECT_DELETE:
                    return OnEventEx(EvtObj, new List<MAN_TYPE>(new MAN_TYPE[] { MAN_TYPE.MAN_APS }));

                case EVENT_TYPE.EVT_STREAM_PLAY:
                    if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.EVT_PLAY_START)
                    {
                        // Only a play-start sub-command becomes a REQ_PLAY_API / SET_PLAY request
                        // to VMD. It gets a fresh sequence ID and passes the event's data list on
                        // as the request data; other sub-commands return 0.
                        RequestObj reqPlay = new RequestObj(REQ_TYPE.REQ_PLAY_API, SUB_REQ_TYPE.SET_PLAY);
                        reqPlay.m_nSeqID = CommonLib.CommUtil.GetNextSeqID();
                        reqPlay.m_lstData = EvtObj.m_lstData; 
                        return RequestEx(ref reqPlay, MAN_TYPE.MAN_VMD); 
                    }
                    return 0;

                case EVENT_TYPE.EVT_ADD_LOG:
                case EVENT_TYPE.EVT_UPDATE_LOG:

                    return OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MAN_LOG });

                default:
                    break;
            }
            // Reached only through the default case above, so every command without its own case
            // goes to OnEventEx with a null manager list.
            return OnEventEx(EvtObj, null);
        }

        //  CAS COMMON
        public override int OnMedia(MediaObj MedObj)
        {
            return m_MedProvider.OnMedia(MedObj);
        }

        //  INBS COMMON
        //RequestEx와 동일하나, FormDLL용 Request.
        public override int RequestEx(ref RequestObj ReqObj, MAN_TYPE nDestManType)
        {
            // The request is logged only when PeekLastManType returns 0, that is, on the first hop
            // before any requestor has been pushed.
            IManInput DestMan = null;

            //1 depth로 들어온 요청일 경우에 request내용을 print 출력
            if (ReqObj.PeekLastManType() == 0)
                DisplayRequestLog(ReqObj);

            //보낼곳의 IManInput을 받아옴.
            if ((DestMan = GetInput(nDestManType)) == null)
                return -1;

            //해당 대상이 알려줘야 최종적으로 물어볼 곳을 알 수 있기 때문에 보낼 대상에게 자신의 type을 알려줌
            ReqObj.PushRequestor(this.m_nManType);
            // If the destination has no input, the method has already returned -1 and nothing has
            // been pushed. Otherwise the destination's return value becomes this method's result,
            // and the pushed type is what OnResponseEx later pops.
            return DestMan.Request(ref ReqObj);
        }

        //  INBS COMMON
        //OnResponeEx와 동일하나, ManInputSink가 없을 경우 OnResponse를 처리하지 않음.
        public override int OnResponseEx(RequestObj ResObj)
        {
            // The result codes are: 1 when PopRequestor gives a negative result, -1 when there is
            // no sink for the popped type or an exception is thrown, and otherwise whatever the
            // sink's OnResponse returns.
            MAN_TYPE nSrcManType = 0;
            IManInputSink ManIS = null;

            try
            {
                // 최초로 보낸 대상으로 다시 응답을 보냄.
                if (ResObj.PopRequestor(ref nSrcManType) < 0)
                    return 1;

                //소스의 IManInputSink를 받아옴.
                if ((ManIS = GetInputSink(nSrcManType)) == null)
                    return -1;

                //찍을로그 중 Response결과를 출력한다.
                DisplayResponseLog(ResObj, nSrcManType);

                return ManIS.OnResponse(ResObj);
            }
            catch (Exception e)
            {
                // Exceptions from popping, looking up the sink, logging or the sink itself are
                // written to Trace with the command and message and are not rethrown.
                Trace.WriteLine(string.Format("[EXCEPTION] SystemMan.OnResponseEx({0}) : {1}", ResObj.m_nCommand, e.Message));

                return -1;
            }
        }

        private void AC_OnResponse(IAsyncResult ar)
        {
            RequestObj req = (RequestObj)ar.AsyncState;
        }
    }
}
