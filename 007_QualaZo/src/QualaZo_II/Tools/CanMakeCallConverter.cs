/*
 * Multi-binding converter that decides whether a call can be placed. It reads the application
 * state from index 4 and a Contact from index 5. The result starts false, becomes true for any
 * non-empty state other than UNAVAILABLE, and a contact can then only force it back to false.
 */
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System;
using System.Linq;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class CanMakeCallConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than six values, or a non-Contact at index 5, leave contact null and skip the
            // contact checks.
            Contact contact = values != null && values.Count() > 5 && values[5] != null && values[5] is Contact ? values[5] as Contact : null;
            string appState = values != null && values.Count() > 4 && values[4] != null ? values[4].ToString() : null;

            bool canMake = false;
            // A missing or empty state keeps the result false whatever the contact is.
            if (!String.IsNullOrEmpty(appState))
            {
                canMake = appState != EAppState.UNAVAILABLE.ToString();
                   
            }

            if (contact != null)
            {
                // An app-user contact whose default phone id is 0 cannot be called. Any other
                // contact needs default number text that passes IsPhoneNumber.
                if(contact.DefaultPhoneId == 0 && contact.DefaultPhoneId != null && contact.IsAppUserContact)
                {
                    canMake = false;
                }
                else if (!contact.DefaultNumberText.IsPhoneNumber())
                {
                    canMake = false;
                }
            }

            return canMake;
            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }

        #endregion
    }
}
