/*
 * Choice of which history entries to show: all, phone or message.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public enum EHistoryDisplayFilter
    {
        All,
        Phone,
        Message
    }
}
