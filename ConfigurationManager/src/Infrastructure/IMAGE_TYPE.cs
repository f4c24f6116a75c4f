namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// The icon a message box shows.
    /// </summary>
    public enum IMAGE_TYPE
    {
        NONE,
        INFO_ICON,
        WARNING_ICON,
        QUESTION_ICON,
    }
}
