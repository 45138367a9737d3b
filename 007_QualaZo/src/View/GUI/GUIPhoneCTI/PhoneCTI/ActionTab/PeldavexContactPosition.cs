namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Position of a contact
    /// </summary>
    public class PeldavexContactPosition
    {

        /// <summary>
        /// The contact ID
        /// </summary>
        public int IdContact { get; set; }

        /// <summary>
        /// The X position
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// The Y position
        /// </summary>
        public int Y { get; set; }
    }
}
