/*
 * Extends TabControl so its items stay sorted, by default ascending on Order_Pos, and are sorted
 * again whenever a NewTabItem raises Order_PosChanged. Setting SortDescription replaces the item
 * view's sorting with that single description, refreshes the view and restores the previous
 * selection. A mouse press becomes a GainingContactsControlSelectionEvent raised on the selected
 * NewTabItem, unless it came from the Special object, was already handled, or headers are hidden.
 * Both style and template come from NewTabControlStyle.xaml.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using PrivaTia.WPF.Tools.Decorators;
using System.ComponentModel;

namespace PrivaTia.WPF.Awizo
{
    public class NewTabControl : TabControl
    {
        public static readonly DependencyProperty SpecialProperty =
          DependencyProperty.Register("Special", typeof(object), typeof(NewTabControl),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public object Special
        {
            get { return GetValue(SpecialProperty) as object; }
            set { SetValue(SpecialProperty, value);  }
        }
        //---------------------------------------
        public static readonly DependencyProperty HeadersVisibilityProperty =
          DependencyProperty.Register("HeadersVisibility", typeof(Visibility), 
          typeof(NewTabControl),
             new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.AffectsRender));

        public Visibility HeadersVisibility
        {
            get { return (Visibility)GetValue(HeadersVisibilityProperty); }
            set { SetValue(HeadersVisibilityProperty, value); }
        }

        //---------------------------------------
        private Nullable<SortDescription> sortDescription = null;
        /// <summary>
        /// The setter sorts immediately; assigning null stores null but leaves the existing
        /// SortDescriptions in place, because SortingProcess does nothing without a value.
        /// </summary>
        public Nullable<SortDescription> SortDescription
        {
            get { return sortDescription; }
            set 
            { 
                sortDescription = value;
                SortingProcess();
            }
        }

        private void SortingProcess()
        {
            if (SortDescription.HasValue && SortDescription.HasValue)
            {
                // The selection is saved before the sort and assigned back afterwards, so the same
                // item stays selected after the items are reordered.
                object o = SelectedItem;
                // Clearing first keeps exactly one sort description, so repeated calls do not
                // stack duplicates.
                this.Items.SortDescriptions.Clear();
                this.Items.SortDescriptions.Add(SortDescription.Value);
                this.Items.Refresh();
                SelectedItem = o;
            }
        }
        //--------------------
        private void DoOnOrderPosChanged(object sender, RoutedEventArgs e)
        {
            SortingProcess();
            // Marked handled so Order_PosChanged stops bubbling once this control has sorted its
            // items.
            e.Handled = true;
        } 

        public NewTabControl()
        {
            try
            {

                //Define Resource file name        
                this.Resources.Source =
                    new Uri("PrivaTia.WPF;component/Awizo/Themes/NewTabControlStyle.xaml",
                    UriKind.RelativeOrAbsolute);

                //and apply style for this control
                this.Style = Resources["TabControlPlacementTop"] as Style;

                //and set default Tepmplate in Style ;-)
                this.Template = Resources["TabControlPlacementTopTemplate"] as ControlTemplate;
                // Passing true registers for handled MouseDown events too, so DoOnMouseDown is
                // called even after a child handled the press; it still returns early in that
                // case.
                this.AddHandler(MouseDownEvent, new RoutedEventHandler(DoOnMouseDown), true);

                this.AddHandler(NewTabItem.Order_PosChanged, new RoutedEventHandler(DoOnOrderPosChanged));

                // Assigned through the property, so the default sort is applied during
                // construction.
                SortDescription = new SortDescription("Order_Pos", ListSortDirection.Ascending);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        private void DoOnMouseDown(object sender, RoutedEventArgs e)
        {
            // For example, with HeadersVisibility set to Collapsed the press is ignored and no
            // selection event is raised.
            if ((Special == e.OriginalSource) || (e.Handled) || (HeadersVisibility != Visibility.Visible))
                return;

            NewTabItem nti = SelectedItem as NewTabItem;
            if (nti != null)
            {
                // The selected item is itself the event source, and the press is marked handled;
                // if SelectedItem is not a NewTabItem, nothing happens.
                nti.RaiseEvent(new RoutedEventArgs(SelectableControl.GainingContactsControlSelectionEvent, nti));
                e.Handled = true;
            }
         }
    }
}
