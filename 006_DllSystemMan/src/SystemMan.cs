/*
 * Runs a hidden Windows Forms manager that links other managers, routes their requests and
 * responses, and owns the data center, media provider, device-authorization and control-history
 * state. Construction calls Init, which registers outgoing inputs by model type and arms a
 * status-check timer. StartService then starts the message thread and issues a service-start
 * request, and StopService undoes those steps. Request gives each request a sequence ID and sends
 * it to a local handler or, through RequestEx, to another manager by type. OnResponse sends
 * replies to local handlers, the media provider or the base class. Release, called directly or
 * from the finalizer, tears down the timer, message thread, media provider, connected forms and
 * shared state in that order.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CommonCustomControlLib;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using CommonMessageForms;
using LogLib;

namespace DllSystemMan
{
    public partial class SystemMan : BaseFormMan
    {
        /// <summary>
        /// Both constructors set this to MASTER, separately from m_nManType, which Init sets to
        /// SERVER_FIRE.
        /// </summary>
        protected MAN_TYPE m_nStartManType;
        /// <summary>
        /// Either the instance from DataCenter.GetInstance() or one passed to the constructor;
        /// LoadLocalDB fills it from the database and Release clears it.
        /// </summary>
        private DataCenter m_DataCenter;
        /// <summary>
        /// Built in Init with this manager and the data center. OnResponse hands every media open,
        /// close, control and talk response to it, and Release releases it before the connected
        /// forms are closed.
        /// </summary>
        private MediaProvider m_MedProvider;
        /// <summary>
        /// Its authorization agents are all cleared in Release.
        /// </summary>
        private DeviceAuthStatus m_AuthStatus;
        /// <summary>
        /// Its history agents are all cleared in Release.
        /// </summary>
        private ControlHistory m_CtrlHistory;
        /// <summary>
        /// / 서버에 연결여부를 수시로 체크하는 타이머
        /// </summary>
        private Boolean m_bCheckStatus;
        /// <summary>
        /// Timer created in Init; Release disposes it and waits for any running callback before
        /// touching shared state.
        /// </summary>
        private System.Threading.Timer m_CheckTimer;
        private uint m_nCurMultiMonCnt;

        private CommonCustomControlLib.DockPanel m_DockingMainWindowPanel;

        /// <summary>
        /// Takes its data center from DataCenter.GetInstance(); the other constructor lets the
        /// caller supply one instead.
        /// </summary>
        public SystemMan()
            :base()
        {
            m_nStartManType = MAN_TYPE.MASTER;
            Init(DataCenter.GetInstance());
        }

        public SystemMan(DataCenter center)
            : base()
        {
            m_nStartManType = MAN_TYPE.MASTER;
            Init(center);
        }

        /// <summary>
        /// Runs Release only if it was never called directly, because Release suppresses
        /// finalization.
        /// </summary>
        ~SystemMan()
        {
            Release();
        }

        /// <summary>
        /// Sets the manager type to SERVER_FIRE and the status to stopped, and reads the INI
        /// settings before building members. The configuration program (COMMON) gets DAT, MED and
        /// TSM, every other model VIEW and CHANNEL. CC adds MEDIA_PLAY, MEDIA_GW and CONFIG; XM adds
        /// MEDIA_GW; XPLUS adds DRIVER and MEDIA_GW.
        /// </summary>
        public void Init(DataCenter center)
        {
            // Each call to Init resets the type and status, so the service counts as stopped until
            // StartService runs.
            m_nManType = MAN_TYPE.SERVER_FIRE;
            m_nStatus = SERVICE_STATUS.SERVICE_STOP;

            INI_VALUE.ReadIniConfig();
            m_DataCenter = center;

            m_AuthStatus = new DeviceAuthStatus();
            m_MedProvider = new MediaProvider(this, m_DataCenter);
            m_CtrlHistory = new ControlHistory();
            // The two model checks are independent. A CC model gets VIEW and CHANNEL from the else
            // branch plus three from the next chain, five inputs in all, while COMMON gets only
            // its three.
            if (CommUtil.GetModelType() == MODEL_TYPE.COMMON)    // ConfigurationManager
            {
                AddInput(new ISystemInput(this, MAN_TYPE.DAT));
                AddInput(new ISystemInput(this, MAN_TYPE.MED));
                AddInput(new ISystemInput(this, MAN_TYPE.TSM));
            }
            else
            {
                AddInput(new ISystemInput(this, MAN_TYPE.VIEW));
                AddInput(new ISystemInput(this, MAN_TYPE.CHANNEL));
            }

            if (CommUtil.GetModelType() == MODEL_TYPE.CC)    // Enterprise CC
            {
                AddInput(new ISystemInput(this, MAN_TYPE.MEDIA_PLAY));
                AddInput(new ISystemInput(this, MAN_TYPE.MEDIA_GW));
                AddInput(new ISystemInput(this, MAN_TYPE.CONFIG));
            }
            else if (CommUtil.GetModelType() == MODEL_TYPE.XM)    // XprotectMonitor
            {
                AddInput(new ISystemInput(this, MAN_TYPE.MEDIA_GW));
            }
            else if(CommUtil.GetModelType() == MODEL_TYPE.XPLUS) // Xplus
            {
                AddInput(new ISystemInput(this, MAN_TYPE.DRIVER));
                AddInput(new ISystemInput(this, MAN_TYPE.MEDIA_GW));
            }

            /// 로그 매니저 init
            LogManager.Init();


            m_bCheckStatus = true;
            // Due after 15000 ms with a period of 0, so it fires once; this manager is passed as
            // the callback state. m_bCheckStatus is set just before, and Release clears it before
            // disposing the timer.
            m_CheckTimer = new System.Threading.Timer(OnTimer_CheckStatus, this, 15000, 0);

            // An opacity of 0 keeps the manager's form invisible while it still exists as a form.
            this.Opacity = 0;
        }

        public void Release()
        {
            // Called first so that a direct call to Release keeps the finalizer from running
            // Release a second time.
            GC.SuppressFinalize(this);
            m_bCheckStatus = false;

            if (m_CheckTimer != null)
            {
                // Timer.Dispose(WaitHandle) signals the event once queued callbacks have finished.
                // Waiting without a timeout keeps a running status check from overlapping the
                // teardown below.
                System.Threading.WaitHandle waitHandle = new AutoResetEvent(false);
                m_CheckTimer.Dispose(waitHandle);
                waitHandle.WaitOne(Timeout.Infinite, false);
                waitHandle.Close();
                m_CheckTimer = null;
            }

            // The message thread stops before the media provider and shared data are released.
            StopMsgThread();
            m_MedProvider.Release();
            // Only sinks whose destination manager is a BaseFormMan have their form closed and
            // their sink deleted by manager type here; any others remain until ClearInputSink.
            foreach (IManInputSink input in GetInputSinkList())
            {
                BaseFormMan man = input.DestMan as BaseFormMan;
                if (man != null)
                {
                    ((Form)man).Close();
                    DeleteInputSink(man.ManType);
                }
            }

            ///
            /// dataCenter clear
            /// 
            m_DataCenter.Clear();

            /// 
            /// Device Auth Status Clear
            /// 
            m_AuthStatus.ClearAllAuthAgent();

            ///
            /// Control History Clear
            /// 
            m_CtrlHistory.ClearAllHistAgent();

            // Removes every remaining input and sink last, after the data center, authorization
            // and history state are cleared.
            ClearInput();
            ClearInputSink();
        }

        public override int StartService()
        {
            // The status is set to running before the message thread starts, and set again before
            // the start request goes out.
            m_nStatus = SERVICE_STATUS.SERVICE_RUNNING;
            StartMsgThread();

            m_nStatus = SERVICE_STATUS.SERVICE_RUNNING;
            ///
            /// 로그인
            /// 
            RequestObj ReqObj = new RequestObj(REQ_TYPE.SERVICE_START);
            // Called directly rather than through Request, so this start request gets no sequence
            // ID assignment and no request log. The handler's result is dropped and 0 is returned.
            Req_ServiceStart(ReqObj);
            return 0;
        }
        public override int StopService()
        {
            // Mirrors StartService in reverse: status stopped and message thread stopped before
            // the stop request, which also bypasses Request and whose result is ignored.
            m_nStatus = SERVICE_STATUS.SERVICE_STOP;
            StopMsgThread();

            RequestObj ReqObj = new RequestObj(REQ_TYPE.SERVICE_STOP);
            Req_ServiceStop(ReqObj);
            return 0;
        }
        public override int AcceptInput(IManInput Input)
        {
            // A new view sink is created for each accepted input, keyed by the input's manager
            // type, registered, and then handed the input; the result is always 0.
            IManInputSink NewSink = new IViewInputSink(this, Input.ManType);
            AddInputSink(NewSink);
            NewSink.AcceptInput(Input);

            return 0;
        }

        public int LoadLocalDB()
        {
            RequestObj ReqObj = new RequestObj(REQ_TYPE.OBJECT_GET, SUB_REQ_TYPE.OBJ_STREAM_INFO);
            ReqObj.m_nParam = 1; // 모든 데이터를 검색하도록 요청한다.
            // ReqObj is passed by reference, so the database manager's results are read from its
            // m_lstData after the call returns.
            RequestEx(ref ReqObj, MAN_TYPE.DATABASE);

            // Each entry must be a BaseConfig, or the cast throws; an empty list adds nothing. The
            // method returns 0 whether or not anything was loaded.
            for (int nIdx = 0; nIdx < ReqObj.m_lstData.Count; nIdx++)
            {
                BaseConfig kConfig = (BaseConfig)ReqObj.m_lstData[nIdx];
                m_DataCenter.AddConfig(ref kConfig);
            }

            return 0;
        }

        /// <summary>
        /// Dispatches a request by command. Unlisted commands (the configuration program's) go to the
        /// management server through the data manager, REQ_MS to the media servers through the media
        /// manager. Unmatched stream types and handlers whose result is ignored end at return 0, so 0
        /// does not mean the request was handled.
        /// </summary>
        public override int Request(ref RequestObj ReqObj)
        {
            // A zero sequence ID means none is assigned yet, while a caller-set ID is kept, so a
            // request passed through again keeps its ID. For example, an object arriving with 0
            // gets the value of GetNextSeqID(), and one arriving with 42 stays 42.
            if(ReqObj.m_nSeqID == 0)
                ReqObj.m_nSeqID = GetNextSeqID();
            DisplayRequestLog(ReqObj);
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.SERVICE_START: return Req_ServiceStart(ReqObj);
                case REQ_TYPE.SERVICE_STOP: return Req_ServiceStop(ReqObj);
                case REQ_TYPE.LOGIN: return Req_LogIn(ReqObj);
                case REQ_TYPE.LOGOUT: return Req_LogOut(ReqObj);

                case REQ_TYPE.UI_LOCK: return Req_UILock(ReqObj);
                case REQ_TYPE.UI_UNLOCK: return Req_UIUnlock(ReqObj);

                ///이전 화면/레이아웃 정보 요청/재요청
                case REQ_TYPE.REQ_LAST_ENV: return Req_SetLastEnvironment(ReqObj);
                case REQ_TYPE.GET_LAST_ENV: return Req_GetLastEnvironment(ref ReqObj);

                case REQ_TYPE.OBJECT_ADD: return Req_AddObject(ref ReqObj);
                case REQ_TYPE.OBJECT_DELETE: return Req_DeleteObject(ReqObj);
                case REQ_TYPE.OBJECT_UPDATE: return Req_UpdateObject(ReqObj);
                case REQ_TYPE.OBJECT_GET: return Req_GetObject(ref ReqObj);

                /// Channel Command
                case REQ_TYPE.DEVICE_CONN:      return Req_DeviceConnect(ReqObj);
                // Queued connects use the same handler as direct connects.
                case REQ_TYPE.DEVICE_QUEUE_CONN: return Req_DeviceConnect(ReqObj);
                case REQ_TYPE.DEVICE_DISCONN:   return Req_DeviceDisConnect(ReqObj);
                case REQ_TYPE.PLAY_REQ:
                    {
                        // Only the STREAM_START subcommand goes to the media gateway; every other
                        // play subcommand goes to the channel manager.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.STREAM_START)
                            return RequestEx(ref ReqObj, MAN_TYPE.MEDIA_GW);
                        else
                            return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                    }

                case REQ_TYPE.PLAY_CHANGE:
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                    }
                case REQ_TYPE.DEVICE_RECORD:
                case REQ_TYPE.DEVICE_EXTRNAL:
                    return Req_DeviceRecord(ReqObj);

                case REQ_TYPE.REQ_FORMAT_CAMERA:
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                    }
                /// MediaProvider(Channel) Command
                case REQ_TYPE.MEDIA_OPEN: return Req_MediaOpen(ref ReqObj);
                case REQ_TYPE.MEDIA_CLOSE: return Req_MediaClose(ReqObj);
                case REQ_TYPE.MEDIA_CTRL: return Req_MediaControl(ReqObj);
                case REQ_TYPE.MEDIA_TALK: return Req_MediaTalk(ReqObj);

                case REQ_TYPE.MEDIA_SPD_CONTROL:
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                    }
                /// 다중 모니터 요청
                case REQ_TYPE.MULTI_MONITOR_REQ:
                   return Req_MultiMonitor(ReqObj);

                // 상태 보기 시작
                case REQ_TYPE.SHOW_VIEWER:
                     return Req_ShowViewer(ReqObj);
      
                // 권한 확인 요청
                case REQ_TYPE.SEARCH_AUTHORITY: return Req_SearchAuthority(ref ReqObj);
                case REQ_TYPE.QUERY_HIS_PLAY_STOP:
                    {
                        // The first entry of m_lstData must be a SearchTime. RECORD streams go to
                        // the media-play manager and REMOTE streams to the channel manager. Any
                        // other type breaks out and returns 0 without forwarding.
                        SearchTime cSearch = (SearchTime)ReqObj.m_lstData[0];
                        if (cSearch.m_nStreamType == STREAM_TYPE.RECORD)
                        {
                            return RequestEx(ref ReqObj, MAN_TYPE.MEDIA_PLAY);
                        }
                        else if (cSearch.m_nStreamType == STREAM_TYPE.REMOTE)
                        {
                            return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                        }
                    }  break;

                case REQ_TYPE.QUERY_HIS_PLAY_RESUME:
                    {
                        // Same routing as the stop case: RECORD to media play, REMOTE to channel,
                        // and other types fall through to return 0.
                        SearchTime cSearch = (SearchTime)ReqObj.m_lstData[0];
                        if (cSearch.m_nStreamType == STREAM_TYPE.RECORD)
                        {
                            return RequestEx(ref ReqObj, MAN_TYPE.MEDIA_PLAY);
                        }
                        else if (cSearch.m_nStreamType == STREAM_TYPE.REMOTE)
                        {
                            return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                        }
                    } break;

                case REQ_TYPE.GET_CLIP_IMG:   
                case REQ_TYPE.GET_IMG: 
                case REQ_TYPE.BMP_SNAPSHOT:
                case REQ_TYPE.REQ_PREV_CAPABILITY:
                case REQ_TYPE.REQ_PREV_RECORD:
                case REQ_TYPE.GET_CAMERA_INFO:
                    return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);


                case REQ_TYPE.PTZ_CONTROL:
                    {
                        return Req_PtzControl(ref ReqObj);
                    }

                case REQ_TYPE.ALARM_OUT:
                    {
                        return Req_AlarmOutCtrl(ref ReqObj);
                    }

                case REQ_TYPE.REQ_HIS_PLAY_OPEN:
                case REQ_TYPE.REQ_HIS_PLAY_CLOSE:
                case REQ_TYPE.REQ_HIS_PLAY_SPD_CONTROL:
                case REQ_TYPE.START_INSTANT_PLAY:
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                    }
                case REQ_TYPE.SW_UPLOAD: return Req_SwUpload(ReqObj);

                /// 설정값 초기화1
                case REQ_TYPE.CONFIG_INITIALIZE: return Req_ConfigInitialize(ReqObj);
                /// 환경설정 import/export
                case REQ_TYPE.CONFIG_IMPORT:     return Req_ConfigImport(ReqObj);
                case REQ_TYPE.CONFIG_EXPORT:     return Req_ConfigExport(ReqObj);

                case REQ_TYPE.CLOSE_UPLOAD      : return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);

                case REQ_TYPE.LPR_INFO: return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);

                /// Operation 로그 요청
                case REQ_TYPE.INSERT_LOG:
                    {
                        // A zero m_nRdSrcMan has the log inserted here through InsertLog; any
                        // other value forwards the request to the database manager.
                        if (ReqObj.m_nRdSrcMan == 0)
                            return InsertLog(ReqObj);
                        else
                            return RequestEx(ref ReqObj, MAN_TYPE.DATABASE);
                    }

                case REQ_TYPE.INST_PLAYBACK_OPEN:
                    {
                        return Req_InstantPlayer(ref ReqObj);
                    }
                case REQ_TYPE.SHOW_HEALTH_CHECK:
                    {
                        return Req_ShowHealthCheck(ref ReqObj);
                        
                    }
                case REQ_TYPE.INSTANT_VIEWER_OPEN:
                    {
                        return Req_InstantViewer(ref ReqObj);
                    }
                case REQ_TYPE.SOUND_ACTION_OFF:
                    {
                        // The handler's result is not returned; the break leads to the final
                        // return 0.
                        Req_SoundActionOff(ref ReqObj);
                        break;
                    }
                case REQ_TYPE.TIMER:
                    {
                        return Req_Timer(ref ReqObj);
                    }
                case REQ_TYPE.MEDIA_GW_CONFIG:
                    {
                        // On XPLUS models this request ends here with 0 and is not forwarded.
                        if (CommUtil.GetModelType() == MODEL_TYPE.XPLUS)
                            return 0;
                        else
                            return RequestEx(ref ReqObj, MAN_TYPE.MEDIA_GW);
                    }
                case REQ_TYPE.CLIENT_TELNET:
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.MEDIA_PLAY);
                    }
                /// 이벤트 화면 갱신 요청
                case REQ_TYPE.NOTI_EVENT_MONITOR: 
                    {
                        return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);
                    }
                    

                /// 이벤트 테이블 요청
                case REQ_TYPE.EVENT_TABLE:
                case REQ_TYPE.EVENT_TABLE_ADD:
                case REQ_TYPE.EVENT_TABLE_DEL: return Req_EventTable(ref ReqObj);
                case REQ_TYPE.IMAGE_CAMERA_INIT:
                case REQ_TYPE.IMAGE_CAMERA_RANGE:
                case REQ_TYPE.IMAGE_CAMERA_GET_STATUS:
                case REQ_TYPE.IMAGE_CAMERA_STATUS_CONVERT:
                case REQ_TYPE.IMAGE_CAMERA_IMG_SET:
                case REQ_TYPE.IMAGEFOCUSING_CONTROL:
                    {
                        return Req_ImageCameraControl(ref ReqObj);
                    }
                //Tour Control 관련 요청
                case REQ_TYPE.REQ_TOUR_CONTROL: return RequestEx(ref ReqObj, MAN_TYPE.CHANNEL);

                case REQ_TYPE.LPR_CONTROL:
                    return RequestEx(ref ReqObj, MAN_TYPE.GEN_IO);

                case REQ_TYPE.ADD_ONE_TIME_SCHEDULE_BACK:
                    return Req_AddOneTimeScheduleBackup(ref ReqObj);

                case REQ_TYPE.VMG_PLAYBACK_CAMERA:
                    return Req_VmgPlaybackCamera(ref ReqObj);

                case REQ_TYPE.CONTROLLER_DEVICE:
                    {
                        Req_ControllerDevice(ref ReqObj);
                        // After the controller handler runs, Fire_UpdateMouseTick is invoked when
                        // it is not null; the request then ends at return 0.
                        if (Fire_UpdateMouseTick != null)
                            Fire_UpdateMouseTick();
                        break;
                    }
                case REQ_TYPE.REQ_MS:
                    return RequestEx(ref ReqObj, MAN_TYPE.MED);
                default:
                    return RequestEx(ref ReqObj, MAN_TYPE.DAT);
            }

            // Reached only by the cases that break: unmatched stream types for history stop or
            // resume, sound action off, and controller device.
            return 0;
        }


        public override int OnResponse(RequestObj ResObj)
        {
            // Stays 0 for handlers whose result is not captured: login, UI lock and unlock,
            // authority search, alarm out, the config responses and media server status.
            int nRet = 0;

            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.LOGIN: Res_LogIn(ResObj); break;
                case REQ_TYPE.LOGOUT:
                    {
                        nRet = OnResponseEx(ResObj);
                    } break;
                case REQ_TYPE.UI_LOCK: Res_UIlock(ResObj); break;
                case REQ_TYPE.UI_UNLOCK: Res_UIUnlock(ResObj); break;
                case REQ_TYPE.GET_LAST_ENV: nRet = Res_GetLastEnvironment(ResObj); break;

                case REQ_TYPE.DEVICE_CONN:
                case REQ_TYPE.DEVICE_QUEUE_CONN:
                    nRet = Res_DeviceConnect(ResObj); break;

                case REQ_TYPE.DEVICE_DISCONN:
                // Both disconnect variants share one handler, just as both connect variants do
                // above.
                case REQ_TYPE.DEVICE_QUEUE_DISCONN:
                    nRet = Res_DeviceDisConnect(ResObj); break;

                case REQ_TYPE.PLAY_REQ:
                    // Play responses stop here with 0 and are not passed to OnResponseEx.
                    return 0;

                case REQ_TYPE.DEVICE_RECORD :
                case REQ_TYPE.DEVICE_EXTRNAL:
                    nRet = Res_DeviceRecord(ResObj); break;

                case REQ_TYPE.OBJECT_ADD: nRet = Res_AddObject(ResObj); break;
                case REQ_TYPE.OBJECT_DELETE: nRet = Res_DeleteObject(ResObj); break;
                case REQ_TYPE.OBJECT_UPDATE: nRet = Res_UpdateObject(ResObj); break;
                case REQ_TYPE.OBJECT_GET: nRet = Res_GetObject(ResObj); break;

                case REQ_TYPE.CONF_CHANGE_MEDIA_GW: nRet = Res_ChangeMediaGateway(ResObj); break; //camera, channel 재생과 분리
                case REQ_TYPE.CONF_UPDATE_CAMERA_MASK: nRet = Res_UpdateCameraMask(ResObj); break; //camera Mask 정보가 변경될 때

                case REQ_TYPE.MEDIA_OPEN:
                case REQ_TYPE.MEDIA_PLAYBACK_OPEN:
                    // Live and playback variants of each media response are handled alike by the
                    // media provider, whose return value becomes the result.
                    nRet = m_MedProvider.Res_MediaOpen(ResObj); break;
                case REQ_TYPE.MEDIA_CLOSE:
                case REQ_TYPE.MEDIA_PLAYBACK_CLOSE:
                    nRet = m_MedProvider.Res_MediaClose(ResObj); break;
                case REQ_TYPE.MEDIA_CTRL:
                case REQ_TYPE.MEDIA_PLAYBACK_CTRL:
                    nRet = m_MedProvider.Res_MediaControl(ResObj); break;
                case REQ_TYPE.MEDIA_TALK:
                    nRet = m_MedProvider.Res_MediaTalk(ResObj); break;

                case REQ_TYPE.SEARCH_AUTHORITY: Res_SearchAuthority(ResObj); break;
                case REQ_TYPE.QUERY_HIS_PLAY:
                case REQ_TYPE.QUERY_HIS_PLAY_STOP:
                case REQ_TYPE.QUERY_HIS_PLAY_RESUME:
                case REQ_TYPE.QUERY_HIS_PLAY_PAUSE:
                case REQ_TYPE.REQ_HIS_PLAY_OPEN:
                case REQ_TYPE.REQ_HIS_PLAY_CLOSE:
                    // History-play queries and history open and close go to the base class's
                    // OnResponseEx, as do logout and any unlisted command.
                    nRet = OnResponseEx(ResObj); break;

                case REQ_TYPE.ALARM_OUT: Res_AlarmOutCtrl(ResObj); break;

                case REQ_TYPE.CONFIG_INITIALIZE: Res_ConfigInitialize(ResObj); break;
                case REQ_TYPE.CONFIG_IMPORT: Res_ConfigImport(ResObj); break;
                case REQ_TYPE.CONFIG_EXPORT: Res_ConfigExport(ResObj); break;
                case CommonLib.REQ_TYPE.MEDIA_SVR_STATUS: Res_MediaServerConfig(ResObj); break;
                case CommonLib.REQ_TYPE.PURC_REQ: nRet = Res_PtzAuthority(ResObj); break;
                case CommonLib.REQ_TYPE.INSERT_LOG: nRet = Res_LogConfirm(ResObj); break;
                /// 이벤트 테이블 요청
                case CommonLib.REQ_TYPE.EVENT_TABLE:                
                case CommonLib.REQ_TYPE.EVENT_TABLE_ADD:
                case CommonLib.REQ_TYPE.EVENT_TABLE_DEL:
                    nRet = Res_EventTable(ResObj); break;
                default:
                    nRet = OnResponseEx(ResObj);
                    break;
            }

            return nRet;
        }
    }
}
