/*
 * Keeps the state of one camera stream that several viewers share. It holds one MediaToken per
 * viewer and routes the stream's open, close and control requests to the channel manager through
 * m_ISysMan. It also fans incoming media frames and stream events out to each viewer. m_lstToken
 * is both the viewer list and the lock that guards it and the m_bMediaOpened flag; Monitor is
 * reentrant, so helpers that lock it again may be called while it is held. A request opens the
 * stream (Req_MediaOpen or Req_MetadataOpen) and a success code seen by Res_MediaOpen releases the
 * control requests queued in m_qReqData. The close methods remove tokens, and only when none
 * remain (or on a forced close) is the upstream stream closed. Frames go through the optional
 * transcoder and dasher wrappers: OnMedia(MediaObj) takes raw frames, and the three-object OnMedia
 * takes the transcoder's output.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using DataCenterLib;
using CommonLib.IManager;
using CommonLib.Channels;
using LogLib;
using System.Threading;
using STATUS = CommonLib.ENTITY_STATUS;
using CAPABILITY = CommonLib.ENTITY_CAPABILITY;

namespace DllSystemMan
{
    /// <summary>
    /// 미디어를 관리하는 객체
    /// 여기서는 각각의 카메라에 대한 미디어를 세션별로 관리한다.
    /// 즉, 한개의 카메라에 대한 스트리밍의 개수를 알수 있음.
    /// (LIVE,PLAYBACK별로도 관리함, VIEW나 AI등은 따로이 관리하지 않음.)
    /// </summary>
    partial class MediaAgent : IComparable<MediaAgent>
    {
        /// <summary>
        /// Every request forwarded upstream, every response to a viewer, every event and every
        /// input-sink lookup in this class goes through this manager interface.
        /// </summary>
        IBaseMan m_ISysMan;

        /// <summary>
        /// The agent's multicast address and ports are copied onto multicast playback requests and
        /// onto each media object delivered to a token with a delegate; nothing in this class
        /// assigns them.
        /// </summary>
        public String m_strMulticastIP = "";
        public Guid m_CamUuid;
        public Guid m_DeviceUuid;
        public uint m_nVideoProfile;                    // media open시에 요청된 프로파일 번호  
        public List<MediaToken> m_lstToken = new List<MediaToken>();    // 요청단말에 대한 토큰 리스트이다.
        /// <summary>
        /// CompareTo orders agents by this value. Each open or close request gets this value
        /// written into it, and a multicast playback reopen with no viewers left replaces it with a
        /// fresh value from GetNextMediaID.
        /// </summary>
        public uint m_nAgentMID;                      // 시스템이 할당하는 유일한 미디어 아이디 (클라이언트에게 응답도 할 필요가 없는 정보임.)
        public STREAM_TYPE m_nStreamType;             // 스트림 타입 (LIVE, PLAYBACK)
        public MEDIA_PROTOCOL_TYPE m_nPtclType;          // 미디어 프로토콜 타입 (TCP,UDP등)
        /// <summary>
        /// Most writes happen under the m_lstToken lock. The open paths test this flag together
        /// with the token count: a closed flag or an empty list means the next open is the first
        /// one and goes upstream, otherwise the viewer joins the running stream.
        /// </summary>
        public bool m_bMediaOpened = false;
        public bool m_bMetadataOpened = false;

        private DataCenterLib.MGDataCenter m_DataCenter = null;
        private DeleGetNextMediaID GetNextMediaID = null;

        /// <summary>
        /// Holds a Win32API.GetTickCount value stamped when a playback open starts the stream. Zero
        /// means no such open has happened yet, and the multicast playback open uses that to decide
        /// whether to draw a new agent media ID.
        /// </summary>
        public uint m_tLastMediaReceived = 0;
        public ushort m_nMulticastPort = 0;
        public ushort m_nMulticastPort2 = 0;

        public CommonLib.Control.MetaInfo m_MetaInfo;

        /// <summary>
        /// Holds media control requests that arrive before a successful open response. The queue
        /// object is also the lock for itself and for the hand-off in Res_MediaOpen.
        /// </summary>
        private Queue<RequestObj> m_qReqData;
        /// <summary>
        /// The transcoder wrapper. It is built in the constructor, rebuilt by Req_MediaOpen if a
        /// close has destroyed it, and destroyed when the last token is removed in Req_MediaClose
        /// or in the finalizer. Its output comes back through the OnMedia delegate registered on
        /// it.
        /// </summary>
        public DllTranscoderWrapper.Wrapper m_Wrapper;
        public DllDasherWrapper.DasherWrapper m_DasherWrapper;
        /// <summary>
        /// The enable flag and the CPU and memory limits come from the media gateway in the
        /// constructor. The profile type is overwritten by every media open, so the latest request
        /// decides which profile frames are transcoded to.
        /// </summary>
        public TranscoderOutParameter m_TranscoderOutParameter = new TranscoderOutParameter();
        /// <summary>
        /// False until Res_MediaOpen sees a success code. While false, Req_MediaControl queues
        /// requests instead of handling them. It is reset when a close leaves no tokens.
        /// </summary>
        private bool m_bRecvOpenResponse = false;

        /// <summary>
        /// Recomputed on every media open: true only when config DASHER_OUTPUT is "Y" and the
        /// request is LIVE_MEDIA, so a later playback open on the same agent turns dasher output
        /// off again.
        /// </summary>
        public bool m_bDasherOutput = false;
        /// <summary>
        /// Recomputed on every media open from config USE_VA_METADATA, which defaults to "Y" when
        /// unset.
        /// </summary>
        public bool m_bUseVAmetadata = false;

        /// <summary>
        /// Chosen by the unicast playback open from the requested profile and stamped on every
        /// frame in OnMedia(MediaObj).
        /// </summary>
        public CAMERA_VIEW_MODE m_nViewMode = CAMERA_VIEW_MODE.DEFAULT;

        public bool m_bMetadataAgent = false;

        /// <summary>
        /// The constructor copies the transcoder enable flag and limits from the gateway record
        /// when one exists, then creates both wrappers and registers OnMedia on the transcoder.
        /// Without a gateway record the parameters keep whatever defaults TranscoderOutParameter
        /// has, and only a log line records it.
        /// </summary>
        public MediaAgent(IBaseMan ISysMan, MGDataCenter dc, DeleGetNextMediaID _GetNextMediaID)
        {
            m_ISysMan = ISysMan;
            m_DataCenter = dc;
            GetNextMediaID = _GetNextMediaID;

            // The queue has no initializer at its declaration, so it is created here before any
            // request can reach Req_MediaControl or Res_MediaOpen.
            if (m_qReqData == null)
            {
                m_qReqData = new Queue<RequestObj>();
            }
            
            MediaGateway gw = m_DataCenter.GetMediaGateway();
            if (gw != null)
            {
                m_TranscoderOutParameter.m_bEnable = gw.m_bUseTranscoder;
                m_TranscoderOutParameter.m_nMaxCpuUsage = gw.m_nMaxCpuUsage;
                m_TranscoderOutParameter.m_nMaxMemoryUsage = gw.m_nMaxMemoryUsage;
            }
            else
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("[ERROR] MediaAgent() : MediaGateway Info is null"));

            // Registering OnMedia right after construction routes the transcoder's encoded output
            // back into this agent's token fan-out.
            m_Wrapper = new DllTranscoderWrapper.Wrapper(true, 4);
            m_Wrapper.SetDeleOnMedia(OnMedia);

            m_DasherWrapper = new DllDasherWrapper.DasherWrapper();
        }

        /// <summary>
        /// The finalizer empties the token list under its own lock first, then destroys whichever
        /// wrappers a last close has not already destroyed and nulled.
        /// </summary>
        ~MediaAgent()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);//must no control delete, because process closing medias
                m_lstToken.Clear();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }

            if (m_Wrapper != null)
            {
                m_Wrapper.Destroy();
                m_Wrapper = null;
            }

            if (m_DasherWrapper != null)
            {
                m_DasherWrapper.Destroy();
                m_DasherWrapper = null;
            }

        }

        /// <summary>
        /// Orders agents by ascending m_nAgentMID. For example, this agent with ID 5 compared with
        /// one of ID 3 gives 1, and equal IDs give 0.
        /// </summary>
        public int CompareTo(MediaAgent agent)
        {

            if (agent.m_nAgentMID < m_nAgentMID)
            {
                return 1;
            }
            else if (agent.m_nAgentMID > m_nAgentMID)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }




        /*******************
         * 토큰 리스트 관리
         * *****************/

        /// <summary>
        /// 토큰을 추가하는 함수임.
        /// </summary>
        private int AddMediaToken(uint nSessID, MediaReq MedReq, MAN_TYPE nReqMan)
        {
            // Inserts or updates a viewer token keyed by media ID. If a token with the request's
            // media ID exists, its fields are overwritten in place. Otherwise a playback request
            // first drops every token of the same session, so a session keeps one playback stream;
            // for example, session 7 holding token 12 that opens playback 13 loses 12 and gains
            // 13. The lock is reentrant, so the nested GetMediaToken and
            // DeleteMediaTokenWithSessID calls run under the same hold. It always returns 0.
            MediaToken token;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                // The lookup is by media ID only. A second request with the same ID from another
                // session takes over the existing token, including its session ID.
                token = GetMediaToken(MedReq.m_nMediaID);// 기 요청된 media id
                if (token == null)
                {
                    if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK)
                    {
                        DeleteMediaTokenWithSessID(nSessID);
                    }
                    token = new MediaToken();
                }

                token.m_nSessID = nSessID;
                token.m_DeviceUuid = MedReq.ParentUuid;
                token.m_CamUuid = MedReq.Uuid;
                token.m_nVideoUID = MedReq.m_nProfile;
                token.m_nMediaID = MedReq.m_nMediaID;
                token.m_nStreamType = MedReq.m_nStreamType;
                token.m_nPtclType = MedReq.m_nPtclType;
                token.D_OnMedia = MedReq.D_OnMedia;
                token.m_nReqMan = nReqMan;
                token.m_TranscoderProfileType = MedReq.m_nTranscoderProfile;

                // A token found by the lookup is already in the list. This check keeps that reused
                // token from being added a second time.
                if (!m_lstToken.Contains(token))
                {
                    m_lstToken.Add(token);
                }

            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return 0;
        }

        /// <summary>
        /// Removes only the first token whose media ID matches and returns 0, or -1 when none
        /// matches. Returning right after Remove means the foreach never continues over the list it
        /// has just changed.
        /// </summary>
        public int DeleteMediaToken(uint nMediaID)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                foreach (MediaToken token in m_lstToken)
                {
                    if (token.m_nMediaID == nMediaID)
                    {
                        m_lstToken.Remove(token);
                        return 0;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return -1;
        }

        /// <summary>
        /// Matches on camera and requested profile (stored in m_nVideoUID by AddMediaToken),
        /// removes only the first match, and returns 0 or -1 like the media-ID overload.
        /// </summary>
        public int DeleteMediaToken(Guid uuid, uint nProfile)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                foreach (MediaToken token in m_lstToken)
                {
                    if (token.m_CamUuid == uuid && token.m_nVideoUID == nProfile)
                    {
                        m_lstToken.Remove(token);
                        return 0;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return -1;
        }

        /// <summary>
        /// Removes every token of the session. The loop runs from the end so that RemoveAt never
        /// shifts an element that has not been visited yet. It returns 0 whether or not anything
        /// was removed.
        /// </summary>
        public int DeleteMediaTokenWithSessID(uint nSessID)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);
                MediaToken token;

                for (int i = m_lstToken.Count - 1; i >= 0; i--)
                {
                    token = m_lstToken[i];
                    if (token.m_nSessID == nSessID)
                    {
                        m_lstToken.RemoveAt(i);
                    }
                }

            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return 0;
        }

        /// <summary>
        /// Clears the viewers and the opened flag under one lock hold, so other lock holders never
        /// see an opened stream with no tokens.
        /// </summary>
        public int DeleteAllMediaToken()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);
                m_bMediaOpened = false;
                m_lstToken.Clear();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return 0;
        }
        /// <summary>
        /// Returns the first token with the media ID, or null. The result is the token object held
        /// in the list, so setting a field on it (as Req_MediaControl does with m_bListen) changes
        /// that viewer's token.
        /// </summary>
        public MediaToken GetMediaToken(uint nMediaID)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                foreach (MediaToken token in m_lstToken)
                {
                    if (token.m_nMediaID == nMediaID)
                    {
                        return token;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return null;
        }

        /// <summary>
        /// Collects the session's tokens into a new list built under the lock. The list is empty
        /// when the session has none, and the tokens in it are the same objects held in m_lstToken.
        /// </summary>
        public List<MediaToken> GetMediaTokenBySessID(uint nSessID)
        {
            List<MediaToken> lstToken = new List<MediaToken>();

            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                foreach (MediaToken token in m_lstToken)
                {
                    if (token.m_nSessID == nSessID)
                    {
                        lstToken.Add(token);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return lstToken;
        }

        /// <summary>
        /// Reads the count without taking the lock. The close methods call it while they already
        /// hold m_lstToken, which keeps the value steady for their decision.
        /// </summary>
        public int GetMediaTokenCount()
        {
            return m_lstToken.Count;
        }

        /// <summary>
        /// True when any token carries the media ID. The test matches GetMediaToken's, but it
        /// yields a bool instead of the token.
        /// </summary>
        private bool IsValidMediaID(uint nMediaID)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                foreach (MediaToken token in m_lstToken)
                {
                    if (token.m_nMediaID == nMediaID)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }
            return false;
        }

        /// <summary>
        /// Read-only access to the opened flag for callers outside this class.
        /// </summary>
        public bool bMediaOpened
        {
            get { return this.m_bMediaOpened; }
        }

        /**************
         * Request 관련
         * ************/

        public int Req_MediaOpen(ref RequestObj ReqObj)
        {
            // Opens or joins the stream for one viewer. It refreshes the dasher and transcoder
            // settings, then branches on stream type: unicast playback, live-like types, playback
            // metadata and multicast playback. Each branch records a token and either answers the
            // viewer at once or forwards the request to a channel manager. Any nonzero result from
            // a forward is answered to the viewer at the end. Stream types outside these branches
            // return 0 with no token added.
            int nRet = 0;
            // A request without a MediaReq payload is rejected with -1 and no response is sent.
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];

            // Dasher output is live-only, so for every other stream type the flag is cleared even
            // if config enables it.
            if (SystemConfig.GetValue("DASHER_OUTPUT", "N") == "Y" && MedReq.m_nStreamType == STREAM_TYPE.LIVE_MEDIA)
            {
                m_bDasherOutput = true;
            }
            else
            {
                m_bDasherOutput = false;
            }
            if (CommonLib.SystemConfig.GetValue("USE_VA_METADATA", "Y") == "Y")
            {
                m_bUseVAmetadata = true;
            }
            else
            {
                m_bUseVAmetadata = false;
            }

            // The root directory prefix is set on each live open, and the dasher wrapper is
            // rebuilt here when an earlier last-viewer close destroyed it.
            if (m_bDasherOutput && MedReq.m_nStreamType == STREAM_TYPE.LIVE_MEDIA)
            {
                // 현재는 dasher를 음원 대관 전용으로만 사용, LIVE 만 지원 
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("[INFO] Req_MediaOpen() : Dasher Create"));

                string roorDirPrefix = SystemConfig.GetValue("DASHER_OUTPUT_DIR", "");
                if (m_DasherWrapper == null)
                {
                    m_DasherWrapper = new DllDasherWrapper.DasherWrapper();
                }
                m_DasherWrapper.SetRootDirPrefix(roorDirPrefix);
            }

            // The transcoder is involved only when the request names a profile other than UNKNOWN.
            // The license check runs on every open regardless.
            m_TranscoderOutParameter.m_ProfileType = MedReq.m_nTranscoderProfile;
            bool bLicense = LicenseHandler.CheckActivation(LICENSE_CAP.TRANSCODER);
            //트랜스코딩 장비 존재여부 판단
            if (m_TranscoderOutParameter.m_ProfileType != TRANSCODER_PROFILE_TYPE.UNKNOWN)
            {
                // All three must hold: a transcoder license, the gateway enabling it, and a live
                // stream. Otherwise the viewer gets RES_CODE_TRANSCODER_NOT_AVAILABLE at once, and
                // the method still goes on to the stream-type branches below.
                if (bLicense == true && m_TranscoderOutParameter.m_bEnable == true && MedReq.m_nStreamType == STREAM_TYPE.LIVE_MEDIA)
                {
                    if (m_Wrapper == null)
                    {
                        m_Wrapper = new DllTranscoderWrapper.Wrapper(true, 4);
                    }

                    bool ret = m_Wrapper.IsAvailable(m_TranscoderOutParameter.m_nMaxCpuUsage, m_TranscoderOutParameter.m_nMaxMemoryUsage);
                    if (!ret)
                    {
                        // The wrapper reported no capacity under the configured CPU and memory
                        // limits. The value 1 is left in m_nParam, and the later branches of this
                        // method cast m_nParam to a requester type when PeekLastManType is
                        // UNKNOWN.
                        ReqObj.m_nParam = 1;
                    }
                    else
                    {
                        // Registering again covers a wrapper just rebuilt above, which would
                        // otherwise have no output delegate.
                        m_Wrapper.SetDeleOnMedia(OnMedia);
                    }
                }
                else
                {
                    ReqObj.m_nResCode = RES_CODE.RES_CODE_TRANSCODER_NOT_AVAILABLE;
                    Res_MediaOpen(ReqObj);
                }
            }

            // Remembers which manager made the request before any branch below empties the
            // requester stack.
            MedReq.m_nFirstReqManType = ReqObj.PeekLastManType();
            // Unicast playback. Its multicast counterpart is handled in the last branch, which
            // uses a different manager and carries the agent's multicast address.
            if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK && MedReq.m_nPtclType != MEDIA_PROTOCOL_TYPE.MULTICAST)
            {
                //Media Request : 해당 카메라 Uuid도 포함 시킨다.
                BaseUnit camera = m_DataCenter.GetChannel(MedReq.Uuid);
                // An unknown channel or a non-camera channel returns RES_CODE_PARAM_ERROR
                // directly, with no token added and no response sent from here.
                if (camera == null || camera.ChannelType != CHANNEL_TYPE.CAMERA)
                {
                    return (int)RES_CODE.RES_CODE_PARAM_ERROR;
                }

                MAN_TYPE nReqMan = ReqObj.PeekLastManType();
                BaseUnit device = (BaseUnit)m_DataCenter.GetChannel(camera.ParentUuid);

                //profile에 따른 viewmode를 설정
                CameraEx cameraEx = (CameraEx)camera;
                // The view mode is recomputed only when the camera has profiles. For a camera with
                // none, m_nViewMode keeps its previous value.
                if (cameraEx.GetProfileCount() > 0)
                {
                    // Profile numbers count from 1: with 3 profiles, requests for 1 to 3 read that
                    // profile's info, while 0 or 4 fall back to DEFAULT. The codec test indexes
                    // m_nCurrentCodecID - 1, so codec IDs also count from 1, and a crop mode of 1
                    // on the current codec overrides the profile's own mode with E_ZOOM.
                    if (MedReq.m_nProfile != 0 && MedReq.m_nProfile <= cameraEx.GetProfileCount())
                    {
                        VideoProfileInfo info = cameraEx.GetVideoProfileInfo(MedReq.m_nProfile);
                        m_nViewMode = info.m_nCameraViewMode;
                        if (info.m_VideoGetInfo.m_lstCodecInfo.Count > 0 && info.m_VideoGetInfo.m_lstCodecInfo[info.m_VideoGetInfo.m_nCurrentCodecID - 1].m_nCropMode == 1)
                        {
                            m_nViewMode = CAMERA_VIEW_MODE.E_ZOOM;
                        }

                    }
                    else
                    {
                        m_nViewMode = CAMERA_VIEW_MODE.DEFAULT;
                    }
                }

                // The connection bit is tested on its own, so other status bits set at the same
                // time do not matter.
                if ((camera.Status & STATUS.CONNECTED) == STATUS.CONNECTED)
                {
                    // A closed flag or an empty list means no upstream stream is running, so this
                    // viewer starts one. Otherwise the else branch joins the viewer to the stream
                    // already running.
                    if (m_bMediaOpened == false || m_lstToken.Count == 0)
                    {
                        m_bMediaOpened = true;

                        // Reprocess and reconnect passes are re-sends of an open that already
                        // recorded its token, so only a fresh open adds one.
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                        {
                            AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan);
                        }

                        m_tLastMediaReceived = Win32API.GetTickCount();

                        // ResponseObj Mother & Children 을 공유해야 굳이 기기 오브젝트를 또 보낼 필요가 없음.
                        if ((camera.Capability & CAPABILITY.PLAYBACK) == CAPABILITY.PLAYBACK)
                        {
                            // PLAYBACK capability takes precedence over EVENT_PLAYBACK. A camera
                            // with neither leaves the result code as it was.
                            ReqObj.m_nResCode = RES_CODE.RES_CODE_PLAYBACK_STREAM_OPEN_SUCCESS;
                        }
                        else if ((camera.Capability & CAPABILITY.EVENT_PLAYBACK) == CAPABILITY.EVENT_PLAYBACK)
                        {
                            ReqObj.m_nResCode = RES_CODE.RES_CODE_PLAYBACK_EVENT_STREAM_OPEN_SUCCESS;
                        }

                        LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-1-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, nReqMan) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid));

                        // A known requester is answered before the upstream open completes. Its
                        // requester stack is then emptied, so the request forwarded below carries
                        // no requester back.
                        if (nReqMan != MAN_TYPE.UNKNOWN)
                        {
                            Res_MediaOpen(ReqObj);
                            ReqObj.m_stkReqMan.Clear();
                        }

                        // The request goes upstream marked as a reconnect. That is also the
                        // sub-command a later pass through this method sees, so that pass adds no
                        // token again.
                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SRT_OPEN_RECONNECT;
                        nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);


                    }
                    else
                    {
                        // Joining a running stream. The viewer is given the shared agent ID, and
                        // when the requester is UNKNOWN the token's requester is taken from
                        // m_nParam cast to MAN_TYPE.
                        MedReq.m_nAgentMID = m_nAgentMID;

                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                        {
                            AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan != MAN_TYPE.UNKNOWN ? nReqMan : (MAN_TYPE)ReqObj.m_nParam);
                        }

                        LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-2-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid));

                        // A fresh join is answered right away because the stream already flows. A
                        // reprocess or reconnect pass is sent on to the channel manager instead.
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                        {
                            Res_MediaOpen(ReqObj);
                        }
                        else
                        {
                            nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
                        }
                    }
                }
                else
                {
                    // With the camera disconnected, the token is still recorded for a fresh open,
                    // and the viewer gets RES_CODE_DISCONNETED_UNIT. Nothing is forwarded
                    // upstream.
                    if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                    {
                        AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan != MAN_TYPE.UNKNOWN ? nReqMan : (MAN_TYPE)ReqObj.m_nParam);
                    }
                    ReqObj.m_nResCode = RES_CODE.RES_CODE_DISCONNETED_UNIT;

                    LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-3-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},Res({3}),UUID({4}) ", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, ReqObj.m_nResCode, MedReq.Uuid));
                    Res_MediaOpen(ReqObj);
                }
            }

            else if (MedReq.m_nStreamType == STREAM_TYPE.LIVE_MEDIA
                || MedReq.m_nStreamType == STREAM_TYPE.FLASH_BACK
                || MedReq.m_nStreamType == STREAM_TYPE.PB_BACK
                || MedReq.m_nStreamType == STREAM_TYPE.LIVE_ANALYTICS_METADATA) //LIVE의 경우
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_lstToken, ref lockTaken);
                    // AddMediaToken locks the list again. The outer lock makes adding the token
                    // and setting the opened flag one step for other lock holders. A reopen sent
                    // from inside names no media ID and adds no token.
                    if (MedReq.m_nMediaID != 0)
                    {
                        AddMediaToken(ReqObj.m_nSessID, MedReq, ReqObj.PeekLastManType());
                    }
                    m_bMediaOpened = true;
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_lstToken);
                }

                // A reopen carries no time range; the log then shows an empty one.
                MediaReq.TimeInfo timeInfo = MedReq.m_lstTime.Count > 0 ? MedReq.m_lstTime[0] : new MediaReq.TimeInfo();
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-4-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3}),LocalStart({4}),LocalEnd({5})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid, timeInfo.m_tStart, timeInfo.m_tEnd));
                // The live-like branch does no connection check and sends no immediate answer; the
                // open goes straight to the channel manager, and a nonzero result is answered at
                // the end of the method.
                nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
            }
            else if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK_METADATA)
            {
                // Playback metadata always adds a token, with no sub-command filter, and marks the
                // stream opened under the same lock hold.
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_lstToken, ref lockTaken);
                    AddMediaToken(ReqObj.m_nSessID, MedReq, ReqObj.PeekLastManType());
                    m_bMediaOpened = true;
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_lstToken);
                }

                // The log reads m_lstTime[0], so this branch expects the request to carry at least
                // one time range.
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-5-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3}),LocalStart({4}),LocalEnd({5})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid, MedReq.m_lstTime[0].m_tStart, MedReq.m_lstTime[0].m_tEnd));
                nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
            }
            else if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK && MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.MULTICAST)
            {
                //Media Request : 해당 카메라 Uuid도 포함 시킨다.
                BaseUnit camera = m_DataCenter.GetChannel(MedReq.Uuid);
                // Multicast playback shares the camera check of the unicast branch but forwards to
                // CHANNEL_MAN_SECONDARY. It also writes the agent's multicast address into the
                // request before any answer is built.
                if (camera == null || camera.ChannelType != CHANNEL_TYPE.CAMERA)
                {
                    return (int)RES_CODE.RES_CODE_PARAM_ERROR;
                }

                MAN_TYPE nReqMan = ReqObj.PeekLastManType();
                MedReq.m_strMulticastIP = m_strMulticastIP;
                MedReq.m_nMulticastPort = m_nMulticastPort;

                if ((camera.Status & STATUS.CONNECTED) == STATUS.CONNECTED)
                {
                    if (m_bMediaOpened == false || m_lstToken.Count == 0)
                    {
                        m_bMediaOpened = true;

                        // A fresh agent media ID is drawn only when no viewer remains and
                        // m_tLastMediaReceived is nonzero, meaning an earlier open on this agent
                        // stamped it. The very first open keeps the ID the agent already has.
                        if (m_lstToken.Count == 0 && m_tLastMediaReceived != 0)
                            m_nAgentMID = GetNextMediaID();
                        MedReq.m_nAgentMID = m_nAgentMID;

                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                        {
                            AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan);
                        }

                        m_tLastMediaReceived = Win32API.GetTickCount();

                        if ((camera.Capability & CAPABILITY.PLAYBACK) == CAPABILITY.PLAYBACK)
                        {
                            ReqObj.m_nResCode = RES_CODE.RES_CODE_PLAYBACK_STREAM_OPEN_SUCCESS;
                        }
                        else if ((camera.Capability & CAPABILITY.EVENT_PLAYBACK) == CAPABILITY.EVENT_PLAYBACK)
                        {
                            ReqObj.m_nResCode = RES_CODE.RES_CODE_PLAYBACK_EVENT_STREAM_OPEN_SUCCESS;
                        }

                        LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-1-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid));

                        if (nReqMan != MAN_TYPE.UNKNOWN)
                        {
                            Res_MediaOpen(ReqObj);
                            ReqObj.m_stkReqMan.Clear();
                        }

                        // Profile 0 turns the request into a SOLUTION_MEDIA start-camera-multicast
                        // command that carries the camera. It returns the forward's result
                        // directly, so the nonzero check at the end of the method does not run for
                        // it.
                        if (MedReq.m_nProfile == 0) // profile을 모를 경우 solution 으로
                        {
                            ReqObj.m_nCommand = REQ_TYPE.SOLUTION_MEDIA;
                            ReqObj.m_nSubCommand = CommonLib.SUB_REQ_TYPE.SRT_SOLUTION_START_CAMERA_MULTICAST;
                            ReqObj.m_lstData.Add(camera);
                            return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
                        }
                        else
                        {
                            // With a known profile, the parent device is appended and the open
                            // goes upstream as a reconnect through the secondary channel manager.
                            BaseUnit device = (BaseUnit)m_DataCenter.GetChannel(camera.ParentUuid);

                            ReqObj.m_nSubCommand = SUB_REQ_TYPE.SRT_OPEN_RECONNECT;
                            ReqObj.m_lstData.Add(device);
                            nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN_SECONDARY);
                        }
                    }
                    else
                    {
                        MedReq.m_nAgentMID = m_nAgentMID;
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                        {
                            AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan != MAN_TYPE.UNKNOWN ? nReqMan : (MAN_TYPE)ReqObj.m_nParam);
                        }

                        LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-2-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid));

                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                        {
                            // A viewer joining a running multicast stream is answered with the
                            // address and both ports, so it can subscribe without an upstream
                            // round trip.
                            MedReq.m_strMulticastIP = m_strMulticastIP;
                            MedReq.m_nMulticastPort = m_nMulticastPort;
                            MedReq.m_nMulticastPort2 = m_nMulticastPort2;
                            Res_MediaOpen(ReqObj);
                        }
                        else
                        {
                            nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN_SECONDARY);
                        }
                    }
                }
                else
                {
                    if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
                    {
                        AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan != MAN_TYPE.UNKNOWN ? nReqMan : (MAN_TYPE)ReqObj.m_nParam);
                    }
                    ReqObj.m_nResCode = RES_CODE.RES_CODE_DISCONNETED_UNIT;

                    LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-3-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},Res({3}),UUID({4}) ", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, ReqObj.m_nResCode, MedReq.Uuid));
                    Res_MediaOpen(ReqObj);
                }
            }
            // Any failure returned by a forward is reported to the viewer using the request as it
            // now stands, which may already carry a rewritten sub-command or an emptied requester
            // stack.
            if (nRet != 0)
            {
                Res_MediaOpen(ReqObj);
            }
            return nRet;
        }

        /// <summary>
        /// Answers the viewers. Once an open has succeeded, the control requests that waited for it
        /// are sent in their order.
        /// </summary>
        public int Res_MediaOpen(RequestObj ResObj)
        {
            // The response goes out first. Only then are the waiting control requests released, so
            // a viewer sees its open answered before its queued controls take effect.
            int nRet = m_ISysMan.OnResponseEx(ResObj);

            // Only these three codes release the queue. Any other code, including
            // RES_CODE_PLAYBACK_METADATA_STREAM_OPEN_SUCCESS, leaves the waiting requests queued.
            if (ResObj.m_nResCode == RES_CODE.COMMON_SUCCESS
                || ResObj.m_nResCode == RES_CODE.RES_CODE_PLAYBACK_STREAM_OPEN_SUCCESS
                || ResObj.m_nResCode == RES_CODE.RES_CODE_PLAYBACK_EVENT_STREAM_OPEN_SUCCESS)
            {
                List<RequestObj> lstWaitReq;
                // Setting the flag and draining under the queue lock, then replaying outside it,
                // keeps Req_MediaControl's enqueue from blocking during the replay. Because the
                // flag is now true, each replayed request is handled directly instead of being
                // queued again.
                lock (m_qReqData)
                {
                    m_bRecvOpenResponse = true;
                    lstWaitReq = new List<RequestObj>(m_qReqData);
                    m_qReqData.Clear();
                }

                foreach (RequestObj ReqObj in lstWaitReq)
                    Req_MediaControl(ReqObj);
            }

            return nRet;
        }

        /// <summary>
        /// Removes the closing viewer's token or tokens. When bRealClose is set or no token
        /// remains, it marks the stream closed, answers the requester and sends the close upstream;
        /// otherwise it only answers. Once the list is empty, the waiting control queue is cleared
        /// and both wrappers are destroyed, so the next open rebuilds them. After the payload check
        /// it returns 0.
        /// </summary>
        public int Req_MediaClose(RequestObj ReqObj, bool bRealClose = false)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            MAN_TYPE nReqMan = ReqObj.PeekLastManType();

            // The lock is held from token removal through the count check, so no open can add a
            // token between them. Each branch below releases it before calling out to other
            // managers.
            Monitor.Enter(m_lstToken);
            // Reprocess and reconnect closes leave the token list unchanged and only decide
            // whether to close upstream.
            if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_RECONNECT)
            {
                // For playback over these protocols, every token of the session is removed. A
                // session holding tokens 12 and 13 loses both, even when the close names only 12.
                if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK && (
                   MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.UDP ||
                   MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.MULTICAST ||
                   MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.TCP ||
                   MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.HTTP ||
                   MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.RTSP))
                {
                    DeleteMediaTokenWithSessID(ReqObj.m_nSessID);
                }
                else if (MedReq.m_nStreamType == STREAM_TYPE.LIVE_MEDIA && m_lstToken.Count > 1)
                {
                    //multiple 일경우 feed delete 보내기 위해
                    foreach (MediaToken token in m_lstToken)
                    {
                        // Each playback-metadata token riding on this live stream is told to
                        // close. The event's agent ID field is filled with the closing viewer's
                        // media ID, and its media ID with the metadata token's own ID.
                        if (token.m_nStreamType == STREAM_TYPE.PLAYBACK_METADATA)
                        {
                            EventObj mdEvt = new EventObj(EVENT_TYPE.EVENT_MEDIA_PLAY_CLOSE);
                            MediaReq mdReq = new MediaReq();
                            mdReq.Uuid = MedReq.Uuid;
                            mdReq.m_nAgentMID = MedReq.m_nMediaID;
                            mdReq.m_nMediaID = token.m_nMediaID;
                            mdEvt.m_lstData.Add(mdReq);

                            m_ISysMan.OnEventEx(mdEvt);
                        }
                    }

                    // Only the closing viewer's token goes; the others still share the stream.
                    DeleteMediaToken(MedReq.m_nMediaID);
                }
                else
                {
                    DeleteMediaToken(MedReq.m_nMediaID);
                }
            }
            // Stamped before any answer or forward, so both carry the shared stream's ID.
            MedReq.m_nAgentMID = m_nAgentMID;

            // With two viewers, the first close takes the else branch and only answers. The second
            // close finds a count of 0 and closes upstream.
            if (bRealClose || GetMediaTokenCount() == 0)
            {
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-5-1- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},ReadClose({3}),m_bMediaOpened({4}), UUID({5}))", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, bRealClose, m_bMediaOpened, MedReq.Uuid));
                m_bMediaOpened = false;

                Monitor.Exit(m_lstToken);

                // Multicast playback streams were opened through the secondary channel manager, so
                // they are closed through it too.
                bool isSecondaryChannelManRequest = false;
                if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK && MedReq.m_nPtclType == MEDIA_PROTOCOL_TYPE.MULTICAST)
                {
                    isSecondaryChannelManRequest = true;
                }

                if (nReqMan != MAN_TYPE.UNKNOWN)
                {
                    Res_MediaClose(ReqObj);
                }

                // The upstream close goes out on the object returned by Copy, with its requester
                // stack cleared, after the requester has already been answered from ReqObj.
                RequestObj copyObj = ReqObj.Copy();
                copyObj.m_stkReqMan.Clear();
                if (isSecondaryChannelManRequest)
                {
                    m_ISysMan.RequestEx(ref copyObj, MAN_TYPE.CHANNEL_MAN_SECONDARY);
                }
                else
                {
                    m_ISysMan.RequestEx(ref copyObj, MAN_TYPE.CHANNEL_MAN);
                }
            }
            else
            {
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-5-2- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},ReadClose({3}),m_bMediaOpened({4}), UUID({5}))", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, bRealClose, m_bMediaOpened, MedReq.Uuid));
                Monitor.Exit(m_lstToken);
                // Res_MediaClose removes by media ID again. When this close already removed that
                // token above, the second removal finds nothing and changes nothing.
                Res_MediaClose(ReqObj);
            }

            // This check runs outside the token lock, after the answers and forwards above.
            if (m_lstToken.Count == 0)
            {
                m_bRecvOpenResponse = false;
                Monitor.Enter(m_qReqData);
                m_qReqData.Clear();
                Monitor.Exit(m_qReqData);

                if (m_Wrapper != null)
                {
                    m_Wrapper.Destroy();
                    m_Wrapper = null;
                }

                if (m_DasherWrapper != null)
                {
                    m_DasherWrapper.Destroy();
                    m_DasherWrapper = null;
                }
            }

            return 0;
        }

        /// <summary>
        /// Logs, removes the token named by the response's media ID, and passes the response on. It
        /// reads m_lstData[0] without a count check, so callers must supply a MediaReq.
        /// </summary>
        public int Res_MediaClose(RequestObj ResObj)
        {
            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
            LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-8-1- [RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.PeekLastManType()) + string.Format(" : MID({0}/{1}) UUID({2}))", MedReq.m_nMediaID, MedReq.m_nAgentMID, MedReq.Uuid));
            DeleteMediaToken(MedReq.m_nMediaID);
            return m_ISysMan.OnResponseEx(ResObj);
        }

        /// <summary>
        /// The metadata counterpart of Req_MediaOpen. Playback requires an EVENT_SOURCE channel and
        /// uses the metadata reprocess and reconnect sub-commands; live and flash-back only add a
        /// token and forward. Other stream types return 0 with nothing done. A nonzero forward
        /// result is answered through Res_MetadataOpen.
        /// </summary>
        public int Req_MetadataOpen(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            int nRet = 0;
            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];

            if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK)
            {
                //Media Request : 해당 카메라 Uuid도 포함 시킨다.
                BaseUnit camera = m_DataCenter.GetChannel(MedReq.Uuid);
                if (camera == null || camera.ChannelType != CHANNEL_TYPE.EVENT_SOURCE)
                {
                    return (int)RES_CODE.RES_CODE_PARAM_ERROR;
                }

                MAN_TYPE nReqMan = ReqObj.PeekLastManType();

                if ((camera.Status & STATUS.CONNECTED) == STATUS.CONNECTED)
                {
                    // The first viewer starts the metadata stream, is answered at once when its
                    // requester is known, and the request is forwarded as
                    // SRT_OPEN_METADATA_RECONNECT. Later viewers join with the shared agent ID.
                    if (m_bMediaOpened == false || m_lstToken.Count == 0)
                    {
                        m_bMediaOpened = true;

                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT)
                        {
                            AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan);
                        }

                        m_tLastMediaReceived = Win32API.GetTickCount();

                        LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-1-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UID({3})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid));

                        if (nReqMan != MAN_TYPE.UNKNOWN)
                        {
                            Res_MetadataOpen(ReqObj);
                            ReqObj.m_stkReqMan.Clear();
                        }

                        ReqObj.m_nSubCommand = SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT;
                        nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
                    }
                    else
                    {
                        MedReq.m_nAgentMID = m_nAgentMID;
                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT)
                        {
                            AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan != MAN_TYPE.UNKNOWN ? nReqMan : (MAN_TYPE)ReqObj.m_nParam);
                        }

                        LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-2-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UUID({3})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid));

                        if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT)
                        {
                            Res_MetadataOpen(ReqObj);
                        }
                        else
                        {
                            nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
                        }
                    }
                }
                else
                {
                    if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT)
                    {
                        AddMediaToken(ReqObj.m_nSessID, MedReq, nReqMan != MAN_TYPE.UNKNOWN ? nReqMan : (MAN_TYPE)ReqObj.m_nParam);
                    }
                    ReqObj.m_nResCode = RES_CODE.RES_CODE_DISCONNETED_UNIT;

                    LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-3-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},Res({3}),UUID({4}) ", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, ReqObj.m_nResCode, MedReq.Uuid));
                    Res_MetadataOpen(ReqObj);
                }
            }

            else if (MedReq.m_nStreamType == STREAM_TYPE.LIVE_MEDIA || MedReq.m_nStreamType == STREAM_TYPE.FLASH_BACK) //LIVE의 경우
            {
                // The live metadata branch reads m_lstTime[0] in its log, so the request must
                // carry at least one time range.
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_lstToken, ref lockTaken);
                    AddMediaToken(ReqObj.m_nSessID, MedReq, ReqObj.PeekLastManType());
                    m_bMediaOpened = true;
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_lstToken);
                }

                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("5-4-- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2}),UID({3}),LocalStart({4}),LocalEnd({5})", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, MedReq.Uuid, MedReq.m_lstTime[0].m_tStart, MedReq.m_lstTime[0].m_tEnd));
                nRet = m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
            }

            if (nRet != 0)
            {
                Res_MetadataOpen(ReqObj);
            }
            return nRet;
        }

        /// <summary>
        /// Passes the response on in every case. Each success code, including the metadata one,
        /// leaves state unchanged, while any other code marks the stream closed under the token
        /// lock so the next open starts it again.
        /// </summary>
        public int Res_MetadataOpen(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count > 0)
            {
                MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
                // Plain RES_CODE_SUCCESS is logged at DEBUG level, and every other code at INFO.
                LogManager.OutputDebugString(ResObj.m_nResCode == RES_CODE.RES_CODE_SUCCESS ? (int)ServerLogLevel.DEBUG : (int)ServerLogLevel.INFO, this, string.Format("8-1-- [RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),UUID({2})", MedReq.m_nMediaID, MedReq.m_nAgentMID, MedReq.Uuid));
            }

            switch (ResObj.m_nResCode)
            {
                case RES_CODE.RES_CODE_SUCCESS:
                    break;
                case RES_CODE.RES_CODE_PLAYBACK_STREAM_OPEN_SUCCESS:
                    break;
                case RES_CODE.RES_CODE_PLAYBACK_EVENT_STREAM_OPEN_SUCCESS:
                    break;
                case RES_CODE.RES_CODE_PLAYBACK_METADATA_STREAM_OPEN_SUCCESS:
                    break;
                default:
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(m_lstToken, ref lockTaken);
                        m_bMediaOpened = false;
                    }
                    finally
                    {
                        if (lockTaken)
                            Monitor.Exit(m_lstToken);
                    }
                    break;
            }
            return m_ISysMan.OnResponseEx(ResObj);
        }

        /// <summary>
        /// The metadata counterpart of Req_MediaClose. Playback removes all of the session's
        /// tokens, and other types remove only the named one. It forwards ReqObj itself upstream
        /// and destroys no wrapper.
        /// </summary>
        public int Req_MetadataClose(RequestObj ReqObj, bool bRealClose = false)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            MAN_TYPE nReqMan = ReqObj.PeekLastManType();

            Monitor.Enter(m_lstToken);
            if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT)
            {
                if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK)
                {
                    DeleteMediaTokenWithSessID(ReqObj.m_nSessID);
                }
                else
                {
                    DeleteMediaToken(MedReq.m_nMediaID);
                }
            }
            MedReq.m_nAgentMID = m_nAgentMID;

            if (bRealClose || GetMediaTokenCount() == 0)
            {
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-5-1- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},ReadClose({3}),m_bMediaOpened({4}), UID({5}))", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, bRealClose, m_bMediaOpened, MedReq.Uuid));
                m_bMediaOpened = false;

                Monitor.Exit(m_lstToken);

                if (nReqMan != MAN_TYPE.UNKNOWN)
                {
                    Res_MetadataClose(ReqObj);
                }
                // Unlike the media close, the original request object goes upstream, still holding
                // whatever requester stack remains.
                m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
            }
            else
            {
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-5-2- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},ReadClose({3}),m_bMediaOpened({4}), UID({5}))", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, bRealClose, m_bMediaOpened, MedReq.Uuid));
                Monitor.Exit(m_lstToken);
                Res_MetadataClose(ReqObj);
            }

            return 0;
        }

        /// <summary>
        /// Runs the same steps as Req_MetadataClose on the request it is given. The bRealClose
        /// argument forces the upstream close even when tokens remain, and the one-argument
        /// Res_MetadataClose sends each answer.
        /// </summary>
        public int Res_MetadataClose(RequestObj ReqObj, bool bRealClose)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            MAN_TYPE nReqMan = ReqObj.PeekLastManType();

            Monitor.Enter(m_lstToken);
            if (ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_REPROCESS && ReqObj.m_nSubCommand != SUB_REQ_TYPE.SRT_OPEN_METADATA_RECONNECT)
            {
                if (MedReq.m_nStreamType == STREAM_TYPE.PLAYBACK)
                {
                    DeleteMediaTokenWithSessID(ReqObj.m_nSessID);
                }
                else
                {
                    DeleteMediaToken(MedReq.m_nMediaID);
                }
            }
            MedReq.m_nAgentMID = m_nAgentMID;

            if (bRealClose || GetMediaTokenCount() == 0)
            {
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-5-1- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},ReadClose({3}),m_bMediaOpened({4}), UID({5}))", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, bRealClose, m_bMediaOpened, MedReq.Uuid));
                m_bMediaOpened = false;

                Monitor.Exit(m_lstToken);

                if (nReqMan != MAN_TYPE.UNKNOWN)
                {
                    Res_MetadataClose(ReqObj);
                }
                m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
            }
            else
            {
                LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-5-2- [REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}/{1}),TOKEN_NUM({2},ReadClose({3}),m_bMediaOpened({4}), UID({5}))", MedReq.m_nMediaID, m_nAgentMID, m_lstToken.Count, bRealClose, m_bMediaOpened, MedReq.Uuid));
                Monitor.Exit(m_lstToken);
                Res_MetadataClose(ReqObj);
            }

            return 0;
        }

        /// <summary>
        /// Logs, removes the token named by the response's media ID, and passes the response on. It
        /// expects a MediaReq in m_lstData[0].
        /// </summary>
        public int Res_MetadataClose(RequestObj ResObj)
        {
            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
            LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("-8-1- [RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]", ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.PeekLastManType()) + string.Format(" : MID({0}/{1}) UID({2}))", MedReq.m_nMediaID, MedReq.m_nAgentMID, MedReq.Uuid));
            DeleteMediaToken(MedReq.m_nMediaID);
            return m_ISysMan.OnResponseEx(ResObj);
        }

        /// <summary>
        /// Counts the tokens whose m_bListen is set. Req_MediaControl calls it while already
        /// holding the list lock, which works because the lock is reentrant.
        /// </summary>
        public uint CheckListenTokenCount()
        {
            uint nTotalListern = 0;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                foreach (MediaToken token in m_lstToken)
                {
                    if (token.m_bListen == true)
                        nTotalListern++;
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }

            return nTotalListern;
        }

        /// <summary>
        /// Handles a viewer's media control. Until an open succeeds, requests are queued and 0 is
        /// returned. Afterwards, listen start and stop are counted per token, and only the first
        /// start or last stop goes upstream. Other controls are forwarded only for live tokens and
        /// otherwise end with 0. An unknown media ID returns -1.
        /// </summary>
        public int Req_MediaControl(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return -1;

            MediaCtrl MedCtrl = (MediaCtrl)ReqObj.m_lstData[0];
            // The flag is read without the queue lock. Queued requests are replayed by
            // Res_MediaOpen in arrival order once the open succeeds.
            if (m_bRecvOpenResponse == false)
            {

                Monitor.Enter(m_qReqData);
                m_qReqData.Enqueue(ReqObj);
                Monitor.Exit(m_qReqData);

                // A CTRL_NONE request is logged without a start time, while every other control
                // also logs m_tStart.
                if (MedCtrl.m_nControl == MEDIA_CONTROL.CTRL_NONE)
                {
                    LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("[ERROR] Req_MediaControl() : Not yet received media open response, Wait Request [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}))", MedCtrl.m_nMediaID, MedCtrl.Uuid, MedCtrl.m_nControl, MedCtrl.m_nSpeed));
                }
                else
                {
                    LogManager.OutputDebugString((int)ServerLogLevel.INFO, this, string.Format("[ERROR] Req_MediaControl() : Not yet received media open response, Wait Request [CMD({0}/{1}),SEQ({2}),SessID({3}),ReqMan({4})]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_nSessID, ReqObj.PeekLastManType()) + string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}),START({4})", MedCtrl.m_nMediaID, MedCtrl.Uuid, MedCtrl.m_nControl, MedCtrl.m_nSpeed, MedCtrl.m_tStart));
                }
                return 0;
            }

            MediaToken mediaToken = null;
            if (MedCtrl == null)
                return -1;

            mediaToken = GetMediaToken(MedCtrl.m_nMediaID);
            if (mediaToken == null)
                return -1;

            // The control takes the stream type of the viewer's own token, not the agent's.
            MedCtrl.m_nStreamType = mediaToken.m_nStreamType;

            if (MedCtrl.m_nControl == MEDIA_CONTROL.CTRL_LISTEN_START)
            {
                // Listen requests carry the agent's opened profile instead of the one in the
                // control.
                MedCtrl.m_nProfile = m_nVideoProfile;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_lstToken, ref lockTaken);
                    // The token is looked up again under the lock because a close on another
                    // thread may have removed it since the first lookup.
                    MediaToken webreqToken = GetMediaToken(MedCtrl.m_nMediaID);
                    if (webreqToken == null)
                    {
                        return -1;
                    }
                    // With two viewers, the first start raises the count to 1 and is forwarded,
                    // and the second start raises it to 2 and is not. The first stop leaves 1 and
                    // sends nothing, and the second stop reaches 0 and is forwarded.
                    webreqToken.m_bListen = true;
                    //처음 listen req일 경우에만 listen start 명령을 보냄
                    if (CheckListenTokenCount() == 1)
                    {
                        return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
                    }
                    return 0;
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_lstToken);
                }
            }
            else if (MedCtrl.m_nControl == MEDIA_CONTROL.CTRL_LISTEN_STOP)
            {
                MedCtrl.m_nProfile = m_nVideoProfile;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_lstToken, ref lockTaken);
                    MediaToken webreqToken = GetMediaToken(MedCtrl.m_nMediaID);
                    if (webreqToken == null)
                    {
                        return -1;
                    }
                    webreqToken.m_bListen = false;
                    if (CheckListenTokenCount() == 0)
                    {
                        return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
                    }
                    return 0;
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(m_lstToken);
                }
            }

            //기존 LIVE일 경우만 request를 보냄
            if (mediaToken != null && mediaToken.m_nStreamType == STREAM_TYPE.LIVE_MEDIA)
                return m_ISysMan.RequestEx(ref ReqObj, MAN_TYPE.CHANNEL_MAN);
            else
                return 0;

        }

        /// <summary>
        /// Passes the control response straight on to the viewer side.
        /// </summary>
        public int Res_MediaControl(RequestObj ResObj)
        {
            return m_ISysMan.OnResponseEx(ResObj);
        }

        /// <summary>
        /// Sends one copy of the event to each viewer's requesting manager, with the copy's
        /// m_nParam set to that viewer's media ID. For a playback agent, a play-end or play-error
        /// event also marks the stream closed. The tokens are snapshotted under the lock and the
        /// events sent outside it, so handlers may call back into the token methods.
        /// </summary>
        public int Evt_MediaEvent(EventObj EvtObj)
        {
            MediaToken[] tokenArray = null;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);

                if (m_nStreamType == STREAM_TYPE.PLAYBACK)
                {
                    if (EvtObj.m_nCommand == EVENT_TYPE.EVENT_MEDIA_PLAY_END || EvtObj.m_nCommand == EVENT_TYPE.EVENT_MEDIA_PLAY_ERROR)
                    {
                        m_bMediaOpened = false;
                    }
                }

                tokenArray = new MediaToken[m_lstToken.Count];
                m_lstToken.CopyTo(tokenArray);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }

            foreach (MediaToken token in tokenArray)
            {
                List<MAN_TYPE> RspMan = new List<MAN_TYPE>();
                EventObj EvtObjCopy = EvtObj.Copy();
                EvtObjCopy.m_nParam = (int)token.m_nMediaID;
                RspMan.Add(token.m_nReqMan);

                // A video control event is rebuilt for each viewer with that viewer's media ID.
                // The rebuilt control carries only the control code, camera ID and speed.
                if (EvtObj.m_nCommand == EVENT_TYPE.EVENT_VIDEO_CONTROL)
                {
                    MediaCtrl ctrltmp = (MediaCtrl)EvtObj.m_lstData[0];
                    MediaCtrl ctrl = new MediaCtrl();
                    ctrl.m_nControl = ctrltmp.m_nControl;
                    ctrl.Uuid = ctrltmp.Uuid;
                    ctrl.m_nMediaID = token.m_nMediaID;
                    ctrl.m_nSpeed = ctrltmp.m_nSpeed;

                    EvtObjCopy.m_lstData.Clear();
                    EvtObjCopy.m_lstData.Add(ctrl);
                }

                m_ISysMan.OnEventEx(EvtObjCopy, RspMan);
            }

            return 0;
        }

        /// <summary>
        /// Builds a new event of the given type for each viewer, carrying the agent's camera ID and
        /// the viewer's media ID, and sends it only to that viewer's requesting manager.
        /// </summary>
        public int Evt_MediaEvent(EVENT_TYPE nType)
        {
            MediaToken[] tokenArray = null;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);
                tokenArray = new MediaToken[m_lstToken.Count];
                m_lstToken.CopyTo(tokenArray);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);

            }

            foreach (MediaToken token in tokenArray)
            {
                List<MAN_TYPE> RspMan = new List<MAN_TYPE>();
                EventObj EvtObjCopy = new EventObj();
                EvtObjCopy.m_nCommand = nType;
                EvtObjCopy.m_Uuid = m_CamUuid;
                EvtObjCopy.m_nParam = (int)token.m_nMediaID;
                RspMan.Add(token.m_nReqMan);

                m_ISysMan.OnEventEx(EvtObjCopy, RspMan);
            }

            return 0;
        }

        /// <summary>
        /// Receives the transcoder's three encoded outputs and hands each viewer the one matching
        /// its transcoder profile. Tokens with no transcoder profile, with an unmatched protocol
        /// other than GB or MULTICAST, or with an UNKNOWN requester are skipped. The three objects
        /// are shared across viewers, so their media and session IDs are rewritten just before each
        /// delivery.
        /// </summary>
        public int OnMedia(MediaObj MedObjHigh, MediaObj MedObjMid, MediaObj MedObjLow)
        {
            CommonLib.IManager.IManInputSink InputMan = null;
            MAN_TYPE nManType = MAN_TYPE.UNKNOWN;

            MediaToken[] tokenArray = null;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);
                tokenArray = new MediaToken[m_lstToken.Count];
                m_lstToken.CopyTo(tokenArray);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }

            foreach (MediaToken token in tokenArray)
            {
                if (token.m_TranscoderProfileType == TRANSCODER_PROFILE_TYPE.UNKNOWN)
                {
                    continue;
                }

                if (token.m_nPtclType != m_nPtclType && token.m_nPtclType != MEDIA_PROTOCOL_TYPE.GB && token.m_nPtclType != MEDIA_PROTOCOL_TYPE.MULTICAST)
                {
                    continue;
                }
                if (token.m_nReqMan == MAN_TYPE.UNKNOWN)
                {
                    continue;
                }
                // Tokens with their own delegate also get the multicast address and port. Tokens
                // served through a manager sink get only the media and session IDs.
                if (token.D_OnMedia != null)
                {
                    switch (token.m_TranscoderProfileType)
                    {
                        case TRANSCODER_PROFILE_TYPE.HIGH:
                            MedObjHigh.m_nMediaID = token.m_nMediaID;
                            MedObjHigh.m_nSessID = token.m_nSessID;
                            MedObjHigh.m_nMulticastPort = m_nMulticastPort;
                            MedObjHigh.m_strMulticastIP = m_strMulticastIP;
                            token.OnMedia(MedObjHigh);
                            break;
                        case TRANSCODER_PROFILE_TYPE.MIDDLE:
                            MedObjMid.m_nMediaID = token.m_nMediaID;
                            MedObjMid.m_nSessID = token.m_nSessID;
                            MedObjMid.m_nMulticastPort = m_nMulticastPort;
                            MedObjMid.m_strMulticastIP = m_strMulticastIP;
                            token.OnMedia(MedObjMid);
                            break;
                        case TRANSCODER_PROFILE_TYPE.LOW:
                            MedObjLow.m_nMediaID = token.m_nMediaID;
                            MedObjLow.m_nSessID = token.m_nSessID;
                            MedObjLow.m_nMulticastPort = m_nMulticastPort;
                            MedObjLow.m_strMulticastIP = m_strMulticastIP;
                            token.OnMedia(MedObjLow);
                            break;
                    }
                }
                else
                {
                    // The sink is looked up again only when the requester changes from the
                    // previous token. Tokens A and B from manager X, then C from Y, cost two
                    // lookups. A missing sink resets the cached type so the next token tries
                    // again.
                    if (nManType != token.m_nReqMan)
                    {
                        InputMan = m_ISysMan.GetInputSink(token.m_nReqMan);
                        if (InputMan == null)
                        {
                            nManType = MAN_TYPE.UNKNOWN;
                            continue;
                        }
                        else
                            nManType = token.m_nReqMan;
                    }
                    switch (token.m_TranscoderProfileType)
                    {
                        case TRANSCODER_PROFILE_TYPE.HIGH:
                            MedObjHigh.m_nMediaID = token.m_nMediaID;
                            MedObjHigh.m_nSessID = token.m_nSessID;
                            InputMan.OnMedia(MedObjHigh);
                            break;
                        case TRANSCODER_PROFILE_TYPE.MIDDLE:
                            MedObjMid.m_nMediaID = token.m_nMediaID;
                            MedObjMid.m_nSessID = token.m_nSessID;
                            InputMan.OnMedia(MedObjMid);
                            break;
                        case TRANSCODER_PROFILE_TYPE.LOW:
                            MedObjLow.m_nMediaID = token.m_nMediaID;
                            MedObjLow.m_nSessID = token.m_nSessID;
                            InputMan.OnMedia(MedObjLow);
                            break;
                    }
                }
            }

            return 0;

        }

        /// <summary>
        /// Delivers one raw frame to every viewer whose protocol matches the agent's, is GB or
        /// MULTICAST, or, on a live agent, is a playback-metadata token. For each live viewer with
        /// a transcoder profile, the frame either passes through unchanged or is fed to the
        /// transcoder, whose output returns via the three-object OnMedia. The transcoder and the
        /// dasher each receive a frame at most once per call, however many viewers need it.
        /// </summary>
        public int OnMedia(MediaObj MedObj)
        {
            CommonLib.IManager.IManInputSink InputMan = null;
            MAN_TYPE nManType = MAN_TYPE.UNKNOWN;
            bool bTranscoded = false;
            bool bDashed = false;
            // The wrappers are read once: a last close on another thread may destroy and clear
            // the fields while this delivery runs.
            DllTranscoderWrapper.Wrapper wrapper = m_Wrapper;
            DllDasherWrapper.DasherWrapper dasherWrapper = m_DasherWrapper;
            MediaToken[] tokenArray = null;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_lstToken, ref lockTaken);
                tokenArray = new MediaToken[m_lstToken.Count];
                m_lstToken.CopyTo(tokenArray);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(m_lstToken);
            }

            // The view mode chosen at open is stamped on the frame once, before any viewer
            // receives it.
            MedObj.m_nViewMode = m_nViewMode;

            foreach (MediaToken token in tokenArray)
            {
                // && binds tighter than ||: the playback-metadata exception applies only on a live
                // agent, while a protocol match or GB or MULTICAST qualifies any token.
                if (m_nStreamType == STREAM_TYPE.LIVE_MEDIA && token.m_nStreamType == STREAM_TYPE.PLAYBACK_METADATA ||
                    token.m_nPtclType == m_nPtclType || token.m_nPtclType == MEDIA_PROTOCOL_TYPE.GB || token.m_nPtclType == MEDIA_PROTOCOL_TYPE.MULTICAST)
                {
                    if (token.m_nReqMan == MAN_TYPE.UNKNOWN)
                    {
                        continue;
                    }

                    if (token.D_OnMedia != null)
                    {
                        // The frame's stream type is switched to PLAYBACK_METADATA before it is
                        // delivered to a metadata token.
                        if (token.m_nStreamType == STREAM_TYPE.PLAYBACK_METADATA)
                        {
                            MedObj.m_nStreamType = STREAM_TYPE.PLAYBACK_METADATA;
                        }

                        MedObj.m_nMediaID = token.m_nMediaID;
                        MedObj.m_nSessID = token.m_nSessID;
                        MedObj.m_nMulticastPort = m_nMulticastPort;
                        MedObj.m_strMulticastIP = m_strMulticastIP;

                        // The transcoder path needs all of these: transcoding enabled, a wrapper
                        // present and not skipping, a live token, and a transcoder profile. Any
                        // other case delivers the original frame directly.
                        if (m_TranscoderOutParameter.m_bEnable == true 
                            && wrapper != null 
                            && wrapper.IsSkipTranscoding() == false 
                            && token.m_nStreamType == STREAM_TYPE.LIVE_MEDIA 
                            && token.m_TranscoderProfileType != TRANSCODER_PROFILE_TYPE.UNKNOWN)
                        {
                            // When IsUpscaleTranscoding returns true for the viewer's profile and
                            // this frame, the original frame goes straight to the viewer.
                            if (wrapper.IsUpscaleTranscoding(token.m_TranscoderProfileType, MedObj) == true)
                            {
                                token.OnMedia(MedObj);
                            }
                            else
                            {
                                // Only the first viewer needing transcoding feeds the wrapper.
                                // Every viewer then receives the transcoder output for its own
                                // profile, and the frame is encoded to the agent-wide profile type
                                // set by the last open.
                                if (!bTranscoded)
                                {
                                    SetAudioInfo(MedObj);
                                    wrapper.InputMedia(MedObj, m_TranscoderOutParameter.m_ProfileType);
                                    bTranscoded = true;
                                }
                            }
                        }
                        else
                        {
                            token.OnMedia(MedObj);
                        }

                        // The dasher gets each frame once, and only from the delegate-token path.
                        // A frame that reaches only sink-served viewers is not dashed.
                        if (m_bDasherOutput && dasherWrapper != null && !bDashed)
                        {
                            dasherWrapper.InputMedia(MedObj);
                            bDashed = true;
                        }
                    }
                    else
                    {
                        // Requester sinks are cached across consecutive tokens in the same way as
                        // in the three-object OnMedia.
                        if (nManType != token.m_nReqMan)
                        {
                            InputMan = m_ISysMan.GetInputSink(token.m_nReqMan);
                            if (InputMan == null)
                            {
                                nManType = MAN_TYPE.UNKNOWN;
                                continue;
                            }
                            else
                                nManType = token.m_nReqMan;
                        }
                        MedObj.m_nMediaID = token.m_nMediaID;
                        MedObj.m_nSessID = token.m_nSessID;

                        // Without transcoding settings, a wrapper or a profile, the viewer
                        // receives the original frame. With them, only a live token whose profile
                        // is not an upscale feeds the transcoder, and every other case delivers
                        // the original.
                        if (m_TranscoderOutParameter.m_bEnable == false
                            || wrapper == null
                            || token.m_TranscoderProfileType == TRANSCODER_PROFILE_TYPE.UNKNOWN)
                        {
                            InputMan.OnMedia(MedObj);
                        }
                        else
                        {
                            if (token.m_nStreamType == STREAM_TYPE.LIVE_MEDIA 
                                && wrapper.IsUpscaleTranscoding(token.m_TranscoderProfileType, MedObj) == false)
                            {
                                if (!bTranscoded)
                                {
                                    SetAudioInfo(MedObj);
                                    wrapper.InputMedia(MedObj, m_TranscoderOutParameter.m_ProfileType);
                                    bTranscoded = true;
                                }
                            }
                            else
                            {
                                InputMan.OnMedia(MedObj);
                            }
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Before a frame enters the transcoder, fills in bit depth, channel count and sampling
        /// rate for an audio frame whose codec does not carry them. A G.711 mu-law frame becomes
        /// 16-bit mono at 8000 Hz. The method reads m_lstFrame[0], so the frame list must not be
        /// empty. A first frame that is not audio, or a codec not listed here, is left unchanged.
        /// </summary>
        private void SetAudioInfo(MediaObj obj)
        {
            if (obj.m_lstFrame[0].nMediaType != MEDIA_TYPE.AUDIO)
            {//audio 가 존재하지 않을 경우 return
                return;
            }

            AudioFrame af = (AudioFrame)obj.m_lstFrame[0];
            switch (af.m_nCodecType)
            {
                case CODEC_TYPE.AUDIO_G711_MULAW:
                    af.m_nBits = 16;
                    af.m_nChannel = 1;
                    af.m_nSampling = 8000;
                    break;
                case CODEC_TYPE.AUDIO_AAC_PLUS:
                    af.m_nBits = 16;
                    af.m_nChannel = 1;
                    af.m_nSampling = 16000;
                    break;
                case CODEC_TYPE.AUDIO_G726_16:
                case CODEC_TYPE.AUDIO_G726_24:
                case CODEC_TYPE.AUDIO_G726_32:
                case CODEC_TYPE.AUDIO_ADPCM_DVI:
                case CODEC_TYPE.AUDIO_ADPCM_IMA:
                case CODEC_TYPE.AUDIO_ADPCM_MS:
                case CODEC_TYPE.AUDIO_G726_40:
                    af.m_nBits = 16;
                    af.m_nChannel = 1;
                    af.m_nSampling = 8000;
                    break;
                case CODEC_TYPE.AUDIO_PCM:
                    af.m_nBits = 16;
                    af.m_nChannel = 1;
                    af.m_nSampling = 16000;
                    break;
                case CODEC_TYPE.AUDIO_G722:
                    af.m_nBits = 16;
                    af.m_nChannel = 1;
                    af.m_nSampling = 16000;
                    break;
                case CODEC_TYPE.AUDIO_WAV:
                    af.m_nBits = 16;
                    af.m_nChannel = 1;
                    af.m_nSampling = 8000;
                    break;
                // ADTS keeps its own sampling value and only scales it by 1000, so 48 becomes
                // 48000. Bits and channels stay as received.
                case CODEC_TYPE.AUDIO_ADTS:
                    af.m_nSampling *= 1000;
                    break;
            }

            return;
        }
    }
}
