/*
 * Holds registration data. RegInfo keeps a DeviceID list, pairing a numeric device ID with a UUID
 * and an install path, and a Vendor list with per-device vendor, name, address and setup strings.
 * All three classes derive from BaseObj rather than BaseCommand.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class RegInfo : BaseObj
    {
        public List<DeviceID> m_lstDeviceID = new List<DeviceID>();	//!< DeviceID List
        public List<Vendor> m_lstVendor = new List<Vendor>();		//!< Vendor List	
    }

    [Serializable]
    public class DeviceID : BaseObj
    {
        public int m_nDeviceID;		//!< DeviceID
        public Guid m_DeviceUuid;		//!< DeviceUuid
        public string m_strSPPath = "";		//!< SP 설치경로
    }

    [Serializable]
    public class Vendor : BaseObj
    {
        /// <summary>
        /// Vendor and DeviceID both carry m_nDeviceID; no code here checks that the values match
        /// between the two lists.
        /// </summary>
        public int m_nDeviceID;							//!< DeviceID
        public int m_nUpdate;							//!< 업데이트 여부
        public Guid m_ComponentUuid;						//!< Component Uuid

        public string m_strVendorName = "";				//!< 벤더명
        public string m_strDeviceName = "";				//!< 단말기명      
        public string m_strAddressType = "";				//!< 인증타입
        public string m_strIP = "";						//!< IP
        public string m_strURL = "";						//!< URL;
        public string m_strQuavilorDDNS = "";				//!< DDNS
        public string m_striPOLiSDDNS = "";				//!< 아이폴리스DDNS
        public string m_strSetup = "";					//!< 설치방식
    }
}
