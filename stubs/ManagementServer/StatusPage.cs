// Stands in for the management server's HTTP status page, GET /V1/report/status, which the
// client's log-in splash (002's ServerStatusCheckForm) polls until the server answers. It listens
// on loopback only. While the server is not Ready it answers 503, as a server still starting; once
// Ready, 200 with the header "sslport" and the body "true" when it serves SSL, else "false".
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ManagementServer
{
    public class StatusPage : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly int m_nSslPort;

        /// <summary>
        /// Port 0 picks a free port; Port tells which. An SSL port of 0 means no SSL.
        /// </summary>
        public StatusPage(int nPort, int nSslPort)
        {
            if (nPort == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = nPort;
            m_nSslPort = nSslPort;
            m_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", nPort));
            m_Listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public bool Ready { get; set; }

        void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = m_Listener.GetContext(); }
                catch { return; }

                HttpListenerResponse response = context.Response;
                string strBody = "";
                if (context.Request.HttpMethod != "GET" || context.Request.Url.AbsolutePath != "/V1/report/status")
                {
                    response.StatusCode = 404;
                }
                else if (!Ready)
                {
                    response.StatusCode = 503;
                }
                else
                {
                    response.Headers["sslport"] = m_nSslPort.ToString();
                    strBody = (m_nSslPort != 0) ? "true" : "false";
                }
                byte[] body = Encoding.ASCII.GetBytes(strBody);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }
}
