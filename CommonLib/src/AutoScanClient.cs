using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonLib.Control;
using CommonLib.IManager;
using Newtonsoft.Json;

namespace CommonLib
{
    /// <summary>
    /// Finds the management servers on the network. Start sends one UDP datagram, a DeviceIpScan
    /// in JSON, to port AUTOSCAN_PORT of the discovery address: the setting AUTOSCAN_ADDRESS of
    /// the program's .config (a broadcast address reaches a whole LAN), without it this machine.
    /// Each server answers with a DeviceIpScan of itself, handed to OnEvent, on the scan's own
    /// thread, as the only item of an event, until the wait time ends or Stop.
    /// </summary>
    public class AutoScanClient : IDisposable
    {
        public const int AUTOSCAN_PORT = 7019;

        public DeleOnEvent OnEvent;

        private UdpClient m_Socket;

        public void Start(CHANNEL_TYPE nType, int nWaitTime)
        {
            Stop();
            DeviceIpScan scan = new DeviceIpScan();
            scan.m_nUnitType = nType;
            scan.m_nScanWaitTime = nWaitTime;
            byte[] request = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(scan));

            UdpClient socket = new UdpClient(0);
            socket.EnableBroadcast = true;
            socket.Send(request, request.Length, ConfigurationManager.AppSettings["AUTOSCAN_ADDRESS"] ?? "127.0.0.1", AUTOSCAN_PORT);
            m_Socket = socket;

            DateTime tEnd = DateTime.Now.AddMilliseconds(nWaitTime);
            new Thread(() => Receive(socket, tEnd)) { IsBackground = true }.Start();
        }

        private void Receive(UdpClient socket, DateTime tEnd)
        {
            try
            {
                for (int nLeft; (nLeft = (int)(tEnd - DateTime.Now).TotalMilliseconds) > 0; )
                {
                    socket.Client.ReceiveTimeout = nLeft;
                    IPEndPoint from = null;
                    byte[] reply = socket.Receive(ref from);

                    EventObj EvtObj = new EventObj();
                    EvtObj.m_lstData.Add(JsonConvert.DeserializeObject<DeviceIpScan>(Encoding.UTF8.GetString(reply)));
                    DeleOnEvent handler = OnEvent;
                    if (handler != null)
                        handler(EvtObj);
                }
            }
            catch (SocketException)
            {
                // The wait time ended, or Stop closed the socket.
            }
            catch (ObjectDisposedException)
            {
            }
            catch (JsonException)
            {
                // An answer that is not a DeviceIpScan ends the scan.
            }
            finally
            {
                socket.Close();
            }
        }

        public void Stop()
        {
            UdpClient socket = m_Socket;
            m_Socket = null;
            if (socket != null)
                socket.Close();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
