/*
 * Declares serializable data holders that carry codec and resolution settings, log records and log
 * searches, per-tile viewer state, login details, site and layout assignment commands, and small
 * request and setting objects. Most of the code is plain field storage. The logic is limited to
 * Copy methods built on MemberwiseClone, TileStatus.ResetMediaStatus, which clears tile state in
 * one of two modes, and the TileStatus PTZ properties derived from capability flags.
 * CodecInfo.Copy is the only copy that gives the clone its own lists. Every other Copy leaves any
 * reference-typed field shared between the original and the clone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using CommonLib.Json;
using CommonLib.Channels.Entities;
using Newtonsoft.Json;

namespace CommonLib.Control
{
	/// <summary>
	/// Codec configuration whose JSON key names come from the JsonProperty strings, not the field
	/// names. A field can be renamed without changing the serialized form, but editing an attribute
	/// string changes the key written and read.
	/// </summary>
	[Serializable]
	public class CodecInfo : BaseObj
    {
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CodecID")]
        public UInt16 m_nCodecID;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("ChangedType")]
        public VIDEO_CHANGE_TYPE m_ChangedType;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CodecType")]
        public CODEC_TYPE m_CodecType;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("QualityCount")]
        public UInt16 m_nQualityCount;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("QualityValue")]
        public UInt16 m_nQualityValue;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CompressCount")]
        public UInt16 m_nCompressCount;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CompressValue")]
        public UInt16 m_nCompressValue;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("FrameRateCount")]
        public UInt16 m_nFrameRateCount;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("FrameRateValue")]
        public UInt16 m_nFrameRateValue;
		/// <summary>
		/// Starts as an empty list so Copy can enumerate it without a null check; setting it to
		/// null before calling Copy makes Copy throw NullReferenceException.
		/// </summary>
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("FrameRateInfoList")]
        public List<UInt16> m_lstFrameRateInfo = new List<ushort>();
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("ResolutionCount")]
        public UInt16 m_nResolutionCount;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("ResolutionValue")]
        public UInt16 m_nResolutionValue;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("ResolutionInfoList")]
        public List<CameraResolution> m_lstResolutionInfo = new List<CameraResolution>();
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("BitrateControlCount")]
        public UInt16 m_nBitrateControlCount;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("BitrateControlValue")]
        public BITRATE_CONTROL_TYPE m_BitrateControlValue;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("BitrateValue")]
        public UInt32 m_nBitrateValue;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("GOPSizeMin")]
        public UInt16 m_nGOPSizeMin;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("GOPSizeMax")]
        public UInt16 m_nGOPSizeMax;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("GOPSizeValue")]
        public UInt16 m_nGOPSizeValue;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("ProfileMode")]
        public UInt32 m_ProfileMode;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("SensorResolutionWidth")]
        public UInt16 m_nSensorResolutionWidth = 0;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("SensorResolutionHeight")]
        public UInt16 m_nSensorResolutionHeight = 0;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CropMode")]
        public UInt16 m_nCropMode = 0;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CropX")]
        public UInt16 m_nCropX = 0;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CropY")]
        public UInt16 m_nCropY = 0;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CropWidth")]
        public UInt16 m_nCropWidth = 0;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("CropHeight")]
        public UInt16 m_nCropHeight = 0;

        public CodecInfo()
            : base()
        {
        }

        /// <summary>
        /// MemberwiseClone copies every value field and enum, but the clone would still point at
        /// this object's two lists, so both are rebuilt. Frame rates are UInt16 values, so copying
        /// the elements is enough. Resolutions are objects, so each one is cloned through
        /// CameraResolution.Copy. For example, with two resolutions, setting
        /// clone.m_lstResolutionInfo[0].m_nWidth leaves the original's first entry unchanged, and
        /// adding a frame rate to the clone leaves the original's list at its old count.
        /// </summary>
        public CodecInfo Copy()
        {
            CodecInfo ci = (CodecInfo)this.MemberwiseClone();
            List<UInt16> listFrameRate = new List<UInt16>();
            foreach (var info in this.m_lstFrameRateInfo)
            {
                listFrameRate.Add(info);
            }

            ci.m_lstFrameRateInfo = listFrameRate;

            List<CameraResolution> listResoultuion = new List<CameraResolution>();
            foreach (var info in this.m_lstResolutionInfo)
            {
                // A null entry in m_lstResolutionInfo would throw here, because Copy is called on
                // each element.
                listResoultuion.Add(info.Copy());
            }

            ci.m_lstResolutionInfo = listResoultuion;

            return ci;
        }
    }

	/// <summary>
	/// One selectable resolution with its frame-rate and bitrate limits. It serializes under the
	/// JsonProperty key names, like CodecInfo.
	/// </summary>
	[Serializable]
	public class CameraResolution : BaseObj
    {
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("Width")]
        public UInt16 m_nWidth;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("Height")]
        public UInt16 m_nHeight;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("MaxFramerate")]
        public UInt32 m_nMaxFramerate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("MinCBRBitrate")]
        public UInt32 m_nMinCBRBitrate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("MaxCBRBitrate")]
        public UInt32 m_nMaxCBRBitrate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("MinVBRBitrate")]
        public UInt32 m_nMinVBRBitrate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("MaxVBRBitrate")]
        public UInt32 m_nMaxVBRBitrate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("DefaultCBRBitrate")]
        public UInt32 m_nDefaultCBRBitrate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("DefaultVBRBitrate")]
        public UInt32 m_nDefaultVBRBitrate;
		[MessageDistributor(MessageType.CONFIG)]
		[JsonProperty("IsTruncated")]
        public UInt16 m_nIsTruncated;

        public CameraResolution()
            : base()
        {
        }

        /// <summary>
        /// Every field is a value type, so this shallow clone is already fully independent of the
        /// original.
        /// </summary>
        public CameraResolution Copy()
        {
            return (CameraResolution)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Log entry record. Its time fields default to the moment the instance is created: m_tTime and
    /// m_tConfirmTime in UTC, and m_tLocalTime in the machine's local time.
    /// </summary>
    [Serializable]
    public class Log : BaseCommand
    {
        public string m_nLogID = "";
        public UInt32 m_nSubLogType = 0;
        public Guid m_DeviceUuid = Guid.Empty;
        public Guid m_systemUuid = Guid.Empty;
        public string m_strName = "";
        public string m_strUser = "";
        public string m_strKeyword = "";
        public string m_strDescription = "";
        /// <summary>
        /// Each instance captures its own construction time, so a Log built and filled later keeps
        /// the earlier timestamp unless it is overwritten.
        /// </summary>
        public DateTime m_tTime = DateTime.UtcNow;
        public DateTime m_tLocalTime = DateTime.Now;
        public DateTime m_tConfirmTime = DateTime.UtcNow;
        public ulong m_nDeviceTime = 0;

        public LOG_TYPE m_nType = LOG_TYPE.NONE;
        public uint m_nKeyword = 0;
        public Guid m_nElementID = Guid.Empty;
        public string m_strLogMsg = "";
        public RES_CODE m_nResCode;

        public CONFIRM_STATUS m_nStatus;

        /// <summary>
        /// Exposed only through PlayTimeTick, which reads and writes it without any extra logic.
        /// </summary>
        private ulong playTimeTick = 0;
        /// <summary>
        /// Untyped object reference; Copy does not clone it, so the original and the copy refer to
        /// the same object.
        /// </summary>
        public object m_evtExtraInfo = null;
        public ulong m_nSourceType = 0;
        public int m_bCallbackLog = 0;

        public Log()
        {
        }

        public Log(LOG_TYPE nType)
        {
            m_nType = nType;
        }

        /// <summary>
        /// Shallow clone. The strings are immutable and the other fields are values, so only
        /// m_evtExtraInfo stays shared with the original.
        /// </summary>
        public Log Copy()
        {
            return (Log)this.MemberwiseClone();
        }

        public ulong PlayTimeTick
        {
            get { return playTimeTick; }
            set { playTimeTick = value; }
        }
    }

    /// <summary>
    /// Log search object that holds the criteria (log types, device lists, time range, keyword,
    /// user, paging start and count) in the same instance as lists of Log entries and per-type
    /// counts.
    /// </summary>
    [Serializable]
    public class LogQuery : BaseObj
    {
        /// <summary>
        /// Pairs a LOG_TYPE with two counters, both starting at zero.
        /// </summary>
        [Serializable]
        public class ResCount
        {
            public LOG_TYPE m_nType = LOG_TYPE.NONE;
            public UInt32 m_nCount = 0;
            public UInt32 m_nNewCount = 0;

            public ResCount()
            {
            }
        }

        /// <summary>
        /// Wraps a single LOG_TYPE. The parameterless constructor leaves it as NONE.
        /// </summary>
        public class LogTypeInfo
        {
            public LogTypeInfo(LOG_TYPE nType)
            {
                m_nType = nType;
            }

            public LogTypeInfo()
            {
            }

            public LOG_TYPE m_nType = LOG_TYPE.NONE;
        }

        public List<LogTypeInfo> m_lstEvtTypeInfo = new List<LogTypeInfo>();
        public List<Guid> m_lstDevUuid = new List<Guid>();
        public List<Guid> m_lstDevUuidforAllCh = new List<Guid>();
        public CONFIRM_STATUS m_nStatus;
        public CONFIRM_TIME_TYPE m_nTimeType = CONFIRM_TIME_TYPE.OCCUR;
        public string m_strKeyword = "";
        public string m_strUser = "";
        public bool m_bLocalTime = false; // 장비의 local time으로 요청할것인지, UTC time으로 요청할 것인지 결정.
        public DateTime m_tStart;  // 검색 시작 시간 (UTC)
        public DateTime m_tEnd;    // 검색 끝 시간 (UTC)
        public string m_nLogUID = "";
        public UInt32 m_nResStartIndex = 0;
        /// <summary>
        /// Signed 16-bit, so it cannot represent counts above 32767.
        /// </summary>
        public Int16 m_nResCount = 0;
        public List<ResCount> m_lstResCount = new List<ResCount>(); // Res for m_lstEvtTypeInf index
        public UInt32 m_nKeyword = 0;
        public List<Log> m_lstLog = new List<Log>();
        public bool m_bReport = false;
        public bool m_bHistory = false;
        public bool m_bLogBackup = false;
        public Guid m_nSMKey = Guid.Empty; // 다중서버 시스템 키
        public string m_strLogBackupFileName = "";
        public string m_strLogBackupFilePath = "";
        public string m_xmlBuffer = "";
        public string m_strResultEndTime = "";
        public UInt32 m_nTotalCount = 0;
        public UInt32 m_nSubType = 0;

        /// <summary>
        /// Shallow clone: every list field is shared, so adding a Log to copy.m_lstLog also adds it
        /// to the original's m_lstLog.
        /// </summary>
        public LogQuery Copy()
        {
            return (LogQuery)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class LogMenuItem: BaseObj
    {
        public List<string> m_lstDevUID = new List<string>();

        public LogMenuItem()
        {
        }

        /// <summary>
        /// Shallow clone that shares m_lstDevUID with the original, so changes to the list show in
        /// both objects.
        /// </summary>
        public LogMenuItem Copy()
        {
            return (LogMenuItem)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Six string fields with no initializers, so each is null until assigned. Copy shares the
    /// strings, which are immutable, so the clone behaves as an independent copy.
    /// </summary>
    [Serializable]
    public class RtspAuthority : BaseObj
    {
        public String command;
        public String nonce;
        public String uri;
        public String realm;
        public String username;
        public String response;

        public RtspAuthority()
        {
        }

        public RtspAuthority Copy()
        {
            return (RtspAuthority)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds only value types, so its Copy produces a fully independent object.
    /// </summary>
    [Serializable]
    public class RtspInfo : BaseObj
    {
        public UInt32 videoUID;
        public Guid cameraUuid;

        public RtspInfo()
        {
        }

        public RtspInfo Copy()
        {
            return (RtspInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Mutable state for one display tile: placement and visibility flags, the bound camera and
    /// stream, device capabilities, event indicators, playback and zoom state, and audio and talk
    /// settings. It has no Copy. ResetMediaStatus clears groups of these fields, and IsPtz and
    /// IsSwPtz compute PTZ availability from them.
    /// </summary>
    [Serializable]
    public class TileStatus
    {
        public UInt32 m_nTileID = 0;
        public int m_nDispLevel = 0;

        private String posName = String.Empty;

        public bool m_bOSD = true;
        public bool m_bLocated = false;
        public bool m_bVisible = false;
        public bool m_bFullScreen = false;
        public bool m_bSelect = false;
        public bool m_bPtzMenu = false;
        public bool m_bFlip = false;
		public bool m_bKeepAspectRatio = false;       // 원본 비율을 유지
        public bool m_bDeinterlacing = false;
        public bool m_bPTZautho = false;            // PTZ 권한
        public bool m_bFishEyeDewarpOn = false;     // FISH EYE DeWARP
        public bool m_bCrop = false;

        public Guid m_CamUuid = Guid.Empty;
        public UInt32 m_nProfileHigh = 0;
        public UInt32 m_nProfileLow = 0;
        public UInt32 m_nCurProfile = 0;

        public Guid m_DeviceUuid = Guid.Empty;
        public UInt32 m_nMediaID = 0;
        public STREAM_TYPE m_nStreamType = STREAM_TYPE.NONE;

        /// <summary>
        /// Defaults to 100, and a full ResetMediaStatus(false) restores it to 100.
        /// </summary>
        public int m_nVolume = 100;

        //property
        public int m_nImgWidth = 0;
        public int m_nImgHeight = 0;
        public ENTITY_CAPABILITY m_nUnitCapV2 = ENTITY_CAPABILITY.NONE;
        public PLAYBACK_CAP m_nPlayCapV2 = PLAYBACK_CAP.NONE;
        public PLAYBACK_SPEED_CAP m_nPlaySpeedCapV2 = PLAYBACK_SPEED_CAP.NONE;
        public PLAYBACK_SPEED_CAP m_nPlaySpeedSlowCapV2 = PLAYBACK_SPEED_CAP.NONE;
        public PTZ_CAP_TYPE m_nPtzCapV2 = PTZ_CAP_TYPE.NONE;
        public UInt32 m_nResolutionCap = 0;
        public UInt32 m_nFrameRateCap = 0;
        public UInt32 m_nQualityCap = 0;
        /// <summary>
        /// Brightness and contrast default to 50, and neither branch of ResetMediaStatus resets
        /// them.
        /// </summary>
        public int m_nBrightness = 50;
        public int m_nContrast = 50;

        public CODEC_TYPE m_nVideoCodec = CODEC_TYPE.NONE;

        public CODEC_TYPE m_nAudioCodec = CODEC_TYPE.NONE;

        //Talk Codec 정보
        public CODEC_TYPE m_nTalkCodec = CODEC_TYPE.NONE;
        public int m_nTalkSampleRate = 0;
        public Int16 m_nTalkBitsPerSample = 0;
        public Int16 m_nTalkChannel = 0;
        public Int32 m_nTalkFrameSize = 0;

        //media control
        public bool m_bMediaOpen = false;
        /// <summary>
        /// ResetMediaStatus(true) sets this flag and ResetMediaStatus(false) clears it.
        /// </summary>
        public bool m_bFakeMediaClosed = false; // 열린 상태인지. true면 connect 하면 media open
        public UInt32 m_tMediaOpenTick = 0;

        /// <summary>
        /// A fake reset sets it back to 1.0, but a full reset leaves it as it was.
        /// </summary>
        public float m_fDzRatio = 1.0f;     // Digital Zoom Ratio

        public bool m_bMediaRecved = false;

        public string m_strCamName = "";
        public string m_strCamName2 = "";
        public string m_strCamNameExt = "";
        public string m_strFileName = "";

        //Event Status
        public bool m_bConnect = false;
        public bool m_bDisable = false;
        public bool m_bCameraOff = false;
        public bool m_bCovert = false;
        public bool m_bMotion = false;
        public bool m_bAlarm = false;
        public bool m_bVideoLoss = false;
        public bool m_bPanoramaErr = false;
        public bool m_bPanoramaLayoutTile = false;  // is PanoramaLayoutTile
        public bool m_bDigitalSign = false;
        public bool m_bIV = false;
        public bool m_bVA = false;
        public bool m_bFog = false;
        public bool m_bNoData = false;
        public bool m_bNoRight = false;
        public bool m_bUserFull = false;
        public bool m_bExternalEvent = false;

        public EVENT_TYPE m_nEventStatus = EVENT_TYPE.NONE;

        public bool m_bRecord = false;
        public bool m_bRecordStopNotify = false;
        public bool m_bDeviceRecord = false;
        public bool m_bAudioDetect = false;
        public bool m_bATCEnable = false;
        public bool m_bLivePlayback = false;

        public bool m_bSpeaker = false;
        public bool m_bAudioReq = false;

        public bool m_bMic = false; // Mic Enable

        //User Interactive Status
        public bool m_bDigitalZoom = false;
        public bool m_bAreaZoom = false;
        public bool m_bRealSize = false;

        public bool m_bIVRuleInfo = false;
        public bool m_bMotionGrid = false;

        public int m_nPbSpeed = 0;
        public MEDIA_CONTROL m_nPbCtrl;

        public CAMERA_SUBTYPE m_nCameraType = CAMERA_SUBTYPE.NONE;
        public CAMERA_INSTALL_TYPE m_nInstType = CAMERA_INSTALL_TYPE.NONE;
        public CommonLib.Channels.CHANNEL_SUB_TYPE m_nChannelSubType;
        public PTZ_INSTALL_TYPE m_nPtzInstType = PTZ_INSTALL_TYPE.NONE;

        public UInt32 m_nLensType = 0;

        public bool m_bEventLineBlink = false;
        public bool m_bEventColorChanged = false;
        public Color m_color_EventColor = Color.Black;

        public String m_strPassword = "";

        /// <summary>
        /// Fixed at six entries. The full reset clears each entry in place instead of replacing the
        /// array, so any reference already held to it sees the cleared values.
        /// </summary>
        public bool[] m_lstAuxOnOff = new bool[6];

        public bool m_bSaveProfile = false;

        public TRANSCODER_PROFILE_TYPE m_nTranscoderProfile = TRANSCODER_PROFILE_TYPE.NONE;

        public ENTITY_CAPABILITY m_nProfileCap = ENTITY_CAPABILITY.NONE;
        public CAMERA_VIEW_MODE m_nCameraViewMode;
        public USER_CAP m_nUserCap = USER_CAP.NONE;
        public UInt32 m_nDewarpViewMode = 0;

        public int m_nOutWidth = 0;
        public int m_nOutHeight = 0;

		public int m_nDevideVideo = 1;  // 분할보기 큰 화면 출력 (일반 화면=1, 큰화면=2) , 기본값 일반화면(1)

		public int m_nTrackID = -1;		        // 3D Tracker에 의한 현재 선택된 TrackID, default -1, TrackID는 0 이상의 값

        public TileStatus()
        {
        }

        /// <summary>
        /// With bFake true, clears event flags, recording, playback speed and control, zoom, media
        /// ID, dewarp and crop, and sets m_bFakeMediaClosed. It keeps the camera identity, names,
        /// capabilities, m_bMediaOpen and m_bConnect, so the tile still knows which camera it
        /// shows. With bFake false, clears m_bFakeMediaClosed and wipes identity, stream,
        /// capabilities, connection and event flags, display options, volume, password and aux
        /// outputs. Neither branch touches placement fields such as m_nTileID, m_bVisible and
        /// m_bSelect, nor the codec and talk settings. Clearing m_bFishEyeDewarpOn in either branch
        /// can change IsPtz and IsSwPtz for fisheye channels.
        /// </summary>
        public void ResetMediaStatus(bool bFake)
        {
            if (bFake)
            {
                this.m_bFakeMediaClosed = true;
                this.m_bRecord = false;
                this.m_bDeviceRecord = false;
                this.m_bMotion = false;
                this.m_bAlarm = false;
                this.m_bVideoLoss = false;
                this.m_bPanoramaErr = false;
                this.m_bNoRight = false;
                this.m_bUserFull = false;
                this.m_bIV = false;
                this.m_bFog = false;
                this.m_bVA = false;
                this.m_nEventStatus = EVENT_TYPE.NONE;
                this.m_bAudioDetect = false;
                this.m_bATCEnable = false;
                this.m_bRecordStopNotify = false;
                this.m_nPbSpeed = 0;
                this.m_bRealSize = false;
                this.m_fDzRatio = 1.0f;
                this.m_bDigitalZoom = false;
                this.m_nPbCtrl = MEDIA_CONTROL.STOP;
                this.m_nMediaID = 0;
                this.m_bFishEyeDewarpOn = false;
                this.m_bCrop = false;
            }
            else
            {
                this.m_bFakeMediaClosed = false;

                this.m_strCamName = "";
                this.m_strCamName2 = "";
                this.m_strCamNameExt = "";
                this.m_strFileName = "";

                this.m_CamUuid = Guid.Empty;
                this.m_nProfileHigh = 0;
                this.m_nProfileLow = 0;
                this.m_nCurProfile = 0;

                this.m_DeviceUuid = Guid.Empty;
                this.m_nMediaID = 0;
                this.m_nStreamType = STREAM_TYPE.NONE;

                //property
                this.m_nImgWidth = 0;
                this.m_nImgHeight = 0;

                this.m_nOutWidth = 0;
                this.m_nOutHeight = 0;

                this.m_nUnitCapV2 = ENTITY_CAPABILITY.NONE;
                this.m_nPlayCapV2 = PLAYBACK_CAP.NONE;
                this.m_nPlaySpeedCapV2 = PLAYBACK_SPEED_CAP.NONE;
                this.m_nPtzCapV2 = PTZ_CAP_TYPE.NONE;
                this.m_nResolutionCap = 0;
                this.m_nFrameRateCap = 0;
                this.m_nQualityCap = 0;

                this.m_nTrackID = -1;

                //media control
                this.m_bMediaOpen = false;

                this.m_bConnect = false;
                this.m_bDisable = false;
                this.m_bCameraOff = false;
                this.m_bCovert = false;

                this.m_bRecord = false;
                this.m_bDeviceRecord = false;
                this.m_bMotion = false;
                this.m_bAlarm = false;
                this.m_bVideoLoss = false;
                this.m_bPanoramaErr = false;
                this.m_bNoData = false;
                this.m_bNoRight = false;
                this.m_bUserFull = false;
                this.m_bIV = false;
                this.m_bFog = false;
                this.m_bVA = false;
                this.m_bPTZautho = false;
                this.m_nEventStatus = EVENT_TYPE.NONE;
                this.m_bAudioDetect = false;
                this.m_bATCEnable = false;
                this.m_bRecordStopNotify = false;

                this.m_bSpeaker = false;
                this.m_bAudioReq = false;

                this.m_bMic = false;

                //User Interactive Status
                this.m_bDigitalZoom = false;
                this.m_bAreaZoom = false;
                this.m_bRealSize = false;

                this.m_bIVRuleInfo = false;
                this.m_bMotionGrid = false;
                this.m_bDeinterlacing = false;
                this.m_bFlip = false;
				this.m_bKeepAspectRatio = false;
                this.m_bFishEyeDewarpOn = false;
                this.m_bCrop = false;

                this.m_nPbSpeed = 0;
                this.m_nPbCtrl = MEDIA_CONTROL.STOP;

                this.m_nVolume = 100;

                this.m_nCameraType = CAMERA_SUBTYPE.NONE;
                // Sets the enum's zero value, which is also what a new TileStatus holds, because
                // this field has no initializer.
                this.m_nChannelSubType = default(CommonLib.Channels.CHANNEL_SUB_TYPE);
                this.m_nInstType = CAMERA_INSTALL_TYPE.NONE;

                this.m_nLensType = 0;
                this.m_bEventLineBlink = false;
                this.m_strPassword = "";

                this.m_bPanoramaLayoutTile = false;
                this.m_bDigitalSign = false;
                this.m_bSaveProfile = false;

                this.m_nTranscoderProfile = TRANSCODER_PROFILE_TYPE.NONE;

                this.m_nProfileCap = ENTITY_CAPABILITY.NONE;
                // Set explicitly to UNKNOWN, whereas a newly constructed TileStatus holds the
                // enum's zero value in this field.
                this.m_nCameraViewMode = CAMERA_VIEW_MODE.UNKNOWN;
                this.m_nUserCap = USER_CAP.NONE;
                this.m_nDewarpViewMode = 0;

                posName = String.Empty;

                for (int i = 0; i < this.m_lstAuxOnOff.Length; i++)
                {
                    this.m_lstAuxOnOff[i] = false;
                }
            }
        }

        public String PosName
        {
            get { return posName; }
            set { posName = value; }
        }

        /// <summary>
        /// True only when IsPtz holds and either the channel is CAMERA_IMMERVISION or fisheye
        /// dewarping is on. For example, a live mechanical PTZ camera of another subtype with
        /// dewarp off gives IsPtz true but IsSwPtz false. A fisheye channel with dewarp on and
        /// m_nDewarpViewMode 0 gives both true.
        /// </summary>
        public bool IsSwPtz
        {
            get
            {
                return IsPtz &&
					(this.m_nChannelSubType == CommonLib.Channels.CHANNEL_SUB_TYPE.CAMERA_IMMERVISION ||
                    this.m_bFishEyeDewarpOn);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this evaluates as two alternatives. The first
        /// is a live stream, the LIVE_PTZ user right, a subtype that is neither Immervision nor
        /// fisheye, PTZ_CONTROL capability, and at least one of pan, tilt or zoom. The second is an
        /// Immervision channel, or a fisheye channel with either dewarp on and m_nDewarpViewMode
        /// not equal to 2 or the DIGITAL_PTZ_PROFILE capability. The second alternative checks
        /// neither stream type nor user rights. For example, a fisheye channel with dewarp on, view
        /// mode 2 and no DIGITAL_PTZ_PROFILE yields false.
        /// </summary>
        public bool IsPtz
        {
            get
            {
                return m_nStreamType == STREAM_TYPE.LIVE
                    && (m_nUserCap & USER_CAP.LIVE_PTZ) == USER_CAP.LIVE_PTZ
                    && m_nChannelSubType != CommonLib.Channels.CHANNEL_SUB_TYPE.CAMERA_IMMERVISION
                    && m_nChannelSubType != CommonLib.Channels.CHANNEL_SUB_TYPE.CAMERA_FISHEYE
                    && (m_nUnitCapV2 & ENTITY_CAPABILITY.PTZ_CONTROL) == ENTITY_CAPABILITY.PTZ_CONTROL
                    && ((m_nPtzCapV2 & PTZ_CAP_TYPE.PAN) == PTZ_CAP_TYPE.PAN
                    || (m_nPtzCapV2 & PTZ_CAP_TYPE.TILT) == PTZ_CAP_TYPE.TILT
                    || (m_nPtzCapV2 & PTZ_CAP_TYPE.ZOOM) == PTZ_CAP_TYPE.ZOOM)
                    || (m_nChannelSubType == CommonLib.Channels.CHANNEL_SUB_TYPE.CAMERA_IMMERVISION || 
						(m_nChannelSubType == CommonLib.Channels.CHANNEL_SUB_TYPE.CAMERA_FISHEYE && (m_bFishEyeDewarpOn && m_nDewarpViewMode != 2
                    || (m_nProfileCap & ENTITY_CAPABILITY.DIGITAL_PTZ_PROFILE) == ENTITY_CAPABILITY.DIGITAL_PTZ_PROFILE)));
            }
        }
    }

    /// <summary>
    /// Login parameters. Every field is a value type or a string, so its shallow Copy behaves as an
    /// independent copy.
    /// </summary>
    [Serializable]
    public class LogInInfo : BaseObj
    {
        public String m_strID = "";
        public String m_strPassword = "";
        public String m_strAddress = "";
        public UInt32 m_nPort = 0;
        public UInt32 m_IsLocalAccess = 0;
        public UInt32 m_IsSaveID = 0;
        public UInt32 m_IsAutoLogIn = 0;
        public bool m_bMulticast = false;
        public Int32 m_nSMSelectedType = 0;    // -1: Default , 0: IP , 1: Server ID
        public bool m_bForceLogIn = false;
        public UInt32 m_nLockTime = 0;
        public UInt32 m_nLogInFailCnt = 0;
        public UInt32 m_nLicenseFeatureID = 0;

        public LogInInfo()
        {
        }

        public LogInInfo Copy()
        {
            return (LogInInfo)this.MemberwiseClone();
        }
	}

    /// <summary>
    /// Command that carries a list of channel nodes, each with its CHANNEL_TYPE, under
    /// ParentNodeGuid, plus an OPERATION. The constructor creates an empty ChannelNodeList so
    /// callers can add to it without a null check.
    /// </summary>
    [Serializable]
    public class SiteTableInfo : BaseCommand
    {
        /// <summary>
        /// Only three distinct values exist (0, 1, 2). OP_INSERT equals ADD, OP_DELETE and DEL_UNIT
        /// equal REMOVE, and OP_INIT equals UPDATE_ASSIGN. Enum.ToString on an aliased value may
        /// return any of its names, so compare values rather than names.
        /// </summary>
        public enum OPERATION
        {
            ADD,
            REMOVE,
            UPDATE_ASSIGN,
            OP_INSERT = ADD,
            OP_DELETE = REMOVE,
            DEL_UNIT = REMOVE,
            OP_INIT = UPDATE_ASSIGN,
        }

        public SiteTableInfo()
        : base()
        {
            ChannelNodeList = new List<ChannelAssignInfo>();
        }

        public Guid ParentNodeGuid { set; get; }

        public List<ChannelAssignInfo> ChannelNodeList { set; get; }

        public OPERATION Operation { get; set; }

        /// <summary>
        /// Pairs one channel node's Guid with its CHANNEL_TYPE.
        /// </summary>
        public class ChannelAssignInfo
        {
            public Guid ChannelNodeGuid { set; get; }

            public CHANNEL_TYPE ChannelType { set; get; }
        }
    }

    /// <summary>
    /// Command that carries node-to-parent Guid pairs and an OPERATION. The constructor creates an
    /// empty LayoutAssignList so it is never null after construction.
    /// </summary>
    [Serializable]
    public class LayoutTableInfo : BaseCommand
    {
        /// <summary>
        /// Two distinct values: OP_INSERT and Add equal ADD, and OP_DELETE and Delete equal REMOVE.
        /// </summary>
        public enum OPERATION
        {
            ADD,
            REMOVE,
            OP_INSERT = ADD,
            OP_DELETE = REMOVE,
            Add = ADD,
            Delete = REMOVE,
        }

        public LayoutTableInfo()
        : base()
        {
            LayoutAssignList = new List<LayoutAssignInfo>();
        }

        public List<LayoutAssignInfo> LayoutAssignList { set; get; }

        public OPERATION Operation { get; set; }

        public class LayoutAssignInfo
        {
            public Guid NodeGuid { set; get; }
            public Guid ParentNodeGuid { set; get; }
        }
    }

    /// <summary>
    /// Holds a long time value and a string, defaulting to 0 and empty. It has no Copy method.
    /// </summary>
    [Serializable]
    public class EposEvent : BaseObj
    {
        public long m_tPlayTime = 0;
        public String m_strExtInfo = "";

        public EposEvent()
        {
        }
    }

	/// <summary>
	/// The integer fields default to 0 and the two strings to null until assigned. Copy shares the
	/// immutable strings, so the clone is effectively independent.
	/// </summary>
	[Serializable]
    public class TalkFileInfo : BaseObj
    {
        public int m_nIndex;
        public int m_nRev;
        public int m_nFileType;
        public int m_nFileSize;
        public string m_strFileName;
        public string m_strUniqueName;
        
        public TalkFileInfo()
            :base()
        {
        }

        public TalkFileInfo Copy()
        {
            return (TalkFileInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// profileType defaults to HIGH, while filePath is null until set. Copy duplicates both.
    /// </summary>
    [Serializable]
    public class SnapshotRequest : BaseObj
    {
        public string filePath;
        public PROFILE_TYPE profileType = PROFILE_TYPE.HIGH;

        public SnapshotRequest()
        {
        }

        public SnapshotRequest Copy()
        {
            return (SnapshotRequest)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Freshly constructed, the flags are false, the strings are null and the interval is 0, since
    /// no field has an initializer. Copy is effectively a full copy, because every field is a value
    /// or an immutable string.
    /// </summary>
    [Serializable]
    public class NtpSetting : BaseObj
    {
        public bool ntpServerEnabled;
        public bool ntpEnabled;
        public string ntpHostName;
        public string lastSyncTime;
        public int ntpSyncIntervalMinute;

        public NtpSetting()
            :base()
        {
        }

        public NtpSetting Copy()
        {
            return (NtpSetting)this.MemberwiseClone();
        }
    }
}
