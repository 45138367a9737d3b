/*
 * Attached properties that change how TreeViewItems expand and report whether anything is
 * expanded, with all state held in static members shared by every tree. EnableOneClickExp hooks
 * mouse handlers so that releasing the left button over an already selected item with children
 * toggles it, while its double-click is swallowed. EnableOneExpOnle puts items in a static list
 * hooked to Expanded, Collapsed and Unloaded; an unloaded item leaves the list and returns on its
 * next Loaded if the property is still true. ExpandAll walks that list, and expand and collapse
 * events raise IsAnyExpandedChanged with whether something is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public static class TreeExpandModifer
    {
        #region Expanded by one click

        #region Marker Property - EnableOneClickExp

        /// <summary>
        /// Defaults to false; the change callback below subscribes or unsubscribes the mouse
        /// handlers.
        /// </summary>
        public static readonly DependencyProperty EnableOneClickExpProperty =
            DependencyProperty.RegisterAttached("EnableOneClickExp",
                typeof(bool),
                typeof(TreeExpandModifer),
                new UIPropertyMetadata(false, OnEnableOneClickExpChanged));

        /// <summary>
        /// One delegate per handler is created once and used for both += and -=.
        /// </summary>
        private static MouseButtonEventHandler Item_MouseUpHandler =
            new MouseButtonEventHandler(Item_MouseUp);

        private static MouseButtonEventHandler Item_MouseDoubleClickHandler =
            new MouseButtonEventHandler(Item_MouseDoubleClick);

        public static bool GetEnableOneClickExp(TreeViewItem item)
        {
            return (bool)item.GetValue(EnableOneClickExpProperty);
        }

        public static void SetEnableOneClickExp(TreeViewItem item, bool value)
        {
            item.SetValue(EnableOneClickExpProperty, value);
        }

        private static void OnEnableOneClickExpChanged(DependencyObject depObj,
        DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem item = depObj as TreeViewItem;
            if (item == null)
                return;

            if (!(e.NewValue is bool))
                return;

            // WPF calls the change callback only when the value actually changes, so setting true
            // twice does not subscribe twice.
            if ((bool)e.NewValue)
            {
                item.MouseLeftButtonUp += Item_MouseUpHandler;
                item.PreviewMouseDoubleClick += Item_MouseDoubleClickHandler;
            }
            else
            {
                item.MouseLeftButtonUp -= Item_MouseUpHandler;
                item.PreviewMouseDoubleClick -= Item_MouseDoubleClickHandler;
            }
        }

        private static void Item_MouseUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            // Acting only on a selected item means the first click selects it and a later release
            // on it toggles expansion.
            if (item != null && item.HasItems && item.IsSelected)
            {
                if (!item.IsExpanded)
                {
                    item.IsExpanded = true;
                }
                else
                {
                    item.IsExpanded = false;
                }
            }
        }

        private static void Item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item != null && item.HasItems && item.IsSelected)
            {
                // Marking the preview double-click handled keeps the TreeViewItem's own
                // double-click toggle from running after the mouse-up toggle has already changed
                // IsExpanded.
                e.Handled = true;
            }
        }
        #endregion
        #endregion

        #region Expanded only one time vertical

        #region Marker Property - EnableOneExpOnle

        public static readonly DependencyProperty EnableOneExpOnleProperty =
            DependencyProperty.RegisterAttached("EnableOneExpOnle",
                typeof(bool),
                typeof(TreeExpandModifer),
                new UIPropertyMetadata(false, OnEnableOneExpOnleChanged));
        /// <summary>
        /// When true, Item_Expanded skips its per-item work but still raises IsAnyExpandedChanged.
        /// </summary>
        private static bool paused = false;
        /// <summary>
        /// Holds every loaded item whose EnableOneExpOnle is true; ExpandAll and Item_Collapsed
        /// iterate it.
        /// </summary>
        private static List<TreeViewItem> lInOneExpOnlyMode = new List<TreeViewItem>();

        private static RoutedEventHandler Item_UnloadedHandler =
            new RoutedEventHandler(Item_Unloaded);

        private static RoutedEventHandler Item_LoadedHandler =
            new RoutedEventHandler(Item_Loaded);

        private static RoutedEventHandler Item_ExpandedHandler =
            new RoutedEventHandler(Item_Expanded);

        private static RoutedEventHandler Item_CollapsedHandler =
            new RoutedEventHandler(Item_Collapsed);

        public static void Pause(bool pause)
        {
            paused = pause;
        }

        /// <summary>
        /// Expanding touches only closed items that have children, while collapsing touches any
        /// open item. Setting IsExpanded fires each item's Expanded or Collapsed handler, so
        /// listeners may get several notifications before the final one carrying expand.
        /// </summary>
        public static void ExpandAll(bool expand)
        {
            foreach (TreeViewItem item in lInOneExpOnlyMode)
            {
                if (expand)
                {
                    if (item.HasItems && !item.IsExpanded)
                    {
                        item.IsExpanded = true;
                    }
                }
                else
                {
                    if (item.IsExpanded)
                    {
                        item.IsExpanded = false;
                    }
                }
            }

            RiseIsAnyExp(expand);
        }

        public static bool GetEnableOneExpOnle(TreeViewItem item)
        {
            return (bool)item.GetValue(EnableOneExpOnleProperty);
        }

        public static void SetEnableOneExpOnle(TreeViewItem item, bool value)
        {
            item.SetValue(EnableOneExpOnleProperty, value);
        }

        private static void OnEnableOneExpOnleChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem item = depObj as TreeViewItem;
            if (item == null)
                return;

            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                AddToOneExpOnlyMode(item);
            else
                RemoveFromOneExpOnlyMode(item);

        }

        private static void AddToOneExpOnlyMode(TreeViewItem item)
        {
            // The Contains check keeps an item from being listed or subscribed twice.
            if (!lInOneExpOnlyMode.Contains(item))
            {
                lInOneExpOnlyMode.Add(item);
                item.Expanded += Item_ExpandedHandler;
                item.Collapsed += Item_CollapsedHandler;
                item.Unloaded += Item_UnloadedHandler;
            }
        }

        private static void RemoveFromOneExpOnlyMode(TreeViewItem item)
        {
            if (lInOneExpOnlyMode.Contains(item))
            {
                item.Collapsed -= Item_CollapsedHandler;
                item.Expanded -= Item_ExpandedHandler;
                item.Unloaded -= Item_UnloadedHandler;
                lInOneExpOnlyMode.Remove(item);
            }
        }

        /// <summary>
        /// Removing the Loaded handler before adding it keeps at most one subscription if the item
        /// unloads repeatedly.
        /// </summary>
        private static void Item_Unloaded(object sender, RoutedEventArgs e)
        {
            TreeViewItem origin = sender as TreeViewItem;
            if (origin != null)
            {
                RemoveFromOneExpOnlyMode(origin);
                origin.Loaded -= Item_LoadedHandler;
                origin.Loaded += Item_LoadedHandler;
            }
        }

        private static void Item_Loaded(object sender, RoutedEventArgs e)
        {
            TreeViewItem origin = sender as TreeViewItem;
            if (origin != null)
            {
                // The Loaded handler is one-shot: it unsubscribes itself and re-registers the item
                // only if the property is still true.
                origin.Loaded -= Item_LoadedHandler;
                if (GetEnableOneExpOnle(origin))
                    AddToOneExpOnlyMode(origin);
            }
        }

        private static void Item_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem origin = sender as TreeViewItem;
            if (origin != null && !paused)
            {
                List<TreeViewItem> toRemove = new List<TreeViewItem>();

                DependencyObject originParent = VisualTreeHelper.GetParent(origin);

                foreach (TreeViewItem item in toRemove)
                {
                    RemoveFromOneExpOnlyMode(item);
                }
            }

            // Runs on every Expanded event, including while paused or when sender is not a
            // TreeViewItem.
            RiseIsAnyExp(true);
        }

        private static void Item_Collapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;
            if (item != null)
            {
                bool someChildExpends = false;
                List<TreeViewItem> toRemove = new List<TreeViewItem>();

                DependencyObject itemParent = VisualTreeHelper.GetParent(item);
                
                // Looks for another registered item with the same visual parent that is still
                // open, has children and has been laid out. Example: with siblings A and B both
                // open, collapsing A finds B and raises true, and then collapsing B finds nothing
                // and raises false. The collapsed item itself no longer counts because its
                // IsExpanded is already false, and open items under other parents are not
                // considered.
                foreach (TreeViewItem itemInExpMode in lInOneExpOnlyMode)
                {
                    DependencyObject itemInExpModeParent = VisualTreeHelper.GetParent(itemInExpMode);

                    // ActualHeight above 1 leaves out items that take no space in the layout.
                    if(itemInExpMode.ActualHeight > 1 && itemInExpMode.IsExpanded && itemInExpMode.HasItems && Object.Equals(itemParent, itemInExpModeParent))
                    {
                        someChildExpends = true;
                        break;
                    }
                }

                if (someChildExpends)
                {
                    RiseIsAnyExp(true);
                }
                else
                {
                    RiseIsAnyExp(false);
                }
            }
        }

        private static void RiseIsAnyExp(bool isAny)
        {
            // The sender is null because the class is static; the payload is the isAny flag.
            if (IsAnyExpandedChanged != null)
                IsAnyExpandedChanged(null, new DataEventArgs<bool>(isAny));
        }

        /// <summary>
        /// Static event: a handler stays attached until it is removed explicitly.
        /// </summary>
        public static event EventHandler<DataEventArgs<bool>> IsAnyExpandedChanged;


        #endregion
        #endregion
    }
}
