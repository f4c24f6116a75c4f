/*
 * Draws a round lens pad with a draggable ball and four arrow buttons, and turns the ball's offset
 * from the pad centre into a PTZ point (X right, Y up) that it reports to the owning PTZPanel. Two
 * sets of mouse handlers feed it. Clicks on the pad background jump the ball to the cursor, while
 * drags on the ball move it by the cursor's movement. Both pin the ball to a 50 px ring once it
 * passes 55 px, and both recenter it on release. Joystick input comes through
 * Evt_JoysticCtrl_SyncMove and keyboard actions through Set_Key_SyncMove. SendParent must run
 * before any mouse input, since every mouse handler calls into m_Parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DxLibDirect3D;
using CommonLib;
using CommonCustomControlLib;
using CommonLib.Channels.Entities;

namespace CommonModuleLib
{
	public class PtzBall : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Full joystick travel. Evt_JoysticCtrl_SyncMove caps the ball's offset at half of it,
        /// which is integer 50 px.
        /// </summary>
        private const int PtzCtrlBallDist = 100;

        private delegate void DeleActivatePTZcontrol(PTZ_CAP_TYPE PtzCap);

		/// <summary>
		/// Pad centre, set once in the constructor from the designer size 165x162, giving (82.5,
		/// 81). Resizing the control later does not change it.
		/// </summary>
		double MainCenterX;
		double MainCenterY;

		/// <summary>
		/// Half the 23x23 ball picture, 11.5. It converts between the ball's top-left Location and
		/// its centre.
		/// </summary>
		double BallHalfX;
		double BallHalfY;

		int BallCenterX;
		int BallCenterY;

		/// <summary>
		/// Cursor position inside the ball picture at the moment a ball drag starts, used as the
		/// anchor for that drag.
		/// </summary>
		int BallDownX;
		int BallDownY;

		Point PtzPoint;
		PTZPanel m_Parent;

        /// <summary>
        /// Setting the value reapplies the images at once. Only style 1 has its own images; any
        /// other value leaves the current ones in place.
        /// </summary>
        public int SetStyle
        {
            get
            {
                return m_Style;
            }
            set
            {
                m_Style = value;
                SetControlsStyle();
            }
        }

        int m_Style = 0;
		private PictureBox PtzBallPIc;

		public CommonCustomControlLib.CustomButtonEx btnUp;
		public CommonCustomControlLib.CustomButtonEx btnRight;
		public CommonCustomControlLib.CustomButtonEx btnDown;
		public CommonCustomControlLib.CustomButtonEx btnLeft;

		/// <summary>
		/// When true, joystick input moves the ball. It is cleared while either mouse drag runs, so
		/// the two sources don't both move the ball, and set again on release.
		/// </summary>
		bool m_bSyncJoystic	= false;

		public Point BallPoint
		{
			get
			{
				return PtzPoint;
			}
		}

		/// <summary>
		/// Set when a pad click lands outside the 55 px limit. It makes the pad's MouseMove ignore
		/// the rest of that drag until MouseUp.
		/// </summary>
		bool m_bOveredDown = false;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public PtzBall()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, which sets the sizes these halves are taken from.
			MainCenterX = this.Width /2.0;
			MainCenterY = this.Height /2.0;

			BallHalfX = PtzBallPIc.Width / 2.0;
			BallHalfY = PtzBallPIc.Height / 2.0;

			PtzPoint = new Point();

			// With the 165x162 size and 20x20 buttons, this gives up (72,1), down (72,140), left
			// (2,71) and right (141,71). Location is still (0,0) at this point, so Bottom, Right
			// and Bounds.Y act as plain sizes.
			btnUp.Location		= new Point( ( this.Width - btnUp.Width ) / 2, 1 );
			btnDown.Location	= new Point( ( this.Width - btnDown.Width ) / 2, this.Bottom - btnDown.Height - 2 );

			btnLeft.Location	= new Point( 2, ( this.Height - btnLeft.Height ) / 2 + this.Bounds.Y );
			btnRight.Location	= new Point( this.Right - btnRight.Width - 4, ( this.Height - btnLeft.Height ) / 2 + Bounds.Y );

			InitCtrl();
		}
        
        /// <summary>
        /// PTZ 가능여부에 따른 활성화
        /// </summary>
        /// <param name="PtzCap"></param>
        public void ActivatePTZcontrol(PTZ_CAP_TYPE PtzCap)
        {
            // When called from a non-UI thread, the method re-enters itself on the UI thread
            // through a blocking Invoke.
            if (InvokeRequired)
            {
                DeleActivatePTZcontrol delegateFunc = new DeleActivatePTZcontrol(ActivatePTZcontrol);
                Invoke(delegateFunc, PtzCap);
                return;
            }
            bool bActivate = false;

            // Only the PTZ bit matters. The four arrow buttons are enabled or disabled together,
            // and the ball is left as it is.
            if ((PtzCap & PTZ_CAP_TYPE.PTZ) == PTZ_CAP_TYPE.PTZ)
                bActivate = true;

            btnDown.Enabled = bActivate;
            btnLeft.Enabled = bActivate;
            btnRight.Enabled = bActivate;
            btnUp.Enabled = bActivate;
        }

        /// <summary>
        /// 기본 Palette 또는 Knob 모양에 대한 UI를 선택할 수 있게 한다.
        /// </summary>
        private void SetControlsStyle()
        {
            // Replaces the lens background and slot 3 of each arrow's image set. Slots 0 to 2 stay
            // as InitializeComponent set them.
            switch (m_Style)
            {
                case 1:
                    BackgroundImage = CommonModuleLib.Properties.Resources.setup_ptz_camera_lense;
                    btnUp.BackgroundImageSet[3] = CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_up;
                    btnDown.BackgroundImageSet[3] = CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_down;
                    btnLeft.BackgroundImageSet[3] = CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_left;
                    btnRight.BackgroundImageSet[3] = CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_right;
                    break;
            }
        }

		public void SendParent(PTZPanel send_parent)
		{
			m_Parent = send_parent;

            // Joystick syncing starts here only if the panel has a joystick control, though any
            // mouse release also sets the flag.
            if (m_Parent.m_JoysticCtrl != null)
            {
                m_bSyncJoystic = true;
            }
		}

		public void InitCtrl()
		{
			// Recenters the ball at (71,69) for the default size, that is (int)(82.5-11.5) and
			// (int)(81-11.5). It also zeroes the drag state and the reported point.
			PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX), (int)(MainCenterY - BallHalfY));

			BallDownX		= 0;
			BallDownY		= 0;

			BallCenterX		= 0;
			BallCenterY		= 0;

			PtzPoint.X		= 0;
			PtzPoint.Y		= 0;
		}
		
		/// <summary>
		/// Moves the ball 30 px from centre in the action's direction, on both axes for diagonals.
		/// IrisOverall or a disabled control recenters the ball, and other actions leave it where
		/// it is. PtzPoint is not recomputed here.
		/// </summary>
		public void Set_Key_SyncMove(PTZ_ACTION PtzAction)
		{
			if((PtzAction == PTZ_ACTION.IrisOverall) || !this.Enabled)
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX), (int)(MainCenterY - BallHalfY));
			else if( PtzAction == PTZ_ACTION.Tilt_Up )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX), (int)(MainCenterY - BallHalfY) - 30);
			else if( PtzAction == PTZ_ACTION.Tilt_Down )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX), (int)(MainCenterY - BallHalfY) + 30);
			else if( PtzAction == PTZ_ACTION.Pan_Left )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX) - 30, (int)(MainCenterY - BallHalfY));
			else if( PtzAction == PTZ_ACTION.Pan_Right )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX) + 30, (int)(MainCenterY - BallHalfY));
			else if( PtzAction == PTZ_ACTION.Pan_R_Down )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX) + 30, (int)(MainCenterY - BallHalfY) + 30);
			else if( PtzAction == PTZ_ACTION.Pan_L_Up )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX) - 30, (int)(MainCenterY - BallHalfY) -30);
			else if( PtzAction == PTZ_ACTION.Pan_L_Down )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX) - 30, (int)(MainCenterY - BallHalfY) + 30);
			else if( PtzAction == PTZ_ACTION.Pan_R_Up )
				PtzBallPIc.Location		= new Point((int)(MainCenterX - BallHalfX) + 30, (int)(MainCenterY - BallHalfY) - 30);
		}

		//point값 변환해서 보내준다.
		public void Evt_JoysticCtrl_SyncMove(Point e, out Point p)
		{
			// While a mouse drag owns the ball, the input is ignored and the last point is
			// returned unchanged.
			if(!m_bSyncJoystic)
			{
				p = PtzPoint;
				return;
			}
			if (!m_Parent.Enabled)
			{
				e.X = 0;
				e.Y = 0;
			}
			// Inputs shorter than 10 fall in a dead zone and recenter the ball.
			double distance = Math.Sqrt(Math.Pow(-e.X, 2) + Math.Pow(-e.Y, 2));

			if (distance >= 10)
			{
				double tem = (double)e.Y;
				double cosScala = tem / distance;

				double arcCos = Math.Acos(cosScala);

				// The length is halved, then scaled down to exactly 50 if it is still larger. For
				// example, input (0,200) gives 200, then 100, then 100/(100/50)=50, while (0,80)
				// gives 40 and stays at 40.
				distance /= 2;
				if (distance > PtzCtrlBallDist/2)
					distance /= distance/(PtzCtrlBallDist/2);

				DxMatrix Matrix_Disctance = new DxMatrix();
				Matrix_Disctance.Translation(0, 0, (float)distance );

				DxMatrix Matrix_Rotation = new DxMatrix();
				// The angle comes from the Y component divided by the length; the sign of e.X
				// picks the direction of rotation.
				if (e.X < 0)
					Matrix_Rotation.RotationY((float)(-arcCos));
				else
					Matrix_Rotation.RotationY((float)arcCos);

				DxMatrix Get_Matrix = new DxMatrix();

				// The ball offset is read from M41 and M43 of translation times rotation, and
				// added to the centred top-left position.
				Get_Matrix.Multiply(Matrix_Disctance.PtrOutMatrix, Matrix_Rotation.PtrOutMatrix);

				

				float translation_Y = (float)(MainCenterX - BallHalfX) - Get_Matrix.M43;
				float translation_X = Get_Matrix.M41 + (float)(MainCenterY - BallHalfY);

				PtzBallPIc.Location		= new Point((int)translation_X, (int)translation_Y);

				Matrix_Disctance.Dispose();
				Matrix_Rotation.Dispose();
				Get_Matrix.Dispose();
			}
			else
			{
				PtzBallPIc.Location = new Point((int)(MainCenterX - BallHalfX), (int)(MainCenterY - BallHalfY));
			}
			// Converts the new location into PtzPoint, so the caller gets the same X-right, Y-up
			// point that the mouse path reports.
			TranslatePtzXY();
			p = PtzPoint;
			return;
		}
		#region [ Mouse ]
		private void PtzBallCtrl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Pad click: the ball jumps so that its centre sits under the cursor.
			m_bSyncJoystic = false;
			if(e.Button == MouseButtons.Left)
			{
				BallCenterX		= e.X - (int)BallHalfX;
				BallCenterY		= e.Y - (int)BallHalfY;
				// A click farther than 55 px from centre leaves the ball where it is and blocks
				// moves until release.
				if(Limited_Edge(e.X, e.Y))
				{
					PtzBallPIc.Location		= new Point(BallCenterX, BallCenterY);
				}
				else
					m_bOveredDown = true;

				// Removing before adding keeps a single subscription even if MouseDown fires twice
				// without a MouseUp.
				this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.PtzBallCtrl_MouseMove);
				this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PtzBallCtrl_MouseMove);

				TranslatePtzXY();
				m_Parent.Occur_DownEvent(this, PtzPoint);
			}
		}

		private void PtzBallCtrl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Inside the limit the ball follows the cursor. Outside it, the ball is pinned to the
			// 50 px ring in the cursor's direction.
			if(e.Button == MouseButtons.Left && !m_bOveredDown)
			{
				BallCenterX		= e.X - (int)BallHalfX;
				BallCenterY		= e.Y - (int)BallHalfY;
				if(Limited_Edge(e.X, e.Y))
					PtzBallPIc.Location		= new Point(BallCenterX, BallCenterY);
				else
					Overed_Edge(e.X, e.Y);

				TranslatePtzXY();
				m_Parent.Occur_MoveEvent(this, PtzPoint);
			}
		}

		private void PtzBallCtrl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point PtzBallCtrl_MouseUp_pt = new Point(e.X, e.Y);
			// The parent receives the raw release position rather than PtzPoint, and then the ball
			// recenters.
			m_bOveredDown = false;
			m_bSyncJoystic = true;
			this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.PtzBallCtrl_MouseMove);

			//ptz 준비
			m_Parent.Occur_UpEvent(this, PtzBallCtrl_MouseUp_pt);
			InitCtrl();
		}

		private void PtzBall_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bSyncJoystic = false;
			if(e.Button == MouseButtons.Left)
			{
				// Ball drag: MouseMove is hooked on the picture only for the length of the drag,
				// using the same remove-then-add guard.
				PtzBallPIc.MouseMove -= new MouseEventHandler(PtzBall_MouseMove);
				PtzBallPIc.MouseMove += new MouseEventHandler(PtzBall_MouseMove);

				BallDownX	= e.X;
				BallDownY	= e.Y;

				TranslatePtzXY();
				m_Parent.Occur_DownEvent(this, PtzPoint);
			}
		}

		private void PtzBall_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				// New centre in pad coordinates is the current left edge, plus the cursor movement
				// since the grab, plus half the ball. For example, a ball at 71 grabbed at 5 with
				// the cursor now at 15 gives 71+10+11=92.
				BallCenterX		= PtzBallPIc.Bounds.X + (e.X - BallDownX) + (int)BallHalfX;
				BallCenterY		= PtzBallPIc.Bounds.Y + (e.Y - BallDownY) + (int)BallHalfY;

				Point pt = this.PointToClient(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));

				if(Limited_Edge(BallCenterX, BallCenterY))
					PtzBallPIc.Location		= new Point(BallCenterX - (int)BallHalfX, BallCenterY - (int)BallHalfY);
				else
				{
					// If the ball would pass the limit but the real cursor, in pad coordinates, is
					// still inside it, the ball stays put. Only with both outside is it pinned to
					// the ring.
					if(!Limited_Edge(pt.X, pt.Y))
						Overed_Edge(BallCenterX, BallCenterY);
				}

				TranslatePtzXY();
				m_Parent.Occur_MoveEvent(this, PtzPoint);
			}
		}

		private void PtzBall_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_bSyncJoystic = true;
			PtzBallPIc.MouseMove -= new MouseEventHandler(PtzBall_MouseMove);

			//ptz 준비
			m_Parent.Occur_UpEvent(this, PtzPoint);
			InitCtrl();
		}
		#endregion
		#region [ Else Methods ]
		/// <summary>
		/// True when a point lies within 55 px of the integer centre (82,81).
		/// </summary>
		private bool Limited_Edge(int ex, int ey)
		{
			double dimen				= Math.Sqrt(Math.Pow((int)MainCenterX - ex, 2) + Math.Pow((int)MainCenterY - ey, 2));
			if(dimen  > 55)
				return false;

			return true;
		}

		private void Overed_Edge(int ex, int ey)
		{
			// Puts the ball centre on a 50 px circle in the point's direction. X is
			// 50*(cx-ex)/dimen and Y is the matching positive leg, with its sign chosen by the
			// side of centre ey lies on. For example, (182,81) gives X=-50 and Y=0, moving the
			// ball 50 px right of centre.
			double dimen				= Math.Sqrt(Math.Pow((int)MainCenterX - ex, 2) + Math.Pow((int)MainCenterY - ey, 2));

			double d_opp				= (int)MainCenterX - ex;

			double cosScala				= d_opp / dimen;

			double arcCos				= Math.Acos(cosScala);
			double d_X					= Math.Cos(arcCos);
			double X					= d_X * 50;

			double Y					= Math.Sqrt(Math.Pow(50, 2) - Math.Pow(X, 2));
			if(ey < MainCenterY)
				PtzBallPIc.Location		= new Point((int)(MainCenterX - X) - (int)BallHalfX, (int)(MainCenterY - Y) - (int)BallHalfY);
			else if(ey > MainCenterY)
				PtzBallPIc.Location		= new Point((int)(MainCenterX - X) - (int)BallHalfX, (int)(MainCenterY + Y) - (int)BallHalfY);
			else if(ey == MainCenterY)
				PtzBallPIc.Location		= new Point((int)(MainCenterX - X) - (int)BallHalfX, (int)MainCenterY);
		}

		/// <summary>
		/// Ball centre minus pad centre, with Y negated so that up is positive. BallHalfX serves
		/// both axes because the ball is square. Centred at (71,69) this gives (0,0); moved up 30
		/// to y=39 it gives -(int)(39+11.5-81)=30.
		/// </summary>
		private void TranslatePtzXY()
		{
			PtzPoint.X = (int)(PtzBallPIc.Bounds.X + (BallHalfX) - MainCenterX);
			PtzPoint.Y = -(int)(PtzBallPIc.Bounds.Y + (BallHalfX) - MainCenterY);
		}
		#endregion

		#region -- Dispose --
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

			// The arrow buttons are disposed and nulled after the base call, so a second Dispose
			// skips them.
			if (this.btnUp != null)
			{
				this.btnUp.Dispose();
				this.btnUp = null;
			}

			if (this.btnRight != null)
			{
				this.btnRight.Dispose();
				this.btnRight = null;
			}

			if (this.btnDown != null)
			{
				this.btnDown.Dispose();
				this.btnDown = null;
			}

			if (this.btnLeft != null)
			{
				this.btnLeft.Dispose();
				this.btnLeft = null;
			}
		}
		#endregion
		#region -- Component Designer generated code --
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.PtzBallPIc = new System.Windows.Forms.PictureBox();
			btnUp = new CustomButtonEx();
			btnDown = new CustomButtonEx();
			btnLeft = new CustomButtonEx();
			btnRight = new CustomButtonEx();
			((System.ComponentModel.ISupportInitialize)(this.PtzBallPIc)).BeginInit();
			this.SuspendLayout();
			// 
			// PTZBallPIc
			// 
			this.PtzBallPIc.BackColor = System.Drawing.Color.Transparent;
			this.PtzBallPIc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.PtzBallPIc.Image = global::CommonModuleLib.Properties.Resources.leftframe_ptz_control_ball;
			this.PtzBallPIc.Location = new System.Drawing.Point(0, 0);
			this.PtzBallPIc.Name = "PtzBallPIc";
			this.PtzBallPIc.Size = new System.Drawing.Size(23, 23);
			this.PtzBallPIc.TabIndex = 0;
			this.PtzBallPIc.TabStop = false;
			this.PtzBallPIc.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PtzBall_MouseDown);
			this.PtzBallPIc.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PtzBall_MouseUp);
			// 
			// btnUp
			// 
			this.btnUp.BackgroundImageSet = new System.Drawing.Image[] {
																			 null,
																			 null,
																			 null,
																			 global::CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_up};
			this.btnUp.ButtonState = 0;
			this.btnUp.ButtonToggled = false;
			this.btnUp.Location = new System.Drawing.Point(0, 0);
			this.btnUp.ManualStateChange = false;
			this.btnUp.Margin = new System.Windows.Forms.Padding(1);
			this.btnUp.MinimumSize = new System.Drawing.Size(20, 20);
			this.btnUp.MaximumSize = new System.Drawing.Size(20, 20);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(20, 20);
			this.btnUp.Style = 0;
			this.btnUp.TabIndex = 0;
			this.btnUp.ToolTipText = "";
			// 
			// btnDown
			// 
			this.btnDown.BackgroundImageSet = new System.Drawing.Image[] {
																			   null,
																			   null,
																			   null,
																			   global::CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_down};
			this.btnDown.ButtonState = 0;
			this.btnDown.ButtonToggled = false;
			this.btnDown.Location = new System.Drawing.Point(0, 0);
			this.btnDown.ManualStateChange = false;
			this.btnDown.Margin = new System.Windows.Forms.Padding(1);
			this.btnDown.MinimumSize = new System.Drawing.Size(20, 20);
			this.btnDown.MaximumSize = new System.Drawing.Size(20, 20);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(20, 20);
			this.btnDown.Style = 0;
			this.btnDown.TabIndex = 0;
			this.btnDown.ToolTipText = "";
			// 
			// btnLeft
			// 
			this.btnLeft.BackgroundImageSet = new System.Drawing.Image[] {
																			   null,
																			   null,
																			   null,
																			   global::CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_left};
			this.btnLeft.ButtonState = 0;
			this.btnLeft.ButtonToggled = false;
			this.btnLeft.Location = new System.Drawing.Point(0, 0);
			this.btnLeft.ManualStateChange = false;
			this.btnLeft.Margin = new System.Windows.Forms.Padding(1);
			this.btnLeft.MaximumSize = new System.Drawing.Size(20, 20);
			this.btnLeft.MinimumSize = new System.Drawing.Size(20, 20);
			this.btnLeft.Name = "btnLeft";
			this.btnLeft.Size = new System.Drawing.Size(20, 20);
			this.btnLeft.Style = 0;
			this.btnLeft.TabIndex = 0;
			this.btnLeft.ToolTipText = "";
			// 
			// btnRight
			// 
			this.btnRight.BackgroundImageSet = new System.Drawing.Image[] {
																				null,
																				null,
																				null,
																				global::CommonModuleLib.Properties.Resources.leftframe_ptz_arrow_right};
			this.btnRight.ButtonState = 0;
			this.btnRight.ButtonToggled = false;
			this.btnRight.Location = new System.Drawing.Point(0, 0);
			this.btnRight.ManualStateChange = false;
			this.btnRight.Margin = new System.Windows.Forms.Padding(1);
			this.btnRight.MaximumSize = new System.Drawing.Size(20, 20);
			this.btnRight.MinimumSize = new System.Drawing.Size(20, 20);
			this.btnRight.Name = "btnRight";
			this.btnRight.Size = new System.Drawing.Size(20, 20);
			this.btnRight.Style = 0;
			this.btnRight.TabIndex = 0;
			this.btnRight.ToolTipText = "";
			// 
			// PtzBall
			//
			this.BackColor = System.Drawing.Color.Transparent;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImage = global::CommonModuleLib.Properties.Resources.leftframe_ptz_camera_lense;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.Controls.Add(this.PtzBallPIc);
			this.DoubleBuffered = true;
			this.Name = "PtzBall";
			this.Size = new System.Drawing.Size(165, 162);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PtzBallCtrl_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PtzBallCtrl_MouseUp);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.btnDown);
			this.Controls.Add(this.btnLeft);
			this.Controls.Add(this.btnRight);
			((System.ComponentModel.ISupportInitialize)(this.PtzBallPIc)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
