/*
 * Shows the details of one event taken from a log entry: a picture loaded from a URL and a
 * two-column list of item names and values. ParseMqEvent reads single values from the event's
 * parameter map by fixed keys. SetData runs at construction and from the public SetData(Log). It
 * fills the list on the UI thread and starts a worker thread, which downloads the picture and
 * hands it back through SetImage. Close stops a download that is still running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonCustomControlLib;
using CommonLib;
using CommonLib.Control;

namespace CommonModuleLib
{
    public class ParseMqEvent
    {
        /// <summary>
        /// Key names looked up in the event's Parameter map; each value is read as text.
        /// </summary>
        public static String ImageURL = "ts_imageURL";
        public static String CardNo = "ts_cardNo";
        public static String cardHolderName = "ts_cardHolderName";
        public static String cardHolderNo = "ts_cardHolderNo";
        public static String cardHolderDepartment = "ts_cardHolderDepartment";
        public static String inputName = "ts_inputName";
        public static String ioStatausName = "ts_status_io_name";


        /// <summary>
        /// Returns the out value of TryGetValue as it stands, so a missing key yields whatever the
        /// map gives there, not the empty string set above; GetImage tests the URL for null.
        /// </summary>
        public static String GetMqValue(MQ_Event mqEvent, String strKey)
        {
            String strValue = "";
            
             mqEvent.Parameter.TryGetValue(strKey, out strValue);
            return strValue;
        }
    }
    public class TSEventDetailControl : UserControl
    {
        public delegate void Dele_UI(Image img);

        private WebBrowser m_webBrowserPic;
        private DataListViewEx m_dataListView;
        private PictureBox pictureBox1;
        private IContainer components = null;

        /// <summary>
        /// Null when the log's extra info is not an MQ_Event; SetData then returns early and leaves
        /// the list and picture as they are.
        /// </summary>
        private MQ_Event m_MQEvent = null;

        /// <summary>
        /// Latest download thread; each SetData call replaces it with a new one.
        /// </summary>
        Thread th = null;
        public TSEventDetailControl()
        {
            InitializeComponent();

            InitControl();
        }

        /// <summary>
        /// The event must be assigned before InitControl, because InitControl calls SetData.
        /// </summary>
        public TSEventDetailControl(Log log)
        {
            InitializeComponent();
            
            m_MQEvent = log.m_evtExtraInfo as MQ_Event;

            InitControl();
        }

        /// <summary>
        /// Aborts and waits for a download still in progress; a thread that has already finished
        /// stays in the field.
        /// </summary>
        public void Close()
        {
            if (th != null)
            {
                if (th.IsAlive)
                {
                    th.Abort();
                    th.Join();
                    th = null;
                }
            }
        }
        public void SetData(Log log)
        {
            m_MQEvent = log.m_evtExtraInfo as MQ_Event;
            SetData();
        }

        /// <summary>
        /// Runs on the worker thread. The decoded image is copied into a new Bitmap because an
        /// image from Image.FromStream needs its stream for its whole life; the copy lets the
        /// source and stream be released. Any failure, such as a bad URL or an unreachable server,
        /// is traced and clears the picture.
        /// </summary>
        private void GetImage()
        {
            System.Net.WebRequest request = null;
            System.Net.HttpWebResponse response = null;
            System.IO.Stream stream = null;

            try
            {
                String url = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.ImageURL);
                if (url == null)
                    return;
                request = System.Net.WebRequest.Create(url);
                response = (System.Net.HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();
                using (Image src = Image.FromStream(stream))
                {
                    SetImage(new Bitmap(src));
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[Console][TSEventDetailControl][GetImage] " + ex.Message);
                SetImage(null);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Clears the old picture and starts the download before filling the list, so the rows
        /// appear while the image loads. Rows are inserted in the fixed order below.
        /// </summary>
        private void SetData()
        {
            String cardNo = "";
            String cardHolderDepartment = "";
            String cardHolderName = "";
            String cardHolderNo = "";
            String inputName = "";
            String ioStatausName = "";
            if (m_MQEvent == null)
                return;

            cardNo = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.CardNo);
            cardHolderDepartment = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.cardHolderDepartment);
            cardHolderName = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.cardHolderName);
            cardHolderNo = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.cardHolderNo);
            inputName = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.inputName);
            ioStatausName = ParseMqEvent.GetMqValue(m_MQEvent, ParseMqEvent.ioStatausName);

            pictureBox1.Image = null;
            th = new Thread(new ThreadStart(GetImage));
            th.Start();

            m_dataListView.Clear();

            m_dataListView.Insert(new Object[] { Language.GetInstance().GetText("IDS_CMS_TS_DOOR_STATUS"), ioStatausName },ioStatausName, true);
            m_dataListView.Insert(new Object[] { Language.GetInstance().GetText("IDS_CMS_TS_CARD_NUMBER"), cardNo }, cardNo, true);// 카드번호
            m_dataListView.Insert(new Object[] { Language.GetInstance().GetText("IDS_CMS_TS_EMPLYEE_DEPARTMENT"), cardHolderDepartment }, cardHolderDepartment, true);
            m_dataListView.Insert(new Object[] { Language.GetInstance().GetText("IDS_CMS_TS_EMPLYEE_NAME"), cardHolderName }, cardHolderName, true);
            m_dataListView.Insert(new Object[] { Language.GetInstance().GetText("IDS_CMS_TS_EMPLYEE_NUMBER"), cardHolderNo }, cardHolderNo, true); // 사원번호
            m_dataListView.Insert(new Object[] { Language.GetInstance().GetText("IDS_CMS_TS_SENSOR_EVENT"), inputName }, inputName, true);
        }

        /// <summary>
        /// Both columns must be added and closed with EndInsertColumn before SetData inserts rows.
        /// </summary>
        private void InitControl()
        {            
            m_dataListView.DataListViewStyle = DataListViewEx.DATALISTVIEW_STYLE.DATA;
            m_dataListView.InsertTextBoxColumn(Language.GetInstance().GetText("IDS_CMS_TS_ITEM"), 80, true);
            m_dataListView.InsertTextBoxColumn(Language.GetInstance().GetText("IDS_CMS_INFORMATION"), 100, true);
            m_dataListView.EndInsertColumn();
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            
            SetData();

        }
        /// <summary>
        /// When called from the worker thread it re-invokes itself on the UI thread through Invoke,
        /// which blocks the worker until the assignment is done. Exceptions are caught and dropped,
        /// leaving the picture as it was.
        /// </summary>
        private void SetImage(Image img)
        {
            try
            {
                if (pictureBox1.InvokeRequired)
                {
                    Dele_UI Delegate = new Dele_UI(SetImage);
                    this.Invoke(Delegate, img);
                    return;
                }
                pictureBox1.Image = img;
            }
            catch
            {

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the picture box across the top, the list below it at Y=163, and a
        /// hidden web browser control.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_webBrowserPic = new WebBrowser();
            this.m_dataListView = new DataListViewEx();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_webBrowserPic
            // 
            this.m_webBrowserPic.Location = new Point(52, 22);
            this.m_webBrowserPic.MinimumSize = new Size(20, 20);
            this.m_webBrowserPic.Name = "m_webBrowserPic";
            this.m_webBrowserPic.Size = new Size(43, 20);
            this.m_webBrowserPic.TabIndex = 0;
            this.m_webBrowserPic.Visible = false;
            // 
            // m_dataListView
            // 
            this.m_dataListView.AbleSelectEmptyCell = false;
            this.m_dataListView.BackColor = Color.FromArgb(49, 49, 49);
            this.m_dataListView.BorderStyle = BorderStyle.FixedSingle;
            this.m_dataListView.DateFormatType = DATE_FORMAT_TYPE.YYYY_MM_DD;
            this.m_dataListView.Font = new Font(CommUtil.GetDefaultFont(), 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(129)));
            this.m_dataListView.FontSize = 8F;
            this.m_dataListView.IsAbleChoiceSelect = false;
            this.m_dataListView.IsAbleSelect = true;
            this.m_dataListView.Location = new Point(5, 163);
            this.m_dataListView.Name = "m_dataListView";
            this.m_dataListView.Size = new Size(221, 176);
            this.m_dataListView.TabIndex = 1;
            this.m_dataListView.TimeFormatType = TIME_FORMAT_TYPE.HOUR_24;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(223, 154);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // TSEventDetailControl
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_webBrowserPic);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.m_dataListView);
            this.Name = "TSEventDetailControl";
            this.Size = new Size(235, 346);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
