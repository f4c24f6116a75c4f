/*
 * Plain data containers with no behaviour: a MediaObj carries one stream's frames, each a
 * BaseFrame subclass (video, audio or metadata) with its own timing, and managers pass it through
 * IManInput.OnMedia and IManInputSink.OnMedia to their owners.
 */
using System;
using System.Collections.Generic;
using CommonLib.Control;

namespace CommonLib.IManager
{
    /// <summary>
    /// Media handed from manager to manager: the frames of one stream, or its metadata.
    /// </summary>
    public class MediaObj
    {
        public Guid m_Uuid;
        public uint m_nMediaID;
        public uint m_nScreenID;
        public uint m_nSessID;
        public STREAM_TYPE m_nStreamType;
        public CAMERA_VIEW_MODE m_nViewMode;
        public string m_strMulticastIP;
        public ushort m_nMulticastPort;
        /// <summary>
        /// Starts empty and holds BaseFrame subclasses, so a reader must check each frame's runtime
        /// type before using its fields.
        /// </summary>
        public List<BaseFrame> m_lstFrame = new List<BaseFrame>();
        public MetaInfo m_MetaInfo;
    }

    public class BaseFrame
    {
        public MEDIA_TYPE nMediaType;
        public uint m_nTimeStamp;
        public SYSTEM_TIME m_tRecTime;
    }

    public class VideoFrame : BaseFrame
    {
        public FRAME_TYPE m_nFrameType;
    }

    public class AudioFrame : BaseFrame
    {
        public CODEC_TYPE m_nCodecType;
        public int m_nBits;
        public int m_nChannel;
        public int m_nSampling;
    }

    public class MetaFrame : BaseFrame
    {
        public METADATA_TYPE m_nMetaType;
        public byte[] m_btFrame;
    }
}
