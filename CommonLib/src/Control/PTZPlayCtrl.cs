/*
 * Defines data payloads for commands: recording and motion searches with their result lists, PTZ,
 * controller, auxiliary, day/night and power commands, video-analysis rule settings, configuration
 * import/export, software upgrade, a DDNS test and event descriptions. Most classes derive from
 * BaseCommand and are built from public fields tagged with MessageDistributor and a Newtonsoft
 * JsonProperty name, so the JSON key comes from that string rather than the field name. Request
 * criteria and result lists sit in the same object. The only logic lies in the FileName and
 * FileSize properties, which derive a bare name from a stored path and, for import and upgrade,
 * measure the file on disk, and in two Copy methods that make shallow clones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.Globalization;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    ///////////////////////////////////////////////////////////////////////////////
    // 검색
    //
    [Serializable]
    public class SearchTime : BaseCommand
    {
        //검색 옵션
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StreamType")]
        public STREAM_TYPE  m_nStreamType   = new STREAM_TYPE();                                        //스트림 종류
        /// <summary>
        /// The fields from here down to the Calendar array are the search criteria; the nested
        /// Record list further below is labelled as the search result, so one SearchTime instance
        /// holds both the request and its matches.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RecType")]
        public RECORD_TYPE  m_nRecType      = new RECORD_TYPE();                                        //검색할 레코딩 종류
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("IVEventType")]
        public IV_EVENT_TYPE m_nIVEvtType   = new IV_EVENT_TYPE();                                       //검색할 이벤트 종류
        /// <summary>
        /// m_tStart and m_tEnd bound the searched range; nothing in this class checks that the
        /// start precedes the end, so that ordering is left to whoever fills or reads the object.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME  m_tStart        = new SYSTEM_TIME();                                        //검색할 녹화 영상의 시작 시간
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME  m_tEnd          = new SYSTEM_TIME();                                        //검색할 녹화 영상의 종료 시간
        /// <summary>
        /// Created empty so callers can add camera IDs without a null check; an empty list
        /// serializes as an empty JSON array rather than null.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CamUuidList")]
        public List<Guid>   m_lstCamUuid    = new List<Guid>();                                         //검색할 Camera Uuids
        /// <summary>
        /// Defaults to -1, not 0, and Record.m_nTrackID below uses the same default.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackID")]
        public int          m_nTrackID      = -1;                                                       //Track ID
        /// <summary>
        /// Always allocated at 31 bytes; Newtonsoft writes a byte array as a single Base64 string
        /// rather than as a JSON array of numbers.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Calendar")]
        public byte[]       m_aCalendar     = new byte[31];                                             //Calendar
        
        //검색 결과
        [Serializable]
        public class Record
        {
            /// <summary>
            /// Each Record holds one matched span with its own camera ID, recording type, event
            /// type, times and track ID, reusing the JSON keys of the outer request fields.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("CamUuid")]
            public Guid         m_CamUuid   = new Guid();                                               //카메라 UUID
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("RecType")]
            public RECORD_TYPE  m_nRecType  = new RECORD_TYPE();                                        //검색할 레코딩 종류
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("IVEventType")]
            public IV_EVENT_TYPE    m_nIVEvtType    = new IV_EVENT_TYPE();                              //검색할 이벤트 종류
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("StartTime")]
            public SYSTEM_TIME  m_tStart    = new SYSTEM_TIME();                                        //녹화 영상 시작 시간
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("EndTime")]
            public SYSTEM_TIME  m_tEnd      = new SYSTEM_TIME();                                        //녹화 영상 종료 시간
            /// <summary>
            /// Same -1 default as the request-level track ID.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("TrackID")]
            public int          m_nTrackID  = -1;                                                       //Track ID
        }
        /// <summary>
        /// Starts as an empty list, so a result with no matches still holds a list; it becomes null
        /// only if incoming JSON explicitly gives null for RecDataList.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RecDataList")]
        public List<Record> m_lstRecData = new List<Record>();
    }

    [Serializable]
    public class SearchMotionGrid : BaseCommand
    {
        /// <summary>
        /// The grid buffer is always 64 by 64 whatever m_nGridColumn and m_nGridRow say; both
        /// counts default to 0 and nothing here keeps them within 64.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Column")]
        public int      m_nGridColumn       = 0;                                                        //그리드 가로 개수
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Row")]
        public int      m_nGridRow          = 0;                                                        //그리드 세로 개수
        /// <summary>
        /// A byte[,] is a rectangular array, which Newtonsoft writes as nested JSON arrays, here 64
        /// arrays of 64 numbers, not as Base64.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Grid")]
        public byte[,]  m_ucGrid            = new byte[64, 64];                                         //그리드
    }

    ///////////////////////////////////////////////////////////////////////////////
    // 모션 검색
    [Serializable]
    public class SearchMotion : BaseCommand
    {
        /// <summary>
        /// SearchMotion repeats the Column, Row and Grid fields of SearchMotionGrid under the same
        /// JSON keys, but the two classes are not related by inheritance, so a change to the grid
        /// layout has to be made in both.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME  m_tStart    = new SYSTEM_TIME();                                            //검색할 녹화 영상의 시작 시간
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME  m_tEnd      = new SYSTEM_TIME();                                            //검색할 녹화 영상의 종료 시간
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Column")]
        public int          m_nGridColumn   = 0;                                                        //그리드 가로 개수
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Row")]
        public int          m_nGridRow      = 0;                                                        //그리드 세로 개수
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Grid")]
        public byte[,]      m_ucGrid        = new byte[64, 64];                                         //그리드

        //검색 결과
        [Serializable]
        public class Record
        {
            /// <summary>
            /// A motion result carries only a start and end time, with no camera ID of its own.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("StartTime")]
            public SYSTEM_TIME  m_tStart    = new SYSTEM_TIME();                                        //녹화 영상 시작 시간
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("EndTime")]
            public SYSTEM_TIME  m_tEnd      = new SYSTEM_TIME();                                        //녹화 영상 종료 시간
        }
        /// <summary>
        /// Empty on construction, like the SearchTime result list.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RecDataList")]
        public List<Record> m_lstRecData = new List<Record>();
    }

    ///////////////////////////////////////////////////////////////////////////////
    // PTZ
    //
    [Serializable]
    public class PresetGroupCtrl : BaseCommand
    {
        /// <summary>
        /// PresetGroupCtrl's fields carry neither MessageDistributor nor JsonProperty, unlike most
        /// command fields in this file.
        /// </summary>
        public Guid m_CamUuid = new Guid();
        /// <summary>
        /// Preset indices in insertion order; nothing here removes duplicates or checks that an
        /// index is in range.
        /// </summary>
        public List<int> m_lstPresetIdx = new List<int>();
        /// <summary>
        /// Starts at 10; the unit is not stated in this class.
        /// </summary>
        public int m_nPresetDuration = 10;
    }

    [Serializable]
    public class PtzCtrl : BaseCommand
    {
        /// <summary>
        /// m_nCommand and m_nAction share the same existing comment but are separate fields under
        /// the keys Command and Action and are set independently.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Command")]
        public PTZ_COMMAND  m_nCommand  = new PTZ_COMMAND();                                            //PTZ 명령
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Action")]
        public PTZ_ACTION   m_nAction   = new PTZ_ACTION();                                             //PTZ 명령
                                                                                                        
        /// <summary>
        /// Two integer coordinate sets sit side by side, X1/Y1/X2/Y2 and X/Y/Z, all defaulting to
        /// 0; the class itself does not tie any of them to a particular m_nCommand value.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("X1")]
        public int          m_nX1       = 0;                                                            //x1
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Y1")]
        public int          m_nY1       = 0;                                                            //y1
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("X2")]
        public int          m_nX2       = 0;                                                            //x2
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Y2")]
        public int          m_nY2       = 0;                                                            //y2
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("X")]
        public int          m_nX        = 0;                                                            //x
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Y")]
        public int          m_nY        = 0;                                                            //y
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Z")]
        public int          m_nZ        = 0;                                                            //z
                                                                                                        
        /// <summary>
        /// History and Speed default to 0 and no range is enforced here.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("History")]
        public int          m_nHistory  = 0;                                                            //히스토리번호
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Speed")]
        public int          m_nSpeed    = 0;                                                            //스피드

        /// <summary>
        /// Pan, Tilt and Zoom are floats under their own keys, separate from the integer X, Y and Z
        /// above, so setting one set leaves the other at its own value.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Pan")]
        public float m_fPan = 0;                                            //Pan value
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Tilt")]
        public float m_fTilt = 0;                                            //Tilt value
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Zoom")]
        public float m_fZoom = 0;                                            //Zoom value

        /// <summary>
        /// This field and the three after it have no initializer, so each holds its type's default
        /// (zero for an enum or ushort) until set.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ChannelSubType")]
        public CHANNEL_SUB_TYPE  m_nChSubType;                                                          // 카메라 서브 타입
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CameraInstallType")]
        public CAMERA_INSTALL_TYPE m_nCamInstType; // For PresetLabel Display.

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("PtzInstallType")]
        public PTZ_INSTALL_TYPE m_nCamInstTypeV2; // For Multifocal Lens

        /// <summary>
        /// Unsigned 16-bit, so values range from 0 to 65535.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Profile")]
        public ushort m_nProfile;

        // Maintain previous viewer setting(BoundaryExtent) after "Page to 1ch"
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SubViewIndex")]
        public uint m_nSubViewIndex = 0;

        /// <summary>
        /// Each ListItem pairs an index with pan, tilt, zoom, a sub-view index and a name; the list
        /// starts empty and nothing here prevents two items with the same m_nIndex.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ItemList")]
        public List<ListItem> m_lstItem = new List<ListItem>();
        [Serializable]
        public class ListItem
        {
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Index")]
            public uint   m_nIndex  = 0;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Pan")]
            public float   m_fPan   = 0;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Tilt")]
            public float   m_fTilt  = 0;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Zoom")]
            public float   m_fZoom  = 0;
            /// <summary>
            /// Per-item sub-view index, independent of the command-level m_nSubViewIndex above;
            /// both default to 0.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("SubViewIndex")]
            public uint   m_nSubViewIndex = 0; // Maintain previous viewer setting(BoundaryExtent) after "Preset Goto"

            // NOTICE: EXTENSION PRESET NAME
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Name")]
            public string m_strName = "";
        };

        /// <summary>
        /// Unsigned session IDs, empty by default; nothing here removes duplicates.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SessionIDList")]
        public List<uint> m_lstSessID = new List<uint>(); // Support Extension PTZ mode as well


    };

    ///////////////////////////////////////////////////////////////////////////////
    // Controller
    //
    [Serializable]
    public class ControllerCtrl : BaseCommand
    {
        /// <summary>
        /// ControllerCtrl's fields carry no MessageDistributor or JsonProperty attributes. new
        /// bool() and new int() yield false and 0, the same as leaving those fields uninitialized;
        /// only m_nMode and m_nTargetMode are given named starting values, PTZ and CONSOLE.
        /// </summary>
        public CONTROLLER_COMMAND       m_nCommand          = new CONTROLLER_COMMAND();
        public CONTROLLER_SUBCOMMAND    m_nSubCommand       = new CONTROLLER_SUBCOMMAND();
        public CONTROLLER_MODEL         m_nModel            = new CONTROLLER_MODEL();
        public bool                     m_bEnable           = new bool();
        public bool                     m_bConnect          = new bool();
        public int                      m_nX                = new int();
        public int                      m_nY                = new int();
        public int                      m_nZ                = new int();
        public int                      m_nJog              = new int();
        public int                      m_nShuttle          = new int();
        public int                      m_nIndex            = new int();
        /// <summary>
        /// Hour and minute are plain ints with no range check, so values such as 25 or -1 can be
        /// stored.
        /// </summary>
        public int                      m_nHour             = new int();
        public int                      m_nMinute           = new int();
        public CONTROLLER_MODE          m_nMode             = CONTROLLER_MODE.PTZ;
        public CONTROLLER_TARGET_MODE   m_nTargetMode       = CONTROLLER_TARGET_MODE.CONSOLE;
    }




    ///////////////////////////////////////////////////////////////////////////////
    // Ext Aux
    //
    [Serializable]
    public class ExtAuxCtrl : BaseCommand
    {
        /// <summary>
        /// This ListItem is its own nested type, distinct from PtzCtrl.ListItem despite the shared
        /// name and the shared Index and Name keys; outside these classes each must be named
        /// through its enclosing class.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ItemList")]
        public List<ListItem> m_lstItem = new List<ListItem>();
        [Serializable]
        public class ListItem
        {
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Index")]
            public uint m_nIndex = 0;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Type")]
            public uint m_nType = 0;
            /// <summary>
            /// m_nStatus is signed while m_nIndex and m_nType are unsigned, so only Status can hold
            /// a negative value.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Status")]
            public int m_nStatus = 0;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Name")]
            public string m_strName = "";
        };
    };



    ///////////////////////////////////////////////////////////////////////////////
    // Power
    //
    [Serializable]
    public class PowerCtrl : BaseCommand
    {
    }

    ///////////////////////////////////////////////////////////////////////////////
    // Day&Night
    //
    [Serializable]
    public class DayNightCtrl : BaseCommand
    {
        /// <summary>
        /// DayNightCtrl carries a single integer mode defaulting to 0, while PowerCtrl above
        /// declares no fields of its own and carries only what BaseCommand provides.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Mode")]
        public int m_nMode = 0;
    }

    ///////////////////////////////////////////////////////////////////////////////
    // POINTF
    //
    public struct POINTF
    {
        /// <summary>
        /// POINTF is a value type with no Serializable attribute, unlike the classes around it;
        /// assigning it copies X and Y, so two variables never share one point.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        public float X;
        [MessageDistributor(MessageType.Command)]
        public float Y;

        /// <summary>
        /// A struct constructor has to assign every field before it returns, so both X and Y are
        /// set here; new POINTF() with no arguments still yields (0, 0).
        /// </summary>
        public POINTF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    ///////////////////////////////////////////////////////////////////////////////
    // 영상분석 On-Screen-Display 파라미터
    //
    [Serializable]
    public class IVRuleInfo : BaseCommand
    {
        //방식
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Command")]
        public uint m_nCommand = 0;
        //실행 여부
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Activate")]
        public bool m_bActivated = false;
        //전체 뷰 설정
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("FullViewSet")]
        public bool m_bFullViewSet = false;
        //사이즈 필터 설정
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SizeFilterSet")]
        public bool m_bSizeFilterSet = false;
        //검출라인 개체
        [Serializable]
        public class RuleObject
        {
            //룰 실행여부
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Enable")]
            public bool m_bEnable;
            //디텍팅 영역 | 룰 아이디(일단은 화살표로 표시하자)
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("ID")]
            public int m_nID = 0;
            //룰 타입
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Type")]
            public IV_RULE_TYPE m_nType;
            //검출 영역
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("DetectType")]
            public IV_RULE_DETECT_TYPE m_DetectRule;
            //폴리곤 라인 수
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Polygon")]
            public int m_nPolygon;

            /// <summary>
            /// Points use CommonLib.POINT, not the POINTF struct above; m_nPolygon is a separate
            /// count that nothing here keeps equal to m_lstPoint.Count.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("PointList")]
            public List<CommonLib.POINT> m_lstPoint = new List<CommonLib.POINT>(); //polygon type
        };

        //전체 설정
        [Serializable]
        public class RuleFullObject
        {
            //룰 실행여부
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Enable")]
            public bool m_bEnable;
            //룰 타입
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Type")]
            public IV_RULE_TYPE m_nType;
            //탐지조건
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("DetectRule")]
            public IV_RULE_DETECT_TYPE m_DetectRule;
        }

        //민감도
        [Serializable]
        public class RuleSensitivity
        {
            //민감도 단계 (0 : 낮음, 3 : 보통, 5 : 높음)
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Step")]
            public int m_nStep = 3;
        }

        //사이즈 설정
        [Serializable]
        public class RuleSizeObject
        {
            //설정값 활성화 여부
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Enable")]
            public bool m_bEnable = false;
            //설정값 2개 : 체코에서 사용 예상
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Type")]
            public IV_RULE_TYPE m_nType = 0;
            //사이즈 필터 타입
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("SizeFilterType")]
            public int m_nSizeFilterType = 0;
            //사이즈 필터 폭
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("BlobWidth")]
            public int m_nBlobWidth;
            //사이즈 필터 높이
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("BlobHeight")]
            public int m_nBlobHeight;
        }

        /// <summary>
        /// Line, area and motion rules share the RuleObject type and are told apart only by which
        /// of the three lists holds them.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("LineObjectList")]
        public List<RuleObject> m_lstLineObj = new List<RuleObject>(); //라인 객체 리스트

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("AreaObjectList")]
        public List<RuleObject> m_lstAreaObj = new List<RuleObject>(); //영역 객체 리스트

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MotionObjectList")]
        public List<RuleObject> m_lstMotionObj = new List<RuleObject>(); //모션 객체 리스트

        /// <summary>
        /// Fixed at two entries; the constructor fills both, so on a newly constructed instance
        /// index 0 and 1 never return null.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SizeObjectList")]
        public RuleSizeObject[] m_arrSizeObj = new RuleSizeObject[2]; //사이즈 배열

        /// <summary>
        /// m_FullObj and m_Sensitivity are single objects even though their JSON keys end in List.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("FullObjectList")]
        public RuleFullObject m_FullObj = new RuleFullObject(); //전체 설정

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SensitivityList")]
        public RuleSensitivity m_Sensitivity = new RuleSensitivity(); //민감도


        /// <summary>
        /// new RuleSizeObject[2] only allocates two null references, so without this loop both size
        /// slots would be null; the loop runs m_arrSizeObj.Length times, here 2.
        /// </summary>
        public IVRuleInfo()
        {
            for (int i = 0; i < m_arrSizeObj.Length; ++i)
            {
                m_arrSizeObj[i] = new RuleSizeObject();
            }
        }
        
        /// <summary>
        /// MemberwiseClone copies only the top-level fields: m_nCommand and the three flags become
        /// independent, but the three rule lists, the size array, m_FullObj and m_Sensitivity are
        /// the same objects in copy and original, so adding a rule or editing a RuleSizeObject
        /// through one is visible through the other.
        /// </summary>
        public IVRuleInfo Copy()
        {
            return (IVRuleInfo)MemberwiseClone();
        }
    }
    ///////////////////////////////////////////////////////////////////////////////
    // 구성 설정 Import/Export

    [Serializable]
    public class CfgImport : BaseCommand
    {
        /// <summary>
        /// No initializer, so the channel type holds its default until assigned.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ChannelType")]
        public CHANNEL_TYPE m_nChannelType;                                                             //채널타입

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ConfigType")]
        public CONFIG_TYPE  m_nConfigType   = new CONFIG_TYPE();                                        //구성정보종류
        /// <summary>
        /// Unsigned, so progress cannot go negative; no upper bound is enforced here.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Progress")]
        public uint         m_nProgress     = new uint();                                                       //진행률

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("NetworkSetting")]
        public bool m_bNetSetting = new bool();                                                             // 네트워크 구성 정보 포함 여부

        /// <summary>
        /// Written only by the FileSize setter; the FileSize getter below never reads it and
        /// measures the file instead.
        /// </summary>
        public UInt32 m_nFileSize = 0;

        /// <summary>
        /// Holds the path as given; FileName exposes only its last backslash-separated segment.
        /// </summary>
        public string m_strFileName = "";

        [MessageDistributor(MessageType.Command)]
        public string FileName
        {
            get
            {
                // A null or empty path returns "" before LastIndexOf is called, so a null path
                // does not throw here.
                if (m_strFileName == null || m_strFileName.Length <= 0) return "";

                // LastIndexOf returns -1 when there is no backslash, so Substring(0) returns the
                // whole string; for "dir\\sub\\cfg.bin" the result is "cfg.bin". Forward slashes
                // are not treated as separators, and a path ending in a backslash yields "".
                return m_strFileName.Substring(m_strFileName.LastIndexOf("\\") + 1);
            }

            set
            {
                m_strFileName = value;
            }
        }
        [MessageDistributor(MessageType.Command)]
        public UInt32 FileSize
        {
            get
            {
                // With no path the size is reported as 0 without touching the disk.
                if (m_strFileName == null || m_strFileName.Length <= 0) return 0;

                // Every read opens the file, so the getter throws if the path does not exist or
                // cannot be opened, and the size reflects the file at the moment of the call
                // rather than any stored value.
                System.IO.FileStream fs = new System.IO.FileStream(m_strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // FileStream.Length is a long; in an unchecked context the cast keeps only the low
                // 32 bits, so a file of 5,368,709,120 bytes reads as 1,073,741,824.
                UInt32 size = (UInt32)fs.Length;
                fs.Close();
                return size;

            }

            set
            {
                // Stores the value without touching the file; the getter above does not return it.
                m_nFileSize = value;
            }
        }
        
    }





    ///////////////////////////////////////////////////////////////////////////////
    // CfgExport - 구성정보 개별 항목소스 

    [Serializable]
    public class CfgExport : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ChannelType")]
        public CHANNEL_TYPE m_nChannelType; //채널타입

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Progress")]
        public uint m_nProgress = new uint(); //진행률

        /// <summary>
        /// Unlike in CfgImport, this stored size is what FileSize returns; it starts at 0.
        /// </summary>
        public UInt32 m_nFileSize = 0;

        public string m_strFileName = "";

        [MessageDistributor(MessageType.Command)]
        public string FileName
        {
            get
            {
                if (m_strFileName == null || m_strFileName.Length <= 0) return "";

                // Same rule as CfgImport.FileName: the text after the last backslash, or the whole
                // string when there is none.
                return m_strFileName.Substring(m_strFileName.LastIndexOf("\\") + 1);
            }

            set
            {
                m_strFileName = value;
            }
        }
        [MessageDistributor(MessageType.Command)]
        public UInt32 FileSize
        {
            get
            {
                // Returns the stored m_nFileSize and never opens the file, unlike CfgImport and
                // SwUpgrade, so the size is 0 until the setter assigns it.
                return m_nFileSize;

            }

            set
            {
                m_nFileSize = value;
            }
        }

    }





    [Serializable]
    public class CfgInitilize : BaseCommand
    {
        /// <summary>
        /// CfgInitilize's fields carry no attributes and start at their types' default values;
        /// m_nProgress starts at 0.
        /// </summary>
        public UNIT_TYPE    m_nUnitType     = new UNIT_TYPE(); 
        public CONFIG_TYPE  m_nConfigType   = new CONFIG_TYPE();                                        //구성정보종류
        public uint         m_nProgress     = new uint();                                                       //진행률  

        
    }


    ///////////////////////////////////////////////////////////////////////////////
    // 소프트웨어 업그레이드   UpgradeData 전송
    //
    [Serializable]
    public class SwUpgrade : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ChannelType")]
        public CHANNEL_TYPE m_nChannelType; //채널타입

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Progress")]
        public uint         m_nProgress     = new uint();                                                       //진행률

        /// <summary>
        /// Written by the FileSize setter but not read by its getter, which measures the file.
        /// </summary>
        public uint m_nFileSize = new uint();

        /// <summary>
        /// Defaults to true, unlike most flags in this file, which start false.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("IsSendFile")]
        public bool m_bIsSendFile = true;

        public string m_strFileName = "";

        [MessageDistributor(MessageType.Command)]
        public string FileName
        {
            get
            {
                // Same null/empty handling and backslash rule as CfgImport.FileName.
                if (m_strFileName == null || m_strFileName.Length <= 0) return "";

                return m_strFileName.Substring(m_strFileName.LastIndexOf("\\") + 1);
            }

            set
            {
                m_strFileName = value;
            }
        }
        [MessageDistributor(MessageType.Command)]
        public uint FileSize
        {
            get
            {
                if (m_strFileName == null || m_strFileName.Length <= 0) return 0;

                // Opens the file on every read, so a missing or locked file makes the getter
                // throw.
                System.IO.FileStream fs = new System.IO.FileStream(m_strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // The long length is cast to uint, so in an unchecked context lengths of
                // 4,294,967,296 bytes or more keep only their low 32 bits.
                uint size = (uint)fs.Length;
                fs.Close();
                return size;

            }

            set
            {
                m_nFileSize = value;
            }
        }
    }

    [Serializable]
    public class DdnsTest : BaseCommand
    {
        /// <summary>
        /// m_strAddress and m_strDdnsID have no initializer, so they are null, not "", until
        /// assigned, unlike the other string fields in this file.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Address")]
        public string m_strAddress;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Port")]
        public uint m_nPort = 0;

        /// <summary>
        /// Null until set, like the address. The m_bStatus field after it is the only field in this
        /// file tagged MessageType.Event rather than Command, and its JSON key is written as
        /// Statis.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DdnsID")]
        public string m_strDdnsID;

        //연결 여부
        [MessageDistributor(MessageType.Event)]
        [JsonProperty("Statis")]
        public bool m_bStatus = false; 
    }

    ///////////////////////////////////////////////////////////////////////////////
    // 이벤트 설정
    //
    [Serializable]
    public class EventInfo 
    {
        /// <summary>
        /// EventInfo does not derive from BaseCommand and carries no serialization attributes; its
        /// defaults are a USE event at priority 5 with Color.White, empty name and description, and
        /// the default-description flag on.
        /// </summary>
        public LOG_TYPE             m_nLogType      = new LOG_TYPE();
        public UNIT_TYPE            m_nUnitType     = new UNIT_TYPE();
        public EVENT_USE_TYPE       m_nUseType      = EVENT_USE_TYPE.USE;
        public int                  m_nPriority     = 5;
        public Color                m_Color         = Color.White;
        public string               m_strName       = "";
        public string               m_strDescription= "";
        public bool                 m_bDefaultDescription= true;
        public string               m_strExtKey     = ""; // For SD760 Oneshot Motion problem
        public bool                 m_bEventAction  = false;
        public bool                 m_bExternal     = false;
        public bool                 m_bDisplay      = false;

        /// <summary>
        /// Keeps every field initializer above.
        /// </summary>
        public EventInfo() { }

        /// <summary>
        /// Parameters are assigned in a different order from their declaration, with priority after
        /// m_bDisplay and m_strExtKey last, but each lands in its matching field; strings are
        /// stored as passed, so a null name or description stays null rather than becoming "".
        /// </summary>
        public EventInfo(LOG_TYPE nLogType, UNIT_TYPE nUnitType, EVENT_USE_TYPE nUseType, int nPriority, Color color, string strName, string strDescription, bool bDefaultDescription, string strExtKey, bool bEventAction, bool bExternal, bool bDisplay)
        {
            m_nLogType      = nLogType;
            m_nUnitType     = nUnitType;
            m_nUseType      = nUseType;
            m_Color         = color;
            m_strName       = strName;
            m_strDescription= strDescription;
            m_bEventAction  = bEventAction;
            m_bExternal     = bExternal;
            m_bDisplay      = bDisplay;
            m_nPriority     = nPriority;
            m_bDefaultDescription= bDefaultDescription;
            m_strExtKey     = strExtKey;
        }

        public EventInfo Copy()
        {
            // MemberwiseClone copies every field: the Color struct is copied by value, the strings
            // are shared but cannot be changed in place, and reassigning any field on the copy
            // leaves the original unchanged.
            return (EventInfo)MemberwiseClone();
        }
    };
}
