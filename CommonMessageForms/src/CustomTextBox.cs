/*
 * Draws a skinned text input: a panel paints a bitmap cut from left, center and right sprite
 * strips and hosts a borderless AlphaBlendTextBox centered inside it. Mouse handlers on both the
 * panel and the inner box move a shared state: 0 after leave, 1 after enter or mouse-up, 2 after
 * mouse-down. Each change rebuilds the cached bitmap through UpdateBackgroundImage, which also
 * picks the text color, but no bitmap is built until the first OnPaint has run. Key presses are
 * filtered and upper-cased before the inner box inserts them. Its text-changed, key-down and
 * lost-focus events are raised again with the panel as sender.
 */
using System;
using System.Drawing;
using CustomControls;

namespace CommonMessageForms
{
    public class CustomTextBox : System.Windows.Forms.Panel
    {
        #region Data Members

        #region Independence

        /// <summary>
        /// Sprites indexed 0 left, 1 center and 2 right, each a row of four equal frames. Index 3
        /// is a single image stretched over the whole control, and it is read only when one of the
        /// first three is null.
        /// </summary>
        private System.Drawing.Image[] _BackgroundImageSet;
        /// <summary>
        /// Text colors indexed by _State, so the array needs an entry for each of 0, 1 and 2; the
        /// disabled frame does not change the color.
        /// </summary>
        private System.Drawing.Color[] _ForeColorSet;

        /// <summary>
        /// Raised from txtBox_TextChanged with this control as sender instead of the inner box.
        /// </summary>
        public event System.EventHandler TextChanged;
        public event System.EventHandler OnLostEdit;

        private AlphaBlendTextBox txtBox;

        #region Settings

        /// <summary>
        /// Visual state set by the mouse handlers; it selects the sprite frame and the fore color.
        /// </summary>
        private int _State;
        /// <summary>
        /// Empty means no filtering in txtBox_KeyPress; any other value lists the only characters
        /// accepted, besides backspace.
        /// </summary>
        private string _CharacterSet = "";
        private bool _UpperCaseOnly;
        #endregion Settings

        #region Internal Vars

        private int _HorizontalMargin = 3;
        /// <summary>
        /// Stays false until the first OnPaint. While it is false UpdateBackgroundImage does
        /// nothing, so property setters run before the control is shown build no bitmaps.
        /// </summary>
        private bool _StartPaint;
        /// <summary>
        /// Cached full-size skin, rebuilt on every state, size, enabled or image change and copied
        /// to the screen by OnPaint.
        /// </summary>
        private System.Drawing.Image _ControlImage;

        #endregion Internal Vars

        #endregion Independence

        #region Designer

        private System.ComponentModel.IContainer components;

        #region Public Property
        #endregion Public Property
        #endregion Designer

        #endregion Data Members

        public CustomTextBox()
        {
            InitializeComponent();
        }
        #region Property Set/Get

        public AlphaBlendTextBox TextBox
        {
            get
            {
                return txtBox;
            }
        }

        public System.Drawing.Image[] BackgroundImageSet
        {
            get
            {
                return _BackgroundImageSet;
            }
            set
            {
                _BackgroundImageSet = value;
                // Rebuilds the cached bitmap at once if the control has already painted; otherwise
                // the first paint does it.
                UpdateBackgroundImage();
            }
        }

        public System.Drawing.Color[] ForeColorSet
        {
            get
            {
                return _ForeColorSet;
            }
            set
            {
                _ForeColorSet = value;
                UpdateBackgroundImage();
            }
        }

        /// <summary>
        /// Applied to both the panel and the inner box, which is what draws the text.
        /// </summary>
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;

