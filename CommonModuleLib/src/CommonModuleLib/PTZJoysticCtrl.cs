/*
 * Polls a DxInput joystick on a WinForms timer and turns its axes and buttons into PTZ move, zoom,
 * screen-direction and button events. Each tick polls the device, reacquiring it when needed, or
 * disposing it and stopping the timer if reacquiring fails. In PTZ mode the stick position is
 * passed through the SyncMove handler before move, 3-axis, zoom or release events are raised; in
 * screen mode one direction is raised per tick. The timer interval also acts as state: fast while
 * driving the camera, slower while stepping the screen, idle when centered. Device access is
 * serialized by locking the device object.
 */
using System;
using System.Diagnostics;

using System.Windows.Forms;
using System.Drawing;

using DxInput;
using CommonLib;
using CommonLib.Channels.Entities;

namespace CommonModuleLib
{
    public class PTZJoysticCtrl
    {
        private const int DEVICE_INTERVER = 5000;

        /// <summary>
        /// Tick intervals in milliseconds: screen stepping repeats every 300 ms, PTZ driving every
        /// 10 ms, and a centered stick is polled every 50 ms.
        /// </summary>
        private const int SCREEN_MOVING_INTERVER = 300;
        private const int PTZ_MOVING_INTERVER = 10;
        private const int STOP_INTERVER = 50;

        private const int JOYSTICKRANGE = 100;
        /// <summary>
        /// Dead zones: X or Y within ±10 counts as centered, and zoom (Z) must pass ±50 before it
        /// acts.
        /// </summary>
        private const int STOPMOVERANGE = 10;
        private const int STOPZOOMRANGE = 50;

        #region 대리자 & 이벤트

        public delegate void OnStickScreenMove(object Sender, PTZ_ACTION nAction);
        public delegate void OnStickMove(object Sender, Point e);
        public delegate void OnStickUP(object Sender, Point e);
        public delegate void OnStickSyncMove(Point e, out Point p);
        public delegate void OnStickZoom(object Sender, float e);
        public delegate void OnStickBtnDown(int nBtnIdx);
        public delegate void OnStickBtnUP(int nBtnIdx);
        public delegate void OnStick3AxisMove(Point ptXY, float fZoom);

        public event OnStickScreenMove StickScreenMove;
        public event OnStickMove StickMove;
        public event OnStickUP StickUP;
        public event OnStickSyncMove SyncMove;
        public event OnStickZoom StickZoom;
        public event OnStickBtnDown StickBtnDown;
        public event OnStickBtnUP StickBtnUp;

        public event OnStick3AxisMove Stick3AxisMove;

        #endregion

        private Device m_DiDevice = null;

        private bool m_bPTZCtrlEnable = false;
        /// <summary>
        /// Set while the stick is out of its dead zone, so that centering produces a single release
        /// step instead of one per tick.
        /// </summary>
        private bool m_bJoystick_Moved = false;
        /// <summary>
        /// Index of the button currently reported as held, or -1 when none is held; only changes of
        /// this value raise button events.
        /// </summary>
        private int m_nPushedButton = -1;
        private Timer m_tmrGetJoyStatus = null;

        private bool m_bPTZMode = true;

        /// <summary>
        /// Capability flags of the active camera; only the JOYST_MK_3AXIS bit is checked, to choose
        /// combined 3-axis events over separate move and zoom events.
        /// </summary>
        private PTZ_CAP_TYPE m_nPtzCap = PTZ_CAP_TYPE.NONE;

        public PTZJoysticCtrl()
        {
            // The first tick acquires the device; the timer starts at the idle polling rate.
            m_DiDevice = new Device();
            m_tmrGetJoyStatus = new Timer { Interval = STOP_INTERVER };
            m_tmrGetJoyStatus.Tick += tmrGetJoyStatus_Tick;
            m_tmrGetJoyStatus.Start();
        }

        public void Dispose()
        {
            if (m_DiDevice != null)
            {
                lock (m_DiDevice)
                {
                    m_DiDevice.Dispose();
                    m_DiDevice = null;
                }
            }

            if (m_tmrGetJoyStatus != null)
            {
                m_tmrGetJoyStatus.Stop();
                m_tmrGetJoyStatus.Dispose();
                m_tmrGetJoyStatus = null;
            }

            m_nPushedButton = -1;
        }

        #region Event Fuctions

