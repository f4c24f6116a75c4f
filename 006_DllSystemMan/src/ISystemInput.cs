/*
 * Receives the responses, events and media sent to the system manager and passes each one to the
 * owning form manager. When a response arrives off the UI thread, it is queued through
 * SystemMan.PushMessage instead. Image-save progress responses are the exception: they are always
 * handled on the calling thread.
 */
using CommonLib;
using System.Windows.Forms;
using CommonLib.IManager;

namespace DllSystemMan
{
    public class ISystemInput : IManInput
    {
        public ISystemInput(BaseFormMan baseMan, MAN_TYPE nDestManType)
        {
            m_nManType = MAN_TYPE.SYSTEM_MAN;
            m_nDestManType = nDestManType;
            m_BaseMan = baseMan;
        }
        public override int OnResponse(RequestObj ResObj)
        {
            if (ResObj.m_nCommand == REQ_TYPE.IMAGE_SAVE && ResObj.m_nSubCommand == SUB_REQ_TYPE.PROGRESS )
            {
                return m_BaseMan.OnResponse(ResObj);
            }
            // This cast requires m_BaseMan to be a SystemMan. On the queued path the method
            // returns 0 before the response has been handled.
            if (((SystemMan)m_BaseMan).InvokeRequired)
            {
                ((SystemMan)m_BaseMan).PushMessage( ResObj);
                return 0;
            }
            else
            {
                return m_BaseMan.OnResponse(ResObj);
            }
        }

        public override int OnEvent(EventObj EvtObj)
        {
            return m_BaseMan.OnEvent(EvtObj);
        }

        public override int OnMedia(MediaObj MedObj)
        {
            return m_BaseMan.OnMedia(MedObj);
        }
    }
}
