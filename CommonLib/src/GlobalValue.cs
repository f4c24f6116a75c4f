using System;

namespace CommonLib
{
    /// <summary>
    /// The identities of the running service, set once by its start.
    /// </summary>
    public static class GlobalValue
    {
        public static Guid MediaGatewayUuid = Guid.Empty;
        public static Guid ManagementServerUuid = Guid.Empty;
    }

    /// <summary>
    /// The keys of BaseUnit.m_lstTempParam.
    /// </summary>
    public static class TEMP_PARAM_KEY
    {
        public const string OID = "OID";
        public const string FORCED_CONNECT = "FORCED_CONNECT";
        public const string LICENSE_KEY = "LICENSE_KEY";
        public const string DELETE_REC_DATA = "DELETE_REC_DATA";
    }

    /// <summary>
    /// The result a handler returns when it succeeded.
    /// </summary>
    public static partial class ErrorCode
    {
        public const int OK = 0;
    }
}
