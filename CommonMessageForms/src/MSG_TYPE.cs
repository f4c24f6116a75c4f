namespace CommonMessageForms
{
    /// <summary>
    /// The picture beside a message. The other names the screens use for the same picture are
    /// aliases.
    /// </summary>
    public enum MSG_IMAGE_TYPE
    {
        NONE,
        INFORMATION,
        WARNING_ERROR,
        Question,
        TYPE_BLANK = NONE,
        TYPE_ERROR = WARNING_ERROR,
        TYPE3 = Question,
        WARNING = WARNING_ERROR,
        WARNING_IMAGE = WARNING_ERROR,
        MSG_WARNING = WARNING_ERROR,
        MSG_ERROR = WARNING_ERROR,
        BT_WARNING = WARNING_ERROR,
        ALERT = WARNING_ERROR,
        ALERT_IMAGE = WARNING_ERROR,
    }

    /// <summary>
    /// The two buttons of a TwoBtnForm: Yes/No, OK/Cancel, or Open folder/Close. The other names
    /// the screens use are aliases.
    /// </summary>
    public enum MSG_FORM_TYPE
    {
        YES_NO,
        OK_CANCEL,
        OPENFOLDER,
        YESNO = YES_NO,
        MSG_USER_FORCE = YES_NO,
        NONE = OK_CANCEL,
        CENTER = OK_CANCEL,
    }
}
