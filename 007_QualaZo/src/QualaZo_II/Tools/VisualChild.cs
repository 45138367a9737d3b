/*
 * Helpers that search the WPF visual tree downward by name or type, and the logical tree upward
 * for an ancestor type. The downward searches are depth-first. Each child is checked before its
 * own descendants, then the search moves to the next sibling in index order.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace QualaZo.QualaZo_II.Tools
{
    internal static class VisualChild
    {
        /// <summary>
        /// Returns the first element, depth-first, whose Name equals name. If that element is not a
        /// T, the result is null and the search ends there, even if a later element would match.
        /// </summary>
        public static T FindVisualChildByName<T>(this DependencyObject parent, string name) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                string controlName = child.GetValue(FrameworkElement.NameProperty) as string;
               
                if (controlName == name)
                {
                    return child as T; 
                }

                T result = FindVisualChildByName<T>(child, name);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Lazy iterator: nothing is walked until it is enumerated, and a null parent yields
        /// nothing. Matches come in pre-order, so a T nested inside another T comes after it.
        /// </summary>
        public static IEnumerable<T> FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChild<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }      

        /// <summary>
        /// Returns the first T found depth-first and does not look inside a match.
        /// </summary>
        public static T FindVisualChildOfType<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else 
                {
                    T childOfChild = FindVisualChildOfType<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }                    
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the logical tree, not the visual one, and returns the nearest ancestor that is a
        /// T. It returns null once a parent is missing or is not a FrameworkElement.
        /// </summary>
        public static T FindParent<T>(FrameworkElement element) where T : FrameworkElement
        {
            FrameworkElement frameworkElement = LogicalTreeHelper.GetParent(element) as FrameworkElement;

            while (frameworkElement != null)
            {
                T control = frameworkElement as T;
                if (control != null)
                {
                    return control;
                }
                return FindParent<T>(frameworkElement);
            }

            return null;
        }
    }
}
