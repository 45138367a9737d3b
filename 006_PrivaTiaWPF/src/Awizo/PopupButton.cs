/*
 * Extends ComboBox with a Content property and a bubbling ItemSelected routed event. The event is
 * raised when the drop-down closes after a mouse press inside the template's PART_StackPanel. Only
 * presses made while the drop-down is open count, so closing it any other way raises nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrivaTia.WPF.Awizo
{
    public class PopupButton : ComboBox
    {
        private static readonly RoutedEvent ItemSelectedEvent;
        public static readonly DependencyProperty ContentProperty =
          DependencyProperty.Register("Content", typeof(object), typeof(PopupButton),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        private bool WasMouseDown = false;

        public PopupButton()
        {
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        private StackPanel PART_StackPanel = null;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain a StackPanel named PART_StackPanel; handledEventsToo is
            // true, so presses already handled by elements inside it still set the flag.
            PART_StackPanel = Template.FindName("PART_StackPanel", this) as StackPanel;
            this.DropDownClosed += new EventHandler(DoOnDropDownClosed);
            PART_StackPanel.AddHandler(MouseDownEvent, new MouseButtonEventHandler(DoOnMouseDown),true);
        }

       
        static PopupButton()
        {
            ItemSelectedEvent = EventManager.RegisterRoutedEvent("ItemSelected", RoutingStrategy.Bubble, 
                typeof(RoutedEventHandler), typeof(PopupButton));
        }
        public event RoutedEventHandler ItemSelected
        {
            add { AddHandler(ItemSelectedEvent, value); }
            remove { RemoveHandler(ItemSelectedEvent, value); }
        } 

        private void DoOnMouseDown(object sender, MouseButtonEventArgs e)
        {
           if (IsDropDownOpen)
                WasMouseDown = true;
        }

        /// <summary>
        /// The flag is cleared before raising, so one press yields at most one ItemSelected: press
        /// in the open list, the drop-down closes, the event fires once, and a later close without
        /// a press fires nothing.
        /// </summary>
        private void DoOnDropDownClosed(object sender, EventArgs e)
        {
            if (WasMouseDown)
            {
                WasMouseDown = false;
                RoutedEventArgs args = new RoutedEventArgs(ItemSelectedEvent, this);
                RaiseEvent(args);
            }
        }     
    }
}
