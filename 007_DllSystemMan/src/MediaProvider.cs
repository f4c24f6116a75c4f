/*
 * Manages media agents: each agent stands for one stream from a camera, and the tokens inside it
 * stand for the clients using that stream. Open, close, control and metadata requests and their
 * responses come in through the public Req_/Res_ methods. These find or create an agent in the
 * shared MediaAgentCenter and hand the work to it, sending replies and follow-up requests through
 * the IBaseMan. Live agents are shared by camera, profile and protocol and stay registered after a
 * close; other agents are removed when their close response arrives. A one-shot timer restarts
 * live streams that stopped delivering, and an optional thread drains queued media objects into
 * OnMedia.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.Threading;
using System.Linq;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.Channels.Entities;
using CommonLib.IManager;
using DllTranscoderWrapper;

using LogLib;
using DataCenterLib;
using System.ComponentModel.Design;
using CHANNEL_STATUS = CommonLib.ENTITY_STATUS;

namespace DllSystemMan
{
    /// <summary>
    /// Owns the agent registry and the ID counter. The timer callback, the optional queue thread
    /// and outside callers all reach the registry, and ID allocation and agent creation lock
    /// m_MediaAgentCenter itself. Release runs from both Dispose and the finalizer.
    /// </summary>
    class MediaProvider : IDisposable
    {
        #region VARIABLES

        /// <summary>
        /// Outlet for responses, events and requests to other managers such as RECORD and
        /// STREAM_IN. Many failure paths below answer the request through OnResponseEx on it.
        /// </summary>
        IBaseMan m_ISysMan = null;
        /// <summary>
        /// Source of channel, entity and unit lookups. Its IsEnableMediaThread decides in the
        /// constructor whether the queue thread exists.
        /// </summary>
        MGDataCenter m_DataCenter;

        /// <summary>
        /// Registry of all agents, keyed by agent MID, with lookups by token media ID, camera,
        /// device and profile. It is also the lock object for ID allocation and agent creation.
        /// </summary>
        MediaAgentCenter m_MediaAgentCenter = new MediaAgentCenter();

        /// <summary>
        /// Last media ID handed out. GetNextMediaID advances it under the m_MediaAgentCenter lock
        /// and keeps it within 1..65535.
        /// </summary>
        uint m_nNextMediaID = 0;

        /// <summary>
        /// Multicast address and port range, overwritten from SystemConfig in the constructor.
        /// m_nNextMulticastPort then starts at the configured start port.
        /// </summary>
        string m_strMulticastIP = "";
        ushort m_nNextMulticastPort = 0;
        int m_nMulticastStartPort = 1000;
        int m_nMulticastEndPort = 2000;

        /// <summary>
        /// One-shot timer that drives OnTimer_MediaCheck. Release nulls it after disposing it.
        /// </summary>
        Timer m_Timer = null;
        /// <summary>
        /// Run flag for Thread_MediaQueue. It is set before the thread starts and is the first
        /// thing Release clears, so the loop ends at its next test.
        /// </summary>
        bool m_bInit;

        /// <summary>
        /// Created only when the data center enables the media thread; null otherwise. In that case
        /// no thread in this class drains m_lstMediaQueue.
        /// </summary>
        Thread m_MediaThread = null;

        /// <summary>
        /// Handoff queue of media objects for Thread_MediaQueue. Writers must lock this same queue
        /// object, because the consumer takes its snapshot and clears the queue under that lock.
        /// </summary>
        public Queue<MediaObj> m_lstMediaQueue = new Queue<MediaObj>();

        /// <summary>
        /// Camera UUIDs whose agents get m_bUseVAmetadata at open time. The set also serves as the
        /// lock for reading that flag in OnMedia.
        /// </summary>
        private SortedSet<Guid> m_setUseVAMeta = new SortedSet<Guid>();
        #endregion

        #region INIT
        /// <summary>
        /// m_bInit is set before the thread starts so the first loop test passes. The timer first
        /// fires 10 s after construction and, with period 0, fires only once; OnTimer_MediaCheck
        /// re-arms it. The timer and the thread both start before the multicast fields are read
        /// from config.
        /// </summary>
        public MediaProvider(IBaseMan ISysMan, MGDataCenter dc)
        {
            m_ISysMan = ISysMan;
            m_DataCenter = dc;
            
            m_bInit = true;

            m_Timer = new Timer(new TimerCallback(OnTimer_MediaCheck), this, 10000, 0);

            if (m_DataCenter.IsEnableMediaThread)
            {
                m_MediaThread = new Thread(new ThreadStart(Thread_MediaQueue));
                m_MediaThread.Start();
            }

            m_strMulticastIP        = SystemConfig.GetValue("MulticastIP", "224.0.0.1");
            m_nMulticastStartPort   = SystemConfig.GetValue("MulticastStartPort", 1000);
            m_nMulticastEndPort     = SystemConfig.GetValue("MulticastEndPort", 2000);
            // The cast to ushort keeps only the low 16 bits, so a configured start port above
            // 65535 wraps; for example, 70000 becomes 4464.
            m_nNextMulticastPort    = (ushort)m_nMulticastStartPort;
        }

        /// <summary>
        /// Runs Release again when the object is collected. A repeat call finds the timer and
        /// thread already null, so only DeleteMediaAgentAll runs a second time.
        /// </summary>
        ~MediaProvider()
        {
            this.Release();
        }

        public void Dispose()
        {
            this.Release();
        }

        /// <summary>
        /// Shuts down in order: clear m_bInit so the queue loop stops, dispose the timer and wait
        /// for a running check, give the thread 5 s to exit before aborting it. The finally block
        /// then deletes every agent, so agents are torn down even if an earlier step throws.
        /// </summary>
        public void Release()
        {
            try
            {
                this.m_bInit = false;

                if (m_Timer != null)
                {
                    // Timer.Dispose(WaitHandle) signals the event once the queued callbacks have
                    // completed, so no OnTimer_MediaCheck is still running when the agents are
                    // deleted below.
                    AutoResetEvent autoEvent = new AutoResetEvent(false);
                    m_Timer.Dispose(autoEvent);
                    autoEvent.WaitOne();
                    autoEvent.Close();
                }

                if (m_MediaThread != null)
                {
                    // Join(5000) returns false if the loop is still busy, for example inside a
                    // long OnMedia call. Only then is the thread aborted and then joined without a
                    // time limit.
                    if (!this.m_MediaThread.Join(5000))
                    {
                        if (this.m_MediaThread.IsAlive)
                        {
                            this.m_MediaThread.Abort();
                            this.m_MediaThread.Join();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(String.Format("[EXCEPTION] MediaProvider.Dispose : {0}", ex.Message));
            }
            finally
            {
                this.m_Timer = null;
                this.m_MediaThread = null;
                DeleteMediaAgentAll();
            }
        }

        /// <summary>
        /// Polls the shared queue about once per millisecond. It copies and clears the queue under
        /// the lock, then passes each item to OnMedia outside the lock, so producers wait only for
        /// the copy and never while media is processed. An exception drops the rest of that batch,
        /// is logged, and the loop continues.
        /// </summary>
        void Thread_MediaQueue()
        {
            LogManager.OutputDebugString(1, (object)this, "[INFO] Thread_MediaQueue START");

            while (this.m_bInit)
            {
                try
                {
                    // Sleeping before each check keeps an empty queue from spinning a core. The
                    // continue inside the lock comes back here, and the lock is released on the
                    // way.
                    Thread.Sleep(1);

                    Queue<MediaObj> lstTmp;
                    lock (m_lstMediaQueue)
                    {
                        if (m_lstMediaQueue.Count == 0)
                            continue;

                        lstTmp = new Queue<MediaObj>(m_lstMediaQueue);
                        m_lstMediaQueue.Clear();
                    }

                    MediaObj MedObj = null;
                    while (lstTmp.Count > 0)
                    {
                        MedObj = lstTmp.Dequeue();
                        // Null entries are skipped rather than passed on.
                        if (MedObj != null)
                        {
                            this.OnMedia(MedObj);
                        }
                    }
                }
            
                catch (ThreadAbortException ex)
                {
                    // The ThreadAbortException raised by Release is logged here. The runtime
                    // raises it again at the end of this catch, so the loop ends and the END line
                    // is never written.
                    LogManager.OutputDebugString("[EXCEPTION] MediaProvider.Thread_MediaQueue : " + ex.Message, SUB_LOG_TYPE.LOG_TYPE_E_ERR);
                }
                catch (Exception ex)
                {
                    LogManager.OutputDebugString("[EXCEPTION] MediaProvider.Thread_MediaQueue : " + ex.Message, SUB_LOG_TYPE.LOG_TYPE_E_ERR);
                }
            }
            LogManager.OutputDebugString(1, (object)this, "[INFO] Thread_MediaQueue END");
        }
        #endregion

        /// <summary>
        /// Hands out the next free ID in 1..65535. The same counter feeds both token media IDs and
        /// agent MIDs, so a candidate is skipped if it is already an agent MID key or any token's
        /// media ID. For example, after 65535 the modulo gives 0, which is replaced by 1. Monitor
        /// locks are reentrant, so callers already holding m_MediaAgentCenter can call in.
        /// </summary>
        public uint GetNextMediaID()
        {
            bool isExist = true;

            lock (m_MediaAgentCenter)
            {
                while (isExist)
                {
                    isExist = false;
                    m_nNextMediaID = (m_nNextMediaID + 1) % (1 << 16);
                    m_nNextMediaID = (m_nNextMediaID == 0 ? 1u : m_nNextMediaID);

                    if (m_MediaAgentCenter.m_dicMediaAgentMid.ContainsKey(m_nNextMediaID) || 
                        m_MediaAgentCenter.GetMediaAgentTokenMid(m_nNextMediaID) != null)
                        isExist = true;
                }
                return m_nNextMediaID;
            }
        }

        /// <summary>
        /// Closes live, non-metadata streams whose last media arrived more than
        /// MEDIA_REOPEN_TIMEOUT seconds ago (default 60, so 60000 ms) while clients still hold
        /// tokens. The close carries SUB_REQ_TYPE.STREAM, which is the sub-command Res_MediaClose
        /// checks before reopening an agent that still has tokens, so the stream restarts instead
        /// of ending. Agents whose camera is missing, unavailable or disconnected are left alone.
        /// </summary>
        private void OnTimer_MediaCheck(object state)
        {
            try
            {
                int nMediaReopenTimeOut = SystemConfig.GetValue<int>("MEDIA_REOPEN_TIMEOUT", 60);
                {
                    LogManager.OutputDebugString(4, (object)this, string.Format("-----OnTimer_MediaCheck Start(REOPEN TIMEOUT = {0})", nMediaReopenTimeOut), DEBUG_LOG_TYPE.MEDIA);

                    // MediaAgent 정보 정리
                    List<MediaAgent> lstMediaAgent = m_MediaAgentCenter.GetMediaAgentAll();

                    foreach (var MediaAgent in lstMediaAgent)
                    {
                        // receive 시간 확인
                        if (MediaAgent.m_nStreamType == STREAM_TYPE.LIVE ||
                            (MediaAgent.m_nStreamType == STREAM_TYPE.LIVE && 
                            MediaAgent.m_nPtclType == MEDIA_PROTOCOL_TYPE.RAWDATA))
                        {
                            if (MediaAgent.m_bMetadataAgent == false)
                            {
                                // Read once, so the log line and the timeout test below use the
                                // same pair of ticks.
                                uint nLastLiveTime = MediaAgent.m_tLastMediaReceived;
                                uint nCurrntTime   = Win32API.GetTickCount();

                                string strLog = "";
                                // RecvTick is a uint difference, so it stays correct across a
                                // tick-counter wrap as long as fewer than 2^32 ms have passed.
                                strLog += String.Format("[INFO] MediaAgent CamUID({0}), VideoProfile({1:D05}), AgentMID({2:D05}), RecvTick({3}) : MediaToken(CamUUID,VideoUID,MediaID,SessID)",
                                    MediaAgent.m_CamUuid, MediaAgent.m_nVideoProfile, MediaAgent.m_nAgentMID, nCurrntTime - nLastLiveTime);

                                // The token list is walked under its own lock, the same lock the
                                // other token walks in this class take.
                                lock (MediaAgent.m_lstToken)
                                {
                                    foreach (MediaToken token in MediaAgent.m_lstToken)
                                    {
                                        strLog += String.Format(" ({0:D05},{1:D05},{2:D05},{3:D05})", token.m_CamUuid.ToString(), token.m_nVideoUID, token.m_nMediaID, token.m_nSessID);
                                    }
                                }
                                LogManager.OutputDebugString(5, (object)this, strLog, DEBUG_LOG_TYPE.MEDIA);

                                Camera camChannel = (Camera)m_DataCenter.GetChannel(MediaAgent.m_CamUuid);
                                // Status is a flag set, so each test masks one bit. A missing
                                // channel, or one without the AVAILABLE bit, is skipped for this
                                // pass.
                                if (camChannel == null || (camChannel.Status & CHANNEL_STATUS.AVAILABLE) != CHANNEL_STATUS.AVAILABLE)
                                {
                                    LogManager.OutputDebugString(5, (object)this, string.Format("-----OnTimer_MediaCheck 2 UID({0}), StreadType({1}), AgentMID({2})",
                                                                                    MediaAgent.m_CamUuid, MediaAgent.m_nStreamType, MediaAgent.m_nAgentMID), DEBUG_LOG_TYPE.MEDIA);
                                    continue;
                                }
                                if ((camChannel.Status & CHANNEL_STATUS.DISCONNECTED) == CHANNEL_STATUS.DISCONNECTED)
                                {
                                    LogManager.OutputDebugString(5, (object)this, string.Format("-----OnTimer_MediaCheck 3 UID({0}), StreadType({1}), AgentMID({2})", 
                                                                                    MediaAgent.m_CamUuid, MediaAgent.m_nStreamType, MediaAgent.m_nAgentMID), DEBUG_LOG_TYPE.MEDIA);
                                    continue;
                                }

                                // A last-received tick of 0 never times out, so an agent that has
                                // never had OnMedia stamp it is not closed. With a timeout of 60
                                // the elapsed time must exceed 60000 ms.
                                if (nLastLiveTime > 0 && Win32API.GetTickDiff(nLastLiveTime, nCurrntTime) > (nMediaReopenTimeOut  * 1000))
                                {
                                    // With no tokens there is no client to restart the stream for,
                                    // so nothing is closed.
                                    if (MediaAgent.GetMediaTokenCount() > 0)
                                    {
                                        RequestObj ReqObjOpen = new RequestObj(REQ_TYPE.MEDIA_CONTROL_CLOSE, SUB_REQ_TYPE.STREAM);
                                        MediaReq MedReqOpen = new MediaReq();
                                        MedReqOpen.ParentUuid = MediaAgent.m_DeviceUuid;
                                        MedReqOpen.Uuid = MediaAgent.m_CamUuid;
                                        MedReqOpen.m_nProfile = MediaAgent.m_nVideoProfile;
                                        MedReqOpen.m_nAgentMID = MediaAgent.m_nAgentMID;
                                        MedReqOpen.m_nStreamType = MediaAgent.m_nStreamType;
                                        MedReqOpen.m_nPtclType = MediaAgent.m_nPtclType;
                                        ReqObjOpen.m_nSeqID = CommUtil.GetNextSeqID();
                                        // The close and reopen requests built in Res_MediaClose,
                                        // Evt_ChangedActivate and ChangeMediaStatus set the same
                                        // m_nParam value.
                                        ReqObjOpen.m_nParam = 1;
                                        ReqObjOpen.m_lstData.Add(MedReqOpen);

                                        LogManager.OutputDebugString(1, (object)this, string.Format("----- OnTimer [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObjOpen.m_nCommand, ReqObjOpen.m_nSubCommand, ReqObjOpen.m_nSeqID, MAN_TYPE.MEDIA)
                                            + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),TIMEOUT({3})", MedReqOpen.m_nMediaID, MedReqOpen.m_nAgentMID, MediaAgent.m_lstToken.Count, (nCurrntTime - MediaAgent.m_tLastMediaReceived) / 1000), DEBUG_LOG_TYPE.MEDIA);

                                        // The true argument is passed on each forced close in this
                                        // class: here, in Evt_ChangedActivate and in
                                        // ChangeMediaStatus.
                                        MediaAgent.Req_MediaClose(ReqObjOpen, true);
                                    }
                                }

                            }

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(2, (object)this, "[EXCEPTION] MediaProvider.OnTimer_CheckMedia : " + ex.Message, SUB_LOG_TYPE.LOG_TYPE_E_ERR);
                LogManager.OutputDebugString(2, (object)this, "[EXCEPTION] MediaProvider.OnTimer_CheckMedia : " + ex.StackTrace, SUB_LOG_TYPE.LOG_TYPE_E_ERR);
            }
            finally
            {
                // The timer is created one-shot (period 0) and re-armed here, so checks never
                // overlap; the first check runs after 10 s and later ones 20 s after each previous
                // check ends, even if it threw. Release may dispose the timer during a check;
                // checking then ends.
                try
                {
                    m_Timer.Change(20000, 0);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Applies the talk on/off control in the first entry of the request's first MediaTalkCtrl.
        /// A nonzero entry media ID sets m_bTalk on every agent's token with that ID. With media ID
        /// 0, TALK_ON attaches a talk token to the camera's shared live RTP_SRTP agent, creating
        /// the agent if needed, and TALK_OFF deletes that camera and profile token. The method
        /// always returns 0.
        /// </summary>
        public int ChangeTalkStatus(RequestObj ResObj)
        {
            MediaTalkCtrl TalkCtrl = (MediaTalkCtrl)ResObj.m_lstData[0];
            if (TalkCtrl != null)
            {
                if (TalkCtrl.m_lstEntry[0].m_nMediaID != 0)
                {
                    List<MediaAgent> lstMediaAgent = m_MediaAgentCenter.GetMediaAgentAll();
                    foreach (MediaAgent mediaAgent in lstMediaAgent)
                    {
                        MediaToken mediaToken = mediaAgent.GetMediaToken(TalkCtrl.m_lstEntry[0].m_nMediaID);
                        if (mediaToken != null)
                        {
                            mediaToken.m_bTalk = TalkCtrl.m_nControl == MEDIA_CONTROL.TALK_ON ? true : false;
                        }
                    }
                }
                else if (TalkCtrl.m_nControl == MEDIA_CONTROL.TALK_ON)
                {
                    // Only the fields CreateMediaAgent reads are filled. Passing 0 lets it return
                    // an existing live RTP_SRTP agent for this camera and profile, or register a
                    // new one with a fresh MID.
                    MediaReq MedReqOpen = new MediaReq();
                    MedReqOpen.ParentUuid   = TalkCtrl.m_lstEntry[0].m_ParentUuid;
                    MedReqOpen.Uuid         = TalkCtrl.m_lstEntry[0].m_Uuid;
                    MedReqOpen.m_nProfile   = TalkCtrl.m_lstEntry[0].m_nProfile;
                    MedReqOpen.m_nStreamType = STREAM_TYPE.LIVE;
                    MedReqOpen.m_nPtclType  = MEDIA_PROTOCOL_TYPE.RTP_SRTP;

                    MediaAgent mediaAgent = CreateMediaAgent(MedReqOpen, 0);
                    MediaToken mediaToken = new MediaToken();
                    mediaToken.m_nSessID        = ResObj.m_nSessID;
                    mediaToken.m_DeviceUuid     = TalkCtrl.m_lstEntry[0].m_ParentUuid;
                    mediaToken.m_CamUuid        = TalkCtrl.m_lstEntry[0].m_Uuid;
                    // This branch runs only when the entry media ID is 0, so the talk token's
                    // media ID is 0. ClearTalkStatus finds talk tokens through GetMediaToken(0).
                    mediaToken.m_nMediaID       = TalkCtrl.m_lstEntry[0].m_nMediaID; // alias
                    mediaToken.m_nVideoUID      = TalkCtrl.m_lstEntry[0].m_nProfile;
                    mediaToken.m_bTalk          = true;

                    mediaAgent.m_lstToken.Add(mediaToken);
                }
                else
                {
                    // Uses the same camera, profile, LIVE and RTP_SRTP key the TALK_ON branch
                    // creates with, so it finds the agent that holds the talk token.
                    MediaAgent mediaAgent = m_MediaAgentCenter.GetMediaAgent(TalkCtrl.m_lstEntry[0].m_Uuid, TalkCtrl.m_lstEntry[0].m_nProfile, STREAM_TYPE.LIVE, MEDIA_PROTOCOL_TYPE.RTP_SRTP);
                    if (mediaAgent != null)
                    {
                        mediaAgent.DeleteMediaToken(TalkCtrl.m_lstEntry[0].m_Uuid, TalkCtrl.m_lstEntry[0].m_nProfile);
                    }
                }

                // talk on일 경우 talk 채널정보를 같이 넘겨준다.
                if (TalkCtrl.m_nControl == MEDIA_CONTROL.TALK_ON)
                {
                    // The channel is looked up by TalkCtrl.Uuid, not by the entry's UUID. Only its
                    // first entity of type TALK is used.
                    BaseChannel camChannel = (BaseChannel)m_DataCenter.GetChannel(TalkCtrl.Uuid);
                    if (camChannel != null)
                    {
                        TalkEntity talkEntity = null;
                        foreach (KeyValuePair<Guid, ENTITY_TYPE> entity in camChannel.m_lstEntity)
                        {
                            if (entity.Value != ENTITY_TYPE.TALK)
                                continue;

                            talkEntity = (TalkEntity)m_DataCenter.GetEntity(entity.Key);
                            break;
                        }

                        if (talkEntity != null)
                        {
                            LogManager.OutputDebugString(4, (object)this, string.Format("[INFO] MediaProvider.ChangeTalkStatus : CamUuid({0}) TalkEntityUuid({1})\nTalkInfo => Codec({2}) Channel({3}) BitPerSample({4}) SampleRate({5})",
                                camChannel.Uuid, talkEntity.Uuid,
                                talkEntity.m_nCodec, talkEntity.m_nChannel, talkEntity.m_nBitsPerSample, talkEntity.m_nSampleRate));

                            // Appended after the MediaTalkCtrl, so the control stays at index 0
                            // and whoever answers the request also carries the audio codec,
                            // channel count and sample format.
                            ResObj.m_lstData.Add(talkEntity);
                        }
                        else
                        {
                            LogManager.OutputDebugString(1, (object)this, 
                                string.Format("[ERROR] MediaProvider.ChangeTalkStatus : CamUuid({0}) TalkEntity is null", camChannel.Uuid));
                        }
                    }
                    else
                    {
                        LogManager.OutputDebugString(2, (object)this, string.Format("[ERROR] MediaProvider.ChangeTalkStatus : camChannel(UUID={0}) == null", TalkCtrl.Uuid));
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Removes talk tokens from every agent of a device. Only the token with media ID 0 is
        /// checked on each agent, which is where the TALK_ON path of ChangeTalkStatus puts talk
        /// tokens. Tokens with other media IDs keep their talk flag. Errors are logged and 0 is
        /// returned either way.
        /// </summary>
        public int ClearTalkStatus(BaseComponent component)
        {
            List<MediaAgent> lstMediaAgent = GetMediaAgentWithDeviceUuid(component.Uuid);
            try
            {
                MediaToken mediaToken;
                foreach (MediaAgent mediaAgent in lstMediaAgent)
                {
                    mediaToken = mediaAgent.GetMediaToken(0);
                    if (mediaToken != null && mediaToken.m_bTalk == true)
                    {
                        mediaAgent.DeleteMediaToken(mediaToken.m_CamUuid, mediaToken.m_nVideoUID);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(2, (object)this, "[EXCEPTION] MediaProvider.ClearTalkStatus : " + ex.Message, SUB_LOG_TYPE.LOG_TYPE_E_ERR);
            }
            return 0;
        }

        /// <summary>
        /// Pushes a new view mode to the camera's agents whose video profile matches, forcing
        /// SINGLE when the camera's current codec has crop mode 1. m_nCurrentCodecID is 1-based, so
        /// ID 2 reads m_lstCodecInfo[1]. An ID of 0 or one past the list throws; the error is
        /// logged and the remaining agents are not updated.
        /// </summary>
        public int ChangeCropSetting(Camera camera, VideoProfileInfo videoProfileInfo, VideoInfo videoInfo)
        {
            List<MediaAgent> lstMediaAgent = GetMediaAgentWithCameraUuid(camera.Uuid);
            try
            {
                foreach (MediaAgent mediaAgent in lstMediaAgent)
                {
                    if (mediaAgent.m_nVideoProfile == videoProfileInfo.m_nProfile)
                    {
                        mediaAgent.m_nViewMode = videoProfileInfo.m_nCameraViewMode;

                        if (videoInfo.m_lstCodecInfo[videoInfo.m_nCurrentCodecID - 1].m_nCropMode == 1)
                        {
                            mediaAgent.m_nViewMode = CAMERA_VIEW_MODE.SINGLE;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(2, (object)this, "[EXCEPTION] MediaProvider.ChangeCropSetting : " + ex.Message, SUB_LOG_TYPE.LOG_TYPE_E_ERR);
            }

            return 0;
        }

        /// <summary>
        /// Releases everything a session holds when it logs out. Each token tagged with the session
        /// ID gets a close routed through Req_MediaClose. Live RTP_SRTP closes are also sent to the
        /// RECORD manager, and talk tokens get a TALK_OFF sent to STREAM_IN. Each request is built
        /// fresh with a new sequence ID; the incoming request supplies only the session ID.
        /// </summary>
        public int Req_LogOutSession(ref RequestObj ReqObj)
        {
            List<MediaAgent> lstMediaAgent = m_MediaAgentCenter.GetMediaAgentAll();
            foreach (MediaAgent mediaAgent in lstMediaAgent)
            {
                List<MediaToken> lstToken = mediaAgent.GetMediaTokenBySessID(ReqObj.m_nSessID);

                foreach (var token in lstToken)
                {
                    // Read before the close, so the talk-off decision below uses the token's state
                    // from before Req_MediaClose ran.
                    bool bTalk = token.m_bTalk;

                    RequestObj ReqCloseObj = new RequestObj(REQ_TYPE.MEDIA_CONTROL_CLOSE);
                    MediaReq ReqObjBody = new MediaReq();
                    ReqCloseObj.m_nSessID = ReqObj.m_nSessID;
                    ReqCloseObj.m_nSeqID = CommUtil.GetNextSeqID();
                    ReqObjBody.Uuid = token.m_CamUuid;
                    // The profile field takes the token's video UID; Req_MediaClose overwrites it
                    // with the agent's profile when it finds the agent.
                    ReqObjBody.m_nProfile = token.m_nVideoUID;
                    ReqObjBody.m_nMediaID = token.m_nMediaID;
                    ReqObjBody.m_nStreamType = token.m_nStreamType;
                    ReqObjBody.m_nPtclType = token.m_nPtclType;
                    ReqCloseObj.m_lstData.Add(ReqObjBody);

                    Req_MediaClose(ReqCloseObj);

                    if (token.m_nStreamType == STREAM_TYPE.LIVE &&
                        token.m_nPtclType == MEDIA_PROTOCOL_TYPE.RTP_SRTP)
                    {
                        // The same request object, after Req_MediaClose has handled it, is handed
                        // to the RECORD manager by reference.
                        this.m_ISysMan.RequestEx(ref ReqCloseObj, MAN_TYPE.RECORD);
                    }

                    if (bTalk == true)
                    {
                        RequestObj ReqObj_Talk = new RequestObj(REQ_TYPE.TALK_CONTROL);
                        MediaTalkCtrl TalkCtrl = new MediaTalkCtrl();
                        ReqObj_Talk.m_nSessID   = ReqObj.m_nSessID;
                        ReqObj_Talk.m_nSeqID    = CommUtil.GetNextSeqID();
                        TalkCtrl.Uuid           = token.m_CamUuid; 
                        TalkCtrl.m_lstEntry.Add(new MediaTalkCtrl.TalkEntry(token.m_CamUuid, token.m_nVideoUID, token.m_nMediaID, token.m_DeviceUuid));

                        TalkCtrl.m_nControl     = MEDIA_CONTROL.TALK_OFF;
                        ReqObj_Talk.m_lstData.Add(TalkCtrl);
                        this.m_ISysMan.RequestEx(ref ReqObj_Talk, MAN_TYPE.STREAM_IN);
                    }
                }
            }

            return 0;
        }

        #region MEDIA
        /// <summary>
        /// Opens a stream for a client. The channel must be a camera whose parent is a unit;
        /// otherwise INVALID_CHANNEL_ID is answered. A media ID is assigned when the client sent 0.
        /// Playback must name an existing agent through m_nAgentMID (0 is answered with
        /// INVALID_AGENT_MID) and is forwarded to that agent. If no agent has that MID, nothing is
        /// sent and 0 is returned.
        /// </summary>
        public int Req_MediaOpen(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            // Camera
            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];

            MediaAgent mediaAgent = null;

            BaseUnit unit = m_DataCenter.GetChannel(MedReq.Uuid);
            if (unit == null || unit.ChannelType != CHANNEL_TYPE.CAMERA)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_CHANNEL_ID;
                return m_ISysMan.OnResponseEx(ReqObj);
            }

            BaseUnit deviceUnit = m_DataCenter.GetChannel(unit.ParentUuid);
            if (deviceUnit == null || deviceUnit.DataType != DATA_TYPE.UNIT)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_CHANNEL_ID;
                return m_ISysMan.OnResponseEx(ReqObj);
            }
            // ParentUuid is taken from the data center, replacing whatever the client sent.
            MedReq.ParentUuid = unit.ParentUuid;

            if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK)
            {
                if (MedReq.m_nMediaID == 0)
                    MedReq.m_nMediaID = this.GetNextMediaID();

                if (MedReq.m_nAgentMID == 0)
                {
                    ReqObj.m_nResCode = RES_CODE.INVALID_AGENT_MID;
                    return m_ISysMan.OnResponseEx(ReqObj);
                }

                mediaAgent = GetMediaAgent(MedReq.m_nAgentMID);
                if (mediaAgent != null)
                {
                    return mediaAgent.Req_MediaOpen(ref ReqObj);
                }
            }
            else
            {
                if (MedReq.m_nMediaID == 0)
                    MedReq.m_nMediaID = this.GetNextMediaID();

                // For these live protocols a newly needed agent gets a fresh MID; other requests
                // pass the media ID, so a new agent's MID equals it. For example, a RECORD open
                // with media ID 42 gets an agent whose MID is 42. Live requests of any protocol
                // still reuse a matching agent inside CreateMediaAgent.
                if (MedReq.m_nStreamType == STREAM_TYPE.LIVE && 
                    (MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RAWDATA ||
                     MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RTP_SRTP ||
                     MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RTSP_TCP_HTTP ||
                     MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RTSP_UDP ||
                     MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RTSP_TCP))
                    mediaAgent = this.CreateMediaAgent(MedReq, 0);
                else 
                    mediaAgent = this.CreateMediaAgent(MedReq, MedReq.m_nMediaID);

                // The VA-metadata flag is set on every open for a listed camera, including when
                // the live agent is reused.
                lock (m_setUseVAMeta)
                {
                    if (m_setUseVAMeta.Contains(MedReq.Uuid))
                    {
                        mediaAgent.m_bUseVAmetadata = true;
                    }
                }

                // Written back because Res_MediaOpen and Res_MediaClose find the agent by this
                // field.
                MedReq.m_nAgentMID = mediaAgent.m_nAgentMID;

                return mediaAgent.Req_MediaOpen(ref ReqObj);
            }

            return 0;
        }

        /// <summary>
        /// Handles a device's answer to an open. The agent is found by m_nAgentMID; if it is gone,
        /// INVALID_AGENT is answered. After the agent processes the answer, the camera channel,
        /// which may be null, is appended to the data. A live open refused with
        /// MEDIA_LIVE_STREAM_PROHIBITED raises an ROI-setting event for the camera. A failed
        /// non-live open is closed through the agent.
        /// </summary>
        public int Res_MediaOpen(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];

            MediaAgent mediaAgent = null;
            BaseUnit camChannel = m_DataCenter.GetChannel(MedReq.Uuid);

            if ((mediaAgent = GetMediaAgent(MedReq.m_nAgentMID)) == null)
            {
                ResObj.m_nResCode = RES_CODE.INVALID_AGENT;
                return m_ISysMan.OnResponseEx(ResObj);
            }

            mediaAgent.Res_MediaOpen(ResObj); // response

            ResObj.m_lstData.Add(camChannel);

            if (mediaAgent.m_nStreamType == STREAM_TYPE.LIVE)
            {
                if (ResObj.m_nResCode == RES_CODE.MEDIA_LIVE_STREAM_PROHIBITED)
                {
                    EventObj evtObj = new EventObj(EVENT_TYPE.UNIT_EVENT_ROISETTING);
                    evtObj.m_Uuid = mediaAgent.m_CamUuid;
                    m_ISysMan.OnEvent(evtObj);
                }
            }
            else
            {
                // ERROR
                if (ResObj.m_nResCode != RES_CODE.COMMON_SUCCESS)
                {
                    // Reuses the MediaReq from the answer, so the close carries the same agent MID
                    // and media ID.
                    RequestObj MedCloseObj = new RequestObj(REQ_TYPE.MEDIA_CONTROL_CLOSE);
                    MedCloseObj.m_nSeqID = CommUtil.GetNextSeqID();
                    MedCloseObj.m_lstData.Add(MedReq);

                    mediaAgent.Req_MediaClose(MedCloseObj);
                }
            }

            return 0;
        }

        /// <summary>
        /// Finds the agent that owns the stream and forwards the close to it. The agent holding a
        /// token with the request's media ID is tried first. Only when none is found and the media
        /// ID is 0 does it fall back: live by camera, profile and protocol, record by that key plus
        /// session ID, playback by agent MID. Any other miss is answered with INVALID_AGENT.
        /// </summary>
        public int Req_MediaClose(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            MediaAgent mediaAgent = null;
            int ret = 0;

            // For example, a close with media ID 7 that matches no token fails at once, because
            // the fallback lookups run only for media ID 0.
            if ((mediaAgent = GetMediaAgentWithMediaID(MedReq.m_nMediaID)) == null && MedReq.m_nMediaID == 0)
            {
                if (MedReq.m_nStreamType == STREAM_TYPE.LIVE)
                    mediaAgent = GetMediaAgentWithVideoProfile(MedReq.Uuid, MedReq.m_nProfile, STREAM_TYPE.LIVE, MedReq.m_nPtclType);
                else if (MedReq.m_nStreamType == STREAM_TYPE.RECORD)
                    mediaAgent = GetMediaAgentWithVideoProfile(MedReq.Uuid, MedReq.m_nProfile, STREAM_TYPE.RECORD, MedReq.m_nPtclType, ReqObj.m_nSessID);
                else if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK)
                    mediaAgent = GetMediaAgent(MedReq.m_nAgentMID);
            }

            if (mediaAgent == null)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_AGENT;
                LogManager.OutputDebugString(1, (object)this,
                    string.Format("[ERROR] MediaProvider.MediaClose() MediaAgent == null UUID({0}), MID({1}) AgentMID({2})", MedReq.Uuid, MedReq.m_nMediaID, MedReq.m_nAgentMID));
                return m_ISysMan.OnResponseEx(ReqObj);
            }

            // The request's profile is set to the agent's own, so the agent sees its creation
            // profile even when it was found by media ID.
            MedReq.m_nProfile = mediaAgent.m_nVideoProfile;

            ret = mediaAgent.Req_MediaClose(ReqObj);

            return ret;
        }

        /// <summary>
        /// Handles a device's close answer. If the agent is gone, the answer is only passed on.
        /// After the agent processes the answer, a non-live agent is deleted while a live agent
        /// stays registered. If the answer carries SUB_REQ_TYPE.STREAM and tokens remain, a
        /// MEDIA_CONTROL/STREAM reopen with the same MediaReq is sent through the agent; this
        /// completes the restart started by the timer or by Evt_ChangedActivate.
        /// </summary>
        public int Res_MediaClose(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
            MediaAgent mediaAgent = null;
            int ret = 0;

            if ((mediaAgent = GetMediaAgent(MedReq.m_nAgentMID)) == null)
                return m_ISysMan.OnResponseEx(ResObj);
            
            ret = mediaAgent.Res_MediaClose(ResObj);

            if (mediaAgent.m_nStreamType != STREAM_TYPE.LIVE)
            {
                // Deleted without a connection-lost event. DeleteMediaAgent still sends closes for
                // any remaining tokens if the agent reports its media open.
                DeleteMediaAgent(MedReq.m_nAgentMID, false);
            }

            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.STREAM && mediaAgent.GetMediaTokenCount() > 0)
            {
                RequestObj ReqObjOpen = new RequestObj(REQ_TYPE.MEDIA_CONTROL, SUB_REQ_TYPE.STREAM);
                ReqObjOpen.m_nSeqID = CommUtil.GetNextSeqID();
                ReqObjOpen.m_nParam = 1;
                ReqObjOpen.m_lstData.Add(MedReq);

                mediaAgent.Req_MediaOpen(ref ReqObjOpen);
            }
            
            return ret;
        }
        #endregion

        #region METADATA
        /// <summary>
        /// Opens a metadata stream for a META_CAMERA channel and answers INVALID_CHANNEL_ID for
        /// anything else. The channel is appended to the request data before the agent sees it.
        /// Live requests reuse a matching live agent through CreateMediaAgent with 0; others get a
        /// new agent whose MID is the media ID. The metadata-agent flag keeps the agent out of the
        /// reopen timer and out of the meta-info handoff in OnMedia.
        /// </summary>
        public int Req_MetadataOpen(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0) return -1;

            MediaReq MedReq     = (MediaReq)ReqObj.m_lstData[0];
            MediaAgent mediaAgent  = null;

            BaseUnit camChannel = m_DataCenter.GetChannel(MedReq.Uuid);
            int ret = 0;

            // Check Params
            if (camChannel == null || camChannel.ChannelType != CHANNEL_TYPE.META_CAMERA)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_CHANNEL_ID;
                return m_ISysMan.OnResponseEx(ReqObj);
            }

            MedReq.ParentUuid = camChannel.ParentUuid;
            ReqObj.m_lstData.Add(camChannel);

            // Get MediaAgent
            if (MedReq.m_nMediaID == 0)
                MedReq.m_nMediaID = this.GetNextMediaID();

            if (MedReq.m_nStreamType == STREAM_TYPE.LIVE)
                mediaAgent = CreateMediaAgent(MedReq, 0);
            else            
                mediaAgent = CreateMediaAgent(MedReq, MedReq.m_nMediaID);


            MedReq.m_nAgentMID = mediaAgent.m_nAgentMID;
            mediaAgent.m_bMetadataAgent = true;

            ret = mediaAgent.Req_MetadataOpen(ref ReqObj);
            return ret;
        }

        /// <summary>
        /// Mirrors Res_MediaOpen: the agent is found by MID or INVALID_AGENT is answered, and the
        /// channel is appended once the agent has handled the answer. A failed non-live open is
        /// ended by handing the agent a METADATA_PLAYBACK_CLOSE built from the same MediaReq
        /// through its close-response handler.
        /// </summary>
        public int Res_MetadataOpen(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];

            MediaAgent mediaAgent = null;
            BaseUnit camChannel = m_DataCenter.GetChannel(MedReq.Uuid);

            if ((mediaAgent = GetMediaAgent(MedReq.m_nAgentMID)) == null)
            {
                ResObj.m_nResCode = RES_CODE.INVALID_AGENT;
                return m_ISysMan.OnResponseEx(ResObj);
            }

            mediaAgent.Res_MetadataOpen(ResObj); // response
            ResObj.m_lstData.Add(camChannel);

            if (mediaAgent.m_nStreamType != STREAM_TYPE.LIVE && ResObj.m_nResCode != RES_CODE.COMMON_SUCCESS)
            {
                RequestObj MedCloseObj = new RequestObj(REQ_TYPE.METADATA_PLAYBACK_CLOSE);
                MedCloseObj.m_nSeqID = CommUtil.GetNextSeqID();
                MedCloseObj.m_lstData.Add(MedReq);

                mediaAgent.Res_MetadataClose(MedCloseObj);
            }
            return 0;
        }

        /// <summary>
        /// Uses the same lookup as Req_MediaClose, but the media-ID-0 fallback covers only live and
        /// record streams. Any other metadata close must be found through its token media ID.
        /// </summary>
        public int Req_MetadataClose(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            MediaAgent mediaAgent = null;
            int ret = 0;

            if ((mediaAgent = GetMediaAgentWithMediaID(MedReq.m_nMediaID)) == null && MedReq.m_nMediaID == 0)
            {
                if (MedReq.m_nStreamType == STREAM_TYPE.LIVE)
                    mediaAgent = GetMediaAgentWithVideoProfile(MedReq.Uuid, MedReq.m_nProfile, STREAM_TYPE.LIVE, MedReq.m_nPtclType);
                else if (MedReq.m_nStreamType == STREAM_TYPE.RECORD)
                    mediaAgent = GetMediaAgentWithVideoProfile(MedReq.Uuid, MedReq.m_nProfile, STREAM_TYPE.RECORD, MedReq.m_nPtclType, ReqObj.m_nSessID);
            }

            if (mediaAgent == null)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_AGENT;
                LogManager.OutputDebugString(1, (object)this,
                    string.Format("[ERROR] MediaProvider.Req_MetadataClose() MediaAgent == null UUID({0}), MID({1})", MedReq.Uuid, MedReq.m_nMediaID));
                return m_ISysMan.OnResponseEx(ReqObj);
            }

            MedReq.m_nProfile = mediaAgent.m_nVideoProfile;

            ret = mediaAgent.Req_MetadataClose(ReqObj);

            return ret;
        }

        /// <summary>
        /// Non-live metadata agents are removed after their close answer. Unlike Res_MediaClose, no
        /// reopen is tried here.
        /// </summary>
        public int Res_MetadataClose(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
            MediaAgent mediaAgent = null;
            int ret = 0;

            if ((mediaAgent = GetMediaAgent(MedReq.m_nAgentMID)) == null)
                return m_ISysMan.OnResponseEx(ResObj);

            ret = mediaAgent.Res_MetadataClose(ResObj);

            if (mediaAgent.m_nStreamType != STREAM_TYPE.LIVE)
            {
                DeleteMediaAgent(MedReq.m_nAgentMID, false);
            }
            return ret;
        }
        #endregion


        // Media Control
        public int Req_MediaControl(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaCtrl MediaCtrl = (MediaCtrl)ReqObj.m_lstData[0];

            MediaAgent mediaAgent = null;
            int ret = 0;

            // Control requests are routed by token media ID. An unknown ID returns -1 and no
            // response is sent.
            if ((mediaAgent = GetMediaAgentWithMediaID(MediaCtrl.m_nMediaID)) == null)
                return -1;
            
            ret = mediaAgent.Req_MediaControl(ReqObj);

            return ret;
        }

        /// <summary>
        /// The answer is matched through GetMediaAgent, which keys by agent MID, using the
        /// control's media ID as that key. A miss returns -1 and nothing is answered.
        /// </summary>
        public int Res_MediaControl(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
                return -1;

            MediaCtrl MediaCtrl = (MediaCtrl)ResObj.m_lstData[0];

            MediaAgent mediaAgent = null;

            if ((mediaAgent = GetMediaAgent(MediaCtrl.m_nMediaID)) == null)
                return -1;

            mediaAgent.Res_MediaControl(ResObj);

            return 0;
        }

        // Handle Media Event
        public int Evt_MediaEvent(EventObj EvtObj)
        {
            // For media events, m_nParam carries the agent MID.
            MediaAgent mediaAgent = GetMediaAgent((uint)EvtObj.m_nParam);
            if (mediaAgent == null)
                return -1;

            // On connection loss a non-live agent drops all its tokens before handling the event.
            // A live agent keeps them, so ChangeMediaStatus can reopen it for those clients when
            // the device connects again.
            if (EvtObj.m_nCommand == EVENT_TYPE.SYSTEM_CONNECT_LOST && mediaAgent.m_nStreamType != STREAM_TYPE.LIVE)
            {
                mediaAgent.DeleteAllMediaToken();
            }

            return mediaAgent.Evt_MediaEvent(EvtObj);
        }

        public int Evt_MulticastInfo(EventObj EvtObj)
        {
            MediaAgent mediaAgent = GetMediaAgent((uint)EvtObj.m_nParam);
            if (mediaAgent == null)
                return -1;

            // The event's first item is the multicast info. It is stamped with the agent's camera
            // and device UUIDs, and its address and ports are stored on the agent. The event then
            // goes only to the RECORD manager.
            MulticastInfo multicastInfo = (MulticastInfo)EvtObj.m_lstData[0];
            multicastInfo.Uuid      = mediaAgent.m_CamUuid;
            multicastInfo.ParentUuid = mediaAgent.m_DeviceUuid;

            mediaAgent.m_strMulticastIP     = multicastInfo.m_strMulticastIP;
            mediaAgent.m_nMulticastPort     = multicastInfo.m_nMulticastPort;
            mediaAgent.m_nMulticastPort2    = multicastInfo.m_nMulticastPort2;

            return m_ISysMan.OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.RECORD });
        }

        // event signal 처리
        public int Evt_DeviceConnect(EventObj EvtObj)
        {
            // Connect and disconnect both pass the event's unit list to ChangeMediaStatus; the
            // return value is always 0.
            ChangeMediaStatus(EvtObj.m_lstData, EVENT_TYPE.UNIT_EVENT_CONNECTED);
            return 0;
        }

        public int Evt_DeviceDisConnect(EventObj EvtObj)
        {
            ChangeMediaStatus(EvtObj.m_lstData, EVENT_TYPE.UNIT_EVENT_DISCONNECTED);
            return 0;
        }

        // Parameter Changed
        public int Evt_ChangedActivate(Guid uuid)
        {
            // Restarts every live agent of the camera that has clients. It sends the same STREAM
            // close as the reopen timer, so Res_MediaClose reopens the stream once the close
            // answer arrives.
            List<MediaAgent> lstAgent = GetMediaAgentWithCameraUuid(uuid);
            if (lstAgent != null)
            {
                foreach (MediaAgent mediaAgent in lstAgent)
                {
                    if (mediaAgent != null && mediaAgent.GetMediaTokenCount() > 0 && mediaAgent.m_nStreamType == STREAM_TYPE.LIVE)
                    {
                        RequestObj ReqObjOpen = new RequestObj(REQ_TYPE.MEDIA_CONTROL_CLOSE, SUB_REQ_TYPE.STREAM);
                        MediaReq MedReqOpen = new MediaReq();
                        MedReqOpen.ParentUuid = mediaAgent.m_DeviceUuid;
                        MedReqOpen.Uuid = mediaAgent.m_CamUuid;
                        MedReqOpen.m_nProfile = mediaAgent.m_nVideoProfile;
                        MedReqOpen.m_nAgentMID = mediaAgent.m_nAgentMID;
                        MedReqOpen.m_nStreamType = mediaAgent.m_nStreamType;
                        MedReqOpen.m_nPtclType = mediaAgent.m_nPtclType;
                        ReqObjOpen.m_nSeqID = CommUtil.GetNextSeqID();
                        ReqObjOpen.m_nParam = 1;
                        ReqObjOpen.m_lstData.Add(MedReqOpen);

                        mediaAgent.Req_MediaClose(ReqObjOpen, true);
                    }
                }
            }

            return 0;
        }

        public int Evt_CodecChange(EventObj EvtObj)
        {
            // 채널에 대한 메타데이터나 오디오 오픈.
            BaseUnit unit = m_DataCenter.GetChannel(EvtObj.m_Uuid);
            // When the channel is known, sends an AUTH_GET_DEVICE_SVR_IP request carrying that
            // channel to STREAM_IN; an unknown channel is ignored. Clearing the list first makes
            // the unit the only data item.
            if (unit != null)
            {
                RequestObj ReqObj_ = new RequestObj(REQ_TYPE.AUTH_GET_DEVICE_SVR_IP);
                ReqObj_.m_lstData.Clear();
                ReqObj_.m_lstData.Add(unit);

                m_ISysMan.RequestEx(ref ReqObj_, MAN_TYPE.STREAM_IN);
            }

            return 0;
        }

        /// <summary>
        /// For each VA metadata item on a camera channel, media ID 0 selects all live RTP_SRTP
        /// agents of that camera and a nonzero ID selects the agent with that agent MID. Items for
        /// unknown or non-camera channels are skipped, and 0 is always returned.
        /// </summary>
        public int OnMetaData(EventObj EvtObj)
        {
            MediaAgent mediaAgent = null;
            // The foreach casts each list element to VAMMetaInfo, so an element of any other type
            // throws InvalidCastException.
            foreach (VAMMetaInfo vam in EvtObj.m_lstData)
            {
                BaseUnit unit = m_DataCenter.GetChannel(vam.Uuid);
                if (unit != null && unit.ChannelType == CHANNEL_TYPE.CAMERA)
                {
                    if (vam.m_nMediaID == 0)
                    {
                        List<MediaAgent> mediaAgentList = GetMediaAgentWithVideoProfile(unit.Uuid, STREAM_TYPE.LIVE, MEDIA_PROTOCOL_TYPE.RTP_SRTP);
                        if (mediaAgentList != null && mediaAgentList.Count > 0)
                        {
                            foreach (MediaAgent mediaList in mediaAgentList)
                            {
                                lock (mediaList)
                                {
                                }
                            }
                        }
                    }
                    else if ((mediaAgent = GetMediaAgent(vam.m_nMediaID)) != null)
                    {
                        lock (mediaAgent)
                        {
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Forwards record-stream VA metadata to the RECORD manager after adding the session ID of
        /// every token on the agent, so the event names each session using the recording. Unknown
        /// agents and non-record agents return -1 and nothing is forwarded.
        /// </summary>
        public int Evt_IVMetaData2(EventObj EvtObj)
        {
            VAMMetaInfo vam = (VAMMetaInfo)EvtObj.m_lstData[0];
            MediaAgent mediaAgent = null;
            if ((mediaAgent = GetMediaAgent(vam.m_nMediaID)) == null)
                return -1;

            if (mediaAgent.m_nStreamType != STREAM_TYPE.RECORD)
                return -1;

            lock (mediaAgent.m_lstToken)
            {
                foreach (MediaToken token in mediaAgent.m_lstToken)
                {
                    vam.m_lstSessID.Add(token.m_nSessID);
                }
            }

            return m_ISysMan.OnEventEx(EvtObj, new List<MAN_TYPE>() { MAN_TYPE.RECORD });
        }

        // Device Connect/Disconnect
        public int ChangeMediaStatus(List<BaseObj> lstUnit, EVENT_TYPE nEvtType)
        {
            // For each camera channel in the list, only live agents are touched. On connect, an
            // agent that still has tokens is reopened with MEDIA_CONTROL/STREAM_FORCE. On
            // disconnect or auth failure, an agent that reports its media open is force-closed.
            // Both requests use a MediaReq rebuilt from the agent's own fields.
            List<MediaAgent> lstMediaAgent;
            foreach (BaseObj baseObj in lstUnit)
            {
                // DataType is checked before the cast to BaseChannel, and ChannelType CAMERA
                // before the cast to Camera, so other items pass by without a cast error.
                if (baseObj.DataType == DATA_TYPE.CHANNEL && ((BaseChannel)baseObj).ChannelType == CHANNEL_TYPE.CAMERA)
                {
                    lstMediaAgent = GetMediaAgentWithCameraUuid(((Camera)baseObj).Uuid);
                    if (lstMediaAgent != null)
                    {
                        foreach (MediaAgent mediaAgent in lstMediaAgent)
                        {
                            // force resopen
                            if (mediaAgent.m_nStreamType == STREAM_TYPE.LIVE)
                            {
                                RequestObj reqObj = new RequestObj();
                                MediaReq MedReqOpen = new MediaReq();
                                MedReqOpen.ParentUuid = mediaAgent.m_DeviceUuid;
                                MedReqOpen.Uuid = mediaAgent.m_CamUuid;
                                MedReqOpen.m_nProfile = mediaAgent.m_nVideoProfile;
                                MedReqOpen.m_nAgentMID = mediaAgent.m_nAgentMID;
                                MedReqOpen.m_nStreamType = mediaAgent.m_nStreamType;
                                MedReqOpen.m_nPtclType = mediaAgent.m_nPtclType;
                                if (nEvtType == EVENT_TYPE.UNIT_EVENT_CONNECTED)
                                {
                                    // Tokens are what justify a reopen: an agent without clients
                                    // stays closed after the device reconnects.
                                    if (mediaAgent.m_lstToken.Count > 0)
                                    {
                                        reqObj.m_nCommand = REQ_TYPE.MEDIA_CONTROL;
                                        reqObj.m_nSubCommand = SUB_REQ_TYPE.STREAM_FORCE;
                                        reqObj.m_nSeqID = CommUtil.GetNextSeqID();
                                        reqObj.m_nParam = 1;
                                        reqObj.m_lstData.Add(MedReqOpen);
                                        mediaAgent.Req_MediaOpen(ref reqObj);
                                    }
                                }
                                else if (nEvtType == EVENT_TYPE.UNIT_EVENT_DISCONNECTED || nEvtType == EVENT_TYPE.UNIT_EVENT_AUTH_FAILED)
                                {
                                    // bMediaOpened keeps a close from being sent for a stream that
                                    // is not open.
                                    if (mediaAgent.bMediaOpened == true)
                                    {
                                        reqObj.m_nCommand = REQ_TYPE.MEDIA_CONTROL_CLOSE;
                                        reqObj.m_nSubCommand = SUB_REQ_TYPE.STREAM_FORCE;
                                        reqObj.m_nSeqID = CommUtil.GetNextSeqID();
                                        reqObj.m_nParam = 1;
                                        reqObj.m_lstData.Add(MedReqOpen);
                                        mediaAgent.Req_MediaClose(reqObj, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return 0;
        }

        // DeMux Response
        public int OnMedia(MediaObj MedObj)
        {
            // Media objects arrive here from Thread_MediaQueue or any other caller. If the first
            // frame is a VAM metadata frame, the object is not delivered: its timestamp and bytes
            // go into one new MetaInfo that is shared by every agent of the camera, and 0 is
            // returned. Anything else is routed by m_nMediaID as an agent MID, or INVALID_AGENT is
            // returned.
            if (MedObj.m_lstFrame.Count > 0 && MedObj.m_lstFrame[0].GetType() == typeof(MetaFrame) && 
                ((MetaFrame)MedObj.m_lstFrame[0]).m_nMetaType == METADATA_TYPE.VAM)
            {
                MetaFrame meta = (MetaFrame)MedObj.m_lstFrame[0];
                MetaInfo metaInfo = new MetaInfo();
                metaInfo.m_nTimeStamp = meta.m_nTimeStamp;
                metaInfo.m_btMetaData = meta.m_btFrame;
                // Taken on the same lock CreateMediaAgent holds while it adds agents.
                lock (m_MediaAgentCenter)
                {
                    List<MediaAgent> lstMediaAgent = GetMediaAgentWithCameraUuid(MedObj.m_Uuid);

                    if(lstMediaAgent != null)
                    {
                        foreach (MediaAgent agent in lstMediaAgent)
                        {
                            agent.m_MetaInfo = metaInfo;
                        }
                    }
                }
                return 0;
            }

            MediaAgent mediaAgent = null;

            if ((mediaAgent = GetMediaAgent(MedObj.m_nMediaID)) == null)
                return (int)RES_CODE.INVALID_AGENT;

            // For a non-metadata agent, meta info travels apart from frames. An object with no
            // frames but with meta info is parked on the agent. The next object that is not such a
            // carrier picks the parked value up and clears it, so each parked MetaInfo rides on
            // exactly one delivery. A newer parked value, or one set by the VAM branch above,
            // replaces an unused older one.
            if (mediaAgent.m_bMetadataAgent == false)
            {
                // 바로 위 OnMeta 함수에서 채널에 대한 VAM이 들어오면 여기서 처리.
                if (MedObj.m_lstFrame.Count == 0 && MedObj.m_MetaInfo != null)
                {
                    lock (m_setUseVAMeta)
                    {
                        // Agents flagged for VA metadata ignore these frame-less carriers and
                        // return 0; the VAM branch above still sets their m_MetaInfo.
                        if (mediaAgent.m_bUseVAmetadata)
                            return 0;
                    }
                    lock (mediaAgent)
                    {
                        mediaAgent.m_MetaInfo = MedObj.m_MetaInfo;
                    }
                    return 0;
                }
                else
                {
                    lock (mediaAgent)
                    {
                        if (mediaAgent.m_MetaInfo != null)
                        {
                            MedObj.m_MetaInfo = mediaAgent.m_MetaInfo;
                            mediaAgent.m_MetaInfo = null;
                        }
                    }
                }
            }
            // Stamped before delivery. OnTimer_MediaCheck measures staleness from this tick;
            // metadata agents are stamped too, although the timer skips them.
            mediaAgent.m_tLastMediaReceived = Win32API.GetTickCount();

            mediaAgent.OnMedia(MedObj);
            if (mediaAgent.m_bMetadataOpened && MedObj.m_nStreamType == STREAM_TYPE.RECORD)
            {
                foreach (BaseFrame frame in MedObj.m_lstFrame)
                {
                    if (frame.nMediaType == MEDIA_TYPE.VIDEO)
                    {
                        if (((VideoFrame)frame).m_nFrameType == FRAME_TYPE.I_FRAME)
                        {
                            VAMMetaSync sync = new VAMMetaSync();
                            sync.Uuid = MedObj.m_Uuid;
                            sync.m_nMediaID = MedObj.m_nMediaID;
                            sync.m_tRecTime = new DateTime(frame.m_tRecTime.wYear, frame.m_tRecTime.wMonth, frame.m_tRecTime.wDay, frame.m_tRecTime.wHour, frame.m_tRecTime.wMinute, frame.m_tRecTime.wSecond);
                            sync.m_nTimeStamp = frame.m_nTimeStamp;
                        }
                    }
                }
            }
            return 0;
        }

        // Agent with Token
        #region MEDIA AGENT

        private MediaAgent CreateMediaAgent(MediaReq MedReq, uint nAgentMID)
        {
            // Returns the agent a request should use. For LIVE, an existing agent with the same
            // camera, profile and protocol is shared; for RAWDATA or MULTICAST_UDP it takes the
            // request's multicast IP or port only where its own is still empty or 0. Otherwise a
            // new agent is registered, with RAWDATA always treated as LIVE. For example, a second
            // live RTP_SRTP open for the same camera and profile returns the first agent.
            BaseUnit camChannel = m_DataCenter.GetChannel(MedReq.Uuid);
            MediaAgent mediaAgent = null;
            if (MedReq.m_nStreamType == STREAM_TYPE.LIVE)
            {
                // The lookup and any multicast update happen under the registry lock. The
                // new-agent path below takes the lock again only around Add.
                lock (m_MediaAgentCenter)
                {
                    mediaAgent = GetMediaAgentWithVideoProfile(MedReq.Uuid, MedReq.m_nProfile, MedReq.m_nStreamType, MedReq.m_nPtclType);
                    if (mediaAgent != null)
                    {
                        // multicast일 경우 m_strMulticastIP 재설정
                        if (MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RAWDATA || MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.MULTICAST_UDP)
                        {
                            if (mediaAgent.m_strMulticastIP == "")
                            {
                                LogManager.OutputDebugString(String.Format("[ERROR] MediaProvider.CreateMediaAgent : Multicast IP Change [{0} -> {1}]",
                                   mediaAgent.m_strMulticastIP, MedReq.m_strMulticastIP));
                                mediaAgent.m_strMulticastIP = MedReq.m_strMulticastIP;
                            }
                            if (mediaAgent.m_nMulticastPort == 0)
                            {
                                LogManager.OutputDebugString(String.Format("[ERROR] MediaProvider.CreateMediaAgent : Multicast Port Change [{0} -> {1}]",
                                   mediaAgent.m_nMulticastPort, MedReq.m_nMulticastPort));
                                mediaAgent.m_nMulticastPort = MedReq.m_nMulticastPort;
                            }
                        }

                        return mediaAgent;
                    }
                }
            }

            // GetNextMediaID is passed in, giving the agent the same counter and collision check
            // the provider uses.
            mediaAgent = new MediaAgent(m_ISysMan, m_DataCenter, GetNextMediaID);
            mediaAgent.m_nStreamType = (MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RAWDATA ? STREAM_TYPE.LIVE : MedReq.m_nStreamType);
            mediaAgent.m_nPtclType = MedReq.m_nPtclType;
            mediaAgent.m_DeviceUuid = MedReq.ParentUuid;
            mediaAgent.m_CamUuid = MedReq.Uuid;
            mediaAgent.m_nVideoProfile = MedReq.m_nProfile;
            // nAgentMID is used when nonzero, so a RECORD open with media ID 42 gets MID 42; a 0
            // draws a fresh ID from GetNextMediaID.
            mediaAgent.m_nAgentMID = (nAgentMID != 0 ? nAgentMID : GetNextMediaID());

            mediaAgent.m_strMulticastIP = MedReq.m_strMulticastIP;
            mediaAgent.m_nMulticastPort = MedReq.m_nMulticastPort;

            lock (m_MediaAgentCenter)
            {
                m_MediaAgentCenter.Add(mediaAgent);
            }
            return mediaAgent;
        }

        // Stream
        public List<MediaAgent> GetMediaAgentWithVideoProfile(Guid camUuid, STREAM_TYPE nStreamType, MEDIA_PROTOCOL_TYPE nPtclType)
        {
            // Returns every agent of a camera with the given stream type and protocol, across all
            // profiles; OnMetaData uses it.
            return m_MediaAgentCenter.GetMediaAgent(camUuid, nStreamType, nPtclType);
        }

        public MediaAgent GetMediaAgentWithVideoProfile(Guid camUuid, uint nVideoProfile, STREAM_TYPE nStreamType, MEDIA_PROTOCOL_TYPE nPtclType)
        {
            // Single-agent lookup on the camera, profile, stream type and protocol key by which
            // CreateMediaAgent shares live agents.
            return m_MediaAgentCenter.GetMediaAgent(camUuid, nVideoProfile, nStreamType, nPtclType);
        }

        public MediaAgent GetMediaAgentWithVideoProfile(Guid camUuid, uint nVideoProfile, STREAM_TYPE nStreamType, MEDIA_PROTOCOL_TYPE nPtclType, uint nSessID)
        {
            // Adds the session ID to that key; the close paths use it for record streams.
            return m_MediaAgentCenter.GetMediaAgent(camUuid, nVideoProfile, nStreamType, nPtclType, nSessID);
        }

        public MediaAgent GetMediaAgent(uint nAgentMID)
        {
            // Direct lookup by agent MID, the registry key.
            return m_MediaAgentCenter.GetMediaAgent(nAgentMID);
        }

        private MediaAgent GetMediaAgentWithMediaID(uint nMediaID)
        {
            // Finds the agent holding a token with this media ID, unlike GetMediaAgent, which
            // matches agent MIDs.
            return m_MediaAgentCenter.GetMediaAgentTokenMid(nMediaID);
        }

        // Stream 기준은 camerauuid+stream+ProtocolType
        public List<MediaAgent> GetMediaAgentWithDeviceUuid(Guid deviceUuid)
        {
            // Every agent whose device UUID matches; used for device-wide talk clearing and
            // deletion.
            return m_MediaAgentCenter.GetMediaAgentDevUuid(deviceUuid);
        }

        public List<MediaAgent> GetMediaAgentWithCameraUuid(Guid cameraUuid)
        {
            // Every agent of one camera, whatever its profile, stream type or protocol.
            return m_MediaAgentCenter.GetMediaAgentCamUuid(cameraUuid);
        }

        private int DeleteMediaToken(uint nMediaID)
        {
            // Removes one token, found by media ID, from whichever agent holds it; returns -1 when
            // no agent does.
            MediaAgent mediaAgent = GetMediaAgentWithMediaID(nMediaID);
            if (mediaAgent == null)
                return -1;
            
            mediaAgent.DeleteMediaToken(nMediaID);

            return 0;
        }

        /// <summary>
        /// Unregisters an agent and closes its streams. The agent is fetched and then removed from
        /// the registry before anything else, so lookups stop finding it while it closes. Del runs
        /// even for an unknown MID, which then returns -1. If the agent reports its media open, an
        /// optional SYSTEM_CONNECT_LOST event goes to the agent and one close is sent per token.
        /// Finally, all tokens are dropped.
        /// </summary>
        private int DeleteMediaAgent(uint nAgentMID, bool bNotifyEvent)
        {
            MediaAgent mediaAgent = m_MediaAgentCenter.GetMediaAgent(nAgentMID);

            m_MediaAgentCenter.Del(nAgentMID);


            if (mediaAgent == null)
                return -1;

            if (mediaAgent.bMediaOpened == true)
            {
                if (bNotifyEvent)
                    mediaAgent.Evt_MediaEvent(EVENT_TYPE.SYSTEM_CONNECT_LOST);

                // Tokens are copied under the list lock and closed from the copy, so the lock is
                // not held while the closes run and the loop does not walk a list that may change.
                MediaToken[] mediaTokens = null;
                lock (mediaAgent.m_lstToken)
                {
                    mediaTokens = new MediaToken[mediaAgent.m_lstToken.Count];
                    mediaAgent.m_lstToken.CopyTo(mediaTokens);
                }

                foreach (MediaToken mediaToken in mediaTokens)
                {
                    RequestObj reqObj = new RequestObj();
                    MediaReq reqMedia = new MediaReq();

                    reqObj.m_nCommand = REQ_TYPE.MEDIA_CONTROL_CLOSE;
                    reqObj.m_nSeqID = CommUtil.GetNextSeqID();

                    // agent create정보
                    reqMedia.m_nPtclType   = mediaAgent.m_nPtclType;
                    reqMedia.m_nStreamType = mediaAgent.m_nStreamType;

                    // Each close carries the agent's creation key plus that token's media ID, so
                    // the agent can tell which client stream is being closed.
                    reqMedia.m_nAgentMID = mediaAgent.m_nAgentMID;
                    reqMedia.m_nMediaID = mediaToken.m_nMediaID;

                    // cam agent base create정보
                    reqMedia.ParentUuid = mediaAgent.m_DeviceUuid;
                    reqMedia.Uuid = mediaAgent.m_CamUuid;
                    reqMedia.m_nProfile = mediaAgent.m_nVideoProfile;

                    reqObj.m_lstData.Add(reqMedia);

                    mediaAgent.Req_MediaClose(reqObj);
                }
            }

            mediaAgent.DeleteAllMediaToken();

            return 0;
        }


        #endregion

        #region DELETE MEDIA AGENT
        /// <summary>
        /// Deletes each agent of the device in turn through DeleteMediaAgent and passes
        /// bNotifyEvent on; always returns 0.
        /// </summary>
        public int DeleteMediaAgentWithDeviceUuid(Guid deviceUuid, bool bNotifyEvent)
        {
            {
                List<MediaAgent> lstMediaAgent = m_MediaAgentCenter.GetMediaAgentDevUuid(deviceUuid);
                foreach (MediaAgent mediaAgent in lstMediaAgent)
                {
                    DeleteMediaAgent(mediaAgent.m_nAgentMID, bNotifyEvent);
                }
            }
            return 0;
        }

        public int DeleteMediaAgentWithCameraUuid(Guid cameraUuid, bool bNotifyEvent)
        {
            {
                // Same as the device version, but for one camera; a null list from the registry is
                // tolerated.
                List<MediaAgent> lstMedaiAgent = m_MediaAgentCenter.GetMediaAgentCamUuid(cameraUuid);
                if (lstMedaiAgent != null)
                {
                    foreach (MediaAgent mediaAgent in lstMedaiAgent)
                    {
                        DeleteMediaAgent(mediaAgent.m_nAgentMID, bNotifyEvent);
                    }
                }
            }
            return 0;
        }

        public void DeleteMediaAgentAll()
        {
            // Release uses this to tear down every agent without events. Entries that are null or
            // have MID 0 are skipped.
            List<MediaAgent> lstMediaAgent = m_MediaAgentCenter.GetMediaAgentAll();
            foreach (MediaAgent mediaAgent in lstMediaAgent)
            {
                if (mediaAgent != null && mediaAgent.m_nAgentMID != 0)
                    DeleteMediaAgent(mediaAgent.m_nAgentMID, false);
            }
        }
        #endregion

        #region UPDATE
        public void UpdateTranscoderSetting(MediaGateway mediaGateway)
        {
            // Copies the gateway's transcoder switch and its CPU and memory caps onto the agents
            // registered now. Agents created later do not get them from this method.
            List<MediaAgent> lstMediaAgent = m_MediaAgentCenter.GetMediaAgentAll();
            foreach(MediaAgent mediaAgent in lstMediaAgent)
            {
                mediaAgent.m_TranscoderOutParameter.m_bEnable = mediaGateway.m_bUseTranscoder;
                mediaAgent.m_TranscoderOutParameter.m_nMaxCpuUsage = mediaGateway.m_nMaxCpuUsage;
                mediaAgent.m_TranscoderOutParameter.m_nMaxMemoryUsage = mediaGateway.m_nMaxMemoryUsage;
            }
        }

        public void UpdateVaMapping(RequestObj ReqObj)
        {
        }
        #endregion
    }
}
