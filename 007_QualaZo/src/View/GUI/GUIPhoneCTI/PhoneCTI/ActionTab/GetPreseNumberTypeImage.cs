/*
 * WPF multi-value converter that picks a 16-pixel-high phone-type icon from a Contact in values[0]
 * and an EContactsFilter in values[1]. The four icons are built once in the static constructor and
 * shared by every instance. Input that is missing or of the wrong type leaves the circle icon, and
 * any exception leaves whatever icon was chosen before the failure.
 */
using System;
using QualaZo.Main;
using System.Windows.Data;
using System.Globalization;
using SeldaRix.Data;
using System.Windows.Media;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    class GetPreseNumberTypeImage : IMultiValueConverter
    {
        static ImageSource nullImage = null;
        static ImageSource inteImage = null;
        static ImageSource mobileImage = null;
        static ImageSource landlineImage = null;

        static GetPreseNumberTypeImage()
        {
            // DecodePixelHeight decodes each bitmap at 16 pixels high, with the width scaled to
            // keep the aspect ratio.
            nullImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/QualaZo;component/Resources/PhoneCTI/UI/circle.png", UriKind.RelativeOrAbsolute)) { DecodePixelHeight = 16 };
            inteImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/QualaZo;component/Resources/PhoneCTI/UI/internal16.png", UriKind.RelativeOrAbsolute)) { DecodePixelHeight = 16 };
            mobileImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/QualaZo;component/Resources/PhoneCTI/UI/mobile16.png", UriKind.RelativeOrAbsolute)) { DecodePixelHeight = 16 };
            landlineImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("/QualaZo;component/Resources/PhoneCTI/UI/landline16.png", UriKind.RelativeOrAbsolute)) { DecodePixelHeight = 16 };
        }
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            ImageSource ans = nullImage;

            try
            {
                // The Length check guards the read of values[1], and a Contact must sit in
                // values[0].
                if ((values != null) &&
                    (values.Length > 1) &&
                    (values[0] is Contact))
                {
                    Contact con = values[0] as Contact;
                    // The as-cast yields null when values[1] is not an EContactsFilter, which
                    // leaves the circle icon.
                    EContactsFilter? filter = values[1] as EContactsFilter?;

                    // Filter values other than the two handled below also leave the circle icon.
                    if (filter != null)
                    {
                        if (filter == EContactsFilter.LANDLINE_NUMBERS)
                        {
                            if (con.Phones.Count > 0)
                                ans = landlineImage;
                        }
                        else if (filter == EContactsFilter.ALL_NUMBERS)
                        {
                            // Example: DefaultPhoneId 0 with HasAnyNumber true gives the internal
                            // icon, and the loop below can still replace it if a phone in Phones
                            // has Id 0.
                            if ((con.DefaultPhoneId == 0) && (con.DefaultPhoneId != null) && (con.HasAnyNumber))
                                ans = inteImage;
                            else
                                ans = nullImage;

                            if (con.Phones.Count > 0)
                            {
                                // The first phone whose Id equals DefaultPhoneId switches the icon
                                // to landline and ends the loop; with no match the earlier choice
                                // stays.
                                foreach (var item in con.Phones)
                                {
                                    if (item.Id == con.DefaultPhoneId)
                                    {
                                        ans = landlineImage;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return ans;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
