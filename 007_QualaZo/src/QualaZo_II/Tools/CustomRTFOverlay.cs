using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// A CustomRTF editor laid over a WPF element of the call window.
    /// </summary>
    public class CustomRTFOverlay : WinFormsOverlay
    {
        public CustomRTFOverlay(FrameworkElement placementTarget)
            : this(placementTarget, new CustomRTF())
        {
        }

        private CustomRTFOverlay(FrameworkElement placementTarget, CustomRTF child)
            : base(placementTarget, child)
        {
            CustomRTFChild = child;
        }

        public CustomRTF CustomRTFChild { get; private set; }
    }
}
