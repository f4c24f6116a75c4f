/*
 * Acts as the system manager (MAN_TYPE.SYS) and routes work between the other managers. The
 * constructor builds a media provider and a preset group control center, and it registers inputs
 * for the DATA, MON, REC and VIEW managers. StartService then starts two worker threads and a web
 * server check timer. Release tears all of this down and ends the process. Requests pass through
 * Request, which hands each command to a Req_ handler, to the media provider, or through RequestEx
 * to another manager. Replies and events arrive through OnResponse and OnEvent: a few urgent kinds
 * are handled at once and the rest are queued in m_qRecvData, and Response dispatches replies by
 * command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.Channels;
using CommonLib.IManager;
using DataCenterLib;
using LogLib;
using System.Diagnostics;
using System.Management;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        #region Private Members
        private List<AudioCapture> m_lstAudioCapture = new List<AudioCapture>();
        /// <summary>
        /// Loop flag for m_AutoAbsPtzThread. StartService sets it to true just before the thread
        /// starts, and Release clears it to ask the thread to finish within the 5 second join.
        /// </summary>
        private bool m_bAutoAbsPtzThread = false;
        private Thread m_AutoAbsPtzThread = null;
        /// <summary>
        /// Loop flag for m_WorkThread, with the same start and stop rules as m_bAutoAbsPtzThread.
        /// </summary>
        private bool m_bWorkThread = false;
        private Thread m_WorkThread = null;
        /// <summary>
        /// Being a HashSet, it holds each camera Guid at most once, however often the same camera
        /// is added.
        /// </summary>
        private HashSet<Guid> m_hashPtzStartCamera = new HashSet<Guid>();
        /// <summary>
        /// Data center passed to the constructor; Request uses it to look up the channel of an
        /// archive search.
        /// </summary>
        private MGDataCenter m_DataCenter = null;
        private MediaProvider m_MedProvider = null;
        private PresetGroupCtrlCenter m_PresetGrpCtrlCenter = null;

        /// <summary>
        /// The constructor does not assign it, so it starts out null.
        /// </summary>
        private LicenseManager m_LicenseManager = null;

        private Timer m_WebServerMgmtTimer = null;               // 웹서버 상태체크
        private uint m_nWebServerRestartPeriod = 43200000;       // 웹서버 재시작 주기 (12시간)

        /// <summary>
        /// Holds replies and events tagged RESPONSE or EVENT, which OnResponse and OnEvent queue
        /// instead of handling on the caller's thread. Every access shown here locks the queue
        /// object itself.
        /// </summary>
        Queue<RecvData> m_qRecvData = new Queue<RecvData>();
        #endregion

        #region Public Methods
        /// <summary>
        /// The status stays STOP until StartService runs. Both helpers receive this instance, so
        /// they can call back into the manager.
        /// </summary>
        public SystemMan(MGDataCenter dc)
        {
            m_DataCenter = dc;

            m_nManType = MAN_TYPE.SYS;
            m_nStatus = SERVICE_STATUS.STOP;

            // Media open/close replies and metadata requests and replies are forwarded to this
            // provider by Request and Response.
            m_MedProvider = new MediaProvider(this, dc);

            m_PresetGrpCtrlCenter = new PresetGroupCtrlCenter(this);
            
            // DataInput

            base.AddInput(new ISystemInput(this, MAN_TYPE.DATA));
            // Together with the DATA input just above, one ISystemInput is registered for each of
            // the MON, REC and VIEW managers; Release removes them all with base.ClearInput.
            base.AddInput(new ISystemInput(this, MAN_TYPE.MON));
            base.AddInput(new ISystemInput(this, MAN_TYPE.REC));
            base.AddInput(new ISystemInput(this, MAN_TYPE.VIEW));
        }

        /// <summary>
        /// Runs Release if the object is collected without it. Release suppresses finalization
        /// first, so this path does not run a second time.
        /// </summary>
        ~SystemMan()
        {
            Release();
        }

        /// <summary>
        /// Shuts down in a fixed order: the status, the work thread, the PTZ thread, the timer,
        /// then the media provider, preset groups and inputs. Each stage has its own try block, so
        /// an exception in one stage is logged and does not skip the stages after it.
        /// </summary>
        public void Release()
        {
            // Environment.Exit below runs the finalizers; this one would call Release again and
            // wait there until the runtime gives up on it.
            GC.SuppressFinalize(this);
            // Status is set to STOP before anything is released, so code that checks it sees the
            // service as stopped while teardown is under way.
            m_nStatus = SERVICE_STATUS.STOP;

            try
            {

                // Clearing the flag asks the thread loop to finish. Join(5000) gives it up to 5
                // seconds, and only a thread still alive after that is aborted and then waited on
                // with no time limit.
                if (m_WorkThread != null)
                {
                    m_bWorkThread = false;

                    if (!m_WorkThread.Join(5000) && m_WorkThread.IsAlive)
                    {
                        m_WorkThread.Abort();
                        m_WorkThread.Join();
                    }
                }

            }
            catch (Exception exp)
            {
                LogManager.OutputDebugString(String.Format("[EXCEPTION] Release : {0}\n{1}", exp.Message, exp.StackTrace));
            }

            try
            {
                // Same stop sequence as the work thread, applied to the PTZ polling thread.
                if (m_AutoAbsPtzThread != null)
                {
                    m_bAutoAbsPtzThread = false;

                    if (!m_AutoAbsPtzThread.Join(5000) && m_AutoAbsPtzThread.IsAlive)
                    {
                        m_AutoAbsPtzThread.Abort();
                        m_AutoAbsPtzThread.Join();
                    }
                }

            }
            catch (Exception exp)
            {
                LogManager.OutputDebugString(String.Format("[EXCEPTION] Release : {0}\n{1}", exp.Message, exp.StackTrace));
            }

            try
            { 
                if (m_WebServerMgmtTimer != null)
                {
                    // Timer.Dispose(WaitHandle) signals the handle once every queued callback has
                    // completed. Waiting on it without a timeout means no TimerWebServerMgmt call
                    // is still running while later components are released.
                    System.Threading.WaitHandle waitHandle = new AutoResetEvent(false);
                    m_WebServerMgmtTimer.Dispose(waitHandle);
                    waitHandle.WaitOne(Timeout.Infinite, false);
                    waitHandle.Close();
                    m_WebServerMgmtTimer = null;
                }
            }
            catch (Exception exp)
            {
                LogManager.OutputDebugString(String.Format("[EXCEPTION] Release : {0}\n{1}", exp.Message, exp.StackTrace));
            }

            try
            { 
                // Media provider, preset control and the input/sink lists go last, after both
                // threads and the timer that could still use them have stopped.
                m_MedProvider.Release();
                
                m_PresetGrpCtrlCenter.Dispose();

                base.ClearInput();
                base.ClearInputSink();
            }
            catch (Exception exp)
            {
                LogManager.OutputDebugString(String.Format("[EXCEPTION] Release : {0}\n{1}", exp.Message, exp.StackTrace));
            }

            // Environment.Exit ends the whole process with code 0, so Release never returns to its
            // caller, whether that is StopService or the finalizer.
            Environment.Exit(0);
        }

        /// <summary>
        /// Starts the service: it marks the status START, issues a START request, launches the work
        /// and PTZ threads, and sets the service name. It then checks the web server and arms the
        /// web server timer. It always returns 0.
        /// </summary>
        public override int StartService()
        {
            m_nStatus = SERVICE_STATUS.START;
            // A fresh START request goes through the same handler that Request uses for
            // REQ_TYPE.START, before any worker thread exists.
            Req_ServiceStart(new RequestObj(REQ_TYPE.START));

            // ## start thread

            ThreadStart WorkThreadStarter = new ThreadStart(ThreadWork);
            m_WorkThread = new Thread(WorkThreadStarter);
            // The flag must be true before Start, or the thread loop could see false and exit at
            // once.
            m_bWorkThread = true;
            m_WorkThread.Name = "WorkThread";
            m_WorkThread.Start();

            ThreadStart ptzThreadStarter = new ThreadStart(ThreadGetAutoAbsPtz);
            m_AutoAbsPtzThread = new Thread(ptzThreadStarter);
            // Same ordering rule as the work thread: the flag is set before the thread starts.
            m_bAutoAbsPtzThread = true;
            m_AutoAbsPtzThread.Name = "GetAutoAbsPtz";
            m_AutoAbsPtzThread.Start();

            // 서비스 명 설정 (MG)
            CommUtil.SetServiceName("MG");

            // 웹서버 실행 상태확인 및 대기/시작 설정
            // Guarded as in TimerWebServerMgmt: a failed check is logged and the service starts on.
            try
            {
                // Any exception from the check is logged, and the timer below is still armed.
                CheckWebServerHTTPPort(false);
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(1, this, string.Format("[EXCEPTION] StartService : {0}", ex.Message));
            }

            // 웹서버 상태체크 타이머 설정
            m_WebServerMgmtTimer = new Timer(new TimerCallback(TimerWebServerMgmt));
            // A due time of 43200000 ms with a period of 0 fires TimerWebServerMgmt once, 12 hours
            // after start. Periodic signaling is off unless Change is called again.
            m_WebServerMgmtTimer.Change(m_nWebServerRestartPeriod, 0);

            return 0;
        }

        public override int StopService()
        {
            // Release ends the process, so the return below is not reached in practice.
            Release();

            return 0;
        }

        /// <summary>
        /// Every accepted input gets an IViewInputSink, whatever its manager type. The sink is
        /// registered with the base before it accepts the input.
        /// </summary>
        public override int AcceptInput(IManInput Input)
        {
            IManInputSink Sink = new IViewInputSink(this, Input.ManType);
            base.AddInputSink(Sink);
            Sink.AcceptInput(Input);

            return 0;
        }

        /// <summary>
        /// Dispatches a request by m_nCommand. Most commands go to a Req_ handler in this class.
        /// Commands owned by another manager go through RequestEx, with the target type (REC, DATA,
        /// MON) given where one is named. Commands not listed return 0 with no response sent.
        /// </summary>
        public override int Request(ref RequestObj ReqObj)
        {
            // Every request is logged before dispatch, including commands that are ignored.
            DisplayRequestLog(ReqObj);

            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.START:                    return Req_ServiceStart(ReqObj);
                case REQ_TYPE.STOP:                     return Req_ServiceStop(ReqObj);
                case REQ_TYPE.HEART_BEAT:               return Req_HeartBeat(ReqObj);
                
                case REQ_TYPE.USER_LOGIN:               return Req_LogIn(ReqObj);
                case REQ_TYPE.USER_LOGOUT:              return Req_LogOut(ReqObj);
                case REQ_TYPE.USER_LOGOUT_SESSION:      return Req_LogOutSession(ReqObj);   
                
                case REQ_TYPE.ADD:                      return Req_AddObject(ref ReqObj);
                case REQ_TYPE.DELETE:                   return Req_DeleteObject(ReqObj);
                case REQ_TYPE.UPDATE:                   return Req_UpdateObject(ReqObj);
                case REQ_TYPE.GET:                      return Req_GetObject(ref ReqObj);

                case REQ_TYPE.DEVICE_CONNECT:           return Req_DeviceConnect(ReqObj);
                case REQ_TYPE.DEVICE_DISCONNECT:        return Req_DeviceDisConnect(ReqObj);
                case REQ_TYPE.DEVICE_AUTOSCAN:          return Req_DeviceAutoScan(ReqObj);
                case REQ_TYPE.DEVICE_IPINSTALL:         return Req_DeviceIpInstall(ReqObj);
                case REQ_TYPE.DEVICE_IO:                return Req_DeviceIo(ReqObj);
                case REQ_TYPE.DEVICE_RECORD:            return Req_DeviceRecord(ReqObj);
                // Validity checks are handled by the recording manager, not here.
                case REQ_TYPE.VALIDITYCHECK:            return RequestEx(ref ReqObj, MAN_TYPE.REC);

                case REQ_TYPE.OPEN_MEDIA:               return Req_MediaOpen(ref ReqObj);
                case REQ_TYPE.CLOSE_MEDIA:              
                    {
                        // A close that is part of a media change is forwarded as is. Other closes
                        // are handled locally by Req_MediaClose.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIA_CHANGE_REQ)
                        {
                            return RequestEx(ref ReqObj);
                        }
                        else
                        {
                            return Req_MediaClose(ReqObj);
                        }
                    }
                case REQ_TYPE.CONTROL_MEDIA:            return Req_MediaControl(ReqObj);
                case REQ_TYPE.TALK_MEDIA:               return Req_MediaTalk(ReqObj);
                case REQ_TYPE.OPEN_RELAY_MEDIA:         return RequestEx(ref ReqObj);

                case REQ_TYPE.SEARCH_AUTHORITY:         return Req_SearchAuthority(ReqObj);
                case REQ_TYPE.SEARCH_AUTHORITY_RELEASE: return Req_SearchAuthorityRelease(ReqObj);
                case REQ_TYPE.SEARCH_OPEN_ARCHIVE:
                    {
                        // Only a first data item whose exact type is SearchTime gets the DST pass
                        // below. Any other request is forwarded unchanged by RequestEx at the end.
                        if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0].GetType() == typeof(SearchTime))
                        {
                            SearchTime searchTime = (SearchTime)ReqObj.m_lstData[0];
                            BaseUnit baseChannel = m_DataCenter.GetChannel(searchTime.Uuid);
                            
                            // An unknown channel Uuid skips the checks, and the search is still
                            // forwarded.
                            if (baseChannel != null)
                            {
                                // All three fields must be at or below 1970, 1, 1 for rejection.
                                // For example, 1970-01-01 is rejected and answered at once with
                                // CHANNEL_INVALID_SEARCH_TIME. 2000-01-01 fails the year test and
                                // proceeds, and 1969-05-01 also proceeds because its month 5 is
                                // above 1.
                                if (searchTime.m_tStart.wYear <= 1970 && searchTime.m_tStart.wMonth <= 1 && searchTime.m_tStart.wDay <= 1)
                                {
                                    ReqObj.m_nResCode = RES_CODE.CHANNEL_INVALID_SEARCH_TIME;
                                    return base.OnResponse(ReqObj);
                                }

                                // The start fields are read as a UTC instant, so the DST flag
                                // follows the channel's m_TimeZone at that instant.
                                DateTime utcStartDt = new DateTime(searchTime.m_tStart.wYear, 
                                                                    searchTime.m_tStart.wMonth,
                                                                    searchTime.m_tStart.wDay, 
                                                                    searchTime.m_tStart.wHour,
                                                                    searchTime.m_tStart.wMinute, 
                                                                    searchTime.m_tStart.wSecond, 
                                                                    DateTimeKind.Utc);

                                // bDST becomes 1 or 0 in the SearchTime object itself, so the
                                // forwarded request carries the flag.
                                if (((BaseComponent)baseChannel).m_TimeZone.IsDaylightSavingTime(utcStartDt))
                                    searchTime.m_tStart.bDST = 1;
                                else
                                    searchTime.m_tStart.bDST = 0;
                                
                                // The end time gets the same UTC reading and DST marking as the
                                // start time. Start and end are judged separately, so a range that
                                // crosses a DST change can carry different flags.
                                DateTime utcEndDt = new DateTime(searchTime.m_tEnd.wYear,
                                                                    searchTime.m_tEnd.wMonth,
                                                                    searchTime.m_tEnd.wDay,
                                                                    searchTime.m_tEnd.wHour,
                                                                    searchTime.m_tEnd.wMinute,
                                                                    searchTime.m_tEnd.wSecond, 
                                                                    DateTimeKind.Utc);

                                if (((BaseComponent)baseChannel).m_TimeZone.IsDaylightSavingTime(utcEndDt))
                                    searchTime.m_tEnd.bDST = 1;
                                else
                                    searchTime.m_tEnd.bDST = 0;
                            }
                        }

                        // Reached both after the DST pass and when the pass was skipped.
                        return RequestEx(ref ReqObj);
                    }
                case REQ_TYPE.SEARCH_BOOKMARK:          return RequestEx(ref ReqObj, MAN_TYPE.REC);
                case REQ_TYPE.SEARCH_THUMBNAIL:         return RequestEx(ref ReqObj, MAN_TYPE.REC);

                case REQ_TYPE.PTZ_CONTROL:              return Req_PtzControl(ref ReqObj);
                case REQ_TYPE.SW_UPLOAD:                return Req_SwUpload(ReqObj);
                case REQ_TYPE.CONFIG_INITIALIZE:        return Req_ConfigInitialize(ReqObj);
                case REQ_TYPE.CONFIG_IMPORT:            return Req_ConfigImport(ReqObj);
                case REQ_TYPE.CONFIG_EXPORT:            return Req_ConfigExport(ReqObj);
                case REQ_TYPE.REQ_MEDIA_SERVER_CONFIG:  return Req_MediaServerConfig(ReqObj);
                case REQ_TYPE.REQ_VIDEO_PROFILE:        return Req_VideoProfile(ReqObj);
                case REQ_TYPE.REQ_DEFOG:                return Req_Defog(ReqObj);
                case REQ_TYPE.REQ_CAMERA_CONNECT:       return Req_CameraConnect(ReqObj);
                case REQ_TYPE.REQ_CAMERA_DISCONNECT:    return Req_CameraDisconnect(ReqObj);
                case REQ_TYPE.REQ_GET_SNMP:             return Req_GetSnmp(ReqObj);
                case REQ_TYPE.TALK_ACTION:              return Req_TalkAction(ReqObj);
                case REQ_TYPE.EVENT_LIST:               return RequestEx(ref ReqObj, MAN_TYPE.DATA);
                case REQ_TYPE.EVENT_SUBSCRIBE:          return RequestEx(ref ReqObj, MAN_TYPE.DATA);
                case REQ_TYPE.SUB_EVENT:                return RequestEx(ref ReqObj, MAN_TYPE.DATA);
                case REQ_TYPE.REQ_UPDATE_LICENSE:       return Req_UpdateLicense(ref ReqObj);
                // Metadata open and close go straight to the media provider. Their replies come
                // back through Response to the same provider.
                case REQ_TYPE.METADATA_OPEN:            return m_MedProvider.Req_MetadataOpen(ref ReqObj);
                case REQ_TYPE.METADATA_CLOSE:           return m_MedProvider.Req_MetadataClose(ReqObj);
                case REQ_TYPE.CHECK_PERMISSION:         return RequestEx(ref ReqObj, MAN_TYPE.DATA);
                case REQ_TYPE.GET_CHECK_PERMISSION_USER: return RequestEx(ref ReqObj, MAN_TYPE.DATA);        
                case REQ_TYPE.REQ_STREAMING_INFO:       return Req_StreamingInfo(ref ReqObj);
                case REQ_TYPE.REQ_TALK_INFO:            return Req_TalkInfo(ref ReqObj);
                case REQ_TYPE.MULTI_SET_PASSWORD:       return RequestEx(ref ReqObj, MAN_TYPE.DATA);
            }

            return 0;
        }

        /// <summary>
        /// Heartbeat, media open, statistics-add media control and login replies are handled at
        /// once on the calling thread. Every other reply is queued in m_qRecvData. Always returns
        /// 0.
        /// </summary>
        public override int OnResponse(RequestObj ResObj)
        {
            if(ResObj.m_nCommand == REQ_TYPE.HEART_BEAT || ResObj.m_nCommand == REQ_TYPE.OPEN_MEDIA
                || (ResObj.m_nCommand == REQ_TYPE.CONTROL_MEDIA && ResObj.m_nSubCommand == SUB_REQ_TYPE.REQ_ADD_STATISTICS)
                || ResObj.m_nCommand == REQ_TYPE.USER_LOGIN)
            {
                // Called directly here, so these replies skip the queue and any delay behind
                // queued items.
                Response(ResObj);
            }
            else
            {
                // Locking on the queue keeps concurrent callers from corrupting the Queue, which
                // is not thread-safe.
                lock (m_qRecvData)
                {
                    m_qRecvData.Enqueue(new RecvData(RECV_DATA_TYPE.RESPONSE, ResObj));
                }
            }

            return 0;
        }

        /// <summary>
        /// Same split as OnResponse: monitoring data and record sync events go straight to Event,
        /// and all other events are queued with the EVENT tag.
        /// </summary>
        public override int OnEvent(EventObj EvtObj)
        {
            if (EvtObj.m_nCommand == EVENT_TYPE.EVENT_SERVICE_MONITORING_DATA ||
                EvtObj.m_nCommand == EVENT_TYPE.EVENT_RECORD_SYNC)
            {
                Event(EvtObj);
            }
            else
            {
                lock (m_qRecvData)
                {
                    m_qRecvData.Enqueue(new RecvData(RECV_DATA_TYPE.EVENT, EvtObj));
                }
            }
            
            return 0;
        }

        /// <summary>
        /// Routes a reply by command to a Res_ handler, to the media provider, or back through
        /// OnResponseEx. Some commands return directly from the switch. Others set nRet and break,
        /// and a command with no case returns 0.
        /// </summary>
        public int Response(RequestObj ResObj)
        {
            int nRet = 0;

            try
            {
                switch (ResObj.m_nCommand)
                {
                    case REQ_TYPE.ADD: return Res_AddObject(ResObj);
                    case REQ_TYPE.DELETE: 
                        {
                            // Deletes of a record server or media server are treated like a device
                            // disconnect, and camera deletes go to Res_CameraDelete.
                            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORD_SERVER_DELETE || 
                                ResObj.m_nSubCommand == SUB_REQ_TYPE.RES_MEDIA_SERVER_DELETE)
                            {
                                return Res_DeviceDisConnect(ResObj);
                            }
                            else if(ResObj.m_nSubCommand == SUB_REQ_TYPE.RES_DEVICE_CAMERA_DELETE)
                            {
                                return Res_CameraDelete(ResObj);
                            }
                            else
                            {
                                // Any other delete subcommand is not handled and yields 0.
                                break;
                            }
                        }
                    case REQ_TYPE.UPDATE: return Res_UpdateObject(ResObj);
                    case REQ_TYPE.GET: return Res_GetObject(ResObj);

                    case REQ_TYPE.DEVICE_CONNECT: return Res_DeviceConnect(ResObj);
                    case REQ_TYPE.DEVICE_DISCONNECT: return Res_DeviceDisConnect(ResObj);
                    case REQ_TYPE.DEVICE_RECORD:
                    case REQ_TYPE.DEVICE_RECORD_UPDATE:
                    case REQ_TYPE.DEVICE_RECORD_CLEAR:
                        {
                            return Res_DeviceRecord(ResObj);
                        }

                    case REQ_TYPE.OPEN_MEDIA: return m_MedProvider.Res_MediaOpen(ResObj);
                    case REQ_TYPE.CLOSE_MEDIA: return m_MedProvider.Res_MediaClose(ResObj);
                    case REQ_TYPE.METADATA_OPEN: return m_MedProvider.Res_MetadataOpen(ResObj);
                    case REQ_TYPE.METADATA_CLOSE: return m_MedProvider.Res_MetadataClose(ResObj);
                    case REQ_TYPE.CONTROL_MEDIA: return m_MedProvider.Res_MediaControl(ResObj);
                    case REQ_TYPE.TALK_MEDIA:
                        {
                            // Talk control replies go to Res_MediaTalkControl. Any other talk
                            // reply is forwarded only when PeekLastManType still names a manager.
                            if (ResObj.m_nParam == (int)TALK_TYPE.TALK_CONTROL)
                            {
                                nRet = Res_MediaTalkControl(ResObj);
                            }
                            else
                            {
                                if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                                {
                                    nRet = Res_MediaTalkStatus(ResObj);
                                }
                                else
                                {
                                    // With MAN_TYPE.NONE there is no manager left to route the
                                    // reply back to, so it is dropped with 0.
                                    nRet = 0;
                                }
                            }

                            return nRet;
                        }
                    case REQ_TYPE.OPEN_RELAY_MEDIA:
                    case REQ_TYPE.CLOSE_RELAY_MEDIA:
                    {
                            // Relay media replies follow the same rule: they are passed back only
                            // while a manager type remains on the request.
                            if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                            {
                                nRet = OnResponseEx(ResObj);
                            }
                            else
                            {
                                nRet = 0;
                            }
                            return nRet;
                    }

                    case REQ_TYPE.PTZ_CONTROL: nRet = Res_PtzControl(ResObj); return nRet;
                    case REQ_TYPE.INPUT_OUTPUT_CONTROL_RES: nRet = Res_AlarmOutCtrl(ResObj); return nRet;
                    case REQ_TYPE.EVENT_LIST:
                    case REQ_TYPE.SUB_EVENT:
                    case REQ_TYPE.EVENT_SUBSCRIBE:
                        {
                            nRet = OnResponseEx(ResObj);
                            break;
                        }
                    case REQ_TYPE.CONFIG_EXPORT_RES:
                        {
                            // An export result is turned back into a CONFIG_EXPORT request and
                            // sent to the DATA manager. The return value of RequestEx is ignored,
                            // so nRet stays 0.
                            ResObj.m_nCommand = REQ_TYPE.CONFIG_EXPORT;
                            RequestEx(ref ResObj, MAN_TYPE.DATA);
                            break;
                        }

                    case REQ_TYPE.REQ_MEDIA_SERVER_CONFIG: nRet = Res_MediaServerConfig(ResObj); break;
                    case REQ_TYPE.REQ_VIDEO_PROFILE: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.SEARCH_AUTHORITY: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.SEARCH_AUTHORITY_RELEASE: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.SEARCH_OPEN_ARCHIVE:
                    case REQ_TYPE.SEARCH_BOOKMARK:
                    case REQ_TYPE.SEARCH_THUMBNAIL:
                    case REQ_TYPE.SEARCH_IMPACT_MEDIA:
                        nRet = OnResponseEx(ResObj);
                        break;
                    case REQ_TYPE.REQ_DEFOG: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.REQ_CAMERA_CONNECT: nRet = Res_CameraConnect(ResObj); break;
                    case REQ_TYPE.REQ_CAMERA_DISCONNECT: nRet = Res_CameraDisconnect(ResObj); break;
                    case REQ_TYPE.REQ_GET_SNMP: nRet = Res_GetSnmp(ResObj); break;
                    case REQ_TYPE.TALK_ACTION: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.VALIDITYCHECK: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.REQ_UPDATE_LICENSE: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.DDNS_REGISTER: nRet = Res_DdnsRegister(ResObj); break;

                    case REQ_TYPE.DEVICE_AUTOSCAN: 
                        {
                            // An autoscan result becomes a DEVICE_IPINSTALL request for the MON
                            // manager, so scanned devices go on to IP install.
                            ResObj.m_nCommand = REQ_TYPE.DEVICE_IPINSTALL;
                            RequestEx(ref ResObj, MAN_TYPE.MON);
                            break;
                        }
                    case REQ_TYPE.CHECK_PERMISSION: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.GET_CHECK_PERMISSION_USER: nRet = OnResponseEx(ResObj); break;
                    case REQ_TYPE.MULTI_SET_PASSWORD: nRet = Res_SetMultiPassword(ResObj); break;
                }                   
            }
            catch (Exception exp)
            {
                // Exceptions from any handler are logged here. The method then returns nRet as it
                // was before the throw, 0 if no handler had assigned it.
                LogManager.OutputDebugString(1, this, String.Format("[EXCEPTION] Response : {0}\n{1}", exp.Message, exp.StackTrace));
            }

            return nRet;
        }
        #endregion
    }
}
