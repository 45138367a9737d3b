/*
 * Adds two attached properties that let XAML lay a Popup over any element: Content holds the Popup
 * and Show toggles it. When Show turns true, OnShowChanged calls AddPopup, which for a visible
 * element sizes the popup to the element's rendered size, centers it on the element and opens it
 * with a fade. When Show turns false, RemovePopup closes it. Content has to be set before Show
 * turns true on a visible element, or AddPopup throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace QualaZo.QualaZo_II.Tools
{
    class OverControlBox
    {
        public static readonly DependencyProperty ContentProperty =
                DependencyProperty.RegisterAttached("Content", typeof(Popup), typeof(OverControlBox),
                    new UIPropertyMetadata(null));

        public static Popup GetContent(FrameworkElement feItem)
        {
            return (Popup)feItem.GetValue(ContentProperty);
        }

        public static void SetContent(FrameworkElement feItem, Popup value)
        {
            feItem.SetValue(ContentProperty, value);
        }

        /// <summary>
        /// The callback runs only when the value actually changes, so setting true while already
        /// true does not reopen a popup, and an initial false does not call RemovePopup.
        /// </summary>
        public static readonly DependencyProperty ShowProperty =
                DependencyProperty.RegisterAttached("Show", typeof(bool), typeof(OverControlBox),
                    new UIPropertyMetadata(false, new PropertyChangedCallback(OnShowChanged)));

        public static bool GetShow(FrameworkElement feItem)
        {
            return (bool)feItem.GetValue(ShowProperty);
        }

        public static void SetShow(FrameworkElement feItem, bool value)
        {
            feItem.SetValue(ShowProperty, value);
        }

        private static void OnShowChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement feComponent = depObj as FrameworkElement;
            if (feComponent != null)
            {
                if (e.NewValue is bool)
                {
                    if ((bool)e.NewValue)
                    {
                        AddPopup(feComponent);
                    }
                    else
                    {
                        RemovePopup(feComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the attached popup centered over a visible item, sized to the item.
        /// </summary>
        private static void AddPopup(FrameworkElement item)
        {
            // A hidden element is skipped without error, so the popup stays closed while Show
            // stays true and will only open after Show goes false and then true again.
            if(item.IsVisible)
            {
                Popup pop = GetContent(item);
                if (pop != null)
                {
                    // These are the rendered sizes, so they are zero before the element's first
                    // layout pass.
                    double width = item.ActualWidth;
                    double height = item.ActualHeight;

                    pop.Width = width;
                    pop.Height = height;
                    pop.PlacementTarget = item;
                    pop.VerticalOffset = 0;
                    pop.HorizontalOffset = 0;
                    pop.Placement = PlacementMode.Center;
                    pop.PopupAnimation = PopupAnimation.Fade;
                    pop.IsOpen = true;
                }
                else
                {
                    throw new Exception("ContactControlDBCCommand.AddPopup: Activator not set");
                }
            }           
        }

        private static void RemovePopup(FrameworkElement item)
        {
            Popup pop = GetContent(item);
            // The PlacementTarget check stops a Popup shared by several elements from being closed
            // by an element it is no longer placed on.
            if (pop != null && pop.PlacementTarget == item)
            {
                pop.IsOpen = false;
            }
        }
    }
}
