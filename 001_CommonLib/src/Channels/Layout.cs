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

        public string Name = "";
        public string Description = "";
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
