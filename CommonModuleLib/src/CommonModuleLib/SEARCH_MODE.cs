namespace CommonModuleLib
{
    /// <summary>
    /// Values are fixed explicitly from 0 to 8, so reordering members keeps their numbers.
    /// </summary>
    public enum SEARCH_MODE
    {
        BASIC = 0x00,
        SMART = 0x01,
        FOLDER = 0x02,
        POS = 0x03,
        VIDEO_SUMMARY = 0x04,
        MOTION = 0x05,
        HEATMAP = 0x06,
        ONLINE = 0x07,
        SEARCHMODE_EX = 0x08
    }
}
