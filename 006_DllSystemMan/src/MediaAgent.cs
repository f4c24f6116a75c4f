/*
 * Shares one camera or Epos media stream among several requesters, each tracked by a MediaToken
 * keyed by media ID. For STREAM_MEDIA, only an open made while the stream is flagged closed or has
 * no tokens goes to the MAN_SEC manager. Later opens are answered locally with the cached video
 * entity and profile. Req_MediaOpen parks that first open in m_ReqQueue and forwards a copy with
 * an empty requester stack; Res_MediaOpen later replies to every parked request and then to the
 * response it was given. Req_MediaClose forwards a close only once no tokens remain, while the
 * control and event methods map between the single agent media ID and each token's requester. The
 * monitor of m_lstToken guards the tokens and the opened flag, and Lock and UnLock expose it to
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Threading;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CommonLib.IManager;

using LogLib;


namespace DllSystemMan
{
    class MediaAgent
    {
        /// <summary>
        /// Both constants are bit masks: a channel counts as connected or playable only when every
        /// bit of the mask is set in Status or Capability.
        /// </summary>
        const int STATUS_CONNECTED = (int)ENTITY_STATUS.CONNECTED;
        const int ENTITY_MEDIA_OPEN = (int)ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY;
        /// <summary>
        /// Extra capability bit tested the same way; on a fresh STREAM_MEDIA open it turns the
        /// result code into RES_MEDIA_LIVE_ONLY unless the channel is disabled.
        /// </summary>
        const int ENTITY_MEDIA_LIVE_ONLY = 0x800000;

        IBaseMan                m_ISysMan = null;
        DataCenter              m_DataCenter = null;
        /// <summary>
        /// Uuid of the camera's CHANNEL_MASTER parent. SetCameraInfo sets it only when such a
        /// parent is found; otherwise the previous value stays.
        /// </summary>
        public Guid             m_MgUuid = Guid.Empty;
        public Guid             m_RecorderUuid = Guid.Empty;
        public Guid             m_CamUuid = Guid.Empty;

        /// <summary>
        /// One token per media ID. Its monitor is the agent-wide lock used by every token method,
        /// by Req_MediaClose and by Lock/UnLock.
        /// </summary>
        public List<MediaToken> m_lstToken = new List<MediaToken>();
        /// <summary>
        /// Open requests waiting for the response to the first forwarded open. Res_MediaOpen drains
        /// and answers them all at once.
        /// </summary>
        public Queue<RequestObj> m_ReqQueue = new Queue<RequestObj>();

        public PROFILE_TYPE     m_nProfileType = PROFILE_TYPE.PROFILE_UNKNOWN;
        /// <summary>
        /// Filled from the first open response that arrives while it is still 0, and kept after
        /// that.
        /// </summary>
        public UInt32           m_nProfile = 0;
        /// <summary>
        /// Media ID this agent uses toward MAN_SEC. This class only reads it: it replaces the
        /// token's ID in forwarded controls, is copied into joining and closing requests, and
        /// Req_MediaClose waits for it to become nonzero.
        /// </summary>
        public UInt32           m_nAgentMID = 0;
        public STREAM_TYPE      m_nStreamType = STREAM_TYPE.STREAM_UNKNOWN;
        /// <summary>
        /// Cleared by close, DeleteAllMediaToken and by disconnect or profile events. While false,
        /// the next STREAM_MEDIA open is forwarded again even if tokens exist.
        /// </summary>
        public bool             m_bMediaOpened = false;
        public UInt32           m_tLastMediaReceived = 0;

        /// <summary>
        /// The talk fields are only read here, by GetTalkingMediaToken.
        /// </summary>
        public bool             m_bTalk = false;
        public UInt32           m_nTalkMediaID = 0;
        public UInt32           m_nTalkReqTick = 0;

        /// <summary>
        /// True when the camera is covert and the user lacks the covert permission matching the
        /// stream type: view for media, control for video.
        /// </summary>
        public bool             m_bCovert = false;
        public ENTITY_CAPABILITY m_nCapability = 0;

        /// <summary>
        /// Req_MediaClose compares this with CHANNEL_SUB_AUTO_ANALYSIS_BG to skip sending a close
        /// to MAN_SEC.
        /// </summary>
        public CHANNEL_SUB_TYPE m_nCameraType = CHANNEL_SUB_TYPE.CHANNEL_SUB_CAMERA_STATIC2;

        /// <summary>
        /// Last video entity and profile seen in any open response. They are appended to replies
        /// that lack them, including replies to parked requests.
        /// </summary>
        public BaseVideoEntity  m_VideoEntity = null;
        public VideoProfileInfo m_VideoProfile = null;

        public TalkEntity       m_TalkEntity = null;

        DeleGetNextMediaID D_GetNextMediaID = null;

        public MediaAgent(IBaseMan ISysMan, DataCenter data_center, DeleGetNextMediaID _GetNextMediaID)
        {
            m_ISysMan = ISysMan;
            m_DataCenter = data_center;
            D_GetNextMediaID = _GetNextMediaID;
        }

        /// <summary>
        /// Runs on the finalizer thread and empties both collections, each under its own lock.
        /// </summary>
        ~MediaAgent()
        {
            lock (m_lstToken)
            {
                m_lstToken.Clear();
            }

            lock (m_ReqQueue)
            {
                m_ReqQueue.Clear();
            }
        }

        /// <summary>
        /// Records the stream's identity and profile. It also derives the covert flag and
        /// capability, but only when the unit is a Camera.
        /// </summary>
        public void SetCameraInfo(BaseUnit camera, PROFILE_TYPE nProfileType, UInt32 nProfile, STREAM_TYPE nStreamType)
        {
            m_nStreamType = nStreamType;
            m_RecorderUuid = camera.ParentUuid;
            m_CamUuid = camera.Uuid;

            m_nProfileType = nProfileType;
            m_nProfile = nProfile;

            BaseUnit mg_channel = null;
            
            if ((mg_channel = m_DataCenter.FindParentChannel(camera.Uuid, CHANNEL_TYPE.CHANNEL_MASTER)) != null)
            {
                m_MgUuid = mg_channel.Uuid;
            }

            if (camera is Camera)
            {
                // The covert flag is recomputed only for STREAM_MEDIA and STREAM_VIDEO; any other
                // stream type keeps the previous value.
                m_nCameraType = ((BaseChannel)((Camera)camera)).ChannelSubType;
                if (m_nStreamType == STREAM_TYPE.STREAM_MEDIA)
                {
                    if (((Camera)camera).m_bCovert && (!m_DataCenter.CheckUserPermission(camera.Uuid, USER_CAP.USER_CAP_VIEW_COVERT)))
                    {
                        m_bCovert = true;
                    }
                    else
                    {
                        m_bCovert = false;
                    }
                }
                else
                    if (m_nStreamType == STREAM_TYPE.STREAM_VIDEO)
                    {
                        if (((Camera)camera).m_bCovert && (!m_DataCenter.CheckUserPermission(camera.Uuid, USER_CAP.USER_CAP_CONTROL_COVERT)))
                        {
                            m_bCovert = true;
                        }
                        else
                        {
                            m_bCovert = false;
                        }
                    }

                m_nCapability = camera.Capability;
            }
        }

        /// <summary>
        /// Insert or update by media ID. A duplicate ID overwrites screen, callback and requester
        /// but keeps the token's listen flag. It always returns 0.
        /// </summary>
        int AddMediaToken(MediaReq MedReq, MAN_TYPE nReqMan)
        {
            lock (m_lstToken)
            {
                // The lock is re-entered inside GetMediaToken. Monitor locks are reentrant for the
                // same thread, so this does not block.
                MediaToken _MedToken = GetMediaToken(MedReq.m_nMediaID);
                if (_MedToken == null)
                {
                    _MedToken = new MediaToken();
                    _MedToken.m_nMediaID = MedReq.m_nMediaID;
                    _MedToken.m_nScreenID = MedReq.m_nScreenID;
                    _MedToken.D_OnMedia = MedReq.D_OnMedia;
                    _MedToken.m_nReqMan = nReqMan;

                    m_lstToken.Add(_MedToken);
                }
                else
                {
                    _MedToken.m_nMediaID = MedReq.m_nMediaID;
                    _MedToken.m_nScreenID = MedReq.m_nScreenID;
                    _MedToken.D_OnMedia = MedReq.D_OnMedia;
                    _MedToken.m_nReqMan = nReqMan;
                }
            }

            return 0;
        }

        /// <summary>
        /// Removes the first token with the ID and returns 0, or returns -1 when none matches. The
        /// return right after Remove keeps the foreach from going on over a list that has changed,
        /// which would throw.
        /// </summary>
        public int DeleteMediaToken(UInt32 nMediaID)
        {
            lock (m_lstToken)
            {
                foreach (MediaToken _MedToken in m_lstToken)
                {
                    if (_MedToken.m_nMediaID == nMediaID)
                    {
                        m_lstToken.Remove(_MedToken);
                        return 0;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Also marks the stream closed, so the next STREAM_MEDIA open is forwarded to MAN_SEC.
        /// </summary>
        public int DeleteAllMediaToken()
        {
            lock (m_lstToken)
            {
                m_bMediaOpened = false;
                m_lstToken.Clear();
            }

            return 0;
        }

        public MediaToken GetMediaToken(UInt32 nMediaID)
        {
            lock (m_lstToken)
            {
                foreach (MediaToken _MedToken in m_lstToken)
                {
                    if (_MedToken.m_nMediaID == nMediaID)
                    {
                        return _MedToken;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Req_MediaOpen treats 0 here as a reason to reopen the stream, and Req_MediaClose treats
        /// it as the point to close it.
        /// </summary>
        public int GetMediaTokenCount()
        {
            return m_lstToken.Count;
        }

        /// <summary>
        /// Counts tokens with m_bListen set. Req_MediaControl uses it to send only the first LISTEN
        /// and the last LISTEN_STOP upstream.
        /// </summary>
        public int GetListenCount()
        {
            int nCount = 0;

            lock (m_lstToken)
            {
                foreach (MediaToken _MedToken in m_lstToken)
                {
                    if (_MedToken.m_bListen)
                    {
                        nCount++;
                    }
                }
            }

            return nCount;
        }

        /// <summary>
        /// Returns null when no talk is active or when m_nTalkMediaID matches no token. Otherwise
        /// it returns the matching token.
        /// </summary>
        public MediaToken GetTalkingMediaToken()
        {
            if (m_bTalk == false)
            {
                return null;
            }

            // A talk media ID of 0 is reported as a talking token with IDs 0 and requester
            // MAN_MILAREN, even though no real token exists.
            if (m_nTalkMediaID != 0)
            {
                lock (m_lstToken)
                {
                    foreach (MediaToken _MedToken in m_lstToken)
                    {
                        if (_MedToken.m_nMediaID == m_nTalkMediaID)
                        {
                            return _MedToken;
                        }
                    }
                }
            }
            else
            {
                //Talking으로 처리
                return new MediaToken() { m_nMediaID = 0, m_nScreenID = 0, m_nReqMan = MAN_TYPE.MAN_MILAREN };
            }

            return null;
        }

        /// <summary>
        /// Returns the first listening token in insertion order, or null.
        /// </summary>
        public MediaToken GetListeningMediaToken()
        {
            lock (m_lstToken)
            {
                foreach (MediaToken _MedToken in m_lstToken)
                {
                    if (_MedToken.m_bListen)
                    {
                        return _MedToken;
                    }
                }
            }
            return null;
        }

        bool IsValidMediaID(UInt32 nMediaID)
        {
            lock (m_lstToken)
            {
                foreach (MediaToken _MedToken in m_lstToken)
                {
                    if (_MedToken.m_nMediaID == nMediaID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region "Media Open"

        /// <summary>
        /// Returns -1 for an empty data list and RES_INVALID_UUID when the channel is missing or is
        /// neither Camera nor Epos. Paths that forward a video request return MAN_SEC's result.
        /// Most other paths return 0 even after forwarding. Stream types not listed below do
        /// nothing beyond refreshing the capability.
        /// </summary>
        public int Req_MediaOpen(ref RequestObj reqobj)
        {
            if (reqobj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaReq MedReq = (MediaReq)reqobj.m_lstData[0];

            int nResult = 0;

            BaseUnit camera = m_DataCenter.GetChannel(MedReq.Uuid);
            if ((camera == null) || ((!(camera is Camera)) && (!(camera is Epos))))
            {
                return (int)RES_CODE.RES_INVALID_UUID;
            }
            // The capability is refreshed from the channel on every open, so a change seen here
            // also changes later checks in this agent.
            m_nCapability = camera.Capability;

            if (camera is Camera)
            {
                if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_MEDIA)
                {
                    // The requester is the manager on top of the request's stack. MAN_UNKNOWN
                    // means no caller to answer, so no token is added.
                    MAN_TYPE nReqMan = reqobj.PeekLastManType();

                    // Background auto-analysis cameras never contact MAN_SEC on open. The token is
                    // registered and the request answered right away.
                    if (((Camera)camera).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SUB_AUTO_ANALYSIS_BG)
                    {
                        if (nReqMan == MAN_TYPE.MAN_UNKNOWN)
                        {
                            return (int)RES_CODE.RES_SUCCESS;
                        }
                        AddMediaToken(MedReq, nReqMan);

                        LogManager.OutputDebugString(5, this,
                            string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                            reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                            string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                        Res_MediaOpen(reqobj);
                    }
                    else
                    {
                        //Camera가 연결되어 있고 Media Open이 가능한 경우
                        if (((int)camera.Status & STATUS_CONNECTED) == STATUS_CONNECTED &&
                            ((int)camera.Capability & ENTITY_MEDIA_OPEN) == ENTITY_MEDIA_OPEN)
                        {
                            // A fresh open happens when the stream is flagged closed or has no
                            // tokens. For example, after a MEDIA_DISCONNECTED event cleared the
                            // flag, the next open is forwarded even though earlier tokens remain.
                            if (m_bMediaOpened == false || GetMediaTokenCount() == 0)
                            {
                                if (((Camera)camera).m_bCovert && (!m_DataCenter.CheckUserPermission(camera.Uuid, USER_CAP.USER_CAP_VIEW_COVERT)))
                                {
                                    m_bCovert = true;
                                }
                                else
                                {
                                    m_bCovert = false;
                                }
                                m_bMediaOpened = true;
                                // A fresh open sends agent MID 0, while a joining request takes
                                // the current m_nAgentMID.
                                MedReq.m_nAgentMID = 0;

                                if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                                {
                                    //Token 등록
                                    AddMediaToken(MedReq, nReqMan);
                                }

                                // Reset to the current Win32 tick count in milliseconds when the
                                // stream is opened.
                                m_tLastMediaReceived = Win32API.GetTickCount();

                                // A disabled channel takes priority over the live-only bit. Either
                                // way the result code is only recorded and the open is still
                                // forwarded.
                                if (((Camera)camera).Disable)
                                {
                                    reqobj.m_nResCode = RES_CODE.RES_CHANNEL_DISABLED;
                                }
                                else if (((int)camera.Capability & ENTITY_MEDIA_LIVE_ONLY) == ENTITY_MEDIA_LIVE_ONLY)
                                {
                                    reqobj.m_nResCode = RES_CODE.RES_MEDIA_LIVE_ONLY;
                                }

                                LogManager.OutputDebugString(5, this,
                                    string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                    reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                    string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                                if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                                {
                                    // The copy goes to MAN_SEC with an empty requester stack. The
                                    // original is parked so that Res_MediaOpen can answer it
                                    // together with any joiners.
                                    RequestObj reqobj_clone = reqobj.Copy();
                                    reqobj_clone.m_stkReqMan.Clear();

                                    //Queueing
                                    lock (m_ReqQueue)
                                    {
                                        // Requests still parked from an earlier fresh open are
                                        // dropped and their tokens removed. The queue then holds
                                        // only this open plus any joiners added later.
                                        while (m_ReqQueue.Count > 0)
                                        {
                                            MediaReq queuedReq = (MediaReq)(m_ReqQueue.Dequeue().m_lstData[0]);
                                            DeleteMediaToken(queuedReq.m_nMediaID);	
                                        }
                                        m_ReqQueue.Clear();
                                        m_ReqQueue.Enqueue(reqobj);
                                    }
                                    m_ISysMan.RequestEx(ref reqobj_clone, MAN_TYPE.MAN_SEC);
                                }
                                else
                                {
                                    // With no requester there is nothing to answer, so the request
                                    // itself is forwarded and nothing is parked.
                                    m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
                                }
                            }
                            else
                            {
                                MedReq.m_nAgentMID = m_nAgentMID;

                                if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                                {
                                    //Token 등록
                                    AddMediaToken(MedReq, nReqMan);
                                }

                                LogManager.OutputDebugString(5, this,
                                    string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                    reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                    string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                                // While a fresh open is still parked, the joiner waits in the
                                // queue for the same response. Otherwise it is answered at once
                                // from the cached entity and profile.
                                if (m_ReqQueue.Count > 0)
                                {
                                    m_ReqQueue.Enqueue(reqobj);
                                }
                                else
                                {
                                    Res_MediaOpen(reqobj);
                                }
                            }
                        }
                        else
                        {
                            // Reached when the camera is not connected or lacks the play
                            // capability.
                            if (nReqMan == MAN_TYPE.MAN_UNKNOWN)
                            {
                                return (int)RES_CODE.RES_SUCCESS;
                            }
                            AddMediaToken(MedReq, nReqMan);

                            LogManager.OutputDebugString(6, this,
                                string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                            // The token is still registered before the error reply, so later
                            // closes and events reach this requester. The code is "disconnected"
                            // if the status bit is missing, otherwise a profile-setting error.
                            if (((int)camera.Status & STATUS_CONNECTED) != STATUS_CONNECTED)
                            {
                                reqobj.m_nResCode = RES_CODE.RES_DEVICE_DISCONNECTED;
                            }
                            else
                            {
                                //Media Library 의 SetProfile 문제임.
                                reqobj.m_nResCode = RES_CODE.RES_MEDIA_PROFILE_SETTING_ERROR;
                            }
                            Res_MediaOpen(reqobj);
                        }
                    }
                }
                else
                    if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO || MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO_REAL || MedReq.m_nStreamType == STREAM_TYPE.STREAM_UPDATE_VIDEO_DATA || MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO_POINT || MedReq.m_nStreamType == STREAM_TYPE.STREAM_GET_VIDEO_ENTITY)
                    {
                        // Video-type streams check the control-covert permission instead of
                        // view-covert.
                        if (((Camera)camera).m_bCovert && (!m_DataCenter.CheckUserPermission(camera.Uuid, USER_CAP.USER_CAP_CONTROL_COVERT)))
                        {
                            m_bCovert = true;
                        }
                        else
                        {
                            m_bCovert = false;
                        }
                        // AddMediaToken takes the same lock again; the outer lock keeps the token
                        // insert and the opened flag change together.
                        lock (m_lstToken)
                        {
                            AddMediaToken(MedReq, reqobj.PeekLastManType());

                            m_bMediaOpened = true;
                        }

                        LogManager.OutputDebugString(5, this,
                            string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                            reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                            string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                        // For STREAM_VIDEO_REAL only the first viewer reaches MAN_SEC. With two
                        // tokens the second viewer sees a count of 2 and is answered locally.
                        if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO_REAL && m_lstToken.Count > 1)
                        {
                            return Res_MediaOpen(reqobj);
                        }
                        else
                        {
                            // A failed forward is answered at once through Res_MediaOpen, so the
                            // requester still gets a reply.
                            nResult = m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
                            if (nResult != (int)RES_CODE.RES_SUCCESS)
                            {
                                Res_MediaOpen(reqobj);
                            }
                        }
                    }
            }
            else
                if (camera is Epos)
                {
                    // Epos units get no covert or play-capability check; only the connected bit
                    // decides.
                    if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_MEDIA)
                    {
                        MAN_TYPE nReqMan = reqobj.PeekLastManType();

                        //Camera가 연결되어 있는 경우
                        if (((int)camera.Status & STATUS_CONNECTED) == STATUS_CONNECTED)
                        {
                            if (m_bMediaOpened == false || GetMediaTokenCount() == 0)
                            {
                                m_bMediaOpened = true;
                                MedReq.m_nAgentMID = 0;

                                if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                                {
                                    //Token 등록
                                    AddMediaToken(MedReq, nReqMan);
                                }

                                m_tLastMediaReceived = Win32API.GetTickCount();

                                LogManager.OutputDebugString(5, this,
                                    string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                    reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                    string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                                // An Epos first open is answered right away. The same object is
                                // then stripped of its requesters and forwarded, so nothing is
                                // queued.
                                if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                                {
                                    Res_MediaOpen(reqobj);
                                    reqobj.m_stkReqMan.Clear();
                                }
                                m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
                            }
                            else
                            {
                                MedReq.m_nAgentMID = m_nAgentMID;

                                if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                                {
                                    //Token 등록
                                    AddMediaToken(MedReq, nReqMan);
                                }

                                LogManager.OutputDebugString(5, this,
                                    string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                    reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                    string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                                Res_MediaOpen(reqobj);
                            }
                        }
                        else
                        {
                            if (nReqMan == MAN_TYPE.MAN_UNKNOWN)
                            {
                                return (int)RES_CODE.RES_SUCCESS;
                            }
                            AddMediaToken(MedReq, nReqMan);

                            LogManager.OutputDebugString(6, this,
                                string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                            if (((int)camera.Status & STATUS_CONNECTED) != STATUS_CONNECTED)
                            {
                                reqobj.m_nResCode = RES_CODE.RES_DEVICE_DISCONNECTED;
                            }
                            else
                            {
                                //Media Library 의 SetProfile 문제임.
                                reqobj.m_nResCode = RES_CODE.RES_MEDIA_PROFILE_SETTING_ERROR;
                            }
                            Res_MediaOpen(reqobj);
                        }
                    }
                    else
                        if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO || MedReq.m_nStreamType == STREAM_TYPE.STREAM_UPDATE_VIDEO_DATA || MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO_POINT || MedReq.m_nStreamType == STREAM_TYPE.STREAM_GET_VIDEO_ENTITY)
                        {
                            lock (m_lstToken)
                            {
                                AddMediaToken(MedReq, reqobj.PeekLastManType());

                                m_bMediaOpened = true;
                            }

                            LogManager.OutputDebugString(5, this,
                                string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                                string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

                            nResult = m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
                            if (nResult != (int)RES_CODE.RES_SUCCESS)
                            {
                                Res_MediaOpen(reqobj);
                            }
                        }
                }

            return nResult;
        }

        /// <summary>
        /// Expects the MediaReq at index 0 of the data list. It caches or restores the video entity
        /// and profile, answers every parked request, and then answers resobj itself.
        /// </summary>
        public int Res_MediaOpen(RequestObj resobj)
        {
            MediaReq  mediaReq = (MediaReq)resobj.m_lstData[0]; 
            if (m_nProfile == 0)
            {
                m_nProfile = mediaReq.m_nProfile;
            }

            // If the response carries an entity it replaces the cache; if not, the cached one is
            // appended so every reply carries one when available.
            BaseObj obj = resobj.m_lstData.Find(item => item is BaseVideoEntity);
            if (obj != null)
            {
                m_VideoEntity = (BaseVideoEntity)obj;
            }
            else if (m_VideoEntity != null)
            {
                resobj.m_lstData.Add(m_VideoEntity);
            }

            obj = resobj.m_lstData.Find(item => item is VideoProfileInfo);
            if (obj != null)
            {
                m_VideoProfile = (VideoProfileInfo)obj;
            }
            else if (m_VideoProfile != null)
            {
                resobj.m_lstData.Add(m_VideoProfile);
            }

            List<RequestObj> lstQueueObj = new List<RequestObj>();
            // The queue is copied out and emptied under its lock, and the responses are sent after
            // release.
            lock (m_ReqQueue)
            {
                lstQueueObj.AddRange(m_ReqQueue);
                m_ReqQueue.Clear();
            }

            foreach (RequestObj queuedobj in lstQueueObj)
            {
                // Each parked request is cut back to its first element, the MediaReq, before the
                // cached data is added. With three items, two are removed; with one, none are.
                queuedobj.m_lstData.RemoveRange(1, queuedobj.m_lstData.Count - 1);
                if (m_VideoEntity != null)
                {
                    queuedobj.m_lstData.Add(m_VideoEntity);
                }
                if (m_VideoProfile != null)
                {
                    queuedobj.m_lstData.Add(m_VideoProfile);
                }

                //Open된 Media Token들에 양송히 응답하기	
                m_ISysMan.OnResponseEx(queuedobj);
            }

            return m_ISysMan.OnResponseEx(resobj);
        }
        #endregion

        #region "Media Close"

        /// <summary>
        /// Drops the caller's token. It closes the stream upstream only when no token remains or
        /// the request has no requester; otherwise it just replies.
        /// </summary>
        public int Req_MediaClose(ref RequestObj reqobj)
        {
            if (reqobj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaReq MedReq = (MediaReq)reqobj.m_lstData[0];
            MAN_TYPE nReqMan = reqobj.PeekLastManType();

            if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO ||
                MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO_REAL)
            {
                // The wait ends once m_nAgentMID is set or after 501 sleeps of 10 ms, about five
                // seconds. After a timeout the close goes on with agent MID 0.
                int check_100ms = 0;

                while (m_nAgentMID == 0)
                {
                    if (check_100ms++ > 500)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }


            // Entered without try/finally, so every return path below must call Monitor.Exit
            // first. DeleteMediaToken re-enters the same monitor.
            Monitor.Enter(m_lstToken);
            
            if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
            {
                //Token 삭제
                DeleteMediaToken(MedReq.m_nMediaID);
            }

            MedReq.m_nAgentMID = m_nAgentMID;

            LogManager.OutputDebugString(5, this,
                string.Format("----- [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                reqobj.m_nCommand, reqobj.m_nSubCommand, reqobj.m_nSeqID, reqobj.PeekLastManType(), MedReq.m_nScreenID),
                string.Format(" : MID({0}/{1}),TOKEN_NUM({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, m_lstToken.Count));

            if (GetMediaTokenCount() == 0 || nReqMan == MAN_TYPE.MAN_UNKNOWN)
            {
                //Token이 없다면 Close Media
                m_bMediaOpened = false;
                Monitor.Exit(m_lstToken);

                if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO ||
                    MedReq.m_nStreamType == STREAM_TYPE.STREAM_VIDEO_REAL)
                {
                    // Video closes send the original request upstream and return MAN_SEC's result,
                    // so the caller is answered from there.
                    return m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
                }
                else if (nReqMan != MAN_TYPE.MAN_UNKNOWN)
                {
                    // Res_MediaClose also tries to delete the token again, which at this point is
                    // already gone and returns -1.
                    Res_MediaClose(reqobj);
                }

                // Background auto-analysis cameras were never opened upstream, so no close is sent
                // for them.
                if (m_nCameraType == CHANNEL_SUB_TYPE.CHANNEL_SUB_AUTO_ANALYSIS_BG)
                {
                    return (int)RES_CODE.RES_SUCCESS;
                }

                // The upstream close is sent as a copy with no requesters, because the caller was
                // already answered above.
                RequestObj reqobj_clone = reqobj.Copy();
                reqobj_clone.m_stkReqMan.Clear();
                return m_ISysMan.RequestEx(ref reqobj_clone, MAN_TYPE.MAN_SEC);
            }

            //Token이 있다면 Media Close는 하지않음,
            Monitor.Exit(m_lstToken);
            Res_MediaClose(reqobj);
            return (int)RES_CODE.RES_SUCCESS;
        }

        /// <summary>
        /// Removes the token if still present and passes the response to the requester.
        /// </summary>
        public int Res_MediaClose(RequestObj resobj)
        {
            MediaReq MedReq = (MediaReq)resobj.m_lstData[0];
            DeleteMediaToken(MedReq.m_nMediaID);

            return m_ISysMan.OnResponseEx(resobj);
        }
        #endregion

        #region "Media Control"

        /// <summary>
        /// Returns -1 for empty data or an unknown media ID. Listen and listen-stop are handled by
        /// counting; other controls are forwarded only for STREAM_VIDEO agents.
        /// </summary>
        public int Req_MediaControl(RequestObj reqobj)
        {
            if (reqobj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaCtrl MedCtrl = (MediaCtrl)reqobj.m_lstData[0];

            MediaToken MedToken = GetMediaToken(MedCtrl.m_nMediaID);

            if (MedToken == null)
            {
                return -1;
            }

            if (MedCtrl.m_nControl == MEDIA_CONTROL.MEDIA_LISTEN)
            {
                MedToken.m_bListen = true;

                // Only the first listener starts listening upstream. With two listeners the second
                // sees a count of 2 and gets a local reply.
                if (GetListenCount() > 1)
                {
                    return m_ISysMan.OnResponseEx(reqobj);
                }

                // Upstream only knows the agent's media ID, so the token's ID is swapped out
                // before forwarding.
                MedCtrl.m_nMediaID = m_nAgentMID;
                return m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
            }
            else if (MedCtrl.m_nControl == MEDIA_CONTROL.MEDIA_LISTEN_STOP)
            {
                MedToken.m_bListen = false;

                // Listening stops upstream only when the last listener leaves. With two listeners,
                // the first stop leaves a count of 1 and gets a local reply; the second stop is
                // forwarded.
                if (GetListenCount() >= 1)
                {
                    return m_ISysMan.OnResponseEx(reqobj);
                }

                MedCtrl.m_nMediaID = m_nAgentMID;
                return m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
            }
            if (m_nStreamType == STREAM_TYPE.STREAM_VIDEO)
            {
                lock (m_lstToken)
                {
                    MedCtrl.m_nMediaID = m_nAgentMID;

                    // A control that carries a callback replaces the token's callback, so later
                    // media goes to the new delegate.
                    if (MedCtrl.D_OnMedia != null)
                    {
                        MedToken.D_OnMedia = MedCtrl.D_OnMedia;
                    }
                }
                return m_ISysMan.RequestEx(ref reqobj, MAN_TYPE.MAN_SEC);
            }

            return -1;
        }

        public int Res_MediaControl(RequestObj ResObj)
        {
            return m_ISysMan.OnResponseEx(ResObj);
        }
        #endregion

        #region "Media Event"

        /// <summary>
        /// Sends one copy of the event to each token's requester, with m_nParam set to that token's
        /// media ID. Events that would change the opened flag do so under the lock.
        /// </summary>
        public int Evt_MediaEvent(EventObj EvtObj)
        {
            MediaToken[] tokens = null;
            lock (m_lstToken)
            {
                if (m_nStreamType == STREAM_TYPE.STREAM_MEDIA)
                {
                    if (EvtObj.m_nCommand == EVENT_TYPE.MEDIA_SET_PROFILE ||
                        EvtObj.m_nCommand == EVENT_TYPE.MEDIA_DISCONNECTED)
                    {
                        // After a profile change or disconnect the stream counts as closed, so the
                        // next STREAM_MEDIA open is forwarded upstream again.
                        m_bMediaOpened = false;
                    }
                }

                // The tokens are snapshotted under the lock and delivered outside it. Token
                // changes made during delivery do not disturb the loop.
                tokens = new MediaToken[m_lstToken.Count];
                m_lstToken.CopyTo(tokens);
            }

            foreach (MediaToken _MedToken in tokens)
            {
                List<MAN_TYPE> lstMan = new List<MAN_TYPE>();
                EventObj evtobj = EvtObj.Copy();
                evtobj.m_nParam = (int)_MedToken.m_nMediaID;
                lstMan.Add(_MedToken.m_nReqMan);

                if (EvtObj.m_nCommand == EVENT_TYPE.MEDIA_CONTROL)
                {
                    // The control payload is rebuilt per token so each receiver sees its own media
                    // ID rather than the shared one.
                    MediaCtrl EvtMedCtrl = (MediaCtrl)EvtObj.m_lstData[0];
                    MediaCtrl HoldMedCtrl = new MediaCtrl();
                    HoldMedCtrl.m_nControl = EvtMedCtrl.m_nControl;
                    HoldMedCtrl.Uuid = EvtMedCtrl.Uuid;
                    HoldMedCtrl.m_nMediaID = _MedToken.m_nMediaID;
                    HoldMedCtrl.m_nSpeed = EvtMedCtrl.m_nSpeed;

                    evtobj.m_lstData.Clear();
                    evtobj.m_lstData.Add(HoldMedCtrl);
                }
                else if (EvtObj.m_nCommand == EVENT_TYPE.MEDIA_SET_PROFILE)
                {
                    // The profile payload is rebuilt per token with the agent's stream type and
                    // the new profile number.
                    MediaReq EvtMedCtrl = (MediaReq)EvtObj.m_lstData[0];
                    MediaReq HoldMedCtrl = new MediaReq();
                    HoldMedCtrl.Uuid = EvtMedCtrl.Uuid;
                    HoldMedCtrl.m_nProfile = EvtMedCtrl.m_nProfile;
                    HoldMedCtrl.m_nMediaID = _MedToken.m_nMediaID;
                    HoldMedCtrl.m_nStreamType = m_nStreamType;

                    evtobj.m_lstData.Clear();
                    evtobj.m_lstData.Add(HoldMedCtrl);
                }

                m_ISysMan.OnEventEx(evtobj, lstMan);
            }

            return 0;
        }

        /// <summary>
        /// Sends a bare event of the given type, tagged with the camera uuid and each token's media
        /// ID, to each token's requester.
        /// </summary>
        public int Evt_MediaEvent(EVENT_TYPE nType)
        {
            MediaToken[] tokens = null;
            lock (m_lstToken)
            {
                tokens = new MediaToken[m_lstToken.Count];
                m_lstToken.CopyTo(tokens);
            }


            foreach (MediaToken _MedToken in tokens)
            {
                List<MAN_TYPE> lstMan = new List<MAN_TYPE>();
                EventObj evtobj = new EventObj();
                evtobj.m_nCommand = nType;
                evtobj.m_Uuid = m_CamUuid;
                evtobj.m_nParam = (int)_MedToken.m_nMediaID;
                lstMan.Add(_MedToken.m_nReqMan);

                m_ISysMan.OnEventEx(evtobj, lstMan);
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// Lock and UnLock must be called as a pair on the same thread. While held, the token
        /// methods on other threads block.
        /// </summary>
        public void Lock()
        {
            Monitor.Enter(m_lstToken);
        }

        public void UnLock()
        {
            Monitor.Exit(m_lstToken);
        }

        public bool bMediaOpened
        {
            get { return m_bMediaOpened; }
        }

        /// <summary>
        /// The camera uuid text followed by the decimal agent MID. Before an agent MID is set the
        /// key ends in "0", and with agent MID 12 it ends in "12".
        /// </summary>
        public string Key
        {
            get
            {
                return m_CamUuid.ToString() + m_nAgentMID.ToString();
            }
        }
    }
}
