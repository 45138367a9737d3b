/*
 * Binding converter that turns a nullable EAppHistoryInfoType into a localized label through
 * I18N._, covering only the four transfer-related kinds. Converting back is not supported.
 */
using SeldaRix.Data.History;
using Galrolia.Localization;
using System;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class TransferTypeConverter : IValueConverter
    {
        #region Implementation of IValueConverter
        public object Convert(
            object value,
            Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as cast gives null for a null value or a value of any other type, and the result
            // is then an empty string.
            var sAppHistoryInfoType = value as EAppHistoryInfoType?;

            string retVal = string.Empty;
            if (sAppHistoryInfoType.HasValue)
            {
                switch (sAppHistoryInfoType.Value)
                {
                    case EAppHistoryInfoType.Forwarded:
                        retVal = I18N._("Forwarded");
                        break;
                    case EAppHistoryInfoType.Transfered:
                        retVal = I18N._("Transfered");
                        break;
                    case EAppHistoryInfoType.Suspended:
                        retVal = I18N._("Suspended");
                        break;
                    case EAppHistoryInfoType.Intercepted:
                        retVal = I18N._("Intercepted");
                        break;
                    // Any other enum value also yields an empty string, so the bound text stays
                    // blank.
                    default:
                        retVal = string.Empty;
                        break;
                }
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
