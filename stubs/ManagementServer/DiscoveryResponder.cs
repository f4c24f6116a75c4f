// Stands in for the management server's answer to the client's LAN discovery (CommonLib's
// AutoScanClient): on loopback, port AutoScanClient.AUTOSCAN_PORT, each DeviceIpScan request in
// JSON is answered with a DeviceIpScan of this server: its address, web port, name and the MAC
// address of this machine's first network card, as CommUtil lists them. Datagrams that are not a
// request are ignored.
using System;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using Newtonsoft.Json;

namespace ManagementServer
{
    public class DiscoveryResponder : IDisposable
    {
        readonly UdpClient m_Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, AutoScanClient.AUTOSCAN_PORT));
        readonly DeviceIpScan m_Self = new DeviceIpScan();

        public DiscoveryResponder(string strAddress, ushort nWebPort, string strName)
        {
            m_Self.m_strIPAddress = strAddress;
            m_Self.m_nPort = nWebPort;
            m_Self.m_strDeviceName = strName;
            m_Self.m_nUnitType = CHANNEL_TYPE.MANAGEMENT_SERVER;
            m_Self.m_strMACAddress = CommUtil.GetMacAddressList().FirstOrDefault() ?? "";
            new Thread(Run) { IsBackground = true }.Start();
        }

        void Run()
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] request;
                try { request = m_Socket.Receive(ref from); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }

                DeviceIpScan scan;
                try { scan = JsonConvert.DeserializeObject<DeviceIpScan>(Encoding.UTF8.GetString(request)); }
                catch (JsonException) { continue; }
                if (scan == null)
                    continue;

                byte[] reply = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(m_Self));
                m_Socket.Send(reply, reply.Length, from);
            }
        }

        public void Dispose()
        {
            m_Socket.Close();
        }
    }
}
