using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonMessageForms;

namespace XScreenCtrl
{
    /// <summary>
    /// The video screen of one monitor: a grid of tiles laid out by the pattern of its layout. Each
    /// tile keeps a TileStatus naming the camera opened on it; one tile is the selected one. Map
    /// layouts keep the map they show. The channels come from DataCenter.GetInstance().
    /// </summary>
    public partial class XScreen : UserControl
    {
        public delegate void DeleSelectedTileStatus(XScreen screen, TileStatus tile, bool bSelected);

        /// <summary>
        /// Raised by NotifySelectedTileStatus, for the panels that follow the selected tile.
        /// </summary>
        public event DeleSelectedTileStatus SelectedTileStatus;

        /// <summary>
        /// 1-based monitor number.
        /// </summary>
        public uint nScreenID = 1;
        public SCREEN_MODE nScreenMode;
        public bool bSelectedScreen;
        public bool bSequence;
        public Guid nLayputUID = Guid.Empty;

        private Layout m_Layout;
        private List<TileStatus> m_lstTile = new List<TileStatus>();
        private int m_nSelectedTile;
        private MapLayout m_MapInfo;

        public XScreen()
        {
            DoubleBuffered = true;
            AllowDrop = true;
            BackColor = Color.Black;
            SetTileCount(1);
        }

        /// <summary>
        /// Shows the layout: one tile per place of its pattern, each opening the camera the layout
        /// puts there (live). With bKeepMedia the cameras already open stay on their tiles.
        /// </summary>
        public void SetLayout(Layout layout, bool bKeepMedia)
        {
            List<TileStatus> lstOld = m_lstTile;
            m_Layout = layout;
            nLayputUID = layout.Uuid;
            nScreenMode = layout.m_nScreenMode;
            SetTileCount(GetTileCount(layout));
            for (int i = 0; i < m_lstTile.Count; i++)
            {
                if (bKeepMedia && i < lstOld.Count && lstOld[i].m_CamUuid != Guid.Empty)
                    m_lstTile[i] = lstOld[i];
                else if (i < layout.m_lstCamGUID.Length && layout.m_lstCamGUID[i] != Guid.Empty)
                    OpenOnTile(m_lstTile[i], layout.m_lstCamGUID[i], STREAM_TYPE.STREAM_LIVE);
            }
            Invalidate();
        }

        /// <summary>
        /// The layout on screen, with the cameras the tiles show now.
        /// </summary>
        public Layout GetLayout()
        {
            Layout layout = new Layout();
            if (m_Layout != null)
            {
                layout.Uuid = m_Layout.Uuid;
                layout.ParentUuid = m_Layout.ParentUuid;
                layout.Name = m_Layout.Name;
                layout.m_nPattern = m_Layout.m_nPattern;
                layout.m_lstMap = m_Layout.m_lstMap;
            }
            layout.m_nScreenMode = nScreenMode;
            layout.m_nScreenID = nScreenID;
            for (int i = 0; i < m_lstTile.Count && i < layout.m_lstCamGUID.Length; i++)
                layout.m_lstCamGUID[i] = m_lstTile[i].m_CamUuid;
            return layout;
        }

        /// <summary>
        /// Takes the maps of a map layout; the screen shows the first one until RequestMapSet picks another.
        /// </summary>
        public void UpdateMapLayout(Layout layout)
        {
            m_Layout = layout;
            nScreenMode = layout.m_nScreenMode;
            if (m_MapInfo == null && layout.m_lstMap.Count > 0)
                m_MapInfo = new MapLayout { m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_COMMAND_MAP, Uuid = layout.Uuid };
            Invalidate();
        }

        /// <summary>
        /// Shows the map the command names (SelectedMID of Uuid). The queries answer instead:
        /// LIST gives the map shown, SELECTED the layout on screen.
        /// </summary>
        public object RequestMapSet(MapLayout mapInfo)
        {
            if (mapInfo.m_MapCommand == MAP_SETUP_COMMAND.LIST)
                return m_MapInfo;
            if (mapInfo.m_MapCommand == MAP_SETUP_COMMAND.SELECTED)
                return GetLayout();
            m_MapInfo = mapInfo;
            Invalidate();
            return mapInfo;
        }

        /// <summary>
        /// Shows the details of the unit: a camera shows those of its device.
        /// </summary>
        public void CameraPropertie(Guid uuid)
        {
            DataCenter dataCenter = DataCenter.GetInstance();
            BaseUnit unit = dataCenter.GetChannel(uuid);
            if (unit is Camera)
                unit = dataCenter.GetParentChannel(uuid);
            Recorder recorder = unit as Recorder;
            if (recorder == null)
                return;
            DeviceInfoForm form = new DeviceInfoForm(recorder, Screen.FromControl(this));
            form.FillInfoList(recorder);
            form.Show();
        }

