using System;

namespace CommonLib
{
    /// <summary>
    /// Helpers shared by every program of the product.
    /// </summary>
    public static partial class CommUtil
    {
        static MODEL_TYPE m_nModelType;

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
