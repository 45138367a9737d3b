/*
 * Codes contact number filters from INT_NUMBERS at 0 to ALL_NUMBERS at 3.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public enum EContactsFilter
    {
        INT_NUMBERS  = 0,
        MOBILE_NUMBERS = 1,
        LANDLINE_NUMBERS  = 2,
        ALL_NUMBERS = 3
    }
}
