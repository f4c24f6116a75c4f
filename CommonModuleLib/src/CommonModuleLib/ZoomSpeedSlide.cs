/*
 * A horizontal slider drawn from bitmaps that turns the button's X position into a value of about
 * 1 to 100. Presses and drags move the button between X 3 and 150 minus one frame width. Each move
 * calls CalcSlideValue, which raises ValueChanged when the value changes. btnStatus selects the
 * button frame and, at 2, shows a tip with the value above the bar. A mouse release outside style
 * 2 sets the flag read through bPtzStop, and the control starts disabled with the button centred.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CustomControls;
using CommonModuleLib.Properties;

namespace CommonModuleLib
{
    public class ZoomSpeedSlide : UserControl
    {
        public delegate void OnValueChanged(Object Sender, float value);
        public event OnValueChanged ValueChanged;

        public delegate void OnSliderDown(Object Sender, float value);
        public event OnSliderDown SliderDown;

        public delegate void OnSliderMove(Object Sender, float value);
        public event OnSliderMove SliderMove;

        public delegate void OnSliderUP(Object Sender, float value);
        public event OnSliderUP SliderUP;

        /// <summary>
        /// Left and right pixel limits of the button's travel; PosMax also decides when the value
        /// tip flips to the left.
        /// </summary>
        private const int PosMin = 3;
        private const int PosMax = 150;

        private int m_Style = 0;
        /// <summary>
        /// Set by a mouse release when the style is not 2, and cleared only when the control is
        /// disabled.
        /// </summary>
        private Boolean m_bPtzStopUpEvent = false;

        private ToolTip _ButtonToolTip = new ToolTip();
        private string _ToolTipText = "";

        private Image bgImage   = null;
        private Image btnImage  = null;
        private Image valtipImage = null;

        /// <summary>
        /// Frame index into the four-frame button strip: 3 disabled, 2 pressed, 1 hovered, 0
        /// otherwise.
        /// </summary>
        private int btnStatus = 3;

        private int btnCenterX = 0;
        private int btnPositionX = 0;

        /// <summary>
        /// Reads 0 until the first CalcSlideValue call, which happens on a press, drag, release or
        /// disable.
        /// </summary>
        private int m_SlideVal = 0;

        public int SetStyle
        {
            get { return m_Style; }
            set
            {
                m_Style = value;
                SetControlsStyle();
            }
        }

        /// <summary>
        /// PTZ 중단 신호 발생 체크
        /// </summary>
        public Boolean bPtzStop
        {
            get { return m_bPtzStopUpEvent; }
        }

        public int SildeValue
        {
            get { return m_SlideVal; }
        }

        public ZoomSpeedSlide()
        {
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            bgImage = Resources.leftframe_ptz_bar_bg;
            btnImage = Resources.leftframe_ptz_bar_control;
            valtipImage = Resources.Ptz_tooltip;
            this.Font = new Font(CommUtil.GetDefaultFont(), 6.5F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(129)));
            this.Size = new Size(143, 30);
            this.Enabled = false;
            // Puts the button's middle on the control's middle: a frame is a quarter of the strip
            // wide, so half a frame is btnImage.Width/8. With the 143-pixel width and a 40-pixel
            // strip, X = 71 - 5 = 66.
            SetCenter();
            this.EnabledChanged += new EventHandler(ZoomSpeedSlide_EnabledChanged);
        }

        private void SetControlsStyle()
        {
            switch (m_Style)
            {
                case 1:
                    this.bgImage = Resources.setup_ptz_bar_bg;
                    btnImage = Resources.setup_ptz_bar_control;
                    valtipImage = Resources.Ptz_tooltip;
                    break;
                case 2:
                    this.bgImage = Resources.leftframe_ptz_speed_bar_bg;
                    btnImage = Resources.leftframe_ptz_bar_control;
                    valtipImage = Resources.Ptz_tooltip;
                    break;
            }
        }

        /// <summary>
        /// Disabling shows frame 3, clears the stop flag and recomputes the value, which can raise
        /// ValueChanged.
        /// </summary>
        private void ZoomSpeedSlide_EnabledChanged(object sender, EventArgs e)
        {
            if (this.Enabled)
                btnStatus = 0;
            else
            {
                btnStatus = 3;
                m_bPtzStopUpEvent = false;
                CalcSlideValue();                
                this.Invalidate();
            }

            this.Invalidate();
        }

        private void SetCenter()
        {
            btnPositionX = this.Width / 2 - btnImage.Width / 8;
        }

        /// <summary>
        /// Scales the travel from PosMin to PosMax minus one frame width onto 0..100. With a
        /// 40-pixel strip (10-pixel frames) the divisor is (147 - 10) / 100 = 1.37, so X=71 gives
        /// 68 / 1.37 = 49.6, truncated to 49. Results of 0 or below become 1.
        /// </summary>
        private int CalcSlideValue()
        {
            int PtzSpeedVal = (int)((btnPositionX - PosMin) / ((PosMax-3 - (btnImage.Width/4)) / 100f));
            
            if( PtzSpeedVal <= 0) PtzSpeedVal = 1;

            // ValueChanged fires before m_SlideVal is updated, so a handler that reads SildeValue
            // still sees the previous value.
            if (m_SlideVal != PtzSpeedVal)
            {
                if (ValueChanged != null)
                    ValueChanged(this, PtzSpeedVal);
            }

            m_SlideVal = PtzSpeedVal;

            return m_SlideVal;
        }

        /// <summary>
        /// The background is drawn 2 pixels in from the left, and the button at Y 8.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            CustomCommonLib.DrawImage(e.Graphics, bgImage, 2, 0, bgImage.Width, bgImage.Height, 0, 0, bgImage.Width, bgImage.Height);
            CustomCommonLib.DrawImage(e.Graphics, btnImage, btnPositionX, 8, btnImage.Width / 4, btnImage.Height, btnImage.Width / 4 * btnStatus, 0, btnImage.Width / 4, btnImage.Height);

            if (btnStatus == 2)
            {
                // The tip goes to the right of the button, or to its left when its right edge
                // would reach PosMax. The number is shifted 6 pixels for one digit and 3 for two
                // so that it sits inside the tip.
                int x = btnPositionX + btnImage.Width / 4;

                if ((x + valtipImage.Width) >= PosMax)
                {
                    x = btnPositionX - valtipImage.Width;                    
                }
                
                CustomCommonLib.DrawImage(e.Graphics, valtipImage, x, 0, btnImage.Width, btnImage.Height, 0, 0, btnImage.Width, btnImage.Height);

                if (m_SlideVal < 10) x += 6;
                else if (m_SlideVal < 100) x += 3;

                using (SolidBrush semiTransBrush2 = new SolidBrush(Color.Black))
                {
                    e.Graphics.DrawString(m_SlideVal.ToString(), this.Font, semiTransBrush2, x, 0);
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// A drag keeps the frame's middle under the pointer. The hover test uses the quarter-width
        /// frame and the band from Y 7 down one button height.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && btnStatus == 2)
            {
                btnPositionX = e.X - btnImage.Width / 8;
                if (btnPositionX < PosMin)
                    btnPositionX = PosMin;
                else if (btnPositionX > PosMax - (btnImage.Width / 4))
                    btnPositionX = PosMax - (btnImage.Width /4);

                CalcSlideValue();
            }
            else if (e.X >= btnPositionX && e.X <= btnPositionX + btnImage.Width / 4 && e.Y >= 7 && e.Y < (7+ btnImage.Height))
            {
                btnStatus = 1;
            }
            else
                btnStatus = 0;

            this.Invalidate();
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only left presses with Y of 7 or more start a drag, and such a press jumps the
            // button to the pointer.
            if (e.Button == MouseButtons.Left && e.Y >= 7)
            {
                btnStatus = 2;//하나의 PTZ 컨트롤에서 사용하므로 강제로 2로 설정

                btnPositionX = e.X - btnImage.Width  / 8;
                if (btnPositionX < PosMin )
                    btnPositionX = PosMin;
                else if (btnPositionX > PosMax - (btnImage.Width / 4))
                    btnPositionX = PosMax - (btnImage.Width / 4);

                CalcSlideValue();
            }

            this.Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// With style 2 a release changes nothing, keeping the pressed frame and leaving bPtzStop
        /// as it was. Otherwise it ends the drag, sets the stop flag and recomputes the value.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_Style != 2)
            {
                btnStatus = 0;
                m_bPtzStopUpEvent = true;
                CalcSlideValue();

                this.Invalidate();
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            btnStatus = 0;

            this.Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Reassigns the tip text on every entry, so a ToolTipText change applies from the next
        /// entry.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            _ButtonToolTip.Hide(this);
            _ButtonToolTip.SetToolTip(this, _ToolTipText);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Null or empty clears the text and removes all tips from this tooltip object.
        /// </summary>
        public String ToolTipText
        {
            get { return _ToolTipText; }
            set
            {
                if (value == null || value == "")
                {
                    _ToolTipText = "";
                    _ButtonToolTip.RemoveAll();
                }
                else
                {
                    _ToolTipText = value;
                }
            }
        }
    }
}
