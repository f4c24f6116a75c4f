using System;
using CommonLib;
using CommonLib.IManager;

namespace DllSystemMan
{
    public delegate uint DeleGetNextMediaID();

    /// <summary>
    /// Hands encoded talk data, or a talk start, for one camera on towards its device.
    /// </summary>
    public delegate void Del_TalkMediaData(Guid camChannelUuid, Guid componentUuid, CODEC_TYPE nCodec,
        byte[] btFrameData, REQ_TYPE reqType, MEDIA_CONTROL mediaControl, CommonLib.Control.TalkInfo talkInfo);

    /// <summary>
    /// One viewer's share of a MediaAgent's stream: who asked for it and where its media goes.
    /// </summary>
    class MediaToken
    {
        public uint m_nMediaID;
        public uint m_nSessID;
        public MAN_TYPE m_nReqMan;
        public Guid m_DeviceUuid;
        public Guid m_CamUuid;
        public uint m_nVideoUID;
        public STREAM_TYPE m_nStreamType;
        public MEDIA_PROTOCOL_TYPE m_nPtclType;
        public TRANSCODER_PROFILE_TYPE m_TranscoderProfileType;
        public bool m_bListen;
        public bool m_bTalk;
        public DeleOnMedia D_OnMedia;

        /// <summary>
        /// Hands the media to the viewer's own delegate.
        /// </summary>
        public int OnMedia(MediaObj MedObj)
        {
            return D_OnMedia(MedObj);
        }
    }
}
