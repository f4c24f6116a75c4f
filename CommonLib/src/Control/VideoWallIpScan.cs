/*
 * Holds video wall scan parameters: wait time, the wall's numeric ID, UUID and OID, two ports, an
 * IP install flag, and model and IP address strings.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class VideoWallIpScan : BaseCommand
    {
        /// <summary>
        /// Every field starts as zero, empty, false or Guid.Empty, never null.
        /// </summary>
        public int m_nScanWaitTime = 0;
        public uint m_nVideoWallUID = 0;
        public Guid m_VideoWallUuid = Guid.Empty;
        public string m_strVideoWallOID = "";
        public ushort m_nPort = 0;
        public ushort m_nControlPort = 0;
        public bool m_bIpInstall = false;


        public string m_strModelName = ""; 
        public string m_strIPAddress = ""; 
    }
}
