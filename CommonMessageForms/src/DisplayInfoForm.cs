/*
 * Shows a modal dialog that previews one captured image, lets the user pick overlay text (camera
 * name, date/time, description) and a doubled-height layout, and then saves the image, prints it
 * or just closes with OK. The constructor flag IshavePathInfo fixes the save (capture) mode for
 * the life of the form, and the bPrintForm setter selects printing. bPrintForm must be set before
 * the control is created so that OnCreateControl attaches SnapShotPrinting to the print document.
 * The caller must supply the image through one of the SetBitmapInfo overloads before OK is
 * pressed, because ShowMessagBox reads m_orgbitmap and m_DisplayInfo on the capture path.
 * ShowMessagBox builds m_displaybitmap from m_orgbitmap, then either saves it after checking the
 * path and free space, or runs PrintTileScreen, whose PrintPage handler places the text and image
 * on the page. The nested DisplayInfoFormEx overrides ShowMessagBox to send a log request after a
 * successful result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using CommonLib;
using CommonCustomControlLib;
using CommonLib.IManager;
namespace CommonMessageForms
{
    /// <summary>
    /// Builds on BaseForm, which supplies TitleText, ParentScreeen and titleBar, and the CloseTitle
    /// and CloseTitleByEnter hooks overridden further down.
    /// </summary>
    public class DisplayInfoForm : BaseForm
    {
        /// <summary>
        /// Names the three overlay choices. The bits tested in m_option are set from literal values
        /// in CheckSateCheckBox, not from these members.
        /// </summary>
        public enum DisplayCheckType
        {
            CameraName, DateTime, Description
        }
        /// <summary>
        /// Bitmap shown in the preview. In capture mode it is also the bitmap written to disk, and
        /// ShowMessagBox rebuilds it from m_orgbitmap on every OK press.
        /// </summary>
        private Bitmap m_displaybitmap;
        /// <summary>
        /// Full-size source image from SetBitmapInfo. SnapShotPrinting overwrites it with a resized
        /// bitmap, so after a print it no longer has the caller's size.
        /// </summary>
        private Bitmap m_orgbitmap;
        /// <summary>
        /// Text lines handed to WriteDateTimetoBitmap. ShowMessagBox keeps the description in slot
        /// 2 of this list.
        /// </summary>
        private List<string> m_DisplayInfo;
        private int m_option;
        /// <summary>
        /// Full file path for the saved image. It is set by the first SetBitmapInfo overload and
        /// replaced by the file chosen in btn_path_Click.
        /// </summary>
        private string m_path;
        /// <summary>
        /// Applied as the description box's MaxLength in the constructor, which replaces the
        /// designer value of 32767.
        /// </summary>
        private int nMaxStrCount = 50;
        /// <summary>
        /// Fixed in the constructor. It chooses between the save branch and the print/plain branch
        /// of ShowMessagBox.
        /// </summary>
        private bool m_bIsScreenCaptureForm;
        private bool m_bIsPrintForm;
        private bool m_bViewCamName2;
        /// <summary>
        /// Set only by the second SetBitmapInfo overload. SnapShotPrinting formats the printed
        /// date/time from its fields.
        /// </summary>
        private SYSTEM_TIME m_CaptureTime;
        private string m_strPrintModelName = "";
        private string m_strCamName = "";
        private string m_strCamName2 = "";
        /// <summary>
        /// Written by the print branch of ShowMessagBox just before PrintTileScreen.
        /// SnapShotPrinting reads it to choose the centred 500x740 layout.
        /// </summary>
        private bool m_bDoubleHeight;
        /// <summary>
        /// 1 saves as JPEG and 2 as BMP. btn_path_Click is the only place that changes it.
        /// </summary>
        private int m_nFileFormat = 1;
        /// <summary>
        /// One prompt per dialog, created with the form. Its title is replaced by localized text in
        /// the constructor, and it is shown without blocking after a successful save.
        /// </summary>
        private TwoBtnForm OpenCaptureFolder = new TwoBtnForm("화면 캡쳐완료", MSG_IMAGE_TYPE.NONE, MSG_FORM_TYPE.OPENFOLDER, null);
        bool bClosed = true;
        private Language CommonLanguage;
        private Color m_txtColor;
        /// <summary>
        /// Optional owner for the open-folder prompt, set through SetParentForm. When it is null
        /// the prompt is shown without an owner.
        /// </summary>
        private Form m_ParentForm = null;
        /// <summary>
        /// The document and the printer dialog live as long as the form. The PrintPage handler is
        /// attached in OnCreateControl and detached in FormClosing.
        /// </summary>
        private PrintDocument SnapShotPrintDoc = new PrintDocument();
        private PrintDialog SnapShotPrintDlg = new PrintDialog();
        /// <summary>
        /// Filled by PrintTileScreen from the trimmed description, possibly split into two lines,
        /// and drawn by SnapShotPrinting.
        /// </summary>
        public string PrintDescription = "";

        private System.ComponentModel.IContainer components = null;
        private CustomTextBoxEx tb_SavePath;
        private System.Windows.Forms.PictureBox _picdisplayImg;
        private CustomTextBoxEx tb_descriptiontxt;
        private System.Windows.Forms.Label DisplayInfotxt;
        private System.Windows.Forms.Label m_Pathlable;
        private System.Windows.Forms.Label lb_CameraName;
        private System.Windows.Forms.Label lb_DateTime;
        private System.Windows.Forms.Label lb_Description;
        private CustomControls.CustomChekeBox m_cbCamName;
        private CustomControls.CustomChekeBox m_cbDatetime;
        private CustomControls.CustomChekeBox m_cbDescription;
        private CustomControls.CustomButtonEx btn_path;
        private CustomControls.CustomButtonEx btn_OK;
        private CustomControls.CustomButtonEx btn_Cancel;
        private CustomControls.CustomChekeBox m_cbDobuleHeight;
        private System.Windows.Forms.Label m_lbDoubleHeight;

        /// <summary>
        /// Colour passed to WriteDateTimetoBitmap for the text drawn into a saved image, or into a
        /// doubled-height printed image. The constructor sets it to white.
        /// </summary>
        public Color textColor
        {
            get
            {
                return m_txtColor;
            }
            set
            {
                m_txtColor = value;
            }
        }
        /// <summary>
        /// Write-only. SnapShotPrinting reads these names for the printed header as "model_camera".
        /// bViewCamName2 chooses which of the two camera names is used.
        /// </summary>
        public string strCamName
        {
            set { m_strCamName = value; }
        }
        public string strCamName2
        {
            set { m_strCamName2 = value; }
        }
        public string PrintModelName
        {
            set { m_strPrintModelName = value; }
        }
        /// <summary>
        /// Must be set before the control is created. OnCreateControl checks it only once to attach
        /// the PrintPage handler.
        /// </summary>
        public bool bPrintForm
        {
            set { m_bIsPrintForm = value; }
        }
        public bool bViewCamName2
        {
            set { m_bViewCamName2 = value; }
        }
        /// <summary>
        /// Reads and writes the read-only path box. ShowMessagBox checks this folder for existence
        /// and free space, and btn_path_Click sets it to the folder of the chosen file.
        /// </summary>
        public string FilePath
        {
            get
            {
                return tb_SavePath.Text;
            }
            set
            {
                tb_SavePath.Text = value;
            }
        }
        /// <summary>
        /// These three getters read Ischeked. CheckSateCheckBox builds the m_option bits from them.
        /// </summary>
        public bool DateTimeChecked
        {
            get
            {
                return m_cbDatetime.Ischeked;
            }
        }
        public bool DescriptionChecked
        {
            get
            {
                return m_cbDescription.Ischeked;
            }
        }
        public bool CameraNameChecked
        {
            get
            {
                return m_cbCamName.Ischeked;
            }
        }
        /// <summary>
        /// Writing through this property changes the visible text box. PrintTileScreen uses it that
        /// way to store the trimmed text back.
        /// </summary>
        public string Descriptiontxt
        {
            get
            {
                return tb_descriptiontxt.Text;
            }
            set
            {
                tb_descriptiontxt.Text = value;
            }
        }

        /// <summary>
        /// Subclass that adds a log request after a successful ShowMessagBox. Because btn_OK_Click
        /// and CloseTitleByEnter call the virtual method, OK presses on this form also go through
        /// the logging override.
        /// </summary>
        public class DisplayInfoFormEx : DisplayInfoForm
        {
            /// <summary>
            /// Callback that receives the log request. When it is null, the request is built but
            /// not passed on.
            /// </summary>
            private DeleRequest Del_Request;
            private SYSTEM_TIME m_sysCaptureTime;
            private bool m_bCapture;
            /// <summary>
            /// Both ids start as Guid.Empty and are replaced in the constructor. They are passed
            /// unchanged to InsertCustomLog.
            /// </summary>
            private Guid m_nUID = Guid.Empty;
            private Guid m_nDevUID = Guid.Empty;
            /// <summary>
            /// IshavePathInfo does two jobs: it selects capture mode in the base constructor and,
            /// through m_bCapture, it chooses the log type.
            /// </summary>
            public DisplayInfoFormEx(string title, bool IshavePathInfo, Screen send_ParentScreeen, DeleRequest Send_Request, SYSTEM_TIME sysCaptureTime, Guid nUID, Guid nDevUID)
                : base(title, IshavePathInfo, send_ParentScreeen)
            {
                Del_Request = Send_Request;
                m_sysCaptureTime = sysCaptureTime;
                m_bCapture = IshavePathInfo;
                m_nUID = nUID;
                m_nDevUID = nDevUID;
            }

            /// <summary>
            /// The log entry is written only when the base dialog reports success (0). Capture mode
            /// logs a screenshot and print mode logs a print. The request is passed to the delegate
            /// by ref, and the method always returns 0.
            /// </summary>
            public override int ShowMessagBox()
            {
                if (base.ShowMessagBox() == 0)
                {
                    RequestObj reqObj = null;
                    if (m_bCapture == true)
                    {
                        // When InsertCustomLog returns null, the null check below skips the
                        // delegate, so nothing is sent.
                        reqObj = CommUtil.InsertCustomLog(m_sysCaptureTime, LOG_TYPE.DeviceScreenShot,m_nUID,m_nDevUID);
                    }
                    else
                    {
                        // This branch covers every dialog without a path row, including one that
                        // is neither a print nor a capture form.
                        reqObj = CommUtil.InsertCustomLog(m_sysCaptureTime, LOG_TYPE.DevicePrint, m_nUID, m_nDevUID);
                    }
                    if (reqObj != null)
                    {
                        if (Del_Request != null)
                        {
                            // The delegate may replace reqObj through ref. The replacement is not
                            // read after the call.
                            Del_Request(ref reqObj);
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Clears only the three overlay boxes and the description. The doubled-height box keeps
        /// its state, and the text box is disabled to match the unchecked description box.
        /// </summary>
        public void ResetOptionChecked()
        {
            m_cbDatetime.Ischeked = false;
            m_cbDescription.Ischeked = false;
            m_cbCamName.Ischeked = false;
            tb_descriptiontxt.Text = "";
            tb_descriptiontxt.Enabled = false;
        }

        /// <summary>
        /// IshavePathInfo selects capture mode, which shows the path row. Without it, the path
        /// controls are hidden and the client height is cut to 465.
        /// </summary>
        public DisplayInfoForm(string title, bool IshavePathInfo, Screen send_ParentScreeen)
        {
            // The language instance must be fetched before the text lookups further down.
            // InitializeComponent must run before any control field is used.
            CommonLanguage = Language.GetInstance();
            textColor = Color.White;
            this.TitleText = title;

            InitializeComponent();
            m_bIsScreenCaptureForm = IshavePathInfo;

            if (m_bIsScreenCaptureForm == true)
            {
                btn_path.Visible = true;
                tb_SavePath.Visible = true;
                m_Pathlable.Visible = true;
            }
            else
            {
                btn_path.Visible = false;
                tb_SavePath.Visible = false;
                m_Pathlable.Visible = false;

                // The client size is set after InitializeComponent, so it replaces the designer
                // height of 483.
                this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, 465);
            }
            m_option = 0;

            this.ParentScreeen = send_ParentScreeen;
            // Limits typing to 50 characters. PrintTileScreen's split at 25 therefore gives at
            // most two lines of 25.
            tb_descriptiontxt.MaxLength = nMaxStrCount;

            this.Paint += new PaintEventHandler(DisplayInfoForm_Paint);
            this.Load += new EventHandler(DisplayInfoForm_Load);
            // Click and DoubleClick both copy the box state to the text box, so the description
            // can be edited only while its box is checked.
            m_cbDescription.Click += new EventHandler(m_cbDescription_Click);
            m_cbDescription.DoubleClick += new EventHandler(m_cbDescription_DoubleClick);
            // The text box starts disabled because the description box starts unchecked in the
            // designer.
            tb_descriptiontxt.Enabled = false;

            OpenCaptureFolder.TitleText = CommonLanguage.GetText("IDS_CMS_SCREENSAVE_COMPLETED");
            lb_CameraName.Text = CommonLanguage.GetText("IDS_CMS_CAMERA_NAME");
            lb_DateTime.Text = CommonLanguage.GetText("IDS_CMS_DATE_TIME");
            lb_Description.Text = CommonLanguage.GetText("IDS_CMS_DESCRIPTION");
            btn_OK.Text = CommonLanguage.GetText("IDS_CMS_OK");
            btn_Cancel.Text = CommonLanguage.GetText("IDS_CMS_CANCEL");
            m_Pathlable.Text = CommonLanguage.GetText("IDS_CMS_PATH");
            DisplayInfotxt.Text = CommonLanguage.GetText("IDS_CMS_DISPLAY_INFORMATION");

            // Replaces the designer's Tahoma face on the OK button with the shared default font at
            // 9 points.
            btn_OK.Font = new Font(CommUtil.GetDefaultFont(), 9.0f);

            // When a translated path label is wide enough to overlap the text box, either the
            // label is moved left, or the box and button are moved right by the overlap plus 3
            // pixels and the label is pinned at x 1.
            if (m_Pathlable.Location.X + m_Pathlable.Width > tb_SavePath.Location.X)
            {
                // Example: a label at x 21 that is 60 wide, with the box at 54, overlaps because
                // 81 > 54. i_longlength is 54 - 60 = -6, so the box moves to 63, the button to 336
                // and the label to x 1. With a 40-wide label, i_longlength is 14 and the label
                // moves to x 14, ending exactly at 54.
                int i_longlength = (tb_SavePath.Location.X - m_Pathlable.Width);
                if (i_longlength <= 0)
                {
                    tb_SavePath.Location = new System.Drawing.Point(tb_SavePath.Location.X - i_longlength + 3, tb_SavePath.Location.Y);
                    btn_path.Location = new System.Drawing.Point(btn_path.Location.X - i_longlength + 3, btn_path.Location.Y);
                    i_longlength = 1;
                    m_Pathlable.Location = new System.Drawing.Point(i_longlength, m_Pathlable.Location.Y);
                }
                else
                {
                    m_Pathlable.Location = new System.Drawing.Point(i_longlength, m_Pathlable.Location.Y);
                }
            }
            else
            {
                // With no overlap, the path button is put back at its designer position.
                btn_path.Location = new System.Drawing.Point(327, 415);
            }
        }

        /// <summary>
        /// true hides the camera-name, date/time and doubled-height options and leaves the
        /// description. Hidden boxes keep their checked state, which CheckSateCheckBox and
        /// SnapShotPrinting still read.
        /// </summary>
        public void UseCaptureAllScreen(bool bCaputreAll)
        {
            m_cbCamName.Visible = !bCaputreAll;
            m_cbDatetime.Visible = !bCaputreAll;
            lb_CameraName.Visible = !bCaputreAll;
            lb_DateTime.Visible = !bCaputreAll;
            m_cbDobuleHeight.Visible = !bCaputreAll;
            m_lbDoubleHeight.Visible = !bCaputreAll;
        }
        /// <summary>
        /// The PrintPage handler is attached only for print dialogs. bPrintForm must therefore be
        /// set before the control is created. FormClosing removes the same handler again.
        /// </summary>
        protected override void OnCreateControl()
        {
            if (m_bIsPrintForm == true)
            {
                SnapShotPrintDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(SnapShotPrinting);
            }
            // The handler is added before the base call, so it is in place before any print can
            // start.
            base.OnCreateControl();
        }

        /// <summary>
        /// Handles a double-click the same way as a single click, so the text box follows the box
        /// after either kind of click.
        /// </summary>
        void m_cbDescription_DoubleClick(object sender, EventArgs e)
        {
            tb_descriptiontxt.Enabled = m_cbDescription.Checked;
        }

        void m_cbDescription_Click(object sender, EventArgs e)
        {

            tb_descriptiontxt.Enabled = m_cbDescription.Checked;
        }

        /// <summary>
        /// Shows or hides every overlay control together, including the description text box. The
        /// path row and the buttons are not touched.
        /// </summary>
        public void VisibleCheckBox(Boolean bVisible)
        {
            m_cbCamName.Visible = bVisible;
            m_cbDatetime.Visible = bVisible;
            m_cbDescription.Visible = bVisible;
            m_cbDobuleHeight.Visible = bVisible;

            tb_descriptiontxt.Visible = bVisible;
            lb_CameraName.Visible = bVisible;
            lb_DateTime.Visible = bVisible;
            lb_Description.Visible = bVisible;
            m_lbDoubleHeight.Visible = bVisible;
        }

        /// <summary>
        /// Centres the dialog on the screen given to the constructor, once, when the form loads.
        /// </summary>
        void DisplayInfoForm_Load(object sender, EventArgs e)
        {
            CommUtil.FormLocate_MonitorCenter(this, ParentScreeen);
        }

        void DisplayInfoForm_Paint(object sender, PaintEventArgs e)
        {
            SolidBrush DarkGreySolidBrush = new SolidBrush(Color.FromArgb(179, 178, 178));
            Pen DarkGreyPen = new Pen(DarkGreySolidBrush);

            SolidBrush WhiteSolidBrush = new SolidBrush(Color.FromArgb(220, 220, 220));
            Pen WhitePen = new Pen(WhiteSolidBrush);

            Graphics g = this.CreateGraphics();
            g.DrawLine(DarkGreyPen, new Point(10, this.Height - 41), new Point(this.Width - 10, this.Height - 41));
            g.DrawLine(WhitePen, new Point(10, this.Height - 40), new Point(this.Width - 10, this.Height - 40));

            g.Dispose();

            DarkGreyPen.Dispose();
            WhitePen.Dispose();

            DarkGreySolidBrush.Dispose();
            WhiteSolidBrush.Dispose();

            // Paint lays out the OK and Cancel buttons again every time. They are centred with 7
            // pixels between them and sit 32 pixels above the bottom edge.
            InitLocations();
        }

        void InitLocations()
        {
            // Example: with a form 394 wide and two 110-wide buttons, OK goes to (394 - 227) / 2 =
            // 83 in integer division, and Cancel to 83 + 110 + 7 = 200. Both sit at Height - 32.
            btn_OK.Location = new System.Drawing.Point((this.Width - (btn_OK.Width + btn_Cancel.Width + 7)) / 2, this.Height - 25 - 7);
            btn_Cancel.Location = new Point(btn_OK.Right + 7, this.Height - 25 - 7);
        }

        /// <summary>
        /// Stores the caller's list object itself, not a copy. The RemoveAt and Add calls in
        /// ShowMessagBox therefore change the caller's list. m_CaptureTime is left as it was.
        /// </summary>
        public void SetBitmapInfo(Bitmap _bitmap, List<string> CaptureInfo, string _path)
        {
            m_displaybitmap = _bitmap;
            m_orgbitmap = _bitmap;
            m_DisplayInfo = CaptureInfo;
            m_path = _path;

            // The preview shows a copy resized to the picture box. m_orgbitmap keeps the caller's
            // full-size bitmap for saving.
            m_displaybitmap = CustomImageConveter.ResizeBitmap(m_displaybitmap, _picdisplayImg.Width, _picdisplayImg.Height);
            _picdisplayImg.Image = m_displaybitmap;
        }

        /// <summary>
        /// Overload for printing. It sets the capture time but leaves m_path unchanged.
        /// </summary>
        public void SetBitmapInfo(Bitmap _bitmap, SYSTEM_TIME CaptureTime)
        {
            m_orgbitmap = _bitmap;

            m_displaybitmap = CustomImageConveter.ResizeBitmap(m_orgbitmap, _picdisplayImg.Width, _picdisplayImg.Height);
            _picdisplayImg.Image = m_displaybitmap;
            m_CaptureTime = CaptureTime;

            // This overload starts with an empty info list. Only the description is added to it
            // later.
            m_DisplayInfo = new List<string>();
        }

        /// <summary>
        /// Returns 0 when the printer dialog is confirmed, and -1 when it is cancelled or anything
        /// in the block throws. ShowMessagBox closes the form whatever the result.
        /// </summary>
        int PrintTileScreen()
        {
            try
            {
                if (SnapShotPrintDlg.ShowDialog() == DialogResult.OK)
                {
                    // Only leading and trailing CR and LF are trimmed, CR first, then LF. Line
                    // breaks inside the text remain.
                    Descriptiontxt = Descriptiontxt.Trim('\r');
                    // Example: "\r\nabc\r\n" becomes "\nabc\r\n" after the first trim and "abc\r"
                    // after the second, because the final CR is not at an end during the first
                    // pass.
                    Descriptiontxt = Descriptiontxt.Trim('\n');
                    // The printed description is split after 25 characters into two lines.
                    // Example: a 30-character text prints as 25 characters, a line break, then 5
                    // characters. The box itself allows up to nMaxStrCount (50) characters.
                    if (Descriptiontxt.Length >= 25)
                    {
                        PrintDescription = String.Format("{0}\r\n{1}", Descriptiontxt.Substring(0, 25), Descriptiontxt.Substring(25, Descriptiontxt.Length - 25));
                    }
                    else
                    {
                        PrintDescription = Descriptiontxt;
                    }
                    // With no bitmap set, nothing is printed, but the method still returns 0 as if
                    // the print had succeeded.
                    if (m_orgbitmap != null)
                    {

                        // The page is sent to the printer chosen in the dialog. Print raises
                        // PrintPage, which SnapShotPrinting handles, before it returns.
                        SnapShotPrintDoc.PrinterSettings = SnapShotPrintDlg.PrinterSettings;
                        SnapShotPrintDoc.DocumentName = SnapShotPrintDlg.PrinterSettings.PrinterName;
                        SnapShotPrintDoc.Print();
                    }
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                // The full exception is written to the trace. The user sees a printer-driver
                // warning on the screen that holds this form.
                Trace.WriteLine(String.Format("Print Error : {0}", ex.ToString()));
                Screen Screen = Screen.FromControl(this);
                OneBtnForm AlertForm = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.INFORMATION, Screen);

                AlertForm.MessageText = Language.GetInstance().GetText("IDS_CMS_PRINTDRIVER_CHECK");
                AlertForm.ShowDialog();
                return -1;
            }
        }

        /// <summary>
        /// Runs once per printed page. It reads the check boxes at print time, resizes m_orgbitmap
        /// for the chosen layout, and draws the header text, the description and the image. Finally
        /// it clears the three overlay boxes.
        /// </summary>
        private void SnapShotPrinting(object sender, PrintPageEventArgs e)
        {
            
            // Portrait layout in page units: the image fills 740x500 at (20,290). The header text
            // sits at y 270 and the description at y 800, which keeps them above and below the
            // image.
            if (e.PageSettings.Landscape == false)
            {
                RectangleF rectImageSrc = new RectangleF(20, 290, 740, 500);
                int displayPointX = 20;
                int displayPointY = 270;
                int displayTextPointY = 800;
                if (m_bDoubleHeight == true)
                {
                    // In doubled-height mode the 500x740 image is centred on the paper. Example:
                    // on paper 850 wide by 1100 high, x = (850-500)/2-12 = 163 and top =
                    // (1100-740)/2-10 = 170. The header goes 20 above, at 150, and the description
                    // 10 below the image, at 920.
                    displayPointX = (e.PageSettings.PaperSize.Width - 500) / 2 - 12;
                    int d_nTempTop = (e.PageSettings.PaperSize.Height - 740) / 2 - 10;
                    rectImageSrc = new RectangleF(displayPointX, d_nTempTop, 500, 740);
                    displayPointY = d_nTempTop - 20;
                    displayTextPointY = d_nTempTop + 740 + 10;

                    // The doubled-height source is m_displaybitmap, the copy with the text already
                    // drawn in ShowMessagBox. The normal case rescales m_orgbitmap in place.
                    m_orgbitmap = CustomImageConveter.ResizeBitmap(m_displaybitmap, 500, 740);
                }
                else
                {

                    // The resized bitmap replaces m_orgbitmap. Any later page or print therefore
                    // starts from this resized image instead of the caller's original.
                    m_orgbitmap = CustomImageConveter.ResizeBitmap(m_orgbitmap, 740, 500);
                }

                using (Font TempFont = new Font(CommUtil.GetDefaultFont(), 12.0f))
                {
                    // The eight branches cover every combination of the three check boxes. The
                    // camera-name text is the model name and camera name joined by "_". The date
                    // uses the form yyyy-MM-dd HH:mm:ss, with each field padded to two digits.
                    if ((!m_cbDatetime.Ischeked) && (!m_cbCamName.Ischeked) && (!m_cbDescription.Ischeked))
                    {
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbDatetime.Ischeked == true) && (m_cbCamName.Ischeked == false) && (m_cbDescription.Ischeked == false))
                    {
                        // Each month, day and time field is padded to two digits, so month 3
                        // prints as 03. The year is printed as it is stored.
                        string strDisplayText = string.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}",
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                            m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(displayPointX, displayPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == false) && (m_cbDescription.Ischeked == false))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName);
                        else
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName2);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(displayPointX, displayPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == false) && (m_cbDatetime.Ischeked == false) && (m_cbDescription.Ischeked == true))
                    {
                        // Description only: nothing goes at the header position. The text goes
                        // below the image at displayTextPointY.
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(displayPointX, displayTextPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == true) && (m_cbDescription.Ischeked == false))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        else
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName2,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(displayPointX, displayPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == false) && (m_cbDescription.Ischeked == true))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName);
                        else
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName2);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(displayPointX, displayPointY));
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(displayPointX, displayTextPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == false) && (m_cbDatetime.Ischeked == true) && (m_cbDescription.Ischeked == true))
                    {
                        string strDisplayText1 = string.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}",
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                            m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        e.Graphics.DrawString(strDisplayText1, TempFont, Brushes.Black, new Point(displayPointX, displayPointY));
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(displayPointX, displayTextPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == true) && (m_cbDescription.Ischeked == true))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        else
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName2,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(displayPointX, displayPointY));
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(displayPointX, displayTextPointY));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                }
            }
            else
            {
                // Landscape layout: the image goes in a 980x700 frame at (80,20), the header at
                // (80,0) and the description at (80,720).
                RectangleF rectImageSrc = new RectangleF(80, 20, 980, 700);
                if (m_bDoubleHeight == true)
                {
                    // Landscape resizes to 700 wide by 980 high, while the target frame is 980 by
                    // 700. DrawImage stretches the bitmap to fill that frame.
                    m_orgbitmap = CustomImageConveter.ResizeBitmap(m_displaybitmap, 700, 980);
                }
                else
                {
                    m_orgbitmap = CustomImageConveter.ResizeBitmap(m_orgbitmap, 700, 980);
                }

                using (Font TempFont = new Font(CommUtil.GetDefaultFont(), 12.0f))
                {
                    if ((!m_cbDatetime.Ischeked) && (!m_cbCamName.Ischeked) && (!m_cbDescription.Ischeked))
                    {
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbDatetime.Ischeked == true) && (m_cbCamName.Ischeked == false) && (m_cbDescription.Ischeked == false))
                    {
                        string strDisplayText = string.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}",
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                            m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(80, 0));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == false) && (m_cbDescription.Ischeked == false))
                    {
                        // Only in this landscape case is the image drawn before the header text.
                        // Every other branch draws the text first.
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);

                        string strDisplayText = "";
                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName);
                        else
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName2);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(80, 0));
                    }
                    else if ((m_cbCamName.Ischeked == false) && (m_cbDatetime.Ischeked == false) && (m_cbDescription.Ischeked == true))
                    {
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(80, 720));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == true) && (m_cbDescription.Ischeked == false))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        else
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName2,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(80, 0));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == false) && (m_cbDescription.Ischeked == true))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName);
                        else
                            strDisplayText = string.Format("{0}_{1}", m_strPrintModelName, m_strCamName2);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(80, 0));
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(80, 720));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == false) && (m_cbDatetime.Ischeked == true) && (m_cbDescription.Ischeked == true))
                    {
                        string strDisplayText1 = string.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}",
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                            m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        e.Graphics.DrawString(strDisplayText1, TempFont, Brushes.Black, new Point(80, 0));
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(80, 720));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                    else if ((m_cbCamName.Ischeked == true) && (m_cbDatetime.Ischeked == true) && (m_cbDescription.Ischeked == true))
                    {
                        string strDisplayText = "";

                        if (m_bViewCamName2 == false)
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);
                        else
                            strDisplayText = string.Format("{0}_{1}      {2}-{3:00}-{4:00} {5:00}:{6:00}:{7:00}", m_strPrintModelName,
                                m_strCamName2,
                            m_CaptureTime.wYear, m_CaptureTime.wMonth, m_CaptureTime.wDay,
                                m_CaptureTime.wHour, m_CaptureTime.wMinute, m_CaptureTime.wSecond);

                        e.Graphics.DrawString(strDisplayText, TempFont, Brushes.Black, new Point(80, 0));
                        e.Graphics.DrawString(PrintDescription, TempFont, Brushes.Black, new Point(80, 720));
                        e.Graphics.DrawImage(m_orgbitmap, rectImageSrc);
                    }
                }
            }

            // The check boxes are cleared after the page is drawn, so the dialog does not carry
            // the old choices into its next use.
            m_cbDescription.Ischeked = false;
            m_cbCamName.Ischeked = false;
            m_cbDatetime.Ischeked = false;
        }
        /// <summary>
        /// Called only on the capture path of ShowMessagBox. The capture mode is fixed at
        /// construction, so on a print dialog m_option stays 0 when ShowMessagBox passes it to
        /// WriteDateTimetoBitmap.
        /// </summary>
        void CheckSateCheckBox()
        {
            // Bits of m_option: 1 = camera name, 2 = date/time, 4 = description. All three checked
            // gives 7. Each bit is set from 0 with XOR, so each one is set only once.
            m_option = 0;

            if (this.CameraNameChecked == true)
            {
                m_option = m_option ^ 1;
            }
            if (this.DateTimeChecked == true)
            {
                m_option = m_option ^ 2;
            }
            if (this.DescriptionChecked == true)
            {
                m_option = m_option ^ 4;
            }
        }

        /// <summary>
        /// Closes with Cancel and never calls ShowMessagBox. Nothing is saved, printed or logged.
        /// </summary>
        void btn_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private bool CheckAvailabeDisk(string DiretoryPath)
        {
            // Checks every drive without stopping early. The result is true if any drive matched.
            bool blocal_device = false;
            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {

                // The path is compared against DriveInfo.Name, which has the form "C:\". A path
                // that ends at its first backslash is compared as it is. Otherwise everything from
                // the first backslash on is cut off and the backslash is added back. Example:
                // "D:\Cap\x" gives "D:\". A path with no backslash, such as "D:", also becomes
                // "D:\".
                if (DiretoryPath.IndexOf("\\") != DiretoryPath.Length - 1)
                {
                    int nIndex = DiretoryPath.IndexOf("\\");
                    // Example: "D:\Cap\x" has 8 characters, with the first backslash at 2. len is
                    // 6, and Remove(2, 6) leaves "D:".
                    int len = DiretoryPath.Length - DiretoryPath.IndexOf("\\");
                    if (nIndex == -1)
                    {
                        // Unlike the other two branches, this comparison does not also test
                        // RootDirectory.Exists.
                        if (driveInfo.Name == string.Format("{0}\\", DiretoryPath))
                        {

                            blocal_device = true;
                        }
                    }
                    else
                    {
                        if (driveInfo.Name == string.Format("{0}\\", DiretoryPath.Remove(nIndex, len)) &&
                     driveInfo.RootDirectory.Exists == true)
                        {

                            blocal_device = true;
                        }
                    }
                }
                else
                {
                    // Reached only for a path whose first backslash is its last character, such as
                    // "C:\".
                    if (driveInfo.Name == DiretoryPath &&
                        driveInfo.RootDirectory.Exists == true)
                    {
                        blocal_device = true;
                    }
                }
            }
            return blocal_device;
        }

        /// <summary>
        /// The given form becomes the owner of the open-folder prompt after a save.
        /// </summary>
        public void SetParentForm(Form pFrom)
        {
            m_ParentForm = pFrom;
        }

        /// <summary>
        /// Calls the virtual method, so a DisplayInfoFormEx runs its logging override.
        /// </summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            ShowMessagBox();
        }
        /// <summary>
        /// Pressing Enter in the title bar behaves exactly like the OK button.
        /// </summary>
        public override void CloseTitleByEnter()
        {
            ShowMessagBox();
        }

        /// <summary>
        /// Returns 0 on success and -1 on failure. After a failed capture the dialog stays open so
        /// the user can retry. The print branch always closes, and the plain branch closes with
        /// DialogResult.OK.
        /// </summary>
        public virtual int ShowMessagBox()
        {
            if (m_bIsScreenCaptureForm == true)
            {
                CheckSateCheckBox();
                // m_DisplayInfo is taken to hold at most two fixed entries, with the description
                // in slot 2. Removing that slot before the add keeps a second OK press from
                // stacking a second description. Example: a list of 3 drops to 2, then goes back
                // to 3.
                if (m_DisplayInfo.Count >= 3)
                {
                    m_DisplayInfo.RemoveAt(2);
                }
                if ((m_option & 4) == 4)
                {
                    m_DisplayInfo.Add(tb_descriptiontxt.Text.ToString());
                }

                // The text is always drawn on a fresh clone of the original. That way a failed
                // save followed by a retry never draws the overlay twice.
                m_displaybitmap = (Bitmap)m_orgbitmap.Clone();

                bool bMakeDoubleHeight = false;
                if (m_cbDobuleHeight.Checked == true)
                {
                    bMakeDoubleHeight = true;
                }

                // The date/time, name and description text is drawn into the bitmap here, before
                // any folder or space check. If a check fails, the next OK press rebuilds it from
                // m_orgbitmap.
                m_displaybitmap = CustomImageConveter.WriteDateTimetoBitmap(m_displaybitmap, m_DisplayInfo, m_option, bMakeDoubleHeight, textColor, 20, FontStyle.Regular);
                // CheckAvailabeDisk only tells whether the root of the path matches a drive. The
                // folder itself is checked next. If no drive matches, the free-space test below
                // still runs.
                if (CheckAvailabeDisk(tb_SavePath.Text) == true)
                {
                    // The drive matched, but the folder itself is missing. A wrong-path message is
                    // shown, and the dialog stays open.
                    if (Directory.Exists(tb_SavePath.Text) == false)
                    {
                        Screen TempScreen = Screen.FromControl(this);
                        OneBtnForm _msgForm = new OneBtnForm(" ", MSG_IMAGE_TYPE.INFORMATION, TempScreen);
                        _msgForm.MessageText = CommonLanguage.GetText("IDS_CMS_WRONG_PATH");
                        _msgForm.ShowDialog();
                        return -1;
                    }
                    else
                    {
                        ulong FreeSpace;
                        ulong TotalSpace;
                        ulong Free;

                        CommonLib.Win32API.GetDiskFreeSpaceEx(tb_SavePath.Text, out FreeSpace, out TotalSpace, out Free);

                        // 10 * 1024 * 1024 = 10,485,760 bytes, which is 10 MiB. A save is refused
                        // when the free bytes reported by GetDiskFreeSpaceEx are below this.
                        const ulong min_free_space = 10 * 1024 * 1024;

                        if (Free < min_free_space)
                        {
                            if (tb_SavePath.Text == null)
                                return -1;
                            Screen TempScreen = Screen.FromControl(this);
                            OneBtnForm _msgForm = new OneBtnForm(CommonLanguage.GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.INFORMATION, TempScreen);
                            _msgForm.MessageText = CommonLanguage.GetText("IDS_CMS_NOTENOUGH_STORAGE");
                            _msgForm.ShowDialog();
                            return -1;
                        }
                    }
                }
                else
                {
                    ulong FreeSpace;
                    ulong TotalSpace;
                    ulong Free;

                    // Same 10 MiB test as above, run when no drive root matched the path.
                    CommonLib.Win32API.GetDiskFreeSpaceEx(tb_SavePath.Text, out FreeSpace, out TotalSpace, out Free);

                    const ulong min_free_space = 10 * 1024 * 1024;

                    if (Free < min_free_space)
                    {
                        if (tb_SavePath.Text == null)
                            return -1;

                        Screen TempScreen = Screen.FromControl(this);
                        OneBtnForm _msgForm = new OneBtnForm(CommonLanguage.GetText("IDS_CMS_WARNING"), MSG_IMAGE_TYPE.INFORMATION, TempScreen);
                        _msgForm.MessageText = CommonLanguage.GetText("IDS_CMS_NOTENOUGH_STORAGE");
                        _msgForm.ShowDialog();
                        return -1;
                    }
                }

                try
                {
                    // m_nFileFormat starts at 1 (JPEG). It is set to 2 (BMP) only when the bitmap
                    // filter is chosen in btn_path_Click. With any other value nothing is written,
                    // yet the success message is still shown.
                    if (m_nFileFormat == 1)
                        m_displaybitmap.Save(m_path, ImageFormat.Jpeg);
                    else if (m_nFileFormat == 2)
                        m_displaybitmap.Save(m_path, ImageFormat.Bmp);

                    OpenCaptureFolder.MessageText = string.Format("{0}\r\n{1}", CommonLanguage.GetText("IDS_CMS_SUCCEED_SCREENSAVE"), m_path);
                    OpenCaptureFolder.ParentScreeen = Screen.FromControl(this);
                    // The folder shown in the open-folder prompt is the folder of m_path. Example:
                    // "D:\Cap\a.jpg" gives "D:\Cap".
                    OpenCaptureFolder.SetOpenFolderPath(Path.GetDirectoryName(m_path));
                    // The prompt is shown without blocking, so Close and the return follow at
                    // once, leaving the prompt open after this dialog closes.
                    if (m_ParentForm != null)
                        OpenCaptureFolder.Show(m_ParentForm);
                    else
                        OpenCaptureFolder.Show();
                    Close();
                    return 0;
                }

                catch (ExternalException)
                {
                    Screen TempScreen = Screen.FromControl(this);
                    OneBtnForm _msgForm = new OneBtnForm(" ", MSG_IMAGE_TYPE.INFORMATION, TempScreen);
                    _msgForm.MessageText = CommonLanguage.GetText("IDS_CMS_WRONG_PATH");
                    _msgForm.ShowDialog();
                    return -1;
                }
            }
            else
            {
                // On the print path, the doubled-height bitmap is built only when the box is
                // checked. m_bDoubleHeight must be set before PrintTileScreen runs, because
                // SnapShotPrinting reads it to choose the layout.
                if (m_bIsPrintForm == true)
                {

                    bool bMakeDoubleHeight = false;
                    if (m_cbDobuleHeight.Checked == true)
                    {
                        bMakeDoubleHeight = true;
                        m_displaybitmap = (Bitmap)m_orgbitmap.Clone();
                        m_displaybitmap = CustomImageConveter.WriteDateTimetoBitmap(m_displaybitmap, m_DisplayInfo, m_option, bMakeDoubleHeight, textColor, 20, FontStyle.Regular);
                    }
                    m_bDoubleHeight = bMakeDoubleHeight;
                    // The print result is passed back to the caller, but the form closes whether
                    // or not the print went ahead.
                    int nRet = PrintTileScreen();
                    Close();
                    return nRet;
                }
                else
                {
                    // Neither mode: the dialog only confirms, so a ShowDialog caller gets OK and
                    // nothing is saved or printed.
                    DialogResult = DialogResult.OK;
                    Close();
                    return 0;
                }
            }
        }

        /// <summary>
        /// Closing from the title bar counts as Cancel, just like the Cancel button.
        /// </summary>
        public override void CloseTitle()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void btn_path_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog savDlg = new SaveFileDialog())
            {
                // The suggested file name is the file name of m_path.
                savDlg.FileName = Path.GetFileName(m_path);
                // The default extension is added only when the user types a name without one.
                savDlg.DefaultExt = "jpg";
                savDlg.Filter = "JPEG(*.jpg)|*.jpg|Bitmap(*.bmp)|*.bmp";
                savDlg.FilterIndex = 0;
                savDlg.InitialDirectory = FilePath;
                savDlg.DereferenceLinks = false;
                // The handler is attached to a new dialog on each click. The using block disposes
                // that dialog afterwards.
                savDlg.FileOk += new System.ComponentModel.CancelEventHandler(savDlg_FileOk);

                if (savDlg.ShowDialog() == DialogResult.OK)
                {
                    // FilterIndex is 1-based, so 2 means the bitmap entry. Choosing JPEG
                    // afterwards does not set the format back to 1.
                    if (savDlg.FilterIndex == 2)
                    {
                        m_nFileFormat = 2;
                    }
                    m_path = savDlg.FileName;
                    // The path box gets only the folder. ShowMessagBox checks that folder and
                    // saves to the full m_path.
                    tb_SavePath.Text = Path.GetDirectoryName(m_path);

                    // Choosing a path in the dialog saves the image at once, using the normal
                    // checks.
                    ShowMessagBox();
                }
            }
        }
        void savDlg_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveFileDialog dialog = sender as SaveFileDialog;
            if (dialog != null)
            {
                string ext = System.IO.Path.GetExtension(dialog.FileName);
                // Names without an extension are accepted. The shortcut test is case-insensitive,
                // so ".LNK" is rejected as well.
                if (ext != null && ext != "")
                {
                    // Shortcut files (.url and .lnk) are rejected in the dialog, and
                    // DereferenceLinks is off, so the chosen name is never followed through a
                    // link.
                    if (String.Compare(ext, ".url", true) == 0 || String.Compare(ext, ".lnk", true) == 0)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        void DisplayInfoForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bIsPrintForm == true)
            {
                // A new delegate instance still removes the one added in OnCreateControl, because
                // delegates compare equal by target and method.
                SnapShotPrintDoc.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(SnapShotPrinting);
            }
            // bClosed starts as true and is never changed here, so the hide-instead-of-close
            // branch does not run.
            if (bClosed == false)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing is true, then passes the call on to the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout in client pixels: a 394x483 client area with AutoScaleMode None, so
        /// nothing is scaled for DPI. The preview box is 352x240 at (21,41), which sets the size
        /// SetBitmapInfo resizes to. Each SetChildIndex(control, 0) call moves that control to the
        /// front, so the last call, for the doubled-height box, leaves it frontmost. tb_SavePath
        /// starts disabled and read-only, so a path reaches it only through FilePath or the browse
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayInfoForm));
            this.tb_descriptiontxt = new CustomTextBoxEx();
            this.DisplayInfotxt = new System.Windows.Forms.Label();
            this._picdisplayImg = new System.Windows.Forms.PictureBox();
            this.m_Pathlable = new System.Windows.Forms.Label();
            this.m_cbCamName = new CustomControls.CustomChekeBox();
            this.m_cbDatetime = new CustomControls.CustomChekeBox();
            this.m_cbDescription = new CustomControls.CustomChekeBox();
            this.btn_path = new CustomControls.CustomButtonEx();
            this.btn_OK = new CustomControls.CustomButtonEx();
            this.btn_Cancel = new CustomControls.CustomButtonEx();
            this.lb_CameraName = new System.Windows.Forms.Label();
            this.lb_DateTime = new System.Windows.Forms.Label();
            this.lb_Description = new System.Windows.Forms.Label();
            this.tb_SavePath = new CustomTextBoxEx();
            this.m_cbDobuleHeight = new CustomControls.CustomChekeBox();
            this.m_lbDoubleHeight = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._picdisplayImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbCamName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbDatetime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbDobuleHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Size = new System.Drawing.Size(394, 33);
            // 
            // tb_descriptiontxt
            // 
            this.tb_descriptiontxt.BackAlpha = 255;
            this.tb_descriptiontxt.BackgroundImageSet = new System.Drawing.Image[] {
                ((System.Drawing.Image)(resources.GetObject("tb_descriptiontxt.BackgroundImageSet"))),
                ((System.Drawing.Image)(resources.GetObject("tb_descriptiontxt.BackgroundImageSet1"))),
                ((System.Drawing.Image)(resources.GetObject("tb_descriptiontxt.BackgroundImageSet2"))),
                null};
            this.tb_descriptiontxt.CharacterSet = "";
            this.tb_descriptiontxt.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            this.tb_descriptiontxt.ForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.Black,
                System.Drawing.Color.Black,
                System.Drawing.Color.Black,
                System.Drawing.Color.Black};
            this.tb_descriptiontxt.HorizontalMargin = 3;
            this.tb_descriptiontxt.Location = new System.Drawing.Point(21, 371);
            this.tb_descriptiontxt.MaxLength = 32767;
            this.tb_descriptiontxt.MultiLine = true;
            this.tb_descriptiontxt.Name = "tb_descriptiontxt";
            this.tb_descriptiontxt.PasswordChar = '\0';
            this.tb_descriptiontxt.ReadOnly = false;
            this.tb_descriptiontxt.ShortcutsEnabled = true;
            this.tb_descriptiontxt.Size = new System.Drawing.Size(352, 43);
            this.tb_descriptiontxt.Style = 1;
            this.tb_descriptiontxt.TabIndex = 4;
            this.tb_descriptiontxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.tb_descriptiontxt.UpperCaseOnly = false;
            this.tb_descriptiontxt.UseSystemPasswordChar = false;
            // 
            // DisplayInfotxt
            // 
            this.DisplayInfotxt.AutoSize = true;
            this.DisplayInfotxt.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisplayInfotxt.Location = new System.Drawing.Point(21, 302);
            this.DisplayInfotxt.Name = "DisplayInfotxt";
            this.DisplayInfotxt.Size = new System.Drawing.Size(128, 14);
            this.DisplayInfotxt.TabIndex = 5;
            this.DisplayInfotxt.Text = "Display Information";
            // 
            // _picdisplayImg
            // 
            this._picdisplayImg.BackColor = System.Drawing.Color.Yellow;
            this._picdisplayImg.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._picdisplayImg.Location = new System.Drawing.Point(21, 41);
            this._picdisplayImg.Name = "_picdisplayImg";
            this._picdisplayImg.Size = new System.Drawing.Size(352, 240);
            this._picdisplayImg.TabIndex = 6;
            this._picdisplayImg.TabStop = false;
            // 
            // m_Pathlable
            // 
            this.m_Pathlable.AutoSize = true;
            this.m_Pathlable.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Pathlable.Location = new System.Drawing.Point(21, 420);
            this.m_Pathlable.Name = "m_Pathlable";
            this.m_Pathlable.Size = new System.Drawing.Size(33, 13);
            this.m_Pathlable.TabIndex = 11;
            this.m_Pathlable.Text = "Path";
            // 
            // m_cbCamName
            // 
            this.m_cbCamName.Checked = false;
            this.m_cbCamName.Location = new System.Drawing.Point(24, 323);
            this.m_cbCamName.Name = "m_cbCamName";
            this.m_cbCamName.Size = new System.Drawing.Size(16, 17);
            this.m_cbCamName.TabIndex = 12;
            this.m_cbCamName.TabStop = false;
            // 
            // m_cbDatetime
            // 
            this.m_cbDatetime.Checked = false;
            this.m_cbDatetime.Location = new System.Drawing.Point(154, 323);
            this.m_cbDatetime.Name = "m_cbDatetime";
            this.m_cbDatetime.Size = new System.Drawing.Size(16, 17);
            this.m_cbDatetime.TabIndex = 12;
            this.m_cbDatetime.TabStop = false;
            // 
            // m_cbDescription
            // 
            this.m_cbDescription.Checked = false;
            this.m_cbDescription.Location = new System.Drawing.Point(24, 343);
            this.m_cbDescription.Name = "m_cbDescription";
            this.m_cbDescription.Size = new System.Drawing.Size(16, 17);
            this.m_cbDescription.TabIndex = 12;
            this.m_cbDescription.TabStop = false;
            // 
            // btn_path
            // 
            this.btn_path.BackgroundImageSet = new System.Drawing.Image[] {
                null,
                null,
                null,
                ((System.Drawing.Image)(resources.GetObject("btn_path.BackgroundImageSet")))};
            this.btn_path.bMultiLine = false;
            this.btn_path.ButtonState = 0;
            this.btn_path.ButtonToggled = false;
            this.btn_path.Font = new System.Drawing.Font("굴림", 9F);
            this.btn_path.ForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(123, 123, 123)};
            this.btn_path.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btn_path.IconImageSet = null;
            this.btn_path.Location = new System.Drawing.Point(327, 415);
            this.btn_path.ManualStateChange = false;
            this.btn_path.Name = "btn_path";
            this.btn_path.ShadowForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty};
            this.btn_path.Size = new System.Drawing.Size(46, 23);
            this.btn_path.Style = 5;
            this.btn_path.TabIndex = 2;
            this.btn_path.TextBounds = new System.Drawing.Rectangle(55, 12, 0, 0);
            this.btn_path.ToolTipText = "";
            this.btn_path.TransparentColor = System.Drawing.Color.Empty;
            this.btn_path.UsingTextShadow = false;
            this.btn_path.Click += new System.EventHandler(this.btn_path_Click);
            // 
            // btn_OK
            // 
            this.btn_OK.BackgroundImageSet = new System.Drawing.Image[] {
                ((System.Drawing.Image)(resources.GetObject("btn_OK.BackgroundImageSet"))),
                ((System.Drawing.Image)(resources.GetObject("btn_OK.BackgroundImageSet1"))),
                ((System.Drawing.Image)(resources.GetObject("btn_OK.BackgroundImageSet2")))};
            this.btn_OK.bMultiLine = false;
            this.btn_OK.ButtonState = 0;
            this.btn_OK.ButtonToggled = false;
            this.btn_OK.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btn_OK.ForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(123, 123, 123)};
            this.btn_OK.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btn_OK.IconImageSet = null;
            this.btn_OK.Location = new System.Drawing.Point(0, 0);
            this.btn_OK.ManualStateChange = false;
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.ShadowForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty};
            this.btn_OK.Size = new System.Drawing.Size(110, 25);
            this.btn_OK.Style = 0;
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "OK";
            this.btn_OK.TextBounds = new System.Drawing.Rectangle(45, 5, 20, 15);
            this.btn_OK.ToolTipText = "";
            this.btn_OK.TransparentColor = System.Drawing.Color.Empty;
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            this.btn_OK.UsingTextShadow = false;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.BackgroundImageSet = new System.Drawing.Image[] {
                ((System.Drawing.Image)(resources.GetObject("btn_Cancel.BackgroundImageSet"))),
                ((System.Drawing.Image)(resources.GetObject("btn_Cancel.BackgroundImageSet1"))),
                ((System.Drawing.Image)(resources.GetObject("btn_Cancel.BackgroundImageSet2")))};
            this.btn_Cancel.bMultiLine = false;
            this.btn_Cancel.ButtonState = 0;
            this.btn_Cancel.ButtonToggled = false;
            this.btn_Cancel.Font = new System.Drawing.Font("Tahoma", 9F);
            this.btn_Cancel.ForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(0, 0, 0),
                System.Drawing.Color.FromArgb(123, 123, 123)};
            this.btn_Cancel.IconBounds = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btn_Cancel.IconImageSet = null;
            this.btn_Cancel.Location = new System.Drawing.Point(0, 0);
            this.btn_Cancel.ManualStateChange = false;
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.ShadowForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty,
                System.Drawing.Color.Empty};
            this.btn_Cancel.Size = new System.Drawing.Size(110, 25);
            this.btn_Cancel.Style = 0;
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.TextBounds = new System.Drawing.Rectangle(35, 5, 39, 15);
            this.btn_Cancel.ToolTipText = "";
            this.btn_Cancel.TransparentColor = System.Drawing.Color.Empty;
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.UsingTextShadow = false;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // lb_CameraName
            // 
            this.lb_CameraName.AutoSize = true;
            this.lb_CameraName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_CameraName.Location = new System.Drawing.Point(43, 324);
            this.lb_CameraName.Name = "lb_CameraName";
            this.lb_CameraName.Size = new System.Drawing.Size(82, 14);
            this.lb_CameraName.TabIndex = 5;
            this.lb_CameraName.Text = "Camera Name";
            // 
            // lb_DateTime
            // 
            this.lb_DateTime.AutoSize = true;
            this.lb_DateTime.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_DateTime.Location = new System.Drawing.Point(173, 324);
            this.lb_DateTime.Name = "lb_DateTime";
            this.lb_DateTime.Size = new System.Drawing.Size(65, 14);
            this.lb_DateTime.TabIndex = 5;
            this.lb_DateTime.Text = "Date/Time";
            // 
            // lb_Description
            // 
            this.lb_Description.AutoSize = true;
            this.lb_Description.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lb_Description.Location = new System.Drawing.Point(43, 344);
            this.lb_Description.Name = "lb_Description";
            this.lb_Description.Size = new System.Drawing.Size(67, 14);
            this.lb_Description.TabIndex = 5;
            this.lb_Description.Text = "Description";
            // 
            // tb_SavePath
            // 
            this.tb_SavePath.BackAlpha = 255;
            this.tb_SavePath.BackgroundImageSet = new System.Drawing.Image[] {
                ((System.Drawing.Image)(resources.GetObject("tb_SavePath.BackgroundImageSet"))),
                ((System.Drawing.Image)(resources.GetObject("tb_SavePath.BackgroundImageSet1"))),
                ((System.Drawing.Image)(resources.GetObject("tb_SavePath.BackgroundImageSet2"))),
                null};
            this.tb_SavePath.CharacterSet = "";
            this.tb_SavePath.Enabled = false;
            this.tb_SavePath.ForeColorSet = new System.Drawing.Color[] {
                System.Drawing.Color.Black,
                System.Drawing.Color.Black,
                System.Drawing.Color.Black,
                System.Drawing.Color.Black};
            this.tb_SavePath.HorizontalMargin = 3;
            this.tb_SavePath.Location = new System.Drawing.Point(54, 415);
            this.tb_SavePath.MaxLength = 32767;
            this.tb_SavePath.MultiLine = false;
            this.tb_SavePath.Name = "tb_SavePath";
            this.tb_SavePath.PasswordChar = '\0';
            this.tb_SavePath.ReadOnly = true;
            this.tb_SavePath.ShortcutsEnabled = true;
            this.tb_SavePath.Size = new System.Drawing.Size(271, 23);
            this.tb_SavePath.Style = 0;
            this.tb_SavePath.TabIndex = 1;
            this.tb_SavePath.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.tb_SavePath.UpperCaseOnly = false;
            this.tb_SavePath.UseSystemPasswordChar = false;
            // 
            // m_cbDobuleHeight
            // 
            this.m_cbDobuleHeight.Checked = false;
            this.m_cbDobuleHeight.Location = new System.Drawing.Point(154, 345);
            this.m_cbDobuleHeight.Name = "m_cbDobuleHeight";
            this.m_cbDobuleHeight.Size = new System.Drawing.Size(16, 17);
            this.m_cbDobuleHeight.TabIndex = 14;
            this.m_cbDobuleHeight.TabStop = false;
            // 
            // m_lbDoubleHeight
            // 
            this.m_lbDoubleHeight.AutoSize = true;
            this.m_lbDoubleHeight.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lbDoubleHeight.Location = new System.Drawing.Point(173, 346);
            this.m_lbDoubleHeight.Name = "m_lbDoubleHeight";
            this.m_lbDoubleHeight.Size = new System.Drawing.Size(60, 14);
            this.m_lbDoubleHeight.TabIndex = 13;
            this.m_lbDoubleHeight.Text = "Height x2";
            // 
            // DisplayInfoForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(394, 483);
            this.Controls.Add(this.m_cbDobuleHeight);
            this.Controls.Add(this.m_lbDoubleHeight);
            this.Controls.Add(this.m_cbDatetime);
            this.Controls.Add(this.m_cbDescription);
            this.Controls.Add(this.m_cbCamName);
            this.Controls.Add(this.m_Pathlable);
            this.Controls.Add(this._picdisplayImg);
            this.Controls.Add(this.DisplayInfotxt);
            this.Controls.Add(this.tb_descriptiontxt);
            this.Controls.Add(this.btn_path);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.lb_CameraName);
            this.Controls.Add(this.lb_DateTime);
            this.Controls.Add(this.lb_Description);
            this.Controls.Add(this.tb_SavePath);
            this.Name = "DisplayInfoForm";
            this.Text = "DisplayInfo";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DisplayInfoForm_FormClosing);
            this.Controls.SetChildIndex(this.tb_SavePath, 0);
            this.Controls.SetChildIndex(this.lb_Description, 0);
            this.Controls.SetChildIndex(this.lb_DateTime, 0);
            this.Controls.SetChildIndex(this.lb_CameraName, 0);
            this.Controls.SetChildIndex(this.btn_Cancel, 0);
            this.Controls.SetChildIndex(this.btn_OK, 0);
            this.Controls.SetChildIndex(this.btn_path, 0);
            this.Controls.SetChildIndex(this.tb_descriptiontxt, 0);
            this.Controls.SetChildIndex(this.DisplayInfotxt, 0);
            this.Controls.SetChildIndex(this._picdisplayImg, 0);
            this.Controls.SetChildIndex(this.m_Pathlable, 0);
            this.Controls.SetChildIndex(this.m_cbCamName, 0);
            this.Controls.SetChildIndex(this.m_cbDescription, 0);
            this.Controls.SetChildIndex(this.m_cbDatetime, 0);
            this.Controls.SetChildIndex(this.titleBar, 0);
            this.Controls.SetChildIndex(this.m_lbDoubleHeight, 0);
            this.Controls.SetChildIndex(this.m_cbDobuleHeight, 0);
            ((System.ComponentModel.ISupportInitialize)(this._picdisplayImg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbCamName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbDatetime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbDobuleHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
