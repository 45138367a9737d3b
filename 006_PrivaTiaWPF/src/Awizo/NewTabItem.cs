using System.Windows.Controls;
using System.Windows;

namespace PrivaTia.WPF.Awizo
{
    /// <summary>
    /// Tab of a NewTabControl. A change of Order_Pos raises the bubbling Order_PosChanged event,
    /// on which the tab control re-sorts its tabs.
    /// </summary>
    public class NewTabItem : TabItem
    {
        public static readonly RoutedEvent Order_PosChanged = EventManager.RegisterRoutedEvent(
            "Order_PosChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NewTabItem));

        public static readonly DependencyProperty Order_PosProperty =
          DependencyProperty.Register("Order_Pos", typeof(int), typeof(NewTabItem),
             new FrameworkPropertyMetadata(0, new PropertyChangedCallback(Order_PosPropertyChanged)));

        public int Order_Pos
        {
            get { return (int)GetValue(Order_PosProperty); }
            set { SetValue(Order_PosProperty, value); }
        }

        private static void Order_PosPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NewTabItem ctrl = sender as NewTabItem;
            if (ctrl != null)
                ctrl.RaiseEvent(new RoutedEventArgs(Order_PosChanged, ctrl));
        }
    }
}
