/*
 * Codes three tray notification kinds as 0, 1 and 2.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public enum ETrayNotificationType
    {
        USER_INFO = 0,
        NEW_MESSAGE = 1,
        CALL_HISTORY = 2
    }
}
