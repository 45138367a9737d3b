namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Type operacji na grupie
    /// </summary>
    public enum GroupOperationType
    {
        /// <summary>
        /// Add is 0, so an unset operation type reads as Add.
        /// </summary>
        Add,
        Change
    }

}
