/*
 * A binding ValidationRule for a new password. The checks run in a fixed order and only the first
 * failure is reported: the value must be a string, be 4 to 16 characters long, contain neither ';'
 * nor '~', and have every character code at or below 127. For example, "ab;d" passes the length
 * check and fails on ';' even if it also held non-ASCII characters. An empty string fails the
 * length check, and null or a non-string value fails with the type message.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools.Validators
{

    class NewPinValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult ret = new ValidationResult(true, Galrolia.Localization.I18N._("Valid"));
            string str = value as string;
            if (str != null)
            {
                if (str.Length >= 4 && str.Length <= 16)
                {
                    if (str.Contains(';') || str.Contains('~'))
                    {
                        ret = new ValidationResult(false, Galrolia.Localization.I18N._("New password shouldn't contain ; or ~ symbols"));
                    }
                    else 
                    {
                        foreach (char c in str)
                        {
                            if (c > 127)
                            {
                                ret = new ValidationResult(false, Galrolia.Localization.I18N._("New password shouldn't contain symbols with\nASCII code greater than 127"));
                                break;
                            }
                        }
                    }
                }
                else
                {
                    ret = new ValidationResult(false, Galrolia.Localization.I18N._("New password must be 4 - 16 symbols long"));
                }

            }
            else
            {
                ret = new ValidationResult(false, Galrolia.Localization.I18N._("Incorrect type of parameter"));
            }
            return ret;
        }
    }
}
