namespace CommonLib.IManager
{
    /// <summary>
    /// A manager that stands between the system manager and one kind of server: the requests it is
    /// handed go on to the servers behind its own port, and the answers and events go back the way
    /// they came.
    /// </summary>
    public class RelayMan : BaseMan
    {
        protected MAN_TYPE m_nPeerType;

        public RelayMan(MAN_TYPE nManType, MAN_TYPE nPeerType)
        {
            m_nManType = nManType;
            m_nPeerType = nPeerType;
            AddInput(new IManInput { m_nManType = nManType, m_nDestManType = nPeerType, m_BaseMan = this });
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
            return RequestEx(ref ReqObj, m_nPeerType);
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
