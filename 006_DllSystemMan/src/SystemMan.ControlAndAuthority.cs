/*
 * Request, response and event handlers for device control and media authority. They cover moving
 * recorders between media gateways, camera masks, PTZ and image-camera control history,
 * media-disconnect authority tokens, PTZ authority, log confirmation, relay output status, object
 * listing and event-table edits. Req_ handlers check the payload, then either forward it with
 * RequestEx to another manager (SVR_EVENT, DB_ACCESS, SVR_RECORD) or answer at once with
 * OnResponseEx. Res_ and Evt_ handlers update the cached channels and configs in m_DataCenter
 * before passing the message on. Authority state is kept per recorder in m_AuthStatus as AuthAgent
 * objects holding parked request tokens: Req_SearchAuthority creates and consumes them, and
 * Res_SearchAuthority resolves them.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using CAP_TYPE = CommonLib.ENTITY_CAPABILITY;

namespace DllSystemMan
{
    public partial class SystemMan : BaseFormMan
    {
        /// <summary>
        /// On the reply to a media gateway change, each listed Recorder has its connected cameras
        /// marked media-disconnected, is moved with its whole subtree under the new gateway in
        /// m_DataCenter, and then has the same cameras marked media-connected. SVR_EVENT is then
        /// sent the new gateway info and the reply is passed on. The type check is exact, so a
        /// subclass of ChangeMediagatewayInfo is rejected with INVALID_PARAMETER.
        /// </summary>
        private int Res_ChangeMediaGateway(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0 || ResObj.m_lstData[0].GetType() != typeof(ChangeMediagatewayInfo))
            {
                return (int)(RES_CODE.INVALID_PARAMETER);
            }

            ChangeMediagatewayInfo info;
            info = (ChangeMediagatewayInfo)ResObj.m_lstData[0];

            List<BaseObj> media_change_list;
            media_change_list = new List<BaseObj>();

            // disconnect medias to camera
            foreach (ChangeMediagatewayInfo.DeviceInfo dev in info.ltDevice)
            {
                BaseUnit recorder;
                recorder = m_DataCenter.GetChannel(dev.m_DeviceUuid);
                // A device UUID that is unknown or not exactly a Recorder is skipped silently, so
                // its cameras are neither disconnected nor moved.
                if (recorder == null || recorder.GetType() != typeof(Recorder))
                {
                    continue;
                }

                List<BaseUnit> temp;
                temp = new List<BaseUnit>();
                m_DataCenter.GetSubChannels(recorder.Uuid, ref temp, (CHANNEL_TYPE)(CHANNEL_TYPE.CAMERA));

                foreach (BaseUnit cam in temp)
                {
                    // Only cameras with the CONNECTED bit are collected, and this same list is
                    // used for the reconnect below, so only cameras that were live before the move
                    // are restored.
                    if ((cam.Status & ENTITY_STATUS.CONNECTED) == ENTITY_STATUS.CONNECTED)
                    {
                        media_change_list.Add(cam);
                    }
                }
            }

            // All collected cameras are disconnected in one call before any channel is moved; an
            // empty list is passed through unchanged when nothing matched.
            m_MedProvider.ChangeMediaStatus(media_change_list, EVENT_TYPE.MEDIA_DISCONNECTED);

            foreach (ChangeMediagatewayInfo.DeviceInfo dev in info.ltDevice)
            {
                BaseUnit recorder;
                recorder = m_DataCenter.GetChannel(dev.m_DeviceUuid);
                if (recorder == null || recorder.GetType() != typeof(Recorder))
                {
                    continue;
                }

                List<BaseUnit> temp;
                // The recorder is expected as the first element of the list. The list must be
                // fetched before the delete below, because this fetched list is what gets
                // re-added.
                temp = m_DataCenter.GetChannelWithSubChannels(recorder.Uuid);
                if (temp.Count == 0 || temp[0].GetType() != typeof(Recorder))
                {
                    continue;
                }

                // Deleting the subtree and re-adding it with the recorder's ParentUuid changed is
                // how the recorder and everything under it move to the new gateway. Only temp[0]'s
                // parent is rewritten; sub-channels keep whatever parent they already had.
                m_DataCenter.DeleteChannelWithSubChannels(recorder.Uuid);
                ((Recorder)temp[0]).ParentUuid = info.m_NewMediagatewayUuid;
                m_DataCenter.AddChannels(ref temp);
            }

            // connect medias to camera
            m_MedProvider.ChangeMediaStatus(media_change_list, EVENT_TYPE.MEDIA_CONNECTED);

            RequestObj req;
            req = new RequestObj(REQ_TYPE.SET_MEDIAGATEWAY_INFO);
            req.m_nSeqID = CommUtil.GetNextSeqID();
            req.m_lstData.Add(info);
            // The return value of RequestEx is ignored, so the reply is passed on whether or not
            // this notification succeeds.
            this.RequestEx(ref req, MAN_TYPE.SVR_EVENT);

            return this.OnResponseEx(ResObj);
        }

        /// <summary>
        /// Copies the reply's mask list onto the cached camera and stores it with UpdateChannel. It
        /// returns -1 without passing the reply on when the payload is missing or not exactly
        /// CameraMask, or when the UUID is not a Camera. The Camera test uses "is", so Camera
        /// subclasses are accepted.
        /// </summary>
        private int Res_UpdateCameraMask(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0 || ResObj.m_lstData[0].GetType() != typeof(CameraMask))
            {
                return -1;
            }

            CameraMask mask;
            mask = (CameraMask)ResObj.m_lstData[0];
            BaseUnit ch;
            ch = m_DataCenter.GetChannel(mask.Uuid);
            if (ch == null || !(ch is Camera))
            {
                return -1;
            }

            ((Camera)ch).m_ltMask = mask.m_ltMask;
            m_DataCenter.UpdateChannel(ch);

            return this.OnResponseEx(ResObj);
        }

        /// <summary>
        /// Event-driven counterpart of Res_UpdateCameraMask with the same checks and update; the
        /// event is passed on with OnEventEx and a null second argument.
        /// </summary>
        private int Evt_UpdateCameraMask(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0 || EvtObj.m_lstData[0].GetType() != typeof(CameraMask))
            {
                return -1;
            }

            CameraMask mask;
            mask = (CameraMask)EvtObj.m_lstData[0];
            BaseUnit ch;
            ch = m_DataCenter.GetChannel(mask.Uuid);
            if (ch == null || !(ch is Camera))
            {
                return -1;
            }

            ((Camera)ch).m_ltMask = mask.m_ltMask;
            m_DataCenter.UpdateChannel(ch);

            return this.OnEventEx(EvtObj, null);
        }

        /// <summary>
        /// Same recorder move as Res_ChangeMediaGateway, but driven by an event and returning -1 on
        /// a bad payload.
        /// </summary>
        private int Evt_ChangeMediaGateway(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0 || EvtObj.m_lstData[0].GetType() != typeof(ChangeMediagatewayInfo))
            {
                return -1;
            }

            ChangeMediagatewayInfo info;
            info = (ChangeMediagatewayInfo)EvtObj.m_lstData[0];

            List<BaseObj> media_change_list;
            media_change_list = new List<BaseObj>();

            int ret;
            // The event is passed on before any channel is touched, and its result is held and
            // returned only after the move and the SVR_EVENT notification, so a failing OnEventEx
            // does not stop the move.
            ret = OnEventEx(EvtObj, null);

            // disconnect medias to camera
            foreach (ChangeMediagatewayInfo.DeviceInfo dev in info.ltDevice)
            {
                BaseUnit recorder;
                recorder = m_DataCenter.GetChannel(dev.m_DeviceUuid);
                if (recorder == null || recorder.GetType() != typeof(Recorder))
                {
                    continue;
                }

                List<BaseUnit> temp;
                temp = new List<BaseUnit>();
                m_DataCenter.GetSubChannels(recorder.Uuid, ref temp, (CHANNEL_TYPE)(CHANNEL_TYPE.CAMERA));

                foreach (BaseUnit cam in temp)
                {
                    if ((cam.Status & ENTITY_STATUS.CONNECTED) == ENTITY_STATUS.CONNECTED)
                    {
                        media_change_list.Add(cam);
                    }
                }
            }

            // Disconnect all live cameras first, exactly as in the reply handler.
            m_MedProvider.ChangeMediaStatus(media_change_list, EVENT_TYPE.MEDIA_DISCONNECTED);

            foreach (ChangeMediagatewayInfo.DeviceInfo dev in info.ltDevice)
            {
                BaseUnit recorder;
                recorder = m_DataCenter.GetChannel(dev.m_DeviceUuid);
                if (recorder == null || recorder.GetType() != typeof(Recorder))
                {
                    continue;
                }

                List<BaseUnit> temp;
                temp = m_DataCenter.GetChannelWithSubChannels(recorder.Uuid);
                if (temp.Count == 0 || temp[0].GetType() != typeof(Recorder))
                {
                    continue;
                }

                // The list was fetched before the delete so it can be re-added with the new
                // parent.
                m_DataCenter.DeleteChannelWithSubChannels(recorder.Uuid);
                ((Recorder)temp[0]).ParentUuid = info.m_NewMediagatewayUuid;
                m_DataCenter.AddChannels(ref temp);
            }

            // connect medias to camera
            m_MedProvider.ChangeMediaStatus(media_change_list, EVENT_TYPE.MEDIA_CONNECTED);

            RequestObj req;
            req = new RequestObj(REQ_TYPE.SET_MEDIAGATEWAY_INFO);
            req.m_nSeqID = CommUtil.GetNextSeqID();
            req.m_lstData.Add(info);
            this.RequestEx(ref req, MAN_TYPE.SVR_EVENT);

            return ret;
        }

        /// <summary>
        /// The PTZ_AUTH_CONTROL sub-command goes straight to DB_ACCESS without being recorded.
        /// Otherwise, a PtzCtrl payload is recorded in the camera's control-history agent before
        /// the request is forwarded to SVR_EVENT. Requests without a PtzCtrl first item are
        /// forwarded unrecorded.
        /// </summary>
        private int Req_PtzControl(ref RequestObj ReqObj)
        {
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.PTZ_AUTH_CONTROL)
            {
                return this.RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);
            }
            
            if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0].GetType() == typeof(PtzCtrl))
            {
                //load video units for history
                PtzCtrl ptz;
                ptz = (PtzCtrl)ReqObj.m_lstData[0];

                BaseUnit cam_unit;
                cam_unit = m_DataCenter.GetChannel(ptz.m_Uuid);
                // The target must exist, have a non-empty UUID and be a Camera; otherwise the
                // request stops here with UUID_NOT_FOUND and is not forwarded.
                if (cam_unit == null || cam_unit.m_Uuid == Guid.Empty || !(cam_unit is Camera))
                {
                    return (int)(RES_CODE.UUID_NOT_FOUND);
                }

                ControlHistory.HistoryAgent agent;
                agent = m_CtrlHistory.GetAgent(ptz.m_Uuid);

                if (agent == null)
                {
                    // A history agent is created the first time a camera is controlled and reused
                    // afterwards.
                    agent = m_CtrlHistory.AddAgent(cam_unit);
                }

                if (agent == null)
                {
                    // If AddAgent cannot create an agent, the request is refused with
                    // HISTORY_CAMERA_INVALID instead of being forwarded.
                    return (int)(RES_CODE.HISTORY_CAMERA_INVALID);
                }
                // The command is queued before forwarding, so it is in the history even if the
                // forward fails.
                agent.Enqueue_Control(ptz);
            }

            return this.RequestEx(ref ReqObj, MAN_TYPE.SVR_EVENT);    
        }

        /// <summary>
        /// The payload's expected type depends on the command: ImageCamera for IMAGECAM_CONTROL and
        /// ImageFocusControl for IMAGEFOCUSING_CONTROL, both matched exactly. Unlike
        /// Req_PtzControl, an unknown UUID or a missing agent does not refuse the request; the
        /// request is forwarded to SVR_EVENT in every case, and history is written only when an
        /// agent exists.
        /// </summary>
        private int Req_ImageCameraControl(ref RequestObj ReqObj)
        {
            BaseCommand cmd = null;
            if (ReqObj.m_nCommand == REQ_TYPE.IMAGECAM_CONTROL)
            {
                if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0].GetType() == typeof(CommonLib.Control.ImageCamera))
                {
                    cmd = (ImageCamera)ReqObj.m_lstData[0];
                }
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.IMAGEFOCUSING_CONTROL)
            {
                if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0].GetType() == typeof(CommonLib.Control.ImageFocusControl))
                {
                    cmd = (ImageFocusControl)ReqObj.m_lstData[0];
                }
            }

            if (cmd != null)
            {
                ControlHistory.HistoryAgent agent;
                agent = m_CtrlHistory.GetAgent(cmd.Uuid);

                if (agent == null)
                {
                    BaseUnit cam_unit;
                    cam_unit = m_DataCenter.GetChannel(cmd.Uuid);
                    if (cam_unit != null)
                    {
                        // Any channel type can get a history agent here; there is no Camera check
                        // as in the PTZ path.
                        agent = m_CtrlHistory.AddAgent(cam_unit);
                    }
                }

                if (agent != null)
                {
                    agent.Enqueue_Control(cmd);
                }
            }

            return this.RequestEx(ref ReqObj, MAN_TYPE.SVR_EVENT);
        }

        /// <summary>
        /// Tracks media-disconnect authority per recorder. The DISCONNECT_MEDIA_SPECIFIC_COMMAND
        /// sub-command acquires authority, and any other sub-command releases the caller's token.
        /// Requests that can be settled from the agent's state are answered or parked locally. Only
        /// a first acquire or the final release reaches SVR_EVENT.
        /// </summary>
        private int Req_SearchAuthority(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return (int)(RES_CODE.INVALID_PARAMETER);
            }

            SearchAuthority info;
            info = (SearchAuthority)ReqObj.m_lstData[0];

            BaseUnit device;
            device = m_DataCenter.GetChannel(info.Uuid);
            int ret;
            ret = 0;

            if (device == null)
            {
                return (int)(RES_CODE.UUID_NOT_FOUND);
            }
            // A non-recorder UUID, such as a camera, is replaced by its parent's UUID so the agent
            // is keyed by the recorder. Because info is the request's own payload, the rewritten
            // UUID also travels on with the request. Only one level is climbed.
            if (device.GetType() != typeof(Recorder))
            {
                info.Uuid = device.ParentUuid;
                device = m_DataCenter.GetChannel(info.Uuid);
            }

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DISCONNECT_MEDIA_SPECIFIC_COMMAND)
            {
                AuthAgent agent;
                agent = m_AuthStatus.GetAuthAgent(info.Uuid);

                if (agent != null)
                {
                    // A request is already outstanding for this recorder, so this caller is added
                    // as another token instead of asking the server again.
                    if (agent.Authority == (int)AuthAgent.Status.REQUESTED)
                    {
                        ret = agent.AddToken(ref ReqObj);
                        // NO_ERROR here means the request was parked as a token. No response is
                        // sent now; Res_SearchAuthority answers it when the outcome arrives.
                        if (ret == (int)RES_CODE.NO_ERROR)
                        {
                            ReqObj.m_nResCode = (RES_CODE)ret;
                            return ret;
                        }
                        else if (ret == (int)RES_CODE.TALRENIX_MEDIAHUB_DISCONNECT_IN_PROGRESS)
                        {
                            // A disconnect already in progress is reported back for 30,000 ms
                            // after agent.Tick, and after that the agent is treated as stale. For
                            // example, with Tick 100000, a call at 125000 gives 25000, which is
                            // under 30000, so the code is returned. A call at 135000 gives 35000,
                            // so the agent is deleted and execution falls through to create a
                            // fresh agent below.
                            if (Win32API.GetTickCount() - agent.Tick < (30 * 1000))
                            {
                                ReqObj.m_nResCode = (RES_CODE)ret;
                                return OnResponseEx(ReqObj);
                            }
                            else
                            {
                                m_AuthStatus.DeleteAuthAgent(info.Uuid);
                            }
                        }
                        else
                        {
                            // Any other AddToken result is sent back to the caller at once.
                            ReqObj.m_nResCode = (RES_CODE)ret;
                            return OnResponseEx(ReqObj);
                        }
                    }
                    else if (agent.Authority == (int)AuthAgent.Status.ALLOWED)
                    {
                        // Authority is already granted, so the new token is added and the caller
                        // is answered at once without contacting the server.
                        ReqObj.m_nResCode = (RES_CODE)agent.AddToken(ref ReqObj);
                        return OnResponseEx(ReqObj);
                    }
                }

                BaseUnit cur_camera;
                // Reached when there is no agent, its state is neither REQUESTED nor ALLOWED, or a
                // stale agent was just removed. The RECORDER-type parent found from info.Uuid, or
                // Guid.Empty when none is found, is stored in the new agent.
                cur_camera = m_DataCenter.FindParentChannel(info.Uuid, (CHANNEL_TYPE)(CHANNEL_TYPE.RECORDER));
                // The third argument is true only when the recorder's Capability has every bit of
                // NET_PTZ.
                agent = new AuthAgent(info.Uuid, cur_camera != null ? cur_camera.m_Uuid : Guid.Empty, (((Recorder)device).Capability & CAP_TYPE.NET_PTZ) == CAP_TYPE.NET_PTZ);
                agent.Authority = (int)AuthAgent.Status.REQUESTED;
                // The new agent starts in REQUESTED with this request as its first token, so
                // requests arriving before the server replies are parked behind it.
                agent.AddToken(ref ReqObj);

                m_AuthStatus.AddAuthAgent(agent);
            }
            else
            {
                AuthAgent agent;
                agent = m_AuthStatus.GetAuthAgent(info.Uuid);

                // With no agent, or an agent in NONE, there is nothing to release, so the caller
                // is answered directly.
                if (agent == null || agent.Authority == (int)AuthAgent.Status.NONE)
                {
                    return this.OnResponseEx(ReqObj);
                }

                // No last manager on the request is treated as no remaining connections, and every
                // token is dropped. Otherwise only the token matching the parent UUID, stream type
                // and requesting manager is removed, and that removal's result becomes the
                // response code.
                if (ReqObj.PeekLastManType() == MAN_TYPE.NONE)
                {
                    ReqObj.m_nResCode = RES_CODE.NO_ERROR;
                    agent.DeleteAllToken();             // no connections for this entity. delete all tokens.
                }
                else
                {
                    ReqObj.m_nResCode = (RES_CODE)agent.DeleteToken(info.ParentUuid, info.m_nStreamType, ReqObj.PeekLastManType());
                }

                // Other holders still have tokens, so authority is kept and the server is not
                // told.
                if (agent.GetTokenCount() > 0)
                {
                    return this.OnResponseEx(ReqObj);
                }
                m_AuthStatus.DeleteAuthAgent(info.Uuid);
                // The last token is gone, so the agent is removed first. m_nParam then carries the
                // agent count m_AuthStatus reports for the recorder's ParentUuid after this
                // removal. For example, if two agents existed under that parent and this was one
                // of them, m_nParam is 1.
                ReqObj.m_nParam = m_AuthStatus.GetAgentCountPerMediaGateway(device.ParentUuid);
            }

            return this.RequestEx(ref ReqObj, MAN_TYPE.SVR_EVENT);

        }

        /// <summary>
        /// Resolves the server's answer to an acquire or release from Req_SearchAuthority. Parked
        /// tokens are answered according to the outcome, except the token matching this reply's
        /// parent UUID and last manager, because that request is answered by the final
        /// OnResponseEx. This avoids answering it twice.
        /// </summary>
        private int Res_SearchAuthority(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
            {
                return (int)(RES_CODE.INVALID_PARAMETER);
            }

            SearchAuthority info;
            info = (SearchAuthority)ResObj.m_lstData[0];

            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DISCONNECT_MEDIA_SPECIFIC_COMMAND)
            {
                // NO_ERROR and result code 1052 are both handled as a granted acquire.
                if (ResObj.m_nResCode == RES_CODE.NO_ERROR || (int)ResObj.m_nResCode == 1052)
                {
                    AuthAgent agent;
                    agent = m_AuthStatus.GetAuthAgent(info.Uuid);

                    // A grant arrived with no agent to hold it. The caller is told
                    // OPERATION_FAILED, and a CANCEL_NETWORK_AUTHORITY request with the same info
                    // is sent so the grant is withdrawn. The handler returns OPERATION_FAILED
                    // rather than the result of OnResponseEx.
                    if (agent == null)  // unknown error
                    {
                        ResObj.m_nResCode = RES_CODE.OPERATION_FAILED;
                        OnResponseEx(ResObj);

                        // request to cancel authority to medias
                        RequestObj cancel_req;
                        cancel_req = new RequestObj(REQ_TYPE.CANCEL_NETWORK_AUTHORITY);
                        cancel_req.m_nSeqID = CommUtil.GetNextSeqID();
                        cancel_req.m_lstData.Add(info);
                        this.RequestEx(ref cancel_req, MAN_TYPE.SVR_EVENT);
                        return (int)(RES_CODE.OPERATION_FAILED);
                    }

                    // ALLOWED makes later acquires on this recorder answer at once in
                    // Req_SearchAuthority. The answered tokens stay in the agent for later
                    // release.
                    agent.Authority = (int)AuthAgent.Status.ALLOWED;

                    foreach (AuthAgent.AuthToken tok in agent.GetTokenList())
                    {
                        if (tok.m_ParentUuid != info.ParentUuid || tok.m_nReqMan != ResObj.PeekLastManType())
                        {
                            tok.m_ReqObj.m_nResCode = RES_CODE.NO_ERROR;
                            this.OnResponseEx(tok.m_ReqObj);
                        }
                    }
                }
                else
                {
                    // On refusal, every other parked caller gets the same error code, and the
                    // agent is removed so the next request starts over.
                    AuthAgent agent;
                    agent = m_AuthStatus.GetAuthAgent(info.Uuid);
                    if (agent != null)
                    {
                        foreach (AuthAgent.AuthToken tok in agent.GetTokenList())
                        {
                            if (tok.m_ParentUuid != info.ParentUuid || tok.m_nReqMan != ResObj.PeekLastManType())
                            {
                                tok.m_ReqObj.m_nResCode = ResObj.m_nResCode;
                                this.OnResponseEx(tok.m_ReqObj);
                            }
                        }

                        m_AuthStatus.DeleteAuthAgent(info.Uuid);
                    }
                }
            }
            else    // disconnect
            {
                // After a release reply, any tokens still present are failed with
                // OPERATION_FAILED. DeleteAuthAgent runs even when no agent was found.
                AuthAgent agent;
                agent = m_AuthStatus.GetAuthAgent(info.Uuid);

                if (agent != null)
                {
                    foreach (AuthAgent.AuthToken tok in agent.GetTokenList())
                    {
                        if (tok.m_ParentUuid != info.ParentUuid || tok.m_nReqMan != ResObj.PeekLastManType())
                        {
                            tok.m_ReqObj.m_nResCode = RES_CODE.OPERATION_FAILED;
                            this.OnResponseEx(tok.m_ReqObj);
                        }
                    }
                }
                m_AuthStatus.DeleteAuthAgent(info.Uuid);
            }

            return this.OnResponseEx(ResObj);
        }

        /// <summary>
        /// A PTZ_AUTH_REQUEST reply is turned into a CAMERA_AUTH_TRANSFER authority event carrying
        /// the PtzAuthority, sent with NotifyEventWithoutOwner using DB_ACCESS and the reply's last
        /// manager. Every reply with data is then passed on. The payload cast is unchecked.
        /// </summary>
        private int Res_PtzAuthority(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
            {
                return (int)(RES_CODE.INVALID_PARAMETER);
            }

            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.PTZ_AUTH_REQUEST)
            {
                EventObj evt = new EventObj(EVENT_TYPE.CAMERA_CONTROL_AUTHORITY, SUB_EVENT_TYPE.CAMERA_AUTH_TRANSFER);
                PtzAuthority info = (PtzAuthority)ResObj.m_lstData[0];
                evt.m_lstData.Add(info);

                this.NotifyEventWithoutOwner(evt, MAN_TYPE.DB_ACCESS, ResObj.PeekLastManType());
            }
            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// For CONFIRM_LOG replies, a LOG_CONFIRM event carrying the updated Log is broadcast. If
        /// the log has reached CONFIRM_RESPONSED and its extra info is an MQ_Event that has the
        /// parameter key, the reply is sent on to SVR_MONITORING with RequestEx instead of being
        /// answered here. In all other cases it is answered with OnResponseEx.
        /// </summary>
        private int Res_LogConfirm(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
            {
                return (int)(RES_CODE.INVALID_PARAMETER);
            }
                       
            if (ResObj.m_nCommand == REQ_TYPE.CONFIRM_LOG)
            {
                EventObj evt = new EventObj(EVENT_TYPE.LOG_EVENT, SUB_EVENT_TYPE.LOG_CONFIRM);
                Log changed_log;
                changed_log = (Log)ResObj.m_lstData[0];
                evt.m_lstData.Add(changed_log);
                NotifyEventWithoutOwner(evt, MAN_TYPE.NONE, MAN_TYPE.DB_ACCESS);

                if (changed_log.m_nStatus == CONFIRM_STATUS.CONFIRM_RESPONSED)
                {
                    // 서버에게 해당 작업 종료를 alert 페이지에 알려달라고 한다.
                    MQ_Event mqEvt = changed_log.m_evtExtraInfo as MQ_Event;
                    if (mqEvt != null)
                    {
                        String strEventType;
                        if (mqEvt.Parameter.TryGetValue("honeywell.event.pid", out strEventType) == true)
                        {
                            uint _type = uint.Parse(strEventType);

                            return RequestEx(ref ResObj, MAN_TYPE.SVR_MONITORING);
                        }
                    }
                }
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Only a successful reply changes the cached Relay status. An m_nStatus of exactly 1 sets
        /// INPUT_ACTIVATION, and any other value clears just that bit with AND-NOT, leaving other
        /// status bits intact. The change is made on the cached object without UpdateChannel, and
        /// the reply is passed on in every case.
        /// </summary>
        private int Res_AlarmOutCtrl(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.NO_ERROR)
            {
                AlarmOutCtrl cmd;
                cmd = (AlarmOutCtrl)ResObj.m_lstData[0];
                BaseUnit ch;
                ch = m_DataCenter.GetChannel(cmd.m_Uuid);
                if (ch != null && ch.GetType() == typeof(Relay))
                {
                    if (cmd.m_nStatus == 1)
                    {
                        ch.Status = ch.Status | ENTITY_STATUS.INPUT_ACTIVATION;
                    }
                    else
                    {
                        ch.Status = ch.Status & (~ENTITY_STATUS.INPUT_ACTIVATION);
                    }
                }
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// The first item must be exactly a BackupSchedule, or the request is answered with
        /// INVALID_EVENT_TYPE. Every BaseConfig in the list, not only the first, is written to
        /// m_DataCenter before the request goes to SVR_RECORD; items that are not configs are
        /// skipped.
        /// </summary>
        private int Req2_BackupSchedule(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData[0].GetType() != typeof(BackupSchedule))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_EVENT_TYPE;
                return OnResponseEx(ReqObj);
            }

            foreach (BaseObj iter in ReqObj.m_lstData)
            {
                BaseConfig cfg;
                cfg = iter as BaseConfig;
                if (cfg != null)
                {
                    m_DataCenter.UpdateConfig(cfg);
                }
            }

            return RequestEx(ref ReqObj, MAN_TYPE.SVR_RECORD);
        }

        /// <summary>
        /// An unknown channel UUID is answered locally with UUID_NOT_FOUND; otherwise the request
        /// is forwarded to SVR_EVENT.
        /// </summary>
        private int Req2_VideoInfo(RequestObj ReqObj)
        {
            VideoSetInfo info;
            info = (VideoSetInfo)ReqObj.m_lstData[0];

            if (m_DataCenter.GetChannel(info.Uuid) == null)
            {
                ReqObj.m_nResCode = RES_CODE.UUID_NOT_FOUND;
                return OnResponseEx(ReqObj);
            }

            return RequestEx(ref ReqObj, MAN_TYPE.SVR_EVENT);
        }

        /// <summary>
        /// Routes an object query by sub-command. LIST_AVAILABLE is answered from the cache, VINFO
        /// goes to Req2_VideoInfo, and cursor and list queries go to DB_ACCESS. Any other
        /// sub-command is routed by the type of the first data item.
        /// </summary>
        private int Req_GetObject(ref RequestObj ReqObj)
        {
            switch (ReqObj.m_nSubCommand)
            {
                case SUB_REQ_TYPE.LIST_AVAILABLE:
                    {
                        // The request data is replaced by a snapshot: record, monitor and play
                        // layout configs (the flags are OR'd into one query), the system info if
                        // present, and then, for each media gateway, its channel subtree and the
                        // configs parented to it.
                        ReqObj.m_lstData.Clear();

                        foreach (BaseConfig cfg in m_DataCenter.GetConfigList(CONFIGURATION_TYPE.RECORD_LAYOUT | CONFIGURATION_TYPE.MONITOR_LAYOUT | CONFIGURATION_TYPE.PLAY_LAYOUT))
                        {
                            ReqObj.m_lstData.Add(cfg);
                        }

                        BaseConfig info;
                        info = m_DataCenter.SysInfo;
                        if (info != null)
                        {
                            ReqObj.m_lstData.Add(info);
                        }

                        List<BaseUnit> mgs;
                        mgs = m_DataCenter.GetChannelList(CHANNEL_TYPE.MEDIAGATEWAY);
                        foreach (BaseUnit tmp in mgs)
                        {
                            List<BaseUnit> subs;
                            subs = m_DataCenter.GetChannelWithSubChannels(tmp.Uuid);
                            ReqObj.m_lstData.AddRange(subs);

                            List<BaseConfig> cfgs;
                            cfgs = m_DataCenter.GetConfigsByParentUuid(tmp.Uuid);
                            foreach (BaseConfig cfg in cfgs)
                            {
                                // Per config type: a UserGroup is added with its sub-configs, and
                                // a Layout is added through GetConfigWithSubConfigs. The other
                                // listed types are added alone, and any unlisted type is left out
                                // of the snapshot.
                                if (cfg.GetType() == typeof(UserGroup))
                                {
                                    ReqObj.m_lstData.Add(cfg);

                                    List<BaseConfig> subcfgs;
                                    subcfgs = new List<BaseConfig>();
                                    m_DataCenter.GetSubConfigs(cfg.Uuid, ref subcfgs);
                                    foreach (BaseConfig subcfg in subcfgs)
                                    {
                                        ReqObj.m_lstData.Add(subcfg);
                                    }
                                }
                                else if (cfg.GetType() == typeof(Layout))
                                {
                                    List<BaseConfig> cfgs2;
                                    cfgs2 = m_DataCenter.GetConfigWithSubConfigs(cfg.Uuid);
                                    ReqObj.m_lstData.AddRange(cfgs2);
                                }
                                else if (cfg.GetType() == typeof(ScheduleInfo))
                                {
                                    ReqObj.m_lstData.Add(cfg);
                                }
                                else if (cfg.GetType() == typeof(EventActionTable))
                                {
                                    ReqObj.m_lstData.Add(cfg);
                                }
                                else if (cfg.GetType() == typeof(RecordSchedule))
                                {
                                    ReqObj.m_lstData.Add(cfg);
                                }
                                else if (cfg.GetType() == typeof(LDAPServerInfo))
                                {
                                    ReqObj.m_lstData.Add(cfg);
                                }
                                else if (cfg.GetType() == typeof(ClientConfig))
                                {
                                    ReqObj.m_lstData.Add(cfg);
                                }
                                else if (cfg.GetType() == typeof(GISServerInfo))
                                {
                                    ReqObj.m_lstData.Add(cfg);
                                }
                            }
                        }
                    }

                    // The snapshot is answered directly and never forwarded.
                    return OnResponseEx(ReqObj);

                case SUB_REQ_TYPE.VINFO: return Req2_VideoInfo(ReqObj);

                case SUB_REQ_TYPE.CURSOR_FIRST:
                case SUB_REQ_TYPE.CURSOR_LAST:
                case SUB_REQ_TYPE.CURSOR_PREV:
                case SUB_REQ_TYPE.CURSOR_NEXT:
                case SUB_REQ_TYPE.VOICE_MSG:
                case SUB_REQ_TYPE.CHECK_FREQ_VIDEO:
                case SUB_REQ_TYPE.LIST_ALARM_OUT_NODE:
                case SUB_REQ_TYPE.TVWALL_LIST:
                case SUB_REQ_TYPE.TVWALL_SET:
                case SUB_REQ_TYPE.GET_TVWALL_CHANNEL_INFO:
                case SUB_REQ_TYPE.TIMELINE_RECORD_TIME:
                case SUB_REQ_TYPE.RELAY_ALARM_LOG:
                    // These sub-commands are passed to DB_ACCESS unchanged.
                    return RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);

                default: break;
            }

            if (ReqObj.m_lstData.Count == 0) // all items
            {
                // The remaining sub-commands need a sample object, and its type picks the route.
                return (int)(RES_CODE.INVALID_PARAMETER);
            }

            if (ReqObj.m_lstData[0].GetType() == typeof(SystemInfo))
            {
                SystemInfo info;
                info = m_DataCenter.SysInfo;
                if (info == null)
                {
                    // With no cached system info, the request's data is left as sent and
                    // UUID_NOT_FOUND is returned.
                    ReqObj.m_nResCode = RES_CODE.UUID_NOT_FOUND;
                }
                else
                {
                    ReqObj.m_lstData.Clear();
                    ReqObj.m_lstData.Add(info);
                }

                return this.OnResponseEx(ReqObj);
            }
            else if (ReqObj.m_lstData[0] is Recorder || ReqObj.m_lstData[0] is Camera)
            {
                // "is" accepts Recorder and Camera subclasses; any other payload type is answered
                // with UUID_NOT_FOUND.
                return this.RequestEx(ref ReqObj, MAN_TYPE.SVR_EVENT);
            }

            ReqObj.m_nResCode = RES_CODE.UUID_NOT_FOUND;
            return this.OnResponseEx(ReqObj);
        }

        /// <summary>
        /// SET_EVENT_TABLE updates cached entries whose log type already exists and skips unknown
        /// ones. When m_bDefaultDescription is set, the table's default description replaces the
        /// one sent. DEL_EVENT_TABLE removes each listed log type. The cache is changed before the
        /// DB_ACCESS forward, and other commands are forwarded with no cache change.
        /// </summary>
        private int Req_EventTable(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0 || ReqObj.m_lstData[0].GetType() != typeof(EventTable))
            {
                return (int)(RES_CODE.INVALID_EVENT_TYPE);
            }

            EventTable info;
            EventTable org;

            info = (EventTable)ReqObj.m_lstData[0];
            org = m_DataCenter.EvtTable;

            if (ReqObj.m_nCommand == REQ_TYPE.SET_EVENT_TABLE)
            {
                foreach (EventInfo i in info.GetList())
                {
                    if (org.Get(i.m_nLogType) != null)
                    {
                        org.Update(
                            i.m_nLogType, i.m_nUseType, i.m_nPriority, i.m_Color,
                            i.m_strName, i.m_bDefaultDescription ? org.GetDefaultEventDescription(i.m_nLogType) : i.m_strDescription,
                            i.m_bDefaultDescription, i.m_strExtKey);
                    }
                }
            }
            else if (ReqObj.m_nCommand == REQ_TYPE.DEL_EVENT_TABLE)
            {
                foreach (EventInfo i in info.GetList())
                {
                    org.Delete(i.m_nLogType);
                }
            }

            return RequestEx(ref ReqObj, MAN_TYPE.DB_ACCESS);
        }

        /// <summary>
        /// Only ADD_EVENT_TABLE replies change the cache. RESERVEDLOG entries are skipped. Existing
        /// log types are updated with the description exactly as sent, with no default substitution
        /// as in Req_EventTable, and unknown ones are added.
        /// </summary>
        private int Res_EventTable(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0 || ResObj.m_lstData[0].GetType() != typeof(EventTable))
            {
                return (int)(RES_CODE.INVALID_EVENT_TYPE);
            }

            EventTable info;
            EventTable org;

            info = (EventTable)ResObj.m_lstData[0];
            org = m_DataCenter.EvtTable;

            if (ResObj.m_nCommand == REQ_TYPE.ADD_EVENT_TABLE)
            {
                foreach (EventInfo i in info.GetList())
                {
                    if (i.m_nLogType == LOG_TYPE.RESERVEDLOG)
                    {
                        continue;
                    }

                    if (org.Get(i.m_nLogType) != null)
                    {
                        org.Update(
                            i.m_nLogType, i.m_nUseType, i.m_nPriority, i.m_Color,
                            i.m_strName, i.m_strDescription, i.m_bDefaultDescription, i.m_strExtKey);
                    }
                    else
                    {
                        // New entries are always stored with the default-description flag false.
                        org.Add(i.m_nLogType, i.m_nUnitType, i.m_nUseType, i.m_nPriority, i.m_Color,
                            i.m_strName, i.m_strDescription, false, i.m_strExtKey, i.m_bEventAction, i.m_bExternal, i.m_bDisplay);
                    }
                }
            }

            // Replies for other commands are passed on without touching the cached table.
            return OnResponseEx(ResObj);
        }
    }
}
