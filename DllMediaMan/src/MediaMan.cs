using CommonLib;
using CommonLib.IManager;

namespace DllMediaMan
{
    /// <summary>
    /// The client's media manager. The system manager hands it the media requests (its MED port); it
    /// passes them on to the media servers behind its own MAN_MEDIA_SVR port.
    /// </summary>
    public class MediaMan : RelayMan
    {
        /// <summary>
        /// Where the recording servers are not there, their stand-in in this process (the program's
        /// start sets it): each new MediaMan's MAN_MEDIA_SVR port is joined to it.
        /// </summary>
        public static BaseMan s_Server;

        public MediaMan()
            : base(MAN_TYPE.MED, MAN_TYPE.MAN_MEDIA_SVR)
        {
            if (s_Server != null)
                s_Server.AcceptInput(GetInput(MAN_TYPE.MAN_MEDIA_SVR));
        }
    }
}
