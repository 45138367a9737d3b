namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Type of element in group list tree
    /// </summary>
    public enum GroupsListItemType
    {
        /// <summary>
        /// GROUP is 0 and so is the default value; HEADER is 1.
        /// </summary>
        GROUP,
        HEADER
    }
}
