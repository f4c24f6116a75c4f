/*
 * Sends SBRequest messages over TCP and reads replies back. Request_ConfMan serializes a request
 * to XML and writes its length, then the XML bytes. Connect drops any earlier link, opens a new
 * one and starts a background thread on that stream. The thread reads a length, then that many
 * bytes, and passes each decoded request to the callback until the stream ends or fails. Close
 * clears the client and stream, so IsConnected is false and sends return false until Connect
 * succeeds again.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace SBCommonLib
{
    /// <summary>
    /// The TCP link to the scheduled-backup service. Each message is an SBRequest as XML, sent
    /// after its byte count (4 bytes, little endian). Replies are read on a thread of their own
    /// and handed to the callback.
    /// </summary>
    public class XMLConnection
    {
        private readonly Action<SBRequest> m_CallBack;
        private readonly XmlSerializer m_Serializer = new XmlSerializer(typeof(SBRequest));
        private TcpClient m_Client;
        private NetworkStream m_Stream;

        public XMLConnection(Action<SBRequest> callBack)
        {
            m_CallBack = callBack;
        }

        /// <summary>
        /// True on the service's side of the link, false on the configuration program's.
        /// </summary>
        public bool IsScheduleBackup { get; set; }

        public bool IsConnected
        {
            get { return m_Client != null && m_Client.Connected; }
        }

        /// <summary>
        /// False when the service does not answer; the caller tries again later.
        /// </summary>
        public bool Connect(string strIP, ushort nPort)
        {
            // Closing first means a second Connect drops the earlier link rather than leaving it
            // open beside the new one.
            Close();
            try
            {
                m_Client = new TcpClient();
                m_Client.Connect(strIP, nPort);
                m_Stream = m_Client.GetStream();
            }
            catch (SocketException)
            {
                Close();
                return false;
            }

            Thread thread = new Thread(ReceiveThread) { IsBackground = true };
            // The thread gets the stream as an argument, not the field, so a later Close or
            // Connect that clears or replaces m_Stream does not change the stream it reads.
            thread.Start(m_Stream);
            return true;
        }

        public bool Request_ConfMan(SBRequest sbReq)
        {
            if (!IsConnected)
                return false;

            byte[] btXml;
            using (MemoryStream memory = new MemoryStream())
            {
                m_Serializer.Serialize(memory, sbReq);
                btXml = memory.ToArray();
            }
            try
            {
                // BitConverter.GetBytes on an int always gives 4 bytes; for example, a 300-byte
                // XML sends 2C 01 00 00 on a little-endian machine.
                m_Stream.Write(BitConverter.GetBytes(btXml.Length), 0, 4);
                m_Stream.Write(btXml, 0, btXml.Length);
                return true;
            }
            catch (IOException)
            {
                // A failed write drops the link, so later sends return false until Connect
                // succeeds again.
                Close();
                return false;
            }
        }

        private void ReceiveThread(object objStream)
        {
            NetworkStream stream = (NetworkStream)objStream;
            try
            {
                byte[] btLength = new byte[4];
                // A false result means the peer closed the stream between or inside messages; the
                // loop ends with no callback for the partial message.
                while (ReadAll(stream, btLength))
                {
                    byte[] btXml = new byte[BitConverter.ToInt32(btLength, 0)];
                    if (!ReadAll(stream, btXml))
                        break;
                    using (MemoryStream memory = new MemoryStream(btXml))
                        m_CallBack((SBRequest)m_Serializer.Deserialize(memory));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
        }

        private static bool ReadAll(NetworkStream stream, byte[] btBuffer)
        {
            int nRead = 0;
            while (nRead < btBuffer.Length)
            {
                // Read can return fewer bytes than asked, so the loop repeats until the buffer is
                // full; a return of 0 means the stream has ended.
                int n = stream.Read(btBuffer, nRead, btBuffer.Length - nRead);
                if (n == 0)
                    return false;
                nRead += n;
            }
            return true;
        }

        private void Close()
        {
            if (m_Client != null)
                m_Client.Close();
            m_Client = null;
            m_Stream = null;
        }
    }
}
