/*
 * Builds a 22 by 22 pixel greyable menu image from an icon path, or returns null when the path is
 * null or empty.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace QualaZo.QualaZo_II.Tools
{
    static class MenuIcon
    {
        public static Image GetImage(string sIcon)
        {
            GreyableImage image = null;
            if (!string.IsNullOrEmpty(sIcon))
            {
                Uri imgUri = new Uri(sIcon, UriKind.RelativeOrAbsolute);
                image = new GreyableImage()
                {
                    Height = 22,
                    Width = 22,
                    SnapsToDevicePixels = true,
                    Stretch = Stretch.Fill
                };
                image.Source = new BitmapImage(imgUri);
                // Freezing the bitmap makes it read-only, which lets WPF share it across threads.
                image.Source.Freeze();
            }
            return image;
        }
    }
}
