using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    /// <summary>
    /// Moves the listed devices from their current media gateway to the new one.
    /// </summary>
    [Serializable]
    public class ChangeMediagatewayInfo : BaseCommand
    {
        // 기존 Mediagateway 정보가 들어있는 구조체
        [Serializable]
        public class DeviceInfo
        {
            public Guid m_OldMediagatewayUuid;  // 변경하고자 하는 Device가 연결되어 있는 Mediagateway Uuid
            public Guid m_DeviceUuid;           // 변경하고자 하는 Device Uuid
        }

        public Guid m_NewMediagatewayUuid;  // 새로 연결될 Mediagateway Uuid
        /// <summary>
        /// Each entry records the device and the gateway it is leaving.
        /// </summary>
        public List<DeviceInfo> ltDevice = new List<DeviceInfo>(); // 기존 Mediagateway 정보
        /// <summary>
        /// Shallow copy; the device list is shared.
        /// </summary>
        public ChangeMediagatewayInfo Copy()
        {
            return (ChangeMediagatewayInfo)this.MemberwiseClone();
        }
    }

}
