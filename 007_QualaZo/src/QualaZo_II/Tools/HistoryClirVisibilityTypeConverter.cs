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
    public class HistoryClirVisibilityTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Same text rules as HistoryClirTypeConverter with parameter "2" fixed, then turned into
        /// Visibility by the length of that text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Always "2", so the no-CLIR branch always applies the parentheses rule.
            string paramDefault = "2";
            
            /* bind phone number */
            string strPhNumSrc = values.Count() >= 2 ? values[0] as string : "";

            /* CLIR type for displayed phone number */
            EAppHistoryClirType? enClirType = values.Count() < 2 ? (EAppHistoryClirType?)null
                : values[1] == null ? (EAppHistoryClirType?)null
                : values[1] as EAppHistoryClirType?;

            CallStates? enCallStatus = values.Count() < 3 || values[2] == null || !Enum.IsDefined(typeof(CallStates), values[2].ToString()) ? (CallStates?)null
                : (CallStates)Enum.Parse(typeof(CallStates), values[2].ToString());

            /* return parsed string and CLIR type */
            string retInfo = strPhNumSrc;

            if (enClirType.HasValue)
            {
                /* if provided number is empty, we must check if CLIR type is set */
                if (string.IsNullOrEmpty(strPhNumSrc))
                {
                    switch (enClirType.Value)
                    {
                        case EAppHistoryClirType.Unknown:
                            retInfo = I18N._("(Unknown)");
                            break;
                        case EAppHistoryClirType.Number_restricted:
                            retInfo = I18N._("(Restricted)");
                            break;

                        default:
                            break;
                    } // switch (enClirType.Value)
                } // if (string.IsNullOrEmpty(strPhNumSrc))
                else if (enClirType.Value == EAppHistoryClirType.Unknown)
                {
                    retInfo = I18N._("(Unknown)");
                } // else if (enClirType.Value == EAppHistoryClirType.Unknown)
            } // if (enClirType.HasValue)
            else
            {
                if(paramDefault == "2")
                {
                    if (string.IsNullOrEmpty(strPhNumSrc))
                    {
                        retInfo = I18N._("(Unknown)");
                    }
                    else
                    {
                        retInfo = "(" + strPhNumSrc + ")";
                    }
                }
            } // else // if (enClirType.HasValue)

            if (enCallStatus.HasValue && enCallStatus.Value == CallStates.HandsetUp)
            {
                // Handset up shows the raw number, which the next check turns into "(Unknown)"
                // when empty.
                retInfo = strPhNumSrc;
            } // if ((enCallStatus.HasValue) && enCallStatus.Value == CallStates.HandsetUp)

            // After this retInfo is never empty unless values[0] was missing as a string and no
            // branch set it.
            if (retInfo != null && string.IsNullOrEmpty(retInfo.ToString()))
            {
                retInfo = I18N._("(Unknown)");
            }

            //*wybieram wartość defaultową
            Visibility showType = Visibility.Collapsed;

            //*Jeżeli parametr ma jakąs wartość to start
            if (parameter != null && !string.IsNullOrEmpty(retInfo))
            {
                int param = 0;
                // Parameter must be an integer string or Parse throws. Positive n shows the
                // element when the text is longer than n, negative n when it is shorter than |n|.
                // Example: "(Unknown)" has 9 characters, so "8" gives Visible and "-9" gives
                // Collapsed.
                param = Int32.Parse(parameter as string);
                if (param < 0)
                {
                    if (retInfo.Length < Math.Abs(param))
                        showType = Visibility.Visible;
                }
                else
                {
                    if (retInfo.Length > param)
                        showType = Visibility.Visible;
                }
            } // if (parameter != null && !string.IsNullOrEmpty(retInfo))

            return showType;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // not used by default - should never be called 
            return null;
        }
    }
}
