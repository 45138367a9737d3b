/*
 * Joins the WPF validation errors of a control into one string, putting a line break before each
 * error and one at the end. Two errors "A" and "B" give "\r\nA\r\nB\r\n", and a control without
 * errors gives null, not an empty string.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools.Validators
{
    class ValidationHelper
    {
        public static string GetErrors(DependencyObject control)
        {
            string errors = null;
            if(Validation.GetHasError(control))
            {
                errors = string.Empty;
                foreach (ValidationError error in Validation.GetErrors(control))
                {
                    errors += "\r\n" + error.ErrorContent.ToString();
                }
                errors += "\r\n";
               
            }
            return errors;
        }
    }
}
