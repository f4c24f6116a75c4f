using System;

namespace CommonLib
{
    /// <summary>
    /// Helpers shared by every program of the product.
    /// </summary>
    public static partial class CommUtil
    {
        static MODEL_TYPE m_nModelType;
        static string m_strServiceName = string.Empty;

        /// <summary>
        /// The program sets which model it is once at start; the checks that depend on it read it back.
        /// </summary>
        public static void SetModelType(MODEL_TYPE nModelType)
        {
            m_nModelType = nModelType;
        }

        public static MODEL_TYPE GetModelType()
        {
            return m_nModelType;
        }

        /// <summary>
        /// The name of the service this process runs as, set once at its start.
        /// </summary>
        public static void SetServiceName(string strServiceName)
        {
            m_strServiceName = strServiceName;
        }

        /// <summary>
        /// The process's request sequence, shared with the managers on the bus.
        /// </summary>
        public static uint GetNextSeqID()
        {
            return IManager.ManRouter.GetNextSeqID();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static uint ConvertDateTimeToTimeT(DateTime time)
        {
            return (uint)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// A device's object id as text: two hex digits a byte.
        /// </summary>
        public static void ConvertbyteOIDTostrOID(ref string strOID, byte[] btOID)
        {
            strOID = BitConverter.ToString(btOID).Replace("-", "");
        }

        public static void ConvertstrOIDTbyteOID(ref byte[] btOID, string strOID)
        {
            btOID = new byte[strOID.Length / 2];
            for (int i = 0; i < btOID.Length; i++)
                btOID[i] = Convert.ToByte(strOID.Substring(i * 2, 2), 16);
        }
    }
}
