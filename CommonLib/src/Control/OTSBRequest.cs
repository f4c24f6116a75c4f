/*
 * Carries a session ID, a response type, an XML data string (initially empty) and a list of
 * SBStatusList entries.
 */
using System;
using System.Collections.Generic;


namespace CommonLib.Control
{
    [Serializable]
    public class OTSBRequest : BaseCommand
    {
        public uint m_nSessionID;
        public int m_nResType;
        public string m_strDataXml = "";
        public List<SBStatusList> m_SBStatusList = new List<SBStatusList>();

        ~OTSBRequest()
        {
           
        }
    }
}
