using CommonLib;
using CommonLib.IManager;

namespace DllDataMan
{
    /// <summary>
    /// The client's data manager. The system manager hands it the requests for stored data (its DAT port);
    /// it passes them on to the database behind its own DATABASE port.
    /// </summary>
    public class DataMan : RelayMan
    {
        /// <summary>
        /// Where the management server is not there, its stand-in in this process (the program's
        /// start sets it): each new DataMan's DATABASE port is joined to it.
        /// </summary>
        public static BaseMan s_Server;

        public DataMan()
            : base(MAN_TYPE.DAT, MAN_TYPE.DATABASE)
        {
            if (s_Server != null)
                s_Server.AcceptInput(GetInput(MAN_TYPE.DATABASE));
        }
    }
}
