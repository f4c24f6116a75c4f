/*
 * A vertical speed slider drawn entirely from bitmaps: a background, a four-frame button strip and
 * a value tip. Mouse presses and drags move the button's top Y within clamped limits.
 * CalcTrackValue turns that position into a speed from 1 at the bottom to 10 at the top, and the
 * mouse handlers raise OnChangedValue only when that speed changes. The btnStatus field is shared
 * by every handler: it picks the button frame OnPaint draws and, at 2, marks a drag in progress
 * and shows the value tip. The control starts disabled, and enabling or disabling it switches the
 * frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CustomControls;
using CommonModuleLib.Properties;

namespace CommonModuleLib
{
    public class PTZSpeedTrack : UserControl
    {
        /// <summary>
        /// Receives the new speed, 1 to 10, after a press or drag has moved the button into a
        /// different band.
        /// </summary>
        public delegate void DelChangedValue(int value);
        public event DelChangedValue OnChangedValue;

        private const int PosMin = 1; //1
        private const int PosMax = 10; //10
        
        /// <summary>
        /// Chooses the image set in SetControlsStyle; only 1 and 2 are recognised, and other values
        /// keep the current images.
        /// </summary>
        private int m_Style = 0;

        private ToolTip _ButtonToolTip = new ToolTip();
        private String _ToolTipText = "";

        private Image bgImage = null;
        private Image btnImage = null;
        private Image valtipImage = null;

        /// <summary>
        /// Current speed, 1 to 10; it starts at 5, the same value CalcTrackValue falls back to for
        /// positions outside its bands.
        /// </summary>
        private int m_PtzSpeedVal = 5;

        /// <summary>
        /// Index of the button frame drawn from the four-frame strip: 3 while disabled, 2 while the
        /// left button holds it, 1 when the pointer is over it, 0 otherwise.
        /// </summary>
        private int btnStatus  = 3;
        /// <summary>
        /// Top edge of the button in pixels; CalcTrackValue reads the speed from it.
        /// </summary>
        private int btnPositionY = 43;

        /// <summary>
        /// Setting a style swaps the images, and the change shows on the next repaint.
        /// </summary>
        public int SetStyle
        {
            get { return m_Style; }
            set
            {
                m_Style = value;
                SetControlsStyle();
            }
        }

        public int nValue
        {
            get { return m_PtzSpeedVal; }
        }

        public PTZSpeedTrack()
        {
            // Owner drawing with double buffering; ResizeRedraw makes any resize repaint the whole
            // control.
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            bgImage    = Resources.leftframe_ptz_s_bar_bg;
            btnImage   = Resources.leftframe_ptz_s_bar_control;
            valtipImage = Resources.Ptz_tooltip;
            this.Font = new Font(CommUtil.GetDefaultFont(), 6.5F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(130)));
            this.Size = new Size(30, 108);
            // Enabled is set to false before EnabledChanged is hooked, so the handler does not run
            // for this initial state and the speed stays 5.
            this.Enabled = false;
            this.EnabledChanged += new EventHandler(PTZSpeedTrack_EnabledChanged);
        }

        private void PTZSpeedTrack_EnabledChanged(object sender, EventArgs e)
        {
            // Disabling shows frame 3 and rereads the speed from the current position without
            // raising OnChangedValue.
            if (this.Enabled)
            {
                btnStatus = 0;
            }
            else
            {
                btnStatus = 3;
                CalcTrackValue();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Maps the button's top Y to a speed in bands of about 8 pixels, with higher on the
        /// control meaning faster: Y=50 falls in 44..51 and gives 5, Y=10 gives 10, Y=78 gives 1.
        /// Positions outside 5..81 give 5. The result is stored in m_PtzSpeedVal as well as
        /// returned.
        /// </summary>
        private int CalcTrackValue()
        {
            if (5 <= btnPositionY && btnPositionY < 12)
                m_PtzSpeedVal = PosMax;
            else if (12 <= btnPositionY && btnPositionY < 20) 
                m_PtzSpeedVal = 9;
            else if (20 <= btnPositionY && btnPositionY < 28)
                m_PtzSpeedVal = 8;
            else if (28 <= btnPositionY && btnPositionY < 36)
                m_PtzSpeedVal = 7;
            else if (36 <= btnPositionY && btnPositionY < 44)
                m_PtzSpeedVal = 6;
            else if (44 <= btnPositionY && btnPositionY < 52)
                m_PtzSpeedVal = 5;
            else if (52 <= btnPositionY && btnPositionY < 60)
                m_PtzSpeedVal = 4;
            else if (60 <= btnPositionY && btnPositionY < 68)
                m_PtzSpeedVal = 3;
            else if (68 <= btnPositionY && btnPositionY < 75)
                m_PtzSpeedVal = 2;
            else if (75 <= btnPositionY && btnPositionY <= 81)
                m_PtzSpeedVal = PosMin;
            else
                m_PtzSpeedVal = 5;

            return m_PtzSpeedVal;
        }

        private int CalcBtnPositionY(int PtzSpeedVal)
        {
            switch (PtzSpeedVal)
            {
                case PosMin:    
                    btnPositionY = 8;
                    break;
                case 2:
                    btnPositionY = 16;
                    break;
                case 3:
                    btnPositionY = 24;
                    break;
                case 4:
                    btnPositionY = 32;
                    break;
                case 5:
                    btnPositionY = 40;
                    break;
                case 6:
                    btnPositionY = 48;
                    break;
                case 7:
                    btnPositionY = 56;
                    break;
                case 8:
                    btnPositionY = 64;
                    break;
                case 9:
                    btnPositionY = 71;
                    break;
                case PosMax:
                    btnPositionY = 78;
                    break;
                default:
                    btnPositionY = 40;
                    break;
            }
            return btnPositionY;
        }

        /// <summary>
        /// Styles 1 and 2 pick different background and button images but share the same tip image.
        /// </summary>
        private void SetControlsStyle()
        {
            switch (m_Style)
            {
                case 1:
                    bgImage = Resources.setup_ptz_bar_s_bg;
                    btnImage = Resources.setup_ptz_bar_s_control;
                    valtipImage = Resources.Ptz_tooltip;
                    break;
                case 2:
                    bgImage = Resources.leftframe_ptz_s_bar_bg;
                    btnImage = Resources.leftframe_ptz_s_bar_control;
                    valtipImage = Resources.Ptz_tooltip;
                    break;
            }
        }

        private void SetCenter()
        {
            btnPositionY = bgImage.Height / 2 - btnImage.Height / 2;
        }

        /// <summary>
        /// Draws the background at its own size, then the button frame picked by btnStatus: a
        /// quarter-width slice of the strip, taken at offset quarter times btnStatus.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            CustomCommonLib.DrawImage(e.Graphics, bgImage, 0, 0, bgImage.Width, bgImage.Height, 0, 0, bgImage.Width, bgImage.Height);
            CustomCommonLib.DrawImage(e.Graphics, btnImage, 1, btnPositionY, btnImage.Width / 4, btnImage.Height, btnImage.Width / 4 * btnStatus, 0, btnImage.Width / 4, btnImage.Height);

            // The value tip appears only during a drag. It sits just below the button, except at
            // speed 1, where it moves half a button height above it. The tip is drawn at the
            // button's width and height, not the tip image's.
            if (btnStatus == 2)
            {
                int x = valtipImage.Width / 4;
                int y = btnPositionY + btnImage.Height;

                if (m_PtzSpeedVal == PosMin)
                {
                    y = btnPositionY - btnImage.Height / 2;
                }

                CustomCommonLib.DrawImage(e.Graphics, valtipImage, 0, y, btnImage.Width, btnImage.Height, 0, 0, btnImage.Width, btnImage.Height);

                if (m_PtzSpeedVal == PosMax) x = valtipImage.Width / 6; // 10의 폭이 두 배가 넓으므로.

                using (SolidBrush semiTransBrush2 = new SolidBrush(Color.Black))
                {
                    e.Graphics.DrawString(m_PtzSpeedVal.ToString(), this.Font, semiTransBrush2, x, y);
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// During a drag the button follows the pointer with its centre on the cursor; otherwise
        /// the handler only updates the hover frame.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && btnStatus == 2)
            {
                btnPositionY = e.Y - btnImage.Height / 2;

                // Keeps the button a quarter of its height inside each end. With a 20-px button on
                // a 104-px background, Y stays within 5..79.
                if (btnPositionY < (btnImage.Height / 4))
                    btnPositionY = btnImage.Height / 4;
                else if (btnPositionY > (bgImage.Height - btnImage.Height - (btnImage.Height / 4)))
                    btnPositionY = (bgImage.Height - btnImage.Height - (btnImage.Height / 4));

                // OnChangedValue fires only when the band changes, so movement within one band
                // sends no event; the second CalcTrackValue call returns the same value as the
                // first.
                int OldValue = m_PtzSpeedVal;
                CalcTrackValue();
                int NewValue = m_PtzSpeedVal;
                if (OldValue != NewValue)
                    if (OnChangedValue != null)
                        OnChangedValue(CalcTrackValue());
            }
            else if (e.X > 0 && e.Y >= btnPositionY && e.Y <= btnPositionY + btnImage.Height)
            {
                // A pointer within the button's vertical span, at any X past 0, shows the hover
                // frame.
                btnStatus = 1;
            }
            else
            {
                btnStatus = 0;
            }
            this.Invalidate();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// A left press anywhere on the track starts a drag and jumps the button so its centre is
        /// under the pointer, using the same clamp as OnMouseMove.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                btnStatus = 2;

                btnPositionY = e.Y - btnImage.Height / 2;

                if (btnPositionY < (btnImage.Height / 4))
                    btnPositionY = btnImage.Height / 4;
                else if (btnPositionY > (bgImage.Height - btnImage.Height - (btnImage.Height / 4)))
                    btnPositionY = (bgImage.Height - btnImage.Height - (btnImage.Height / 4));

                int OldValue = m_PtzSpeedVal;
                CalcTrackValue();
                int NewValue = m_PtzSpeedVal;
                if (OldValue != NewValue)
                    if (OnChangedValue != null)
                        OnChangedValue(CalcTrackValue());
            }
            this.Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// With style 2 a release leaves btnStatus at 2, so the pressed frame and tip stay until
        /// the next move or leave resets it. Other styles go back to frame 0 and reread the speed
        /// without an event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_Style != 2)
            {
                btnStatus = 0;
                CalcTrackValue();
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
        /// Hides any tip that is showing and reassigns the text each time the pointer enters, so a
        /// ToolTipText change applies from the next entry.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            _ButtonToolTip.Hide(this);
            _ButtonToolTip.SetToolTip(this, _ToolTipText);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Null or empty clears the text and removes every tip set on this tooltip object; other
        /// values are stored and take effect on the next mouse enter.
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
