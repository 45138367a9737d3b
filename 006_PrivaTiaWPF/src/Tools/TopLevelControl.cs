using System.Windows;
using System.Windows.Media;

namespace PrivaTia.WPF.Tools
{
    /// <summary>
    /// Finds the top level container of an element (usually its window), so that handlers hooked
    /// there see the routed events of every element inside it.
    /// </summary>
    public static class TopLevelControl
    {
        /// <summary>
        /// Climbs the logical parents, and the visual ones where an element has no logical parent
        /// (items generated from a source), up to the last UIElement.
        /// </summary>
        public static DependencyObject Get(FrameworkElement element)
        {
            DependencyObject top = element;
            DependencyObject current = element;
            while (current != null)
            {
                if (current is UIElement)
                    top = current;
                DependencyObject parent = LogicalTreeHelper.GetParent(current);
                if (parent == null && current is Visual)
                    parent = VisualTreeHelper.GetParent(current);
                current = parent;
            }
            return top;
        }
    }
}
