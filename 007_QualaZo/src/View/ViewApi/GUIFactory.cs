/*
 * Creates the default GUI and the PhoneCTI GUI on first request and keeps each in a static field,
 * so later calls return the same instance.
 */
using QualaZo.View.GUI.GuiDefault;

namespace QualaZo.View.ViewApi
{
    class GUIFactory
    {
        private static IGUI guiDefault;
        private static IGUI guiPhoneCTI;

        public static IGUI GetGui()
        {
            if (guiDefault == null)
                guiDefault = new GuiDefault();
            return guiDefault;
        }

        public static IGUI GetPhoneCTI()
        {
            if (guiPhoneCTI == null)
                guiPhoneCTI = new QualaZo.View.GUI.GUIPhoneCTI.GuiPhoneCTI();
            return guiPhoneCTI;
        }
    }
}
