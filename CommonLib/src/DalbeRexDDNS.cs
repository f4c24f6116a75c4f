/*
 * Looks up a device's connection details through a DDNS server. GetAddress resolves
 * DEF_VALUE.DDNS_URL, connects over TCP, sends one DIRGETSVRINFO request carrying the ID and
 * passes the reply text to DalbeRexInfo. Every outcome, failure included, comes back as a
 * DalbeRexInfo instead of an exception.
 */
namespace CommonLib
{
    using System.Net.Sockets;
    using System.Net;
    using System.Text;

    public static class DalbeRexDDNS
    {
        /// <summary>
        /// The socket receive buffer and the reply array both use this 65536-byte size, so one
        /// reply is read as at most 64 KB.
        /// </summary>
        private const int nBufferSize = 1024 * 64;

        public const int SERVER_OLD_PORT = 7016;
        public const int SERVER_NEW_PORT = 7026;

        static Socket socket = null;
        private static readonly object socketLock = new object();

        public static string GetDDNSServerName()
        {
            return DEF_VALUE.DDNS_URL;
        }

        /// <summary>
        /// strDdns only fills the ID header, and the host is always DEF_VALUE.DDNS_URL. nServerPort
        /// picks the port, such as SERVER_OLD_PORT or SERVER_NEW_PORT.
        /// </summary>
        public static DalbeRexInfo GetAddress(int nServerPort, string strDdns)
        {
            lock (socketLock)
            {
            // The socket is one static field, so calls on several threads take turns with it.
            if (socket != null && socket.Connected)
            {
                socket.Close();
            }
            IPHostEntry IPHost;
            try
            {
                IPHost = Dns.GetHostEntry(DEF_VALUE.DDNS_URL);
            }
            catch
            {
                // This is the only path that yields IsGetDdns false. Every later failure returns
                // the true form with IsSuccess false.
                return new DalbeRexInfo(false);
            }
            try
            {
                if (IPHost.AddressList.Length == 0)
                {
                    return new DalbeRexInfo(true);
                }
                // Only the first resolved address is tried, on an IPv4 socket.
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(IPHost.AddressList[0].ToString()), nServerPort);

                // sockets
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream,
                                    ProtocolType.Tcp);
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, nBufferSize);
                socket.Connect(endPoint);
                if (socket.Connected)
                {
                    string strUSB = string.Format("DIRGETSVRINFO BMSP/0.3\r\nID: {0}\r\n\r\n", strDdns);
                    byte[] sendData = Encoding.ASCII.GetBytes(strUSB);
                    socket.Send(sendData);
                    // get data
                    byte[] recData = new byte[nBufferSize];
                    // This is a single Receive, and the buffer's unused tail stays zero bytes,
                    // which match none of the keys DalbeRexInfo looks for.
                    socket.Receive(recData);
                    string strData = Encoding.Default.GetString(recData);

                    socket.Close();

                    return new DalbeRexInfo(strData);
                }
                else
                {
                    socket.Close();
                }
            }
            catch
            {
            }

            return new DalbeRexInfo(true);
            }
        }
    }
}
