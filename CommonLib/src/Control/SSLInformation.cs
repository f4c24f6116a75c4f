/*
 * Carries a certificate name, its expiry date as text and an option number; Copy returns a shallow
 * clone.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class SSLInformation : BaseCommand
    {
        public string m_strCertificationName = "";
        public string m_strExpireDate = "";
        public uint m_nOption;

        public SSLInformation Copy()
        {
            return (SSLInformation)this.MemberwiseClone();
        }
    }
}
