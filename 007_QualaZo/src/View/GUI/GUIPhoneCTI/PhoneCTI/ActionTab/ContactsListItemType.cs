namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Type of element in contacts list tree
    /// </summary>
    public enum ContactsListItemType
    {
        /// <summary>
        /// GROUP 0 and CONTACT 1 match BookItemType, but the two are separate types and need an
        /// explicit cast to convert.
        /// </summary>
        GROUP,
        CONTACT,
        OTHER_CONTACTS_GROUP
    }
}
