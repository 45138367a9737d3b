/*
 * Multi-binding converter that decides whether a control is enabled, based on the group passed as
 * the second bound value. It yields false when the group is missing or has no AppUser, and true
 * for a non-system group. A system group is enabled only when its user's InternalBookPermission is
 * at least 1 and the group's Id is positive.
 */
using System;
using System.Windows.Data;
using SeldaRix.Data;

namespace QualaZo.QualaZo_II.Tools
{
    internal class BookPermissionToEnableConverter : IMultiValueConverter
    {
        #region Metody IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var currentUser = values[0] as AppUser;
            var currentFakeGroup = values[1] as Group;
            bool isEnable = false;

            if (currentFakeGroup != null && currentFakeGroup.AppUser != null) {
                if (currentFakeGroup.System) {
                    //dostępne tylko dla pozycji "moje" i jeżeli jestm użytkownikiem koordynującym
                    if ((int)currentFakeGroup.AppUser.InternalBookPermission >= 1 && currentFakeGroup.Id > 0) {
                        isEnable = true;
                    }
                } else {
                    isEnable = true;
                }
            }

            // The result is a boxed bool, so the bound target property must accept a bool.
            return isEnable;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
