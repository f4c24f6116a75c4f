/*
 * Command holding a device time; it is untagged, so filtered JSON omits it.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class DeviceInfo : BaseCommand
    {
        public DateTime                 m_tDeviceTime;
    }
}
