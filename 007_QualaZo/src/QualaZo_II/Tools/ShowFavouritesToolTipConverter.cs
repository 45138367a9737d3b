/*
 * Builds the localized favourites tooltip for a contacts list item from two bound values:
 * values[0] is the item, and values[1] is a visual element whose nearest UserControl ancestor is
 * read as a ContactsControl for its ShowFavorites flag. A Contact or Group gets either an
 * add/remove or a remove-only text, and any other item gets an empty string. Conversion is
 * one-way.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using SeldaRix.Data;
using Galrolia.Localization;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
    class ShowFavouritesToolTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object currentObject = values[0];
            bool isFavourites = true;
            object visualControl = values[1];
            UserControl parentUserControl = null;
            // If the ancestor lookup throws or finds nothing, isFavourites keeps its default of
            // true, so the remove-only text is shown.
            try {
                parentUserControl = VisualParent.FindParent<UserControl>(visualControl as DependencyObject);
            }
            catch { }
            
            if (parentUserControl != null)
            {
                isFavourites = (parentUserControl as ContactsControl).ShowFavorites;
            }
            string retString = "";
            if (currentObject is Contact)
            {
                retString = I18N._("Add/Remove Contact From Favourites");
                if (isFavourites == true)
                {
                    retString = I18N._("Remove Contact From Favourites");
                }
            }
            else if (currentObject is Group)
            {
                retString = I18N._("Add/Remove Group From Favourites");
                if (isFavourites == true)
                {
                    retString = I18N._("Remove Group From Favourites");
                }
            }
            return retString;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
