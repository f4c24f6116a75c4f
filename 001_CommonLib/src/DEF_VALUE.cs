using System;
using System.Configuration;

namespace CommonLib
{
    /// <summary>
    /// Fixed values shared by the product.
    /// </summary>
    public static class DEF_VALUE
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
        /// The server's SSL certificate, beside the program.
        /// </summary>
        public const string CERTIFICATION_FILENAME = "server.crt";
    }
}
