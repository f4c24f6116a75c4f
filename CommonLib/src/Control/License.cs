/*
 * Lists license keys, one KeyInfo per key, each with server, product and license ID strings and an
 * activation flag.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class License : BaseCommand
    {
        public class KeyInfo
        {
            public string strSeverName;
            public string strProductName;
            public string strLicenseID;
            /// <summary>
            /// A new key reads as not activated until set.
            /// </summary>
            public bool bActivation = false;
        }

        /// <summary>
        /// Starts empty, never null, on construction.
        /// </summary>
        public List<KeyInfo> lstKeyInfo = new List<KeyInfo>();

        public License()
        {
        }
    }
}
