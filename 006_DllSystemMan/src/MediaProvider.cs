/*
 * Keeps a registry of MediaAgent objects, one per channel, profile and stream type, and routes
 * client media requests, recorder responses, events and incoming frames to them. An agent whose
 * agent MID is still 0 sits in a wait list; once a response supplies a nonzero MID,
 * UpdateAgentList moves it into a dictionary keyed by camera UUID plus agent MID. Both collections
 * are guarded by locking the dictionary. Req_* methods find or create the agent and delegate to it
 * or forward to the recorder manager, Res_* methods find it again and update its state, and
 * OnMedia fans frames out to every token. GetNextMediaID hands out client media IDs that no keyed
 * agent MID or token already uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib;
using CommonLib.IManager;
using CommonLib.Control;
using LogLib;
using UNIT_STATUS = CommonLib.ENTITY_STATUS;
using UNIT_CAPABILITY = CommonLib.ENTITY_CAPABILITY;

namespace DllSystemMan
{
    /// <summary>
    /// Callers reach agents only through this class. Release runs from both Dispose and the
    /// finalizer; after the first run the collections are empty, so a second run finds nothing to
    /// close.
    /// </summary>
    class MediaProvider : IDisposable
    {
        /// <summary>
        /// Used to answer requests (OnResponseEx), raise events, forward requests to the recorder
        /// manager, and look up a manager's input sink for frame delivery.
        /// </summary>
        private IBaseMan m_ISysMan;
        /// <summary>
        /// Resolves channel UUIDs to Camera or Epos units and answers user permission checks for
        /// covert viewing.
        /// </summary>
        private DataCenter m_DataCenter;
        /// <summary>
        /// Last media ID handed out. After the first call it always lies in 1..0xFFFF.
        /// </summary>
        private uint m_nNextMediaID;
        /// <summary>
        /// Agents with a nonzero agent MID. Lookups build the key as camera UUID string followed by
        /// the MID in decimal. The dictionary object is also the lock for the wait list.
        /// </summary>
        private Dictionary<string, MediaAgent> m_lstAgent = new Dictionary<string, MediaAgent>();
        /// <summary>
        /// Agents whose agent MID is 0, usually because the open response has not arrived yet.
        /// Matching here is done by camera, profile, stream type or token, because the key would
        /// not be unique.
        /// </summary>
        private List<MediaAgent> m_lstWaitAgent = new List<MediaAgent>();

        /// <summary>
        /// Only stores the two collaborators. Agents are created later, on demand, by the request
        /// handlers.
        /// </summary>
        public MediaProvider(IBaseMan ISysMan, DataCenter data_center)
        {
            m_ISysMan = ISysMan;
            m_DataCenter = data_center;
        }

        /// <summary>
        /// Lets agents be closed even when Dispose was never called.
        /// </summary>
        ~MediaProvider()
        {
            Release();
        }

        public void Dispose() 
        {
            Release();
        }

        /// <summary>
        /// Shared by Dispose and the finalizer.
        /// </summary>
        public void Release()
        {
            DeleteMediaAgentAll();
        }

        // 405-DNS_TOUA-001
        public uint GetNextMediaID()
        {
            bool bChk = true;
            lock (m_lstAgent)
            {
                while (bChk)
                {
                    bChk = false;
                    // Wraps at 16 bits. From 0xFFFF the increment gives 0x10000, the modulo turns
                    // it into 0, and the next line maps that to 1.
                    m_nNextMediaID = ++m_nNextMediaID % 0x10000;
                    m_nNextMediaID = m_nNextMediaID == 0 ? 1 : m_nNextMediaID;

                    // Only the keyed dictionary is scanned here.
                    foreach (KeyValuePair<string, MediaAgent> kv in m_lstAgent)
                    {
                        MediaAgent agent = kv.Value;
                        if (agent.m_nAgentMID == m_nNextMediaID)
                        {
                            bChk = true;
                            break;
                        }
                        else if (agent.GetMediaToken(m_nNextMediaID) != null)
                        {
                            bChk = true;
                            break;
                        }
                    }
                }

                return m_nNextMediaID;
            }
        }

        /// <summary>
        /// Reopens live streams whose media has stalled. The agents are copied under the lock and
        /// then handled outside it, because closing, sleeping and reopening must not hold the
        /// registry lock.
        /// </summary>
        public void CheckMediaStatus()
        {
            List<KeyValuePair<string, MediaAgent>> list = null;
            lock (m_lstAgent)
            {
                list = m_lstAgent.ToList<KeyValuePair<string, MediaAgent>>();
            }

            foreach (KeyValuePair<string, MediaAgent> kv in list)
            {
                MediaAgent agent = kv.Value;
                // A tick of 0 means no media has been received yet, and the timeout check skips
                // such agents.
                uint tick = agent.m_tLastMediaReceived;
                // GetTickCount returns a uint, so the subtraction below survives the wrap. With
                // tick 0xFFFFFF00 and new_tick 0x100, the difference is 0x200, or 512 ms, and the
                // agent is not timed out.
                uint new_tick = Win32API.GetTickCount();

                BaseUnit element = m_DataCenter.GetChannel(agent.m_CamUuid);
                // Every condition must hold: the channel exists, is online and not in the
                // disconnect state, the agent is open, has tokens, is a live stream and is not the
                // MQVODAS subtype, and more than 60000 ms have passed since the last frame.
                if (element != null
                    && (element.Status & UNIT_STATUS.UST_ONLINE) == UNIT_STATUS.UST_ONLINE
                    && agent.bMediaOpened
                    && agent.GetMediaTokenCount() != 0
                    && agent.m_nStreamType == STREAM_TYPE.STYPE_LIVE
                    && (element.Status & UNIT_STATUS.UST_C_DISCONNECT) != UNIT_STATUS.UST_C_DISCONNECT
                    && agent.m_nCameraType != CHANNEL_SUB_TYPE.CAM_SUB_MQVODAS
                    && tick > 0 && (new_tick - tick) > 60000 // 미디어 전송이 멈춘지 60초
                    )
                {
                    RequestObj resobj = new RequestObj(REQ_TYPE.RT_Q_CLOSE);
                    // The close request addresses the agent by recorder, camera, profile and agent
                    // MID. The same MediaReq is reused for the reopen below.
                    MediaReq req_media = new MediaReq();
                    req_media.ParentUuid = agent.m_RecorderUuid;
                    req_media.Uuid = agent.m_CamUuid;
                    req_media.m_nProfile = agent.m_nProfile;
                    req_media.m_nAgentMID = agent.m_nAgentMID;
                    req_media.m_nStreamType = agent.m_nStreamType;
                    resobj.m_nSeqID = CommUtil.GetNextSeqID();
                    resobj.m_lstData.Add(req_media);

                    LogManager.OutputDebugString(5, this, 
                        string.Format("##### [CMD({0}/{1}/REOPEN),SEQ({2}),ReqMan({3})]", resobj.m_nCommand, resobj.m_nSubCommand, resobj.m_nSeqID, MAN_TYPE.MT_COMM) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),TIMEOUT({3})", req_media.m_nMediaID, req_media.m_nAgentMID, agent.m_lstToken.Count, (new_tick - agent.m_tLastMediaReceived) / 1000));

                    // Goes straight to the agent rather than through Req_MediaClose. The registry
                    // entry and its tokens are left for the reopen.
                    agent.Req_MediaClose(ref resobj);

                    // Reopens only if the close left tokens behind. The one-second sleep blocks
                    // the caller once for each stalled agent.
                    if (agent.GetMediaTokenCount() > 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                        RequestObj resobj2 = new RequestObj(REQ_TYPE.RT_Q_OPEN);
                        resobj2.m_nSeqID = CommUtil.GetNextSeqID();
                        resobj2.m_lstData.Add(req_media);
                        agent.Req_MediaOpen(ref resobj2);
                    }
                }
            }
        }

        /// <summary>
        /// 유효한 모든 에이젼트들의 커버트 여부를 체크한 후 업데이트하는 함수로 변경
        /// </summary>
        /// <param name="cam_uuid">UUID가 Empty인 경우 모든 에이젼트 업데이트, Empty가 아니면 해당 UUID의 에이젼트만 업데이트</param>
        public void UpdateMediaPermission(Guid cam_uuid)
        {
            // Filtering happens under the lock, and the permission work runs on the snapshot.
            List<KeyValuePair<string, MediaAgent>> list = null;
            lock (m_lstAgent)
            {
                if (cam_uuid != Guid.Empty)
                {
                    list = m_lstAgent.Where(n => n.Value.m_CamUuid == cam_uuid).ToList();
                }
                else
                {
                    list = m_lstAgent.ToList<KeyValuePair<string, MediaAgent>>();
                }
            }

            foreach (KeyValuePair<string, MediaAgent> kv in list)
            {
                MediaAgent agent = kv.Value;
                BaseUnit element = m_DataCenter.GetChannel(agent.m_CamUuid);
                if (element != null && element is Camera)
                {
                    // Covert is set only when the camera is marked covert and the current user
                    // lacks the matching capability. Stream types other than live and playback
                    // keep their previous m_bCovert. OnMedia drops video and audio for covert
                    // agents.
                    if (agent.m_nStreamType == STREAM_TYPE.STYPE_LIVE)
                    {
                        agent.m_bCovert = ((Camera)element).m_bCovert && !m_DataCenter.CheckUserPermission(element.Uuid, USER_CAP.USER_CAP_COVERT_LIVE_VIEW);
                    }
                    else if (agent.m_nStreamType == STREAM_TYPE.STYPE_PLAYBACK)
                    {
                        agent.m_bCovert = ((Camera)element).m_bCovert && !m_DataCenter.CheckUserPermission(element.Uuid, USER_CAP.USER_CAP_COVERT_PLAYBACK);
                    }

                    // 확장 카메라의 Capability가 중간에 바뀌는 경우도 있기 때문에 MediaPatent의 Capability도 현재 상태로 업데이트한다.
                    agent.m_nCapability = element.Capability;
                }
            }
        }

        // 20150909-021
        public int Req_MediaOpen(ref RequestObj reqobj)
        {
            // An empty request returns an error code without sending any response.
            if (reqobj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;

            // Only the first data item is used, and it must be a MediaReq.
            MediaReq req_obj = (MediaReq)reqobj.m_lstData[0];
            BaseUnit element = m_DataCenter.GetChannel(req_obj.Uuid);
            // Only Camera and Epos channels can be opened. For anything else the request is
            // answered with RC_NOT_EXIST, and that code is returned.
            if (element == null || (!(element is Camera) && !(element is Epos)))
            {
                reqobj.m_nResCode = RES_CODE.RC_NOT_EXIST;
                m_ISysMan.OnResponseEx(reqobj);
                return (int)reqobj.m_nResCode;
            }

            // The parent is always taken from the channel, whatever the client sent.
            req_obj.ParentUuid = element.ParentUuid;
            MediaAgent agent = null;
            if (element is Camera)
            {
                // Live path. An extension camera without the live capability is refused with
                // RC_UNSUPPORT_VOD, unless it is the MQVODAS subtype.
                if (req_obj.m_nStreamType == STREAM_TYPE.STYPE_LIVE)
                {
                    // 부채널 VOD인 경우 VOD 지원 여부 확인
                    if (((Camera)element).Extension && (((Camera)element).Capability & UNIT_CAPABILITY.UCAP_LIVE) != UNIT_CAPABILITY.UCAP_LIVE && (((Camera)element).ChannelSubType != CHANNEL_SUB_TYPE.CAM_SUB_MQVODAS))
                    {
                        reqobj.m_nResCode = RES_CODE.RC_UNSUPPORT_VOD;
                        m_ISysMan.OnResponseEx(reqobj);
                        return (int)reqobj.m_nResCode;
                    }

                    // The client may supply its own media ID. Zero asks for one from the shared
                    // sequence.
                    if (req_obj.m_nMediaID == 0) req_obj.m_nMediaID = GetNextMediaID();
                    // 클라이언트가 요청한 Profile 정보를 Media 에이젼트가 사용할 Profile 정보로 변경
                    MAN_TYPE man_type = reqobj.PeekLastManType();
                    // A profile of 0 means resolve it from the profile type, with PROFILE_OLIVE
                    // used when no type was given. An explicit nonzero profile is kept as sent.
                    if (req_obj.m_nProfile == 0)
                    {
                        if (req_obj.m_nProfileType == PROFILE_TYPE.PROFILE_NONE)
                        {
                            req_obj.m_nProfileType = PROFILE_TYPE.PROFILE_OLIVE;
                        }
                        req_obj.m_nProfile = ((Camera)element).GetVideoProfile(req_obj.m_nProfileType);
                    }
                    // May return an existing live agent for the same camera and profile, so
                    // several clients share one recorder stream as separate tokens.
                    agent = CreateMediaAgent(req_obj);
                    if (agent == null) return (int)ERROR_BASE.ERROR_SEND_FAIL;

                    // Carries the agent's current MID back in the request. For an agent still in
                    // the wait list this is 0.
                    req_obj.m_nAgentMID = (uint)(agent.m_nAgentMID == 0 ? 0 : agent.m_nAgentMID);
                }
                else
                {
                    // 20160105-001
                    if (req_obj.m_nStreamType == STREAM_TYPE.STYPE_RTSP && req_obj.m_nAgentMID == 0)
                    {
                        // An RTSP open must name the agent MID, because CreateMediaAgent assigns
                        // it to the new agent directly.
                        return (int)ERROR_BASE.ERROR_NEED_AGENTMID;
                    }

                    if (req_obj.m_nMediaID == 0) req_obj.m_nMediaID = GetNextMediaID();
                    // 20150909-021 protile 조건 추가
                    req_obj.m_nProfile = ((Camera)element).GetVideoProfile(req_obj.m_nProfileType);
                    // Unlike the live path, the profile was just recomputed from the profile type
                    // even if the client sent one.
                    agent = CreateMediaAgent(req_obj);
                    if (agent == null) return (int)ERROR_BASE.ERROR_SEND_FAIL;

                    req_obj.m_nAgentMID = agent.m_nAgentMID;
                }
            }
            else if (element is Epos)
            {
                // Epos opens skip profile resolution, so the agent is keyed with the profile as
                // sent (ChangeMediaStatus later looks it up with profile 0).
                if (req_obj.m_nMediaID == 0) req_obj.m_nMediaID = GetNextMediaID();
                agent = CreateMediaAgent(req_obj);
                if (agent == null) return (int)ERROR_BASE.ERROR_SEND_FAIL;
                req_obj.m_nAgentMID = agent.m_nAgentMID;
            }

            // The agent cannot be null here, because the checks above admit only Camera or Epos
            // and both branches return on a null agent.
            return agent.Req_MediaOpen(ref reqobj);
        }

        public int Res_MediaOpen(RequestObj resobj)
        {
            // Responses carry the original MediaReq as their first data item.
            if (resobj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
            MediaReq req_obj = (MediaReq)resobj.m_lstData[0];
            MediaAgent agent = null;

            BaseUnit element = m_DataCenter.GetChannel(req_obj.Uuid);

            // First looks for an agent with the exact profile, then for one whose profile type
            // resolves to the same profile. Either way UpdateAgentList re-files the agent under
            // the MID from the response. It takes the same lock again, which is allowed because
            // Monitor locks are re-entrant.
            lock (m_lstAgent)
            {
                if ((agent = GetMediaAgentWithProfile(req_obj.Uuid, req_obj.m_nProfile, req_obj.m_nStreamType)) != null)
                {
                    UpdateAgentList(agent, req_obj.m_nAgentMID);
                }
                else if ((agent = GetMediaAgentWithProfileEx(req_obj.Uuid, req_obj.m_nProfileType, req_obj.m_nStreamType)) != null)
                {
                    // The profile the recorder actually opened replaces the agent's, so later
                    // exact-profile lookups match.
                    agent.m_nProfile = req_obj.m_nProfile;
                    UpdateAgentList(agent, req_obj.m_nAgentMID);
                }
            }

            if (agent == null)
            {
                // A response for an agent that no longer exists is still forwarded, marked
                // RC_U_NOT_EXIST.
                resobj.m_nResCode = RES_CODE.RC_U_NOT_EXIST;
                return m_ISysMan.OnResponseEx(resobj);
            }

            agent.Res_MediaOpen(resobj);

            if (agent.m_nStreamType == STREAM_TYPE.STYPE_LIVE)
            {
                // RC_EXIST_SRC_MEDIA asks the system to create the media queue channel for this
                // camera.
                if (resobj.m_nResCode == RES_CODE.RC_EXIST_SRC_MEDIA)
                {
                    // 레코더에 의해 상향MQ 채널생성 지연되었을 때 채널 생성요청
                    EventObj evtobj = new EventObj(EVENT_TYPE.EVT_CREATE_MEDIAQ); // 20150907-002
                    evtobj.m_Uuid = agent.m_CamUuid;
                    m_ISysMan.OnEvent(evtobj);
                }

                // A response with m_nParam 1 raises EVT_M_START and passes along the response
                // data.
                if (resobj.m_nParam == 1)
                {
                    EventObj evtobj = new EventObj(EVENT_TYPE.EVT_M_START);
                    evtobj.m_Uuid = req_obj.Uuid;
                    evtobj.m_lstData.AddRange(resobj.m_lstData);
                    m_ISysMan.OnEvent(evtobj);
                }
            }
            else if (agent.m_nStreamType != STREAM_TYPE.STYPE_LIVE && resobj.m_nResCode != RES_CODE.RC_OK)
            {
                RequestObj reqobj = new RequestObj();
                reqobj.m_nCommand = REQ_TYPE.RT_Q_CLOSE;
                reqobj.m_nSeqID = CommUtil.GetNextSeqID();
                reqobj.m_lstData.Add(req_obj);
                agent.Req_MediaClose(ref reqobj);
            }

            return (int)ERROR_BASE.ERROR_OK;
        }

        public int Req_MediaClose(ref RequestObj ReqObj)
        {
            // Close requests identify the session by the client media ID, not by camera or agent
            // MID.
            if (ReqObj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;

            MediaReq req_obj = (MediaReq)ReqObj.m_lstData[0];
            MediaAgent agent = null;
            
            // 20150907-001
            if ((agent = GetMediaAgentWithMediaID(req_obj.m_nMediaID)) == null)
            {
                // An unknown media ID is answered with RC_U_NOT_EXIST.
                ReqObj.m_nResCode = RES_CODE.RC_U_NOT_EXIST;
                return m_ISysMan.OnResponseEx(ReqObj);
            }
            // The agent's real profile replaces whatever the client sent.
            req_obj.m_nProfile = agent.m_nProfile;
            
            int result = agent.Req_MediaClose(ref ReqObj);

            // Live agents stay registered. A non-live agent is deleted here, without an event,
            // only when the close failed and no tokens remain. On success, the deletion waits for
            // Res_MediaClose.
            if (result != (int)ERROR_BASE.ERROR_OK && agent.m_nStreamType != STREAM_TYPE.STYPE_LIVE && agent.GetMediaTokenCount() == 0)
            {
                // 라이브 채널은 항상 존재해야 하므로 Playback 채널에 대해서만 채널 삭제
                // 에이젼트 삭제
                DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, false);
            }

            return result;
        }

        public int Res_MediaClose(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;

            MediaReq req_obj = (MediaReq)ResObj.m_lstData[0];
            MediaAgent agent = null;

            // Looked up by camera and agent MID. If no agent matches, the response is forwarded
            // unchanged.
            if ((agent = GetMediaAgent(req_obj.Uuid, req_obj.m_nAgentMID)) == null)
            {
                return m_ISysMan.OnResponseEx(ResObj);
            }

            int result = agent.Res_MediaClose(ResObj);

            // A non-live agent with no remaining tokens is deleted here, and DeleteMediaAgent
            // closes nothing more because its tokens are gone.
            if (agent.m_nStreamType != STREAM_TYPE.STYPE_LIVE && agent.GetMediaTokenCount() == 0)
            {
                // 라이브 채널은 항상 존재해야 하므로 Playback 채널에 대해서만 채널 삭제
                // 에이젼트 삭제
                DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, false);
                return result;
            }
            else
            {
                // Other agents go back to the wait list with MID 0. For example, key "<uuid>7" is
                // removed, the MID becomes 0, and the next open response files the agent under its
                // new MID.
                UpdateAgentList(agent, 0);
                return result;
            }
        }

        public int Req_MediaControl(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;

            MediaCtrl req_obj = (MediaCtrl)ReqObj.m_lstData[0];
            MediaAgent agent = null;
            MediaToken mt = null;
            // Both the agent and its token must be found for this client media ID. Otherwise the
            // call returns an error code without a response.
            if ((agent = GetMediaAgentWithMediaID(req_obj.m_nMediaID)) == null)
            {
                return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; // 20150907-001
            }
            if ((mt = agent.GetMediaToken(req_obj.m_nMediaID)) == null)
            {
                return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; // 20150907-001
            }

            // Audio listening is exclusive. The first keyed agent with a listening token is found,
            // and that token, if it is a different one, is cleared and its requester is told with
            // an MC_AUDIO_DISCONNECT status event.
            if (req_obj.m_nControl == MEDIA_CONTROL.MC_AUDIO_CONNECT)
            {
                MediaAgent agent_old = GetListeningMediaAgent();
                if (agent_old != null)
                {
                    MediaToken mt_old = agent_old.GetListeningMediaToken();
                    if (mt_old != null)
                    {
                        if (mt != mt_old)
                        {
                            mt_old.m_bListen = false;
                            EventObj evtobj = new EventObj(EVENT_TYPE.EVT_STATUS);
                            evtobj.m_Uuid = agent_old.m_CamUuid;

                            MediaCtrl audio_ctrl = new MediaCtrl();
                            audio_ctrl.m_nControl = MEDIA_CONTROL.MC_AUDIO_DISCONNECT;
                            audio_ctrl.Uuid = agent_old.m_CamUuid;
                            audio_ctrl.m_nMediaID = mt_old.m_nMediaID;
                            audio_ctrl.m_nStreamType = agent_old.m_nStreamType;
                            evtobj.m_lstData.Add(audio_ctrl);

                            //20141210-001::패킷전송 방식 채널 대응
                            m_ISysMan.OnEventEx(evtobj, new List<MAN_TYPE> { mt_old.m_nReqMan });
                        }
                    }

                    //CAM_CAP_AUDIO_RECV_CONTROL::오디오 수신 제어 채널
                    BaseUnit ctrl_unit = m_DataCenter.GetChannel(agent_old.m_CamUuid);
                    // When the previous channel has the audio-receive-control capability, the
                    // recorder must be involved. For the same agent, the token is marked and
                    // answered directly. For a different agent, an RT_Q_IMG disconnect addressed
                    // by the old agent MID goes to the recorder.
                    if (ctrl_unit != null && (ctrl_unit is Camera)
                        && (((Camera)ctrl_unit).Capability & UNIT_CAPABILITY.UCAP_AUDIO_RECV_CONTROL) == UNIT_CAPABILITY.UCAP_AUDIO_RECV_CONTROL)
                    {
                        // 이전에 청취중이던 채널과 에이젼트가 동일할 경우
                        if (agent == agent_old)
                        {
                            if ((mt = agent.GetMediaToken(req_obj.m_nMediaID)) != null)
                            {
                                mt.m_bListen = true;
                            }

                            return m_ISysMan.OnResponseEx(ReqObj);
                        }
                        else
                        {
                            RequestObj m_reqobj = new RequestObj(REQ_TYPE.RT_Q_IMG);
                            m_reqobj.m_nSeqID = CommUtil.GetNextSeqID();

                            MediaCtrl covert_ctrl = new MediaCtrl();
                            covert_ctrl.m_nControl = MEDIA_CONTROL.MC_AUDIO_DISCONNECT;
                            covert_ctrl.Uuid = agent_old.m_CamUuid;
                            covert_ctrl.m_nMediaID = agent_old.m_nAgentMID;
                            covert_ctrl.m_nStreamType = agent_old.m_nStreamType;
                            m_reqobj.m_lstData.Add(covert_ctrl);

                            m_ISysMan.RequestEx(ref m_reqobj, MAN_TYPE.MT_RECORDER);
                        }
                    }
                }
                // The new token is marked listening whether or not a previous listener existed.
                mt.m_bListen = true;

                BaseUnit new_unit = m_DataCenter.GetChannel(agent.m_CamUuid);
                if (new_unit != null && (new_unit is Camera)
                        && (((Camera)new_unit).Capability & UNIT_CAPABILITY.UCAP_AUDIO_RECV_CONTROL) == UNIT_CAPABILITY.UCAP_AUDIO_RECV_CONTROL)
                {
                    // The recorder addresses audio by agent MID, so the client media ID is
                    // overwritten before forwarding. Channels without the capability are answered
                    // locally.
                    req_obj.m_nMediaID = agent.m_nAgentMID;
                    return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.MT_RECORDER);
                }
                else
                {
                    return m_ISysMan.OnResponseEx(ReqObj);
                }
            }
            else if (req_obj.m_nControl == MEDIA_CONTROL.MC_AUDIO_DISCONNECT)
            {
                // The listen flag is cleared first. The request then goes to the recorder only for
                // channels with audio-receive-control, using the agent MID.
                mt.m_bListen = false;

                BaseUnit ctrl_unit = m_DataCenter.GetChannel(agent.m_CamUuid);
                if (ctrl_unit != null && (ctrl_unit is Camera)
                        && (((Camera)ctrl_unit).Capability & UNIT_CAPABILITY.UCAP_AUDIO_RECV_CONTROL) == UNIT_CAPABILITY.UCAP_AUDIO_RECV_CONTROL)
                {
                    req_obj.m_nMediaID = agent.m_nAgentMID;
                    return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.MT_RECORDER);
                }
                else
                {
                    return m_ISysMan.OnResponseEx(ReqObj);
                }
            }

            // Every other control type is handled by the agent itself.
            return agent.Req_MediaControl(ReqObj);
        }

        public int Res_MediaControl(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
            MediaCtrl req_obj = (MediaCtrl)ResObj.m_lstData[0];
            MediaAgent agent = null;
            // Responses carry the agent MID in m_nMediaID (set before forwarding), so the lookup
            // is by camera and agent MID. The agent's result is discarded and 0 is returned.
            if ((agent = GetMediaAgent(req_obj.Uuid, req_obj.m_nMediaID)) == null)
            {
                return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
            }

            agent.Res_MediaControl(ResObj);
            return 0;
        }

        public int Req_MediaTalk(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
            
            // Only the first talk entry is used.
            MediaTalkCtrl req_obj = (MediaTalkCtrl)ReqObj.m_lstData[0];
            MediaTalkCtrl.TalkEntry entry = req_obj.m_lstEntry[0];

            // 클라이언트의 Talk 요청
            MediaAgent agent = null;
            MediaToken mt = null;
            // A nonzero entry media ID is the client's token ID. Zero means the client is
            // addressing the channel directly.
            if (entry.m_nMediaID != 0)
            {
                if ((agent = GetMediaAgentWithMediaID(entry.m_nMediaID)) == null)
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; // 20150907-001
                }
                if ((mt = agent.GetMediaToken(entry.m_nMediaID)) == null)
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; // 20150907-001
                }
            }
            else
            {
                // 리시버의 DeleteMediaAgent 함수를 통해 조건부 채널이 삭제될 때 
                // 클라이언트가 ReqObj의 Param을 Zero(0)으로 보냄
                BaseUnit element = m_DataCenter.GetChannel(req_obj.Uuid);
                // If the channel is gone, only a talk stop is still honoured. With no channel,
                // GetMediaAgentWithProfileEx resolves the profile to 0, so it matches a live agent
                // stored with profile 0.
                if (element == null)
                {
                    if (req_obj.m_nControl == MEDIA_CONTROL.MC_TALK_STOP)
                    {
                        if ((agent = GetMediaAgentWithProfileEx(entry.m_Uuid, PROFILE_TYPE.PROFILE_OLIVE, STREAM_TYPE.STYPE_LIVE)) != null)
                        {
                            agent.m_bTalk = false;
                            agent.m_nTalkMediaID = 0;
                            agent.m_nTalkReqTick = Win32API.GetTickCount();
                            req_obj.m_nParam = req_obj.m_lstEntry[0].m_nMediaID;
                            req_obj.m_lstEntry[0].m_nMediaID = agent.m_nAgentMID;
                            return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.MT_RECORDER);
                        }
                    }
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
                }
                else if (!(element is Camera))
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
                }

                // Talk always uses the camera's OLIVE live agent. If none exists, one is created
                // and added with AddAgentList, which places it in the wait list while its MID is
                // 0.
                if ((agent = GetMediaAgentWithProfileEx(((Camera)element).Uuid, PROFILE_TYPE.PROFILE_OLIVE, STREAM_TYPE.STYPE_LIVE)) == null)
                {
                    agent = new MediaAgent(m_ISysMan, m_DataCenter, GetNextMediaID);
                    uint profile = ((Camera)element).GetVideoProfile(PROFILE_TYPE.PROFILE_OLIVE);
                    agent.SetCameraInfo(element, PROFILE_TYPE.PROFILE_OLIVE, profile, STREAM_TYPE.STYPE_LIVE);
                    AddAgentList(agent);
                }
            }

            // Requests within 2000 ms of the last one are refused. For example, a request at tick
            // 11500 after one at 10000 gives 1500, so RC_TALK_BUSY is returned. Res_MediaTalk
            // resets the tick to 0, which ends the window early.
            if (agent.m_nTalkReqTick != 0)
            {
                if (Win32API.GetTickCount() - agent.m_nTalkReqTick < 2000)
                {
                    ReqObj.m_nResCode = RES_CODE.RC_TALK_BUSY;
                    return m_ISysMan.OnResponseEx(ReqObj);
                }
            }

            if (req_obj.m_nControl == MEDIA_CONTROL.MC_TALK_REQUEST)
            {
                // Talk 중인 채널을 Talk 중지
                foreach (MediaAgent agent_old in GetTalkingMediaAgent())
                {
                    // 이전 Talk 이 Key 채널에서 수행되었을 경우
                    if (agent.m_CamUuid == agent_old.m_CamUuid)
                    {
                        // The previous talking token on this camera is cleared and its requester
                        // is sent an MC_TALK_STOP status event.
                        MediaToken mt_old = agent_old.GetTalkingMediaToken();
                        if (mt_old != null)
                        {
                            agent_old.m_bTalk = false;
                            agent_old.m_nTalkMediaID = 0;
                            agent_old.m_nTalkReqTick = Win32API.GetTickCount();
                            EventObj evtobj = new EventObj(EVENT_TYPE.EVT_STATUS);
                            evtobj.m_Uuid = agent_old.m_CamUuid;

                            MediaCtrl audio_ctrl = new MediaCtrl();
                            audio_ctrl.m_nControl = MEDIA_CONTROL.MC_TALK_STOP;
                            audio_ctrl.Uuid = agent_old.m_CamUuid;
                            audio_ctrl.m_nMediaID = mt_old.m_nMediaID;
                            evtobj.m_lstData.Add(audio_ctrl);

                            //20141210-001::패킷전송 방식 채널 대응
                            m_ISysMan.OnEventEx(evtobj, new List<MAN_TYPE> { mt_old.m_nReqMan });
                        }

                        // When the old talk used the same profile, the recorder already carries
                        // it. The agent is marked talking and answered directly, with the cached
                        // TalkEntity added when one exists.
                        if (agent.m_nProfile == agent_old.m_nProfile)
                        {
                            agent.m_bTalk = true;
                            agent.m_nTalkMediaID = (mt != null) ? mt.m_nMediaID : 0;
                            agent.m_nTalkReqTick = Win32API.GetTickCount();

                            if (agent.m_TalkEntity != null)
                            {
                                ReqObj.m_lstData.Add(agent.m_TalkEntity);
                            }
                            return m_ISysMan.OnResponseEx(ReqObj);
                        }

                        //물리채널의 Stream Count가 1인 특수 상황에 대한 예외처리
                        RequestObj m_reqobj = new RequestObj(REQ_TYPE.RT_Q_TALKS);
                        m_reqobj.m_nSeqID = CommUtil.GetNextSeqID();

                        MediaTalkCtrl m_talkctrl = new MediaTalkCtrl();
                        m_talkctrl.Uuid = agent_old.m_CamUuid;
                        m_talkctrl.AddTalkEntry(agent_old.m_CamUuid, agent_old.m_nProfile, agent_old.m_nAgentMID, agent_old.m_MgUuid);
                        m_talkctrl.m_nControl = CommonLib.MEDIA_CONTROL.MC_TALK_STOP;
                        m_reqobj.m_lstData.Add(m_talkctrl);
                        m_ISysMan.RequestEx(ref m_reqobj, MAN_TYPE.MT_RECORDER);
                        System.Threading.Thread.Sleep(1000);
                    }
                    //중지 요청이 시작 요청 전에 송수신 순서가 섞여서 들어왔을 경우
                    //기존 채널에 오디오 전송 중지
                    else if (!INI_VALUE.MULTI_TALK)
                    {
                        // Another camera's talk is stopped only when the client named its own
                        // token. The old requester is notified and the recorder is sent a stop for
                        // the old agent.
                        if (entry.m_nMediaID != 0)
                        {
                            MediaToken mt_old = agent_old.GetTalkingMediaToken();
                            //중지 요청 채널과 다른 채널이 전송 중일 경우
                            if(mt_old != null && mt_old.m_nMediaID != 0)
                            {
                                agent_old.m_bTalk = false;
                                agent_old.m_nTalkMediaID = 0;
                                agent_old.m_nTalkReqTick = Win32API.GetTickCount();
                                EventObj notify_obj = new EventObj(EVENT_TYPE.EVT_STATUS);
                                notify_obj.m_Uuid = agent_old.m_CamUuid;
                                MediaCtrl covert_talk_ctrl = new MediaCtrl();
                                covert_talk_ctrl.m_nControl = MEDIA_CONTROL.MC_TALK_STOP;
                                covert_talk_ctrl.Uuid = agent_old.m_CamUuid;
                                covert_talk_ctrl.m_nMediaID = mt_old.m_nMediaID;
                                notify_obj.m_lstData.Add(covert_talk_ctrl);

                                m_ISysMan.OnEventEx(notify_obj, new List<MAN_TYPE> { mt_old.m_nReqMan });

                                RequestObj new_req_obj = new RequestObj(REQ_TYPE.RT_Q_TALKS);
                                new_req_obj.m_nSeqID = CommUtil.GetNextSeqID();

                                MediaTalkCtrl start_ctrl = new MediaTalkCtrl();
                                start_ctrl.Uuid = agent_old.m_CamUuid;
                                start_ctrl.AddTalkEntry(agent_old.m_CamUuid, agent_old.m_nProfile, agent_old.m_nAgentMID, agent_old.m_MgUuid);
                                start_ctrl.m_nControl = CommonLib.MEDIA_CONTROL.MC_TALK_STOP;
                                new_req_obj.m_lstData.Add(start_ctrl);
                                m_ISysMan.RequestEx(ref new_req_obj, MAN_TYPE.MT_RECORDER);
                                System.Threading.Thread.Sleep(1000);
                            }
                        }
                    }
                }

                // m_nParam keeps the client's media ID, and the entry now carries the agent MID
                // for the recorder. Res_MediaTalk swaps them back.
                agent.m_nTalkMediaID = req_obj.m_lstEntry[0].m_nMediaID;
                agent.m_nTalkReqTick = Win32API.GetTickCount();
                req_obj.m_nParam = req_obj.m_lstEntry[0].m_nMediaID; //레코더의 채널과 클라이언트 미디어ID 매칭에 사용함
                req_obj.m_lstEntry[0].m_nMediaID = agent.m_nAgentMID;
                return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.MT_RECORDER);
            }
            else
            {
                // Stop and any other control clear the talk state right away and still start the
                // busy window before forwarding.
                agent.m_bTalk = false;
                agent.m_nTalkMediaID = 0;
                agent.m_nTalkReqTick = Win32API.GetTickCount();
                req_obj.m_nParam = req_obj.m_lstEntry[0].m_nMediaID;
                req_obj.m_lstEntry[0].m_nMediaID = agent.m_nAgentMID;
                return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.MT_RECORDER);
            }
        }

        public int Res_MediaTalk(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
            MediaTalkCtrl req_obj = (MediaTalkCtrl)ResObj.m_lstData[0];

            MediaAgent agent = null;
            // 리시버의 DeleteMediaAgent 함수를 통해 조건부 채널이 삭제될 때 
            // 클라이언트가 ReqObj의 Param을 Zero(0)으로 보냄
            req_obj.m_lstEntry[0].m_nMediaID = req_obj.m_nParam;
            if (req_obj.m_lstEntry[0].m_nMediaID != 0)
            {
                if ((agent = GetMediaAgentWithMediaID(req_obj.m_lstEntry[0].m_nMediaID)) == null)
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; //20150907-001
                }
            }
            else
            {
                // Mirrors the request path. The channel must still be a Camera, and its OLIVE live
                // agent is the talk agent.
                BaseUnit element = m_DataCenter.GetChannel(req_obj.m_lstEntry[0].m_Uuid);
                if (element == null || !(element is Camera))
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; //20150907-001
                }

                if ((agent = GetMediaAgentWithProfileEx(((Camera)element).Uuid, PROFILE_TYPE.PROFILE_OLIVE, STREAM_TYPE.STYPE_LIVE)) == null)
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; //20150907-001
                }
            }

            // Only a successful talk request leaves the agent talking. A failure, or any stop
            // response, clears it.
            if (ResObj.m_nResCode == RES_CODE.RC_OK && req_obj.m_nControl == MEDIA_CONTROL.MC_TALK_REQUEST)
            {
                agent.m_bTalk = true;
                agent.m_nTalkMediaID = req_obj.m_lstEntry[0].m_nMediaID;
            }
            else
            {
                agent.m_bTalk = false;
                agent.m_nTalkMediaID = 0;
            }

            // Clears the busy window so the next talk request is accepted at once.
            agent.m_nTalkReqTick = 0;

            // The last TalkEntity in the response is cached. Req_MediaTalk returns it when it
            // answers a same-profile request itself.
            foreach (BaseObj obj in ResObj.m_lstData)
            {
                if (obj is TalkEntity)
                {
                    agent.m_TalkEntity = (TalkEntity)obj;
                }
            }

            return m_ISysMan.OnResponseEx(ResObj);
        }

        public int Evt_MediaEvent(EventObj EvtObj)
        {
            MediaAgent agent = null;
            int result = 0;

            // Status events address the agent by camera and agent MID (carried in m_nMediaID).
            if (EvtObj.m_nCommand == EVENT_TYPE.EVT_STATUS)
            {
                MediaCtrl media_ctrl = (MediaCtrl)EvtObj.m_lstData[0];

                if ((agent = GetMediaAgent(media_ctrl.Uuid, media_ctrl.m_nMediaID)) == null)
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
                }

                result = agent.Evt_MediaEvent(EvtObj);
            }
            else if (EvtObj.m_nCommand == EVENT_TYPE.EVT_M_CONN_END)
            {
                MediaReq media_req = (MediaReq)EvtObj.m_lstData[0];

                if ((agent = GetMediaAgent(media_req.Uuid, media_req.m_nMediaID)) == null)
                {
                    return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG; // 20150907-001
                }

                result = agent.Evt_MediaEvent(EvtObj);

                // After a connection ends, playback and RTSP agents are removed. Live agents stay
                // registered for reopening.
                if (agent.m_nStreamType == STREAM_TYPE.STYPE_PLAYBACK || agent.m_nStreamType == STREAM_TYPE.STYPE_RTSP)
                {
                    DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, false);
                }
            }

            // Other event types do nothing and return 0.
            return result;
        }

        // 20150128-002 : P1-005(ARS #)
        public int ChangeMediaStatus(List<BaseObj> lstUnit, EVENT_TYPE evt_type)
        {
            // Each item in the list is cast to BaseUnit. Cameras act on every live agent of the
            // camera, and Epos units act only on their live agent with profile 0.
            foreach (BaseUnit element in lstUnit)
            {
                if (element is Camera)
                {
                    Camera camera = (Camera)element;
                    foreach (var agent in GetMediaAgentList(camera.Uuid, STREAM_TYPE.STYPE_LIVE))
                    {
                        RequestObj reqobj = new RequestObj();
                        MediaReq req_media = new MediaReq();

                        req_media.ParentUuid = agent.m_RecorderUuid;
                        req_media.Uuid = agent.m_CamUuid;
                        req_media.m_nProfileType = agent.m_nProfileType;
                        req_media.m_nProfile = agent.m_nProfile;
                        req_media.m_nAgentMID = agent.m_nAgentMID;
                        req_media.m_nStreamType = agent.m_nStreamType;

                        // On coming online, an agent is reopened only if it is closed and still
                        // has client tokens. m_nParam 1 marks these as system-issued requests.
                        if (evt_type == EVENT_TYPE.EVT_CAM_ONLINE)
                        {
                            if (agent.bMediaOpened == false)
                            {
                                if (agent.m_lstToken.Count > 0)
                                {
                                    reqobj.m_nCommand = REQ_TYPE.RT_Q_OPEN;
                                    reqobj.m_nSeqID = CommUtil.GetNextSeqID();
                                    reqobj.m_nParam = 1;
                                    reqobj.m_lstData.Add(req_media);
                                    agent.Req_MediaOpen(ref reqobj);
                                }
                            }
                        }
                        else if (evt_type == EVENT_TYPE.EVT_M_TIMEOUT || evt_type == EVENT_TYPE.EVT_CAM_OFFLINE)
                        {
                            if (agent.bMediaOpened == true)
                            {
                                reqobj.m_nCommand = REQ_TYPE.RT_Q_CLOSE;
                                reqobj.m_nSeqID = CommUtil.GetNextSeqID();
                                reqobj.m_nParam = 1;
                                reqobj.m_lstData.Add(req_media);
                                agent.Req_MediaClose(ref reqobj);
                            }
                            // 20150128-002 : P1-005(ARS #)
                            MediaToken talking_mt = null;
                            if ((talking_mt = agent.GetListeningMediaToken()) != null)
                            {
                                talking_mt.m_bListen = false;
                            }
                        }
                    }
                }
                else if (element is Epos)
                {
                    MediaAgent agent = null;
                    if ((agent = GetMediaAgentWithProfile(element.Uuid, 0, STREAM_TYPE.STYPE_LIVE)) != null)
                    {
                        RequestObj reqobj = new RequestObj();
                        MediaReq req_media = new MediaReq();

                        req_media.ParentUuid = agent.m_RecorderUuid;
                        req_media.Uuid = agent.m_CamUuid;
                        req_media.m_nAgentMID = agent.m_nAgentMID;
                        req_media.m_nStreamType = agent.m_nStreamType;

                        if (evt_type == EVENT_TYPE.EVT_CAM_ONLINE)
                        {
                            if (agent.bMediaOpened == false)
                            {
                                if (agent.m_lstToken.Count > 0)
                                {
                                    // Epos units use the RT_EQ_OPEN and RT_EQ_CLOSE commands in
                                    // place of the camera queue commands.
                                    reqobj.m_nCommand = REQ_TYPE.RT_EQ_OPEN;
                                    reqobj.m_nSeqID = CommUtil.GetNextSeqID();
                                    reqobj.m_nParam = 1;
                                    reqobj.m_lstData.Add(req_media);
                                    agent.Req_MediaOpen(ref reqobj);
                                }
                            }
                        }
                        else if (evt_type == EVENT_TYPE.EVT_M_TIMEOUT || evt_type == EVENT_TYPE.EVT_CAM_OFFLINE)
                        {
                            if (agent.bMediaOpened == true)
                            {
                                reqobj.m_nCommand = REQ_TYPE.RT_EQ_CLOSE;
                                reqobj.m_nSeqID = CommUtil.GetNextSeqID();
                                reqobj.m_nParam = 1;
                                reqobj.m_lstData.Add(req_media);
                                agent.Req_MediaClose(ref reqobj);
                            }
                        }
                    }
                }
            }
            
            return (int)ERROR_BASE.ERROR_OK;
        }

        public int OnMedia(MediaObj MedObj)
        {
            MediaAgent agent = null;
            IManInputSink manager = null;
            MAN_TYPE man_type = 0;
            MediaToken[] token_list = null;
            
            // Frames carry the camera UUID and agent MID, and a frame from an unknown agent is
            // dropped with an error code.
            if ((agent = GetMediaAgent(MedObj.m_Uuid, MedObj.m_nMediaID)) == null)
            {
                return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;
            }

            // This timestamp is what CheckMediaStatus compares against its 60-second timeout.
            agent.m_tLastMediaReceived = Win32API.GetTickCount();

            if (MedObj.m_lstFrame.Count > 0)
            {
                // Only video and audio frames are filtered. They are dropped, with OK returned,
                // for covert agents or when the channel lacks the capability for the stream type.
                // Other frame types and empty frame lists always pass.
                if (MedObj.m_lstFrame[0] is VideoFrame || MedObj.m_lstFrame[0] is AudioFrame)
                {
                    if (agent.m_bCovert)
                    {
                        return (int)ERROR_BASE.ERROR_OK;
                    }

                    if (agent.m_nStreamType == STREAM_TYPE.STYPE_LIVE && (agent.m_nCapability & UNIT_CAPABILITY.UCAP_LIVE) != UNIT_CAPABILITY.UCAP_LIVE)
                    {
                        return (int)ERROR_BASE.ERROR_OK;
                    }
                    else if ((agent.m_nStreamType == STREAM_TYPE.STYPE_PLAYBACK || agent.m_nStreamType == STREAM_TYPE.STYPE_RTSP))
                    {
                        if ((agent.m_nCapability & UNIT_CAPABILITY.UCAP_PLAYBACK) != UNIT_CAPABILITY.UCAP_PLAYBACK)
                        {
                            return (int)ERROR_BASE.ERROR_OK;
                        }
                    }
                    else if (agent.m_nStreamType == STREAM_TYPE.STYPE_UPLOAD && (agent.m_nCapability & UNIT_CAPABILITY.UCAP_UPLOAD) != UNIT_CAPABILITY.UCAP_UPLOAD)
                    {
                        return (int)ERROR_BASE.ERROR_OK;
                    }
                }
            }

            // Tokens are copied under their lock, and delivery then runs outside it, so a receiver
            // can add or remove tokens without deadlock.
            lock (agent.m_lstToken)
            {
                token_list = new MediaToken[agent.m_lstToken.Count];
                agent.m_lstToken.CopyTo(token_list);
            }
            foreach (MediaToken tk in token_list)
            {
                // The same MediaObj is reused for every token, with m_nMediaID and m_nScreenID
                // rewritten before each call. A receiver that keeps the object sees them change.
                if (tk.D_OnMedia != null)
                {
                    MedObj.m_nMediaID = tk.m_nMediaID;
                    MedObj.m_nScreenID = tk.m_nScreenID;
                    tk.D_OnMedia(MedObj);
                }
                else
                {
                    // The input sink is cached while consecutive tokens share a manager type. If
                    // the lookup fails, the cache is reset and that token is skipped.
                    if (man_type != tk.m_nReqMan)
                    {
                        if ((manager = m_ISysMan.GetInputSink(tk.m_nReqMan)) == null)
                        {
                            man_type = 0; continue;
                        }
                        man_type = tk.m_nReqMan;
                    }

                    MedObj.m_nMediaID = tk.m_nMediaID;
                    MedObj.m_nScreenID = tk.m_nScreenID;
                    if (manager != null)
                    {
                        manager.OnMedia(MedObj);
                    }
                }
            }

            return (int)ERROR_BASE.ERROR_OK;
        }

        public int OnEvent(EventObj EvtObj)
        {
            // Only events whose first item is a Log are handled. Other events return an error
            // code.
            if (EvtObj.m_lstData.Count == 0 || !(EvtObj.m_lstData[0] is CommonLib.Control.Log)) return (int)ERROR_BASE.ERROR_NOT_EXIST_MSG;

            CommonLib.Control.Log log = (CommonLib.Control.Log)EvtObj.m_lstData[0];
            // TMap alarms become metadata frames for the camera's live viewers. Other log types
            // are ignored and return 0.
            if (log.m_nType == LOG_TYPE.EVT_TMAP_ALARM)
            {
                MAN_TYPE man_type = 0;
                IManInputSink manager = null;
                MediaObj media_obj = new MediaObj();
                media_obj.m_Uuid = log.Uuid;
                media_obj.m_nStreamType = STREAM_TYPE.STYPE_METAINFO;

                Dictionary<string, string> dic_Parameter = ((MQ_Event)log.m_evtExtraInfo).Parameter;
                CommonLib.Control.MetaInfo metainfo = new CommonLib.Control.MetaInfo();
                CommonLib.Control.MetaRect metarect = new CommonLib.Control.MetaRect();
                System.Drawing.RectangleF rec = new System.Drawing.RectangleF();
                string maxy = "";
                dic_Parameter.TryGetValue("Top", out maxy);
                string minx = "";
                dic_Parameter.TryGetValue("Left", out minx);
                string maxx = "";
                dic_Parameter.TryGetValue("Right", out maxx);
                string miny = "";
                dic_Parameter.TryGetValue("Bottom", out miny);
                // Fractional edges are scaled to 1280x720. For example, Left 0.25, Top 0.1, Right
                // 0.5 and Bottom 0.4 give FromLTRB(320, 72, 640, 288), a box 320 wide and 216
                // high.
                float fminx = (float)(Convert.ToDouble(minx) * 1280);
                float fmaxx = (float)(Convert.ToDouble(maxx) * 1280);
                float fmaxy = (float)(Convert.ToDouble(maxy) * 720);
                float fminy = (float)(Convert.ToDouble(miny) * 720);
                rec = System.Drawing.RectangleF.FromLTRB(fminx, fmaxy, fmaxx, fminy);
     
                //받은 Tmap data값이 어느 객체(사람)의 좌표인지 구분을 위해 ObjectID는 1로 고정 (TMap의 경우에는 차량만 인식)
                metarect.Uuid = log.Uuid;
                metarect.m_rectBoundingBox = rec;
                metarect.m_nObjectID = 1;
                // The timestamp is local time at receipt, not a time taken from the alarm.
                metarect.m_tDateTime = DateTime.Now;

                metainfo.m_Scale = new System.Drawing.SizeF(1, 1);
                metainfo.m_Translate = new System.Drawing.SizeF(-1279, -721);
                metainfo.m_dicMetaRect.Add(metarect.m_nObjectID, metarect);
                metainfo.m_VAType = CommonLib.Control.MetaInfo.VA_TYPE.ADV_TYPE_ASD;
                media_obj.m_MetaInfo = metainfo;

                // Goes only to live agents of the alarm's camera in the keyed dictionary. Delivery
                // follows OnMedia, but without the covert and capability filters.
                foreach (MediaAgent agent in m_lstAgent.Where(kv => kv.Value.m_CamUuid == log.Uuid && kv.Value.m_nStreamType == STREAM_TYPE.STYPE_LIVE).Select(kv=> kv.Value).ToList())
                {
                    MediaToken[] token_list = null;
                    lock (agent.m_lstToken)
                    {
                        token_list = new MediaToken[agent.m_lstToken.Count];
                        agent.m_lstToken.CopyTo(token_list);
                    }
                    foreach (MediaToken tk in token_list)
                    {
                        if (tk.D_OnMedia != null)
                        {
                            media_obj.m_nMediaID = tk.m_nMediaID;
                            media_obj.m_nScreenID = tk.m_nScreenID;
                            tk.D_OnMedia(media_obj);
                        }
                        else
                        {
                            if (man_type != tk.m_nReqMan)
                            {
                                if ((manager = m_ISysMan.GetInputSink(tk.m_nReqMan)) == null)
                                {
                                    man_type = 0; continue;
                                }
                                man_type = tk.m_nReqMan;
                            }

                            media_obj.m_nMediaID = tk.m_nMediaID;
                            media_obj.m_nScreenID = tk.m_nScreenID;
                            if (manager != null)
                            {
                                manager.OnMedia(media_obj);
                            }
                        }
                    }
                }
            }
            return 0;
        }

        private void AddAgentList(MediaAgent agent)
        {
            lock (m_lstAgent)
            {
                // A zero MID cannot form a unique key, so the agent waits in the list. A nonzero
                // MID replaces any agent already filed under the same key.
                if (agent.m_nAgentMID == 0)
                {
                    m_lstWaitAgent.Add(agent);
                }
                else
                {
                    if (m_lstAgent.ContainsKey(agent.Key)) m_lstAgent.Remove(agent.Key);
                    m_lstAgent.Add(agent.Key, agent);
                }
            }
        }

        private void UpdateAgentList(MediaAgent agent, uint nAgentMID)
        {
            lock (m_lstAgent)
            {
                // Removal uses agent.Key before m_nAgentMID is reassigned. Re-adding afterwards
                // files the agent under the new MID, or in the wait list when nAgentMID is 0.
                if (m_lstAgent.ContainsKey(agent.Key)) // key변경을 위해 삭제후 재삽입
                {
                    m_lstAgent.Remove(agent.Key);
                }
                else
                {
                    m_lstWaitAgent.Remove(agent);
                }
                agent.m_nAgentMID = nAgentMID;
                AddAgentList(agent);
            }
        }

        private MediaAgent CreateMediaAgent(MediaReq medreq)
        {
            MediaAgent agent = null;
            BaseUnit element = m_DataCenter.GetChannel(medreq.Uuid);

            // Returns null for an unknown channel. Callers turn this into ERROR_SEND_FAIL.
            if (element == null) return null;

            lock (m_lstAgent)
            {
                // Matching is by profile type when one is given, otherwise by the exact profile.
                if (medreq.m_nProfileType != PROFILE_TYPE.PROFILE_NONE)
                {
                    agent = GetMediaAgentWithProfileEx(medreq.Uuid, medreq.m_nProfileType, medreq.m_nStreamType);
                }
                else
                {
                    agent = GetMediaAgentWithProfile(medreq.Uuid, medreq.m_nProfile, medreq.m_nStreamType);
                }

                if (agent != null)
                {
                    // Live agents are shared. An idle one, with no tokens, is moved back to the
                    // wait list with MID 0 so the coming open response files it afresh.
                    if (medreq.m_nStreamType == STREAM_TYPE.STYPE_LIVE)
                    {
                        if (agent.m_lstToken.Count == 0)
                        {
                            UpdateAgentList(agent, 0);
                        }
                        return agent;
                    }
                    else if ((medreq.m_nStreamType == STREAM_TYPE.STYPE_RTSP))
                    {
                        // RTSP requests reuse any agent that matches.
                        return agent;
                    }
                    else if (agent.m_lstToken.Count > 0)
                    {
                        MediaReq req_obj = new MediaReq();
                        req_obj.ParentUuid = agent.m_RecorderUuid;
                        req_obj.Uuid = agent.m_CamUuid;
                        req_obj.m_nProfileType = agent.m_nProfileType;
                        req_obj.m_nProfile = agent.m_nProfile;
                        req_obj.m_nAgentMID = agent.m_nAgentMID;
                        req_obj.m_nMediaID = agent.m_lstToken[0].m_nMediaID;
                        req_obj.m_nStreamType = agent.m_nStreamType;
                        RequestObj reqobj = new RequestObj(REQ_TYPE.RT_Q_CLOSE);
                        reqobj.m_lstData.Add(req_obj);

                        agent.Req_MediaClose(ref reqobj);

                        EventObj evtobj = new EventObj(EVENT_TYPE.EVT_M_CONN_END);
                        evtobj.m_Uuid = agent.m_CamUuid;
                        evtobj.m_nParam = (int)agent.m_nAgentMID;

                        if (agent.m_nStreamType == STREAM_TYPE.STYPE_PLAYBACK)
                        {
                            m_ISysMan.OnEventEx(evtobj, new List<MAN_TYPE>() { agent.m_lstToken[0].m_nReqMan });
                        }
                    }
                }

                // A new agent gets the shared ID generator. Its MID stays 0 until the open
                // response, except for RTSP, which uses the caller's MID.
                agent = new MediaAgent(m_ISysMan, m_DataCenter, GetNextMediaID);
                agent.SetCameraInfo(element, medreq.m_nProfileType, medreq.m_nProfile, medreq.m_nStreamType);
                if (medreq.m_nStreamType == STREAM_TYPE.STYPE_RTSP)
                {
                    agent.m_nAgentMID = medreq.m_nAgentMID;
                }

                // Added while the lock is still held, so a concurrent lookup cannot create a
                // second agent for the same request.
                AddAgentList(agent);
            }

            return agent;
        }

        public List<MediaAgent> GetMediaAgentAll()
        {
            lock (m_lstAgent)
            {
                // Returns a new list, keyed agents first and then waiting ones. Later changes to
                // the registry do not affect it.
                List<MediaAgent> list = m_lstAgent.Select(kv => kv.Value).ToList<MediaAgent>();

                foreach (MediaAgent agent in m_lstWaitAgent)
                {
                    list.Add(agent);
                }
                return list;
            }
        }

        public List<MediaAgent> GetMediaAgentList(Guid cam_uuid, STREAM_TYPE nType)
        {
            lock (m_lstAgent)
            {
                // Same snapshot as above, filtered by camera and stream type.
                List<MediaAgent> list = m_lstAgent.Where(kv=> kv.Value.m_CamUuid == cam_uuid && kv.Value.m_nStreamType == nType).Select(kv=> kv.Value).ToList<MediaAgent>();

                foreach (MediaAgent agent in m_lstWaitAgent)
                {
                    if (agent.m_CamUuid == cam_uuid && agent.m_nStreamType == nType) list.Add(agent);
                }

                return list;
            }
        }

        public MediaAgent GetMediaAgentWithProfile(Guid cam_uuid, uint nProfile, STREAM_TYPE nType)
        {
            lock (m_lstAgent)
            {
                // The wait list is searched first, and the first match wins. Among keyed agents
                // the order follows the dictionary's enumeration.
                foreach (MediaAgent tmp in m_lstWaitAgent)
                {
                    if (tmp.m_CamUuid == cam_uuid && tmp.m_nProfile == nProfile && tmp.m_nStreamType == nType)
                    {
                        return tmp;
                    }
                }

                foreach (KeyValuePair<string, MediaAgent> kv in m_lstAgent.Where(n => n.Value.m_CamUuid == cam_uuid && n.Value.m_nProfile == nProfile && n.Value.m_nStreamType == nType).ToList<KeyValuePair<string, MediaAgent>>())
                {
                    return kv.Value;
                }
            }

            return null;
        }

        public MediaAgent GetMediaAgentWithProfileEx(Guid cam_uuid, PROFILE_TYPE profile_type, STREAM_TYPE stream_type)
        {
            uint profile = 0;
            BaseUnit element = m_DataCenter.GetChannel(cam_uuid);
            if (element != null && element is Camera)
            {
                // The profile type is resolved through the camera. For a missing or non-camera
                // channel the profile stays 0.
                profile = ((Camera)element).GetVideoProfile(profile_type);
            }

            return GetMediaAgentWithProfile(cam_uuid, profile, stream_type);
        }

        public MediaAgent GetMediaAgent(Guid cam_uuid, uint nAgentMID)
        {
            lock (m_lstAgent)
            {
                // Guid.ToString() is always 36 characters, so the decimal MID suffix cannot
                // collide. For example, MID 5 gives the UUID string followed by "5".
                string key = cam_uuid.ToString() + nAgentMID.ToString();
                MediaAgent agent = null;
                m_lstAgent.TryGetValue(key, out agent);
                if (agent != null)
                {
                    return agent;
                }

                // Waiting agents are matched by camera and MID, which for them is normally 0.
                foreach (MediaAgent tmp in m_lstWaitAgent)
                {
                    if (tmp.m_CamUuid == cam_uuid && tmp.m_nAgentMID == nAgentMID)
                    {
                        return tmp;
                    }
                }
            }

            return null;
        }

        public MediaAgent GetMediaAgentWithMediaID(uint nMediaID)
        {
            lock (m_lstAgent)
            {
                // Scans every token of every agent under the registry lock, taking each token
                // list's lock inside it. Keyed agents are searched before waiting ones.
                foreach (KeyValuePair<string, MediaAgent> kv in m_lstAgent.ToList<KeyValuePair<string, MediaAgent>>())
                {
                    MediaAgent mg = kv.Value;
                    lock (mg.m_lstToken)
                    {
                        foreach (MediaToken tmp in mg.m_lstToken)
                        {
                            if (tmp.m_nMediaID == nMediaID)
                            {
                                return mg;
                            }
                        }
                    }
                }

                foreach (MediaAgent mg in m_lstWaitAgent)
                {
                    lock (mg.m_lstToken)
                    {
                        foreach (MediaToken tmp in mg.m_lstToken)
                        {
                            if (tmp.m_nMediaID == nMediaID)
                            {
                                return mg;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private List<MediaAgent> GetTalkingMediaAgent()
        {
            List<MediaAgent> list = new List<MediaAgent>();
            List<MediaAgent> list2 = new List<MediaAgent>();

            lock (m_lstAgent)
            {
                // Keyed talking agents come first, then waiting ones. The result is a new list.
                list = m_lstAgent.Where(kv => kv.Value.m_bTalk == true).Select(kv => kv.Value).ToList<MediaAgent>();
            }
            lock (m_lstWaitAgent)
            {
                list2 = m_lstWaitAgent.Where(kv => kv.m_bTalk == true).ToList<MediaAgent>();
            }
            list.AddRange(list2);
            return list;
        }

        private MediaAgent GetListeningMediaAgent()
        {
            List<KeyValuePair<string, MediaAgent>> list = null;
            lock (m_lstAgent)
            {
                // Returns the first keyed agent with any listening token. Waiting agents are not
                // considered.
                list = m_lstAgent.ToList<KeyValuePair<string, MediaAgent>>();
            }
            foreach (KeyValuePair<string, MediaAgent> kv in list)
            {
                MediaAgent agent = kv.Value;
                if (agent.GetListenCount() > 0)
                {
                    return agent;
                }
            }

            return null;
        }

        private int DeleteMediaAgent(Guid cam_uuid, uint nAgentMID, STREAM_TYPE nStreamType, bool bNotifyEvent)
        {
            MediaAgent agent = null;
            // Same key format as GetMediaAgent.
            string key = cam_uuid.ToString() + nAgentMID.ToString();
            lock (m_lstAgent)
            {
                m_lstAgent.TryGetValue(key, out agent);
                if (agent != null)
                {
                    m_lstAgent.Remove(key);
                }
                else
                {
                    // A waiting agent is matched by camera and stream type only, ignoring the MID.
                    // The break comes right after Remove, so the loop never continues over the
                    // changed list.
                    foreach (MediaAgent tmp in m_lstWaitAgent)
                    {
                        if (tmp.m_CamUuid == cam_uuid && tmp.m_nStreamType == nStreamType)
                        {
                            m_lstWaitAgent.Remove(tmp);
                            agent = tmp;
                            break;
                        }
                    }
                    if (agent == null)
                    {
                        // Returns -1 when nothing matches. None of the callers checks it.
                        return -1;
                    }
                }
            }

            // Unregistered first, under the lock. Closing then happens outside it, one RT_Q_CLOSE
            // per token with that token's media ID, and is done only if the agent is open.
            if (agent.bMediaOpened)
            {
                if (bNotifyEvent)
                {
                    agent.Evt_MediaEvent(EVENT_TYPE.EVT_M_CONN_END);
                }

                MediaToken[] tokenlist = null;

                lock (agent.m_lstToken)
                {
                    tokenlist = new MediaToken[agent.m_lstToken.Count];
                    agent.m_lstToken.CopyTo(tokenlist);
                }       
                foreach (MediaToken mt in tokenlist)
                {
                    RequestObj reqobj = new RequestObj();
                    MediaReq req_media = new MediaReq();

                    reqobj.m_nCommand = REQ_TYPE.RT_Q_CLOSE;
                    reqobj.m_nSeqID = CommUtil.GetNextSeqID();

                    req_media.m_nStreamType = agent.m_nStreamType;
                    req_media.m_nAgentMID = agent.m_nAgentMID;
                    req_media.m_nMediaID = mt.m_nMediaID;
                    req_media.ParentUuid = agent.m_RecorderUuid;
                    req_media.Uuid = agent.m_CamUuid;
                    req_media.m_nProfile = agent.m_nProfile;

                    reqobj.m_lstData.Add(req_media);

                    agent.Req_MediaClose(ref reqobj);
                }
            }

            // Tokens are always cleared, even for agents that were never opened.
            agent.DeleteAllMediaToken();
            return 0;
        }

        public int DeleteMediaAgentWithDeviceUID(Guid recorder_uuid, bool bNotifyEvent)
        {
            List<KeyValuePair<string, MediaAgent>> list = null;
            lock (m_lstAgent)
            {
                // Keyed agents of the recorder are deleted first. The wait list is then
                // snapshotted again, because DeleteMediaAgent changes both collections.
                list = m_lstAgent.Where(n => n.Value.m_RecorderUuid == recorder_uuid).ToList<KeyValuePair<string, MediaAgent>>();
            }
            foreach (KeyValuePair<string, MediaAgent> kv in list)
            {
                MediaAgent agent = kv.Value;
                DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, bNotifyEvent);
            }

            List<MediaAgent> list2 = null;
            lock (m_lstAgent)
            {
                list2 = m_lstWaitAgent.Where(kv=> kv.m_RecorderUuid == recorder_uuid).Select(kv=> kv).ToList<MediaAgent>();
            }
            // Each call removes one waiting agent with that camera and stream type.
            for (int i = 0; i < list2.Count; i++)
            {
                MediaAgent agent = list2[i];
                DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, bNotifyEvent);
            }
            
            return 0;
        }

        public int DeleteMediaAgentWithCameraUID(Guid cam_uuid, bool bNotifyEvent)
        {
            List<KeyValuePair<string, MediaAgent>> list = null;
            lock (m_lstAgent)
            {
                // Same two-pass deletion as for a recorder, filtered by camera.
                list = m_lstAgent.Where(n => n.Value.m_CamUuid == cam_uuid).ToList<KeyValuePair<string, MediaAgent>>();
            }
            foreach (KeyValuePair<string, MediaAgent> kv in list)
            {
                MediaAgent agent = kv.Value;
                DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, bNotifyEvent);
            }

            List<MediaAgent> list2 = null;
            lock (m_lstAgent)
            {
                list2 = m_lstWaitAgent.Where(kv => kv.m_CamUuid == cam_uuid).Select(kv => kv).ToList<MediaAgent>();
            }
            for (int i = 0; i < list2.Count; i++)
            {
                MediaAgent agent = list2[i];
                DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, bNotifyEvent);
            }
            return 0;
        }

        /// <summary>
        /// The waiting agents are dropped without a close; each keyed agent is then closed and
        /// removed by DeleteMediaAgent.
        /// </summary>
        public void DeleteMediaAgentAll() // 20150921-002
        {
            List<KeyValuePair<string, MediaAgent>> list = null;
            lock (m_lstAgent)
            {
                m_lstWaitAgent.Clear();
                list = m_lstAgent.ToList<KeyValuePair<string, MediaAgent>>();
            }
            // Works on a snapshot, because DeleteMediaAgent takes the lock again and removes
            // entries from the dictionary.
            foreach (KeyValuePair<string, MediaAgent> kv in list)
            {
                MediaAgent agent = kv.Value;
                if (agent != null && agent.m_nAgentMID != 0)
                {
                    DeleteMediaAgent(agent.m_CamUuid, agent.m_nAgentMID, agent.m_nStreamType, false); // 20150921-002
                }
            }
        }

    }
}
