using System.Collections.Generic;

namespace CommonLib
{
    /// <summary>
    /// The licence capabilities in force in this process. Only a licence check that succeeded sets
    /// one; nothing is active until then.
    /// </summary>
    public static class LicenseHandler
    {
        static LICENSE_FEATURE_ID m_nFeatureID;
        static readonly HashSet<LICENSE_CAP> m_setCap = new HashSet<LICENSE_CAP>();

        public static void SetLicense(LICENSE_FEATURE_ID nFeatureID, LICENSE_CAP nCap)
        {
            lock (m_setCap)
            {
                m_nFeatureID = nFeatureID;
                m_setCap.Add(nCap);
            }
        }

        public static void ClearLicense(LICENSE_FEATURE_ID nFeatureID, LICENSE_CAP nCap)
        {
            lock (m_setCap)
            {
                m_setCap.Remove(nCap);
            }
        }

        /// <summary>
        /// The product the licence in force is for.
        /// </summary>
        public static LICENSE_FEATURE_ID GetLicenseFeatureID()
        {
            lock (m_setCap)
            {
                return m_nFeatureID;
            }
        }

        public static bool CheckActivation(LICENSE_CAP nCap)
        {
            lock (m_setCap)
            {
                return m_setCap.Contains(nCap);
            }
        }
    }

    /// <summary>
    /// What a media gateway allows its transcoder: the output profile asked for and the machine's
    /// CPU and memory ceilings.
    /// </summary>
    public class TranscoderOutParameter
    {
        public TRANSCODER_PROFILE_TYPE m_ProfileType = TRANSCODER_PROFILE_TYPE.UNKNOWN;
        public bool m_bEnable = false;
        public int m_nMaxCpuUsage = 0;
        public int m_nMaxMemoryUsage = 0;
    }
}
