using System;
using System.Configuration;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Values of the application configuration (appSettings of App.config), read by "section.key".
    /// </summary>
    public static class ConfigCache
    {
        /// <summary>
        /// The setting as the default's type, or the default when it is absent or does not parse.
        /// </summary>
        public static object Get_System_Data(string section, string key, object defaultValue)
        {
            string text = ConfigurationManager.AppSettings[section + "." + key];
            if (text == null)
            {
                return defaultValue;
            }
            try
            {
                return Convert.ChangeType(text, defaultValue.GetType(), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }
    }
}