        /// <summary>
        /// Selects the tile that shows the camera and returns it; null when no tile shows it.
        /// </summary>
        public TileStatus FindTile(Guid camUuid)
        {
            TileStatus tile = m_lstTile.Find(t => t.m_CamUuid == camUuid);
            if (tile != null)
                SelectTile(m_lstTile.IndexOf(tile));
            return tile;
        }

        public bool Is_EmptyTileExist()
        {
            return m_lstTile.Exists(t => t.m_CamUuid == Guid.Empty);
        }

        public bool IsCameraOnTile(Guid camUuid)
        {
            return m_lstTile.Exists(t => t.m_CamUuid == camUuid);
        }

        public bool IsDeviceOnTile(Guid deviceUuid)
        {
            return m_lstTile.Exists(t => t.m_CamUuid != Guid.Empty && t.m_DeviceUuid == deviceUuid);
        }

        /// <summary>
        /// Opens the media on the empty tiles in order; what finds no empty tile stays in the list.
        /// With bSelectTile the last tile opened becomes the selected one; with bNotify the
        /// selected tile is then announced.
        /// </summary>
        public void MediaOpen_FromEmptyTile(ref List<MediaReq> lstMedia, bool bSelectTile = true, bool bNotify = true)
        {
            int nOpened = -1;
            while (lstMedia.Count > 0)
            {
                int nEmpty = m_lstTile.FindIndex(t => t.m_CamUuid == Guid.Empty);
                if (nEmpty < 0)
                    break;
                OpenOnTile(m_lstTile[nEmpty], lstMedia[0].Uuid, lstMedia[0].m_nStreamType);
                lstMedia.RemoveAt(0);
                nOpened = nEmpty;
            }
            if (bSelectTile && nOpened >= 0)
                SelectTile(nOpened);
            if (bNotify && nOpened >= 0)
                NotifySelectedTileStatus(GetSelectedTile(), true);
            Invalidate();
        }

        /// <summary>
        /// Opens the first media on the selected tile, in place of what it showed.
        /// </summary>
        public void MediaOpen_FromSelectedTile(ref List<MediaReq> lstMedia)
        {
            if (lstMedia.Count == 0)
                return;
            OpenOnTile(GetSelectedTile(), lstMedia[0].Uuid, lstMedia[0].m_nStreamType);
            lstMedia.RemoveAt(0);
            NotifySelectedTileStatus(GetSelectedTile(), true);
            Invalidate();
        }

        /// <summary>
        /// Closes the camera on every tile that shows it.
        /// </summary>
        public void MediaClose_WithCamUID(Guid camUuid)
        {
            foreach (TileStatus tile in m_lstTile)
                if (tile.m_CamUuid == camUuid)
                    CloseTile(tile);
            Invalidate();
        }

        public List<TileStatus> GetMediaOpenedTilesStatus()
        {
            return m_lstTile.FindAll(t => t.m_bMediaOpen);
        }

        public TileStatus GetSelectedTile()
        {
            return m_lstTile[m_nSelectedTile];
        }

        public void NotifySelectedTileStatus(TileStatus tile, bool bSelected)
        {
            if (SelectedTileStatus != null)
                SelectedTileStatus(this, tile, bSelected);
        }

        /// <summary>
        /// After the monitors change this screen takes the selection: its selected tile is announced.
        /// </summary>
        public void SetSelectTilebyUpdateMutiMonitor()
        {
            bSelectedScreen = true;
            SelectTile(m_nSelectedTile);
            NotifySelectedTileStatus(GetSelectedTile(), true);
        }

        private void SelectTile(int nIndex)
        {
            m_lstTile[m_nSelectedTile].m_bSelect = false;
            m_nSelectedTile = nIndex;
            m_lstTile[nIndex].m_bSelect = true;
            Invalidate();
        }

        private void OpenOnTile(TileStatus tile, Guid camUuid, STREAM_TYPE nStreamType)
        {
            DataCenter dataCenter = DataCenter.GetInstance();
            BaseUnit camera = dataCenter.GetChannel(camUuid);
            tile.m_CamUuid = camUuid;
            tile.m_DeviceUuid = dataCenter.GetParentUuid(camUuid);
            tile.m_nStreamType = nStreamType;
            tile.m_strCamName = (camera == null) ? camUuid.ToString() : camera.Name;
            tile.m_bMediaOpen = true;
        }

