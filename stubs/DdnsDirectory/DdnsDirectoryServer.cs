// Stands in for the DalbeRex DDNS directory server: the TCP service that CommonLib.DalbeRexDDNS asks,
// in BMSP/0.3, for the address of a device by its DDNS ID. It listens on loopback only and answers
// from its own table of IDs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DdnsDirectory
{
    /// <summary>
    /// One registered device: where it is and on which ports it serves.
    /// </summary>
    public class DdnsEntry
    {
        public string m_strAddress, m_strLocation, m_strDescription;
        public int m_nStreamPort, m_nWebPort;
    }

    /// <summary>
    /// Answers each "DIRGETSVRINFO" request with the entry of its ID, or 400 when the table lacks it.
    /// Port 0 picks a free port; Port tells which.
    /// </summary>
    public class DdnsDirectoryServer : IDisposable
    {
        readonly TcpListener m_Listener;
        readonly Dictionary<string, DdnsEntry> m_lstEntry;

        public DdnsDirectoryServer(int nPort, Dictionary<string, DdnsEntry> lstEntry)
        {
            m_lstEntry = lstEntry;
            m_Listener = new TcpListener(IPAddress.Loopback, nPort);
            m_Listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        void Run()
        {
            while (true)
            {
                TcpClient client;
                try { client = m_Listener.AcceptTcpClient(); }
                catch { return; }
                using (client)
                {
                    // A request ends with a blank line.
                    NetworkStream stream = client.GetStream();
                    StringBuilder sbRequest = new StringBuilder();
                    byte[] buffer = new byte[1024];
                    int nRead;
                    while (!sbRequest.ToString().Contains("\r\n\r\n") && (nRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        sbRequest.Append(Encoding.ASCII.GetString(buffer, 0, nRead));

                    byte[] reply = Encoding.ASCII.GetBytes(Answer(sbRequest.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)));
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }

        string Answer(string[] lines)
        {
            if (lines[0] != "DIRGETSVRINFO BMSP/0.3")
                return "BMSP/0.3 400 Bad Request\r\n\r\n";

            string strId = Array.Find(lines, l => l.StartsWith("ID: "));
            DdnsEntry entry;
            if (strId == null || !m_lstEntry.TryGetValue(strId.Substring(4), out entry))
                return "BMSP/0.3 400 No ID Exist\r\n\r\n";

            return string.Format("BMSP/0.3 200 OK\r\nIP: {0}\r\nLOCATION: {1}\r\nDESCRIPTION: {2}\r\nSTREAM_PORT: {3}\r\nWEB_PORT: {4}\r\n\r\n",
                entry.m_strAddress, entry.m_strLocation, entry.m_strDescription, entry.m_nStreamPort, entry.m_nWebPort);
        }

        public void Dispose()
        {
            m_Listener.Stop();
        }
    }
}
