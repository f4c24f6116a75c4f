using System;
using System.Configuration;

namespace CommonLib
{
    /// <summary>
    /// Fixed values shared by the product.
    /// </summary>
    public static partial class DEF_VALUE
    {
        /// <summary>
        /// The DDNS directory server, read from the setting DDNS_URL of the program's .config file;
        /// without it the directory is looked for on this machine.
        /// </summary>
        public static readonly string DDNS_URL = ConfigurationManager.AppSettings["DDNS_URL"] ?? "127.0.0.1";

        /// <summary>
        /// The system's own entry: a unit or user that belongs to no federated site.
        /// </summary>
        public static readonly Guid LOCAL_SYSTEM_GUID = Guid.Empty;

        /// <summary>
        /// The site table of the whole system (the master copy the user groups' tables are cut from).
        /// </summary>
        public static readonly Guid DEFAULT_SITE_UID = new Guid("00000000-0000-0000-0000-000000000001");

        /// <summary>
        /// The most viewer windows the client shows at once.
        /// </summary>
        public const int MAX_SHOW_VIEWER_CNT = 4;

        /// <summary>
        /// The server's SSL certificate, beside the program.
        /// </summary>
        public const string CERTIFICATION_FILENAME = "server.crt";
    }
}
