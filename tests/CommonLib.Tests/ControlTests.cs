/*
 * Checks the event catalogue's lookup, filter, add, update, delete and language refresh, and the
 * analytics metadata parser. One sample metadata document is parsed from bytes and from a string.
 * It is then parsed again under a comma-decimal culture, with the fraction removed from the time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace CommonLib.Tests
{
    /// <summary>
    /// The event-type catalogue and the analytics metadata parser.
    /// </summary>
    public class ControlTests
    {
        [Fact]
        public void EventTable_InitGetAddUpdateDeleteRefresh()
        {
            EventTable table = new DataCenter().EvtTable;        // built and Init-ed on first read
            // The catalogue is expected to hold a fixed number of rows after Init.
            Assert.Equal(225, table.GetList().Count);
            // No name or description may carry leading or trailing whitespace.
            Assert.DoesNotContain(table.GetList(), e => e.m_strName != e.m_strName.Trim() || e.m_strDescription != e.m_strDescription.Trim());
            EventInfo info = table.Get(LOG_TYPE.SYSTEM);
            Assert.Equal(UNIT_TYPE.MGMT_SERVER, info.m_nUnitType);
            Assert.Equal("IDS_CMS_SYSTEM", info.m_strName);
            // GetList(unit) filters by unit type. The second check proves no row of another unit
            // type slips in.
            Assert.Contains(table.GetList(UNIT_TYPE.HA_SERVER), e => e.m_nLogType == LOG_TYPE.HIGH_AVAILABILITY);
            Assert.All(table.GetList(UNIT_TYPE.HA_SERVER), e => Assert.Equal(UNIT_TYPE.HA_SERVER, e.m_nUnitType));

            // Adding a log type that already exists is refused.
            Assert.False(table.Add(LOG_TYPE.SYSTEM, UNIT_TYPE.USER, EVENT_USE_TYPE.USE, 1, Color.Red, false, false, false));
            Assert.True(table.Update(LOG_TYPE.SYSTEM, EVENT_USE_TYPE.USE, 3, Color.Red, "Mine", "My text", true, ""));
            Assert.Equal(3, table.Get(LOG_TYPE.SYSTEM).m_nPriority);
            // RefreshLanguage overwrites the custom name and description. Here both come back as
            // the resource key.
            table.RefreshLanguage();
            Assert.Equal("IDS_CMS_SYSTEM", table.Get(LOG_TYPE.SYSTEM).m_strName);
            Assert.Equal("IDS_CMS_SYSTEM", table.Get(LOG_TYPE.SYSTEM).m_strDescription);

            Assert.True(table.Delete(LOG_TYPE.SYSTEM));
            Assert.Null(table.Get(LOG_TYPE.SYSTEM));
            // A second delete of the same type reports false instead of failing.
            Assert.False(table.Delete(LOG_TYPE.SYSTEM));
        }

        [Fact]
        public void EventTable_RefreshLanguage_ReachesEveryRowInitAdds()
        {
            EventTable table = new EventTable();
            table.Init();
            foreach (EventInfo e in table.GetList())
                table.Update(e.m_nLogType, e.m_nUseType, e.m_nPriority, e.m_Color, "stale", "stale", true, "");

            table.RefreshLanguage();

            // Selecting the log types still marked stale means a failure names the rows the
            // refresh missed.
            Assert.Empty(table.GetList().Where(e => e.m_strName == "stale").Select(e => e.m_nLogType));
        }

        /// <summary>
        /// Bounding box left 10, top 20, right 50, bottom 80 should read as RectangleF(10, 20, 40,
        /// 60): width is 50 - 10 and height is 80 - 20. ROIID "1,3" becomes the rule list {1, 3}.
        /// The event's ObjectId 7 ties Area 2, Enter and true to object 7.
        /// </summary>
        const string META_XML =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
            "<tt:MetadataStream xmlns:tt=\"http://www.onvif.org/ver10/schema\"><tt:VideoAnalytics>" +
            "<tt:Frame UtcTime=\"2020-01-02T03:04:05.678Z\">" +
            "<tt:Transformation><tt:Translate x=\"-1.0\" y=\"-1.0\"/><tt:Scale x=\"0.5\" y=\"0.25\"/></tt:Transformation>" +
            "<tt:Object ObjectId=\"7\"><tt:Appearance><tt:Shape>" +
            "<tt:BoundingBox left=\"10\" top=\"20\" right=\"50\" bottom=\"80\"/><tt:CenterOfGravity x=\"30\" y=\"50\"/>" +
            "</tt:Shape><tt:Extension><tt:SimpleItemDescription Name=\"ROIID\" Value=\"1,3\"/></tt:Extension></tt:Appearance></tt:Object>" +
            "</tt:Frame></tt:VideoAnalytics>" +
            "<tt:Event><tt:Data><tt:SimpleItem Name=\"ObjectId\" Value=\"7\"/><tt:SimpleItem Name=\"Area\" Value=\"2\"/>" +
            "<tt:SimpleItem Name=\"Action\" Value=\"Enter\"/><tt:SimpleItem Name=\"State\" Value=\"true\"/></tt:Data></tt:Event>" +
            "</tt:MetadataStream>";

        [Fact]
        public void MetaInfo_ParsesOnvifMetadata_FromBytesAndFromString()
        {
            // Bytes are the default input. Setting m_XMLType to string makes the parser read
            // m_strMetaData instead.
            MetaInfo fromBytes = new MetaInfo { m_btMetaData = Encoding.UTF8.GetBytes(META_XML) };
            MetaInfo fromString = new MetaInfo { m_XMLType = typeof(string), m_strMetaData = META_XML };

            foreach (MetaInfo meta in new[] { fromBytes, fromString })
            {
                meta.ParseMetaDataList();
                // Parsed objects are keyed by ObjectId.
                MetaRect rect = meta.m_dicMetaRect[7];
                Assert.Equal(new RectangleF(10, 20, 40, 60), rect.m_rectBoundingBox);
                Assert.Equal(new PointF(30, 50), rect.m_posCenterOfGravity);
                // The expected time has no milliseconds, so the .678 fraction is not kept.
                Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), rect.m_tDateTime);
                Assert.Equal(new List<int> { 1, 3 }, rect.m_lstIVRuleID);
                Assert.Equal(MetaRect.EVT_TYPE.ENTER, rect.m_nEvent_Type);
                Assert.True(rect.m_bState);
                // The Area item sets both the analytics type and, from its value 2, the analytics
                // ID.
                Assert.Equal(MetaInfo.VA_TYPE.AREA, meta.m_VAType);
                Assert.Equal(2, meta.m_VAId);
                Assert.Equal(new SizeF(-1, -1), meta.m_Translate);
                Assert.Equal(new SizeF(0.5f, 0.25f), meta.m_Scale);
            }
        }

        [Fact]
        public void MetaInfo_ParsesUnderACommaLocale_AndATimeWithoutFraction()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma decimal separator, so "0.5" only parses to 0.5 if the parser
            // ignores the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                MetaInfo meta = new MetaInfo { m_XMLType = typeof(string), m_strMetaData = META_XML.Replace(".678Z", "Z") };
                meta.ParseMetaDataList();
                Assert.Equal(new SizeF(0.5f, 0.25f), meta.m_Scale);
                Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), meta.m_dicMetaRect[7].m_tDateTime);
            }
            finally
            {
                // Restored in finally so later tests on this thread keep their culture.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
