using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// One number of a contact as offered in a call or SMS menu: the number, its kind, its place
    /// in the contact's list and the contact's name.
    /// </summary>
    public class PhoneItem
    {
        public string Number { get; set; }
        public ContactPhoneType PhoneType { get; set; }
        public int Index { get; set; }
        public string ContactComment { get; set; }
    }
}
