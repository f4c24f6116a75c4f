using System.Collections.Generic;
using System.Linq;

namespace CommonLib
{
    /// <summary>
    /// A request on the manager bus, and its response once answered. Each manager that sends it on
    /// pushes its own type on the requestor stack, so the answer finds its way back hop by hop.
    /// </summary>
    public partial class RequestObj
    {
        public REQ_TYPE m_nCommand;
        public SUB_REQ_TYPE m_nSubCommand;
        public int m_nParam;
        public RES_CODE m_nResCode;
        public uint m_nSeqID;
        public uint m_nSessID;
        public uint m_nScreenID;
        public MAN_TYPE m_nRdSrcMan;
        /// <summary>
        /// The destination of the one-argument BaseMan.RequestEx.
        /// </summary>
        public MAN_TYPE m_DestMan;
        public List<BaseObj> m_lstData = new List<BaseObj>();
        public Stack<MAN_TYPE> m_stkReqMan = new Stack<MAN_TYPE>();

        public RequestObj()
        {
        }

        public RequestObj(REQ_TYPE nCommand, SUB_REQ_TYPE nSubCommand = 0)
        {
            m_nCommand = nCommand;
            m_nSubCommand = nSubCommand;
        }

        /// <summary>
        /// The copy has its own data list (holding the same objects) and its own requestor stack.
        /// </summary>
        public RequestObj Copy()
        {
            RequestObj ReqObj = (RequestObj)MemberwiseClone();
            ReqObj.m_lstData = new List<BaseObj>(m_lstData);
            ReqObj.m_stkReqMan = new Stack<MAN_TYPE>(m_stkReqMan.Reverse());
            return ReqObj;
        }

        public void PushRequestor(MAN_TYPE nManType)
        {
            m_stkReqMan.Push(nManType);
        }

        /// <summary>
        /// Takes the last requestor off the stack; -1 when the stack is empty.
        /// </summary>
        public int PopRequestor(ref MAN_TYPE nManType)
        {
            if (m_stkReqMan.Count == 0)
                return -1;
            nManType = m_stkReqMan.Pop();
            return 0;
        }

        /// <summary>
        /// The last requestor, or NONE when the request started here.
        /// </summary>
        public MAN_TYPE PeekLastManType()
        {
            return m_stkReqMan.Count == 0 ? MAN_TYPE.NONE : m_stkReqMan.Peek();
        }
    }
}
