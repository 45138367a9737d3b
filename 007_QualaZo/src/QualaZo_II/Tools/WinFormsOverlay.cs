using System;
using System.Windows;
using System.Windows.Forms.Integration;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// A Windows Forms control hosted in a borderless window laid over a WPF element of another
    /// window, following the element's place and size. A hosted Windows Forms control always
    /// draws over WPF content, so the call and browser windows keep it in a window of its own.
    /// </summary>
    public abstract class WinFormsOverlay : Window
    {
        private FrameworkElement placementTarget;
        private Window targetWindow;

        protected WinFormsOverlay(FrameworkElement placementTarget, System.Windows.Forms.Control child)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Content = new WindowsFormsHost { Child = child };
            SetPlacementTarget(placementTarget);
        }

        /// <summary>
        /// Moves the overlay onto another element; the previous one is no longer followed.
        /// </summary>
        public void SetPlacementTarget(FrameworkElement target)
        {
            UnloadTarget();
            placementTarget = target;
            targetWindow = GetWindow(target);
            target.SizeChanged += PlacementTarget_SizeChanged;
            if (targetWindow != null)
            {
                targetWindow.LocationChanged += TargetWindow_LocationChanged;
                if (targetWindow.IsLoaded)
                {
                    Owner = targetWindow;
                }
            }
            OnSizeLocationChanged();
        }

        /// <summary>
        /// Stops following the element.
        /// </summary>
        public void UnloadTarget()
        {
            if (placementTarget != null)
            {
                placementTarget.SizeChanged -= PlacementTarget_SizeChanged;
                placementTarget = null;
            }
            if (targetWindow != null)
            {
                targetWindow.LocationChanged -= TargetWindow_LocationChanged;
                targetWindow = null;
            }
        }

        /// <summary>
        /// Lays the overlay over the element's current screen rectangle; nothing happens while
        /// the element is not on screen.
        /// </summary>
        public void OnSizeLocationChanged()
        {
            PresentationSource source = placementTarget != null ? PresentationSource.FromVisual(placementTarget) : null;
            if (source == null || source.CompositionTarget == null)
            {
                return;
            }
            Point topLeft = source.CompositionTarget.TransformFromDevice.Transform(placementTarget.PointToScreen(new Point(0, 0)));
            Point bottomRight = source.CompositionTarget.TransformFromDevice.Transform(
                placementTarget.PointToScreen(new Point(placementTarget.ActualWidth, placementTarget.ActualHeight)));
            Left = topLeft.X;
            Top = topLeft.Y;
            Width = Math.Max(0, bottomRight.X - topLeft.X);
            Height = Math.Max(0, bottomRight.Y - topLeft.Y);
        }

        private void PlacementTarget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnSizeLocationChanged();
        }

        private void TargetWindow_LocationChanged(object sender, EventArgs e)
        {
            OnSizeLocationChanged();
        }
    }
}
