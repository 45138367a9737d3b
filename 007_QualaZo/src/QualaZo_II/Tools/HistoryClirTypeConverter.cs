using System;
using System.Linq;

using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using Galrolia.Localization;

using System.Windows.Data;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Indicates CLIR type for phone number for converter.
    /// </summary>
    public class HistoryClirTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the number, values[1] the CLIR type and values[2] an optional call state.
        /// Parameter "3" makes the result a Visibility, "2" wraps a plain number in parentheses;
        /// any other parameter yields display text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            /* bind phone number */
            string strPhNumSrc = values.Count() >= 2 ? values[0] as string : "";

            /* CLIR type for displayed phone number */
            EAppHistoryClirType? enClirType = values.Count() < 2 ? (EAppHistoryClirType?)null 
                : values[1] == null ? (EAppHistoryClirType?)null
                : values[1] as EAppHistoryClirType?;

            // A third value is parsed only when its text names a CallStates member; otherwise the
            // state is treated as absent. A null third value is treated as absent too.
            CallStates? enCallStatus = values.Count() < 3 || values[2] == null || !Enum.IsDefined(typeof(CallStates), values[2].ToString()) ? (CallStates?)null 
                : (CallStates)Enum.Parse(typeof(CallStates), values[2].ToString());

            /* return parsed string and CLIR type */
            object retInfo = strPhNumSrc;

            if ((parameter as string) == "3")
            {
                // Visible is the starting answer for "3"; the branches below collapse it for
                // unknown or withheld callers.
                retInfo = Visibility.Visible;
            } // if ((parameter as string) == "3")

            if (enClirType.HasValue)
            {
                /* if provided number is empty, we must check if CLIR type is set */
                if (string.IsNullOrEmpty(strPhNumSrc))
                {
                    switch (enClirType.Value)
                    {
                        case EAppHistoryClirType.Unknown:
                            // With parameter "3" this text is replaced by Collapsed at once, so it
                            // only reaches string bindings.
                            retInfo = I18N._("(Unknown)");

                            if ((parameter as string) == "3")
                            {
                                retInfo = Visibility.Collapsed;
                            } // if ((parameter as string) == "3")

                            break;
                        case EAppHistoryClirType.Number_restricted:
                            retInfo = I18N._("(Restricted)");

                            if ((parameter as string) == "3")
                            {
                                retInfo = Visibility.Collapsed;
                            } // if ((parameter as string) == "3")

                            break;

                        default:
                            break;
                    } // switch (enClirType.Value)
                } // if (string.IsNullOrEmpty(strPhNumSrc))
                else if (enClirType.Value == EAppHistoryClirType.Unknown)
                {
                    retInfo = I18N._("(Unknown)");

                    if ((parameter as string) == "3")
                    {
                        retInfo = Visibility.Collapsed;
                    } // if ((parameter as string) == "3")
                } // else if (enClirType.Value == EAppHistoryClirType.Unknown)
            } // if (enClirType.HasValue)
            else
            {
                if ((parameter as string) == "2")
                {
                    if (string.IsNullOrEmpty(strPhNumSrc))
                    {
                        retInfo = I18N._("(Unknown)");
                    }
                    else
                    {
                        // Without a CLIR type, parameter "2" shows the number as "(123)", or
                        // "(Unknown)" when it is empty.
                        retInfo = "(" + strPhNumSrc + ")";
                    }
                }
            } // else // if (enClirType.HasValue)

            // Once the handset is up the raw number wins over every label above, including
            // restores Visible for "3".
            if (enCallStatus.HasValue && enCallStatus.Value == CallStates.HandsetUp)
            {
                retInfo = strPhNumSrc;

                if ((parameter as string) == "3")
                {
                    retInfo = Visibility.Visible;
                } // if ((parameter as string) == "3")
            } // if ((enCallStatus.HasValue) && enCallStatus.Value == CallStates.HandsetUp)

            // An empty string result, such as from a handset-up call with no number, still shows
            // "(Unknown)".
            if (retInfo is string && string.IsNullOrEmpty(retInfo.ToString()))
            {
                retInfo = I18N._("(Unknown)");
            }
            else if (retInfo is Enum && (parameter as string) == "3" && string.IsNullOrEmpty(strPhNumSrc))
            {
                retInfo = Visibility.Collapsed;
            }

            return retInfo;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // not used by default - should never be called 
            return null;
        }
    }
}
