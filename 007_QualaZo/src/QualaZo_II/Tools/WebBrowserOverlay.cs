using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// The Windows Forms WebBrowser laid over a WPF element (the call window's message log, the
    /// browser window's page).
    /// </summary>
    public class WebBrowserOverlay : WinFormsOverlay
    {
        private const int FEATURE_DISABLE_NAVIGATION_SOUNDS = 21;
        private const int SET_FEATURE_ON_PROCESS = 2;

        private static bool isWebClickEnabled = true;

        [DllImport("urlmon.dll")]
        private static extern int CoInternetSetFeatureEnabled(int featureEntry, int flags, bool enable);

        public WebBrowserOverlay(FrameworkElement placementTarget)
            : this(placementTarget, new System.Windows.Forms.WebBrowser())
        {
        }

        private WebBrowserOverlay(FrameworkElement placementTarget, System.Windows.Forms.WebBrowser webBrowser)
            : base(placementTarget, webBrowser)
        {
            WebBrowser = webBrowser;
        }

        public System.Windows.Forms.WebBrowser WebBrowser { get; private set; }

        /// <summary>
        /// Whether the browsers of this process play the click sound when they navigate; the
        /// windows turn it off while they load a page of their own.
        /// </summary>
        public static bool IsWebClickEnabled
        {
            get { return isWebClickEnabled; }
            set
            {
                isWebClickEnabled = value;
                try
                {
                    CoInternetSetFeatureEnabled(FEATURE_DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, !value);
                }
                catch (DllNotFoundException)
                {
                    // No Internet Explorer settings library off Windows: there is no sound to turn off.
                }
            }
        }
    }
}
