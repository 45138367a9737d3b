/*
 * Converts a bound element into a Visibility by finding its enclosing UserControl and reading that
 * control's ShowFavorites as a ContactsControl. The element is collapsed when favourites are shown
 * and visible otherwise. If no ancestor is found, or the lookup throws, the element is collapsed.
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
    class InContactsToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            bool showFavourite = true;
            object test = values;
            object test2 = null;
            Visibility tmp = Visibility.Visible;
            try
            {
                test2 = VisualParent.FindParent<UserControl>(test as DependencyObject);
            }
            catch
            { }
            if (test2 != null)
            {
                showFavourite = (test2 as ContactsControl).ShowFavorites;
            }
            if (showFavourite)
            { 
                tmp = Visibility.Collapsed; 
            }
            return tmp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
