/*
 * Makes a panel that scrolls its child controls with up to four custom scroll bars: left or right
 * vertical, top or bottom horizontal, chosen by bit flags. When the panel is resized,
 * DoClientSizeChanged works out which bars to show from how far the children reach, sizes and
 * places the bars, and raises ClientSizeChanged. It repeats this until neither axis changes,
 * because showing a bar on one axis shrinks the room on the other. Scrolling never moves a
 * viewport. Each bar's value change is turned into a delta that is subtracted from every child's
 * Top or Left, and the last applied value of each bar is kept as shared state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using CustomControls.CustomScrollBar;

namespace CustomControls.CustomScrollBar
{
    public class CustomScrollablePanel : Panel
    {
        /// <summary>
        /// Separate from base.AutoScroll, which the property setter keeps false. When this is
        /// false, both Compute methods return at once and never show, place or reset any bar.
        /// </summary>
        private bool _AutoScroll = false;
        private Size _AutoScrollMinSize = new Size(0, 0);
        /// <summary>
        /// Bit flags, tested in the Compute methods: 0x8 left vertical, 0x4 right vertical, 0x2 top
        /// horizontal, 0x1 bottom horizontal. The default 5 is 0x4 | 0x1, so a right and a bottom
        /// bar.
        /// </summary>
        private int _ScrollBarStyle = 5; // V & H

        /// <summary>
        /// Thickness in pixels of every bar. The same amount is taken off ClientWidth or
        /// ClientHeight while a bar on the other axis is visible.
        /// </summary>
        private const int SCROLLBAR_THIN = 9;

        /// <summary>
        /// Visibility flags written only by the Compute methods (and cleared for a moment by
        /// DoClientSizeChanged). ClientWidth, ClientHeight, the Move methods and bar placement read
        /// these rather than each bar's Visible.
        /// </summary>
        private bool _vLeftScrollBarVisible = false;
        private bool _vRightScrollBarVisible = false;
        private bool _hTopScrollBarVisible = false;
        private bool _hBottomScrollBarVisible = false;

        /// <summary>
        /// Last bar value already applied to the children. Each Move method subtracts it from the
        /// bar's current Value to get how far to shift, then stores the new value. If it gets out
        /// of step with the children's real offset, content drifts.
        /// </summary>
        private int _vLeftScrollBarOldValue = 0;
        private int _vRightScrollBarOldValue = 0;
        private int _hTopScrollBarOldValue = 0;
        private int _hBottomScrollBarOldValue = 0;

        private CustomVScrollBar vLeftScrollBar;
        private CustomVScrollBar vRightScrollBar;
        private CustomHScrollBar hTopScrollBar;
        private CustomHScrollBar hBottomScrollBar;

        /// <summary>
        /// Backing delegate for ClientSizeChanged. DoClientSizeChanged invokes it directly.
        /// </summary>
        private System.EventHandler ew = null;

        /// <summary>
        /// This declaration hides the base Control event of the same name. Handlers added here are
        /// raised only by DoClientSizeChanged.
        /// </summary>
        public event System.EventHandler ClientSizeChanged
        {
            // Lock-free add: it reads the current delegate, builds the combined one, and swaps it
            // in only if no other thread replaced the field in between. Otherwise it retries with
            // the newer value.
            add
            {
                System.EventHandler handler;
                System.EventHandler comparand = ew;
                do
                {
                    handler = comparand;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Combine(handler, value);
                    comparand = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref ew, handler3, handler);
                }
                while ((object)comparand != (object)handler);
            }
            // Same compare-and-swap retry loop as add, but with Delegate.Remove, so a concurrent
            // add or remove is never lost.
            remove
            {
                System.EventHandler handler;
                System.EventHandler comparand = ew;
                do
                {
                    handler = comparand;
                    System.EventHandler handler3 = (System.EventHandler)System.Delegate.Remove(handler, value);
                    comparand = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref ew, handler3, handler);
                }
                while ((object)comparand != (object)handler);
            }
        }

        private System.ComponentModel.IContainer components = null;

        public CustomScrollablePanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Bars start hidden. The first resize that reaches DoClientSizeChanged with AutoScroll
            // on decides which ones to show.
            vLeftScrollBar.Visible = false;
            vRightScrollBar.Visible = false;
            hTopScrollBar.Visible = false;
            hBottomScrollBar.Visible = false;
            this.Controls.Add(vLeftScrollBar);
            this.Controls.Add(vRightScrollBar);
            this.Controls.Add(hTopScrollBar);
            this.Controls.Add(hBottomScrollBar);
        }

        /// <summary>
        /// The setter forces base.AutoScroll off so that WinForms' own scroll bars and scrolling
        /// stay out of the way. The value is only stored; bars are not recomputed until the next
        /// size change.
        /// </summary>
        public override bool AutoScroll
        {
            get
            {
                return _AutoScroll;
            }
            set
            {
                base.AutoScroll = false;
                _AutoScroll = value;
            }
        }

        /// <summary>
        /// Stores the bit mask (see _ScrollBarStyle) without recomputing. It takes effect on the
        /// next size change.
        /// </summary>
        public int ScrollBarStyle
        {
            get
            {
                return _ScrollBarStyle;
            }
            set
            {
                _ScrollBarStyle = value;
            }
        }

        /// <summary>
        /// Eight images in a fixed order: scroll area, up arrow, thumb top, thumb top span, thumb
        /// middle, thumb bottom span, thumb bottom, down arrow.
        /// </summary>
        public Image[] VScrollBarImage
        {
            get
            {
                // Read from the left bar only. The setter gives both vertical bars the same
                // images, so they match.
                Image[] images = new Image[] {
                    this.vLeftScrollBar.ScrollAreaImage,
                    this.vLeftScrollBar.UpArrowImage    ,
                    this.vLeftScrollBar.ThumbTopImage   ,
                    this.vLeftScrollBar.ThumbTopSpanImage   ,
                    this.vLeftScrollBar.ThumbMiddleImage    ,
                    this.vLeftScrollBar.ThumbBottomSpanImage,
                    this.vLeftScrollBar.ThumbBottomImage    ,
                    this.vLeftScrollBar.DownArrowImage      
                };

                return images;

            }
            set
            {
                // The array must hold at least eight entries, or indexing throws. The same images
                // go to both vertical bars.
                vLeftScrollBar.ScrollAreaImage =  value[0];
                vLeftScrollBar.UpArrowImage = value[1];
                vLeftScrollBar.ThumbTopImage = value[2];
                vLeftScrollBar.ThumbTopSpanImage = value[3];
                vLeftScrollBar.ThumbMiddleImage = value[4];
                vLeftScrollBar.ThumbBottomSpanImage = value[5];
                vLeftScrollBar.ThumbBottomImage = value[6];
                vLeftScrollBar.DownArrowImage = value[7];

                vRightScrollBar.ScrollAreaImage = value[0];
                vRightScrollBar.UpArrowImage = value[1];
                vRightScrollBar.ThumbTopImage = value[2];
                vRightScrollBar.ThumbTopSpanImage = value[3];
                vRightScrollBar.ThumbMiddleImage = value[4];
                vRightScrollBar.ThumbBottomSpanImage = value[5];
                vRightScrollBar.ThumbBottomImage = value[6];
                vRightScrollBar.DownArrowImage = value[7];
            }
        }

        /// <summary>
        /// Same eight-image order as VScrollBarImage, applied to the horizontal bars. Here the "up"
        /// and "down" arrow slots are used for the two horizontal ends.
        /// </summary>
        public Image[] HScrollBarImage
        {
            get
            {
                Image[] images = new Image[] {
                    this.hTopScrollBar.ScrollAreaImage,
                    this.hTopScrollBar.UpArrowImage    ,
                    this.hTopScrollBar.ThumbTopImage   ,
                    this.hTopScrollBar.ThumbTopSpanImage   ,
                    this.hTopScrollBar.ThumbMiddleImage    ,
                    this.hTopScrollBar.ThumbBottomSpanImage,
                    this.hTopScrollBar.ThumbBottomImage    ,
                    this.hTopScrollBar.DownArrowImage      
                };

                return images;

            }
            set
            {
                // Needs at least eight entries. The top and bottom bars get identical images.
                hTopScrollBar.ScrollAreaImage =  value[0];
                hTopScrollBar.UpArrowImage = value[1];
                hTopScrollBar.ThumbTopImage = value[2];
                hTopScrollBar.ThumbTopSpanImage = value[3];
                hTopScrollBar.ThumbMiddleImage = value[4];
                hTopScrollBar.ThumbBottomSpanImage = value[5];
                hTopScrollBar.ThumbBottomImage = value[6];
                hTopScrollBar.DownArrowImage = value[7];

                hBottomScrollBar.ScrollAreaImage = value[0];
                hBottomScrollBar.UpArrowImage = value[1];
                hBottomScrollBar.ThumbTopImage = value[2];
                hBottomScrollBar.ThumbTopSpanImage = value[3];
                hBottomScrollBar.ThumbMiddleImage = value[4];
                hBottomScrollBar.ThumbBottomSpanImage = value[5];
                hBottomScrollBar.ThumbBottomImage = value[6];
                hBottomScrollBar.DownArrowImage = value[7];
            }
        }
        
        /// <summary>
        /// Width left for children. With a panel 200 wide and any vertical bar shown, it is 200 - 9
        /// = 191.
        /// </summary>
        public int ClientWidth
        {
            get
            {
                return (_vLeftScrollBarVisible || _vRightScrollBarVisible) ?  this.Width - SCROLLBAR_THIN : this.Width;
            }
        }

        /// <summary>
        /// Height left for children: Height minus 9 when a horizontal bar is shown. The vertical
        /// Compute method depends on this, which is why DoClientSizeChanged clears the horizontal
        /// flags first.
        /// </summary>
        public int ClientHeight
        {
            get
            {
                return (_hTopScrollBarVisible || _hBottomScrollBarVisible) ?  this.Height - SCROLLBAR_THIN : this.Height;
            }
        }

        /// <summary>
        /// The left bar takes precedence when both vertical bars are visible. If neither is
        /// visible, nothing happens.
        /// </summary>
        public void MoveVScrollBegin()
        {
            if(_vLeftScrollBarVisible)
            {
                vLeftScrollBar.Value = 0;
                MoveVLeftScroll();
            }
            else if(_vRightScrollBarVisible)
            {
                vRightScrollBar.Value = 0;
                MoveVRightScroll();
            }
        }
        
        /// <summary>
        /// Scrolls so the bottom of the content lines up with the bottom of the client area. With
        /// Maximum 300 and ClientHeight 200, Value becomes 100 and the children shift up by 100
        /// minus the previous value.
        /// </summary>
        public void MoveVScrollEnd()
        {
            if(_vLeftScrollBarVisible)
            {
                vLeftScrollBar.Value = vLeftScrollBar.Maximum - ClientHeight;
                MoveVLeftScroll();
            }
            else if(_vRightScrollBarVisible)
            {
                vRightScrollBar.Value = vRightScrollBar.Maximum - ClientHeight;
                MoveVRightScroll();
            }
        }
        
        /// <summary>
        /// Top bar takes precedence over bottom. The content's left edge returns to its unscrolled
        /// position.
        /// </summary>
        public void MoveHScrollBegin()
        {
            if(_hTopScrollBarVisible)
            {
                hTopScrollBar.Value = 0;
                MoveHTopScroll();
            }
            else if(_hBottomScrollBarVisible)
            {
                hBottomScrollBar.Value = 0;
                MoveHBottomScroll();
            }
        }
        
        /// <summary>
        /// Value = Maximum - ClientWidth, so the right edge of the content meets the right edge of
        /// the client area.
        /// </summary>
        public void MoveHScrollEnd()
        {
            if(_hTopScrollBarVisible)
            {
                hTopScrollBar.Value = hTopScrollBar.Maximum - ClientWidth;
                MoveHTopScroll();
            }
            else if(_hBottomScrollBarVisible)
            {
                hBottomScrollBar.Value = hBottomScrollBar.Maximum - ClientWidth;
                MoveHBottomScroll();
            }
        }

        /// <summary>
        /// Smallest Left among children other than the four bars, which are excluded by reference.
        /// Returns Int32.MaxValue when there are no other children.
        /// </summary>
        private int ControlsLeft
        {
            get
            {
                int ret = System.Int32.MaxValue;
                for( int i = 0 ; i < this.Controls.Count ; i++ )
                {
                    if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                        this.Controls[i].Equals(vRightScrollBar) == false &&
                        this.Controls[i].Equals(hTopScrollBar) == false &&
                        this.Controls[i].Equals(hBottomScrollBar) == false )
                    {   
                        if( ret > this.Controls[i].Left )
                        {
                            ret = this.Controls[i].Left;   
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Largest Right among the non-bar children, in current (scrolled) coordinates. Returns 0
        /// when there are none.
        /// </summary>
        private int ControlsRight
        {
            get
            {
                int ret = 0;
                for( int i = 0 ; i < this.Controls.Count ; i++ )
                {
                    if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                        this.Controls[i].Equals(vRightScrollBar) == false &&
                        this.Controls[i].Equals(hTopScrollBar) == false &&
                        this.Controls[i].Equals(hBottomScrollBar) == false )
                    {   
                        if( ret < this.Controls[i].Right )
                        {
                            ret = this.Controls[i].Right;   
                        }
                    }
                }
                return ret;
            }
        }
        
        /// <summary>
        /// Smallest Top among the non-bar children, or Int32.MaxValue when there are none.
        /// </summary>
        private int ControlsTop
        {
            get
            {
                int ret = System.Int32.MaxValue;
                for( int i = 0 ; i < this.Controls.Count ; i++ )
                {
                    if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                        this.Controls[i].Equals(vRightScrollBar) == false &&
                        this.Controls[i].Equals(hTopScrollBar) == false &&
                        this.Controls[i].Equals(hBottomScrollBar) == false )
                    {   
                        if( ret > this.Controls[i].Top )
                        {
                            ret = this.Controls[i].Top;   
                        }
                    }
                }
                return ret;
            }
        }
        
        /// <summary>
        /// Largest Bottom among the non-bar children, already shifted by any vertical scrolling.
        /// Returns 0 when there are none, which keeps the vertical bars hidden.
        /// </summary>
        private int ControlsBottom
        {
            get
            {
                int ret = 0;
                for( int i = 0 ; i < this.Controls.Count ; i++ )
                {
                    if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                        this.Controls[i].Equals(vRightScrollBar) == false &&
                        this.Controls[i].Equals(hTopScrollBar) == false &&
                        this.Controls[i].Equals(hBottomScrollBar) == false )
                    {   
                        if( ret < this.Controls[i].Bottom )
                        {
                            ret = this.Controls[i].Bottom;   
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Releases the designer components container when disposing, then lets the base panel
        /// dispose itself and its child controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        
        /// <summary>
        /// Creates the four bars with placeholder ranges and sizes that the Compute methods later
        /// overwrite. It wires every bar's Scroll event to ScrollBar_Scroll and the panel's
        /// SizeChanged event to the layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.vLeftScrollBar = new CustomControls.CustomScrollBar.CustomVScrollBar();
            this.vRightScrollBar = new CustomControls.CustomScrollBar.CustomVScrollBar();
            this.hTopScrollBar = new CustomControls.CustomScrollBar.CustomHScrollBar();
            this.hBottomScrollBar = new CustomControls.CustomScrollBar.CustomHScrollBar();
            this.SuspendLayout();

            // 
            // vLeftScrollBar
            // 
            this.vLeftScrollBar.ChannelColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(192)));
            this.vLeftScrollBar.LargeChange = 1;
            this.vLeftScrollBar.Location = new System.Drawing.Point(0, 0);
            this.vLeftScrollBar.Maximum = 100;
            this.vLeftScrollBar.Minimum = 0;
            this.vLeftScrollBar.MinimumSize = new System.Drawing.Size(9, 18);
            this.vLeftScrollBar.Name = "vLeftScrollBar";
            this.vLeftScrollBar.Size = new System.Drawing.Size(9, 100);
            this.vLeftScrollBar.SmallChange = 1;
            this.vLeftScrollBar.TabIndex = 0;
            this.vLeftScrollBar.Value = 0;
            this.vLeftScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
            // 
            // vRightScrollBar
            // 
            this.vRightScrollBar.ChannelColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(192)));
            this.vRightScrollBar.LargeChange = 1;
            this.vRightScrollBar.Location = new System.Drawing.Point(0, 0);
            this.vRightScrollBar.Maximum = 100;
            this.vRightScrollBar.Minimum = 0;
            this.vRightScrollBar.MinimumSize = new System.Drawing.Size(9, 18);
            this.vRightScrollBar.Name = "vRightScrollBar";
            this.vRightScrollBar.Size = new System.Drawing.Size(9, 100);
            this.vRightScrollBar.SmallChange = 1;
            this.vRightScrollBar.TabIndex = 0;
            this.vRightScrollBar.Value = 0;
            this.vRightScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
            // 
            // hTopScrollBar
            // 
            this.hTopScrollBar.ChannelColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(192)));
            this.hTopScrollBar.LargeChange = 10;
            this.hTopScrollBar.Location = new System.Drawing.Point(0, 0);
            this.hTopScrollBar.Maximum = 100;
            this.hTopScrollBar.Minimum = 0;
            this.hTopScrollBar.MinimumSize = new System.Drawing.Size(18, 9);
            this.hTopScrollBar.Name = "hTopScrollBar";
            this.hTopScrollBar.Size = new System.Drawing.Size(100, 9);
            this.hTopScrollBar.SmallChange = 1;
            this.hTopScrollBar.TabIndex = 0;
            this.hTopScrollBar.Value = 0;
            this.hTopScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
            // 
            // hBottomScrollBar
            // 
            this.hBottomScrollBar.ChannelColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(192)));
            this.hBottomScrollBar.LargeChange = 10;
            this.hBottomScrollBar.Location = new System.Drawing.Point(0, 0);
            this.hBottomScrollBar.Maximum = 100;
            this.hBottomScrollBar.Minimum = 0;
            this.hBottomScrollBar.MinimumSize = new System.Drawing.Size(18, 9);
            this.hBottomScrollBar.Name = "hBottomScrollBar";
            this.hBottomScrollBar.Size = new System.Drawing.Size(100, 9);
            this.hBottomScrollBar.SmallChange = 1;
            this.hBottomScrollBar.TabIndex = 0;
            this.hBottomScrollBar.Value = 0;
            this.hBottomScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
            // 
            // ScrollablePanel
            // 
            this.Controls.Add(vLeftScrollBar);
            this.Controls.Add(vRightScrollBar);
            this.Controls.Add(hTopScrollBar);
            this.Controls.Add(hBottomScrollBar);
            this.ControlAdded += new ControlEventHandler(CustomScrollablePanel_ControlAdded);
            this.SizeChanged += new EventHandler(CustomScrollablePanel_SizeChanged);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Decides the vertical bars' visibility, range and bounds, and returns true when either
        /// bar's visibility flipped. A true result tells the caller the width for horizontal layout
        /// has changed.
        /// </summary>
        private bool ComputeVScrollBarBounds()
        {
            if( _AutoScroll == false )
                return false;

            // Children have already been shifted up by the current Value, so adding it back gives
            // the unscrolled extent. For example, a current bottom of 250 with Value 50 gives 300.
            int controlsBottom = this.ControlsBottom;                
            if( _vLeftScrollBarVisible ) 
            {
                controlsBottom += vLeftScrollBar.Value;
            }
            else if(_vRightScrollBarVisible) 
            {
                controlsBottom += vRightScrollBar.Value;
            }

            // A bar is wanted only when the content is taller than the client area and its style
            // bit is set. Example: 300 > 200 with style 5 shows the right bar but not the left
            // one.
            bool vLeftVisible  = (   controlsBottom > ClientHeight && ( _ScrollBarStyle & 0x8 ) > 0 );
            bool vRightVisible = (   controlsBottom > ClientHeight && ( _ScrollBarStyle & 0x4 ) > 0 );
            bool vLeftChanged  = (   _vLeftScrollBarVisible != vLeftVisible  );
            bool vRightChanged = (   _vRightScrollBarVisible != vRightVisible );

            _vLeftScrollBarVisible = vLeftVisible;
            _vRightScrollBarVisible = vRightVisible;
            // LargeChange is the visible height, meaning the panel height minus 9 when a
            // horizontal bar is present. SmallChange is fixed at 10. The range runs from 0 to the
            // full content bottom.
            vLeftScrollBar.LargeChange = this.Height - (  (_hTopScrollBarVisible || _hBottomScrollBarVisible)? SCROLLBAR_THIN : 0 );
            vLeftScrollBar.SmallChange = 10;
            vLeftScrollBar.Minimum = 0;
            vLeftScrollBar.Maximum = controlsBottom;
            // Placed at x 0. It starts 9 pixels down if the top bar is shown, and is 9 pixels
            // shorter when any horizontal bar is shown, so the bars do not overlap.
            vLeftScrollBar.SetBounds( 0, _hTopScrollBarVisible ? SCROLLBAR_THIN : 0, SCROLLBAR_THIN, (_hTopScrollBarVisible || _hBottomScrollBarVisible)? this.Height - SCROLLBAR_THIN : this.Height );
            vLeftScrollBar.Visible = _vLeftScrollBarVisible;   

            vRightScrollBar.LargeChange = this.Height - (  (_hTopScrollBarVisible || _hBottomScrollBarVisible)? SCROLLBAR_THIN : 0 );
            vRightScrollBar.SmallChange = 10;
            vRightScrollBar.Minimum = 0;
            vRightScrollBar.Maximum = controlsBottom;
            // Placed against the right edge at Width - 9, with the same vertical offset and height
            // rules as the left bar.
            vRightScrollBar.SetBounds( this.Width - SCROLLBAR_THIN, _hTopScrollBarVisible ? SCROLLBAR_THIN : 0, SCROLLBAR_THIN, (_hTopScrollBarVisible || _hBottomScrollBarVisible)? this.Height - SCROLLBAR_THIN : this.Height );
            vRightScrollBar.Visible = _vRightScrollBarVisible;   

            // If the panel grew so the content now ends above the client bottom, Value is pulled
            // back. Example: content 300, Value 150, ClientHeight 250 leaves a current bottom of
            // 150. Value becomes 50, and a delta of -100 moves the children down by 100.
            if( _vLeftScrollBarVisible == true ) 
            {
                if( this.ControlsBottom < ClientHeight )
                {
                    vLeftScrollBar.Value = controlsBottom - ClientHeight;
                    this.MoveVLeftScroll();
                }
            }
            else
            {
                // A bar that just became hidden resets to 0 and moves the children back to their
                // unscrolled position, so no offset is left behind.
                if(vLeftChanged)
                {
                    vLeftScrollBar.Value = 0 ;
                    this.MoveVLeftScroll();
                }
            }
            
            if( _vRightScrollBarVisible == true ) 
            {
                if( this.ControlsBottom < ClientHeight )
                {
                    vRightScrollBar.Value = controlsBottom - ClientHeight;
                    // When the left bar is also visible, the children were already moved through
                    // it. Only the right bar's Value is updated here, so content is not shifted
                    // twice.
                    if( _vLeftScrollBarVisible == false )
                    {
                        this.MoveVRightScroll();
                    }
                }
            }
            else
            {
                if(vRightChanged)
                {
                    vRightScrollBar.Value = 0 ;
                    this.MoveVRightScroll();
                }
            }

            return ( vLeftChanged || vRightChanged ) ? true : false;
        }

        /// <summary>
        /// Horizontal counterpart of ComputeVScrollBarBounds. It uses ControlsRight, ClientWidth
        /// and style bits 0x2 (top) and 0x1 (bottom), and returns true when either horizontal bar's
        /// visibility changed.
        /// </summary>
        private bool ComputeHScrollBarBounds()
        {
            if( _AutoScroll == false )
                return false;
            
            // Adds the current horizontal Value back to get the unscrolled right edge of the
            // content.
            int controlsRight = this.ControlsRight;
            if(_hTopScrollBarVisible)
            {
                controlsRight += hTopScrollBar.Value;
            }
            else if(_hBottomScrollBarVisible)
            {
                controlsRight += hBottomScrollBar.Value;
            }

            bool hTopVisible    = (   controlsRight > ClientWidth && (_ScrollBarStyle & 0x2) > 0 );
            bool hBottomVisible = (   controlsRight > ClientWidth && (_ScrollBarStyle & 0x1) > 0 );
            bool hTopChanged    = (   _hTopScrollBarVisible != hTopVisible     );
            bool hBottomChanged = (   _hBottomScrollBarVisible != hBottomVisible);

            _hTopScrollBarVisible = hTopVisible;
            _hBottomScrollBarVisible = hBottomVisible;
            // LargeChange is the visible width. The bars start 9 pixels in when the left bar is
            // shown and are 9 pixels narrower when any vertical bar is shown.
            hTopScrollBar.LargeChange = this.Width - (  (_vLeftScrollBarVisible || _vRightScrollBarVisible)? SCROLLBAR_THIN : 0 );
            hTopScrollBar.SmallChange = 10;
            hTopScrollBar.Minimum = 0;
            hTopScrollBar.Maximum = controlsRight;
            hTopScrollBar.SetBounds((_vLeftScrollBarVisible)? SCROLLBAR_THIN : 0 , 0, (_vLeftScrollBarVisible || _vRightScrollBarVisible)? this.Width - SCROLLBAR_THIN : this.Width, SCROLLBAR_THIN);
            hTopScrollBar.Visible = _hTopScrollBarVisible;   

            hBottomScrollBar.LargeChange = this.Width - (  (_vLeftScrollBarVisible || _vRightScrollBarVisible)? SCROLLBAR_THIN : 0 );
            hBottomScrollBar.SmallChange = 10;
            hBottomScrollBar.Minimum = 0;
            hBottomScrollBar.Maximum = controlsRight;
            hBottomScrollBar.SetBounds((_vLeftScrollBarVisible)? SCROLLBAR_THIN : 0, this.Height - SCROLLBAR_THIN, (_vLeftScrollBarVisible || _vRightScrollBarVisible)? this.Width - SCROLLBAR_THIN : this.Width, SCROLLBAR_THIN);
            hBottomScrollBar.Visible = _hBottomScrollBarVisible;   

            // If widening left empty space to the right of the content, Value drops to
            // controlsRight - ClientWidth and the children shift right by the difference.
            if( _hTopScrollBarVisible == true ) 
            {
                if( this.ControlsRight < ClientWidth )
                {
                    hTopScrollBar.Value = controlsRight - ClientWidth;
                    this.MoveHTopScroll();
                }
                
            }
            else
            {
                // A top bar that just became hidden resets to 0 and moves the children back to
                // their unscrolled horizontal position.
                if(hTopChanged)
                {
                    hTopScrollBar.Value = 0 ;
                    this.MoveHTopScroll();
                }
            }
            
            if( _hBottomScrollBarVisible == true ) 
            {
                if( this.ControlsRight < ClientWidth )
                {
                    hBottomScrollBar.Value = controlsRight - ClientWidth;
                    // If the top bar is also visible it governs the shift, so the bottom bar's
                    // Value is only updated here.
                    if( _hTopScrollBarVisible == false )
                    {
                        this.MoveHBottomScroll();
                    }
                }
                
            }
            else
            {
                if(hBottomChanged)
                {
                    hBottomScrollBar.Value = 0 ;
                    this.MoveHBottomScroll();
                }
            }
            
            return ( hTopChanged || hBottomChanged ) ? true : false;
        }

        /// <summary>
        /// Runs on every SizeChanged. It raises ClientSizeChanged once up front and again after
        /// each pass that changes a bar's visibility.
        /// </summary>
        protected void DoClientSizeChanged()
        {
            if(ew != null)
            {
                ew(this, EventArgs.Empty);
            }
            // Saves the horizontal flags before they are cleared, so they can be restored for the
            // horizontal pass.
            bool hTopScrollBarVisibleOld = _hTopScrollBarVisible;
            bool hBottomScrollBarVisibleOld = _hBottomScrollBarVisible;
            
            // With the horizontal flags cleared, ClientHeight is the full panel height and the
            // vertical bars are sized to it. The first vertical decision therefore ignores
            // horizontal bars.
            _hTopScrollBarVisible = false;
            _hBottomScrollBarVisible = false;
            if(ComputeVScrollBarBounds())
            {
                if(ew != null)
                {
                    ew(this, EventArgs.Empty);
                }
            }
            // Restores the horizontal flags so that ComputeHScrollBarBounds compares against the
            // previous state and reports real changes.
            _hTopScrollBarVisible = hTopScrollBarVisibleOld;
            _hBottomScrollBarVisible = hBottomScrollBarVisibleOld;

            if(ComputeHScrollBarBounds())
            {
                if(ew != null)
                {
                    ew(this, EventArgs.Empty);
                }
            }
            
            // Repeats until neither axis flips, because a new bar on one axis takes 9 pixels from
            // the other. Thanks to ||, the horizontal pass runs only in iterations where the
            // vertical pass reported no change.
            while(ComputeVScrollBarBounds() || ComputeHScrollBarBounds())
            {
                if(ew != null)
                {
                    ew(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handles a user scroll on any bar. For each axis it reads the governing bar (left before
        /// right, top before bottom), takes its change since the last applied value, and shifts all
        /// non-bar children. Example: Value going from 30 to 50 moves each child's Top by -20.
        /// </summary>
        private void MoveScroll()
        {
            int vDelta = 0;
            int hDelta = 0;
            if(_vLeftScrollBarVisible)
            {
                vDelta = vLeftScrollBar.Value - _vLeftScrollBarOldValue;
                _vLeftScrollBarOldValue = vLeftScrollBar.Value;
            }
            else if(_vRightScrollBarVisible)
            {
                vDelta = vRightScrollBar.Value - _vRightScrollBarOldValue;
                _vRightScrollBarOldValue = vRightScrollBar.Value;
            }

            if(_hTopScrollBarVisible)
            {
                hDelta = hTopScrollBar.Value - _hTopScrollBarOldValue;
                _hTopScrollBarOldValue = hTopScrollBar.Value;
            }
            else if(_hBottomScrollBarVisible)
            {
                hDelta = hBottomScrollBar.Value - _hBottomScrollBarOldValue;
                _hBottomScrollBarOldValue = hBottomScrollBar.Value;
            }

            for( int i = 0 ; i < this.Controls.Count ; i++ )
            {
                if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                    this.Controls[i].Equals(vRightScrollBar) == false &&
                    this.Controls[i].Equals(hTopScrollBar) == false &&
                    this.Controls[i].Equals(hBottomScrollBar) == false )
                {   
                    // Each axis shifts only while a bar on that axis is visible; otherwise its
                    // delta stays 0.
                    if(_vLeftScrollBarVisible || _vRightScrollBarVisible)
                    {
                        this.Controls[i].Top -= vDelta;
                    }

                    if(_hTopScrollBarVisible || _hBottomScrollBarVisible)
                    {
                        this.Controls[i].Left -= hDelta;
                    }
                }
            }
        }

        /// <summary>
        /// Applies only the left bar's change to every non-bar child's Top. The Compute and
        /// Move*Scroll public methods call it after setting Value in code.
        /// </summary>
        private void MoveVLeftScroll()
        {
            int delta = vLeftScrollBar.Value - _vLeftScrollBarOldValue;
            _vLeftScrollBarOldValue = vLeftScrollBar.Value;
            for( int i = 0 ; i < this.Controls.Count ; i++ )
            {
                if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                    this.Controls[i].Equals(vRightScrollBar) == false &&
                    this.Controls[i].Equals(hTopScrollBar) == false &&
                    this.Controls[i].Equals(hBottomScrollBar) == false )
                {   
                    this.Controls[i].Top -= delta;
                }
            }
        }

        /// <summary>
        /// Same as MoveVLeftScroll but driven by the right bar's value and its own last-applied
        /// value.
        /// </summary>
        private void MoveVRightScroll()
        {
            int delta = vRightScrollBar.Value - _vRightScrollBarOldValue;
            _vRightScrollBarOldValue = vRightScrollBar.Value;
            for( int i = 0 ; i < this.Controls.Count ; i++ )
            {
                if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                    this.Controls[i].Equals(vRightScrollBar) == false &&
                    this.Controls[i].Equals(hTopScrollBar) == false &&
                    this.Controls[i].Equals(hBottomScrollBar) == false )
                {   
                    this.Controls[i].Top -= delta;
                }
            }
        }

        /// <summary>
        /// Shifts every non-bar child's Left by the top bar's change since its last applied value,
        /// then records the new value.
        /// </summary>
        private void MoveHTopScroll()
        {
            int delta = hTopScrollBar.Value - _hTopScrollBarOldValue;
            _hTopScrollBarOldValue = hTopScrollBar.Value;
            for( int i = 0 ; i < this.Controls.Count ; i++ )
            {
                if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                    this.Controls[i].Equals(vRightScrollBar) == false &&
                    this.Controls[i].Equals(hTopScrollBar) == false &&
                    this.Controls[i].Equals(hBottomScrollBar) == false )
                {   
                    this.Controls[i].Left -= delta;
                }
            }
        }

        /// <summary>
        /// Horizontal shift driven by the bottom bar, tracked through _hBottomScrollBarOldValue.
        /// </summary>
        private void MoveHBottomScroll()
        {
            int delta = hBottomScrollBar.Value - _hBottomScrollBarOldValue;
            _hBottomScrollBarOldValue = hBottomScrollBar.Value;
            for( int i = 0 ; i < this.Controls.Count ; i++ )
            {
                if( this.Controls[i].Equals(vLeftScrollBar) == false &&
                    this.Controls[i].Equals(vRightScrollBar) == false &&
                    this.Controls[i].Equals(hTopScrollBar) == false &&
                    this.Controls[i].Equals(hBottomScrollBar) == false )
                {   
                    this.Controls[i].Left -= delta;
                }
            }
        }

        private void CustomScrollablePanel_ControlAdded(object sender, ControlEventArgs e)
        {
        }

        /// <summary>
        /// Every size change runs the full visibility and layout pass.
        /// </summary>
        private void CustomScrollablePanel_SizeChanged(object sender, System.EventArgs e)
        {
            DoClientSizeChanged();
        }

        /// <summary>
        /// All four bars share this handler. MoveScroll works out which bars govern from the
        /// visibility flags, not from the sender.
        /// </summary>
        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            MoveScroll();
        }
    }
}
