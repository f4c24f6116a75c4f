using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;

namespace XScreenCtrl
{
    /// <summary>
    /// How the screen shows its tiles (on-screen text, date and time format, aspect, decoding
    /// limits); the configuration program passes them back changed through SetParam.
    /// </summary>
    public class XScreenParams
    {
        public int nDisplayOSD;
        public int nDateFormat;
        public int nTimeFormat;
        public bool bUseDeviceName;
        public bool bKeepAspectRatio;
        public int nEventSingleMode;
        public int nLowProfileTileNum;
        public int nFullDecTileNum;
        public int nDeblockingTileNum;
        public int nBufferingSec;
        public bool bUseDeinterlace;
    }

    /// <summary>
    /// A shape drawn on the screen in mask mode: its points in a picture of size m_SizeOrg.
    /// </summary>
    public class Figure
    {
        public Size m_SizeOrg;
        public List<Point> m_lstPoints = new List<Point>();
    }

    /// <summary>
    /// The screen's modes: showing video, or drawing masks over it.
    /// </summary>
    public enum XSCREEN_MODE
    {
        MODE_VIEW,
        MODE_MASK,
    }

    /// <summary>
    /// The layout editor's use of the screen: its parameters, the panorama map, and the map
    /// edits not yet saved.
    /// </summary>
    public partial class XScreen
    {
        public XScreenParams Params = new XScreenParams();

        /// <summary>
        /// Asks the user for a new name of a map icon.
        /// </summary>
        public Func<string, string> DeleChangeIconName;

        /// <summary>
        /// Hands the coordinates of the selected map object out: id, coordinate kind, east, the
        /// longitude in degrees, minutes and seconds, north, the latitude in the same parts.
        /// </summary>
        public Action<Guid, MAP_COORD_TYPE, bool, float, float, float, bool, float, float, float> DeleGetGpsData;

        /// <summary>
        /// The rights of the user on a unit.
        /// </summary>
        public Func<Guid, USER_CAP> DeleGetUserCap;

        /// <summary>
        /// False for the camera whose video the panorama layout shows itself.
        /// </summary>
        public Func<Guid, bool> Dele_GetPanoramaLayoutCamUID;

        private DeleRequest m_DeleRequest;
        private bool m_bIsDoRender = true;
        private bool m_bMapChanged;
        private string m_strPanoramaMapImage;

        /// <summary>
        /// Draws the tiles only while true.
        /// </summary>
        public bool IsDoRender
        {
            get { return m_bIsDoRender; }
            set { m_bIsDoRender = value; Invalidate(); }
        }

        /// <summary>
        /// The pattern of the layout shown.
        /// </summary>
        public LAYOUT_PATTERN nLayoutType
        {
            get { return m_Layout == null ? LAYOUT_PATTERN.MULIVIEW_1 : m_Layout.m_nPattern; }
        }

        /// <summary>
        /// Takes the screen's place (screen count and index), the path its requests go out by, its
        /// most tiles, what it is used for, its owner and how it shows messages.
        /// </summary>
        public void Initialize(int nScreenCount, int nScreenIndex, DeleRequest deleRequest, int nMaxTile, SCREEN_TYPE nScreenType, MAN_TYPE nManType,
            Func<MessageBoxIcon, MessageBoxButtons, string, string, bool, bool, string, Screen, bool> deleShowMessage)
        {
            nScreenID = (uint)nScreenIndex + 1;
            m_DeleRequest = deleRequest;
        }

        public void SetParam(int nDisplayOSD, int nDateFormat, int nTimeFormat, bool bUseDeviceName, bool bKeepAspectRatio, int nEventSingleMode,
            int nLowProfileTileNum, int nFullDecTileNum, int nDeblockingTileNum, int nBufferingSec, bool bUseDeinterlace)
        {
            Params = new XScreenParams
            {
                nDisplayOSD = nDisplayOSD,
                nDateFormat = nDateFormat,
                nTimeFormat = nTimeFormat,
                bUseDeviceName = bUseDeviceName,
                bKeepAspectRatio = bKeepAspectRatio,
                nEventSingleMode = nEventSingleMode,
                nLowProfileTileNum = nLowProfileTileNum,
                nFullDecTileNum = nFullDecTileNum,
                nDeblockingTileNum = nDeblockingTileNum,
                nBufferingSec = nBufferingSec,
                bUseDeinterlace = bUseDeinterlace,
            };
            Invalidate();
        }

        /// <summary>
        /// Names may have changed (units renamed, the language changed): the tiles are drawn again.
        /// </summary>
        public void OnEvent(EventObj EvtObj)
        {
            Invalidate();
        }

        public void Evt_UpdateObject(EventObj EvtObj)
        {
            Invalidate();
        }

        /// <summary>
        /// An answer to a request of the screen (its map files, its layout) arrived.
        /// </summary>
        public void OnResponse(RequestObj ResObj)
        {
            Invalidate();
        }

        /// <summary>
        /// The map edits were saved with the layout.
        /// </summary>
        public void SetApplyLayout()
        {
            m_bMapChanged = false;
        }

        /// <summary>
        /// True while the map has edits not saved.
        /// </summary>
        public bool GetSelectedMapChangedStatus()
        {
            return m_bMapChanged;
        }

        /// <summary>
        /// Shows the panorama camera's video on the panorama layout's tile.
        /// </summary>
        public void SetPanoramaLayoutVideoTile(Guid nCamUID)
        {
            List<MediaReq> lstMedia = new List<MediaReq> { new MediaReq { Uuid = nCamUID, m_nStreamType = STREAM_TYPE.STREAM_LIVE } };
            MediaOpen_FromSelectedTile(ref lstMedia);
        }

        /// <summary>
        /// Shows the picture file as the panorama map.
        /// </summary>
        public void SetPanoramaMapImage(string strPath)
        {
            m_strPanoramaMapImage = strPath;
            m_bMapChanged = true;
            Invalidate();
        }

        /// <summary>
        /// The Delete key takes the camera off the selected tile.
        /// </summary>
        public void XScreen_DeleteKeyDown()
        {
            CloseTile(GetSelectedTile());
            m_bMapChanged = true;
            Invalidate();
        }

        public XTile.Tile GetTileFromCamUID(Guid nCamUID)
        {
            int nIndex = m_lstTile.FindIndex(t => t.m_CamUuid == nCamUID);
            if (nIndex < 0)
                return null;
            Rectangle rc = TileBounds(nIndex);
            return new XTile.Tile(rc.Width, rc.Height, m_lstTile[nIndex].m_strCamName);
        }

        public TileStatus GetTileStatusFromCamUID(Guid nCamUID)
        {
            return m_lstTile.Find(t => t.m_CamUuid == nCamUID);
        }
    }
}
