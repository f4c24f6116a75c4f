using System;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Checks the settings typed into the setup pages.
    /// </summary>
    public class SetupManager
    {
        /// <summary>
        /// A server address is an IPv4 address or a host name. nErr is 0 when it is good, 1 when
        /// it is empty and 2 when it is neither.
        /// </summary>
        public bool CheckServerAddress(string strAddress, ref int nErr)
        {
            if (string.IsNullOrEmpty(strAddress))
                nErr = 1;
            else if (CMCommUtil.IsValidIP(strAddress) || Uri.CheckHostName(strAddress) == UriHostNameType.Dns)
                nErr = 0;
            else
                nErr = 2;
            return nErr == 0;
        }
    }
}
