/*
 * Maps a conference participant's EPartState to one of four icons for WPF bindings. The icons are
 * loaded once in the static constructor and frozen, so every converter instance shares the same
 * image objects and Convert only picks a reference. New, Dial and Connect each have their own
 * icon, and every other state falls back to the default icon. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Class response make conversion between <code>EPartState</code> to <code>ImageSource</code>
    /// </summary>
    public class EPartStateToImageConverter : IValueConverter
    {

        #region Icons
        private static ImageSource NewImage = null;

        private static ImageSource ConnectImage = null;

        private static ImageSource DialImage = null;

        /// <summary>
        /// Returned for any state that has no case of its own in Convert.
        /// </summary>
        private static ImageSource DefaultImage = null;


        #endregion
        #region CCTOR
        static EPartStateToImageConverter()
        {
            // Pack URIs into the QualaZo assembly; loading fails if a resource is renamed or
            // moved.
            NewImage = new BitmapImage(new Uri("/QualaZo;component/Resources/Awizo/Conferences/new_24.ico", UriKind.RelativeOrAbsolute));
            // Freezing makes the bitmap immutable, so one instance can be shared by all bindings
            // and across threads.
            NewImage.Freeze();
            ConnectImage = new BitmapImage(new Uri("/QualaZo;component/Resources/Awizo/Conferences/in_conf_24.ico", UriKind.RelativeOrAbsolute));
            ConnectImage.Freeze();
            DialImage = new BitmapImage(new Uri("/QualaZo;component/Resources/Awizo/Conferences/v2_bell_24.ico", UriKind.RelativeOrAbsolute));
            DialImage.Freeze();
            DefaultImage = new BitmapImage(new Uri("/QualaZo;component/Resources/Awizo/Conferences/call_er_24.ico", UriKind.RelativeOrAbsolute));
            DefaultImage.Freeze();
        }

        #endregion
        #region Interface IValueConverter impementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource ret = DefaultImage;

            // The unboxing cast throws on null and on a value that is not an EPartState or its
            // underlying type; this converter has no fallback for that.
            switch ((EPartState)value)
            {
                case EPartState.New:
                    {
                        ret = NewImage;
                        break;
                    }
                case EPartState.Dial:
                    {
                        ret = DialImage;
                        break;
                    }
                case EPartState.Connect:
                    {
                        ret = ConnectImage;
                        break;
                    }
            }



            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
