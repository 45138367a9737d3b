using QualaZo.View.GUI.GuiDefault.AppSettings;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.AppSettings
{
    /// <summary>
    /// Settings window of the PhoneCTI GUI: the settings form (phone number, PIN, find server)
    /// with the two members the settings controller reads.
    /// </summary>
    public class AppSettings : FormAppSettings
    {
        /// <summary>
        /// The logged-in user, kept for the controller; the form shows none of its data.
        /// </summary>
        public AppUser AppUser { get; set; }

        /// <summary>
        /// The form has no Connect button (Save stores the values and the controller reconnects
        /// when they changed), so a Connect click is never pending.
        /// </summary>
        public bool ConnectButtonClicked
        {
            get { return false; }
        }
    }
}
