/*
 * Defines command payloads for video-wall monitors and decoders. The monitor commands cover
 * picture settings, bezel geometry, power saving, test patterns, auto phase, mode and factory
 * reset. The decoder records nest into a tree: a decoder holds monitors, and each monitor holds
 * its layout source devices. Monitors are picked by an index or by a 10-byte object ID. Every
 * class derives from BaseCommand, and its Copy uses MemberwiseClone, which copies value fields but
 * leaves lists, arrays and nested objects shared with the original.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CommonLib.Control
{
    [Serializable]
    public class MatrixInfo : BaseCommand
    {
        /// <summary>
        /// The mapping travels as one opaque string; nothing in this class parses it.
        /// </summary>
        public string m_strMappingData;
        public MatrixInfo Copy()
        {
            return (MatrixInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds a full adjustment snapshot for one monitor. The colour fields are the same seven
    /// settings that MonitorColor's option list names, and the zoom and offset fields use the same
    /// signed ranges as MonitorBezel.
    /// </summary>
    [Serializable]
    public class WallMonitorInfo : BaseCommand
    {
        public uint m_nMonitorIndex;    //모니터 인덱스

        // 모니터 조정 정보
        public uint m_nVideoMode;       // Input : 0, VideoWall : 1
        public uint m_nWhiteBalance;
        public uint m_nContrast;
        public uint m_nColor;
        public uint m_nSharpness;
        public uint m_nTint;
        public uint m_nColorTemp;
        public uint m_nBrightness;

        /// <summary>
        /// These four fields are int rather than uint so they can hold negative values. X spans the
        /// wider ±1280 and Y spans ±720.
        /// </summary>
        public int m_nXZoom;            // -1280 ~ 1280
        public int m_nYZoom;            // -720 ~ 720
        public int m_nXOffset;          // -1280 ~ 1280
        public int m_nYOffset;          // -720 ~ 720

        /// <summary>
        /// Sets every field to zero, which is also the default a field already gets. A new instance
        /// therefore means Input video mode with no zoom or offset.
        /// </summary>
        public WallMonitorInfo()
        {
            m_nMonitorIndex = 0;
            m_nVideoMode = 0;
            m_nWhiteBalance = 0;
            m_nContrast = 0;
            m_nColor = 0;
            m_nSharpness = 0;
            m_nTint = 0;
            m_nColorTemp = 0;
            m_nBrightness = 0;
            m_nXZoom = 0;
            m_nYZoom = 0;
            m_nXOffset = 0;
            m_nYOffset = 0;
        }
        /// <summary>
        /// Every field declared here is a value type, so changing a setting on the copy leaves the
        /// original's settings untouched.
        /// </summary>
        public WallMonitorInfo Copy()
        {
            return (WallMonitorInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitorAnalogAutoPhase : BaseCommand
    {
        public uint m_nMonitorIndex;    //모니터 인덱스
        public MonitorAnalogAutoPhase Copy()
        {
            return (MonitorAnalogAutoPhase)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class PowerSaving : BaseCommand
    {
        public uint m_nMonitorIndex;

        /// <summary>
        /// 0 turns power saving on and 1 turns it off; no other values are defined here.
        /// </summary>
        public uint m_nType;    //0 : On, 1 : Off
        public PowerSaving Copy()
        {
            return (PowerSaving)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitorTestPattern : BaseCommand
    {
        public uint m_nMonitorIndex;    //모니터 인덱스
        public uint m_nPatternMode;    //패턴 모드(확장)
        public uint m_nType;    //0 : OFF, 1 : White, 2 : Black, 3 : Red, 4 : Green, 5 : Blue
        public MonitorTestPattern Copy()
        {
            return (MonitorTestPattern)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitorMode : BaseCommand
    {
        public uint m_nMonitorIndex;
        public uint m_nMode;                 //  MONITOR_MODE
        public MonitorMode Copy()
        {
            return (MonitorMode)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitorColor : BaseCommand
    {
        public uint m_nMonitorIndex;    //모니터 인덱스
        /// <summary>
        /// Unlike the other monitor commands, the option is typed by the MONITOR_COLOR_MODE enum.
        /// One message changes a single option to m_nValue.
        /// </summary>
        public MONITOR_COLOR_MODE m_nOptionType;         //색상 옵션 (WHITE_BALANCE, CONTRAST, COLOR, SHARPNESS, TINT, COLOR_TEMP, BRIGHTNESS )
        public uint m_nValue;           //변경 값
        public MonitorColor Copy()
        {
            return (MonitorColor)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitorBezel : BaseCommand
    {
        public uint m_nMonitorIndex;    //모니터 인덱스
        public int m_nXZoom;            // -1280 ~ 1280
        public int m_nYZoom;            // -720 ~ 720
        public int m_nXOffset;          // -1280 ~ 1280
        public int m_nYOffset;          // -720 ~ 720
        public MonitorBezel Copy()
        {
            return (MonitorBezel)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class FactoryReset : BaseCommand
    {
        /// <summary>
        /// Declares no fields of its own, so the copy holds only what BaseCommand holds.
        /// </summary>
        public FactoryReset Copy()
        {
            return (FactoryReset)this.MemberwiseClone();
        }
    }

    // Decoder 설정 클래스들
    [Serializable]
    public class LayoutDeviceInfo : BaseCommand
    {
        /// <summary>
        /// Initialised to CONNECT_TYPE.IP, so a new record uses IP addressing until it is set
        /// otherwise.
        /// </summary>
        public CONNECT_TYPE m_nIPType = CONNECT_TYPE.IP; // CONNECT_TYPE(DOMAIN default, IP)
        public uint m_nCellID = 0;                      //모니터 패턴에서 Cell ID (AFF.보고 체크)
        /// <summary>
        /// Every object-ID array in this file starts as 10 zero bytes.
        /// </summary>
        public byte[] m_btObjectID = new byte[10];      //카메라나 VaServer ObjectID (타입을 알아내기위한, GUID data.Part1.Part2를 byte[10]에 나열한 데이터)
        public string m_strAddress = "";                //Camera나 VaServer, Media Server의 주소
        public uint m_nPort = 0;                         //Camera나 VaServer, Media Server의 Device Port
        public string m_strUserID = "";                 //장치 계정 id
        public string m_strPassword = "";               //장치 계정 password
        public string m_strDDNS_ID = "";                    //장치 ddnsID
        public uint m_nHttpPort = 0;                    //장치 http port

        /// <summary>
        /// The copy shares the m_btObjectID array with the original, so writing its bytes changes
        /// both. Reassigning a string on the copy leaves the original unchanged.
        /// </summary>
        public LayoutDeviceInfo Copy()
        {
            return (LayoutDeviceInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitorDeviceInfo : BaseCommand
    {
        public LAYOUT_PATTERN m_nLayoutID;          //MONITOR_PATTERN
        /// <summary>
        /// Kept apart from m_lstLayoutSourceInfo.Count; nothing here keeps the two equal.
        /// </summary>
        public uint m_nCount;      //Layout Device Count
        public byte[] m_btObjectID = new byte[10];      //MonitorObjectID
        public List<LayoutDeviceInfo> m_lstLayoutSourceInfo = new List<LayoutDeviceInfo>();

        /// <summary>
        /// The copy shares m_lstLayoutSourceInfo and m_btObjectID with the original, so adding a
        /// source to the copy's list also adds it to the original's.
        /// </summary>
        public MonitorDeviceInfo Copy()
        {
            return (MonitorDeviceInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class DecoderDeviceInfo : BaseCommand
    {
        /// <summary>
        /// The count starts at 0 and is set independently of m_lstMonitorDeviceInfo, which holds a
        /// list of monitor records, each with its own source list.
        /// </summary>
        public uint m_nCount = 0;      //Monitor Device Count
        public List<MonitorDeviceInfo> m_lstMonitorDeviceInfo = new List<MonitorDeviceInfo>();

        public DecoderDeviceInfo Copy()
        {
            return (DecoderDeviceInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class ChangePatternInfo : BaseCommand
    {
        public LAYOUT_PATTERN m_nLayoutID;          //MONITOR_PATTERN
        public byte[] m_btObjectID = new byte[10];      //MonitorObjectID
        /// <summary>
        /// Carries only the new layout pattern and the target monitor ID, without the source list
        /// that MonitorDeviceInfo adds.
        /// </summary>
        public ChangePatternInfo Copy()
        {
            return (ChangePatternInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class CameraSetInfo : BaseCommand
    {
        public uint m_nMonitorID = 0;                     // Monitor Number
        /// <summary>
        /// Wraps one source device for a single monitor number. Copy shares this nested object, so
        /// editing the copy's source also edits the original's.
        /// </summary>
        public LayoutDeviceInfo m_LayoutSourceInfo = new LayoutDeviceInfo();
        public CameraSetInfo Copy()
        {
            return (CameraSetInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class LayoutInfo : BaseCommand
    {
        public byte[] m_btObjectID = new byte[10];      //DecoderObjectID
        public DECODER_UNIT_CAP m_nObjectCap;           //장치 종류
        /// <summary>
        /// Stores LAYOUT_PATTERN_BIT values combined into one set; it starts with only SQURE_1X1
        /// set.
        /// </summary>
        public LAYOUT_PATTERN_BIT m_nPatternCap = LAYOUT_PATTERN_BIT.SQURE_1X1; // LAYOUT_PATTERN_BIT이 모인게 저장됨. GetLayoutPattern(NetSDK::LAYOUT_PATTERN nPattern) 사용
        public DISPLAY_OSD_TYPE m_nOsdCap;

        public LayoutInfo Copy()
        {
            return (LayoutInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class LayoutInfoList : BaseCommand
    {
        public byte[] m_btObjectID = new byte[10];      //DecoderObjectID
        public DECODER_UNIT_CAP m_nObjectCap;           //장치 종류
        /// <summary>
        /// Like the monitor count, this is set separately from m_lstLayoutInfo.Count.
        /// </summary>
        public uint m_nCount;                           // Layout 정보 수
        public List<LayoutInfo> m_lstLayoutInfo = new List<LayoutInfo>();

        public LayoutInfoList Copy()
        {
            return (LayoutInfoList)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class DecoderShowOsd : BaseCommand
    {
        /// <summary>
        /// Named DeviceID here, but it holds the decoder's 10-byte object ID like the other ID
        /// arrays.
        /// </summary>
        public byte[] m_btDeviceID = new byte[10];  //Decoder ObjectID
        public DISPLAY_OSD_TYPE m_nOsdType;         //Osd 표시 정보 DISPLAY_OSD_TYPE
        public DATE_FORMAT_TYPE m_nDataFormat;      //날짜 표시 설정 DATE_FORMAT_TYPE
        public TIME_FORMAT_TYPE m_nTimeFormat;      //시간 표시 설정 TIME_FORMAT_TYPE

        public DecoderShowOsd Copy()
        {
            return (DecoderShowOsd)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class DecoderEvent : BaseCommand
    {
        public RES_CODE m_nEventType;                   //이벤트 종류 RES_CODE
        public uint m_nCellID;                          //모니터 패턴에서 Cell ID (AFF.보고 체크)
        public uint m_tEventTime;                       //이벤트 발생 시간
        public byte[] m_btMonitorID = new byte[10];     //MonitorObjectID
        public byte[] m_btObjectID = new byte[10];      //카메라나 VaServer ObjectID (타입을 알아내기위한, GUID data.Part1.Part2를 byte[10]에 나열한 데이터)
        /// <summary>
        /// The copy shares both ID arrays with the original, so changing their bytes through either
        /// object shows in both.
        /// </summary>
        public DecoderEvent Copy()
        {
            return (DecoderEvent)this.MemberwiseClone();
        }
    }
}
