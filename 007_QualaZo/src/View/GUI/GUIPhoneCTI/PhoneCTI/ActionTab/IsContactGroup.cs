/*
 * Multi-value converter that returns true when the Contact in values[1] belongs to the Group in
 * values[0], and false when either is missing or of another type.
 */
using System;
using System.Linq;
using System.Windows.Data;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public class IsContactGroup : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool ans = false;

            // values needs at least two entries; a shorter array throws.
            Group grp = values[0] as Group;
            Contact cont = values[1] as Contact;

            if ((cont != null) && (grp != null))
            {
                // Contacts with Id zero or below are checked through their own Groups, others
                // through the group's Contacts.
                if (cont.Id <= 0)
                {
                    ans = cont.Groups.Contains(grp);
                }
                else 
                {
                    ans = grp.Contacts.Contains(cont);
                }
            }

            return ans;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
