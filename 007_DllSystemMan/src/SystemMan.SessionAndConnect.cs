/*
 * Handles service, session and device-connection requests for SystemMan, plus the logging and
 * fan-out helpers they use. Incoming RequestObj instances are checked, may update the shared
 * channel store m_DataCenter, and are then forwarded with RequestEx, mostly to MAN_RECORDER, or
 * answered with OnResponse/OnResponseEx. Login state lives in m_nStatus: Req_LogIn switches it on
 * and Req_LogOut switches it off before disconnecting every recorder. Connect requests turn their
 * parameter into a FORCED_CONNECT temp parameter of "1" or "0" and clear m_nParam before
 * forwarding. Res_RegisterCamera runs in two passes keyed on m_nParam: 0 stores the result and
 * sends it to MAN_CRM with 1, and the returning pass requests video info and responds.
 * DisplayResponseLog writes one "[RES2]" debug line per response, shaped by the command.
 */
#region

using System;
using System.Collections.Generic;
using System.ServiceProcess;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;
using DataCenterLib;
using LogLib;

#endregion

namespace DllSystemMan
{
    public partial class SystemMan : BaseMan
    {
        /// <summary>
        /// Marker compared with m_nParam, and for recorder connects also with the subcommand cast
        /// to int. Req_DeviceConnect turns a match into FORCED_CONNECT "1" and anything else into
        /// "0".
        /// </summary>
        private const int ForcedConnectParam = 8204;

