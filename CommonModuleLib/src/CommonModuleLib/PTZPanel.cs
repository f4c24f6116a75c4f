using System.Drawing;
using System.Windows.Forms;

namespace CommonModuleLib
{
    /// <summary>
    /// The PTZ panel around the on-screen ball: while the ball is held off centre, PtzMove gets its
    /// offset from the centre (Y up) as the pan/tilt direction and speed; releasing it gives (0, 0),
    /// the stop. Its joystick control moves the ball with the stick, the same way.
    /// </summary>
    public class PTZPanel : UserControl
    {
        public delegate void DelePtzMove(Point ptSpeed);

        public event DelePtzMove PtzMove;

        public PTZJoysticCtrl m_JoysticCtrl;
        public PtzBall m_PtzBall = new PtzBall();

        public PTZPanel()
        {
            Size = m_PtzBall.Size;
            Controls.Add(m_PtzBall);
            m_JoysticCtrl = new PTZJoysticCtrl();
            m_JoysticCtrl.SyncMove += m_PtzBall.Evt_JoysticCtrl_SyncMove;
            m_JoysticCtrl.StickMove += Occur_MoveEvent;
            m_JoysticCtrl.StickUP += Occur_UpEvent;
            m_PtzBall.SendParent(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_JoysticCtrl.Dispose();
            base.Dispose(disposing);
        }

        public void Occur_DownEvent(object sender, Point ptBall)
        {
            SendMove(ptBall);
        }

        public void Occur_MoveEvent(object sender, Point ptBall)
        {
            SendMove(ptBall);
        }

        public void Occur_UpEvent(object sender, Point ptBall)
        {
            SendMove(Point.Empty);
        }

        private void SendMove(Point ptSpeed)
        {
            if (PtzMove != null)
                PtzMove(ptSpeed);
        }
    }
}
