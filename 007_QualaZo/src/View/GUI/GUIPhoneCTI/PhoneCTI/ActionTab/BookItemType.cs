/*
 * Tells group entries apart from contact entries in a book.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public enum BookItemType
    {
        GROUP,
        CONTACT
    }
}
