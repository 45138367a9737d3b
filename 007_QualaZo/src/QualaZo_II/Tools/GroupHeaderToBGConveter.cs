/*
 * Picks the background brush for a group header row in a list: the first bound value is the row's
 * ListViewItem and the second is its header kind. Colours come from a resource dictionary that is
 * loaded again on every call. The header kind chooses a base brush, and the row's hover or
 * selection state can then replace it with a menu gradient. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Serialization;
using static QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.GroupsListItem.HeaderItem;
using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools
{
    class GroupHeaderToBGConveter : IMultiValueConverter
    {

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {

            ListViewItem item = value[0] as ListViewItem;
            // The `as HeaderType?` cast gives null when the second value is not a HeaderType; null
            // matches no case, so the result is null.
            HeaderType? header = value[1] as HeaderType?;

            Brush backgroundBrush = null;
            LinearGradientBrush brush = null;
                
            // A new dictionary is built and loaded from the pack URI on each conversion. Every key
            // read below must exist in it and hold a Color or LinearGradientBrush, or the casts
            // throw.
            ResourceDictionary brushes = new ResourceDictionary();
            brushes.Source = new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/CommonStyles/ColorsAndBrushesInclude.xaml", UriKind.RelativeOrAbsolute);

            switch (header)
            {
                case HeaderType.All:

                    brush = new LinearGradientBrush();
                    brush.StartPoint = new Point(0, 0);
                    brush.EndPoint = new Point(0, 1);
                    // With a single stop at offset 0, the gradient brush paints one solid colour.
                    brush.GradientStops.Add(new GradientStop { Color = (Color)brushes["AllGroupBckgrColor2"], Offset = 0 });
                    backgroundBrush = brush;
                    break;

                case HeaderType.Private:

                    brush = new LinearGradientBrush();
                    brush.StartPoint = new Point(0, 0);
                    brush.EndPoint = new Point(0, 1);
                    brush.GradientStops.Add(new GradientStop { Color = (Color)brushes["PrivateGroupBckgrColor2"], Offset = 0 });
                    backgroundBrush = brush;


                    break;

                case HeaderType.Public:
                // Internal headers share the public colour.
                case HeaderType.Internal:
                    brush = new LinearGradientBrush();
                    brush.StartPoint = new Point(0, 0);
                    brush.EndPoint = new Point(0, 1);
                    brush.GradientStops.Add(new GradientStop { Color = (Color)brushes["PublicGroupBckgrColor2"], Offset = 0 });
                    backgroundBrush = brush;

                    break;
            }

            // Hover and selection only override a brush already chosen by header kind, so a row
            // with an unrecognised or null header still gets null.
            if (item != null && backgroundBrush != null)
            {
                // Hover applies only to unselected rows; a selected row gets the selected gradient
                // whether or not the mouse is over it.
                if (item.IsMouseOver && !item.IsSelected)
                    backgroundBrush = (LinearGradientBrush)brushes["MenuItemGradient"];

                else if (item.IsSelected)
                    backgroundBrush = (LinearGradientBrush)brushes["SelectedMenuItemGradient"];
            }
            
            return backgroundBrush;
        }

        /// <summary>
        /// Only one-way binding is supported; writing back always throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

    }
}
