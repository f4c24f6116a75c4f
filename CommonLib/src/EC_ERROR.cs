namespace CommonLib
{
    /// <summary>
    /// Error codes the managers return as int and carry in an event's m_nParam.
    /// </summary>
    public static class EC_ERROR
    {
        public const int NOT_FOUND_AGENT = -1001;
        public const int INVALID_DATA_TYPE = -1002;
        public const int INVALID_REQUEST = -1003;
        /// <summary>
        /// A session could not be stopped for the event (m_nParam of a video-loss event).
        /// </summary>
        public const int FAIL_SESSION_STOP_EVENT = -1004;
    }
}
