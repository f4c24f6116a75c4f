namespace ConfigurationManager.Model
{
    /// <summary>
    /// A management server found by the discovery: its address, port and MAC (OID).
    /// </summary>
    public class AutoScanInfoModel
    {
        public AutoScanInfoModel(string strAddress, string strPort, string strOID)
        {
            Address = strAddress;
            Port = strPort;
            OID = strOID;
        }

        public string Address { get; private set; }
        public string Port { get; private set; }
        public string OID { get; private set; }
    }
}
