/*
 * A UserControl that wraps an ExtendedListView named viewList and exposes its items, view,
 * selection and SelectionChanged event. The ItemsSource and View dependency properties pass each
 * new value on to the inner list from their change callbacks, so bindings set on this control
 * reach the paged list. The read-only SelectedItem property mirrors the inner list's SelectedItem.
 * It is updated through a DependencyPropertyDescriptor value-changed handler that stays registered
 * while the control is loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections;

namespace PrivaTia.WPF.CustomListView
{
    /// <summary>
    /// Interaction logic for PageableGridView.xaml
    /// </summary>
    public partial class PageableGridView : UserControl
    {
        /// <summary>
        /// Handlers attach directly to the inner list, so the sender they receive is that list, not
        /// this control.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            add
            {
                this.viewList.SelectionChanged += value;
            }
            remove
            {
                this.viewList.SelectionChanged -= value;
            }
        }

        public static readonly DependencyProperty ItemsSourceProperty;
        public static readonly DependencyProperty ViewProperty;
        //Selected Item
        private static DependencyPropertyKey SelectedItemPropertyPropertyKey = DependencyProperty.RegisterReadOnly(
            "SelectedItem", typeof(Object), typeof(PageableGridView), new PropertyMetadata());

        public static DependencyProperty SelectedItemProperty = SelectedItemPropertyPropertyKey.DependencyProperty;

        static PageableGridView()
        {
            ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
                typeof(IEnumerable), typeof(PageableGridView),
                new FrameworkPropertyMetadata(null, OnItemsSourceChanged));
            ViewProperty = DependencyProperty.Register("View",
                typeof(ViewBase), typeof(PageableGridView),
                new PropertyMetadata(null, OnViewChanged)); 
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {//Wenn ein neuer Quelle gesetzt wurde muss diese Zuweisung an ExListView weitergeleitet werden da sonst sich nicht aktualisiert.
            PageableGridView PGV = (PageableGridView)d;
            // The property already holds this value, so assigning it again raises no further
            // callback.
            PGV.ItemsSource = (IEnumerable)e.NewValue;
            PGV.ExListView.ItemsSource = (IEnumerable)e.NewValue;
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageableGridView PGV = (PageableGridView)d;
            PGV.View = (ViewBase)e.NewValue;
            PGV.ExListView.View = (ViewBase)e.NewValue;
        }

        /// <summary>
        /// Constructor. 
        /// </summary>
        public PageableGridView()
        {
            InitializeComponent();
            // The handler is added here and again on Loaded after a removal, so it is never
            // registered twice; Unloaded removes it so the descriptor no longer keeps a reference
            // to this control.
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(
                ListView.SelectedItemProperty, typeof(ExtendedListView));
            dpd.AddValueChanged(this.viewList, OnSelectecItemChanged);
            this.Loaded += (s, e) =>
            {
                dpd.RemoveValueChanged(this.viewList, OnSelectecItemChanged);
                dpd.AddValueChanged(this.viewList, OnSelectecItemChanged);
                // The selection is copied on load because it may have changed while the handler
                // was detached.
                SetSelectedItem(viewList.SelectedItem);
            };
            this.Unloaded += (s, e) => dpd.RemoveValueChanged(this.viewList, OnSelectecItemChanged);
        }
        #region Propeties
        /// <summary>
        /// Gets the list view.
        /// </summary>
        protected ExtendedListView ExListView
        {
            get
            {
                return this.viewList;
            }
        }

        /// <summary>
        /// Gets or sets the list items.
        /// </summary>
        /// <value>The list items.</value>
        public IEnumerable ItemsSource
        {
            get
            {
                // ExListView is typed as ExtendedListView, so this returns its full collection
                // rather than the rows shown; ItemsSourceProperty itself is not read here.
                return this.ExListView.ItemsSource;
            }
            set
            {
                this.SetValue(PageableGridView.ItemsSourceProperty, value);

            }
        }

        public ViewBase View
        {
            get
            {
                return (ViewBase)GetValue(PageableGridView.ViewProperty);
            }
            set
            {
                SetValue(PageableGridView.ViewProperty, value);
            }
        }

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public object SelectedItem
        {
            get
            {
                return GetValue(PageableGridView.SelectedItemProperty);
            }
        }
        #endregion
        /// <summary>
        /// Sets the seled item.
        /// </summary>
        /// <param name="value">The value.</param>
        private void SetSelectedItem(object value)
        {
            SetValue(PageableGridView.SelectedItemPropertyPropertyKey, value);
        }

        /// <summary>
        /// Runs on every change of the inner list's SelectedItem, including a change to null.
        /// </summary>
        private void OnSelectecItemChanged(Object sender, EventArgs e)
        {
            SetSelectedItem(viewList.SelectedItem);
        }
    }
}