        private void tmrGetJoyStatus_Tick(object sender, EventArgs e)
        {
            JoystickState state;

            // The lock is reentrant, so Reset_Joystick_Sync can lock the same device again on this
            // thread in the failure path.
            lock (m_DiDevice)
            {
                try
                {
                    m_DiDevice.Poll();
                }
                catch (InputException ex)
                {
                    if (ex is NotAcquiredException || ex is InputLostException)
                    {
                        try
                        {
                            m_DiDevice.Acquire();
                        }

                        catch (InputException)
                        {
                            Trace.WriteLine("[EXCEPTION] Joystick DisConnected!!");
                            Reset_Joystick_Sync();
                            m_DiDevice.Dispose();
                            m_DiDevice = null;
                            m_nPushedButton = -1;

                            m_bPTZMode = true;

                            // Stopping the timer here means no later tick runs against the
                            // released device.
                            m_tmrGetJoyStatus.Stop();

                            return;
                        }
                    }
                }

                try
                {
                    state = m_DiDevice.CurrentJoystickState;
                    if (state != null)
                    {
                        // Y is negated, so a negative raw Y reaches handlers as a positive
                        // (upward) value.
                        Point ptJoyPos = new Point(state.X, -state.Y);


                        if (m_bPTZMode && m_bPTZCtrlEnable)
                        {
                            Point ptMovePos = new Point(0,0);
                            // Handlers never see the raw position directly in PTZ mode; they get
                            // whatever SyncMove returns, or (0,0) when nothing is subscribed.
                            Occur_StickSyncMove(ptJoyPos, out ptMovePos);

                            // Example: X=30, Y=-5, Z=0 passes only the X dead zone, so the
                            // interval drops to 10 ms and, without the 3-axis flag, a move is
                            // raised and no zoom.
                            if( (Math.Abs(state.X) > STOPMOVERANGE) || 
                                (Math.Abs(state.Y) > STOPMOVERANGE) || 
                                (Math.Abs(state.Z) > STOPZOOMRANGE)
                              )
                            {
                                m_tmrGetJoyStatus.Interval = PTZ_MOVING_INTERVER;

                                if ((m_nPtzCap & PTZ_CAP_TYPE.JOYST_MK_3AXIS) == PTZ_CAP_TYPE.JOYST_MK_3AXIS)
                                {
                                    if ((Math.Abs(state.X) > STOPMOVERANGE) || 
                                        (Math.Abs(state.Y) > STOPMOVERANGE) || 
                                        (Math.Abs(state.Z) > STOPZOOMRANGE))
                                    {
                                        // The zoom value is the raw Z reading, converted to float.
                                        Occur_PTZMode_3AxisMoveEvent(ptMovePos, state.Z);
                                    }
                                }
                                else
                                {
                                    // PTZ Move
                                    if ((Math.Abs(state.X) > STOPMOVERANGE) || 
                                        (Math.Abs(state.Y) > STOPMOVERANGE))
                                    {
                                        // Pan/tilt is suppressed while zoom is outside its dead
                                        // zone, so zoom wins when both are deflected.
                                        if (Math.Abs(state.Z) <= STOPZOOMRANGE)
                                        {
                                            Occur_PTZMode_MoveEvent(m_DiDevice, ptMovePos);
                                        }
                                    }

                                    // Zoom
                                    if (Math.Abs(state.Z) > STOPZOOMRANGE)
                                    {
                                        Occur_StickZoomEvent(m_DiDevice, state.Z);
                                    }
                                }

                                m_bJoystick_Moved = true;
                            }
                            else if (m_bJoystick_Moved)
                            {
                                m_tmrGetJoyStatus.Interval = STOP_INTERVER;

                                // The release point is the current raw position inside the dead
                                // zone, not an exact zero.
                                Point ptCenter = new Point(state.X, -state.Y);
                                Occur_UpEvent(m_DiDevice, ptCenter);
                                
                                m_bJoystick_Moved = false;
                            }
                        }
                        else if (!m_bPTZMode)
                        {
                            // No release event exists in screen mode; centering only restores the
                            // idle interval.
                            if ((Math.Abs(state.X) > STOPMOVERANGE) || (Math.Abs(state.Y) > STOPMOVERANGE))
                            {
                                m_tmrGetJoyStatus.Interval = SCREEN_MOVING_INTERVER;

                                if ((Math.Abs(state.X) > STOPMOVERANGE) || (Math.Abs(state.Y) > STOPMOVERANGE))
                                {
                                    Occur_ScreenMode_MoveEvent(m_DiDevice, ptJoyPos);
                                }

                                m_bJoystick_Moved = true;
                            }
                            else if (m_bJoystick_Moved)
                            {
                                m_tmrGetJoyStatus.Interval = STOP_INTERVER;
                                m_bJoystick_Moved = false;
                            }
                        }

                        byte[] vButton = state.GetButtons();
                        int nPushBtn = -1;

                        // The high bit (0x80) of each button byte marks it pressed. The scan keeps
                        // the highest pressed index, but stops early on the already-held button,
                        // so with buttons 2 and 5 down and 2 held, nothing changes.
                        for (int i = 0; i < vButton.Length; i++)
                        {
                            if ((vButton[i] & 0x80) != 0)
                            {
                                nPushBtn = i;

                                if (nPushBtn == m_nPushedButton)
                                {
                                    break;
                                }
                            }
                        }

                        // Moving directly from one held button to another raises only the down
                        // event for the new button.
                        if (nPushBtn >= 0 && (nPushBtn != m_nPushedButton))
                        {
                            Occur_StickBtnEvent(true, nPushBtn);
                            m_nPushedButton = nPushBtn;
                        }
                        else if (nPushBtn < 0 && m_nPushedButton >= 0)
                        {
                            Occur_StickBtnEvent(false, m_nPushedButton);
                            m_nPushedButton = nPushBtn;
                        }
                    }

                }
                catch (InputException ex)
                {
                    // The tick is abandoned after logging; the next tick tries again.
                    Trace.WriteLine("[EXCEPTION] Joystick Event Failec !! " + ex.Message + " / 위치 : " + ex.StackTrace);
                    return;
                }
            }
        }

