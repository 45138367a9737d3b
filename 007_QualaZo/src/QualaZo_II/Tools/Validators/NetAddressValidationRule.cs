/*
 * WPF validation rule for a server address field. It fails with a localized message when the value
 * is not a string or is empty. It also fails when the value contains any character from a fixed
 * set of quote, pipe, angle-bracket and punctuation characters. Any other non-empty string passes
 * with a localized "Valid" message.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools.Validators
{
    class NetAddressValidationRule : ValidationRule
    {
        public NetAddressValidationRule() : base()
        {
        }
        public NetAddressValidationRule(ValidationStep validationSetp, bool validateOnTargetUpdated) : base(validationSetp, validateOnTargetUpdated)
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string parameter = value as string;

            // Starts as valid, and only the two failing branches below replace it.
            ValidationResult validationResult = new ValidationResult(true, I18N._("Valid")); //wynik walidacji poprawny
            Regex domainReg = new Regex(@"([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,6}");

            // Because of the "as" cast, a non-string value becomes null, so it lands in the else
            // branch together with an empty string.
            if (parameter != null && !string.IsNullOrEmpty(parameter))
            {
                int dotCount = CharCount(parameter, '.');
                string[] Values = parameter.Split('.');

                // One forbidden character anywhere is enough, e.g. "host,1" fails because of the
                // comma.
                if (parameter.IndexOfAny(@"""|`'<>,*^!".ToCharArray()) != -1)
                {
                    validationResult = new ValidationResult(false, I18N._("Connection->Server address\nIncorrect address"));
                }
            }
            else
            {
                validationResult = new ValidationResult(false, I18N._("Connection->Server address\nNot string value"));
            }
            return validationResult;
        }

        /// <summary>
        /// Counts every occurrence of the character, e.g. "a.b.c" with '.' gives 2.
        /// </summary>
        private int CharCount(string searchIn, char searchFor)
        {
            int count = 0;
            foreach (char c in searchIn.ToCharArray())
            {
                if (c.Equals(searchFor)) count++;
            }
            return count;
        }
    }
}
