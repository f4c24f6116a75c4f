/*
 * Routes work through the system manager. Event dispatches incoming events by command to dedicated
 * handlers, the media provider or other managers. OnMedia hands each media object either to a
 * queue or straight to the media provider. RequestEx forwards requests to a destination manager,
 * and OnResponseEx routes the responses back. Requests and responses pair up through the requestor
 * stack on RequestObj: RequestEx pushes this manager's type before forwarding, and OnResponseEx
 * pops the top entry to choose which input sink receives the response. Event and OnResponseEx
 * catch and log exceptions instead of letting them reach the caller.
 */
using System;
using System.Collections.Generic;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using LogLib;

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        /// <summary>
        /// Handles one event in two passes: the first switch only writes a trace line, and the
        /// second dispatches. A case that returns hands back its handler's result and skips the
        /// general OnEventEx call at the end. A case that breaks falls through to OnEventEx(EvtObj,
        /// null). Any exception is logged and the method returns 0, so a failed handler and a
        /// success look the same to the caller.
        /// </summary>
        public int Event(EventObj EvtObj)
        {
            try
            {
                // Logging pass. The first group of detection and alarm events is not traced here
                // at all. Network close and the manage events trace at level 5 without a channel
                // lookup, and every other command traces at level 1.
                switch (EvtObj.m_nCommand)
                {
                    case EVENT_TYPE.EVT_FACE_DETECT:
                    case EVENT_TYPE.EVT_CONTACT:
                    case EVENT_TYPE.EVT_ALARM_IN:
                    case EVENT_TYPE.EVT_MOTION_DETECT:
                    case EVENT_TYPE.EVT_VIDEOLOSS:
                    case EVENT_TYPE.EVT_VIDEORESTORE:
                    case EVENT_TYPE.EVT_IV_DETECT:
                    case EVENT_TYPE.EVT_AUDIO_DETECTED:
                    case EVENT_TYPE.EVT_FOG_DETECT:
                    case EVENT_TYPE.EVT_AUDIO_ANALYTICS:
                        break;
                    case EVENT_TYPE.EVT_NET_CLOSE:
                    case EVENT_TYPE.EVT_MANAGE_MONITORING:
                    case EVENT_TYPE.EVT_MANAGE_NVR_SNMP:
                    case EVENT_TYPE.EVT_MANAGE_DVR_SNMP:
                        // Event time is converted with ToLocalTime only for the trace text; EvtObj
                        // itself is not changed.
                        LogManager.OutputDebugString(5, this, String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
                            EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));
                        break;
                    default:
                        // For any other command the UUID is resolved through the data center so
                        // the trace can carry the channel name. A missing channel still logs, only
                        // without Name and NameExt.
                        BaseUnit cam = m_DataCenter.GetChannel(EvtObj.m_Uuid);
                        if (cam == null)
                        {
                            LogManager.OutputDebugString(1, this, String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
                                EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));       // CAM NULL ERROR
                        }
                        else
                        {
                            // NameExt is always written as an empty string in this format.
                            LogManager.OutputDebugString(1, this, String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3}),Name({4}),NameExt({5})] : TIME({6})",
                                EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, cam.Name , "", EvtObj.m_tEvent.ToLocalTime()));
                        }
                        break;
                }
                // Dispatch pass. A command can appear in both switches: EVT_NET_CLOSE, for
                // example, is traced at level 5 above and then forwarded only to the network
                // provider below.
                switch (EvtObj.m_nCommand)
                {
                    case EVENT_TYPE.EVT_INIT:
                        // Only camera initialisation is registered here. Any other sub command
                        // breaks out and reaches the OnEventEx(EvtObj, null) call after the
                        // switch.
                        if (EvtObj.m_nSubCommand != SUB_EVENT_TYPE.CAMERA)
                            break;
                        return Evt_RegisterCamera(EvtObj);
                    case EVENT_TYPE.EVT_UPDATE:
                        // Camera and device updates both go to Evt_CameraDelete; other sub
                        // commands fall through to the OnEventEx(EvtObj, null) call.
                        if (EvtObj.m_nSubCommand != SUB_EVENT_TYPE.CAMERA &&
                            EvtObj.m_nSubCommand != SUB_EVENT_TYPE.DEVICE)
                            break;
                        return Evt_CameraDelete(EvtObj);
                    case EVENT_TYPE.EVT_OBJECT_UPDATE:
                        return Evt_UpdateObject(EvtObj);
                    case EVENT_TYPE.EVT_DEVICE_CONNECT:
                        {
                            return Evt_DeviceConnect(EvtObj);
                        }
                    case EVENT_TYPE.EVT_DEVICE_DISCONNECT:
                        {
                            return Evt_DeviceDisConnect(EvtObj);
                        }
                    case EVENT_TYPE.EVT_FACE_DETECT:
                    case EVENT_TYPE.EVT_CUSTOM:
                        // Face detection and custom events go straight to the work pool's input
                        // sink. If no sink is registered the event is dropped, and in either case
                        // 0 is returned without reaching the final OnEventEx call.
                        IManInputSink target = null;
                        if ((target = GetInputSink(MAN_TYPE.MAN_WORKPOOL)) != null)
                        {
                            target.OnEvent(EvtObj);
                        }
                        return (0);                        
                    case EVENT_TYPE.EVT_TRANSCODER_CONNECT:
                        // Transcoder connection is passed to NotifyEventWithoutOwner and then
                        // returns 0, so it also skips the final OnEventEx call.
                        NotifyEventWithoutOwner(EvtObj);
                        return (0);
                    case EVENT_TYPE.EVT_TRANSCODER_CONNECTPRE:
                    case EVENT_TYPE.EVT_DEVICE_CONFIG:
                        {
                            // The pre-connect transcoder event and device configuration share
                            // Evt_DeviceRecord.
                            return Evt_DeviceRecord(EvtObj);
                        }
                    case EVENT_TYPE.EVT_MEDIA_RESTART:
                    case EVENT_TYPE.EVT_MEDIA_RSTP_CLOSE:
                    case EVENT_TYPE.EVT_MEDIA_STOP:
                    case EVENT_TYPE.EVT_MEDIA_TIMEOUT:
                    case EVENT_TYPE.EVT_MEDIA_RECONNECT:
                        // All five media stream state changes are handled by the media provider,
                        // whose result becomes Event's return value.
                        return m_MedProvider.Evt_MediaEvent(EvtObj);
                    case EVENT_TYPE.EVT_MULTICAST_INFO:
                        return m_MedProvider.Evt_MulticastInfo(EvtObj);
                    case EVENT_TYPE.EVT_MOTION_DETECT:
                        {
                            return Evt_MotionDetect(EvtObj);
                        }
                    case EVENT_TYPE.EVT_AUDIO_DETECTED:
                        {
                            return Evt_AudioDetect(EvtObj);
                        }
                    case EVENT_TYPE.EVT_VIDEOLOSS:
                        {
                            return Evt_VideoLoss(EvtObj);
                        }
                    case EVENT_TYPE.EVT_VIDEORESTORE:
                        {
                            // Restore uses the same handler as video loss, so that handler must
                            // tell the two apart by m_nCommand.
                            return Evt_VideoLoss(EvtObj);
                        }
                    case EVENT_TYPE.EVT_CONTACT:
                        // Contact events are not traced in the first pass and not dispatched here:
                        // they return 0 before the final OnEventEx call.
                        return 0;
                    case EVENT_TYPE.EVT_IV_DETECT:
                        {
                            return Evt_IVDetect(EvtObj);
                        }
                    case EVENT_TYPE.EVT_ALARM_IN:
                        {
                            return Evt_AlarmIn(EvtObj);
                        }
                    case EVENT_TYPE.EVT_ALARM_OUT:
                    case EVENT_TYPE.EVT_ALARM_OUT_STATUS:
                        {
                            return Evt_AlarmOut(EvtObj);
                        }
                    case EVENT_TYPE.EVT_CODEC_ERROR:
                        return Evt_MediaCovert(EvtObj);
                    case EVENT_TYPE.EVT_CAMEAR_OFF:
                        return Evt_CameraOff(EvtObj);
                    case EVENT_TYPE.EVT_DEVICE_RECORD:
                        // OnEventEx is given an explicit target list here, the work pool, unlike
                        // the null list used at the end of the method.
                        return OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MAN_WORKPOOL });
                    case EVENT_TYPE.EVT_CODEC_CHANGE:
                        return m_MedProvider.Evt_CodecChange(EvtObj);
                    case EVENT_TYPE.EVT_MEDIA_SERVER_INFO:
                        return Evt_MediaServerConfig(EvtObj);


                    // Network close, connect and connection info all target only the network
                    // provider; close has its own case but takes the same path.
                    case EVENT_TYPE.EVT_NET_CLOSE:
                        return OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MAN_NETPROVIDER });
                    case EVENT_TYPE.EVT_NET_CONNECT:
                    case EVENT_TYPE.EVT_CONN_INFO:
                        return OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MAN_NETPROVIDER });
                    case EVENT_TYPE.EVT_EVENT_WARNING:
                    case EVENT_TYPE.EVT_EVENT_ERROR:
                    case EVENT_TYPE.EVT_EVENT_INFO:
                        // Warning, error and info events are all sent to the work pool through
                        // OnEventEx.
                        return OnEventEx(EvtObj, new List<MAN_TYPE> { MAN_TYPE.MAN_WORKPOOL });

                    case EVENT_TYPE.EVT_DEFOCUS_DETECT:
                        return Evt_Defocused(EvtObj);
                    case EVENT_TYPE.EVT_AUDIO_ANALYTICS:
                        return Evt_AudioAnalyticsOccur(EvtObj);
                    case EVENT_TYPE.EVT_FOG_DETECT:
                        return Evt_FogDetect(EvtObj);

                    case EVENT_TYPE.EVT_MANAGE_SYSTEM_INFO:
                        // System info is traced at level 4 and then passed to the final OnEventEx
                        // call; no handler runs for it.
                        LogManager.OutputDebugString(4, this, String.Format("[EVT2] [CMD({0}/{1}),UUID({2}),PARAM({3})] : TIME({4})",
                            EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_Uuid, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime()));
                        break;
                    case EVENT_TYPE.EVT_UPDATE_LICENSE:
                        // The license and manage cases run their handler, ignore its result and
                        // then also reach the final OnEventEx call.
                        Evt_UpdateLicense(EvtObj);
                        break;
                    case EVENT_TYPE.EVT_MANAGE_MONITORING:
                        Evt_MonitoringInfo(EvtObj);
                        break;
                    case EVENT_TYPE.EVT_MANAGE_NVR_SNMP:
                        Evt_NvrSnmpInfo(EvtObj);
                        break;
                    case EVENT_TYPE.EVT_MANAGE_DVR_SNMP:
                        Evt_DvrSnmpInfo(EvtObj);
                        break;
                    default:
                        break;
                }
                // Reached only by cases that break, including the default case and the sub-command
                // filters of EVT_INIT and EVT_UPDATE.
                OnEventEx(EvtObj, null);
            }
            catch (Exception e)
            {
                // Message and stack trace are logged on one line; the return below still gives 0.
                LogManager.OutputDebugString(1, this, String.Format("[EXCEPTION] Event : {0}\n{1}",e.Message,e.StackTrace));
            }

            return 0;
        }

        /// <summary>
        /// When the data center enables the media thread, the object is queued and 0 is returned at
        /// once, so the result says nothing about processing. Otherwise the media provider handles
        /// the object on the caller's thread and its result is returned.
        /// </summary>
        public override int OnMedia(MediaObj MedObj)
        {
            if (m_DataCenter.IsEnableMediaThread)
            {
                // The queue itself is the lock object, so any code that reads or dequeues
                // m_lstMediaQueue must lock the same object to stay consistent with this enqueue.
                lock (m_MedProvider.m_lstMediaQueue)
                {
                    m_MedProvider.m_lstMediaQueue.Enqueue(MedObj);
                }

                return 0;
            }
            else
            {
                return m_MedProvider.OnMedia(MedObj);
            }
        }

        /// <summary>
        /// Forwards a request to the manager of nDestManType. With no input registered for the
        /// destination it logs and returns -1 without touching the requestor stack. Otherwise it
        /// pushes this manager's type and returns the destination's Request result.
        /// </summary>
        public override int RequestEx(ref RequestObj ReqObj, MAN_TYPE nDestManType)
        {
            IManInput target = null;

            // The request is traced only when PeekLastManType returns MAN_TYPE.NONE, so a request
            // that already carries a requestor type is not traced here.
            if (ReqObj.PeekLastManType() == MAN_TYPE.NONE)
            {
                DisplayRequestLog(ReqObj);
            }

            if ((target = GetInput(nDestManType)) == null)
            {
                // This error line uses the overload without a level or sender, and includes the
                // destination type that had no input.
                LogManager.OutputDebugString(
                    string.Format(
                        "[ERROR] RequestEx : CMD({0}/{1}) SEQ({2}) RES({3}) DEST MAN({4}) - NO INPUT, SKIP COMMAND",
                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nResCode, nDestManType));
                return -1;
            }

            // Pushed only after the destination is known to exist, so each forwarded request adds
            // exactly one entry. OnResponseEx later pops this entry to route the response back.
            ReqObj.PushRequestor(m_nManType);
            return target.Request(ref ReqObj);
        }

        #region Request & Response
        /// <summary>
        /// Routes a response back by popping the top requestor type. It returns 1 when PopRequestor
        /// reports a negative result, and -1 when no input sink exists for the popped type or an
        /// exception occurs. Otherwise it returns the sink's OnResponse result.
        /// </summary>
        public override int OnResponseEx(RequestObj ResObj)
        {
            MAN_TYPE targetMT = MAN_TYPE.NONE;
            IManInputSink target = null;

            try
            {
                // The two transfer info commands, REQ_TRANS_INFO and REQ_TRNAS_INFO_SELECT, are
                // left out of response logging; every other response goes to DisplayResponseLog
                // first.
                if (ResObj.m_nCommand != REQ_TYPE.REQ_TRANS_INFO &&
                    ResObj.m_nCommand != REQ_TYPE.REQ_TRNAS_INFO_SELECT)
                {
                    DisplayResponseLog(ResObj);
                }
                

                // A negative pop result means no requestor type could be taken, so there is no one
                // to reply to; this returns 1, not -1.
                if (ResObj.PopRequestor(ref targetMT) < 0)
                    return 1;

                // The entry has already been removed by the pop above, so returning -1 here does
                // not put it back on the stack.
                if ((target = GetInputSink(targetMT)) == null)
                    return (-1);

                return target.OnResponse(ResObj);
            }
            catch (Exception ex)
            {
                // The message and the stack trace go out as two separate log lines with the same
                // command prefix.
                LogManager.OutputDebugString(string.Format("[EXCEPTION] OnResponseEx의 OnResponse(CMD:{0})에서 예외발생!, {1}", ResObj.m_nCommand, ex.Message));
                LogManager.OutputDebugString(string.Format("[EXCEPTION] OnResponseEx의 OnResponse(CMD:{0})에서 예외발생!, {1}", ResObj.m_nCommand, ex.StackTrace));
            }
            return -1;
        }

        private void AC_OnResponse(IAsyncResult ar)
        {
            RequestObj ReqObj = (RequestObj)ar.AsyncState;
        }

        /// <summary>
        /// Writes one trace line for a request, taking the fields from the first item in m_lstData
        /// according to m_nCommand. Each typed case casts m_lstData[0] to the type its command
        /// implies, so the list must be non-empty and hold that type. Only REQ_DEVICE_SYNC checks
        /// the count. All lines use level 1 except REQ_USER_LOG at level 4, and REQ_MEDIA_TALK
        /// writes nothing.
        /// </summary>
        private void DisplayRequestLog(RequestObj ReqObj)
        {
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.REQ_CAM_INFO:
                    LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] : UUID({5}))",
                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), ReqObj.m_lstData[0].Uuid));
                    break;
                case REQ_TYPE.REQ_DEVICE_SYNC:
                    // Device sync is the only case that tolerates an empty data list: with Count
                    // 0, the UUID slot holds the literal text lstData Count 0.
                    LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] : UUID({5}))",
                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), ReqObj.m_lstData.Count > 0 ? ReqObj.m_lstData[0].Uuid.ToString() : "lstData Count 0"));
                    break;
                case REQ_TYPE.REQ_CHANNEL_INFO:
                case REQ_TYPE.REQ_CHANNEL_SYNC:
                    {
                        // Channel info and channel sync both expect a BaseComponent first and log
                        // only its UUID.
                        BaseComponent dev = (BaseComponent)ReqObj.m_lstData[0];
                        LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                            string.Format(" : UUID({0})", dev.Uuid));
                        break;
                    }
                case REQ_TYPE.REQ_MEDIA_INFO:
                case REQ_TYPE.REQ_MEDIA:
                    {
                        MediaReq ptr;
                        // Media requests are traced only when a requestor type is present.
                        // RequestEx calls this method only when PeekLastManType is NONE, so on
                        // that path these two commands produce no line.
                        if (ReqObj.PeekLastManType() != MAN_TYPE.NONE)
                        {
                            ptr = (MediaReq)ReqObj.m_lstData[0];

                            // Audio streams log without time information; video streams add detail
                            // depending on the command.
                            if (ptr.m_nStreamType == STREAM_TYPE.AUDIO)
                            {
                                LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                    ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                    string.Format(" : MID({0}),UUID({1}),VID({2}),TYPE({3}))", ptr.m_nMediaID,
                                    ptr.Uuid, ptr.m_nProfile, ptr.m_nStreamType));
                            }
                            else
                            {
                                if (ReqObj.m_nCommand == REQ_TYPE.REQ_MEDIA_INFO)
                                {
                                    // For REQ_MEDIA_INFO the start of the first time range is
                                    // logged, or the literal NULL when m_lstTime is empty. A
                                    // request with two ranges logs only the first range's
                                    // m_tStart.
                                    if (ptr.m_lstTime.Count > 0)
                                    {
                                        LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                            string.Format(" : MID({0}),UUID({1}),VID({2}),TYPE({3}),START({4}),TrackID({5})", ptr.m_nMediaID,
                                              ptr.Uuid, ptr.m_nProfile, ptr.m_nStreamType, ptr.m_lstTime[0].m_tStart, ptr.m_nTrackID));
                                    }
                                    else
                                    {
                                        LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                            string.Format(" : MID({0}),UUID({1}),VID({2}),TYPE({3}),START({4}),TrackID({5})", ptr.m_nMediaID,
                                              ptr.Uuid, ptr.m_nProfile, ptr.m_nStreamType, "NULL", ptr.m_nTrackID));
                                    }
                                }
                                else
                                {
                                    // REQ_MEDIA video requests log only media ID, UUID, profile
                                    // and stream type.
                                    LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                        string.Format(" : MID({0}),UUID({1}),VID({2}),TYPE({3})", ptr.m_nMediaID,
                                          ptr.Uuid, ptr.m_nProfile, ptr.m_nStreamType));
                                }
                            }
                        }
                        break;
                    }
                case REQ_TYPE.REQ_MEDIA_CONTROL:
                    {
                        MediaCtrl ptr = (MediaCtrl)ReqObj.m_lstData[0];

                        // Fast forward logs the speed only; every other control also logs
                        // m_tStart.
                        if (ptr.m_nControl == MEDIA_CONTROL.FF)
                        {
                            LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}))", ptr.m_nMediaID, ptr.Uuid,
                                ptr.m_nControl, ptr.m_nSpeed));
                        }
                        else
                        {
                            LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}),START({4})", ptr.m_nMediaID, ptr.Uuid,
                                ptr.m_nControl, ptr.m_nSpeed, ptr.m_tStart));
                        }
                        break;
                    }
                case REQ_TYPE.REQ_MEDIA_TALK_CONTROL:
                    {
                        MediaTalkCtrl ptr = (MediaTalkCtrl)ReqObj.m_lstData[0];
                        string szDisplayString = string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                                                string.Format(" : CTRL({0})", ptr.m_nControl);

                        // Each talk entry appends its UUID and media ID in brackets. With an empty
                        // entry list, the line ends after CTRL.
                        foreach (var entry in ptr.m_lstEntry)
                        {
                            szDisplayString += string.Format(" [TALK UUID({0}), MID({1})]", entry.m_Uuid, entry.m_nMediaID);
                        }

                        LogManager.OutputDebugString(1, this, szDisplayString);
                        break;
                    }
                case REQ_TYPE.REQ_EXPORT_AUTH:
                    {
                        SearchAuthority ptr = (SearchAuthority)ReqObj.m_lstData[0];

                        LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                            string.Format(" : UUID({0})", ptr.Uuid));
                        break;
                    }
                case REQ_TYPE.REQ_SEARCH:
                case REQ_TYPE.REQ_SEARCH_SIMPLE:
                    {
                        // Both search commands expect a SearchTime first and log its UUID with the
                        // start and end of the range.
                        SearchTime ptr = (SearchTime)ReqObj.m_lstData[0];

                        LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                            string.Format(" : UUID({0}),START({1}),END({2})", ptr.Uuid, ptr.m_tStart, ptr.m_tEnd));
                        break;
                    }
                case REQ_TYPE.REQ_PTZ:
                    {
                        // The PTZ line logs the control's own command and action plus its UUID and
                        // parent UUID.
                        PtzCtrl ptr = (PtzCtrl)ReqObj.m_lstData[0];

                        LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) +
                            string.Format(" : PTZ_COMMAND({0}),ACTION({1}, UUID({2}), PUID({3}))", ptr.m_nCommand, ptr.m_nAction, ptr.Uuid, ptr.ParentUuid));
                        break;
                    }
                case REQ_TYPE.REQ_DEVICE_INFO:
                    {
                        // Device info logs by sub command. Common config names the camera or
                        // device itself, VIDEO resolves the channel through the data center, and
                        // any other sub command gets the generic line.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.CAM_COMMON_CONFIG)
                        {
                            // The cast to BaseUnit happens before the DataType test below, so the
                            // first item must be a BaseUnit even when it is a device.
                            if (((BaseUnit)ReqObj.m_lstData[0]).ChannelType == CHANNEL_TYPE.CAMERA)
                            {
                                BaseUnit cam = (BaseUnit)ReqObj.m_lstData[0];
                                //. 2012.06.01 Camera일때 deivce로 변경
                                BaseUnit Dev = m_DataCenter.GetChannel(cam.ParentUuid);
                                string szDisplayString = string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] nUID({5}),name({6}),Dev",
              ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), cam.Uuid, cam.Name
              );

                                LogManager.OutputDebugString(1, this, szDisplayString);
                                // These inner breaks leave the whole switch, just as the break at
                                // the end of the case does.
                                break;
                            }
                            else if(ReqObj.m_lstData[0].DataType == DATA_TYPE.DEVICE)
                            {
                                // Reached only for a non-camera item whose DataType is DEVICE. An
                                // item that is neither a camera nor a device writes no line.
                                BaseComponent Dev = (BaseComponent)ReqObj.m_lstData[0];

                                string szDisplayString = string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] nUID({5}),name({6}),Dev",
              ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), Dev.Uuid, Dev.Name
              );

                                LogManager.OutputDebugString(1, this, szDisplayString);
                                break;
                            }
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.VIDEO)
                        {
                            //. 2012.06.01 Camera일때 deivce로 변경
                            VideoInfo Info = (VideoInfo)ReqObj.m_lstData[0];

                            // The VIDEO payload is looked up by its UUID. When the channel is
                            // missing or is not a camera, nothing is logged.
                            BaseUnit cam = m_DataCenter.GetChannel(Info.Uuid);
                            if (cam != null)
                            {
                                if (cam.ChannelType == CHANNEL_TYPE.CAMERA)
                                {
                                    BaseComponent Dev = (BaseComponent)m_DataCenter.GetChannel(cam.ParentUuid);

                                    string szDisplayString = string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] nUID({5}),name({6}),Dev",
                  ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType(), Info.Uuid, cam.Name
                  );

                                    LogManager.OutputDebugString(1, this, szDisplayString);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Sub commands other than common config and VIDEO log only the common
                            // header fields.
                            LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] )",
                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()));
                        }
                        break;
                    }
                case REQ_TYPE.REQ_USER_LOG:
                    {
                        // User log requests are traced at level 4 rather than 1.
                        LogManager.OutputDebugString(4, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] )",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()));
                        break;
                    }
                case REQ_TYPE.REQ_MEDIA_TALK:
                    // Talk requests are not traced at all.
                    break;

                case REQ_TYPE.REQ_SYSTEM_CONTROL:
                case REQ_TYPE.REQ_SYSTEM_SESSION_CONTROL:
                case REQ_TYPE.REQ_SYSTEM_ACTIVE_HTTP:
                case REQ_TYPE.REQ_SYSTEM_ACTIVE_SERVER:
                case REQ_TYPE.REQ_SYSTEM_AUTOSHUTDOWN:
                case REQ_TYPE.REQ_SYSTEM_VERSION_INFO:
                case REQ_TYPE.REQ_SYSTEM_UPDATE:
                case REQ_TYPE.REQ_SYSTEM_COMMAND:
                case REQ_TYPE.REQ_SYSTEM_COMMAND_FILE:
                case REQ_TYPE.REQ_SYSTEM_COMMAND_FILE_PATH:
                // The listed system commands behave exactly like default: they write only the
                // common header fields at level 1.
                default:
                    LogManager.OutputDebugString(1, this, string.Format("[REQ2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] )",
                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()));
                    break;
            }
        }
        #endregion Request & Response
    }
}
