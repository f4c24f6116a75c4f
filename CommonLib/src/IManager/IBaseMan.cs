using System.Collections.Generic;

namespace CommonLib.IManager
{
    /// <summary>
    /// What the bus needs of a manager, be it a BaseMan or a BaseFormMan.
    /// </summary>
    public interface IBaseMan
    {
        int Request(ref RequestObj ReqObj);
        int OnResponse(RequestObj ResObj);
        int OnEvent(EventObj EvtObj);
        int OnMedia(MediaObj MedObj);
        int RequestEx(ref RequestObj ReqObj, MAN_TYPE nDestManType);
        int OnResponseEx(RequestObj ResObj);
        int OnEventEx(EventObj EvtObj);
        int OnEventEx(EventObj EvtObj, List<MAN_TYPE> lstManType);
        IManInputSink GetInputSink(MAN_TYPE nManType);
    }
}
