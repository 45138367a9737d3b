/*
 * Two multi-binding converters turn a text match into a Visibility. Each lowercases both bound
 * values and checks through Contains_Special whether the first contains the second. With no
 * ConverterParameter the result is Visible only on a match; with any parameter the logic is
 * inverted, and the result is Visible unless a match is found. ContainsSpecialConverterComment
 * runs the same test, then hides the element whenever the ShowComments setting is 0. Neither
 * converter supports ConvertBack.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using QualaZo.Properties;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Konwerter do wyświetlania placeholdera.
    /// </summary>
    class ContainsSpecialConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            /// Visibility w przypadku, kiedy spełniony jest warunek - jest zwracany
            Visibility RequiredVisibility = Visibility.Collapsed;
            /// Jeżeli parametr nie jest pusty, to domyślnie zwraca "Visibility.Visible".
            if (parameter != null)
            {
                RequiredVisibility = Visibility.Visible;
            }
            // A null array or fewer than two values skips the test, so the result is just the
            // parameter-driven default: Collapsed without a parameter, Visible with one.
            if (values != null && values.Count() > 1)
            {
                string valueToSearch = values[0] == null ? String.Empty : values[0].ToString();
                string contains = values[1] == null ? String.Empty : values[1].ToString();
                // A null or empty value on either side also skips the test; for example, an empty
                // search text with a parameter set leaves the element Visible.
                if ((!String.IsNullOrEmpty(valueToSearch)) && (!String.IsNullOrEmpty(contains)))
                {
                    /// Jeżeli parametr jest "null", to zwraca TRUE
                    if (parameter == null)
                    {
                        // Both strings are lowercased before Contains_Special sees them, so letter
                        // case does not affect the match.
                        if (valueToSearch.ToLower().Contains_Special(contains.ToLower()))
                        {
                            RequiredVisibility = Visibility.Visible;
                        }
                    }
                    else ///Jeżeli ustawiony jest parametr, to zwraca FALSE
                    {
                        if (valueToSearch.ToLower().Contains_Special(contains.ToLower()))
                        {
                            RequiredVisibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            return RequiredVisibility;
        }

        #endregion

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Konwerter do wyświetlania placeholdera.
    /// </summary>
    class ContainsSpecialConverterComment : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        /// <summary>
        /// Repeats ContainsSpecialConverter.Convert step for step; only the ShowComments check at
        /// the end differs.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            /// Visibility w przypadku, kiedy spełniony jest warunek - jest zwracany
            Visibility RequiredVisibility = Visibility.Collapsed;
            /// Jeżeli parametr nie jest pusty, to domyślnie zwraca "Visibility.Visible".
            if (parameter != null)
            {
                RequiredVisibility = Visibility.Visible;
            }
            if (values != null && values.Count() > 1)
            {
                string valueToSearch = values[0] == null ? String.Empty : values[0].ToString();
                string contains = values[1] == null ? String.Empty : values[1].ToString();
                if ((!String.IsNullOrEmpty(valueToSearch)) && (!String.IsNullOrEmpty(contains)))
                {
                    /// Jeżeli parametr jest "null", to zwraca TRUE
                    if (parameter == null)
                    {
                        if (valueToSearch.ToLower().Contains_Special(contains.ToLower()))
                        {
                            RequiredVisibility = Visibility.Visible;
                        }
                    }
                    else ///Jeżeli ustawiony jest parametr, to zwraca FALSE
                    {
                        if (valueToSearch.ToLower().Contains_Special(contains.ToLower()))
                        {
                            RequiredVisibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            #region COMMENT
            // This check runs last, so a ShowComments value of 0 overrides every earlier outcome,
            // including a match or a set parameter; the setting is read again on every conversion.
            if (GalroliaSettings.Default.ShowComments == 0)
                RequiredVisibility = Visibility.Collapsed;

            #endregion
            return RequiredVisibility;
        }

        #endregion

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
