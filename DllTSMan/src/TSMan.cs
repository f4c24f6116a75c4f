using CommonLib;
using CommonLib.IManager;

namespace DllTSMan
{
    /// <summary>
    /// The client's transaction-server manager. The system manager hands it the requests for
    /// transaction servers (its TSM port); it passes them on to the servers behind its own
    /// TRANSACTION_MAN port, and the answers and events go back the way they came.
    /// </summary>
    public class TSMan : BaseMan
    {
        public TSMan()
        {
            m_nManType = MAN_TYPE.TSM;
            AddInput(new IManInput { m_nManType = MAN_TYPE.TSM, m_nDestManType = MAN_TYPE.TRANSACTION_MAN, m_BaseMan = this });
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
            return RequestEx(ref ReqObj, MAN_TYPE.TRANSACTION_MAN);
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
