using CommonLib;
using CommonLib.IManager;

namespace DllMediaMan
{
    /// <summary>
    /// The client's media manager. The system manager hands it the media requests (its MED port); it
    /// passes them on to the media servers behind its own MAN_MEDIA_SVR port, and the answers and
    /// events go back the way they came.
    /// </summary>
    public class MediaMan : BaseMan
    {
        /// <summary>
        /// Where the recording servers are not there, their stand-in in this process (the program's
        /// start sets it): each new MediaMan's MAN_MEDIA_SVR port is joined to it.
        /// </summary>
        public static BaseMan s_Server;

        public MediaMan()
        {
            m_nManType = MAN_TYPE.MED;
            AddInput(new IManInput { m_nManType = MAN_TYPE.MED, m_nDestManType = MAN_TYPE.MAN_MEDIA_SVR, m_BaseMan = this });
            if (s_Server != null)
                s_Server.AcceptInput(GetInput(MAN_TYPE.MAN_MEDIA_SVR));
        }

        public override int StartService()
        {
            m_nStatus = SERVICE_STATUS.START;
            return 0;
        }

        public override int StopService()
        {
            m_nStatus = SERVICE_STATUS.STOP;
            return 0;
        }

        public override int Request(ref RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, MAN_TYPE.MAN_MEDIA_SVR);
        }

        public override int OnResponse(RequestObj ResObj)
        {
            return OnResponseEx(ResObj);
        }

        public override int OnEvent(EventObj EvtObj)
        {
            return OnEventEx(EvtObj);
        }

        /// <summary>
        /// Stops and lets go of every port and sink.
        /// </summary>
        public void Release()
        {
            StopService();
            ClearInput();
            ClearInputSink();
        }
    }
}
