/*
 * Defines plain data objects for maps. MapLayout links a map object to a unit by UUID or numeric
 * ID and holds its type, command, coordinates and display settings. MapOrder carries a group and
 * link, zoom ratio, PTZ area and tile command. Docking pairs a flag with a form manager.
 */
using System;
using CommonLib.IManager;
using System.Drawing;

namespace CommonLib.Control
{
    [Serializable]
    public partial class MapLayout : BaseObj
    {
        /// <summary>
        /// Each e_ name is an alias with the same value as its short name, so e_TEXT_LOCATION_TOP
        /// equals TOP (0) and e_TEXT_NONE equals NONE (5); both names compare equal and either can
        /// be parsed.
        /// </summary>
        public enum TEXT_LOCATION
        {
            TOP, BOTTOM, RIGHT, LEFT, CENTER, NONE,
            e_TEXT_LOCATION_TOP = TOP, e_TEXT_LOCATION_BOTTOM = BOTTOM, e_TEXT_LOCATION_RIGHT = RIGHT,
            e_TEXT_LOCATION_LEFT = LEFT, e_TEXT_LOCATION_CENTER = CENTER, e_TEXT_NONE = NONE,
        }
        public Guid m_LinkedUuid = Guid.Empty;
        public uint m_nLinkedMID = 0;
        public MAP_OBJECT_TYPE m_MapObjectType;
        public MAP_OBJECT_SUBTYPE m_MapObjectSubType;
        public MAP_SETUP_COMMAND m_MapCommand;
        public MAP_COORD_TYPE m_nMapCoordType;

        /// <summary>
        /// Untyped slot; nothing here checks what type is stored in it.
        /// </summary>
        public object Obj = null;

        public string m_strMapName = "";
        public string m_strName = "";
        public string m_strMapDescription = "";
        public string m_strPicFilePath = "";
        /// <summary>
        /// The size factor starts at 1 and the font size at 10.
        /// </summary>
        public float m_nIconSize = 1;
        public float Logitude = 0;
        public float Latitude = 0;

        public uint m_nFontSize = 10;
        public TEXT_LOCATION m_TextLocation;
        /// <summary>
        /// Starts at -1 rather than 0.
        /// </summary>
        public int SelectedMID = -1;
    }
    
    [Serializable]
    public class MapOrder : BaseObj
    {
        public Guid m_GroupUuid = Guid.Empty;
        public Guid m_LinkedUuid = Guid.Empty;
        public uint m_nLinkedMID = 0;
        public object m_objData = null;
        
        public string m_strName = "";
        /// <summary>
        /// Defaults to 1.0, and the PTZ area to an empty rectangle at the origin.
        /// </summary>
        public float m_ZoomRatio = 1.0f;
        public Rectangle m_rectPTZArea = new Rectangle(0,0,0,0);
        public XMAPTILE_CMD MapTile_Cmd;
        public bool m_bLoadMapGroup = false;             

    }



    [Serializable]
    public class Docking : BaseObj
    {
        public bool m_bDocking;
        public BaseFormMan m_FormMan;
    }
}