        #endregion

        // PTZ Control Enable Flag
        public void Active_Joystic(bool bActivate, PTZ_CAP_TYPE nPtzCap)
        {
            // Button events are still raised while this is false; only PTZ handling depends on it.
            m_bPTZCtrlEnable = bActivate;
            m_nPtzCap = nPtzCap;

            if (!bActivate)
            {
                // Reset Control Values
                m_nPushedButton = -1;
            }
        }

        public void Reset_Joystick_Sync()
        {
            if (m_DiDevice == null)
                return;

            lock (m_DiDevice)
            {
                // A zero position goes through SyncMove, and the point it returns is sent as the
                // release, which stops any movement in progress.
                Point ptCenter = new Point(0, 0);
                Occur_StickSyncMove(ptCenter, out ptCenter);
                Occur_UpEvent(m_DiDevice, ptCenter);
                m_bJoystick_Moved = false;
            }
        }

        public bool bPTZMode
        {
            get { return m_bPTZMode; }
            set
            {
                m_bPTZMode = value;

                if (!m_bPTZMode)
                {
                    // Leaving PTZ mode stops the camera first, so it does not keep moving while
                    // the stick steps the screen.
                    Reset_Joystick_Sync();
                }

                m_tmrGetJoyStatus.Interval = STOP_INTERVER;
            }
        }
        #region EventHandler Functions

        public void Occur_ScreenMode_MoveEvent(object Sender, Point e)
        {
            if (StickScreenMove == null)
                return;

            // Y wins only when its magnitude is strictly larger, so (20, 20) gives RIGHT and (0,
            // 0) raises nothing. The event sender is always the device field, whatever Sender is
            // passed.
            if (e.Y > 0 && (Math.Abs(e.Y) > Math.Abs(e.X)))
            {
                StickScreenMove(m_DiDevice, PTZ_ACTION.UP);
            }
            else if (e.Y < 0 && (Math.Abs(e.Y) > Math.Abs(e.X)))
            {
                StickScreenMove(m_DiDevice, PTZ_ACTION.DOWN);

            }
            else if (e.X > 0)
            {
                StickScreenMove(m_DiDevice, PTZ_ACTION.RIGHT);
            }
            else if (e.X < 0)
            {
                StickScreenMove(m_DiDevice, PTZ_ACTION.LEFT);
            }
        }

        public void Occur_PTZMode_MoveEvent(object Sender, Point e)
        {
            // Sender.GetType() throws on a null Sender; otherwise both branches raise StickMove
            // the same way.
            if (Sender.GetType() == typeof(Device))
            {
                if (StickMove != null)
                {
                    this.StickMove(Sender, e);
                }
            }
            else
            {
                if (StickMove != null)
                    this.StickMove(Sender, e);
            }
        }

        public void Occur_PTZMode_3AxisMoveEvent(Point ptXY, float fZoom)
        {
            if (Stick3AxisMove != null)
            {
                this.Stick3AxisMove(ptXY, fZoom);
            }
        }

        public void Occur_UpEvent(object Sender, Point e)
        {
            if (StickUP != null)
                this.StickUP(Sender, e);
        }

        public void Occur_StickSyncMove(Point e, out Point pOut)
        {
            if (SyncMove != null)
                SyncMove(e, out pOut);
            else
                pOut = new Point(0,0);
        }

        public void Occur_StickZoomEvent(object Sender, float e)
        {
            if (this.StickZoom != null)
                StickZoom(Sender, e);
        }

        public void Occur_StickBtnEvent(bool bDown, int nBtnIndex)
        {
            if (bDown)
            {
                if (StickBtnDown != null)
                    StickBtnDown(nBtnIndex);
            }
            else
            {
                if (StickBtnUp != null)
                    StickBtnUp(nBtnIndex);
            }
        }
        #endregion
    }
}