                txtBox.Font = value;
            }
        }

        /// <summary>
        /// Reads and writes only the inner box's text; the panel's own Text is bypassed.
        /// </summary>
        public override string Text
        {
            get
            {
                return txtBox.Text;
            }
            set
            {
                txtBox.Text = value;
            }
        }

        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;

                txtBox.BackColor = value;
            }
        }

        public System.Windows.Forms.HorizontalAlignment TextAlign
        {
            get
            {
                return txtBox.TextAlign;
            }
            set
            {
                txtBox.TextAlign = value;
            }
        }

        public int HorizontalMargin
        {
            get
            {
                return _HorizontalMargin;
            }
            set
            {
                _HorizontalMargin = value;
                // Calls the size handler directly so the inner box is laid out again with the new
                // margin; like that handler, this does nothing while the control is hidden.
                CustomTextBox_SizeChanged(this, EventArgs.Empty);
            }
        }

        public char PasswordChar
        {
            get
            {
                return txtBox.PasswordChar;
            }
            set
            {
                txtBox.PasswordChar = value;
            }
        }

        /// <summary>
        /// maximum input char.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return txtBox.MaxLength;
            }

            set
            {
                txtBox.MaxLength = value;
            }
        }

        public bool MultiLine
        {
            get
            {
                return txtBox.Multiline;
            }
            set
            {
                // multi line is height of 33
                if (value == true)
                {
                    // Only enabling sets a size. The next SizeChanged layout replaces the width
                    // but keeps this 33-pixel height, and turning multiline off leaves the size as
                    // it is.
                    txtBox.Size = new System.Drawing.Size(352, 33);
                }

                txtBox.Multiline = value;
            }
        }

        public bool UseSystemPasswordChar
        {
            get
            {
                return txtBox.UseSystemPasswordChar;
            }
            set
            {
                txtBox.UseSystemPasswordChar = value;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return txtBox.ReadOnly;
            }
            set
            {
                txtBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// be able to change character to upper cast.
        /// default value is false.
        /// if true, character will be changed to UpperCast.
        /// </summary>
        public bool UpperCaseOnly
        {
            get
            {
                return _UpperCaseOnly;
            }
            set
            {
                _UpperCaseOnly = value;
            }
        }

        /// <summary>
        /// necessary character for input. default value is "".
        /// for example. it("0123456789").
        /// </summary>
        public string CharacterSet
        {
            get
            {
                return _CharacterSet;
            }

            set
            {
                _CharacterSet = value;
            }
        }

        public bool ShortcutsEnabled
        {
            get
            {
                return txtBox.ShortcutsEnabled;
            }

            set
            {
                txtBox.ShortcutsEnabled = value;
            }
        }

        public int BackAlpha
        {
            get
            {

                return txtBox.BackAlpha;
            }
            set
            {

                txtBox.BackAlpha = value;
            }
        }
        #endregion Property Set/Get

        #region Paint, Updating BackgroundImage

        /// <summary>
        /// The first call builds the bitmap instead of drawing. UpdateBackgroundImage ends with
        /// Invalidate, so a second paint follows that fills the background and draws the cached
        /// image at the origin.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (!_StartPaint)
            {
                _StartPaint = true;
                UpdateBackgroundImage();
            }
            else
            {
                base.OnPaintBackground(e);
                if (_ControlImage != null)
                {
                    e.Graphics.DrawImage(_ControlImage, 0, 0);
                }
            }
        }

        private void UpdateBackgroundImage()
        {
            if (_StartPaint && _BackgroundImageSet != null)
            {
                // Sized to the control's current Width and Height, so the picture is rebuilt from
                // scratch at the new size each time.
                _ControlImage = new System.Drawing.Bitmap(this.Width, this.Height);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(_ControlImage);

                // The three-part path needs all of left, center and right. When any is null the
                // set must have a fourth entry, which is read next.
                if (_BackgroundImageSet[0] != null && _BackgroundImageSet[1] != null && _BackgroundImageSet[2] != null)
                {
                    // Each sprite is four frames wide, so a frame is a quarter of the image: a
                    // 40-pixel left sprite gives 10-pixel frames, and state 2 reads from x = 20.
                    int lImageWidth = _BackgroundImageSet[0].Width / 4;
                    int centerImageWidth = _BackgroundImageSet[1].Width / 4;
                    int rImageWidth = _BackgroundImageSet[2].Width / 4;
                    int imageHeight = _BackgroundImageSet[0].Height;
                    // Disabled always shows frame 3, and an enabled read-only box stays on frame 0
                    // whatever the mouse does. Otherwise the mouse state picks the frame.
                    int currState = (this.Enabled == false) ? 3 : ((this.Enabled == true && this.ReadOnly == true) ? 0 : _State);

                    // Each column is drawn in three bands: the top 3 rows as they are, the single
                    // source row at y 3 stretched over the middle (height minus 6), and the
                    // sprite's last 3 rows at the bottom. imageHeight comes from the left sprite
                    // and is used for all three columns.
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[0], 0, 0, lImageWidth, 3, lImageWidth * currState, 0, lImageWidth, 3);
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[0], 0, 3, lImageWidth, _ControlImage.Height - 6, lImageWidth * currState, 3, lImageWidth, 1);
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[0], 0, _ControlImage.Height - 3, lImageWidth, 3, lImageWidth * currState, imageHeight - 3, lImageWidth, 3);

                    // The center column fills the width left between the end frames; for example,
                    // a 200-pixel control with 10-pixel ends gets 180 pixels.
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[1], lImageWidth, 0, _ControlImage.Width - lImageWidth - rImageWidth, 3, centerImageWidth * currState, 0, centerImageWidth, 3);
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[1], lImageWidth, 3, _ControlImage.Width - lImageWidth - rImageWidth, _ControlImage.Height - 6, centerImageWidth * currState, 3, centerImageWidth, 1);
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[1], lImageWidth, _ControlImage.Height - 3, _ControlImage.Width - lImageWidth - rImageWidth, 3, centerImageWidth * currState, imageHeight - 3, centerImageWidth, 3);

                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[2], _ControlImage.Width - rImageWidth, 0, rImageWidth, 3, rImageWidth * currState, 0, rImageWidth, 3);
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[2], _ControlImage.Width - rImageWidth, 3, rImageWidth, _ControlImage.Height - 6, rImageWidth * currState, 3, rImageWidth, 1);
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[2], _ControlImage.Width - rImageWidth, _ControlImage.Height - 3, rImageWidth, 3, rImageWidth * currState, imageHeight - 3, rImageWidth, 3);
                }
                else if (_BackgroundImageSet[3] != null)
                {
                    int imgWidth = _BackgroundImageSet[3].Width;
                    int imgHeight = _BackgroundImageSet[3].Height;

                    // Fallback: the whole image is stretched over the control with no frames, so
                    // the mouse state does not change the picture.
                    CustomControls.CustomCommonLib.DrawImage(g, _BackgroundImageSet[3], 0, 0, _ControlImage.Width, _ControlImage.Height, 0, 0, imgWidth, imgHeight);
                }

                if (_ForeColorSet != null)
                {
                    // Uses _State, not currState, so a disabled or read-only box still takes the
                    // color of its mouse state.
                    txtBox.ForeColor = _ForeColorSet[_State];
                }

                // Triggers the repaint that copies the new bitmap to the screen.
                this.Invalidate();
                g.Dispose();
            }
        }
        #endregion Paint, Updating BackgroundImage

        #region Event Handlers

        /// <summary>
        /// With no character set, lower-case keys are upper-cased only when UpperCaseOnly is on.
        /// </summary>
        private void txtBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (_CharacterSet == "" && _UpperCaseOnly == true && Char.IsLower(e.KeyChar) == true)
            {
                e.KeyChar = Char.ToUpper(e.KeyChar);
            }

            // Backspace (char 8) always passes. Any other key is matched exactly as typed, before
            // upper-casing, so with the set "ABC" and UpperCaseOnly on, a typed 'a' is rejected.
            if (_CharacterSet != "" && e.KeyChar != 8)
            {
                for (int i = 0; i < _CharacterSet.Length; i++)
                {
                    if (_CharacterSet[i] == e.KeyChar)
                    {
                        if (_UpperCaseOnly == true && Char.IsLower(e.KeyChar) == true)
                        {
                            e.KeyChar = Char.ToUpper(e.KeyChar);
                        }

                        return;
                    }
                }

                // No match in the set: marking the key handled stops the inner box from inserting
                // it.
                e.Handled = true;
            }
        }

        private void txtBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Raises the panel's own KeyDown so subscribers to this control see keys typed into
            // the inner box.
            base.OnKeyDown(e);
        }

        private void txtBox_TextChanged(object sender, System.EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, System.EventArgs.Empty);
            }
        }

        private void CustomTextBox_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible == true)
            {
                CustomTextBox_SizeChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Centers the inner box vertically and insets it by the margin on both sides: a 200 by 30
        /// panel with margin 3 and an 18-pixel box gives bounds (3, 6, 194, 18). It is skipped
        /// while hidden, and VisibleChanged runs it again once the control is shown.
        /// </summary>
        private void CustomTextBox_SizeChanged(object sender, System.EventArgs e)
        {
            if (this.Visible == true)
            {
                txtBox.SetBounds(_HorizontalMargin, (this.Height - txtBox.Height) / 2, this.Width - (_HorizontalMargin * 2), txtBox.Height);
                UpdateBackgroundImage();
            }
        }

        /// <summary>
        /// Shared by the panel and the inner box. The guard avoids a rebuild when already pressed,
        /// and focus is moved only on that transition.
        /// </summary>
        private void CustomTextBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_State != 2)
            {
                _State = 2;
                UpdateBackgroundImage();
                txtBox.Focus();
            }
        }

        /// <summary>
        /// Same as a mouse-down but without the guard, so it always rebuilds and refocuses.
        /// </summary>
        public void SetTextBox_MouseDownClick()
        {
            _State = 2;
            UpdateBackgroundImage();
            txtBox.Focus();
        }

        /// <summary>
        /// Release goes to state 1, the same frame that hover uses.
        /// </summary>
        private void CustomTextBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_State != 1)
            {
                _State = 1;
                UpdateBackgroundImage();
            }
        }

        private void CustomTextBox_MouseEnter(object sender, System.EventArgs e)
        {
            if (_State != 1)
            {
                _State = 1;
                UpdateBackgroundImage();
            }
        }

        /// <summary>
        /// Resets to state 0 and is also wired to the inner box's MouseLeave.
        /// </summary>
        private void CustomTextBox_MouseLeave(object sender, System.EventArgs e)
        {
            if (_State != 0)
            {
                _State = 0;
                UpdateBackgroundImage();
            }
        }

        private void CustomTextBox_Click(object sender, EventArgs e)
        {
            txtBox.Focus();
        }

        /// <summary>
        /// Redraws so a disabled control shows frame 3 and a re-enabled one returns to its
        /// mouse-state frame.
        /// </summary>
        private void CustomTextBox_EnabledChanged(object sender, EventArgs e)
        {
            UpdateBackgroundImage();
        }
        #endregion Event Handlers

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Mouse handlers are attached to both the inner box and the panel, so pointer activity
        /// over either updates the same _State. The panel's Click only passes focus to the inner
        /// box.
        /// </summary>
        protected void InitializeComponent()
        {
            this.txtBox = new CustomControls.AlphaBlendTextBox();
            this.SuspendLayout();
            // 
            // txtBox
            // 
            this.txtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;

            this.txtBox.TabIndex = 0;
            this.txtBox.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtBox.MouseLeave += new System.EventHandler(this.CustomTextBox_MouseLeave);
            this.txtBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBox_KeyDown);
            this.txtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomTextBox_MouseDown);
            this.txtBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CustomTextBox_MouseUp);
            this.txtBox.MouseEnter += new System.EventHandler(this.CustomTextBox_MouseEnter);
            this.txtBox.LostFocus += new System.EventHandler(this.txtBox_LostFocus);

            this.Controls.Add(this.txtBox);

            this.MouseLeave += new System.EventHandler(this.CustomTextBox_MouseLeave);
            this.Click += new EventHandler(this.CustomTextBox_Click);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomTextBox_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CustomTextBox_MouseUp);
            this.SizeChanged += new System.EventHandler(this.CustomTextBox_SizeChanged);
            this.MouseEnter += new System.EventHandler(this.CustomTextBox_MouseEnter);
            this.VisibleChanged += new System.EventHandler(this.CustomTextBox_VisibleChanged);
            this.EnabledChanged += new System.EventHandler(this.CustomTextBox_EnabledChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code

        /// <summary>
        /// Re-raised with this control as sender when the inner box loses focus.
        /// </summary>
        private void txtBox_LostFocus(object sender, System.EventArgs e)
        {
            if (OnLostEdit != null)
            {
                System.EventArgs args = new System.EventArgs();
                OnLostEdit(this, args);
            }
        }
    }
}
