/*
 * Creates one GUIPhoneCTIDefault on the first GetGui call and returns that same instance on every
 * later call.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;

namespace QualaZo.View.ViewApi.PhoneCTI
{
    class GUIPhoneCTIFactory
    {
        static IGUIPhone guiDefault = null;
        public static IGUIPhone GetGui()
        {
            if (guiDefault == null)
            {
                guiDefault = new GUIPhoneCTIDefault();
            }
            return guiDefault;
        }
    }

    
}
