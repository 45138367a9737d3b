/*
 * Value converter that maps a CTI_UserState to a status icon from one of two sets, chosen on each
 * call by App.TypeOfIcons: the colour set when it equals 1, and the images with a 2 suffix
 * otherwise. The converter parameter picks the layer, with null and non-null treated differently.
 * The colour set returns the state-coloured ring for null and a white or black inner image
 * otherwise, while the 2-suffix set mostly returns nothing for null and the state image otherwise.
 * All icons are loaded once in the static constructor and frozen.
 */
using System;
using System.Windows.Media.Imaging;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.UserStatus
{
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using SeldaRix.Data;

    using Label = System.Windows.Controls.Label;

    class XmlStateToImageConverter : IValueConverter
    {
        /// <summary>
        /// Static, so every converter instance and every binding share the same images.
        /// </summary>
        static ImageSource ctiConnected = null;
        static ImageSource ctiDisconnected = null;
        static ImageSource ctiSynchronizing = null;
        static ImageSource ctiCalling = null;
        static ImageSource ctiBroken = null;
        static ImageSource ctiOff = null;
        static ImageSource ctiCall = null;
        static ImageSource ctiSleep = null;
        static ImageSource ctiRing = null;
        static ImageSource ctiWhiteIn = null;
        static ImageSource ctiBlackIn = null;
        static ImageSource ctiBRB = null;
        static ImageSource ctiConnected2 = null;
        static ImageSource ctiDisconnected2 = null;
        static ImageSource ctiSynchronizing2 = null;
        static ImageSource ctiCalling2 = null;
        static ImageSource ctiBroken2 = null;
        static ImageSource ctiOff2 = null;
        static ImageSource ctiCall2 = null;
        static ImageSource ctiSleep2 = null;
        static ImageSource ctiRing2 = null;
        static ImageSource ctiWhiteIn2 = null;
        static ImageSource ctiBlackIn2 = null;
        static ImageSource ctiBRB2 = null;

        /// <summary>
        /// Runs once before the class is first used; if any resource URI here cannot be loaded, the
        /// type initializer fails and every later use of the converter throws
        /// TypeInitializationException.
        /// </summary>
        static XmlStateToImageConverter()
        {
            // Create the new images.

            // Default Icons
            ctiConnected = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outergreen.png"));
            // Several states share one file: green for connected and synchronizing, red for
            // calling, ringing and call, and silver for broken and off. Each call still creates a
            // separate BitmapImage.
            ctiDisconnected = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outergray.png"));
            ctiSynchronizing = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outergreen.png"));
            ctiCalling = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerred.png"));
            ctiBroken = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outersilver.png"));
            ctiOff = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outersilver.png"));
            ctiRing = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerred.png"));
            ctiCall = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerred.png"));
            ctiSleep = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerkhaki.png"));
            ctiBRB = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outeryellow.png"));
            // The colour set returns the white inner image for a non-null parameter in every
            // handled state except DISCONNECTED, which gets the black one.
            ctiWhiteIn = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/innerwhite.png"));
            ctiBlackIn = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/innerblack.png"));

            // Grayscale Icons
            ctiConnected2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outergreen2.png"));
            // Same grouping as the colour set, each file with a 2 suffix.
            ctiDisconnected2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outergray2.png"));
            ctiSynchronizing2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outergreen2.png"));
            ctiCalling2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerred2.png"));
            ctiBroken2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outersilver2.png"));
            ctiOff2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outersilver2.png"));
            ctiRing2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerred2.png"));
            ctiCall2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerred2.png"));
            ctiSleep2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outerkhaki2.png"));
            ctiBRB2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/outeryellow2.png"));
            ctiWhiteIn2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/innerwhite2.png"));
            ctiBlackIn2 = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Status/innerblack2.png"));

            // Freezing makes each image read-only, lets any thread use it and spares WPF from
            // tracking changes on it; a frozen image cannot be modified afterwards.
            ctiCall.Freeze();
            ctiCalling.Freeze();
            ctiConnected.Freeze();
            ctiDisconnected.Freeze();
            ctiSleep.Freeze();
            ctiSynchronizing.Freeze();
            ctiOff.Freeze();
            ctiBlackIn.Freeze();
            ctiBroken.Freeze();
            ctiRing.Freeze();
            ctiWhiteIn.Freeze();
            ctiBRB.Freeze();
            ctiCall2.Freeze();
            ctiCalling2.Freeze();
            ctiConnected2.Freeze();
            ctiDisconnected2.Freeze();
            ctiSleep2.Freeze();
            ctiSynchronizing2.Freeze();
            ctiOff2.Freeze();
            ctiBlackIn2.Freeze();
            ctiBroken2.Freeze();
            ctiRing2.Freeze();
            ctiWhiteIn2.Freeze();
            ctiBRB2.Freeze();
        }

        #region IValueConverter Members

        /// <summary>
        /// value is unboxed straight to CTI_UserState, so null or a value of another type throws
        /// instead of returning an image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ImageSource ImageSourceFromState = null;

            // Every case has the same shape. The outer test reads TypeOfIcons on each call, so a
            // change affects only bindings evaluated afterwards, and the inner test checks only
            // whether parameter is null, never its value.
            switch ((CTI_UserState)value)
            {
                // GONE_HOME: the colour set gives the yellow ring for null and the white inner
                // image otherwise; the 2-suffix set gives null for null and the yellow 2-suffix
                // image otherwise.
                case CTI_UserState.GONE_HOME:
                    // Example: TypeOfIcons 1 with a null parameter returns the yellow ring, while
                    // TypeOfIcons 0 with a null parameter returns null.
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiBRB;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            // In the 2-suffix set a null parameter yields no image for this state,
                            // so the ring layer shows nothing.
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiBRB2;
                        }
                    }
                    break;
                // CALLING_ON and ON_BREAK map identically, both to the khaki images: khaki ring or
                // white inner in the colour set, nothing or khaki 2-suffix in the other.
                case CTI_UserState.CALLING_ON:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiSleep;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiSleep2;
                        }
                    }
                    break;
                // Same result as CALLING_ON for every combination of TypeOfIcons and parameter.
                case CTI_UserState.ON_BREAK:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiSleep;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiSleep2;
                        }
                    }
                    break;
                // ON_CALL: red call image or white inner in the colour set; nothing or the red
                // call 2-suffix image in the other.
                case CTI_UserState.ON_CALL:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiCall;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiCall2;
                        }
                    }
                    break;
                // RING_ON: the colour set gives the red ring or the white inner image, but the
                // 2-suffix set returns null for both parameter values, so ringing shows no icon
                // there.
                case CTI_UserState.RING_ON:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiRing;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else //no swap function available yet
                        {
                            ImageSourceFromState = null;
                        }
                    }
                    break;
                // ACD_STATION_ERROR uses the silver broken images in the same pattern as ON_CALL.
                case CTI_UserState.ACD_STATION_ERROR:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiBroken;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiBroken2;
                        }
                    }
                    break;
                // ACD_CALLING_ON uses the red calling images in the same pattern as ON_CALL.
                case CTI_UserState.ACD_CALLING_ON:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiCalling;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiCalling2;
                        }
                    }
                    break;
                // CONNECTING is one of two states where the 2-suffix set returns an image for a
                // null parameter: the gray disconnected ring, and the white inner 2-suffix image
                // otherwise, so in that set its ring matches DISCONNECTED and only the inner image
                // differs.
                case CTI_UserState.CONNECTING:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiSynchronizing;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiDisconnected2;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn2;
                        }
                    }
                    break;
                // CONNECTED: green ring or white inner in the colour set; nothing or the green
                // 2-suffix image in the other.
                case CTI_UserState.CONNECTED: // Connected - means hands-up ON
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiConnected;
                        }
                        else
                        {
                            ImageSourceFromState = ctiWhiteIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = null;
                        }
                        else
                        {
                            ImageSourceFromState = ctiConnected2;
                        }
                    }
                    break;
                // DISCONNECTED is the only state mapped to the black inner images, and the
                // 2-suffix set returns an image for both parameter values. Example: TypeOfIcons 1
                // with a null parameter gives the gray ring, and TypeOfIcons 2 with a non-null
                // parameter gives the black inner 2-suffix image.
                case CTI_UserState.DISCONNECTED:
                    if (QualaZo.Main.App.TypeOfIcons == 1)
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiDisconnected;
                        }
                        else
                        {
                            ImageSourceFromState = ctiBlackIn;
                        }
                    }
                    else
                    {
                        if (parameter == null)
                        {
                            ImageSourceFromState = ctiDisconnected2;
                        }
                        else
                        {
                            ImageSourceFromState = ctiBlackIn2;
                        }
                    }
                    break;
            }

            // A state without a case leaves the result null, so no image is shown.
            return ImageSourceFromState;
        }

        /// <summary>
        /// Returns the input unchanged rather than converting an image back to a state.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
