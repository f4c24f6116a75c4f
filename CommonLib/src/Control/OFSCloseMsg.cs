/*
 * Carries three numeric IDs, for controller, converter and converter port; Copy clones them
 * member-wise.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class OFSCloseMsg : BaseCommand
    {
        public uint m_nControllerID;
        public uint m_nConverterID;
        public uint m_nConverterPort;

        public OFSCloseMsg Copy()
        {
            return (OFSCloseMsg)this.MemberwiseClone();
        }
    }
}
