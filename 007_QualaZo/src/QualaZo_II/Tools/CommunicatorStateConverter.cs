/*
 * Maps an online flag to a green or red LED icon. The static constructor loads both PNG icons once
 * through GetImage into static fields shared by all instances. Convert then picks one from the
 * string form of the first bound value, with the red icon as the fallback. GetBImage separately
 * loads a frozen BitmapImage from a URI.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Media.Animation;

namespace QualaZo.QualaZo_II.Tools
{
    class CommunicatorStateConverter : IMultiValueConverter
    {
        /// <summary>
        /// Public static preset pairs of unsigned values; for example, BIG holds 250 and 100.
        /// </summary>
        public static Coordinates<uint, uint> BIG
            =
            new Coordinates<uint, uint>(250, 100);

        public static Coordinates<uint, uint> NORMAL
            =
            new Coordinates<uint, uint>(150, 50);

        public static Coordinates<uint, uint> SMALL
            =
            new Coordinates<uint, uint>(200, 75);
                
        /// <summary>
        /// Either icon stays null if GetImage caught an IOException while loading it.
        /// </summary>
        static BitmapFrame onLine = null;
        static BitmapFrame offLine = null;

        static CommunicatorStateConverter()
        {
            InitContactStatesIcons();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Red is the default, so null or DependencyProperty.UnsetValue inputs, as seen before
            // a binding resolves, still get an icon.
            ImageSource image = offLine;
            if (values != null &&
                values.Length >= 0 &&
                values[0] != null &&
                values[0] != DependencyProperty.UnsetValue)
            {
                try
                {
                    // Matching is on the string form and is case-sensitive: a bool true gives
                    // "True" and green, while "true" falls to red.
                    switch (values[0].ToString())
                    {
                        case "False":
                            image = offLine;
                            break;
                        case "True":
                            image = onLine;
                            break;                        
                        default:
                            image = offLine;
                            break;
                    }
                }
                catch (InvalidCastException) 
                { 
                }
            }

            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static BitmapFrame GetImage(string resourse)
        {
            BitmapFrame img = null;
            try
            {
                Uri uri = new Uri(resourse, UriKind.RelativeOrAbsolute);
                using (Stream stream = Application.GetResourceStream(uri).Stream)
                {
                    // BitmapCacheOption.OnLoad decodes all pixels before the stream is disposed,
                    // so the frame stays usable after the using block; an IOException yields null.
                    PngBitmapDecoder decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                    img = decoder.Frames[0];
                }
            }
            catch (IOException)
            {
            }
            return img;
        }

        public static BitmapImage GetBImage(string resourse)
        {
            Uri uri = new Uri(resourse, UriKind.RelativeOrAbsolute);
            BitmapImage img = new BitmapImage(uri);
            // Frozen images are read-only and can be used from any thread.
            img.Freeze();
            return img;
        }

        static void InitContactStatesIcons()
        {
            if (onLine == null)
            {
                String prefix = "/QualaZo;component/Resources/PhoneCTI/";
                onLine = GetImage(string.Format("{0}{1}", prefix, "ledgreen_small_.png"));
                offLine = GetImage(string.Format("{0}{1}", prefix, "ledred_small_.png"));
            }
        }
    }
}
