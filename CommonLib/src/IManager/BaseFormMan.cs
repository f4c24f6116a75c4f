using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonLib.IManager
{
    /// <summary>
    /// A manager that is a form, so that its work runs on its own UI thread: answers pushed from
    /// other threads (PushMessage) run there, in order. Routing is that of BaseMan.
    /// </summary>
    public class BaseFormMan : Form, IBaseMan
    {
        public MAN_TYPE m_nManType;
        public SERVICE_STATUS m_nStatus;
        private readonly ManRouter m_Router = new ManRouter();
        private bool m_bMsgThread;

        public MAN_TYPE ManType
        {
            get { return m_nManType; }
        }

        public virtual int StartService()
        {
            return 0;
        }

        public virtual int StopService()
        {
            return 0;
        }

        /// <summary>
        /// Joins a peer's port to this manager through a plain sink.
        /// </summary>
        public virtual int AcceptInput(IManInput Input)
        {
            return m_Router.AcceptInput(this, m_nManType, Input);
        }

        public virtual int Request(ref RequestObj ReqObj)
        {
            return 0;
        }

        public virtual int OnResponse(RequestObj ResObj)
        {
            return 0;
        }

        public virtual int OnEvent(EventObj EvtObj)
        {
            return 0;
        }

        public virtual int OnMedia(MediaObj MedObj)
        {
            return 0;
        }

        public virtual int RequestEx(ref RequestObj ReqObj, MAN_TYPE nDestManType)
        {
            return m_Router.RequestEx(ref ReqObj, nDestManType, m_nManType);
        }

        public virtual int OnResponseEx(RequestObj ResObj)
        {
            return m_Router.OnResponseEx(ResObj);
        }

        public int OnEventEx(EventObj EvtObj)
        {
            return m_Router.OnEventEx(EvtObj, null);
        }

        public int OnEventEx(EventObj EvtObj, List<MAN_TYPE> lstManType)
        {
            return m_Router.OnEventEx(EvtObj, lstManType);
        }

        public void AddInput(IManInput Input)
        {
            m_Router.AddInput(Input);
        }

        public IManInput GetInput(MAN_TYPE nDestManType)
        {
            return m_Router.GetInput(nDestManType);
        }

        public List<IManInput> GetInputList()
        {
            return m_Router.GetInputList();
        }

        public void ClearInput()
        {
            m_Router.ClearInput();
        }

        public void AddInputSink(IManInputSink Sink)
        {
            m_Router.AddInputSink(Sink);
        }

        public IManInputSink GetInputSink(MAN_TYPE nManType)
        {
            return m_Router.GetInputSink(nManType);
        }

        public List<IManInputSink> GetInputSinkList()
        {
            return m_Router.GetInputSinkList();
        }

        public void DeleteInputSink(MAN_TYPE nManType)
        {
            m_Router.DeleteInputSink(nManType);
        }

        public void ClearInputSink()
        {
            m_Router.ClearInputSink();
        }

        public uint GetNextSeqID()
        {
            return ManRouter.GetNextSeqID();
        }

        /// <summary>
        /// The form's message thread is its UI thread: from here on pushed answers run there.
        /// </summary>
        public void StartMsgThread()
        {
            m_bMsgThread = true;
        }

        /// <summary>
        /// Queues the answer for OnResponse on the UI thread (the form's handle must exist); dropped
        /// while the message thread is stopped.
        /// </summary>
        public void PushMessage(RequestObj ResObj)
        {
            if (m_bMsgThread)
                BeginInvoke(new DeleOnResponse(OnResponse), ResObj);
        }

        public void StopMsgThread()
        {
            m_bMsgThread = false;
        }
    }
}
