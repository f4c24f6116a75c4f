/*
 * Carries a camera's numeric ID, UUID and a status code; Copy gives a member-wise clone of these
 * value fields.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class CamCTRLChangedMsg : BaseCommand
    {
        public ulong m_nCamUID;
        public Guid m_CamUuid;
        public ushort m_nStatus;

        public CamCTRLChangedMsg Copy()
        {
            return (CamCTRLChangedMsg)this.MemberwiseClone();
        }
    }
}
