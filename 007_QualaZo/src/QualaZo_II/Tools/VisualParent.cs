using System.Windows;
using System.Windows.Media;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Finds the nearest ancestor of a type, for converters and handlers given an item of a list.
    /// </summary>
    internal static class VisualParent
    {
        /// <summary>
        /// Walks up the visual tree, and through the logical parent where the visual tree ends
        /// (the content of a Popup leads to the Popup); null when no ancestor is a T.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child;
            while (parent != null)
            {
                parent = (parent is Visual ? VisualTreeHelper.GetParent(parent) : null) ?? LogicalTreeHelper.GetParent(parent);
                if (parent is T)
                {
                    return (T)parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Inside a control "VisualParent" names its own Visual.VisualParent property, so
        /// VisualParent.FindParent&lt;T&gt;(child) lands here: the same search, from child.
        /// </summary>
        public static T FindParent<T>(this DependencyObject visualParent, DependencyObject child) where T : DependencyObject
        {
            return FindParent<T>(child);
        }
    }
}
