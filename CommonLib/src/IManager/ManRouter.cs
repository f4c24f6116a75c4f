using System.Collections.Generic;
using System.Threading;
using LogLib;

namespace CommonLib.IManager
{
    /// <summary>
    /// The ports and sinks of one manager and the routing over them; BaseMan and BaseFormMan each
    /// hold one. The lists are locked, as managers call each other from several threads.
    /// </summary>
    internal class ManRouter
    {
        private static int s_nSeqID;
        private readonly List<IManInput> m_lstInput = new List<IManInput>();
        private readonly List<IManInputSink> m_lstInputSink = new List<IManInputSink>();

        public static uint GetNextSeqID()
        {
            return (uint)Interlocked.Increment(ref s_nSeqID);
        }

        public void AddInput(IManInput Input)
        {
            lock (m_lstInput) m_lstInput.Add(Input);
        }

        public IManInput GetInput(MAN_TYPE nDestManType)
        {
            lock (m_lstInput) return m_lstInput.Find(x => x.DestManType == nDestManType);
        }

        public List<IManInput> GetInputList()
        {
            lock (m_lstInput) return new List<IManInput>(m_lstInput);
        }

        public void ClearInput()
        {
            lock (m_lstInput) m_lstInput.Clear();
        }

        public void AddInputSink(IManInputSink Sink)
        {
            lock (m_lstInputSink) m_lstInputSink.Add(Sink);
        }

        public IManInputSink GetInputSink(MAN_TYPE nManType)
        {
            lock (m_lstInputSink) return m_lstInputSink.Find(x => x.DestManType == nManType);
        }

        public List<IManInputSink> GetInputSinkList()
        {
            lock (m_lstInputSink) return new List<IManInputSink>(m_lstInputSink);
        }

        public void DeleteInputSink(MAN_TYPE nManType)
        {
            lock (m_lstInputSink) m_lstInputSink.RemoveAll(x => x.DestManType == nManType);
        }

        public void ClearInputSink()
        {
            lock (m_lstInputSink) m_lstInputSink.Clear();
        }

        /// <summary>
        /// Gives Man (of type nManType) a plain sink for the port and joins the port to it.
        /// </summary>
        public int AcceptInput(IBaseMan Man, MAN_TYPE nManType, IManInput Input)
        {
            IManInputSink Sink = new IManInputSink { m_nManType = nManType, m_nDestManType = Input.ManType, m_BaseMan = Man };
            AddInputSink(Sink);
            return Sink.AcceptInput(Input);
        }

        /// <summary>
        /// Sends the request through the port towards nDestManType, after pushing the sender's type
        /// (nManType) on its requestor stack. -1, and a log line, when no joined port leads there.
        /// </summary>
        public int RequestEx(ref RequestObj ReqObj, MAN_TYPE nDestManType, MAN_TYPE nManType)
        {
            IManInput Input = GetInput(nDestManType);
            if (Input == null || Input.Request == null)
            {
                LogManager.OutputDebugString(LogManager.ERROR, null, string.Format("RequestEx : CMD({0}/{1}) SEQ({2}) FROM({3}) DEST MAN({4}) - NO INPUT, SKIP COMMAND",
                    ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, nManType, nDestManType));
                return -1;
            }
            ReqObj.PushRequestor(nManType);
            return Input.Request(ref ReqObj);
        }

        /// <summary>
        /// Sends the answer back to the last requestor, popped from the stack: 1 when the stack is
        /// empty (the answer is home), -1 when no sink leads to that requestor.
        /// </summary>
        public int OnResponseEx(RequestObj ResObj)
        {
            MAN_TYPE nSrcManType = MAN_TYPE.NONE;
            if (ResObj.PopRequestor(ref nSrcManType) < 0)
                return 1;
            IManInputSink Sink = GetInputSink(nSrcManType);
            return Sink == null ? -1 : Sink.OnResponse(ResObj);
        }

        /// <summary>
        /// Sends the event to every joined manager, or (a list given) to those of the listed types.
        /// </summary>
        public int OnEventEx(EventObj EvtObj, List<MAN_TYPE> lstManType)
        {
            foreach (IManInputSink Sink in GetInputSinkList())
            {
                if (lstManType == null || lstManType.Contains(Sink.DestManType))
                    Sink.OnEvent(EvtObj);
            }
            return 0;
        }
    }
}
