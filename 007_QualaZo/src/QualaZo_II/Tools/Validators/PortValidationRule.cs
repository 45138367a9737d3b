/*
 * Validates text entered as a network port: null, empty or non-string input passes, whole numbers
 * from 1 to 65535 pass, and other input fails with a localized message.
 */
using System.Windows.Controls;
using System.Globalization;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools.Validators
{
    /// <summary>
    /// Реализует правило валидации для порта
    /// </summary>
    class PortValidationRule : ValidationRule
    {
        #region ValidationRule Members

        public override ValidationResult Validate(object value,
            CultureInfo cultureInfo)
        {
            ValidationResult result = new ValidationResult(true, I18N._("Valid"));
            string str = value as string;
            if (!string.IsNullOrEmpty(str))
            {
                uint port = 0;
                if (uint.TryParse(str, out port))
                {
                    // Example: "0" and "70000" fail as an incorrect port and "8080" passes, while
                    // "-1" or "abc" fail uint.TryParse and get the not-a-digit message.
                    if (port == 0 || port > 65535)
                    {
                        result = new ValidationResult(false, I18N._("Incorrect port number"));
                    }
                }
                else
                {
                    result = new ValidationResult(false, I18N._("Not a digit"));
                }
            }

            return result;
        }

        #endregion
    }

}
