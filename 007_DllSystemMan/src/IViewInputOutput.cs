/*
 * Adapters that identify as SYSTEM_MAN2 and forward incoming responses, events and media, plus
 * outgoing requests, unchanged to a shared BaseMan.
 */
using CommonLib;
using CommonLib.IManager;

namespace DllSystemMan
{
	public class ISystemInput : IManInput
	{
		public ISystemInput(BaseMan baseMan, MAN_TYPE nDestManType)
		{
			m_nManType		= MAN_TYPE.SYSTEM_MAN2;
			m_nDestManType	= nDestManType;
			m_BaseMan		= baseMan;
		}

		/// <summary>
		/// Each handler returns BaseMan's result as is.
		/// </summary>
		public override int OnResponse(RequestObj ResObj)
		{
			return m_BaseMan.OnResponse(ResObj);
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

	public class IViewInputSink : IManInputSink
	{
		public IViewInputSink(BaseMan baseMan, MAN_TYPE nDestManType)
		{
			m_nManType		= MAN_TYPE.SYSTEM_MAN2;
			m_nDestManType	= nDestManType;
			m_BaseMan		= baseMan;
		}
		~IViewInputSink()
		{
		}

		/// <summary>
		/// ReqObj is passed by ref, so BaseMan's changes reach the caller.
		/// </summary>
		public override int Request(ref RequestObj ReqObj)
		{
			return m_BaseMan.Request(ref ReqObj);
		}
	}

}
