/*
 * Turns a localisation key, passed as the converter parameter, into translated text and fills its
 * placeholders with the bound values. Certain keys get a trailing space before lookup, and any
 * failure during lookup or formatting is swallowed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Xml.Serialization;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    class StringFormatConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string param = parameter as string;
            string byffor = "";

            // These exact keys are looked up with a trailing space, so "Time" is translated as
            // "Time ". Any other parameter, including null, is used as given.
            if (param == "Call" ||  
                param =="Time"||
                param =="Type:"||
                param =="Start time:"||
                param =="Additional information number:"||
                param =="Additional information name:"||
                param =="Additional information type:"||
                param =="Call recording:"||
                param == "Help")
                param = param + " ";

            string i18n = I18N._("Copy number");


          

                try
                {
                    {
                        
                        byffor = I18N._(param);
                        
                        // The whole values array fills the placeholders in order: with values
                        // {"5"} and translated text "{0} calls", the result is "5 calls".
                        byffor = string.Format(byffor, values);
                        
                    }
                }
                catch { }
            // After an exception the result is empty if the lookup failed, or the unformatted
            // translation if only string.Format failed.
            return byffor;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