        /// <summary>
        /// Builds and writes one "[RES2]" debug line describing a response, choosing fields by
        /// m_nCommand. Except for the recorder connect/disconnect, SW upgrade and
        /// compliance-profile cases, each branch that reads m_lstData[0] does so without checking
        /// Count. Those responses must therefore carry at least one data item of the type each
        /// branch casts to.
        /// </summary>
        private void DisplayResponseLog(RequestObj ResObj)
        {
            // Read once and reused by branches that log ReqMan; other branches call
            // PeekLastManType again inline.
            var nManType = ResObj.PeekLastManType();
            var seqid = ResObj.m_nSeqID;

            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.REQ_DEVICE_START:
                    // Only the MO_STATUS subcommand appends the UUID of the first data item; other
                    // device-start subcommands log the header and result code alone.
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEVICE_START_MO_STATUS)
                    {
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4}) RES({5})] : UUID({6}))", ResObj.m_nCommand, ResObj.m_nSubCommand,
                                                         ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType(), ResObj.m_nResCode, ((BaseUnit)ResObj.m_lstData[0]).Uuid));
                    }
                    else
                    {
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4}) RES({5})] )",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType(), ResObj.m_nResCode));
                    }
                    break;
                case REQ_TYPE.REQ_DEV_CONNECT_RECORDER:
                case REQ_TYPE.REQ_DEV_DISCONNECT_RECORDER:
                    // Connect and disconnect responses with an empty data list produce no log line
                    // at all.
                    if (ResObj.m_lstData.Count > 0)
                    {
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : UUID({4}),RES({5}))",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, ((BaseUnit)ResObj.m_lstData[0]).Uuid, ResObj.m_nResCode));
                    }
                    break;

                case REQ_TYPE.REQ_MEDIA_START:
                case REQ_TYPE.REQ_MEDIA_UPDATE:
                    // Audio streams on start or update log without a start time. Video starts log
                    // the start of the first time range, or the literal "NULL" when m_lstTime is
                    // empty. Non-audio updates fall to the last branch, which omits both start and
                    // timestamp.
                    var objMediaReq = (MediaReq)ResObj.m_lstData[0];
                    if (objMediaReq.m_nStreamType == STREAM_TYPE.SVC_AUDIO)
                    {
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                     string.Format(
                                                         " : MID({0}/{1}),UUID({2}),VID({3}),TYPE({4}),RES({5}),TIME({6})",
                                                         objMediaReq.m_nMediaID, objMediaReq.m_nAgentMID, objMediaReq.Uuid, objMediaReq.m_nProfile, objMediaReq.m_nStreamType,
                                                         ResObj.m_nResCode, DateTime.Now));
                    }
                    else if (ResObj.m_nCommand == REQ_TYPE.REQ_MEDIA_START)
                    {
                        // A start with no time ranges would fail on m_lstTime[0], so the empty
                        // case prints "NULL" in the START field instead.
                        if (objMediaReq.m_lstTime.Count > 0)
                            LogManager.OutputDebugString(LogManager.INFO, this,
                                                         string.Format(
                                                             "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                             ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                         string.Format(
                                                             " : MID({0}/{1}),UUID({2}),VID({3}),TYPE({4}),START({5}),RES({6}),TIME({7})",
                                                             objMediaReq.m_nMediaID, objMediaReq.m_nAgentMID, objMediaReq.Uuid, objMediaReq.m_nProfile, objMediaReq.m_nStreamType,
                                                             objMediaReq.m_lstTime[0].m_tStart, ResObj.m_nResCode, DateTime.Now));
                        else
                            LogManager.OutputDebugString(LogManager.INFO, this,
                                                         string.Format(
                                                             "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                             ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                         string.Format(
                                                             " : MID({0}/{1}),UUID({2}),VID({3}),TYPE({4}),START({5}),RES({6}),TIME({7})",
                                                             objMediaReq.m_nMediaID, objMediaReq.m_nAgentMID, objMediaReq.Uuid, objMediaReq.m_nProfile, objMediaReq.m_nStreamType, "NULL",
                                                             ResObj.m_nResCode, DateTime.Now));
                    }
                    else
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                     string.Format(" : MID({0}/{1}),UUID({2}),VID({3}),TYPE({4}),RES({5})]",
                                                                   objMediaReq.m_nMediaID, objMediaReq.m_nAgentMID, objMediaReq.Uuid, objMediaReq.m_nProfile,
                                                                   objMediaReq.m_nStreamType, ResObj.m_nResCode));
                    break;

                case REQ_TYPE.REQ_MEDIA_CTRL:
                    var objMediaCtrl = (MediaCtrl)ResObj.m_lstData[0];
                    // A stop control is logged without m_tStart; every other control value appends
                    // the start time before the result code.
                    if (objMediaCtrl.m_nControl == MEDIA_CONTROL.MEDIA_CONTROL_STOP)
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                     string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}),RES({4})",
                                                                   objMediaCtrl.m_nMediaID, objMediaCtrl.Uuid, objMediaCtrl.m_nControl, objMediaCtrl.m_nSpeed,
                                                                   ResObj.m_nResCode));
                    else
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                     string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}),START({4}),RES({5})",
                                                                   objMediaCtrl.m_nMediaID, objMediaCtrl.Uuid, objMediaCtrl.m_nControl, objMediaCtrl.m_nSpeed,
                                                                   objMediaCtrl.m_tStart, ResObj.m_nResCode));
                    break;

                #region Search
                case REQ_TYPE.REQ_SEARCH_AUTHORITY:
                    // Authority search responses log only the searched UUID and result code.
                    var objSearchAuthority = (SearchAuthority)ResObj.m_lstData[0];
                    LogManager.OutputDebugString(LogManager.INFO, this,
                                                 string.Format(
                                                     "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]",
                                                     ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nSessID, ResObj.PeekLastManType()) +
                                                 String.Format(" : UUID({0}),RES({1})",
                                                               objSearchAuthority.Uuid, ResObj.m_nResCode));
                    break;
                case REQ_TYPE.REQ_SEARCH_RECORD:
                case REQ_TYPE.REQ_SEARCH_RECORD_ALL:
                    // Both record-search commands log how many records came back, taken from
                    // m_lstRecData.Count, rather than the records themselves.
                    var objSearchTime = (SearchTime)ResObj.m_lstData[0];
                    LogManager.OutputDebugString(LogManager.INFO, this,
                                                 string.Format(
                                                     "[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]",
                                                     ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.PeekLastManType()) +
                                                 String.Format(" : UUID({0}),RECORD({1}),RES({2})",
                                                               objSearchTime.Uuid, objSearchTime.m_lstRecData.Count, ResObj.m_nResCode));
                    break;
                #endregion
                #region Device

                case REQ_TYPE.REQ_DEV_CONN:

                    // Add-recorder responses are logged by channel kind. Webcams log UUID and
                    // Name, and CH_DATA units also append Name2 in parentheses. Items matching
                    // neither test are not logged.
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_CONN_ADD_RECORDER)
                    {
                        if (((BaseUnit)ResObj.m_lstData[0]).ChannelType == CHANNEL_TYPE.CH_WEBCAM)
                        {
                            var objCamera = (BaseUnit)ResObj.m_lstData[0];
                            m_DataCenter.GetChannel(objCamera.ParentUuid);

                            var pData = @"[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : RES({4})) nUID({5}),name({6}),Dev";
                            var log = string.Format(pData,
                                                    ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, ResObj.m_nResCode, objCamera.Uuid,
                                                    objCamera.Name);

                            LogManager.OutputDebugString(LogManager.INFO, this, log);
                        }
                        else if (ResObj.m_lstData[0].DataType == DATA_TYPE.CH_DATA)
                        {
                            var pUnit = (BaseUnit)ResObj.m_lstData[0];
                            var pData = "[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : RES({4})) nUID({5}),name({6}),Dev";

                            var log = string.Format(pData,
                                                    ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, ResObj.m_nResCode, pUnit.Uuid,
                                                    pUnit.Name);
                            log += string.Format("({0}) )", pUnit.Name2);
                            LogManager.OutputDebugString(LogManager.INFO, this, log);
                        }
                    }
                    else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_CONN_GET_VIDEOINFO)
                    {
                        // Video info responses are logged only when the UUID resolves to a stored
                        // channel whose type is webcam; unknown or non-webcam channels produce no
                        // line.
                        var objVideoInfo = (VideoInfo)ResObj.m_lstData[0];
                        var pEntity = m_DataCenter.GetChannel(objVideoInfo.Uuid);

                        if (pEntity != null && pEntity.ChannelType == CHANNEL_TYPE.CH_WEBCAM)
                        {
                            m_DataCenter.GetChannel(pEntity.ParentUuid);

                            var pData = @"[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : RES({4})) nUID({5}),name({6}),Dev";

                            var log = string.Format(pData,
                                                    ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, ResObj.m_nResCode, objVideoInfo.Uuid,
                                                    pEntity.Name);
                            LogManager.OutputDebugString(LogManager.INFO, this, log);
                        }
                    }
                    else
                    {
                        // Any other REQ_DEV_CONN subcommand logs the header and result code only.
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : RES({4}))",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, ResObj.m_nResCode));
                    }
                    break;

                case REQ_TYPE.REQ_SW_UPGRADE:
                    // Upgrade progress is logged from the first SwUpgrade item; a response without
                    // data is not logged.
                    if (ResObj.m_lstData.Count > 0)
                    {
                        var data = (SwUpgrade)ResObj.m_lstData[0];
                        LogManager.OutputDebugString(LogManager.INFO, this,
                                                     string.Format(
                                                         "[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : Progress({4}), RES({5}))",
                                                         ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, data.m_nProgress, ResObj.m_nResCode));
                    }
                    break;

                case REQ_TYPE.REQ_RECORDER_PROFILE:
                    LogManager.OutputDebugString(LogManager.INFO, this,
                                                 string.Format(
                                                     "[RES2] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : RES({4}))",
                                                     ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, nManType, ResObj.m_nResCode));
                    break;
                #endregion

                // System responses use the DEC log level instead of INFO.
                case REQ_TYPE.REQ_SYSTEM:

                    LogManager.OutputDebugString(LogManager.DEC, this,
                                                 string.Format(
                                                     "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] : RES({5}) )",
                                                     ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID,
                                                     ResObj.m_nSessID, ResObj.PeekLastManType(), ResObj.m_nResCode));

                    break;
                case REQ_TYPE.REQ_COMPLIANCE_GET_PROFILE:
                    // Appends one summary group per profile, for example two profiles give
                    // ",Profile:(CamUuid[..],Profile[..],CodecInfoCnt[..])(…)". The codec count
                    // falls back to 0 when m_lstCodecInfo is null. An empty data list or a null
                    // first item logs nothing.
                    if (ResObj.m_lstData.Count > 0)
                    {
                        var objSetting = (VideoProfile)ResObj.m_lstData[0];
                        if (objSetting != null)
                        {
                            string strTemp = ",Profile:";
                            foreach (VideoProfileInfo objDetail in objSetting.m_lstProfile)
                                strTemp += string.Format("(CamUuid[{0}],Profile[{1}],CodecInfoCnt[{2}])", objDetail.m_nCamUuid, objDetail.m_nProfile, objDetail.m_VideoGetInfo.m_lstCodecInfo != null ? objDetail.m_VideoGetInfo.m_lstCodecInfo.Count : 0);

                            LogManager.OutputDebugString(LogManager.DEC, this,
                                                         string.Format(
                                                             "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] : RES({5}) )",
                                                             ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID,
                                                             ResObj.m_nSessID, nManType, ResObj.m_nResCode) + strTemp);
                            // Leaves straight after logging; nothing follows the switch, so this
                            // has the same effect as break.
                            return;
                        }
                    }
                    break;
                default:
                    // Unlisted commands fall back to the generic header with session ID and result
                    // code.
                    LogManager.OutputDebugString(LogManager.INFO, this,
                                                 string.Format(
                                                     "[RES2] [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})] : RES({5}) )",
                                                     ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID,
                                                     ResObj.m_nSessID, nManType, ResObj.m_nResCode));
                    break;
            }
        }

        /// <summary>
        /// Sends a request to every input manager and an event to every sink manager whose
        /// DestManType matches neither owner. Passing the caller's own type as an owner keeps the
        /// notification from echoing back to it. Always returns ErrorCode.OK, whatever the targets
        /// do.
        /// </summary>
        private int NotifyRequestWithoutOwner(RequestObj ReqObj, MAN_TYPE nOwnerMan, MAN_TYPE nOwnerMan2)
        {
            var input = GetInputList();
            var pSink = GetInputSinkList();

            foreach (IManInput manInput in input)
            {
                if (manInput.DestManType != nOwnerMan && manInput.DestManType != nOwnerMan2)
                {
                    // Each input gets its own RequestObj with a fresh sequence ID. Replacing Req
                    // through the ref call therefore cannot replace the caller's ReqObj. The
                    // command, subcommand, param and data list are taken from the original.
                    var Req = new RequestObj(ReqObj.m_nCommand, ReqObj.m_nSubCommand);
                    Req.m_nParam = ReqObj.m_nParam;
                    Req.m_nSeqID = GetNextSeqID();
                    Req.m_lstData = ReqObj.m_lstData;

                    // Inputs with no Request delegate are skipped silently.
                    if (manInput.Request != null)
                        manInput.Request(ref Req);
                }
            }
            foreach (IManInputSink manSink in pSink)
            {
                if (manSink.DestManType != nOwnerMan && manSink.DestManType != nOwnerMan2)
                {
                    var Evt = new EventObj();

                    // Translates the request command into the matching event command, for example
                    // REQ_SERVICE_STOP becomes EVT_SERVICE_STOP. Any command not in this chain
                    // becomes EVT_NULL.
                    Evt.m_nCommand = ReqObj.m_nCommand == REQ_TYPE.REQ_SERVICE_START ? EVENT_TYPE.EVT_SERVICE_START :
                                     ReqObj.m_nCommand == REQ_TYPE.REQ_SERVICE_STOP ? EVENT_TYPE.EVT_SERVICE_STOP :
                                     ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE ? EVENT_TYPE.EVT_DEVICE :
                                     ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_CONFIG ? EVENT_TYPE.EVT_DEVICE_CONFIG :
                                     ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_START ? EVENT_TYPE.EVT_DEVICE_START :
                                     ReqObj.m_nCommand == REQ_TYPE.REQ_DEV_CONNECT_RECORDER ? EVENT_TYPE.EVT_DEV_CONNECT_RECORDER : EVENT_TYPE.EVT_NULL;

                    // Only three subcommands are mapped, and the others become SUB_EVT_NULL.
                    // MO_STATUS is translated to SUB_EVT_DEVICE_CONFIG_GET_PARAM, not to a
                    // start-status event.
                    Evt.m_nSubCommand = ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_CONN_PARAM ? SUB_EVENT_TYPE.SUB_EVT_DEV_CONN_PARAM :
                                        ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEVICE_START_MO_STATUS ? SUB_EVENT_TYPE.SUB_EVT_DEVICE_CONFIG_GET_PARAM :
                                        ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_REMOVE_RECORDER ? SUB_EVENT_TYPE.SUB_EVT_DEV_REMOVE_RECORDER : SUB_EVENT_TYPE.SUB_EVT_NULL;

                    // For these four device commands the first data item is read as a BaseUnit, so
                    // such requests must carry at least one item. Its UUID identifies the device
                    // in the event.
                    if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE || ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_CONFIG ||
                        ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_START || ReqObj.m_nCommand == REQ_TYPE.REQ_DEV_CONNECT_RECORDER)
                    {
                        Evt.m_Uuid = ((BaseUnit)ReqObj.m_lstData[0]).Uuid;
                    }
                    Evt.m_nParam = ReqObj.m_nParam;
                    Evt.m_lstData = ReqObj.m_lstData;
                    manSink.OnEvent(Evt);
                }
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Forwards an event to each sink manager not named as an owner. With the UNKNOWN defaults,
        /// every sink whose DestManType is anything other than UNKNOWN receives it. Each sink gets
        /// a new EventObj carrying the command, subcommand, UUID, parent UUID, param and data list
        /// of the original.
        /// </summary>
        private int NotifyEventWithoutOwner(EventObj EvtObj, MAN_TYPE nOwnerMan = MAN_TYPE.UNKNOWN, MAN_TYPE nOwnerMan2 = MAN_TYPE.UNKNOWN)
        {
            var pSink = GetInputSinkList();

            foreach (IManInputSink manSink in pSink)
            {
                if (manSink.DestManType != nOwnerMan && manSink.DestManType != nOwnerMan2)
                {
                    var evt = new EventObj(EvtObj.m_nCommand, EvtObj.m_nSubCommand);
                    evt.m_Uuid = EvtObj.m_Uuid;
                    evt.m_ParentUuid = EvtObj.m_ParentUuid;
                    evt.m_nParam = EvtObj.m_nParam;
                    evt.m_lstData = EvtObj.m_lstData;
                    manSink.OnEvent(evt);
                }
            }
            // Always reports OK; individual OnEvent results are not collected.
            return ErrorCode.OK;;
        }

        #region Request REQ->

        /// <summary>
        /// A null request is ignored and reported as OK. A request whose last hop was CRM is
        /// forwarded to its own m_DestMan, and OK is returned whatever RequestEx yields. From any
        /// other sender it is answered directly.
        /// </summary>
        private int Req_ServiceStart(RequestObj ReqObj)
        {
            if (ReqObj != null)
            {
                if (ReqObj.PeekLastManType() == MAN_TYPE.MAN_CRM)
                {
                    RequestEx(ref ReqObj, ReqObj.m_DestMan);
                }
                else
                {
                    return OnResponse(ReqObj);
                }
            }
            return ErrorCode.OK;
        }

        private int Req_ServiceStop(RequestObj ReqObj)
        {
            // Media agents are removed before Release so they are gone before the rest of the
            // manager is torn down.
            m_MedProvider.DeleteMediaAgentAll();
            Release();
            return ErrorCode.OK;
        }

        /// <summary>
        /// A second login while the status is already ON is answered with RES_ERR_ALREADY_LOGGED_IN
        /// and leaves the status unchanged. Otherwise the status is switched ON and the request is
        /// answered with its existing result code.
        /// </summary>
        private int Req_LogIn(RequestObj ReqObj)
        {
            if (m_nStatus == SERVICE_STATUS.SERVICE_STATUS_ON)
            {
                ReqObj.m_nResCode = RES_CODE.RES_ERR_ALREADY_LOGGED_IN;
                return OnResponse(ReqObj);
            }

            m_nStatus = SERVICE_STATUS.SERVICE_STATUS_ON;

            return OnResponse(ReqObj);
        }

        private int Req_LogOut(RequestObj ReqObj)
        {
            //전체 Device DisConnet (Recorder, Recorder+CameraGroup)
            m_nStatus = SERVICE_STATUS.SERVICE_STATUS_OFF;

            // The status is set OFF first, then every recorder is disconnected under one fresh
            // sequence ID. The original logout request is answered after that, not the disconnect
            // requests.
            DisConnectDevices(GetNextSeqID());

            return OnResponse(ReqObj);
        }

        private int Req_HeartBeat(RequestObj ReqObj)
        {
            // Heartbeats are not answered here; they are passed on to the recorder manager, and
            // its result is returned.
            return RequestEx(ref ReqObj, MAN_TYPE.MAN_RECORDER);
        }

        private int Req_LogOutSession(RequestObj ReqObj)
        {
            // Session cleanup runs in order: the media provider first, then the data center's
            // object status for this session ID. Finally the same request is forwarded to the
            // recorder manager.
            m_MedProvider.Req_LogOutSession(ref ReqObj);
            m_DataCenter.DeleteObjectStatusWithSessID(ReqObj.m_nSessID);
            //other manager 에 session 관련 정보 삭제 요청       
            return RequestEx(ref ReqObj, MAN_TYPE.MAN_RECORDER);
        }

        /// <summary>
        /// Sends one REQ_DEV_CONNECT_RECORDER request per CH_DATA channel in the data center, all
        /// sharing nSeqID. Each request's data list is what GetChannelWithSubChannels returns for
        /// that recorder. The method returns OK without looking at the RequestEx results.
        /// </summary>
        public int ConnectDevices(uint nSeqID)
        {
            var lstChannel = m_DataCenter.GetAllChannelList().FindAll(obj => obj.DataType == DATA_TYPE.CH_DATA);
            

            foreach (BaseUnit Recorder in lstChannel)
            {
                // A new request per recorder is needed because each carries a different channel
                // list; reusing one would pile every recorder's channels into a single list.
                var req = new RequestObj(REQ_TYPE.REQ_DEV_CONNECT_RECORDER, SUB_REQ_TYPE.SUB_REQ_DEVICE_START_MO_STATUS);
                req.m_nSeqID = nSeqID;
                
                var lstSub = m_DataCenter.GetChannelWithSubChannels(Recorder.Uuid);
                
                foreach (BaseUnit channel in lstSub)
                {
                    // When the recorder has G_REC_INFO, the flag is added to each listed
                    // channel, keeping its other capability bits.
                    if ((Recorder.Capability & ENTITY_CAPABILITY.G_REC_INFO) == ENTITY_CAPABILITY.G_REC_INFO)
                    {
                        channel.Capability |= ENTITY_CAPABILITY.G_REC_INFO;
                    }

                    req.m_lstData.Add(channel);
                }

                // Sent once per recorder after its channel list is complete; with no CH_DATA
                // channels nothing is sent.
                RequestEx(ref req, MAN_TYPE.MAN_RECORDER);
            }

            return ErrorCode.OK;
        }

        public int DisConnectDevices(uint nSeqID)
        {
            // Recorders are found as sub-channels of the media gateway. Without a gateway no
            // disconnect is sent and OK is still returned.
            var pGW = m_DataCenter.GetMediaGateway();
            if (pGW != null)
            {
                var lstRcd = new List<BaseUnit>();
                m_DataCenter.GetSubChannels(pGW.Uuid, ref lstRcd);
                foreach (BaseUnit recorder in lstRcd)
                {
                    // One disconnect request per recorder, carrying that recorder's own
                    // sub-channels. A recorder with no sub-channels still gets a request with an
                    // empty data list.
                    var req = new RequestObj(REQ_TYPE.REQ_DEV_DISCONNECT_RECORDER);
                    req.m_nSeqID = nSeqID;
                    var lstSubTemp = new List<BaseUnit>();
                    m_DataCenter.GetSubChannels(recorder.Uuid, ref lstSubTemp);
                    foreach (BaseUnit channel in lstSubTemp)
                    {
                        req.m_lstData.Add(channel);
                    }

                    RequestEx(ref req, MAN_TYPE.MAN_RECORDER);
                } 
            }
            return ErrorCode.OK;
        }

        /// <summary>
        /// Validates a device request and prepares it for the recorder manager according to its
        /// command. The first data item must be a CH_DATA unit; otherwise RES_ERR_UNKNOWN is
        /// answered. Every request that passes the checks, including commands not handled here,
        /// ends at RequestEx to MAN_RECORDER.
        /// </summary>
        private int Req_DeviceConnect(RequestObj ReqObj)
        {
            var pChannel = (BaseUnit)ReqObj.m_lstData[0];

            if (pChannel.DataType != DATA_TYPE.CH_DATA)
            {
                ReqObj.m_nResCode = RES_CODE.RES_ERR_UNKNOWN;
                return OnResponseEx(ReqObj);
            }
            string ip = null;
            ushort port = 0;
            ((BaseComponent)pChannel).NetInfo.GetAddress(ADDRESS_TYPE.ADDR_RECORDER, ref ip, ref port);
            if (port < 0 || port > 65535)
            {
                ReqObj.m_nResCode = RES_CODE.RES_ERR_INVALID_PARAM;
                return OnResponseEx(ReqObj);
            }

            if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE)
            {
                #region filter

                // The FORCED_CONNECT entry is created as "0" when absent. It is then "1" only when
                // m_nParam equals ForcedConnectParam; any other value, such as 0, gives "0".
                if (!pChannel.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.FORCED_CONNECT))
                {
                    pChannel.m_lstTempParam.Add(TEMP_PARAM_KEY.FORCED_CONNECT, "0");
                }
                pChannel.m_lstTempParam[TEMP_PARAM_KEY.FORCED_CONNECT] =
                    ReqObj.m_nParam == ForcedConnectParam
                    ? "1"
                    : "0";

                // m_nParam is cleared once turned into the flag, so the forwarded request carries
                // param 0.
                ReqObj.m_nParam = 0;

                #endregion
                // Removing a recorder only marks the first unit's Status as 0 here. Other
                // REQ_DEVICE subcommands register every listed channel and entity in the data
                // center.
                if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_REMOVE_RECORDER)
                {
                    //DataCenter channel status 를 먼저 OFF 한다.
                    pChannel.Status = 0;
                }
                else
                {
                    // The flag is reset at each CH_DATA item and applies to the items after it.
                    // For example, with [recorder with G_REC_INFO, cam1, cam2], both cameras gain
                    // G_REC_INFO. If a second recorder without the flag follows, the items after
                    // it keep their bits unchanged.
                    bool bCamGetRecInfo = false;

                    for (int i = 0; i < ReqObj.m_lstData.Count; i++)
                    {
                        var obj = ReqObj.m_lstData[i];

                        if (obj.DataType == DATA_TYPE.CH_DATA)
                        {
                            bCamGetRecInfo = (((BaseUnit)(obj as BaseComponent)).Capability & ENTITY_CAPABILITY.G_REC_INFO) == ENTITY_CAPABILITY.G_REC_INFO;
                        }

                        if (obj.DataType == DATA_TYPE.CH_WEBCAM || obj.DataType == DATA_TYPE.CH_DATA)
                        {
                            var pUnit = (BaseUnit)obj;
                            if (bCamGetRecInfo)
                            {
                                pUnit.Capability |= ENTITY_CAPABILITY.G_REC_INFO;
                            }
                            // Webcam and CH_DATA units are stored as channels, EN_DATA items as
                            // entities, and items of any other type are skipped.
                            m_DataCenter.AddChannel(ref pUnit);
                        }
                        else if (obj.DataType == DATA_TYPE.EN_DATA)
                        {
                            var pEntity = (BaseEntity)obj;
                            m_DataCenter.AddEntity(ref pEntity);
                        }
                    }
                }
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEVICE_CONFIG &&
                ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_REMOVE_RECORDER)
            {
#region filter

                // For a config-level remove, the data center is updated from the first unit. The
                // data list is then cut down to that unit alone before the event and the forwarded
                // request use it.
                m_DataCenter.UpdateChannel(pChannel);
                ReqObj.m_lstData.Clear(); ;
                ReqObj.m_lstData.Add(pChannel);



#endregion

                if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_DEV_REMOVE_RECORDER)
                {
                    // The removal is announced to MAN_EVENT as a config-parameter event carrying
                    // the channel UUID and the one-item list.
                    var pEvt = new EventObj(EVENT_TYPE.EVT_DEVICE_CONFIG_PARAM, SUB_EVENT_TYPE.SUB_EVT_DEVICE_CONFIG_GET_PARAM);
                    pEvt.m_Uuid = ((BaseUnit)ReqObj.m_lstData[0]).Uuid;
                    pEvt.m_lstData = ReqObj.m_lstData;
                    OnEventEx(pEvt, new List<MAN_TYPE> { MAN_TYPE.MAN_EVENT });
                }
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEV_CONNECT_RECORDER)
            {
                // A recorder connect acts on the stored recorder, not on the incoming object. A
                // UUID unknown to the data center is answered with RES_ERR_INVALID_OBJ and is not
                // forwarded.
                var pRecorder = (BaseComponent)m_DataCenter.GetChannel(pChannel.Uuid);
                if (pRecorder == null)
                {
                    ReqObj.m_nResCode = RES_CODE.RES_ERR_INVALID_OBJ;
                    return OnResponseEx(ReqObj);
                }

                // Connecting re-enables the recorder in the store.
                pRecorder.Disable = false;

                if (!pRecorder.m_lstTempParam.ContainsKey(TEMP_PARAM_KEY.FORCED_CONNECT))
                {
                    pRecorder.m_lstTempParam.Add(TEMP_PARAM_KEY.FORCED_CONNECT, "0");
                }
                // The forced flag is "1" when either the subcommand cast to int or m_nParam equals
                // ForcedConnectParam. So a forced connect can be signalled through either field.
                pRecorder.m_lstTempParam[TEMP_PARAM_KEY.FORCED_CONNECT] =
                    (int)ReqObj.m_nSubCommand == ForcedConnectParam || ReqObj.m_nParam == ForcedConnectParam
                    ? "1"
                    : "0";

                ReqObj.m_nParam = 0;
                  

                // The updated stored recorder is written back and becomes the only data item sent
                // to the recorder manager.
                m_DataCenter.UpdateChannel(pRecorder);
                ReqObj.m_lstData.Clear(); ;
                ReqObj.m_lstData.Add(pRecorder);
            }



            // All paths that reach here forward the possibly rewritten request, and the recorder
            // manager's result is returned.
            return RequestEx(ref ReqObj, MAN_TYPE.MAN_RECORDER);
        }

        /// <summary>
        /// Processes a camera registration response in two passes keyed on m_nParam. With param 0
        /// it stores every channel and entity, sets param to 1 and sends the response to MAN_CRM
        /// without answering anyone yet. With a nonzero param it requests video info for each
        /// webcam and then answers. A failed result code is answered at once with no store changes.
        /// </summary>
        private int Res_RegisterCamera(RequestObj ResObj)
        {
            var res = ErrorCode.OK;

            if (ResObj.m_nResCode == RES_CODE.RES_OK)
            {
                if (ResObj.m_nParam == 0)
                {
                    foreach (BaseObj Obj in ResObj.m_lstData)
                    {
                        if (Obj.DataType == DATA_TYPE.CH_DATA || Obj.DataType == DATA_TYPE.CH_WEBCAM)
                        {
                            // The stored channel's CreateTime is copied onto the incoming object
                            // before the update, so the stored creation time is kept rather than
                            // taken from the response.
                            var pChannel = m_DataCenter.GetChannel(Obj.Uuid);
                            ((BaseUnit)Obj).CreateTime = pChannel.CreateTime;
                            m_DataCenter.UpdateChannel((BaseUnit)Obj);
                        }
                        else if (Obj.DataType == DATA_TYPE.EN_DATA)
                        {
                            m_DataCenter.UpdateEntity((BaseEntity)Obj);
                        }
                    }
                    // Param 1 marks the second pass, so when this response comes back it skips the
                    // store step and goes on to the video info requests.
                    ResObj.m_nParam = 1;
                    return RequestEx(ref ResObj, MAN_TYPE.MAN_CRM);
                }
                // Only items whose data type and channel type are both webcam are treated as
                // cameras.
                var lstChannel =
                    ResObj.m_lstData.FindAll(
                        obj => obj.DataType == DATA_TYPE.CH_WEBCAM && ((BaseChannel)obj).ChannelType == CHANNEL_TYPE.CH_WEBCAM);
                if (lstChannel != null)
                {
                    foreach (Camera camera in lstChannel)
                    {
                        // Cameras with G_ALL_PROFILE_DATA get one request covering all video info.
                        // Other cameras get one request per video profile of their stored
                        // CameraEx, and a camera not found in the store gets none.
                        if ((camera.Capability & ENTITY_CAPABILITY.G_ALL_PROFILE_DATA) == ENTITY_CAPABILITY.G_ALL_PROFILE_DATA)
                        {
                            RequestAllVideoInfo(camera.Uuid);
                        }
                        else
                        {
                            var pCamEx = (CameraEx)m_DataCenter.GetChannel(camera.Uuid);
                            if (pCamEx != null)
                            {
                                foreach (var item in pCamEx.GetAllVideoProfileInfos())
                                {
                                    RequestVideoInfo(pCamEx.Uuid, item);
                                }

                            }
                        }
                    }
                }
                // The response is sent after the video info requests are issued, without waiting
                // for their results.
                res = this.OnResponseEx(ResObj);
            }
            else
            {
                res = this.OnResponseEx(ResObj);
            }

            return res;
        }

        #endregion
    }
}
