/*
 * Shows a borderless, topmost splash window with a spinner and a cancel link while it polls a web
 * server's status endpoint until the server answers or the user cancels. A one-shot threading
 * timer ticks every 500 ms. Each tick starts IsAliveServer2 on a background thread through a
 * delegate if no request is in flight, advances the spinner on the UI thread, and re-arms the
 * timer. The async callback sets DialogResult to OK when the server responded, and otherwise
 * allows the next tick to send a new request. IsAliveServer2 also records the SSL port from a
 * response header and picks an http or https scheme.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using CommonLib;
using LogLib;
using System.Net;
using System.IO;
using CommonMessageForms.Properties;

namespace CommonMessageForms
{
    public class ServerStatusCheckForm : Form
    {
        /// <summary>
        /// Run through BeginInvoke so the blocking HTTP call stays off the timer thread; the int it
        /// returns is IsAliveServer2's status code.
        /// </summary>
        private delegate int Dele_AsyncIsAilveServer();
        /// <summary>
        /// Set by the cancel link on the UI thread and only read on the next timer tick.
        /// </summary>
        private bool m_bCancel;
        /// <summary>
        /// Created with period 0, so it fires once; OnTimer re-arms it after each tick, and a new
        /// tick only starts after the previous one has drawn.
        /// </summary>
        private System.Threading.Timer LogInTimer;
        /// <summary>
        /// 1 when the status body was exactly "true", which selects the https scheme; otherwise 0.
        /// </summary>
        private UInt32 m_nSSLOption;
        /// <summary>
        /// Parsed from the "sslport" response header and left unchanged when that header is absent.
        /// </summary>
        private UInt32 m_nSSLPort;
        private string m_strHttp;
        private string m_strServerIP;
        private UInt32 m_nServerPort;
        /// <summary>
        /// Last code from IsAliveServer2, stored by the async callback.
        /// </summary>
        private int m_nServerStatus;
        private CommonLib.Language CommonLanguage = null;
        /// <summary>
        /// Becomes true once any answer other than not-responding arrives; after that, ticks stop
        /// re-arming the timer.
        /// </summary>
        private bool m_bServerOK;
        /// <summary>
        /// Cleared before each BeginInvoke and set again by the callback only on failure, so at
        /// most one status request runs at a time.
        /// </summary>
        private bool m_bDoRequest;
        private delegate void DrawStatusDele();

        private Image[] loadingImages;
        private int loadingImageNum;

        private System.ComponentModel.IContainer components = null;
        private LinkLabel linkLabel;
        private PictureBox LoadingImgPicBox;

        /// <summary>
        /// 생성지
        /// </summary>
        public ServerStatusCheckForm(string strServerIP, uint nServerPort)
        {
            m_strServerIP = strServerIP;
            m_nServerPort = nServerPort;
            m_bServerOK = false;
            m_bDoRequest = true;

            InitializeComponent();
            
            CommonLanguage = CommonLib.Language.GetInstance();
            linkLabel.Text = CommonLanguage.GetText("IDS_CMS_LOGIN") + " " + CommonLanguage.GetText("IDS_CMS_CANCEL");
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            m_bCancel = false;
            this.Size = new Size(500, 216);
            // First tick after 500 ms with no period; OnTimer keeps the polling going.
            LogInTimer = new System.Threading.Timer(OnTimer, this, 500, 0);
        }

        private int IsAliveServer2()
        {
            List<string> ipAddressList = CommonLib.CommUtil.GetIPAddressList();
            bool bContains = false;
            if (ipAddressList != null)
            {
                for (int i = 0; i < ipAddressList.Count; i++)
                {
                    if (m_strServerIP == ipAddressList[i])
                    {
                        bContains = true;
                        break;
                    }
                }
            }

            string strUrl = "http://" + m_strServerIP + ":" + m_nServerPort + "/V1/report/status";
            if (bContains)
            {
                strUrl = "http://"+ "127.0.0.1" + ":" + m_nServerPort + "/V1/report/status";
            }

            string response  = "";
            // Returns the not-responding code on any WebException; otherwise 1 for a "true" body
            // and 0 for anything else.
            int nCon = WebServerStatusRequest2(strUrl, ref response);

            if (nCon == (int)CMP_ERROR.CMP_ERR_NotRespondServer)
            {
                return (int)CMP_ERROR.CMP_ERR_NotRespondServer;
            }

            if (response != null)
            {
                m_nSSLPort = Convert.ToUInt32(response);
            }

            m_nSSLOption = 0;
            if (nCon != 0)
            {
                m_nSSLOption = 1;
            }

            if (m_nSSLOption == 0)
            {
                m_strHttp = "http://";
            }
            else
            {
                m_strHttp = "https://";
            }

            return nCon;
        }

        /// <summary>
        /// Sends a GET with a 10-second timeout and the process's default credentials, and copies
        /// the sslport header into the ref argument.
        /// </summary>
        private int WebServerStatusRequest2(string strURL, ref string strResponseBuffer)
        {
            int nIsAlive = 0; // False

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strURL);

            HttpWebResponse webResponse = null;
            Stream responseStream = null;
            string strValue = "FALSE";

            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.ContentType = "application/xml;charset=UTF-8";
            webRequest.Timeout = 10000;
            webRequest.Method = "GET";

            LogManager.OutputDebugString((int)eLOG_LEVEL.ACE_LM_DEBUG, this, string.Format("[SSM]SELECT URL: {0}", strURL), SUB_LOG_TYPE.Dbg_BizCall);

            try
            {
                webResponse = (HttpWebResponse)webRequest.GetResponse();
               
                // The header collection indexer yields null when the header is missing, which the
                // caller checks for.
                strResponseBuffer = webResponse.Headers["sslport"];
                responseStream = webResponse.GetResponseStream();
                
                StreamReader readStream = new StreamReader(responseStream);
                strValue = readStream.ReadToEnd();
                readStream.Close();
                webResponse.Close();
                if (responseStream != null)
                {
                    responseStream.Close();
                }
            }
            catch (WebException ex)
            {
                if (webResponse != null)
                {
                    webResponse.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }

                LogManager.OutputDebugString((int)eLOG_LEVEL.ACE_LM_DEBUG, this, string.Format("####[{0}]{1} : {2} ", webRequest.Method, strURL, ex.Message), SUB_LOG_TYPE.Err_BizCallError);

                return (int)CMP_ERROR.CMP_ERR_NotRespondServer;
            }

            // The comparison is exact and case-sensitive, so "TRUE" or a body with a trailing
            // newline counts as not alive.
            if (strValue != null && strValue == "true")
            {
                nIsAlive = 1;
            }
            else
            {
                nIsAlive = 0;
            }

            return nIsAlive;
        }

        private void OnAsyncIsAliveServer2Response(IAsyncResult ar)
        {
            // Recovers the delegate that BeginInvoke was called on, so EndInvoke can return
            // IsAliveServer2's value on this thread-pool thread.
            Dele_AsyncIsAilveServer ds = (Dele_AsyncIsAilveServer)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
            m_nServerStatus = ds.EndInvoke(ar);

            if (m_nServerStatus != (int)CMP_ERROR.CMP_ERR_NotRespondServer)
            {
                m_bServerOK = true;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // Lets the next timer tick start a fresh request.
                m_bDoRequest = true;
            }
        }

        #region Timer EventHandler
        private void OnTimer(object state)
        {
            // Cancel is checked before anything else, so a request still in flight is not waited
            // for.
            if (m_bCancel)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }

            // Once the server is OK, nothing re-arms the timer and polling ends.
            if (!m_bServerOK)
            {
                if (m_bDoRequest)
                {
                    m_bDoRequest = false;
                    Dele_AsyncIsAilveServer del = new Dele_AsyncIsAilveServer(IsAliveServer2);
                    del.BeginInvoke(new AsyncCallback(OnAsyncIsAliveServer2Response), null);
                }
                // The form may close during this tick and dispose itself and the timer
                // (ObjectDisposedException is an InvalidOperationException); polling then ends.
                try
                {
                    DrawStatus();

                    if (LogInTimer != null)
                    {
                        LogInTimer.Change(500, 0);
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Invoke blocks the timer thread until this same method runs again on the UI thread, where
        /// the other branch draws the frame.
        /// </summary>
        private void DrawStatus()
        {
            if (this.LoadingImgPicBox.InvokeRequired)
            {
                DrawStatusDele drawStatus = new DrawStatusDele(DrawStatus);
                this.Invoke(drawStatus);
            }
            else
            {
                this.LoadingImgPicBox.BackgroundImage = loadingImages[loadingImageNum];
                // The index wraps over the 12 frames, so after index 11 it returns to 0.
                this.loadingImageNum = (++this.loadingImageNum % (loadingImages.Length));
                this.LoadingImgPicBox.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Disposing the timer here stops any further ticks once the form closes.
        /// </summary>
        private void ServerStatusForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (LogInTimer != null)
            {
                LogInTimer.Dispose();
            }
        }

        /// <summary>
        /// Only raises the flag; the form closes on the next tick, up to 500 ms later.
        /// </summary>
        private void Cancel_btn_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            m_bCancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Besides the layout, this builds the spinner frame array and shows frame 0, since
        /// loadingImageNum starts at zero.
        /// </summary>
        private void InitializeComponent()
        {
            this.linkLabel = new System.Windows.Forms.LinkLabel();
            this.LoadingImgPicBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.LoadingImgPicBox)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLabel
            // 
            this.linkLabel.AutoSize = true;
            this.linkLabel.BackColor = System.Drawing.Color.Transparent;
            this.linkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLabel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.linkLabel.ForeColor = System.Drawing.Color.White;
            this.linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(138)))), ((int)(((byte)(254)))));
            this.linkLabel.Location = new System.Drawing.Point(231, 163);
            this.linkLabel.Name = "linkLabel";
            this.linkLabel.Size = new System.Drawing.Size(42, 14);
            this.linkLabel.TabIndex = 1;
            this.linkLabel.TabStop = true;
            this.linkLabel.Text = "Cancel";
            this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Cancel_btn_Click);
            // 
            // LoadingImgPicBox
            // 
            this.LoadingImgPicBox.BackColor = System.Drawing.Color.Transparent;
            this.LoadingImgPicBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.LoadingImgPicBox.Location = new System.Drawing.Point(196, 151);
            this.LoadingImgPicBox.Name = "LoadingImgPicBox";
            this.LoadingImgPicBox.Size = new System.Drawing.Size(35, 35);
            this.LoadingImgPicBox.TabIndex = 0;
            this.LoadingImgPicBox.TabStop = false;
            this.loadingImages = new Image[]
            {
                Resources.loading_01, Resources.loading_02, Resources.loading_03, Resources.loading_04,
                Resources.loading_05, Resources.loading_06, Resources.loading_07, Resources.loading_08,
                Resources.loading_09, Resources.loading_10, Resources.loading_11, Resources.loading_12
            };
            this.LoadingImgPicBox.BackgroundImage = loadingImages[loadingImageNum];
            // 
            // ServerStatusCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.BackgroundImage = Resources.SSM_Console_splash1;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(583, 199);
            this.ControlBox = false;
            this.Controls.Add(this.LoadingImgPicBox);
            this.Controls.Add(this.linkLabel);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ServerStatusCheckForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "SplashForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServerStatusForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.LoadingImgPicBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
