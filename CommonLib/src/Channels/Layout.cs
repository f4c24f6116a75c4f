using System;
using System.Collections.Generic;
using CommonLib.Control;

namespace CommonLib.Channels
{
    /// <summary>
    /// The tiles of a layout: its pattern and, by tile, the camera shown and its profile; a map
    /// layout also holds its maps.
    /// </summary>
    public partial class Layout
    {
        /// <summary>
        /// The most tiles a pattern has.
        /// </summary>
        public const int MAX_TILE = 64;

        public uint m_nScreenID;
        public LAYOUT_PATTERN m_nPattern;
        public Guid[] m_lstCamGUID = new Guid[MAX_TILE];
        public uint[] m_lstProfileID = new uint[MAX_TILE];
        public List<MapLayout> m_lstMap = new List<MapLayout>();
        /// <summary>
        /// The maps were deleted from the layout.
        /// </summary>
        public bool m_bDeleteMap;
        public Panorama m_PanoramaInfo = new Panorama();

        public Layout()
            : this(Guid.Empty, Guid.Empty)
        {
        }

        /// <summary>
        /// The panorama view of a panorama layout.
        /// </summary>
        [Serializable]
        public class Panorama
        {
            public bool m_bPanoramaLayout;
            /// <summary>
            /// The PTZ camera whose shots make the panorama.
            /// </summary>
            public Guid m_nPanoramaCamGUID = Guid.Empty;
            public int m_nStartPanAngle;
            public int m_nEndPanAngle;
            public int m_nStartTiltAngle;
            public int m_nEndTiltAngle;
            /// <summary>
            /// Degrees between two shots.
            /// </summary>
            public int m_nPanMoveValue;
            public int m_nTiltMoveValue;
            /// <summary>
            /// The camera's horizontal and vertical field of view, in degrees.
            /// </summary>
            public float m_fHorFov;
            public float m_fVerFov;
        }
    }

    /// <summary>
    /// A user's favorite: a pattern and the cameras of its tiles; its parent is the user.
    /// </summary>
    [Serializable]
    public class Favorite : BaseConfig
    {
        public string Name = "";
        public LAYOUT_PATTERN m_nPattern;
        public Guid[] m_lstCamGUID = new Guid[Layout.MAX_TILE];

        public Favorite()
            : base(Guid.NewGuid(), Guid.Empty, CONFIGURATION_TYPE.NONE)
        {
        }
    }
}
