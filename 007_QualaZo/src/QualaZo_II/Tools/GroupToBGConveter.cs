/*
 * Multi-binding converter that picks a background brush for a contact-group list row from its
 * group, its ListViewItem and an optional item type. Each call loads brushes from the colour
 * resource file. The kind of group picks the base gradient. A selected row then gets a pressed
 * brush in its place, and a hovered row gets that gradient darkened.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Linq;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
    internal class GroupToBGConveter : IMultiValueConverter
    {
        #region IMultiValueConverter Members


        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bound values by index: 0 is the group, 1 the ListViewItem, 3 an optional
            // ContactsListItemType and 4 a fallback group. A value of the wrong type becomes null
            // here.
            SeldaRix.Data.Group group = value[0] as SeldaRix.Data.Group ;
            ListViewItem listBoxItem = value[1] as ListViewItem;
            Brush bg = null;
            ResourceDictionary rd = new ResourceDictionary();

            ContactsListItemType? contactsListItemType = null;

            if (value.Count() > 3)
            {
                contactsListItemType = value[3] as ContactsListItemType?;
            }
            
            // The group at index 4 is used only when index 0 gave no group and exactly five values
            // are bound.
            if (group == null && value.Count() == 5)
            {
                group = value[4] as SeldaRix.Data.Group;
            }

            rd.Source = new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/CommonStyles/ColorsAndBrushesInclude.xaml", UriKind.RelativeOrAbsolute);

            if (group != null)
            {
                // The other-contacts item type or a negative group id is checked first. Such rows
                // get AllGroupBackground whether or not the group is private.
                if ((contactsListItemType != null && contactsListItemType == ContactsListItemType.OTHER_CONTACTS_GROUP) || group.Id < 0)
                {                    
                    bg = (LinearGradientBrush)rd["AllGroupBackground"];
                }
                else if (!group.Private)
                {
                    bg = (LinearGradientBrush)rd["PublicGroupBackground"];
                }
                else
                {
                    bg = (LinearGradientBrush)rd["PrivateGroupBackground"];
                }  
            }

            // With no group there is no brush, so row state is ignored and null is returned.
            if (listBoxItem != null && bg != null)
            {
                if (listBoxItem.IsSelected)
                {
                    bg = (RadialGradientBrush)rd["ButtonPressedBackgroundV"];
                }
                else if(listBoxItem.IsMouseOver && !listBoxItem.IsSelected)
                {
                    this.SetBrightnessLevel((LinearGradientBrush)bg, 30);
                }
            }

            return bg;            
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        private void SetBrightnessLevel(LinearGradientBrush brush, int level)
        {
            foreach (GradientStop gs in brush.GradientStops)
            {
                // A channel drops by level only when that leaves it at zero or above. For example,
                // with level 30 the colour (100, 20, 200) becomes (70, 20, 170). FromRgb makes the
                // stop fully opaque.
                gs.Color = System.Windows.Media.Color.FromRgb((byte)(gs.Color.R >= level ? gs.Color.R - level : gs.Color.R),
                                        (byte)(gs.Color.G >= level ? gs.Color.G - level : gs.Color.G),
                                        (byte)(gs.Color.B >= level ? gs.Color.B - level : gs.Color.B));
            }
        }
    }
}
