using CommonLib;
using CommonLib.IManager;

namespace DllTSMan
{
    /// <summary>
    /// The client's transaction-server manager. The system manager hands it the requests for
    /// transaction servers (its TSM port); it passes them on to the servers behind its own
    /// TRANSACTION_MAN port.
    /// </summary>
    public class TSMan : RelayMan
    {
        public TSMan()
            : base(MAN_TYPE.TSM, MAN_TYPE.TRANSACTION_MAN)
        {
        }
    }
}
