/*
 * Parses video analytics metadata XML into per-object records. A MetaInfo holds the raw metadata
 * as bytes or as text, and m_XMLType chooses which one ParseMetaDataList reads. The parse walks
 * the XML once and collects values from tt: elements into local state. At each closing tt:Object
 * it stores a MetaRect in m_dicMetaRect keyed by object ID, and at each closing tt:Data it applies
 * the event action and state to the MetaRect named by an ObjectId item. Translate, scale and the
 * analytics type and ID go straight onto the MetaInfo. Dispose releases the byte buffer and the
 * rectangle dictionary, so it belongs after parsing and reading the results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Diagnostics;


namespace CommonLib.Control
{
    [Serializable]
    public class MetaInfo : BaseCommand
    {
        /// <summary>
        /// The values are fixed by explicit numbers. ParseMetaDataList sets only AREA, LINE and
        /// ALARM_IN, from SimpleItem names Area, Line and AlarmInID.
        /// </summary>
        public enum VA_TYPE
        {
            NONE = 0, AREA = 1, LINE = 2, ALARM_IN = 3, MASK = 4, ADV_TYPE_ASD = 5
        }
        public uint m_nMediaID;

        public uint m_nTimeStamp;
        /// <summary>
        /// Read by ParseMetaDataList only when m_XMLType is typeof(byte[]), the default.
        /// </summary>
        public byte[] m_btMetaData;
        /// <summary>
        /// Read by ParseMetaDataList only when m_XMLType is typeof(string).
        /// </summary>
        public string m_strMetaData;
        public VA_TYPE m_VAType;

        /// <summary>
        /// Selects the metadata source. Any type other than byte[] or string makes
        /// ParseMetaDataList read nothing and return with no change.
        /// </summary>
        public Type m_XMLType = typeof(byte[]);
        /// <summary>
        /// Both stay (0,0) unless the metadata has a tt:Translate or tt:Scale element with at least
        /// two attributes.
        /// </summary>
        public SizeF m_Translate = new SizeF(0, 0);
        public SizeF m_Scale = new SizeF(0, 0);

        /// <summary>
        /// Stays -1 until a SimpleItem named Area, Line or AlarmInID supplies an ID; a later such
        /// item overwrites an earlier one.
        /// </summary>
        public int m_VAId = -1;

        /// <summary>
        /// Keyed by the ID from tt:Object, so an object with no ID attribute is stored under -1.
        /// Parsing the same instance again updates existing entries rather than starting over.
        /// </summary>
        public Dictionary<int, MetaRect> m_dicMetaRect = new Dictionary<int, MetaRect>();
        /// <summary>
        /// ParseMetaDataList neither fills nor reads this dictionary.
        /// </summary>
        public Dictionary<int, MetaRule> m_dicMetaRule = new Dictionary<int, MetaRule>();


        /// <summary>
        /// Member-wise clone: the copy shares the byte array and both dictionaries with the
        /// original. Parsing into one, or calling Dispose on one, changes the rectangles the other
        /// sees.
        /// </summary>
        public MetaInfo Copy()
        {
            return (MetaInfo)this.MemberwiseClone();
        }

        /// <summary>
        /// Empties and drops the byte buffer and the rectangle dictionary, and leaves the string
        /// source and m_dicMetaRule as they are. Afterwards ParseMetaDataList on byte input does
        /// nothing, because the buffer is null. On string input the dictionary lookup throws as
        /// soon as a tt:Object closes; the exception is caught and traced.
        /// </summary>
        public void Dispose()
        {
            if (m_btMetaData != null && m_btMetaData.Length > 0)
            {
                m_btMetaData.Initialize();
                Array.Resize<byte>(ref m_btMetaData, 0);
                m_btMetaData = null;
            }

            if (m_dicMetaRect != null)
            {
                m_dicMetaRect.Clear();
                m_dicMetaRect = null;
            }
        }

        public void ParseMetaDataList()
        {
            try
            {
                // Stays null when the chosen source is null or empty, which skips the whole parse.
                XmlTextReader xmlReader = null;
                if (m_XMLType == typeof(byte[]))
                {
                    if (m_btMetaData != null && m_btMetaData.Length > 0)
                    { 
                        xmlReader = new XmlTextReader(new MemoryStream(m_btMetaData));
                    }
                }
                else if (m_XMLType == typeof(string))
                {
                    if (m_strMetaData != null && m_strMetaData.Length > 0)
                    {
                        xmlReader = new XmlTextReader(new StringReader(m_strMetaData));
                    }
                }

                if (xmlReader != null)
                {
                    // Stops the reader from resolving external DTDs or entities.
                    xmlReader.XmlResolver = null;

                    // Parse state carried between elements. nObjectID is reset after each
                    // tt:Object, and the ObjectId, rule list, action and state after each tt:Data.
                    // The bounding box, centre of gravity and frame time are never reset, so an
                    // object missing one of those elements inherits the previous object's value.
                    int nObjectID = -1;
                    List<int> lsIVRuleID = null;
                    RectangleF rBoundingBox = new RectangleF(0, 0, 0, 0);
                    PointF posCenterOfGravity = new PointF(0, 0);
                    // An object that closes before any tt:Frame gets this local current time.
                    DateTime tDateTime = DateTime.Now;
                    bool bSensor = false;

                    int nMetaObjectID = -1;
                    MetaRect.EVT_TYPE nEventType = MetaRect.EVT_TYPE.NONE;
                    while (xmlReader.Read())
                    {
                        switch (xmlReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                // Names are matched with their literal tt: prefix, so XML that
                                // binds the same namespace to another prefix matches none of these
                                // checks. The checks are separate ifs, but the names differ, so
                                // each element satisfies at most one of them.
                                if (xmlReader.Name == "tt:Translate" && xmlReader.AttributeCount >= 2)
                                {
                                    // The attributes are read by position, not by name, so their
                                    // order in the XML matters. float.Parse uses the invariant
                                    // culture's decimal separator.
                                    m_Translate.Width = float.Parse(xmlReader.GetAttribute(0), CultureInfo.InvariantCulture);
                                    m_Translate.Height = float.Parse(xmlReader.GetAttribute(1), CultureInfo.InvariantCulture);
                                }
                                if (xmlReader.Name == "tt:Scale" && xmlReader.AttributeCount >= 2)
                                {
                                    m_Scale.Width = float.Parse(xmlReader.GetAttribute(0), CultureInfo.InvariantCulture);
                                    m_Scale.Height = float.Parse(xmlReader.GetAttribute(1), CultureInfo.InvariantCulture);
                                }
                                // The first attribute must be an integer object ID. Any other text
                                // throws and ends the parse.
                                if (xmlReader.Name == "tt:Object" && xmlReader.AttributeCount >= 1)
                                {
                                    nObjectID = int.Parse(xmlReader.GetAttribute(0));
                                }
                                if (xmlReader.Name == "tt:Frame" && xmlReader.AttributeCount >= 1)
                                {
                                    string strTime = xmlReader.GetAttribute(0);
                                    // Reads an xs:dateTime such as "2020-01-02T03:04:05.678Z" or
                                    // "2020-01-02T03:04:05Z" as UTC, cut to whole seconds. A value
                                    // that is not a valid xs:dateTime throws and the parse stops.
                                    tDateTime = XmlConvert.ToDateTime(strTime, XmlDateTimeSerializationMode.Utc);
                                    tDateTime = tDateTime.AddTicks(-(tDateTime.Ticks % TimeSpan.TicksPerSecond));
                                }
                                // The four attributes are read as left, top, right and bottom and
                                // turned into position and size. For example, 10, 20, 50 and 80
                                // give X 10, Y 20, Width 40 and Height 60. If right is less than
                                // left, the width comes out negative.
                                if (xmlReader.Name == "tt:BoundingBox" && xmlReader.AttributeCount >= 4)
                                {
                                    rBoundingBox.X = float.Parse(xmlReader.GetAttribute(0), CultureInfo.InvariantCulture);
                                    rBoundingBox.Y = float.Parse(xmlReader.GetAttribute(1), CultureInfo.InvariantCulture);
                                    rBoundingBox.Width = float.Parse(xmlReader.GetAttribute(2), CultureInfo.InvariantCulture) - float.Parse(xmlReader.GetAttribute(0), CultureInfo.InvariantCulture);
                                    rBoundingBox.Height = float.Parse(xmlReader.GetAttribute(3), CultureInfo.InvariantCulture) - float.Parse(xmlReader.GetAttribute(1), CultureInfo.InvariantCulture);
                                }
                                if (xmlReader.Name == "tt:CenterOfGravity" && xmlReader.AttributeCount >= 2)
                                {
                                    posCenterOfGravity.X = float.Parse(xmlReader.GetAttribute(0), CultureInfo.InvariantCulture);
                                    posCenterOfGravity.Y = float.Parse(xmlReader.GetAttribute(1), CultureInfo.InvariantCulture);
                                }
                                // Only a description whose first attribute is exactly ROIID
                                // counts. Its second attribute is split on commas, so 1,3,7 yields
                                // [1, 3, 7], while a blank or non-numeric piece, as in 1,,3,
                                // throws and stops the parse. The same list object is given to
                                // every object that closes before the next tt:Data.
                                if (xmlReader.Name == "tt:SimpleItemDescription" && xmlReader.AttributeCount >= 2 && xmlReader.GetAttribute(0) == "ROIID")
                                {
                                    lsIVRuleID = xmlReader.GetAttribute(1).Split(',').Select(id => int.Parse(id)).ToList();
                                }
                                // The first attribute names the item and the second holds its
                                // value. Area, Line and AlarmInID set the type and ID on the
                                // MetaInfo itself, so the last one in the document wins.
                                if (xmlReader.Name == "tt:SimpleItem" && xmlReader.AttributeCount >= 2)
                                {
                                    string strSimpleItemResult = xmlReader.GetAttribute(0);
                                    if (strSimpleItemResult == "Area")
                                    {
                                        m_VAType = VA_TYPE.AREA;
                                        m_VAId = int.Parse(xmlReader.GetAttribute(1));
                                    }
                                    else if (strSimpleItemResult == "Line")
                                    {
                                        m_VAType = VA_TYPE.LINE;
                                        m_VAId = int.Parse(xmlReader.GetAttribute(1));
                                    }
                                    else if (strSimpleItemResult == "AlarmInID")
                                    {
                                        m_VAType = VA_TYPE.ALARM_IN;
                                        m_VAId = int.Parse(xmlReader.GetAttribute(1));
                                    }
                                    if (strSimpleItemResult == "State")
                                    {
                                        // Only the exact lowercase text true sets the state; True
                                        // or 1 count as false.
                                        if (xmlReader.GetAttribute(1) == "true")
                                        {
                                            bSensor = true;
                                        }
                                        else
                                        {
                                            bSensor = false;
                                        }
                                    }
                                    // Names the stored object that the pending action and state
                                    // apply to when tt:Data closes.
                                    if (strSimpleItemResult == "ObjectId")
                                    {
                                        nMetaObjectID = int.Parse(xmlReader.GetAttribute(1));
                                    }
                                    // Matching is case-sensitive, and any other action text leaves
                                    // the previous value in place.
                                    if (strSimpleItemResult == "Action")
                                    {
                                        string strAction = xmlReader.GetAttribute(1);
                                        if (strAction == "Enter")
                                        {
                                            nEventType = MetaRect.EVT_TYPE.ENTER;
                                        }
                                        else if (strAction == "Exit")
                                        {
                                            nEventType = MetaRect.EVT_TYPE.EXIT;
                                        }
                                        else if (strAction == "Left")
                                        {
                                            nEventType = MetaRect.EVT_TYPE.LEFT;
                                        }
                                        else if (strAction == "Right")
                                        {
                                            nEventType = MetaRect.EVT_TYPE.RIGHT;
                                        }
                                    }
                                }
                                break;
                            case XmlNodeType.EndElement:
                                // Updates the stored rectangle for this ID or adds a new one. The
                                // same ID repeated in one document, or across parses, overwrites
                                // the earlier geometry instead of adding a duplicate.
                                if (xmlReader.Name == "tt:Object")
                                {
                                    MetaRect metaRect = null;
                                    m_dicMetaRect.TryGetValue(nObjectID, out metaRect);
                                    if (metaRect != null)
                                    {
                                        metaRect.m_rectBoundingBox = rBoundingBox;
                                        metaRect.m_posCenterOfGravity = posCenterOfGravity;
                                        metaRect.m_tDateTime = tDateTime;
                                        metaRect.m_lstIVRuleID = lsIVRuleID;
                                    }
                                    else
                                    {
                                        metaRect = new MetaRect()
                                        {
                                            m_nObjectID = nObjectID,
                                            m_rectBoundingBox = rBoundingBox,
                                            m_posCenterOfGravity = posCenterOfGravity,
                                            m_tDateTime = tDateTime,
                                            m_lstIVRuleID = lsIVRuleID
                                        };

                                        m_dicMetaRect.Add(nObjectID, metaRect);
                                    }

                                    // Reset so that a following tt:Object without an ID attribute
                                    // is stored under -1, not under this ID.
                                    nObjectID = -1;
                                }
                                // Applies the pending action and state to the object named by
                                // ObjectId. If no tt:Object with that ID has closed yet, the
                                // values are dropped, so a tt:Data block must follow its object in
                                // the document. All per-data state is then cleared, including the
                                // rule ID list.
                                if (xmlReader.Name == "tt:Data")
                                {
                                    MetaRect MetaRect = null;
                                    m_dicMetaRect.TryGetValue(nMetaObjectID, out MetaRect);

                                    if (MetaRect != null)
                                    {
                                        MetaRect.m_nEvent_Type = nEventType;
                                        MetaRect.m_bState = bSensor;
                                    }

                                    nMetaObjectID = -1;
                                    lsIVRuleID = null;
                                    nEventType = MetaRect.EVT_TYPE.NONE;
                                    bSensor = false;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse or format error ends up here. It is written to the trace output and
                // the method returns, keeping whatever was parsed before the failure.
                Trace.WriteLine("[EXCEPTION]MetaData Parsing : " + e.Message + "\n위치: " + e.StackTrace);
            }

            
        }
    }

    /// <summary>
    /// One object from the metadata: its ID, box, centre, frame time and rule IDs, plus the last
    /// action and state from a tt:Data block.
    /// </summary>
    [Serializable]
    public class MetaRect : BaseCommand
    {
        public enum EVT_TYPE
        {
            NONE, ENTER, EXIT, LEFT, RIGHT
        }

        public int m_nObjectID = -1;
        public EVT_TYPE m_nEvent_Type;
        public bool m_bState;

        /// <summary>
        /// Starts as an empty list, but ParseMetaDataList replaces it with the parsed list, which
        /// is null when no ROIID description came before the object.
        /// </summary>
        public List<int> m_lstIVRuleID = new List<int>();

        /// <summary>
        /// Holds position and size, not corner coordinates, as converted in ParseMetaDataList.
        /// </summary>
        public RectangleF m_rectBoundingBox = new RectangleF(0, 0, 0, 0);
        public PointF m_posCenterOfGravity = new PointF(0, 0);
        public DateTime m_tDateTime;

        public void Dispose()
        {

        }
    }

    /// <summary>
    /// A rule record with a type, a centre point, two counters and a point array; ParseMetaDataList
    /// does not create these.
    /// </summary>
    [Serializable]
    public class MetaRule : BaseCommand
    {
        public enum VA_TYPE
        {
            NONE, COUNT
        }

        public int m_nObjectID = -1;

        public VA_TYPE m_nRule_Type;
        public PointF m_posCenterOfGravity = new PointF(0, 0);

        public int m_InCount;
        public int m_nOutCount;
        public Point[] m_arrPoints;

        public void Dispose()
        {
        }
    }
}
