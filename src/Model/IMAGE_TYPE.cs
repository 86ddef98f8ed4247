namespace ConfigurationManager
{
    public enum IMAGE_TYPE
    {
        NONE,
        INFO_ICON,
        WARNING_ICON,
        QUESTION_ICON,
        MSGIMG_WARNING
    }
}
