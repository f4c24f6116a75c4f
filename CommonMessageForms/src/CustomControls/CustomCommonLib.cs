/*
 * Custom-drawn WinForms controls that build their look from horizontal image strips of four equal
 * frames, choosing a frame from the control's current state. A shared tiling routine,
 * CustomCommonLib.DrawImage, copies one frame region again and again across a destination area;
 * the button, check box and progress bar all use it. CustomButton sets its state from mouse and
 * Enabled events. On every paint it draws background, icon and text into an off-screen bitmap and
 * copies that bitmap to the screen. CustomButtonEx adds numbered presets that assign images,
 * colors and sizes, CustomInfoListBox paints subject/content rows from CustomInfoListBoxItem
 * entries, and CustomProgressBar turns a percentage into a bar width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
 /// <summary>
 /// Static helper holding the tiling routine that the controls below share; it keeps no state of
 /// its own.
 /// </summary>
 public class CustomCommonLib
 {
  // 划分为srcWidth x srcHeight的块, 按块将 source 的有效区域显示到目标设备坐标（destX，destY），尺寸为 destWidth x destHeight的区域
  public static void DrawImage( Graphics g, Image source, int destX, int destY, int destWidth, int destHeight, int srcX, int srcY, int srcWidth, int srcHeight ) {
   // Tiles are drawn unscaled: each call copies the same srcWidth x srcHeight source rectangle
   // into a destination rectangle of the same size, so a larger destination is filled by
   // repetition, not stretching. srcWidth and srcHeight must be positive, otherwise the steps
   // below never advance x or y. A zero or negative destWidth or destHeight draws nothing.
   for ( int y = destY; y < destY + destHeight; ) {
    for ( int x = destX; x < destX + destWidth; ) {
     // The first tile of each row and column is always drawn at full tile size, even when it is
     // larger than the destination area, so a destination narrower than one tile still receives a
     // whole frame.
     g.DrawImage( source, new Rectangle( x, y, srcWidth, srcHeight ), srcX, srcY, srcWidth, srcHeight, GraphicsUnit.Pixel, null );
     // x moves forward one tile only if a full tile after it would still fit; otherwise x jumps to
     // the right edge and the row ends. Example with destX 0, destWidth 10, srcWidth 4: tiles
     // start at 0 and 4, then 4 + 8 exceeds 10, so x becomes 10 and the loop exits, and the last 2
     // columns get no tile of their own.
     if ( x + srcWidth * 2 <= destX + destWidth )
      x += srcWidth;
     else if ( x + srcWidth * 2 > destX + destWidth )
      x = destX + destWidth;
    }
    // Rows advance by the same rule as columns, comparing against the bottom edge destY +
    // destHeight using srcHeight.
    if ( y + srcHeight * 2 <= destY + destHeight )
     y += srcHeight;
    else if ( y + srcHeight * 2 > destY + destHeight )
     y = destY + destHeight;
   }
  }
 }


       /// <summary>
       /// Button that skips the standard look and paints itself from image strips. Every paint
       /// method uses frame 2 while the button is toggled and ButtonState otherwise. The handlers
       /// set 0 on leave or re-enable, 1 on enter or release, 2 on press and 3 when disabled, so
       /// strips are expected to hold four frames in that order.
       /// </summary>
       public class CustomButton : Button
       {
              public CustomButton( )
              {
                     // Hooks the mouse, Enabled and SizeChanged handlers; without this the button
                     // never changes frame or repaints after a resize.
                     InitializeComponent( );
              }

              /// <summary>
              /// Slots 0–2 hold the left, center and right strips of a three-part background. Slot
              /// 3 holds a single strip, used only when any of slots 0–2 is null. All four start
              /// null, and then no background is painted.
              /// </summary>
              private Image[] _BackgroundImageSet = new Image[ 4 ];
              public Image[] BackgroundImageSet
              {
                     get { return _BackgroundImageSet; }
                     set
                     {
                            // Replacing the array reference triggers a repaint; editing elements
                            // of the returned array in place does not.
                            _BackgroundImageSet = value;
                            Refresh( );
                     }
              }

              private Image _IconImageSet;
              public Image IconImageSet
              {
                     get { return _IconImageSet; }
                     set
                     {
                            _IconImageSet = value;
                            if ( _IconImageSet != null )
                            {
                                   // One frame of the four-frame strip sets the icon's drawn size,
                                   // while the icon location keeps whatever IconBounds already
                                   // held. Example: a 64 x 16 strip gives a 16 x 16 icon.
                                   _IconBounds.Width = _IconImageSet.Width / 4;
                                   _IconBounds.Height = _IconImageSet.Height;
                            }
                            // Raising SizeChanged lets CustomButton_SizeChanged repaint and lets a
                            // subclass handler lay the control out again.
                            OnSizeChanged( new System.EventArgs( ) );
                     }
              }

              /// <summary>
              /// 按钮上是不是有很多行
              /// </summary>
              private bool _bMultiline;
              /// <summary>
              /// When true, the Text setter centers the measured text in the current control size
              /// and reserves two lines of height. When false, only the text size is updated and
              /// its location is left to the caller or a SizeChanged handler. Set this before
              /// assigning Text, because the layout is computed only at that moment.
              /// </summary>
              public bool bMultiLine
              {
                     get { return _bMultiline; }
                     set { _bMultiline = value; }
              }

              private Rectangle _IconBounds = Rectangle.Empty;
              /// <summary>
              /// Region where PaintIcon tiles the current icon frame; the IconImageSet setter
              /// resets its size.
              /// </summary>
              public Rectangle IconBounds
              {
                     get { return _IconBounds; }
                     set
                     {
                            _IconBounds = value;
                            Refresh( );
                     }
              }

              public override Font Font
              {
                     get { return base.Font; }
                     set
                     {
                            base.Font = value;
                            // Only the text size is measured again here, whatever bMultiLine
                            // holds, so a multiline layout keeps its earlier location.
                            _TextBounds.Size = CommonLib.CommUtil.MeasureString( base.Text, Font );
                            OnSizeChanged( new System.EventArgs( ) );
                     }
              }

              public override string Text
              {
                     get
                     {
                            return base.Text;
                     }
                     set
                     {
                            // The base setter runs first so that the measurement below sees the
                            // new text.
                            base.Text = value;
                            if ( _bMultiline == false )
                            {
                                   _TextBounds.Size = CommonLib.CommUtil.MeasureString( base.Text, Font );
                            }
                            else
                            {
                                   Size s = CommonLib.CommUtil.MeasureString( base.Text, Font );
                                   // Centering example: a 53 x 48 button with text measuring 40 x
                                   // 12 gives location (6, 18). Text wider or taller than the
                                   // button is clamped to 0 rather than given a negative offset.
                                   int x = ( this.Width - s.Width ) / 2;
                                   int y = ( this.Height - s.Height ) / 2;
                                   if ( x < 0 )
                                          x = 0;

                                   if ( y < 0 )
                                          y = 0;


                                   _TextBounds.Location = new Point( x, y );
                                   // The doubled height gives DrawString room for a second wrapped
                                   // line inside the text rectangle.
                                   _TextBounds.Size = new Size( s.Width, s.Height * 2 );
                            }
                            OnSizeChanged( new System.EventArgs( ) );

                     }
              }

              private bool _UsingTextShadow;
              /// <summary>
              /// When true, PaintText first draws the text in the shadow color, one pixel right and
              /// down, underneath the main text.
              /// </summary>
              public bool UsingTextShadow
              {
                     get { return _UsingTextShadow; }
                     set
                     {
                            _UsingTextShadow = value;
                            Refresh( );
                     }
              }


              private Rectangle _TextBounds = Rectangle.Empty;
              /// <summary>
              /// Drawing uses only X, Y and Height from this rectangle; PaintText stretches the
              /// drawn width to the control's right edge.
              /// </summary>
              public Rectangle TextBounds
              {
                     get { return _TextBounds; }
                     set
                     {
                            _TextBounds = value;
                            Refresh( );
                     }
              }

              private Color[] _ForeColorSet = new Color[ ]{
                Color.Empty, 
                Color.Empty, 
                Color.Empty, 
                Color.Empty
            };
              /// <summary>
              /// One color per frame index. PaintText indexes this array with the same 0–3 value as
              /// the images, so any assigned array needs at least four entries.
              /// </summary>
              public Color[] ForeColorSet
              {
                     get { return _ForeColorSet; }
                     set
                     {
                            _ForeColorSet = value;
                            Refresh( );
                     }
              }
              private Color[] _ShadowForeColorSet = new Color[ ]{
                Color.Empty, 
                Color.Empty, 
                Color.Empty, 
                Color.Empty
            };
              /// <summary>
              /// Shadow colors, indexed like ForeColorSet and read only when UsingTextShadow is
              /// true.
              /// </summary>
              public Color[] ShadowForeColorSet
              {
                     get { return _ShadowForeColorSet; }
                     set
                     {
                            _ShadowForeColorSet = value;
                            Refresh( );
                     }
              }

              private Color _TransparentColor = Color.Empty;
              /// <summary>
              /// Pixels of this color are made transparent in the finished bitmap and in the icon
              /// bitmap before display; Color.Empty turns this off.
              /// </summary>
              public Color TransparentColor
              {
                     get { return _TransparentColor; }
                     set
                     {
                            _TransparentColor = value;
                            Refresh( );
                     }
              }

              /// <summary>
              /// One ToolTip per button; its text is applied only on MouseEnter.
              /// </summary>
              private System.Windows.Forms.ToolTip _ButtonToolTip = new ToolTip( );
              private string _ToolTipText = "";
              /// <summary>
              /// Null and empty are both stored as an empty string and also remove any tooltip
              /// already registered. Non-empty text takes effect the next time the mouse enters.
              /// </summary>
              public string ToolTipText
              {
                     get { return _ToolTipText; }
                     set
                     {
                            if ( value == null || value == "" )
                            {
                                   _ToolTipText = "";
                                   _ButtonToolTip.RemoveAll( );
                            }
                            else
                                   _ToolTipText = value;
                     }
              }

              private bool _ToggleState;
              /// <summary>
              /// While toggled, every paint uses frame 2 whatever ButtonState holds. A repaint
              /// happens only when the value actually changes.
              /// </summary>
              public bool ButtonToggled
              {
                     get { return _ToggleState; }
                     set
                     {
                            if ( _ToggleState != value )
                            {
                                   _ToggleState = value;
                                   Refresh( );
                            }
                     }
              }


              private int _ButtonState;
              /// <summary>
              /// Frame index 0–3 for background, icon and colors. Changes do not repaint while the
              /// button is toggled, because the toggled frame hides them.
              /// </summary>
              public int ButtonState
              {
                     get { return _ButtonState; }
                     set
                     {
                            if ( _ButtonState != value )
                            {
                                   _ButtonState = value;
                                   if ( !_ToggleState )
                                          Refresh( );
                            }
                     }
              }

              private bool _ManualStateChange;
              /// <summary>
              /// When true, the mouse and Enabled handlers leave ButtonState alone and the owner
              /// must set it; tooltips still update on MouseEnter.
              /// </summary>
              public bool ManualStateChange
              {
                     get { return _ManualStateChange; }
                     set { _ManualStateChange = value; }
              }



              /// <summary>
              /// Draws the background for the current frame, either in three parts or from a single
              /// strip, depending on which slots are filled.
              /// </summary>
              protected void PaintBackgruond( Graphics g )
              {
                     if ( _BackgroundImageSet[ 0 ] != null && _BackgroundImageSet[ 1 ] != null && _BackgroundImageSet[ 2 ] != null )
                     {
                            // Each strip holds four frames side by side, so one frame is a quarter
                            // of the strip width, and frame idx starts idx frame widths in.
                            // Example: a 24-pixel-wide left strip has 6-pixel frames, and frame 2
                            // starts at x 12.
                            int WidthLeft = _BackgroundImageSet[ 0 ].Width / 4;
                            int WidthCenter = _BackgroundImageSet[ 1 ].Width / 4;
                            int WidthRight = _BackgroundImageSet[ 2 ].Width / 4;
                            // The left strip sets the source frame height for all three parts,
                            // while the destination uses the control's Height, so frames tile
                            // downward when the control is taller.
                            int height = _BackgroundImageSet[ 0 ].Height;
                            int idx = ( _ToggleState ) ? 2 : _ButtonState;
                            CustomCommonLib.DrawImage( g, _BackgroundImageSet[ 0 ], /* Dest */ 0, 0, WidthLeft, Height, /* Source */ WidthLeft*idx, 0, WidthLeft, height );
                            // The center frame is tiled across the width left between the two
                            // caps, starting just after the left cap.
                            CustomCommonLib.DrawImage( g, _BackgroundImageSet[ 1 ], /* Dest */ WidthLeft, 0, Width - WidthLeft - WidthRight, Height, /* Source */ WidthCenter*idx, 0, WidthCenter, height );
                            // The right cap starts one pixel left of Width - WidthRight,
                            // overlapping the last pixel of the center region.
                            CustomCommonLib.DrawImage( g, _BackgroundImageSet[ 2 ], /* Dest */ Width - WidthRight - 1, 0, WidthRight, Height, /* Source */ WidthRight*idx, 0, WidthRight, height );
                     }
                     else if ( _BackgroundImageSet[ 3 ] != null )
                     {
                            int WidthCenter = _BackgroundImageSet[ 3 ].Width / 4;
                            int height = _BackgroundImageSet[ 3 ].Height;
                            int idx = ( _ToggleState ) ? 2 : _ButtonState;
                            // Only one frame width is covered horizontally: the single strip tiles
                            // down the control's height but not across its width.
                            CustomCommonLib.DrawImage( g, _BackgroundImageSet[ 3 ], /* Dest */ 0, 0, WidthCenter, Height, /* Source */ WidthCenter*idx, 0, WidthCenter, height );
                     }
              }

              /// <summary>
              /// Tiles the current frame of the icon strip into IconBounds.
              /// </summary>
              protected void PaintIcon( Graphics g )
              {
                     if ( _IconImageSet != null )
                     {
                            int width = _IconImageSet.Width / 4;
                            int height = _IconImageSet.Height;
                            int idx = ( _ToggleState ) ? 2 : _ButtonState;
                            if ( _TransparentColor != Color.Empty )
                            {
                                   ( (Bitmap)_IconImageSet ).MakeTransparent( _TransparentColor );
                            }
                            CustomCommonLib.DrawImage( g, _IconImageSet, _IconBounds.X, _IconBounds.Y, _IconBounds.Width, _IconBounds.Height, /* Source */ width*idx, 0, width, height );
                     }
              }

              /// <summary>
              /// Draws Text in the current frame's color, with the optional shadow drawn first so
              /// the main text ends up on top.
              /// </summary>
              protected void PaintText( Graphics g )
              {
                     if ( Text != "" )
                     {
                            int idx = ( _ToggleState ) ? 2 : _ButtonState;
                            // The width runs from TextBounds.X to the control's right edge instead
                            // of TextBounds.Width, so DrawString can wrap within that span.
                            Rectangle textRect = new Rectangle( _TextBounds.X, _TextBounds.Y, this.Width - _TextBounds.X, _TextBounds.Height );
                            Rectangle shadowRect = new Rectangle( _TextBounds.X + 1, _TextBounds.Y + 1, this.Width - _TextBounds.X - 1, _TextBounds.Height );
                            if ( _UsingTextShadow )
                            {
                                   using ( SolidBrush shadowBrush = new SolidBrush( _ShadowForeColorSet[ idx ] ) )
                                          g.DrawString( Text, Font, shadowBrush, shadowRect );
                            }
                            using ( SolidBrush textBrush = new SolidBrush( _ForeColorSet[ idx ] ) )
                                   g.DrawString( Text, Font, textBrush, textRect );
                     }
              }

              /// <summary>
              /// Paints by drawing all layers into a new bitmap the size of the control and copying
              /// that bitmap to the screen once.
              /// </summary>
              protected override void OnPaint( PaintEventArgs e )
              {
                     // A base BackgroundImage is never drawn: if one is set, it is cleared and
                     // this pass ends without drawing the layers.
                     if ( BackgroundImage != null )
                     {
                            BackgroundImage = null;
                            return;
                     }
                     // The normal background is painted straight to the screen first, so areas
                     // left transparent in the buffer show it.
                     OnPaintBackground( e );
                     Image buffer = new Bitmap( Width, Height );
                     Graphics g = Graphics.FromImage( buffer );
                     // The order matters: background, then icon, then text, each drawn over the
                     // layer before it.
                     PaintBackgruond( g );
                     PaintIcon( g );
                     PaintText( g );

                     // Transparency is applied to the finished buffer, so matching pixels are
                     // removed from every layer.
                     if ( _TransparentColor != Color.Empty )
                     {
                            ( (Bitmap)buffer ).MakeTransparent( _TransparentColor );
                     }
                     // The Graphics is disposed before the bitmap it was created from.
                     e.Graphics.DrawImage( buffer, 0, 0 );
                     g.Dispose( );
                     buffer.Dispose( );
              }


              /// <summary>
              /// Pressing shows frame 2, but only on an enabled button in automatic mode.
              /// </summary>
              public void CustomButton_MouseDown( object sender, MouseEventArgs e )
              {
                     if ( !_ManualStateChange && this.Enabled == true )
                            ButtonState = 2;
              }

              private void CustomButton_MouseUp( object sender, MouseEventArgs e )
              {
                     // Release returns to the hover frame only if the press frame is showing, so a
                     // release after leaving stays at 0.
                     if ( !_ManualStateChange && this.ButtonState == 2 )
                            ButtonState = 1;
              }

              private void CustomButton_MouseEnter( object sender, System.EventArgs e )
              {
                     if ( !_ManualStateChange && this.Enabled == true )
                            ButtonState = 1;
                     // The tooltip is hidden and registered again on each entry, which is how
                     // ToolTipText changes take effect.
                     _ButtonToolTip.Hide( this );
                     _ButtonToolTip.SetToolTip( this, _ToolTipText );

              }

              public void CustomButton_MouseLeave( object sender, System.EventArgs e )
              {
                     if ( !_ManualStateChange && this.Enabled == true )
                            ButtonState = 0;
              }

              private void CustomButton_EnabledChanged( object sender, System.EventArgs e )
              {
                     // Disabling selects frame 3, and re-enabling returns to frame 0.
                     if ( !_ManualStateChange )
                            ButtonState = ( this.Enabled == true ) ? 0 : 3;
              }

              private void CustomButton_SizeChanged( object sender, System.EventArgs e )
              {
                     // Every size change redraws, including the OnSizeChanged calls raised by the
                     // Font, Text and IconImageSet setters.
                     Refresh( );
              }



              /// <summary> 
              /// Required designer variable.
              /// </summary>
              private System.ComponentModel.IContainer components = null;

              /// <summary> 
              /// Clean up any resources being used.
              /// </summary>
              protected override void Dispose( bool disposing )
              {
                     if ( disposing )
                     {
                            if ( components != null )
                            {
                                   components.Dispose( );
                            }
                     }
                     base.Dispose( disposing );
              }

              #region Component Designer generated code
              /// <summary> 
              /// Required method for Designer support - do not modify 
              /// the contents of this method with the code editor.
              /// </summary>
              private void InitializeComponent( )
              {
                     this.SuspendLayout( );
                     this.MouseLeave += new System.EventHandler( this.CustomButton_MouseLeave );
                     this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.CustomButton_MouseDown );
                     this.MouseUp += new System.Windows.Forms.MouseEventHandler( this.CustomButton_MouseUp );
                     this.EnabledChanged += new System.EventHandler( this.CustomButton_EnabledChanged );
                     this.SizeChanged += new System.EventHandler( this.CustomButton_SizeChanged );
                     this.MouseEnter += new System.EventHandler( this.CustomButton_MouseEnter );
                     this.ResumeLayout( false );
              }
              #endregion
       }



       /// <summary>
       /// Button whose Style number picks one of several look presets; the constructor applies
       /// preset 0. It paints background and text but no icon.
       /// </summary>
       public class CustomButtonEx : CustomButton
       {
              private int _Style;
              public int Style
              {
                     get
                     {
                            return _Style;
                     }
                     set
                     {
                            // The value is stored before a preset runs because the SizeChanged
                            // handler switches on _Style. Values outside 0–7 are stored but change
                            // nothing.
                            _Style = value;
                            switch ( _Style )
                            {
                                   case 0: //玻璃按钮
                                          {
                                                 // Preset 0 uses the three-part background; slot 3
                                                 // stays null, so the single-strip branch is never
                                                 // reached.
                                                 BackgroundImageSet = new Image[ ]{
                                                                                                                         CommonMessageForms.Properties.Resources.popup_bottom_btn_left,
                                                                                                                         CommonMessageForms.Properties.Resources.popup_bottom_btn_center,
                                                                                                                         CommonMessageForms.Properties.Resources.popup_bottom_btn_right
				        };
                                                 // Black text for the normal, hover and pressed
                                                 // frames, and grey for the disabled frame 3.
                                                 ForeColorSet = new Color[ ]{
                                                                                                     Color.FromArgb(0,0,0),
                                                                                                     Color.FromArgb(0,0,0),	
                                                                                                     Color.FromArgb(0,0,0),
                                                                                                     Color.FromArgb(123,123,123)
				        };
                                                 TransparentColor = Color.Empty;
                                                 // Assigning the font goes through the overridden
                                                 // setter, which measures the text again and raises
                                                 // SizeChanged.
                                                 Font = new Font( this.Font, FontStyle.Regular );
                                                 // Called directly as well, so the size and text
                                                 // centering apply even when the size did not change
                                                 // and no SizeChanged event fires.
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 1:	// 弹出窗口的关闭按钮
                                          {
                                                 // Presets 1–5 fill only slot 3, which selects the
                                                 // single-strip background path.
                                                 BackgroundImageSet = new Image[ ]{
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         CommonMessageForms.Properties.Resources.popup_close_btn
				        };
                                                 TransparentColor = Color.Empty;
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 2://登陆窗口的关闭按钮
                                          {
                                                 BackgroundImageSet = new Image[ ]{
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         CommonMessageForms.Properties.Resources.login_closebox
				        };
                                                 TransparentColor = Color.Empty;
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 3://大的按钮 
                                          {
                                                 BackgroundImageSet = new Image[ ]{
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         CommonMessageForms.Properties.Resources.login_body_bottom_btn
				        };
                                                 TransparentColor = Color.Empty;
                                                 // Fixed size for this preset. Together with
                                                 // bMultiLine, any text assigned afterwards is
                                                 // centered in these 53 x 48 pixels across two lines.
                                                 this.Size = new Size( 53, 48 );
                                                 bMultiLine = true;
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 4://主窗口的大按钮 
                                          {
                                                 BackgroundImageSet = new Image[ ]{
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         CommonMessageForms.Properties.Resources.header_setting_btn
				        };
                                                 TransparentColor = Color.Empty;
                                                 this.Size = new Size( 31, 30 );
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 5:
                                          {
                                                 BackgroundImageSet = new Image[ ]{
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         null,
                                                                                                                         CommonMessageForms.Properties.Resources.popup_folder_load
				        };
                                                 TransparentColor = Color.Empty;
                                                 this.Size = new Size( 46, 23 );
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 6:
                                          {
                                                 // Presets 6 and 7 set only size and transparency;
                                                 // the images and colors of the previous preset stay
                                                 // in place.
                                                 TransparentColor = Color.Empty;
                                                 this.Size = new Size( 80, 30 );
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }
                                   case 7:
                                          {
                                                 TransparentColor = Color.Empty;
                                                 this.Size = new Size( 15, 30 );
                                                 CustomButtonEx_SizeChanged( this, new EventArgs( ) );
                                                 break;
                                          }


                                   default:
                                          break;
                            }
                     }
              }

              /// <summary>
              /// This handler is added after the base constructor has hooked its own SizeChanged
              /// handler, so on each resize the base repaint runs first and this layout step
              /// second.
              /// </summary>
              public CustomButtonEx( )
              {
                     this.SizeChanged += new System.EventHandler( CustomButtonEx_SizeChanged );
                     Style = 0;
              }
              /// <summary>
              /// Same buffered drawing as the base class, but without the icon layer.
              /// </summary>
              protected override void OnPaint( PaintEventArgs e )
              {
                     if ( BackgroundImage != null )
                     {
                            BackgroundImage = null;
                            return;
                     }

                     OnPaintBackground( e );
                     Image buffer = new Bitmap( this.Width, this.Height );
                     Graphics g = Graphics.FromImage( buffer );
                     PaintBackgruond( g );
                     PaintText( g );

                     if ( TransparentColor != Color.Empty )
                     {
                            ( (Bitmap)buffer ).MakeTransparent( TransparentColor );
                     }
                     e.Graphics.DrawImage( buffer, 0, 0 );
                     g.Dispose( );
                     buffer.Dispose( );
              }

              /// <summary>
              /// Lays the control out again on resize for presets that fix their own bounds; other
              /// presets keep whatever size was set.
              /// </summary>
              private void CustomButtonEx_SizeChanged( object sender, EventArgs e )
              {
                     switch ( _Style )
                     {
                            case 0:
                                   {
                                          // Pins the control at location (0, 0) with size 110 x
                                          // 25, so under preset 0 no resize or move lasts.
                                          SetBounds( 0, 0, 110, 25 );
                                          // Centers the current text size. Example: 40 x 12 text
                                          // bounds in a 110 x 25 button give location (35, 6) with
                                          // integer division.
                                          TextBounds = new Rectangle( ( this.Width - TextBounds.Width ) / 2, ( this.Height - TextBounds.Height ) / 2, TextBounds.Width, TextBounds.Height );
                                          break;
                                   }
                            case 1:
                                   {
                                          // Preset 1 is pinned at 17 x 17 at location (0, 0).
                                          SetBounds( 0, 0, 17, 17 );
                                          break;
                                   }
                     }
              }
       }


       /// <summary>
       /// Check box drawn from two four-frame strips, one for checked and one for unchecked, with
       /// the frame chosen by the mouse state.
       /// </summary>
       class CustomChekeBox : PictureBox
       {
              /// <summary>
              /// Writing this field directly skips the repaint that the Checked setter requests.
              /// </summary>
              public bool Ischeked;

              public bool Checked
              {
                     get
                     {
                            return this.Ischeked;
                     }
                     set
                     {
                            this.Ischeked = value;
                            this.Invalidate( );
                     }
              }


              /// <summary>
              /// 当前状态(0-正常，1-移过，2-按下，3-Checked  selected)
              /// </summary>
              private int state;

              /// <summary>
              /// Strips drawn when checked and unchecked; both start as bundled resources and may
              /// be replaced.
              /// </summary>
              public Image CheckSelect;
              public Image UnCheck;

              public CustomChekeBox( )
              {
                     // Double-buffered user painting that repaints the whole control on resize.
                     this.SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
                     this.CheckSelect = CommonMessageForms.Properties.Resources.login_check_select;
                     this.UnCheck = CommonMessageForms.Properties.Resources.login_check_unselect;

              }
              protected override void OnMouseDown( MouseEventArgs e )
              {
                     // Pressing selects frame 3 and flips the checked value; both show on the next
                     // paint.
                     this.state = 3;
                     if ( this.Ischeked )
                     {
                            this.Ischeked = false;
                     }
                     else
                     {
                            this.Ischeked = true;
                     }
                     this.Invalidate( );
                     base.OnMouseDown( e );
              }

              protected override void OnMouseHover( EventArgs e )
              {
                     // Hovering shows frame 1.
                     this.state = 1;
                     base.OnMouseHover( e );
                     this.Invalidate( );

              }

              protected override void OnMouseLeave( EventArgs e )
              {
                     // Leaving returns to frame 0.
                     this.state = 0;
                     base.OnMouseHover( e );
                     base.OnMouseLeave( e );
                     this.Invalidate( );
              }

              protected override void OnMouseUp( MouseEventArgs e )
              {
                     // Release shows frame 1, since the pointer is still over the control.
                     this.state = 1;
                     base.OnMouseHover( e );
                     base.OnMouseUp( e );
                     this.Invalidate( );
              }

              protected override void OnPaint( PaintEventArgs e )
              {
                     // The frame width comes from the bundled checked-strip resource, not from
                     // CheckSelect, so replacement images keep correct offsets only if their
                     // frames are that same width. Example: a 60-pixel strip gives 15-pixel
                     // frames, and state 3 starts at x 45.
                     int SrcWidth = CommonMessageForms.Properties.Resources.login_check_select.Width / 4;
                     int nextx = SrcWidth * this.state;
                     if ( this.Ischeked )
                     {
                            // The frame is tiled over the whole control, so a control larger than
                            // one frame repeats it.
                            CustomCommonLib.DrawImage( e.Graphics, this.CheckSelect, 0, 0, this.Width, this.Height, nextx, 0, this.CheckSelect.Width / 4, this.CheckSelect.Height );
                     }
                     else
                     {
                            CustomCommonLib.DrawImage( e.Graphics, this.UnCheck, 0, 0, this.Width, this.Height, nextx, 0, this.UnCheck.Width / 4, this.UnCheck.Height );
                     }
              }

       }

       /// <summary>
       /// Read-only table painted as rows, each with a bold subject column and a content column,
       /// from CustomInfoListBoxItem entries. It is disabled so it takes no input. On its first
       /// paint it sizes itself to 433 pixels wide and the total height of its rows.
       /// </summary>
       public class CustomInfoListBox : ListBox
       {
              /// <summary>
              /// Holds the bottom of the painted rows plus one; each item updates it, and the frame
              /// and the first-paint size use it.
              /// </summary>
              int ThisHeight; //描述控件的高度

              /// <summary>
              /// Set after the first paint so that later paints keep the height computed then.
              /// </summary>
              bool FixSize;
              bool DrawRect;
              Font SubjectFont; //控件中表示Subject项目字体
              public CustomInfoListBox( )
              {
                     this.SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
                     this.Enabled = false;
                     this.BorderStyle = BorderStyle.None;
                     // Subject font: 9-point bold in the default font family.
                     SubjectFont = new Font( CommonLib.CommUtil.GetDefaultFont( ), 9, FontStyle.Bold );
              }

              protected override void OnPaint( PaintEventArgs e )
              {
                     CustomInfoListBoxItem item;
                     // Despite its name, this is the vertical offset of the next row; each row
                     // adds one pixel for a separator plus its ItemHeight.
                     int LocateX = 0;
                     bool bFindDivideBorder = false; //是否已经找到ListView的分割线

                     //画所有的Item
                     for ( int i = 0; i < Items.Count; i++ )
                     {
                            // Every entry must be a CustomInfoListBoxItem, or this cast throws.
                            item = (CustomInfoListBoxItem)Items[ i ];
                            // An item whose subject is exactly "Temp" is a divider, not a row: it
                            // draws a grey band and a frame around the rows painted so far.
                            if ( item.SubjectText == "Temp" ) //画ListView分割线
                            {
                                   using ( SolidBrush BackBrush = new SolidBrush( Color.FromArgb( 205, 205, 205 ) ) )
                                   {
                                          // The band is 50 pixels tall whatever the item's
                                          // ItemHeight.
                                          e.Graphics.FillRectangle( BackBrush, 0, LocateX, this.Width, 50 );
                                   }

                                   using ( Pen FramePen = new Pen( Color.FromArgb( 143, 143, 143 ), 1 ) )
                                   {
                                          e.Graphics.DrawLine( FramePen, new Point( 0, 0 ), new Point( this.Width, 0 ) );
                                          // At this point ThisHeight still holds the bottom of the
                                          // rows above, so the frame encloses those rows.
                                          e.Graphics.DrawLine( FramePen, new Point( 0, ThisHeight - 2 ), new Point( this.Width, ThisHeight - 2 ) );
                                          e.Graphics.DrawLine( FramePen, new Point( 0, 0 ), new Point( 0, ThisHeight - 2 ) );
                                          e.Graphics.DrawLine( FramePen, new Point( this.Width - 1, 0 ), new Point( this.Width - 1, ThisHeight - 2 ) );
                                          FramePen.Dispose( );
                                   }

                                   // Like a row, the divider moves the offset down by a 1-pixel
                                   // gap plus its ItemHeight.
                                   LocateX++;
                                   LocateX += item.ItemHeight;
                                   ThisHeight = LocateX + 1;
                                   bFindDivideBorder = true;
                            }
                            else //画Item的Subject和Content
                            {
                                   // One-pixel gap where the separator line below is drawn, at
                                   // LocateX - 1.
                                   LocateX++;
                                   // The subject starts at x 15 and is roughly centered
                                   // vertically, using the font size as its height.
                                   using ( SolidBrush DrawBrush = new SolidBrush( Color.Black ) )
                                          e.Graphics.DrawString( item.SubjectText, SubjectFont, DrawBrush, 15, LocateX + ( item.ItemHeight - this.Font.Size ) / 2 );
                                   if ( item.bIsDescription ) //描述类的内容
                                   {
                                          // Wrapping width: the content column minus 30 pixels of
                                          // margin.
                                          int ContentLineWidth = this.Width - item.SubjectWidth - 30;

                                          Size sz = CommonLib.CommUtil.MeasureString( item.ContentText, this.Font );
                                          // Average character width, with length + 1 as the
                                          // divisor so empty content cannot divide by zero.
                                          // Example: 20 characters measuring 200 px give 200 / 21
                                          // + 1 = 10.
                                          int IndivisualWidthAverage = sz.Width / ( item.ContentText.Length + 1 ) + 1;
                                          // Characters per line, allowing one extra pixel per
                                          // character. Example: a 303-pixel line and a character
                                          // width of 10 give 303 / 11 = 27.5, so 27 characters.
                                          int ContentCountPerLine = (int)( ( (float)ContentLineWidth / (float)( IndivisualWidthAverage + 1 ) ) );
                                          int LocateY = LocateX + 5;

                                          int TempCount = 0;
                                          using ( SolidBrush DrawBrush = new SolidBrush( Color.Black ) )
                                          {
                                                 // Full-length chunks are drawn while more text
                                                 // follows, and the rest is drawn after the loop. A
                                                 // count of zero, meaning the line is narrower than
                                                 // one character, skips the loop and draws the whole
                                                 // text at once.
                                                 while ( ContentCountPerLine > 0 && TempCount + ContentCountPerLine < item.ContentText.Length )
                                                 {
                                                        e.Graphics.DrawString( item.ContentText.Substring( TempCount, ContentCountPerLine ), this.Font, DrawBrush, item.SubjectWidth + 15, LocateY );
                                                        TempCount += ContentCountPerLine;
                                                        // Line spacing is the font size plus 5 pixels.
                                                        LocateY += (int)this.Font.Size + 5;
                                                 }
                                                 e.Graphics.DrawString( item.ContentText.Substring( TempCount, item.ContentText.Length - TempCount ), this.Font, DrawBrush, item.SubjectWidth + 15, LocateY );
                                          }
                                   }
                                   else //非描述类的简单内容
                                   {
                                          using ( SolidBrush DrawBrush = new SolidBrush( Color.Black ) )
                                          {
                                                 // Text with explicit line breaks is drawn whole and
                                                 // not shortened.
                                                 if ( item.ContentText.Contains( "\n" ) )
                                                 {
                                                        string[ ] substr = item.ContentText.Split( new string[ ] { "\n" }, StringSplitOptions.None );
                                                        // Vertical centering assumes 12 pixels per line.
                                                        // Example: 3 lines in a 50-pixel row start (50 - 36)
                                                        // / 2 = 7 pixels down.
                                                        e.Graphics.DrawString( item.ContentText, this.Font, DrawBrush, item.SubjectWidth + 15, LocateX + ( item.ItemHeight - 12 * substr.Length ) / 2 );
                                                 }
                                                 else
                                                 {
                                                        int iLineWidth = this.Width - item.SubjectWidth - 30;
                                                        // Single-line text too wide for the column is
                                                        // shortened and ends with "....".
                                                        string strContent = MeasualContentString( item.ContentText, this.Font, iLineWidth );
                                                        e.Graphics.DrawString( strContent, this.Font, DrawBrush, item.SubjectWidth + 15, LocateX + ( item.ItemHeight - this.Font.Size ) / 2 );
                                                 }

                                          }
                                   }

                                   //画List之间的分割线
                                   if ( i != 0 )
                                          using ( Pen SplitPen = new Pen( Color.FromArgb( 197, 197, 197 ), 1 ) )
                                          {
                                                 // Separator above every row except the first, drawn
                                                 // on the gap pixel left by the earlier increment.
                                                 e.Graphics.DrawLine( SplitPen, new Point( 0, LocateX - 1 ), new Point( this.Width, LocateX - 1 ) );
                                          }

                                   //画Subject和Content之间的分割线
                                   using ( Pen SplitPen = new Pen( Color.FromArgb( 197, 197, 197 ), 1 ) )
                                   {
                                          // Vertical line at SubjectWidth that splits subject from
                                          // content over the row's height.
                                          e.Graphics.DrawLine( SplitPen, new Point( item.SubjectWidth, LocateX - 1 ), new Point( item.SubjectWidth, LocateX + item.ItemHeight - 1 ) );
                                   }

                                   // The next row starts after this one, and ThisHeight tracks the
                                   // bottom plus one.
                                   LocateX += item.ItemHeight;
                                   ThisHeight = LocateX + 1;
                            }
                     }



                     //如果是第一次调整控件的尺寸
                     if ( !FixSize )
                     {
                            // The size is set once, on the first paint, to a fixed width and the
                            // height just computed; later item changes do not resize the control.
                            this.Size = new Size( 433, this.ThisHeight );
                            FixSize = true;
                     }

                     //画控件外框
                     if ( !bFindDivideBorder )
                     {
                            // With no divider, the outer frame is drawn around all rows; when
                            // there is a divider, it has already drawn a frame.
                            using ( Pen FramePen = new Pen( Color.FromArgb( 143, 143, 143 ), 1 ) )
                            {
                                   e.Graphics.DrawLine( FramePen, new Point( 0, 0 ), new Point( this.Width, 0 ) ); //上边
                                   e.Graphics.DrawLine( FramePen, new Point( 0, ThisHeight - 2 ), new Point( this.Width, ThisHeight - 2 ) ); //下边
                                   e.Graphics.DrawLine( FramePen, new Point( 0, 0 ), new Point( 0, ThisHeight - 2 ) ); //左边
                                   e.Graphics.DrawLine( FramePen, new Point( this.Width - 1, 0 ), new Point( this.Width - 1, ThisHeight - 2 ) ); //右边
                            }
                     }

              }

              //截取文本内容
              private string MeasualContentString( string strContent, Font ThisFont, int ContentLineWidth )
              {
                     // Shortens text by estimating, from the average character width, how many
                     // characters overflow the column.
                     Size sz = new Size( 0, 0 );
                     sz = CommonLib.CommUtil.MeasureString( strContent, ThisFont );
                     if ( sz.Width >= ContentLineWidth )
                     {
                            // Example: 50 characters measuring 400 px in a 300-px column give 8 px
                            // per character and 100 / 8 = 12 overflowing, so 50 - 17 = 33
                            // characters are kept, followed by "....". The 5 extra characters cut
                            // make room for the dots, and a negative keep length is clamped to 0.
                            float FrontSize = ( (float)sz.Width / (float)strContent.Length );
                            int CharNum = (int)( ( sz.Width - ContentLineWidth ) / FrontSize );
                            int KeepLength = strContent.Length - ( CharNum + 5 );
                            if ( KeepLength < 0 )
                                   KeepLength = 0;
                            return strContent.Substring( 0, KeepLength ) + "....";
                     }
                     else
                            return strContent;
              }
       }


       /// <summary>
       /// Holds the data for one CustomInfoListBox row; painting reads only its public fields.
       /// </summary>
       public class CustomInfoListBoxItem : ListViewItem
       {
              public string SubjectText;
              public string ContentText;
              public Color TextColor;
              public int SubjectWidth;
              /// <summary>
              /// Both are in pixels: ItemHeight is the row height and SubjectWidth is the x
              /// position where the columns split.
              /// </summary>
              public int ItemHeight;
              public bool bIsDescription;


              public CustomInfoListBoxItem( string sSubjectText, string sContentText, Color sTextColor, bool IsDescription, int sSubjectWidth, int sItemHeight )
              {
                     this.SubjectText = sSubjectText;
                     this.ContentText = sContentText;
                     this.TextColor = sTextColor;
                     this.SubjectWidth = sSubjectWidth;
                     this.ItemHeight = sItemHeight;
                     this.bIsDescription = IsDescription;
              }

              /// <summary>
              /// ListBox takes an item's display text from ToString, so each item shows as its
              /// content text.
              /// </summary>
              public override string ToString( )
              {
                     return ContentText;
              }
       }


       /// <summary>
       /// Progress bar that tiles a background image across the control and tiles a bar image up to
       /// a width derived from a percentage.
       /// </summary>
       public class CustomProgressBar : PictureBox
       {
              public CustomProgressBar( )
              {
                     Progress_Bg = CommonMessageForms.Properties.Resources.popup_progress_bg;
                     Progress_Bar = CommonMessageForms.Properties.Resources.popup_progress;
                     this.SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
                     this.BackColor = Color.AliceBlue;
              }

              public bool IsFull
              {
                     // True only when the bar width exactly equals the control width, which
                     // SetProgress produces at 100 percent.
                     get { return this.Width == this.Progress_Bar_Width; }
              }

              /// <summary>
              /// Starts at one pixel so that something is drawn before any progress is set.
              /// </summary>
              private int Progress_Bar_Width = 1;
              private Image Progress_Bg;
              private Image Progress_Bar;

              public void SetProgress( int progress )
              {
                     // Converts percent to pixels with integer arithmetic. Example: width 150 and
                     // progress 33 give 4950 / 100 = 49. Values above 100 make the bar wider than
                     // the control, and zero or negative values give the 1-pixel minimum.
                     if ( progress > 0 )
                            this.Progress_Bar_Width = this.Width * progress / 100;
                     else
                            this.Progress_Bar_Width = 1;
                     this.Invalidate( );
              }

              protected override void OnPaint( PaintEventArgs e )
              {

                     Graphics g = e.Graphics;
                     int x = 0;
                     // The background is repeated at its native size from left to right until it
                     // covers the width; the last copy may run past the right edge.
                     while ( x < this.Width )
                     {
                            CustomCommonLib.DrawImage( g, this.Progress_Bg, x, 0, this.Progress_Bg.Width, this.Progress_Bg.Height, 0, 0, this.Progress_Bg.Width, this.Progress_Bg.Height );
                            x += this.Progress_Bg.Width;
                     }

                     // The whole bar image is the tile, and DrawImage always draws its first tile
                     // whole, so even the 1-pixel minimum shows one full bar-image width.
                     CustomCommonLib.DrawImage( g, this.Progress_Bar, 0, 0, this.Progress_Bar_Width, this.Progress_Bar.Height, 0, 0, this.Progress_Bar.Width, this.Progress_Bar.Height );
              }
       }
}
