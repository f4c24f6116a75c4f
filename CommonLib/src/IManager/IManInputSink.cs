namespace CommonLib.IManager
{
    /// <summary>
    /// The peer's end of a joined port: a manager (m_BaseMan) keeps one sink per port it accepted,
    /// keyed by the port owner's type (m_nDestManType). Requests arriving through the port go to
    /// m_BaseMan; answers, events and media sent here go back to the port's owner (DestMan).
    /// </summary>
    public class IManInputSink
    {
        public MAN_TYPE m_nManType;
        public MAN_TYPE m_nDestManType;
        public IBaseMan m_BaseMan;
        private IManInput m_Input;

        public MAN_TYPE DestManType
        {
            get { return m_nDestManType; }
        }

        public IBaseMan DestMan
        {
            get { return m_Input == null ? null : m_Input.m_BaseMan; }
        }

        /// <summary>
        /// Joins the port to this sink: the port's requests now reach Request.
        /// </summary>
        public int AcceptInput(IManInput Input)
        {
            m_Input = Input;
            Input.Request = Request;
            return 0;
        }

        public virtual int Request(ref RequestObj ReqObj)
        {
            return m_BaseMan.Request(ref ReqObj);
        }

        public int OnResponse(RequestObj ResObj)
        {
            return m_Input.OnResponse(ResObj);
        }

        public int OnEvent(EventObj EvtObj)
        {
            return m_Input.OnEvent(EvtObj);
        }

        public int OnMedia(MediaObj MedObj)
        {
            return m_Input.OnMedia(MedObj);
        }
    }
}
