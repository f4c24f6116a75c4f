// Stands in for the access-control system's web server, from which an access event's snapshot is
// fetched (the event's ts_imageURL): it serves the files of a folder over HTTP on 127.0.0.1; a
// name it does not have answers 404.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace SnapshotServer
{
    public class SnapshotServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly string m_strFolder;

        /// <summary>
        /// Serves http://127.0.0.1:nPort/NAME from the file NAME of strFolder.
        /// </summary>
        public SnapshotServer(int nPort, string strFolder)
        {
            m_strFolder = strFolder;
            m_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", nPort));
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = m_Listener.GetContext();
                    string strPath = Path.Combine(m_strFolder, Path.GetFileName(context.Request.Url.AbsolutePath));
                    using (HttpListenerResponse response = context.Response)
                    {
                        if (!File.Exists(strPath))
                        {
                            response.StatusCode = 404;
                            continue;
                        }
                        byte[] btFile = File.ReadAllBytes(strPath);
                        response.ContentLength64 = btFile.Length;
                        response.OutputStream.Write(btFile, 0, btFile.Length);
                    }
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }
}
