/*
 * Search-filter panel where a user picks which event time to filter on, a start and end date-time,
 * a user ID, a confirm status and a keyword. It passes each choice to the hosting form through
 * getters and setters. The constructor builds the designer controls, sets both time pickers to now
 * and fills the combo boxes through Init_Language, which can run again to reload localized text.
 * The calendar buttons do not open a calendar themselves; they raise ShowCalendarEvent so the host
 * can show one. The Paint handler draws dashed separators whose positions follow the current
 * control layout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;
using CommonCustomControlLib;

namespace CommonModuleLib
{
	/// <summary>   
	/// Event Search Panel의 요약 설명입니다.
	/// </summary>
	public class EventSearchPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Handlers get the boxed int 0 from the start button and 1 from the end button as the
		/// sender argument, not the button itself. A subscriber tells the two apart by casting
		/// sender to int.
		/// </summary>
		public event EventHandler ShowCalendarEvent
		{
			add { ed += value; }
			remove { ed -= value; }
		}

        #region private property 

        /// <summary>
        /// Backing delegate for ShowCalendarEvent; it is null while no handler is attached, which
        /// is why the click handlers check it before invoking.
        /// </summary>
        private EventHandler ed;
        private Language CommonLanguage;

        private CustomComboBoxEx m_cbTimeTypeSlect;
        private CustomButtonEx _StartCalendar;
        private CustomButtonEx _EndCalendar;
        private CustomComboBoxEx m_cbConfirmStatus;
        private CustomComboBoxEx m_cbKeyWord;
        private CustomTextBoxEx m_txtUserLog;
        private Label m_lbKeywordStatus;
        private Label m_lbUserLog;
        private PictureBox m_picWaterMark;
        private Label m_lbKeywordSituations;

        private CustomIntegratedDateTime m_StartTime;
        private CustomIntegratedDateTime m_EndTime;

        private System.ComponentModel.IContainer components = null;

        #endregion /////////

        public EventSearchPanel()
        {
            InitializeComponent();

			// Both the start and end pickers begin at the current time, so an untouched panel
			// searches from about the moment it was built.
			m_StartTime.SetTime( DateTime.Now );
			m_EndTime.SetTime( DateTime.Now );

            CommonLanguage = Language.GetInstance();

            //combobox item init

            m_cbConfirmStatus.Add("");
            m_cbConfirmStatus.Add( CommonLanguage.GetText("IDS_CMS_NEW") );
            m_cbConfirmStatus.Add( CommonLanguage.GetText("IDS_CMS_EVENT_CONFIRMED") );
            m_cbConfirmStatus.Add( CommonLanguage.GetText("IDS_CMS_LOG") );
            m_cbConfirmStatus.SelectedIndex = 0;

            // Init_Language clears and refills both combos, so the confirm items added above are
            // replaced. This leaves four entries with index 0 selected.
            Init_Language();

            // Subscribed after the items are filled, so the SelectedIndex changes made during
            // construction do not reach this handler.
            this.m_cbConfirmStatus.SelectionChanged += new EventHandler(m_cbConfirmStatus_SelectionChanged);
        }

        private void m_cbConfirmStatus_SelectionChanged(object sender, EventArgs e)
        {
            if ((m_cbConfirmStatus.SelectedIndex == 1) || (m_cbConfirmStatus.SelectedIndex == 3))
            {
            }
            else
            {
            }
            
        }

        /// <summary>
        /// The Count checks clear existing items first, so repeated calls leave three time entries
        /// and four status entries instead of appending duplicates.
        /// </summary>
        public void Init_Language()
        {
            if (m_cbTimeTypeSlect.Count != 0)
            {
                m_cbTimeTypeSlect.Clear();
            }
            m_cbTimeTypeSlect.Add(CommonLanguage.GetText("IDS_CMS_EVENT_OCCURTIME"));
            m_cbTimeTypeSlect.Add(CommonLanguage.GetText("IDS_CMS_EVENT_DEVICEOCCURTIME"));
            m_cbTimeTypeSlect.Add(CommonLanguage.GetText("IDS_CMS_EVENT_CONFIRMTIME"));
            // This item order is what TimeIndex reports: 0 occur time, 1 device occur time, 2
            // confirm time.
            m_cbTimeTypeSlect.SelectedIndex = 0;

            if (m_cbConfirmStatus.Count != 0)
                m_cbConfirmStatus.Clear();
            // The empty first entry at index 0 stands for no specific status; GetStatus maps it to
            // all statuses.
            m_cbConfirmStatus.Add("");
            m_cbConfirmStatus.Add(CommonLanguage.GetText("IDS_CMS_NEW"));
            m_cbConfirmStatus.Add(CommonLanguage.GetText("IDS_CMS_EVENT_CONFIRMED"));
            m_cbConfirmStatus.Add(CommonLanguage.GetText("IDS_CMS_LOG"));
            m_cbConfirmStatus.SelectedIndex = 0;

            m_lbKeywordStatus.Text = CommonLanguage.GetText("IDS_CMS_SEARCH_STATUS");
            m_lbUserLog.Text = CommonLanguage.GetText("IDS_CMS_SEARCH_USER");
            m_lbKeywordSituations.Text = CommonLanguage.GetText("IDS_CMS_SEARCH_SITUATION");
        }

        public bool GetUserLogChecked
        {
            get
            {
                return true;
            }
        }

        public int GetHeight()
        {
            // Bottom edge of the keyword combo, the lowest control. With designer values this is
            // 205 + 24 = 229, just inside the panel's 233 height.
            int height = m_cbKeyWord.Size.Height + m_cbKeyWord.Location.Y;
            return height;
        }

        public bool GetKeywordStatusChecked
        {
            get
            {
                return true;
            }
        }

        public CustomComboBox KeyWord
        {
            get
            {
                return m_cbKeyWord;
            }
        }


        public CONFIRM_STATUS GetStatus
        {
            get
            {
                // Indices match the items from Init_Language: 1 new, 2 confirmed, 3 log. Any other
                // index, including 0 for the empty entry or -1 for no selection, ORs all three
                // values together so the search covers every status.
                if (m_cbConfirmStatus.SelectedIndex == 1)
                {
                    return CONFIRM_STATUS.STATUS_EVENT_FIRST_OCCUR ;
                }
                else if (m_cbConfirmStatus.SelectedIndex == 2)
                {
                    return CONFIRM_STATUS.STATUS_CONFIRM_EVENT_CONFIRM;
                }
                else if (m_cbConfirmStatus.SelectedIndex == 3)
                {
                    return CONFIRM_STATUS.STATUS_LOG;
                }
                else
                {
                    CONFIRM_STATUS confirm_status = CONFIRM_STATUS.STATUS_EVENT_FIRST_OCCUR;
                    confirm_status |= CONFIRM_STATUS.STATUS_CONFIRM_EVENT_CONFIRM;
                    confirm_status |= CONFIRM_STATUS.STATUS_LOG;

                    return confirm_status;
                }
            }
        }

        public string GetKeyWordText
        {
            get
            {
                // This class adds no items to the keyword combo; the host fills it through the
                // KeyWord property. The returned text is that of the currently selected index.
                return m_cbKeyWord.GetItemText(m_cbKeyWord.SelectedIndex);
            }
        }
        
        public string GetUserID()
        {
            return m_txtUserLog.Text;
        }

        /// <summary>
        /// Passes 0 instead of sender so subscribers know the start picker is meant;
        /// EndCalendar_Click passes 1.
        /// </summary>
        private void StartCalendar_Click(object sender, System.EventArgs e)
        {
            if (ed != null)
            {
                ed( 0, e );
            }
        }

        private void EndCalendar_Click(object sender, System.EventArgs e)
        {
            if (ed != null)
            {
                ed(1, e);
            }
        }

        public CustomButtonEx EndCalendar
        {
            get
            {
                return _EndCalendar;
            }
        }

        public CustomButtonEx StartCalendar
        {
            get
            {
                return _StartCalendar;
            }
        }

        /// <summary>
        /// The value goes straight to the combo. Meaningful values are 0 to 2, in the order
        /// Init_Language adds the items.
        /// </summary>
        public int TimeIndex
        {
            get
            {
                return m_cbTimeTypeSlect.SelectedIndex;
            }
            set
            {
                m_cbTimeTypeSlect.SelectedIndex = value;
            }
        }

        public void SetUserID( string str )
        {
            m_txtUserLog.Text = str;
        }

        /// <summary>
        /// The index follows the GetStatus mapping: 0 all, 1 new, 2 confirmed, 3 log.
        /// </summary>
        public void SetConfirmStatus( int index )
        {
            m_cbConfirmStatus.SelectedIndex = index;
        }

        /// <summary>
        /// This selects an item in the keyword combo, the same one read by GetKeyWordText.
        /// </summary>
        public void SetNormalStatus( int index )
        {
            m_cbKeyWord.SelectedIndex = index;
        }

		/// <summary>
		/// Year, month and day go to SetCalTime, while hour, minute and second go through
		/// SetStartTimeDateTime. Both act on the same start control that GetStartTime reads.
		/// </summary>
		public void SetStartTimeCalendar( int year, int month, int day )
		{
			m_StartTime.SetCalTime( year, month, day );
		}

		public void SetStartTimeCalendar( string str )
		{
			m_StartTime.SetCalTime( str );
		}

		public void SetStartTimeDateTime( int hour, int min, int sec )
		{
			m_StartTime.SetDateTime( hour, min, sec );
		}

		/// <summary>
		/// Mirrors the start setters but acts on m_EndTime, which GetEndTime reads.
		/// </summary>
		public void SetEndTimeCalendar( int year, int month, int day )
		{
			m_EndTime.SetCalTime( year, month, day );
		}

		public void SetEndTimeCalendar( string str )
		{
			m_EndTime.SetCalTime( str );
		}

		public void SetEndTimeDateTime( int hour, int min, int sec )
		{
			m_EndTime.SetDateTime( hour, min, sec );
		}

		public DateTime GetStartTime()
		{
			return m_StartTime.GetDate();
		}

		public DateTime GetEndTime()
		{
			return m_EndTime.GetDate();
		}

        private void m_txtUserLog_TextChanged(object sender, EventArgs e)
        {

        }

        void EventSearchPanel_Paint(object sender, PaintEventArgs e)
        {
            // panel border
            using (Pen panelBorderPen = new Pen(Color.FromArgb(73, 73, 73)))
            {
                panelBorderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // First separator, 3 px below the user ID box. With designer values it lies at y =
                // 116 + 21 + 3 = 140, just above the status label at 143. The position is
                // recomputed on every paint, so it follows layout changes.
                e.Graphics.DrawLine(panelBorderPen, 
                                    0, 
                                    m_txtUserLog.Location.Y + m_txtUserLog.Height + 3, 
                                    this.Width,
                                    m_txtUserLog.Location.Y + m_txtUserLog.Height + 3);

                // Second separator, under the status combo at 158 + 24 + 3 = 185, just above the
                // situation label at 189.
                e.Graphics.DrawLine(panelBorderPen,
                                    0,
                                    m_cbConfirmStatus.Location.Y + m_cbConfirmStatus.Height + 3,
                                    this.Width,
                                    m_cbConfirmStatus.Location.Y + m_cbConfirmStatus.Height + 3);
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ) )
            {
                components.Dispose();
            }

            // Base disposal runs first. Each field is then disposed and set to null, so a later
            // call finds it null and skips it.
            base.Dispose( disposing );

            if( m_cbTimeTypeSlect != null)
            {
                m_cbTimeTypeSlect.Dispose();
                m_cbTimeTypeSlect = null;
            }

            if (_StartCalendar != null)
            {
                _StartCalendar.Dispose();
                _StartCalendar = null;
            }
            if( _EndCalendar != null)
            {
                _EndCalendar.Dispose();
                _EndCalendar = null;
            }
            if( m_StartTime != null)
            {
                m_StartTime.Dispose();
                m_StartTime = null;
            }
            if( m_EndTime != null)
            {
                m_EndTime.Dispose();
                m_EndTime = null;
            }
            if (m_cbConfirmStatus != null)
            {
                m_cbConfirmStatus.Dispose();
                m_cbConfirmStatus = null;
            }
            if (m_cbKeyWord != null)
            {
                m_cbKeyWord.Dispose();
                m_cbKeyWord = null;
            }
            if (m_txtUserLog != null)
            {
                m_txtUserLog.Dispose();
                m_txtUserLog = null;
            }
            if (m_lbKeywordStatus != null)
            {
                m_lbKeywordStatus.Dispose();
                m_lbKeywordStatus = null;
            }
            if (m_lbUserLog != null)
            {
                m_lbUserLog.Dispose();
                m_lbUserLog = null;
            }
            if (m_picWaterMark != null)
            {
                m_picWaterMark.Dispose();
                m_picWaterMark = null;
            }
        }

        #endregion

        #region Component 디자이너에서 생성한 코드
        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventSearchPanel));
            this._StartCalendar = new CommonCustomControlLib.CustomButtonEx();
            this._EndCalendar = new CommonCustomControlLib.CustomButtonEx();
            this.m_txtUserLog = new CommonCustomControlLib.CustomTextBoxEx();
            this.m_lbKeywordStatus = new System.Windows.Forms.Label();
            this.m_lbUserLog = new System.Windows.Forms.Label();
            this.m_cbConfirmStatus = new CommonCustomControlLib.CustomComboBoxEx();
            this.m_cbKeyWord = new CommonCustomControlLib.CustomComboBoxEx();
            this.m_cbTimeTypeSlect = new CommonCustomControlLib.CustomComboBoxEx();
            this.m_picWaterMark = new System.Windows.Forms.PictureBox();
            this.m_lbKeywordSituations = new System.Windows.Forms.Label();
            this.m_StartTime = new CommonCustomControlLib.CustomIntegratedDateTime();
            this.m_EndTime = new CommonCustomControlLib.CustomIntegratedDateTime();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbConfirmStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbKeyWord)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbTimeTypeSlect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picWaterMark)).BeginInit();
            this.SuspendLayout();
            // 
            // _StartCalendar
            // 
            this._StartCalendar.BackColor = System.Drawing.Color.Transparent;
            this._StartCalendar.BackgroundImageSet = new System.Drawing.Image[] {
        null,
        null,
        null,
        global::CommonModuleLib.Properties.Resources.bottomframe_search_calender_icon};
            this._StartCalendar.BtnSelected = false;
            this._StartCalendar.ButtonState = 0;
            this._StartCalendar.ButtonToggled = false;
            this._StartCalendar.ISToggle = false;
            this._StartCalendar.Location = new System.Drawing.Point(7, 36);
            this._StartCalendar.ManualStateChange = false;
            this._StartCalendar.MaximumSize = new System.Drawing.Size(19, 21);
            this._StartCalendar.MinimumSize = new System.Drawing.Size(19, 21);
            this._StartCalendar.Name = "_StartCalendar";
            this._StartCalendar.Size = new System.Drawing.Size(19, 21);
            this._StartCalendar.Style = CommonCustomControlLib.CustomButtonEx.CustomButtonEx_Style.CustomButtonEx_3;
            this._StartCalendar.TabIndex = 28;
            this._StartCalendar.Text = "customButtonEx2";
            this._StartCalendar.ToggleON = false;
            this._StartCalendar.ToolTipText = "";
            this._StartCalendar.UseVisualStyleBackColor = false;
            this._StartCalendar.Click += new System.EventHandler(this.StartCalendar_Click);
            // 
            // _EndCalendar
            // 
            this._EndCalendar.BackColor = System.Drawing.Color.Transparent;
            this._EndCalendar.BackgroundImageSet = new System.Drawing.Image[] {
        null,
        null,
        null,
        global::CommonModuleLib.Properties.Resources.bottomframe_search_calender_icon};
            this._EndCalendar.BtnSelected = false;
            this._EndCalendar.ButtonState = 0;
            this._EndCalendar.ButtonToggled = false;
            this._EndCalendar.ISToggle = false;
            this._EndCalendar.Location = new System.Drawing.Point(7, 70);
            this._EndCalendar.ManualStateChange = false;
            this._EndCalendar.MaximumSize = new System.Drawing.Size(19, 21);
            this._EndCalendar.MinimumSize = new System.Drawing.Size(19, 21);
            this._EndCalendar.Name = "_EndCalendar";
            this._EndCalendar.Size = new System.Drawing.Size(19, 21);
            this._EndCalendar.Style = CommonCustomControlLib.CustomButtonEx.CustomButtonEx_Style.CustomButtonEx_3;
            this._EndCalendar.TabIndex = 28;
            this._EndCalendar.Text = "customButtonEx2";
            this._EndCalendar.ToggleON = false;
            this._EndCalendar.ToolTipText = "";
            this._EndCalendar.UseVisualStyleBackColor = false;
            this._EndCalendar.Click += new System.EventHandler(this.EndCalendar_Click);
            // 
            // m_txtUserLog
            // 
            this.m_txtUserLog.BackAlpha = ((short)(10));
            this.m_txtUserLog.CharacterSet = "";
            this.m_txtUserLog.HorizontalMargin = 3;
            this.m_txtUserLog.Location = new System.Drawing.Point(8, 116);
            this.m_txtUserLog.MaxLength = 32767;
            this.m_txtUserLog.MultiLine = false;
            this.m_txtUserLog.Name = "m_txtUserLog";
            this.m_txtUserLog.PasswordChar = '\0';
            this.m_txtUserLog.ReadOnly = false;
            this.m_txtUserLog.ShortcutsEnabled = true;
            this.m_txtUserLog.Size = new System.Drawing.Size(175, 21);
            this.m_txtUserLog.Style = CommonCustomControlLib.CustomTextBox.TextBoxStyle.Transparent;
            this.m_txtUserLog.TabIndex = 46;
            this.m_txtUserLog.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.m_txtUserLog.UpperCaseOnly = false;
            this.m_txtUserLog.UseSystemPasswordChar = false;
            // 
            // m_lbKeywordStatus
            // 
            this.m_lbKeywordStatus.AutoSize = true;
            this.m_lbKeywordStatus.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_lbKeywordStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(171)))), ((int)(((byte)(171)))));
            this.m_lbKeywordStatus.Location = new System.Drawing.Point(7, 143);
            this.m_lbKeywordStatus.Name = "m_lbKeywordStatus";
            this.m_lbKeywordStatus.Size = new System.Drawing.Size(143, 14);
            this.m_lbKeywordStatus.TabIndex = 47;
            this.m_lbKeywordStatus.Text = "Search status && situation";
            // 
            // m_lbUserLog
            // 
            this.m_lbUserLog.AutoSize = true;
            this.m_lbUserLog.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_lbUserLog.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(171)))), ((int)(((byte)(171)))));
            this.m_lbUserLog.Location = new System.Drawing.Point(7, 98);
            this.m_lbUserLog.Name = "m_lbUserLog";
            this.m_lbUserLog.Size = new System.Drawing.Size(114, 14);
            this.m_lbUserLog.TabIndex = 48;
            this.m_lbUserLog.Text = "Search the user log";
            // 
            // m_cbConfirmStatus
            // 
            this.m_cbConfirmStatus.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.BackgroundImageSet1")))};
            this.m_cbConfirmStatus.Direction = CommonCustomControlLib.CustomComboBoxEx.DirectionStyle.TopToBottom;
            this.m_cbConfirmStatus.DropDownAreaImageSet = new System.Drawing.Image[] {
        null,
        ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.DropDownAreaImageSet")))};
            this.m_cbConfirmStatus.DropDownListColor = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(94)))), ((int)(((byte)(94))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(44)))), ((int)(((byte)(44))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(110)))), ((int)(((byte)(224)))))};
            this.m_cbConfirmStatus.EditAbleIndex = 0;
            this.m_cbConfirmStatus.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_cbConfirmStatus.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))))};
            this.m_cbConfirmStatus.HorizontalMargin = 10;
            this.m_cbConfirmStatus.Location = new System.Drawing.Point(8, 158);
            this.m_cbConfirmStatus.Name = "m_cbConfirmStatus";
            this.m_cbConfirmStatus.nMaxDefaultViewer = 0;
            this.m_cbConfirmStatus.ScrollAreaImage = ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.ScrollAreaImage")));
            this.m_cbConfirmStatus.SearchEnabled = true;
            this.m_cbConfirmStatus.SelectedIndex = 0;
            this.m_cbConfirmStatus.Size = new System.Drawing.Size(175, 24);
            this.m_cbConfirmStatus.Style = CommonCustomControlLib.CustomComboBoxEx.ComboBoxStyle.Basic;
            this.m_cbConfirmStatus.TabIndex = 40;
            this.m_cbConfirmStatus.TabStop = false;
            this.m_cbConfirmStatus.ThumbBottomImage = ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.ThumbBottomImage")));
            this.m_cbConfirmStatus.ThumbBottomSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.ThumbBottomSpanImage")));
            this.m_cbConfirmStatus.ThumbMiddleImage = ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.ThumbMiddleImage")));
            this.m_cbConfirmStatus.ThumbTopImage = ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.ThumbTopImage")));
            this.m_cbConfirmStatus.ThumbTopSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbConfirmStatus.ThumbTopSpanImage")));
            // 
            // m_cbKeyWord
            // 
            this.m_cbKeyWord.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.BackgroundImageSet1")))};
            this.m_cbKeyWord.Direction = CommonCustomControlLib.CustomComboBoxEx.DirectionStyle.TopToBottom;
            this.m_cbKeyWord.DropDownAreaImageSet = new System.Drawing.Image[] {
        null,
        ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.DropDownAreaImageSet")))};
            this.m_cbKeyWord.DropDownListColor = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(94)))), ((int)(((byte)(94))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(44)))), ((int)(((byte)(44))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(110)))), ((int)(((byte)(224)))))};
            this.m_cbKeyWord.EditAbleIndex = 0;
            this.m_cbKeyWord.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_cbKeyWord.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))))};
            this.m_cbKeyWord.HorizontalMargin = 10;
            this.m_cbKeyWord.Location = new System.Drawing.Point(8, 205);
            this.m_cbKeyWord.Name = "m_cbKeyWord";
            this.m_cbKeyWord.nMaxDefaultViewer = 0;
            this.m_cbKeyWord.ScrollAreaImage = ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.ScrollAreaImage")));
            this.m_cbKeyWord.SearchEnabled = true;
            this.m_cbKeyWord.SelectedIndex = 0;
            this.m_cbKeyWord.Size = new System.Drawing.Size(175, 24);
            this.m_cbKeyWord.Style = CommonCustomControlLib.CustomComboBoxEx.ComboBoxStyle.Basic;
            this.m_cbKeyWord.TabIndex = 39;
            this.m_cbKeyWord.TabStop = false;
            this.m_cbKeyWord.ThumbBottomImage = ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.ThumbBottomImage")));
            this.m_cbKeyWord.ThumbBottomSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.ThumbBottomSpanImage")));
            this.m_cbKeyWord.ThumbMiddleImage = ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.ThumbMiddleImage")));
            this.m_cbKeyWord.ThumbTopImage = ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.ThumbTopImage")));
            this.m_cbKeyWord.ThumbTopSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbKeyWord.ThumbTopSpanImage")));
            // 
            // m_cbTimeTypeSlect
            // 
            this.m_cbTimeTypeSlect.BackgroundImageSet = new System.Drawing.Image[] {
        ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.BackgroundImageSet"))),
        ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.BackgroundImageSet1")))};
            this.m_cbTimeTypeSlect.Direction = CommonCustomControlLib.CustomComboBoxEx.DirectionStyle.TopToBottom;
            this.m_cbTimeTypeSlect.DropDownAreaImageSet = new System.Drawing.Image[] {
        null,
        ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.DropDownAreaImageSet")))};
            this.m_cbTimeTypeSlect.DropDownListColor = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(94)))), ((int)(((byte)(94))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(44)))), ((int)(((byte)(44))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(110)))), ((int)(((byte)(224)))))};
            this.m_cbTimeTypeSlect.EditAbleIndex = 0;
            this.m_cbTimeTypeSlect.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_cbTimeTypeSlect.ForeColorSet = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))))};
            this.m_cbTimeTypeSlect.HorizontalMargin = 10;
            this.m_cbTimeTypeSlect.Location = new System.Drawing.Point(8, 3);
            this.m_cbTimeTypeSlect.Name = "m_cbTimeTypeSlect";
            this.m_cbTimeTypeSlect.nMaxDefaultViewer = 0;
            this.m_cbTimeTypeSlect.ScrollAreaImage = ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.ScrollAreaImage")));
            this.m_cbTimeTypeSlect.SearchEnabled = true;
            this.m_cbTimeTypeSlect.SelectedIndex = 0;
            this.m_cbTimeTypeSlect.Size = new System.Drawing.Size(175, 24);
            this.m_cbTimeTypeSlect.Style = CommonCustomControlLib.CustomComboBoxEx.ComboBoxStyle.Basic;
            this.m_cbTimeTypeSlect.TabIndex = 3;
            this.m_cbTimeTypeSlect.TabStop = false;
            this.m_cbTimeTypeSlect.ThumbBottomImage = ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.ThumbBottomImage")));
            this.m_cbTimeTypeSlect.ThumbBottomSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.ThumbBottomSpanImage")));
            this.m_cbTimeTypeSlect.ThumbMiddleImage = ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.ThumbMiddleImage")));
            this.m_cbTimeTypeSlect.ThumbTopImage = ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.ThumbTopImage")));
            this.m_cbTimeTypeSlect.ThumbTopSpanImage = ((System.Drawing.Image)(resources.GetObject("m_cbTimeTypeSlect.ThumbTopSpanImage")));
            // 
            // m_picWaterMark
            // 
            this.m_picWaterMark.Image = global::CommonModuleLib.Properties.Resources.bottomframe_search_wavemark;
            this.m_picWaterMark.Location = new System.Drawing.Point(193, 47);
            this.m_picWaterMark.Name = "m_picWaterMark";
            this.m_picWaterMark.Size = new System.Drawing.Size(10, 3);
            this.m_picWaterMark.TabIndex = 49;
            this.m_picWaterMark.TabStop = false;
            // 
            // m_lbKeywordSituations
            // 
            this.m_lbKeywordSituations.AutoSize = true;
            this.m_lbKeywordSituations.Font = new System.Drawing.Font(CommonLib.CommUtil.GetDefaultFont(), 9F);
            this.m_lbKeywordSituations.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(171)))), ((int)(((byte)(171)))));
            this.m_lbKeywordSituations.Location = new System.Drawing.Point(7, 189);
            this.m_lbKeywordSituations.Name = "m_lbKeywordSituations";
            this.m_lbKeywordSituations.Size = new System.Drawing.Size(143, 14);
            this.m_lbKeywordSituations.TabIndex = 47;
            this.m_lbKeywordSituations.Text = "Search status && situation";
            // 
            // m_StartTime
            // 
            this.m_StartTime.Location = new System.Drawing.Point(27, 33);
            this.m_StartTime.Name = "m_StartTime";
            this.m_StartTime.Size = new System.Drawing.Size(162, 29);
            this.m_StartTime.TabIndex = 50;
            // 
            // m_EndTime
            // 
            this.m_EndTime.Location = new System.Drawing.Point(27, 66);
            this.m_EndTime.Name = "m_EndTime";
            this.m_EndTime.Size = new System.Drawing.Size(162, 29);
            this.m_EndTime.TabIndex = 51;
            // 
            // EventSearchPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_EndTime);
            this.Controls.Add(this.m_StartTime);
            this.Controls.Add(this.m_picWaterMark);
            this.Controls.Add(this.m_lbUserLog);
            this.Controls.Add(this.m_lbKeywordSituations);
            this.Controls.Add(this.m_lbKeywordStatus);
            this.Controls.Add(this.m_cbConfirmStatus);
            this.Controls.Add(this.m_cbKeyWord);
            this.Controls.Add(this.m_txtUserLog);
            this.Controls.Add(this.m_cbTimeTypeSlect);
            this.Controls.Add(this._StartCalendar);
            this.Controls.Add(this._EndCalendar);
            this.Name = "EventSearchPanel";
            this.Size = new System.Drawing.Size(256, 233);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EventSearchPanel_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.m_cbConfirmStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbKeyWord)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cbTimeTypeSlect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picWaterMark)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
