using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace CommonLib.IManager
{
    /// <summary>
    /// A manager on the bus. It reaches other managers only through its ports (AddInput, one per
    /// destination type) and is reached through the sinks it keeps for the ports joined to it
    /// (AcceptInput). Answers queued with PushMessage run on its own message thread.
    /// </summary>
    public class BaseMan : IBaseMan
    {
        public MAN_TYPE m_nManType;
        public SERVICE_STATUS m_nStatus;
        private readonly ManRouter m_Router = new ManRouter();
        private BlockingCollection<RequestObj> m_queMsg;
        private Thread m_thMsg;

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

        /// <summary>
        /// Sends the request to the manager named in its m_DestMan.
        /// </summary>
        public int RequestEx(ref RequestObj ReqObj)
        {
            return RequestEx(ref ReqObj, ReqObj.m_DestMan);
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
        /// Starts the message thread, which hands each pushed answer to OnResponse, in order.
        /// </summary>
        public void StartMsgThread()
        {
            if (m_thMsg != null)
                return;
            BlockingCollection<RequestObj> queMsg = m_queMsg = new BlockingCollection<RequestObj>();
            m_thMsg = new Thread(() =>
            {
                foreach (RequestObj ResObj in queMsg.GetConsumingEnumerable())
                    OnResponse(ResObj);
            });
            m_thMsg.IsBackground = true;
            m_thMsg.Start();
        }

        /// <summary>
        /// Queues the answer for the message thread; dropped while the thread is stopped.
        /// </summary>
        public void PushMessage(RequestObj ResObj)
        {
            if (m_thMsg != null)
                m_queMsg.Add(ResObj);
        }

        /// <summary>
        /// Ends the message thread once the answers already pushed have run.
        /// </summary>
        public void StopMsgThread()
        {
            if (m_thMsg == null)
                return;
            m_queMsg.CompleteAdding();
            if (m_thMsg != Thread.CurrentThread)
                m_thMsg.Join();
            m_thMsg = null;
        }
    }
}
