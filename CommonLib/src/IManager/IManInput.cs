namespace CommonLib.IManager
{
    /// <summary>
    /// An output port of a manager (m_BaseMan, of type m_nManType) towards one manager type
    /// (m_nDestManType). Request is empty until a manager of that type accepts the port
    /// (AcceptInput); it then reaches that manager's sink. Answers, events and media come back
    /// through OnResponse, OnEvent and OnMedia to the owner.
    /// </summary>
    public class IManInput
    {
        public MAN_TYPE m_nManType;
        public MAN_TYPE m_nDestManType;
        public IBaseMan m_BaseMan;
        public DeleRequest Request;

        public MAN_TYPE ManType
        {
            get { return m_nManType; }
        }

        public MAN_TYPE DestManType
        {
            get { return m_nDestManType; }
        }

        public virtual int OnResponse(RequestObj ResObj)
        {
            return m_BaseMan.OnResponse(ResObj);
        }

        public virtual int OnEvent(EventObj EvtObj)
        {
            return m_BaseMan.OnEvent(EvtObj);
        }

        public virtual int OnMedia(MediaObj MedObj)
        {
            return m_BaseMan.OnMedia(MedObj);
        }
    }
}
