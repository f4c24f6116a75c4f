// Stands in for the recording servers as the configuration program's media manager reaches them on
// its MAN_MEDIA_SVR port (REQ_MS). Each server keeps its configuration as the recording-server XML
// classes hold it (an ObjectList: its disks, record and SSL settings, cameras, archiving
// schedules); a request reads it or changes it and the answer carries the XML back in the request's
// MediaServerConfig. A server that is not in the table does not answer.
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using XmlLib;

namespace ClientPeers
{
    public class RecordingServerPeer : BaseMan
    {
        public Dictionary<Guid, ObjectList> m_dicServer = new Dictionary<Guid, ObjectList>();

        public RecordingServerPeer()
        {
            m_nManType = MAN_TYPE.MAN_MEDIA_SVR;
        }

        /// <summary>
        /// Answers the whole configuration (GET_MEDIASERVER, CAMERA_LIST), the disk list, the
        /// record settings and the archiving schedules, and changes one disk (found by name), the
        /// disks and record settings (UPDATE_BACKUP), the SSL setting (SECURITY), the cameras'
        /// settings (ADD_CAMERA) or one archiving schedule (found by uid); other requests go
        /// unanswered.
        /// </summary>
        public override int Request(ref RequestObj ReqObj)
        {
            MediaServerConfig config = (ReqObj.m_lstData.Count > 0) ? ReqObj.m_lstData[0] as MediaServerConfig : null;
            ObjectList server;
            lock (m_dicServer)
            {
                if (config == null || !m_dicServer.TryGetValue(config.Uuid, out server))
                    return 0;
                MediaServerConfig.CommandType nCommand = (MediaServerConfig.CommandType)config.m_nMsCommand;
                MediaServerConfig.SUB_COMMAND nSubCommand = (MediaServerConfig.SUB_COMMAND)config.m_nMsSubCommand;
                // The camera list is answered with the disks, as the client's store takes it.
                if (nCommand == MediaServerConfig.CommandType.MS_GET_INFO && (nSubCommand == MediaServerConfig.SUB_COMMAND.MS_GET_MEDIASERVER || nSubCommand == MediaServerConfig.SUB_COMMAND.MS_CAMERA_LIST))
                    config.m_strXmlData = XMLSerializeManager.SerializeString(server);
                else if (nCommand == MediaServerConfig.CommandType.MS_GET_INFO && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_DISK_INFO)
                    config.m_strXmlData = XMLSerializeManager.SerializeString(new DiskInfoList { DbParentGuid = server.DbGuid, DiskInfo = server.DiskInfo });
                else if (nCommand == MediaServerConfig.CommandType.MS_GET_INFO && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_RECORD_INFO)
                    config.m_strXmlData = XMLSerializeManager.SerializeString(server.RecordInfo[0]);
                else if (nCommand == MediaServerConfig.CommandType.MS_GET_INFO && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_ARCHIVING)
                    config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { MsArchivingSchedule = server.MsArchivingSchedule });
                else if (nCommand == MediaServerConfig.CommandType.MS_UPDATE_DB && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_DISK_INFO)
                {
                    DiskInfo disk = XMLSerializeManager.DeserializeObject<DiskInfo>(config.m_strXmlData);
                    server.DiskInfo = server.DiskInfo.Select(d => d.DiskName == disk.DiskName ? disk : d).ToArray();
                }
                else if (nCommand == MediaServerConfig.CommandType.MS_UPDATE_DB && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_UPDATE_BACKUP)
                {
                    // The settings page's disks (by name; a detached one is sent as an empty slot)
                    // and record settings.
                    ObjectList change = XMLSerializeManager.DeserializeObject<ObjectList>(config.m_strXmlData);
                    if (change.DiskInfo != null)
                        server.DiskInfo = server.DiskInfo.Select(d => change.DiskInfo.FirstOrDefault(c => c != null && c.DiskName == d.DiskName) ?? d).ToArray();
                    if (change.RecordInfo != null)
                        server.RecordInfo = change.RecordInfo;
                }
                else if (nCommand == MediaServerConfig.CommandType.MS_UPDATE_DB && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_SECURITY)
                {
                    // The settings page's SSL setting is kept and answered.
                    server.MsSSLCfg = XMLSerializeManager.DeserializeObject<ObjectList>(config.m_strXmlData).MsSSLCfg;
                    config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { MsSSLCfg = server.MsSSLCfg });
                }
                else if (nCommand == MediaServerConfig.CommandType.MS_UPDATE_DB && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_ADD_CAMERA)
                {
                    // Cameras of the server (by DbGuid) with their new settings (disks, profiles).
                    ObjectList change = XMLSerializeManager.DeserializeObject<ObjectList>(config.m_strXmlData);
                    server.MsCamera = server.MsCamera.Select(c => change.MsCamera.FirstOrDefault(n => n.DbGuid == c.DbGuid) ?? c).ToArray();
                }
                else if (nCommand == MediaServerConfig.CommandType.MS_UPDATE_DB && nSubCommand == MediaServerConfig.SUB_COMMAND.MS_ARCHIVING)
                {
                    // The schedule sent first replaces the one of its uid, and is answered.
                    MsArchivingSchedule schedule = XMLSerializeManager.DeserializeObject<ObjectList>(config.m_strXmlData).MsArchivingSchedule[0];
                    server.MsArchivingSchedule = server.MsArchivingSchedule.Select(s => s.uid == schedule.uid ? schedule : s).ToArray();
                    config.m_strXmlData = XMLSerializeManager.SerializeString(new ObjectList { MsArchivingSchedule = new[] { schedule } });
                }
                else
                    return 0;
            }
            ReqObj.m_nResCode = RES_CODE.SUCCESS;
            return OnResponseEx(ReqObj);
        }
    }
}
