namespace CommonLib
{
    /// <summary>
    /// Helpers shared by every program of the product.
    /// </summary>
    public static class CommUtil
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
    }
}
