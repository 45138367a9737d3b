/*
 * Multi-value converter that picks a background brush for the first bound value, which may be a
 * GroupsListItem or a Contact. Private groups and contacts get a brush built from
 * PrivateGroupBckgrColor2, and public ones get a brush built from PublicGroupBckgrColor2. Both
 * colours are read from a resource dictionary. Any other value, or a GroupsListItem without a
 * Group, gives null.
 */
using System;
using SeldaRix.Data;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
    class PhoneBookItemToBGConveter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            GroupsListItem item = value[0] as GroupsListItem;
            Contact c = value[0] as Contact;
            Brush br = null;
            LinearGradientBrush linearBrush = null;
            // The dictionary is loaded from the pack URI on every call, and both keys must hold
            // Color values for the casts below to succeed.
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new System.Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/CommonStyles/ColorsAndBrushesInclude.xaml", UriKind.RelativeOrAbsolute);
            
            if ( (item != null && item.Group != null && item.Group.Private) || (c != null && c.Private )  ) 
            {
                    // Only one stop, at offset 0, is added, so the brush fills with that single
                    // colour.
                    linearBrush = new LinearGradientBrush();
                    linearBrush.StartPoint = new Point(0, 0);
                    linearBrush.EndPoint = new Point(0, 1);
                    linearBrush.GradientStops.Add(new GradientStop(){Color=(Color)rd["PrivateGroupBckgrColor2"],Offset=0});
            }
            else if ((item != null && item.Group != null && !item.Group.Private) || ( c != null && !c.Private) )
            {
                linearBrush = new LinearGradientBrush();
                linearBrush.StartPoint = new Point(0, 0);
                linearBrush.EndPoint = new Point(0, 1);
                linearBrush.GradientStops.Add(new GradientStop() { Color = (Color)rd["PublicGroupBckgrColor2"], Offset = 0 });
            }
            br = linearBrush;

            return br;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack throws, so the binding must be one-way.
            throw new NotImplementedException();
        }

        #endregion
    }
}
