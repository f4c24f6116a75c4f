using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    /// <summary>
    /// The event page's Apply and the recording-server page's record info and Apply, with the calls
    /// and objects the pages send.
    /// </summary>
    public class PageApplyTests
    {
        [Fact]
        public void EventPageApplyBringsTheTable()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstTable = b.Record("OnResEventTable");
                List<object> lstUpdate = b.Record("UpdateUnitList");
                // The page edits a copy of the table and sends it whole.
                b.m_ConfigMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
                EventTable table = (EventTable)((EventTable)lstTable.Single()).Copy();
                EventInfo motion = table.Get(LOG_TYPE.MOTION_DETECT);
                table.Update(motion.m_nLogType, motion.m_nUseType, 3, motion.m_Color, "Motion", "", true, motion.m_strExtKey);
                b.Send(REQ_TYPE.SET_EVENT_TABLE, SUB_REQ_TYPE.NONE, table);

                EventTable answer = (EventTable)((List<BaseObj>)lstUpdate.Single()).Single();
                Assert.Equal(3, answer.Get(LOG_TYPE.MOTION_DETECT).m_nPriority);
                Assert.Equal(3, b.m_Store.m_EventTable.Get(LOG_TYPE.MOTION_DETECT).m_nPriority);
            }
        }

        [Fact]
        public void RecordingServerPageGetsRecordInfoAndAppliesSSL()
        {
            Recorder rs = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER) { Name = "RS", Status = ENTITY_STATUS.ONLINE };
            string strRs = rs.Uuid.ToString();
            using (BackEnd b = new BackEnd(rs))
            {
                b.m_RecordingServers.m_dicServer[rs.Uuid] = new ObjectList { DbGuid = strRs,
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1" } },
                    RecordInfo = new[] { new RecordInfo { DbParentGuid = strRs, MaxPreRec = 5 } },
                    MsSSLCfg = new[] { new MsSSLCfg { UseSSL = 0 } } };
                b.LogIn();

                // The server chosen in the list: its record info.
                List<object> lstRecord = b.Record("GetMediaServerRecordInfo");
                b.Send(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO, rs);
                Assert.Equal(new object[] { strRs, 5u }, new object[] { ((RecordInfo)lstRecord.Single()).DbParentGuid, ((RecordInfo)lstRecord.Single()).MaxPreRec });

                // Apply, once its disks have come back: the record, disk and SSL settings.
                List<object> lstSSL = b.Record("UpdateRecordingServerSSLoption");
                b.m_ConfigMan.RequestCall(REQ_TYPE.CM_RS, SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO, new ObjectList {
                    RecordInfo = new[] { new RecordInfo { DbParentGuid = strRs, MaxPreRec = 5 } },
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1" } },
                    MsSSLCfg = new[] { new MsSSLCfg { UseSSL = 1 } } });
                b.Pump();
                ObjectList answer = (ObjectList)lstSSL.Single();
                Assert.Equal(new object[] { strRs, 1u }, new object[] { answer.DbGuid, answer.MsSSLCfg.Single().UseSSL });
                Assert.Equal(1u, b.m_RecordingServers.m_dicServer[rs.Uuid].MsSSLCfg.Single().UseSSL);
            }
        }
    }
}
