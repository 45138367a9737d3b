/*
 * Turns a contact row into one of three multi-binding outputs, chosen by the converter parameter:
 * a 20-pixel status image, a localized status caption, or the word "SMS" or "Message". A static
 * constructor decodes and freezes five sets of four images once, and all instances share them.
 * Convert takes the contact from values[0] and picks an image from its application state when it
 * has a number. Otherwise it falls back to IM presence and phone data. GetImage is a separate
 * lookup that loads status icons by name and height into a static cache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi;
using QualaZo.Properties;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    class StatusToSMSImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// Cache used by GetImage, keyed by resource name followed by height, e.g. "ok20". Only
        /// GetImage fills it, and nothing clears it.
        /// </summary>
        static Dictionary<string, BitmapImage> images;
        static ImageSource smsgray=null;
        static ImageSource smsblue=null;
        static ImageSource smsgreen = null;
        static ImageSource smsempty = null;
        static ImageSource treegray=null;
        static ImageSource treeblue = null;
        static ImageSource treegreen = null;
        static ImageSource treeempty = null;
        static ImageSource mangray = null;
        static ImageSource manblue = null;
        static ImageSource mangreen = null;
        static ImageSource manempty = null;
        static ImageSource dispgray = null;
        static ImageSource dispblue = null;
        static ImageSource dispgreen = null;
        static ImageSource dispempty = null;
        static ImageSource lightgray = null;
        static ImageSource lightblue = null;
        static ImageSource lightgreen = null;
        static ImageSource lightempty = null;

        /// <summary>
        /// Runs once, before the type is first used. DecodePixelHeight = 20 decodes each bitmap 20
        /// pixels high with its aspect ratio kept. Freeze makes each image read-only, so the same
        /// instance can be shared by every binding and thread without change tracking.
        /// </summary>
        static StatusToSMSImageConverter()
        {
            images = new Dictionary<string, BitmapImage>();
            smsgray = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Multi/sms_dark.png")) { DecodePixelHeight = 20 };
            smsblue = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/envelopeblue.png")) { DecodePixelHeight = 20 };
            smsgreen = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/envelopegreen.png")) { DecodePixelHeight = 20 };
            smsempty = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/mail_.png")) { DecodePixelHeight = 20 };
            smsblue.Freeze();
            smsgray.Freeze();
            smsgreen.Freeze();
            smsempty.Freeze();

            treegray = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/treegray.png")) { DecodePixelHeight = 20 };
            treeblue = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/treeyellow.png")) { DecodePixelHeight = 20 };
            treegreen = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/treegreen.png")) { DecodePixelHeight = 20 };
            treeempty = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/treered.png")) { DecodePixelHeight = 20 };
            treeblue.Freeze();
            treegray.Freeze();
            treegreen.Freeze();
            treeempty.Freeze();

            mangray = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/mangray.png")) { DecodePixelHeight = 20 };
            manblue = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/manyellow.png")) { DecodePixelHeight = 20 };
            mangreen = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/mangreen.png")) { DecodePixelHeight = 20 };
            manempty = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/manred.png")) { DecodePixelHeight = 20 };
            manblue.Freeze();
            mangray.Freeze();
            mangreen.Freeze();
            manempty.Freeze();

            dispgray = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dispgray.png")) { DecodePixelHeight = 20 };
            dispblue = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dispyellow.png")) { DecodePixelHeight = 20 };
            dispgreen = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dispgreen.png")) { DecodePixelHeight = 20 };
            dispempty = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dispred.png")) { DecodePixelHeight = 20 };
            dispblue.Freeze();
            dispgray.Freeze();
            dispgreen.Freeze();
            dispempty.Freeze();

            lightgray = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/lightgray.png")) { DecodePixelHeight = 20 };
            lightblue = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/lightyellow.png")) { DecodePixelHeight = 20 };
            lightgreen = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/lightgreen.png")) { DecodePixelHeight = 20 };
            lightempty = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/lightred.png")) { DecodePixelHeight = 20 };
            lightblue.Freeze();
            lightgray.Freeze();
            lightgreen.Freeze();
            lightempty.Freeze();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Result when no contact is found: the gray tree image, the caption "Unavailable" and
            // the word "SMS".
            ImageSource ret = treegray;

            Contact value = null;
            object imorequal = "SMS";
            // values[0] may be a list item wrapping a contact or a Contact itself. The wrapper is
            // tried first, and any other value leaves value null.
            if (values[0] as ContactsListItem != null)
            {
                value = (values[0] as ContactsListItem).Contact;
            }
            if (value == null)
            {
                if (values[0] as SeldaRix.Data.Contact != null)
                {
                    value = values[0] as SeldaRix.Data.Contact;
                }
            }

            // put_on_top holds the localized caption returned for parameter "0"; imorequal holds
            // the word returned for parameter "1".
            string put_on_top = I18N._("Unavailable");
            if (value != null)
            {
                // The application-state branch needs a non-empty Number and an AppState whose
                // parsed value is not UNAVAILABLE. AppState must be an EAppState member name,
                // because Enum.Parse throws on other text. E.g. Number "101" with AppState "BRB"
                // gives treeblue, "Be right back" and "Message".
                if (value.Number != null && value.Number.Length > 0 && !string.IsNullOrEmpty(value.AppState) && 
                    (EAppState)Enum.Parse(typeof(QualaZo.Model.ModelApi.Communication.Ctip2.EAppState), value.AppState) != EAppState.UNAVAILABLE)
                {
                    switch ((EAppState)Enum.Parse(typeof(QualaZo.Model.ModelApi.Communication.Ctip2.EAppState), value.AppState))
                    {
                        case EAppState.BRB:
                            ret = treeblue;
                            put_on_top = I18N._("Be right back");
                            imorequal = "Message";
                            break;
                        case EAppState.AVAILABLE:
                            ret = treegreen;
                            put_on_top = I18N._("Available");
                            imorequal = "Message";
                            break;
                        case EAppState.BUSY:
                            ret = treeempty;
                            put_on_top = I18N._("Busy");
                            imorequal = "Message";
                            break;
                        case EAppState.UNAVAILABLE:
                            ret = treegray;
                            put_on_top = I18N._("Unavailable");
                            imorequal = "Message";
                            break;
                        // Any other parsed state keeps imorequal at "SMS".
                        default:
                            put_on_top = I18N._("Unavailable");
                            ret = treegray;
                            break;
                    }
                }
                else
                {
                    // im
                    if (!string.IsNullOrEmpty(value.IM) && GalroliaSettings.Default.XMPPAccounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0 && value.IMState != null && value.IMState.Equals("available"))
                    {
                        // Reached when the contact has no number, no AppState, or state
                        // UNAVAILABLE. The green envelope needs a non-empty IM address, at least
                        // one configured XMPP account, and IMState exactly "available".
                        ret = smsgreen;
                        put_on_top = I18N._("Unavailable");
                        imorequal = "Message";
                    }
                    else if (value.HasAnyPhone)
                    {
                        // A contact with phones but no IM presence gets the gray tree when
                        // HasNumber is true and the gray envelope otherwise. imorequal stays
                        // "SMS".
                        if (value.HasNumber)
                        {
                            ret = treegray;
                        }
                        else
                        {
                            ret = smsgray;
                        }

                        put_on_top = I18N._("Unavailable");
                    }
                    else
                    {
                        // For a contact with no phones, internal, external, telephone and cell
                        // contacts that still report HasNumber get no image. All other contacts
                        // get the gray tree and "Message".
                        if (value.HasNumber
                            && (value.Type == TypeOfContact.PersonInternal 
                                || value.Type == TypeOfContact.Telephone 
                                || value.Type == TypeOfContact.Cell
                                || value.Type == TypeOfContact.PersonExternal))
                        {
                            ret = null; // blank image
                            put_on_top = I18N._("Unavailable");
                        }
                        else
                        {
                            ret = treegray;
                            put_on_top = I18N._("Unavailable");
                            imorequal = "Message";
                        }
                    }
                }
            }
            // The parameter is compared as text: "0" returns the caption and "1" returns the word.
            // Null or any other value returns the image, which may be null.
            object returnvalue = ret;
            if (parameter != null)
            {
                if (parameter.ToString() == "0")
                    returnvalue = put_on_top;
                if (parameter.ToString() == "1")
                    returnvalue = imorequal;
            }
            return returnvalue;
        }


        /// <summary>
        /// Loads a status icon from the Status resource folder at the requested decode height and
        /// reuses cached instances. Four status names are first mapped to icon file names, e.g.
        /// "ctiBRB" becomes "clock". Any other name is used unchanged as the file name.
        /// </summary>
        public BitmapImage GetImage(string resource, int height)
        {
            #region Handling phone tech status string in IMContactItem
            if (resource == "ctiAvailable")
            {
                resource = "ok";
            }
            else if (resource == "ctiUnavailable")
            {
                resource = "no";
            }
            else if (resource == "ctiBRB")
            {
                resource = "clock";
            }
            else if (resource == "xmppUnsubscribed")
            {
                resource = "unspecified";
            }
            #endregion

            // Cache hit: GetImage("ctiAvailable", 16) and GetImage("ok", 16) both use key "ok16"
            // and return the same instance.
            if (images.ContainsKey(resource + height.ToString())) return images[resource + height.ToString()];
            string baseUriStr = "/QualaZo;component/Resources/PhoneCTI/Status/";
            string suffixstr = "";
            string imageformat = ".png";
            BitmapImage image = null;
            try
            {
                // suffixstr is empty, so the URI is base + name + ".png", e.g.
                // "/QualaZo;component/Resources/PhoneCTI/Status/ok.png".
                Uri imageUri = new Uri(string.Format("{0}{1}{2}{3}", baseUriStr, resource, suffixstr, imageformat), UriKind.RelativeOrAbsolute);

                image = new BitmapImage();
                image.BeginInit();
                // OnLoad caches the decoded image in memory at load time, so the resource stream
                // is not held afterwards. DelayCreation postpones creating the image until it is
                // needed.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.DelayCreation;
                image.DecodePixelHeight = height;
                image.UriSource = imageUri;
                image.EndInit();
            }catch(IOException)
            {
            }
            // An IOException leaves image null, and that null is still cached. Later calls with
            // the same key return null without loading again.
            images.Add(resource + height.ToString(), image);
            return image;
        }

        /// <summary>
        /// One-way converter: returns null instead of throwing.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
