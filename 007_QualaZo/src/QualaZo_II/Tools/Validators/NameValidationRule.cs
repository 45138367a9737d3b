/*
 * WPF validation rule for a typed name. A string longer than 64 characters, or one containing ';'
 * or '~', fails with a localized message. Anything else passes, including null and non-string
 * values.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using QualaZo.Controller.ViewController.Common;

namespace QualaZo.QualaZo_II.Tools.Validators
{
    internal class NameValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            FirstBigLetterConverter converter = new FirstBigLetterConverter();
            ValidationResult result = new ValidationResult(true, Galrolia.Localization.I18N._("Valid"));

            string str = value as string;

            if (str != null)
            {
                if (str.Length > 64)
                {
                    result = new ValidationResult(false, Galrolia.Localization.I18N._("Typed name may by to long"));
                }

                // Checked after the length test, so a long name that also has a forbidden
                // character reports only the character error.
                if(str.Contains('~') || str.Contains(';'))
                {
                    result = new ValidationResult(false, Galrolia.Localization.I18N._("Neither ';' nor '~' character cannot be used"));
                }
            }

            return result;
        }
    }
}
