// Stands in for the scheduled-backup service ("SSM Scheduler") that the configuration program reaches
// on TCP 127.0.0.1:19372: SBRequest messages as XML after their 4-byte length, as XMLConnection sends
// them. It works from the backup lists the program gives it in the XML file that XMLSchedule keeps:
// RUN reads them again, INIT_XML_DATABASE empties them. GET_STATUS is answered with one status row
// per channel of each job; the channel is named by its device's MAC address while device names are
// in use (the flag of GET_STATUS and of CHANGE_USE_DEVICES_NAME), by its uuid otherwise, and the
// start time is written in the language of the last LANGUAGE_CHANGE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using CommonLib;
using SBCommonLib;

namespace ScheduleBackupService
{
    public class SchedulerService
    {
        readonly XmlSerializer m_Serializer = new XmlSerializer(typeof(SBRequest));
        readonly TcpListener m_Listener;
        /// <summary>
        /// The files of the local DB folder as it is when the service starts.
        /// </summary>
        readonly XMLSchedule m_XMLSchedule = new XMLSchedule();
        List<SBBackupListItemXML> m_lstBackupList = new List<SBBackupListItemXML>();
        bool m_bUseDevicesName;
        LANGUAGE_TYPE m_nLanguage = LANGUAGE_TYPE.EN;

        public SchedulerService(int nPort = 19372)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, nPort);
            // A service started again takes the port while the last one's links still close.
            m_Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(AcceptThread) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        void AcceptThread()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    new Thread(() => Serve(client.GetStream())) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        void Serve(NetworkStream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                try
                {
                    while (true)
                    {
                        SBRequest sbReq = (SBRequest)m_Serializer.Deserialize(new MemoryStream(reader.ReadBytes(reader.ReadInt32())));
                        SBRequest sbRes = Answer(sbReq);
                        if (sbRes == null)
                            continue;
                        MemoryStream memory = new MemoryStream();
                        m_Serializer.Serialize(memory, sbRes);
                        stream.Write(BitConverter.GetBytes((int)memory.Length), 0, 4);
                        stream.Write(memory.ToArray(), 0, (int)memory.Length);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Carries out the command; only GET_STATUS has an answer.
        /// </summary>
        SBRequest Answer(SBRequest sbReq)
        {
            lock (this)
            {
                switch (sbReq.m_nCmdType)
                {
                    case SB_CMD_TYPE.RUN:
                        m_lstBackupList = m_XMLSchedule.GetXMLBackupListFromConfMan();
                        return null;
                    case SB_CMD_TYPE.INIT_XML_DATABASE:
                        m_lstBackupList.Clear();
                        return null;
                    case SB_CMD_TYPE.LANGUAGE_CHANGE:
                        m_nLanguage = (LANGUAGE_TYPE)sbReq.m_nResType;
                        return null;
                    case SB_CMD_TYPE.CHANGE_USE_DEVICES_NAME:
                        m_bUseDevicesName = sbReq.m_nResType == 1;
                        return null;
                    case SB_CMD_TYPE.GET_STATUS:
                        m_bUseDevicesName = sbReq.m_nResType == 1;
                        break;
                    default:
                        return null;
                }

                CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                    .FirstOrDefault(c => c.TwoLetterISOLanguageName.ToUpper() == m_nLanguage.ToString()) ?? CultureInfo.InvariantCulture;
                SBRequest sbRes = new SBRequest { m_nCmdType = SB_CMD_TYPE.GET_STATUS };
                foreach (SBBackupList job in m_lstBackupList)
                {
                    foreach (SBBackupList.SBAssignTable table in job.m_lstSBAssignTable)
                    {
                        sbRes.m_SBStatusList.AddRange(table.m_lstCHUID.Select(ch => new SBStatusList
                        {
                            m_strListName = job.m_strBackupListName,
                            m_strCameraName = m_bUseDevicesName ? table.m_strMACAddress : ch.ToString(),
                            m_strSchedule = job.m_dtStartTime.ToString("g", culture),
                            m_strStatus = job.m_bUse ? "Scheduled" : "Disabled",
                        }));
                    }
                }
                return sbRes;
            }
        }
    }
}
