namespace DataManMS.Enumerations
{
    /// <summary>
    /// Command numbers of the recording-server protocol (MediaServerConfig.m_nMsCommand).
    /// VNPE_CMD_RECORD is 8: the record-setting family that the callers also write as the literal 8
    /// (camera profiles 0x38, system setting 0x3C, SSL 70/71).
    /// </summary>
    public enum VNPE_COMMAND_ID : uint
    {
        VNPE_CMD_RECORD = 8,
        VNPE_CMD_SOFTWARE = 9,
        VNPE_CMD_CONFIG_IMPORT = 10,
        VNPE_CMD_CONFIG_EXPORT = 11,
    }

    /// <summary>
    /// Sub command numbers of the recording-server protocol (MediaServerConfig.m_nMsSubCommand).
    /// A schedule reply carries the sub command of its request, MSCfgItemSel.CFG_ITEM_RECORD_SCHEDULE
    /// (1), so GetMediaServerSchedule has that number.
    /// </summary>
    public enum VNPE_SUB_COMMAND_ID : uint
    {
        GetMediaServerSchedule = 1,
        RecordSetting = 2,
        GetIpScanInfo = 3,
        InstallNetDevice = 4,
        VNPE_SUB_COMMAND_SEND_VIDEO_PROFILE_INFO = 5,
        VNPE_SUB_COMMAND_DASHERD_STATUS = 6,
    }
}
