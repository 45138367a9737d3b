/*
 * Phone-number validation rule with the same checks as PhoneNumberValidationRule: 1 to 64
 * characters, each a digit or one of '#', '*', '+' or 'p'. Its messages are prefixed for the
 * connection settings. Null or non-string input fails with the missing-number message.
 */
using System.Globalization;
using System.Windows.Controls;
namespace QualaZo.QualaZo_II.Tools.Validators
{
    internal class PhoneNumberValidationRuleSettings : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return IsPhoneNumber(value as string);
        }

        public static ValidationResult IsPhoneNumber(string sValue)
        {
            ValidationResult ret = new ValidationResult(true, Galrolia.Localization.I18N._("Valid"));

            if (sValue != null)
            {
                // An empty string fails this length test, since "" has length 0, so it reports the
                // 1 - 64 message rather than the missing-number one.
                if (sValue.Length >= 1 && sValue.Length <= 64)
                {
                    foreach (char c in sValue.ToCharArray())
                    {
                        // Any character outside the allowed set fails the whole value, e.g.
                        // "12-34" fails on '-'.
                        if (!IsDigit(c) && !IsSpecial(c))
                        {
                            ret = new ValidationResult(false, Galrolia.Localization.I18N._("Connection->Phone number\nOnly digits and *# are allowed as a valid phone number parts"));
                        }
                    }
                }
                else
                {
                    ret = new ValidationResult(false, Galrolia.Localization.I18N._("Connection->Phone number\nPhone number must have 1 - 64 digits"));
                }
            }
            else
            {
                ret = new ValidationResult(false, Galrolia.Localization.I18N._("Connection->Phone number\nPhone number missing"));
            }

            return ret;
        }

        private static bool IsDigit(char c)
        {
            return char.IsDigit(c);
        }

        private static bool IsSpecial(char c)
        {
            return (c.Equals('#') || c.Equals('*') || c.Equals('+')) || c.Equals('p');
        }

    }
}
