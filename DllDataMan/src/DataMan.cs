using CommonLib;
using CommonLib.IManager;

namespace DllDataMan
{
    /// <summary>
    /// The client's data manager. The system manager hands it the requests for stored data (its DAT port);
    /// it passes them on to the database behind its own DATABASE port, and the answers and events
    /// go back the way they came.
    /// </summary>
    public class DataMan : BaseMan
    {
        /// <summary>
        /// Where the management server are not there, their stand-in in this process (the program's
        /// start sets it): each new DataMan's DATABASE port is joined to it.
        /// </summary>
        public static BaseMan s_Server;

        public DataMan()
        {
            m_nManType = MAN_TYPE.DAT;
            AddInput(new IManInput { m_nManType = MAN_TYPE.DAT, m_nDestManType = MAN_TYPE.DATABASE, m_BaseMan = this });
            if (s_Server != null)
                s_Server.AcceptInput(GetInput(MAN_TYPE.DATABASE));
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
            return RequestEx(ref ReqObj, MAN_TYPE.DATABASE);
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
