/*
 * Validates phone numbers for WPF bindings and for code. A valid number has 1 to 64 characters,
 * each a digit or one of '#', '*', '+' or 'p'. IsPhoneNumber returns a ValidationResult with a
 * localized message for the binding engine. CheckIsPhoneNumber applies the same checks and returns
 * only a bool. Null or non-string input fails.
 */
using System.Globalization;
using System.Windows.Controls;
namespace QualaZo.QualaZo_II.Tools.Validators
{
    class PhoneNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The as cast turns a non-string value into null, which fails with the parameter-type
            // message.
            return IsPhoneNumber(value as string);
        }

        public static ValidationResult IsPhoneNumber(string sValue)
        {
            ValidationResult ret = new ValidationResult(true, Galrolia.Localization.I18N._("Valid"));

            if (sValue != null)
            {
                if (sValue.Length >= 1 && sValue.Length <= 64)
                {
                    // The loop does not stop at the first bad character; the failure is the same
                    // however many there are. Example: "+48 12" fails because of the space.
                    foreach (char c in sValue.ToCharArray())
                    {
                        if (!IsDigit(c) && !IsSpecial(c))
                        {
                            ret = new ValidationResult(false, Galrolia.Localization.I18N._("Only digits and *# are allowed as a valid phone number parts"));
                        }
                    }
                }
                else
                {
                    ret = new ValidationResult(false, Galrolia.Localization.I18N._("Phone number length have to be at least 1 and no more then 64 characters long"));
                }
            }
            else
            {
                ret = new ValidationResult(false, Galrolia.Localization.I18N._("Incorrect type of parameter"));
            }

            return ret;
        }

        /// <summary>
        /// Same rules as IsPhoneNumber, but without building localized results; empty, too long,
        /// null or bad characters all give false.
        /// </summary>
        public static bool CheckIsPhoneNumber(string sValue)
        {
            bool ret = true;

            if (sValue != null)
            {
                if (sValue.Length >= 1 && sValue.Length <= 64)
                {
                    foreach (char c in sValue.ToCharArray())
                    {
                        if (!IsDigit(c) && !IsSpecial(c))
                        {
                            ret = false;
                        }
                    }
                }
                else
                {
                    ret = false;
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        private static bool IsDigit(char c)
        {
            // char.IsDigit accepts any Unicode decimal digit, not only ASCII 0-9.
            return char.IsDigit(c);
        }

        private static bool IsSpecial(char c)
        {
            return (c.Equals('#') || c.Equals('*') || c.Equals('+')) || c.Equals('p');
        }

    }
}
