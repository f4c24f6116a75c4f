/*
 * Signatures of manager entry points; IManInputSink.AcceptInput stores its Request method in a
 * port's DeleRequest field.
 */
namespace CommonLib.IManager
{
    public delegate int DeleRequest(ref RequestObj ReqObj);
    public delegate int DeleOnResponse(RequestObj ResObj);
    public delegate int DeleOnEvent(EventObj EvtObj);
    public delegate int DeleOnMedia(MediaObj media);
}
