/*
 * Alternates two styles over a list's rows, restarting the count whenever the first item is
 * styled.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools
{
    public class ListViewStyleSelector : StyleSelector
    {
        int i = 0;
        public Style AlternateStyle { get; set; }
        public Style DefaultStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {

            var itemsControl = ItemsControl.ItemsControlFromItemContainer(container);
            // Styling the list's first item resets the count. Odd counts get DefaultStyle and even
            // counts get AlternateStyle, so rows 1, 2, 3 get Default, Alternate, Default.
            if (item == itemsControl.Items[0]) i = 0;
            i++;
            if (i % 2 == 1)
                return DefaultStyle;
            else
                return AlternateStyle;
        }
    }
}
