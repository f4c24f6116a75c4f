/*
 * Holds the result of one DDNS lookup. The bool constructor records a failure before any reply
 * exists. The string constructor parses "KEY: value" lines and sets IsSuccess only for a 200 OK
 * reply. The n-prefixed getters turn the port strings into numbers.
 */
using System;

namespace CommonLib
{
    public sealed class DalbeRexInfo
    {
        public string Header { get; private set; }
        public string Address { get; private set; }
        public string Location { get; private set; }
        public string Description { get; private set; }
        public string SystemPort { get; private set; }
        /// <summary>
        /// Returns 0 when SystemPort is null, because Convert.ToInt32 maps null to 0, or when it is
        /// not a number. For example, "8000" gives 8000.
        /// </summary>
        public int nSystemPort
        {
            get
            {
                try
                {
                    return Convert.ToInt32(SystemPort);
                }
                catch
                {
                    return 0;
                }
            }
        }
        public string WebPort { get; private set; }
        public int nWebPort
        {
            get
            {
                try
                {
                    return Convert.ToInt32(WebPort);
                }
                catch
                {
                    return 0;
                }
            }
        }
        
        public bool IsSuccess { get; private set; }
        public bool IsGetDdns { get; private set; }

        /// <summary>
        /// False means the DDNS name did not resolve. True means it resolved but no reply was
        /// parsed.
        /// </summary>
        public DalbeRexInfo(bool _IsGetDdns)
        {
            IsGetDdns = _IsGetDdns;
            IsSuccess = false;
        }

        public DalbeRexInfo(string strData)
        {
            IsGetDdns = true;
            IsSuccess = false;
            // This check runs first, so an unknown ID leaves every field empty. A reply with
            // neither status line leaves them all null.
            if (strData.Contains("BMSP/0.3 400 No ID Exist"))
            {
                Header = "BMSP/0.3 400 No ID Exist";
                Address = "";
                Location = "";
                Description = "";
                SystemPort = "";
                WebPort = "";
                IsSuccess = false;
                return;
            }
            if (strData.Contains("BMSP/0.3 200 OK"))
            {
                // Dropping carriage returns lets lines split on newline alone. Each line takes the
                // first key it contains, in this order, minus its "KEY: " prefix, so "STREAM_PORT:
                // 8000" sets SystemPort to "8000".
                strData = strData.Replace("\r", "");
                foreach (var p in strData.Split('\n'))
                {
                    if (p.Contains("BMSP"))
                    {
                        Header = p;
                    }
                    else if (p.Contains("IP:"))
                    {
                        Address = p.Replace("IP: ", "");
                    }
                    else if (p.Contains("LOCATION:"))
                    {
                        Location = p.Replace("LOCATION: ", "");
                    }
                    else if (p.Contains("DESCRIPTION:"))
                    {
                        Description = p.Replace("DESCRIPTION: ", "");
                    }
                    else if (p.Contains("STREAM_PORT:"))
                    {
                        SystemPort = p.Replace("STREAM_PORT: ", "");
                    }
                    else if (p.Contains("WEB_PORT:"))
                    {
                        WebPort = p.Replace("WEB_PORT: ", "");
                    }
                }
                // This is set whichever keys appeared, so missing ones stay null and their numeric
                // getters return 0.
                IsSuccess = true;
            }
        }
    }
}
