namespace GUI.SSM.Common
{
    /// <summary>
    /// Sub requests of the management server's SSM extension (REQ_TYPE.TL_EXT_SSM), sent as
    /// numbers in SUB_REQ_TYPE.
    /// </summary>
    public enum SUB_REQ_TYPE
    {
        TL_GET_SSL_OPTION = 1,
    }
}