        private static void CloseTile(TileStatus tile)
        {
            tile.m_CamUuid = Guid.Empty;
            tile.m_DeviceUuid = Guid.Empty;
            tile.m_strCamName = "";
            tile.m_bMediaOpen = false;
        }

        private void SetTileCount(int nCount)
        {
            m_lstTile = new List<TileStatus>();
            for (int i = 0; i < nCount; i++)
                m_lstTile.Add(new TileStatus { m_nTileID = (uint)i });
            m_nSelectedTile = 0;
            m_lstTile[0].m_bSelect = true;
        }

        /// <summary>
        /// The places of the pattern; user and map patterns have one per camera of the layout.
        /// </summary>
        private static int GetTileCount(Layout layout)
        {
            switch (layout.m_nPattern)
            {
                case LAYOUT_PATTERN.MULIVIEW_1: return 1;
                case LAYOUT_PATTERN.MULIVIEW_4: return 4;
                case LAYOUT_PATTERN.MULIVIEW_6_1:
                case LAYOUT_PATTERN.MULIVIEW_6_2: return 6;
                case LAYOUT_PATTERN.MULIVIEW_8: return 8;
                case LAYOUT_PATTERN.MULTIVIEW_9: return 9;
                case LAYOUT_PATTERN.MULIVIEW_10: return 10;
                case LAYOUT_PATTERN.MULIVIEW_13: return 13;
                case LAYOUT_PATTERN.MULIVIEW_16: return 16;
                case LAYOUT_PATTERN.MULIVIEW_20: return 20;
            }
            return Math.Max(1, Array.FindAll(layout.m_lstCamGUID, g => g != Guid.Empty).Length);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int nIndex = TileAt(e.Location);
            if (nIndex >= 0)
            {
                SelectTile(nIndex);
                NotifySelectedTileStatus(GetSelectedTile(), true);
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Takes what the panels drag: a RequestObj holding the cameras (MediaReq) of the device
        /// tree or the layout (Layout) of the layout tree.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(typeof(RequestObj)) ? DragDropEffects.Copy : DragDropEffects.None;
            base.OnDragEnter(e);
        }

        /// <summary>
        /// A dropped layout is shown; the first dropped camera opens on the tile it is dropped on,
        /// the others on the empty tiles.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            RequestObj reqObj = e.Data.GetData(typeof(RequestObj)) as RequestObj;
            if (reqObj == null)
                return;
            Layout layout = reqObj.m_lstData.Find(obj => obj is Layout) as Layout;
            if (layout != null)
                SetLayout(layout, false);
            List<MediaReq> lstMedia = reqObj.m_lstData.FindAll(obj => obj is MediaReq).ConvertAll(obj => (MediaReq)obj);
            int nIndex = TileAt(PointToClient(new Point(e.X, e.Y)));
            if (nIndex >= 0)
                SelectTile(nIndex);
            MediaOpen_FromSelectedTile(ref lstMedia);
            MediaOpen_FromEmptyTile(ref lstMedia);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!m_bIsDoRender)
                return;
            for (int i = 0; i < m_lstTile.Count; i++)
            {
                Rectangle rc = TileBounds(i);
                e.Graphics.DrawRectangle(m_lstTile[i].m_bSelect ? Pens.Orange : Pens.DimGray, rc);
                TextRenderer.DrawText(e.Graphics, m_lstTile[i].m_strCamName, Font, rc, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (m_MapInfo != null)
                TextRenderer.DrawText(e.Graphics, m_MapInfo.Uuid + " / " + m_MapInfo.SelectedMID, Font, new Point(4, 4), Color.LightGray);
        }

        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
        }

        private int Columns
        {
            get { return (int)Math.Ceiling(Math.Sqrt(m_lstTile.Count)); }
        }

        private Rectangle TileBounds(int nIndex)
        {
            int nCols = Columns, nRows = (m_lstTile.Count + nCols - 1) / nCols;
            int nWidth = Math.Max(1, ClientSize.Width / nCols), nHeight = Math.Max(1, ClientSize.Height / nRows);
            return new Rectangle(nIndex % nCols * nWidth, nIndex / nCols * nHeight, nWidth - 1, nHeight - 1);
        }

        private int TileAt(Point pt)
        {
            for (int i = 0; i < m_lstTile.Count; i++)
                if (TileBounds(i).Contains(pt))
                    return i;
            return -1;
        }
    }
}
