/*
 * A ListView that pages its items. The full collection assigned through the hiding ItemsSource
 * property is kept aside, and only the current page's slice goes to the base ItemsSource. Changes
 * to PageNo and RowsOnPage trigger ShowSubPage, which enumerates the source, copies the page's
 * rows into an ArrayList and sets IsFirst and IsLast on the Navigation object. The NextPage,
 * PreviousPage and FirstPage commands only change PageNo and are enabled from those flags. The
 * context menu is hidden while no row is selected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PrivaTia.WPF.CustomListView
{
    public class ExtendedListView : ListView
    {
        public static readonly DependencyProperty PageNoProperty;
        public static readonly DependencyProperty RowsOnPageProperty;
        public static readonly DependencyProperty NavigationProperty;

        /// <summary>
        /// PageNo starts at 0 and RowsOnPage at 12; the NavigationOption created here is a default
        /// shared by all instances, which the constructor replaces with one of its own.
        /// </summary>
        static ExtendedListView()
        {
            PageNoProperty = DependencyProperty.Register("PageNo",
                typeof(uint), typeof(ExtendedListView),
                new FrameworkPropertyMetadata(
                    (uint)0,
                    new PropertyChangedCallback(OnPageNoChanged)));
            RowsOnPageProperty = DependencyProperty.Register("RowsOnPage",
                typeof(uint), typeof(ExtendedListView),
                new FrameworkPropertyMetadata(
                    (uint)12,
                    new PropertyChangedCallback(OnRowOnPageChanged)));
            NavigationProperty = DependencyProperty.Register("Navigation",
                typeof(NavigationOption), typeof(ExtendedListView),
                new FrameworkPropertyMetadata(
                    new NavigationOption(),
                    new PropertyChangedCallback(OnNavigationChanged)));
        }
        /// <summary>
        /// ShowSubPage returns 0 when the requested page has no rows; writing that back raises this
        /// callback again for page 0, while writing back an unchanged value raises nothing.
        /// </summary>
        private static void OnPageNoChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ExtendedListView clusteredListView = (ExtendedListView)sender;

            uint requiredPageNo = clusteredListView.ShowSubPage((uint)e.NewValue);

            clusteredListView.PageNo = requiredPageNo;
        }
        /// <summary>
        /// Page 0 is shown explicitly before PageNo is reset, because resetting a PageNo that is
        /// already 0 raises no change and would leave the old slice on screen.
        /// </summary>
        private static void OnRowOnPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedListView clusteredListView = (ExtendedListView)d;
            clusteredListView.ShowSubPage(0);
            clusteredListView.ResetPageView();
        }
        private static void OnNavigationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ExtendedListView clusteredListView = (ExtendedListView)d;
            clusteredListView.Navigation = (NavigationOption)e.NewValue;
        }

        public ExtendedListView()
        {
            // Direct items are cleared because WPF refuses a base ItemsSource while Items has
            // content of its own.
            this.Items.Clear();
            this.Navigation = new NavigationOption();
            // The CanExecute handlers of the three paging commands read the Navigation flags.
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.NextPage, CommandNext_Executed, CommmandNext_CanExecute));
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.PreviousPage, CommandPrevious_Executed, CommandPrevious_CanExecute));
            this.CommandBindings.Add(new CommandBinding(NavigationCommands.FirstPage, CommandFirst_Executed, CommandFirst_CanExecute));

            this.SelectionChanged +=new SelectionChangedEventHandler(ExtendedListView_SelectionChanged);
        }

        void ExtendedListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ManageContextMenu();
        }
        #region Properties
        public uint PageNo
        {
            set
            {
                SetValue(PageNoProperty, value);
            }
            get
            {
                return (uint)GetValue(PageNoProperty);
            }
        }
        public uint RowsOnPage
        {
            set
            {
                SetValue(RowsOnPageProperty, value);
            }
            get
            {
                return (uint)GetValue(RowsOnPageProperty);
            }
        }
        public NavigationOption Navigation
        {
            set
            {
                SetValue(NavigationProperty, value);
            }
            get
            {
                return (NavigationOption)GetValue(NavigationProperty);
            }
        }

        /// <summary>
        /// Hides ListView.ItemsSource: the setter stores the full collection and shows page 0, and
        /// the getter returns the full collection, not the rows on screen; code holding the control
        /// as a ListView or ItemsControl reaches the base property instead.
        /// </summary>
        public new IEnumerable ItemsSource
        {
            set
            {
                // The base source is null before the first slice, so any directly added items are
                // removed first.
                if (base.ItemsSource == null)
                {
                    Items.Clear();
                }

                this.CompleteItemsSource = value;

                ShowSubPage(0);

                // The order matters: the slice is built before PageNo is reset, since resetting an
                // already-zero PageNo raises no callback.
                ResetPageView();

                // The Navigation flags raise no change events, so WPF is asked here to re-query
                // CanExecute of the paging commands.
                CommandManager.InvalidateRequerySuggested();
            }
            get
            {
                return this.CompleteItemsSource;
            }
        }
        #endregion
        #region Private methods

        private IEnumerable CompleteItemsSource;

        private void ResetPageView()
        {
            this.PageNo = 0;
        }

        /// <summary>
        /// Returns the page actually shown: requiredNo when it holds at least one row, otherwise 0
        /// with an empty base source.
        /// </summary>
        private uint ShowSubPage(uint requiredNo)
        {
            uint pageNumber = requiredNo;

            bool items_added = false;
            if (this.CompleteItemsSource != null)
            {
                bool first = true;
                bool last = true;

                ArrayList items = new ArrayList();

                // Example: 12 rows per page and page 2 give startIndex 24 and endIndex 36, so rows
                // 24 to 35 are copied.
                uint startIndex = requiredNo * (uint)GetValue(RowsOnPageProperty);
                uint endIndex = startIndex + (uint)GetValue(RowsOnPageProperty);

                IEnumerator enu = CompleteItemsSource.GetEnumerator();
                bool moveNextent = false;
                // MoveNext runs before the index test, so one element past the page is probed and
                // moveNextent ends true only if a further row exists: with 36 rows, page 2 ends
                // with IsLast true; with 37 rows it is false.
                for (uint index = 0; (moveNextent = enu.MoveNext()) && (index < endIndex); index++)
                {
                    if (index >= startIndex)
                    {
                        items.Add(enu.Current);
                        items_added = true;
                    }
                }

                // Only a page with rows replaces the base source; first is true only on page 0.
                if (items_added == true)
                {
                    base.ItemsSource = items;

                    pageNumber = requiredNo;
                    last = moveNextent ? false : true;
                    first = (requiredNo == 0) ? true : false;
                }

                Navigation.IsLast = last;
                Navigation.IsFirst = first;
            }

            // Also reached when no source is set; the list is emptied and both flags set, which
            // disables every paging command.
            if (items_added == false)
            {
                pageNumber = 0;
                base.ItemsSource = null;

                Navigation.IsFirst = true;
                Navigation.IsLast = true;
            }

            // Replacing the base source can change the selection, so the context menu's visibility
            // is checked again.
            ManageContextMenu();

            return pageNumber;
        }

        /// <summary>
        /// The menu stays attached but is hidden while SelectedIndex is -1, meaning nothing is
        /// selected.
        /// </summary>
        private void ManageContextMenu()
        {
            if (this.ContextMenu != null)
            {
                this.ContextMenu.Visibility = this.SelectedIndex != -1 ? Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion
        #region commands

        private void CommandNext_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.PageNo++;
        }

        /// <summary>
        /// Next is enabled only while IsLast is false, which ShowSubPage sets only when a row
        /// exists beyond the current page.
        /// </summary>
        private void CommmandNext_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;
            if (Navigation != null)
            {
                canExecute = Navigation.IsLast ? false : true;
            }

            e.CanExecute = canExecute;
        }

        private void CommandPrevious_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.PageNo--;
        }

        /// <summary>
        /// Previous is enabled only while IsFirst is false, which ShowSubPage sets only for a shown
        /// page above 0, so this command never decrements the unsigned PageNo from 0.
        /// </summary>
        private void CommandPrevious_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;
            if (Navigation != null)
            {
                canExecute = Navigation.IsFirst ? false : true;
            }
            e.CanExecute = canExecute;
        }

        private void CommandFirst_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.PageNo = 0;
        }

        /// <summary>
        /// First uses the same test as Previous: it is enabled on every page except page 0.
        /// </summary>
        private void CommandFirst_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;
            if (Navigation != null)
            {
                canExecute = Navigation.IsFirst ? false : true;
            }
            e.CanExecute = canExecute;
        }

        #endregion
    }
}
