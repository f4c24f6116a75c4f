// Stand-in for the HASP licence dongle library (Aladdin.HASP) and the dongle behind it.
// This machine has no dongle: every login is refused with HaspNotFound, so no session ever opens,
// no feature is ever licensed and the callers' licence check stays in force. No key is made up.
using System;

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        HaspNotFound = 7,
    }

    public enum HaspFileId
    {
        ReadWrite,
    }

    /// <summary>
    /// Raised by the real library when its native part is damaged; kept for the callers' catch.
    /// </summary>
    public class DllBrokenException : Exception
    {
        public DllBrokenException(string strMessage)
            : base(strMessage)
        {
        }
    }

    /// <summary>
    /// A licensed feature of the dongle, by number.
    /// </summary>
    public class HaspFeature
    {
        private readonly int m_nFeatureId;

        private HaspFeature(int nFeatureId)
        {
            m_nFeatureId = nFeatureId;
        }

        public static HaspFeature FromFeature(int nFeature)
        {
            return new HaspFeature(nFeature);
        }

        public int FeatureId
        {
            get { return m_nFeatureId; }
        }
    }

    /// <summary>
    /// A file in the dongle's memory; without a dongle nothing can be read.
    /// </summary>
    public class HaspFile
    {
        public HaspStatus Read(byte[] btBuffer, int nOffset, int nCount)
        {
            return HaspStatus.HaspNotFound;
        }
    }

    /// <summary>
    /// A session on the dongle for one feature; it never opens, as there is no dongle.
    /// </summary>
    public class Hasp : IDisposable
    {
        /// <summary>
        /// The format asked of GetSessionInfo for the key's own description.
        /// </summary>
        public const string KeyInfo = "<haspformat format=\"keyinfo\"/>";

        public Hasp(HaspFeature feature)
        {
        }

        public HaspStatus Login(string strVendorCode)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Logout()
        {
            return HaspStatus.HaspNotFound;
        }

        public bool IsLoggedIn()
        {
            return false;
        }

        /// <summary>
        /// Leaves strInfo unchanged: there is no key to describe.
        /// </summary>
        public HaspStatus GetSessionInfo(string strFormat, ref string strInfo)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspFile GetFile(HaspFileId fileId)
        {
            return new HaspFile();
        }

        public void Dispose()
        {
        }
    }
}
