/*
 * WPF binding converters for the phone UI turn view-model values into display values: an arrow
 * outline and tooltip for the group expander, a visibility per call direction, an add or edit
 * icon, a filtered list of groups and a coloured presence dot. Bitmaps are built from pack URIs
 * that point into the assembly's resources, and are frozen so one instance can be handed to many
 * bindings. Each converter works in one direction only: every ConvertBack throws
 * NotSupportedException, so a binding that uses one of them must not write back to its source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using SeldaRix.Data.History;
using SeldaRix.Data;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Galrolia.Localization;
using System.Windows.Controls;
using System.Windows;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Model.ModelApi.Storage.Book;

namespace QualaZo.QualaZo_II.Tools
{
    #region PhoneCTI

    #region ContactsTab

    /// <summary>
    /// Converts {IsAnyNodeExpanded Value} to Pointcollection used for matching the correct Path when Expander is hovered
    /// </summary>
    class IsAnyNodeExpToPoints : IValueConverter
    {
        /// <summary>
        /// Converts {IsAnyNodeExpanded Value} to Pointcollection used for matching the correct Path when Expander is hovered
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The default outline is a downward arrow in a 2 by 2 box, going top-left,
            // bottom-middle, top-right, and it matches the collapse tooltip.
            PointCollection points = new PointCollection();
            string tooltip = I18N._("Collapse Groups");
            object returnValue = null;
            points.Add(new Point(0, 0));
            points.Add(new Point(1, 2));
            points.Add(new Point(2, 0));
            // Only a boxed false switches to the right-pointing arrow (0,0),(2,1),(0,2) and the
            // expand tooltip, while true, null or any other value keeps the collapse form.
            if (object.Equals(value, false))
            {
                tooltip = I18N._("Expand Groups");
                points.Clear();
                points.Add(new Point(0, 0));
                points.Add(new Point(2, 1));
                points.Add(new Point(0, 2));
            }
            // The parameter chooses what is returned: 1, or the string "1", returns the tooltip
            // text, and anything else returns the PointCollection. A null parameter converts to 0
            // and so yields the points, while a non-numeric string makes Convert.ToInt32 throw.
            if (System.Convert.ToInt32(parameter) == 1)
                returnValue = tooltip;
            else
                returnValue = points;
            return returnValue;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region CallsTab

    #region CallDetailsWindow
    /// <summary>
    /// Converts {IN or OutgoingCallLogItem.ConnectionDirectionString} to Visibility for displaying the respective image
    /// </summary>
    class DirectionToVisibility : IMultiValueConverter
    {
        /// <summary>
        /// Converts {IN or OutgoingCallLogItem.ConnectionDirectionString} to Visibility for displaying the respective image
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility result = Visibility.Visible;
            // Inputs are positional: values[0] is the image control whose Tag names the direction
            // it shows, and values[1] is the call item. If the array is shorter or the types
            // differ, the image stays visible.
            if (values != null && values.Length >= 2 && values[0] is Control && values[1] is HistoryCallItem)
            {
                string control = ((Control)values[0]).Tag.ToString();
                HistoryCallItem history = values[1] as HistoryCallItem;
                // The Tag match is case sensitive. An "IN" image is hidden unless the call is
                // inbound, an "OUT" image is hidden unless it is outbound, and a control with any
                // other Tag is left visible.
                if (control.Equals("IN"))
                {
                    if (history.ConnectionDirection != CallConnectionDirection.inbound)
                    {
                        result = Visibility.Collapsed;
                    }
                }
                else if (control.Equals("OUT"))
                {
                    if (history.ConnectionDirection != CallConnectionDirection.outbound)
                    {
                        result = Visibility.Collapsed;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #endregion

    #region ActionTab

    #region EditOrAddImg
    /// <summary>
    /// Converts { value Contact.Id } to an edit or add image, and returns the result
    /// </summary>
    class ContactIdToEditOrAddImg : IValueConverter
    {
        /// <summary>
        /// A static constructor runs once for the type before its first use, so both icons are
        /// decoded once and shared by every instance of this converter.
        /// </summary>
        static ContactIdToEditOrAddImg()
        {
            addImageSource = null;
            editImageSource = null;
            addImageSource = new BitmapImage(new Uri(@"/QualaZo;component/Resources/PhoneCTI/CallWindow/add_plus_green_16.ico", UriKind.RelativeOrAbsolute));
            addImageSource.Freeze(); // must freeze as assigned from static here to different objects.
            editImageSource = new BitmapImage(new Uri(@"/QualaZo;component/Resources/PhoneCTI/CallWindow/edit_pen_16.ico", UriKind.RelativeOrAbsolute));
            editImageSource.Freeze();
        }

        private static ImageSource addImageSource;
        private static ImageSource editImageSource;

        /// <summary>
        /// Converts a { value Contact.Id } to an edit or add image, and returns the result
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource editOrAdditImageSource = addImageSource;
            // value.Equals(0) is true only for a boxed Int32 zero, so null or int 0 gives the add
            // icon. Any other value, including a zero of another numeric type or the string "0",
            // gives the edit icon.
            if (value != null && !value.Equals(0))
            {
                editOrAdditImageSource = editImageSource;
            }
            return editOrAdditImageSource;
        }


        /// <summary>
        /// Not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion    

    #endregion

    #region Contact - 
    /// <summary>
    /// diali 5.2.1.1
    /// </summary>
    public class FetchingNonsystemGroups : IValueConverter
    {
        /// <summary>
        ///  Using this class, we can fetch all non-system groups either for XMPP contacts group\nor for the DIALi contact group. The choice is made based on the parameter:
        ///TRUE – contacts groups for XMPP contacts
        ///FALSE – contact provider groups - DIALi contacts    
        ///  </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The result stays null when value is not an ObservableCollection<Group>. Otherwise a
            // new List is built, so the bound source collection is never modified.
            List<Group> result = null;
            ObservableCollection<Group> dbGroups = value as ObservableCollection<Group>;
            // The parameter counts as true when its text equals "true" ignoring case, so both a
            // bool true and the string "True" select the stricter filter. Null or any other text
            // means false.
            bool isXMPP = parameter != null ? (parameter.ToString().ToLower() == true.ToString().ToLower()) : false;

            if (dbGroups != null)
            {
                // Groups with a negative Id are dropped, and Id 0 and above are kept.
                result = dbGroups.Where(g => g.Id >= 0).ToList(); //from the second one do not retrieve the system group
            }

            // With the flag set, favourite groups are removed as well. For example, with Ids -1, 0
            // and 3 where group 3 is the favourite, only group 0 remains.
            if (isXMPP && result != null)
            {
                //XMPP contact group
                result = result.Where(g => g.IsFavourite == false).ToList(); //the second one has no favourite group associated
            }

            return result;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    /// <summary>
    /// Diali 5.1 - Sprint 2
    /// </summary>
    class RCPStateToImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// These fields are shared by all instances, and the ten dot images among them are assigned
        /// by the instance constructor below.
        /// </summary>
        private static ImageSource dotgreen = null;
        private static ImageSource dotyellow = null;
        private static ImageSource dotred = null;
        private static ImageSource dotblack = null;
        private static ImageSource dotblue = null;
        private static ImageSource dotgray = null;
        private static ImageSource dotorange = null;
        private static ImageSource dotviolet = null;
        private static ImageSource dotpink = null;
        private static ImageSource dotbrown = null;

        private static ImageSource usergreen = null;
        private static ImageSource useryellow = null;
        private static ImageSource userred = null;

        private static ImageSource stategreen = null;
        private static ImageSource stateyellow = null;
        private static ImageSource statered = null;
        /// <summary>
        /// Each construction reloads and replaces all ten static dot images, so the bitmaps
        /// returned by every instance are the ones loaded by the most recently created instance.
        /// </summary>
        public RCPStateToImageConverter()
        {
            // DecodePixelHeight and DecodePixelWidth make the decoder produce a 14 by 14 bitmap,
            // so memory use stays small whatever the size of the source file.
            dotgreen = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotgreen.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotyellow = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotyellow.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotred = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotred.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotblack = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotblack.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotblue = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotblue.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotgray = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotgray.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotorange = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotorange.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotviolet = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotviolet.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotpink = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotpink.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            dotbrown = new BitmapImage(new Uri(@"pack://application:,,,/QualaZo;component/Resources/PhoneCTI/ContactsControl/dotbrown.png"))
            {
                DecodePixelHeight = 14,
                DecodePixelWidth = 14
            };

            // Freezing makes each bitmap read-only, so it can be shared by many bindings and used
            // from threads other than the one that created it.
            dotgreen.Freeze();
            dotyellow.Freeze();
            dotred.Freeze();
            dotblack.Freeze();
            dotblue.Freeze();
            dotgray.Freeze();
            dotorange.Freeze();
            dotviolet.Freeze();
            dotpink.Freeze();
            dotbrown.Freeze();
        }
        #region IMultiValueConverter.Convert

        /// <summary>
        /// Diali 5.1 - Sprint 2
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource returnValue = null;
            Contact contact = null;
            // values[0] may be a list item that wraps a contact, or a contact itself. The wrapper
            // is tried first, and the plain Contact check runs only when no contact came from it.
            if (values[0] as ContactsListItem != null)
            {
                contact = (values[0] as ContactsListItem).Contact;
            }
            if (contact == null && values[0] is Contact)
            {
                contact = values[0] as Contact;
            }
            // A missing contact, or a contact without a CustomState, gets no image.
            if (contact != null && contact.CustomState != null)
            {
                // Each of the ten listed presence values maps to one colour, for example available
                // gives green and dnd gives yellow. Any other value returns null, so no dot is
                // drawn.
                switch (contact.CustomState.Value)
                {
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.available: returnValue = dotgreen;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.busy: returnValue = dotred;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.dnd: returnValue = dotyellow;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.notavailable: returnValue = dotblack;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.brb: returnValue = dotgray;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.lunch: returnValue = dotblue;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.meeting: returnValue = dotviolet;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.offwork: returnValue = dotpink;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.travel: returnValue = dotorange;
                        break;
                    case (int)QualaZo.Models.PhoneCTI.DefaultPresence.vacation: returnValue = dotbrown;
                        break;
                    default: returnValue = null;
                        break;
                }
            }
            return returnValue;
        }

        #endregion

        /// <summary>
        /// Not supported
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Diali 5.1 - Sprint 2
    /// </summary>
    class StatusToImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// This is a cache of status images shared by all instances. Its key is the mapped resource
        /// name followed by the height, for example "ok10".
        /// </summary>
        private static Dictionary<string,BitmapImage> images;
        static StatusToImageConverter()
        {
            images = new Dictionary<string, BitmapImage>();
        }

        #region IMultiValueConverter.Convert

        /// <summary>
        /// Diali 5.1 - Sprint 2
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int imageHeight = 10;
            // A non-empty parameter sets the pixel height. int.TryParse leaves 0 when it fails, so
            // the height is set back to 10 in that case, and a null or empty parameter keeps the
            // default of 10.
            if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()) && !int.TryParse(parameter.ToString(), out imageHeight)) imageHeight = 10;
            ImageSource returnValue = null;
            return returnValue;
        }

        public BitmapImage GetImage(string resource, int height)
        {
            // Presence names are mapped to image file names before the lookup, so "ctiAvailable"
            // and "ok" resolve to the same cache entry.
            if (resource == "ctiAvailable") resource = "ok";
            if (resource == "ctiUnavailable") resource = "no";
            if (resource == "ctiBRB") resource = "clock";
            if (resource == "xmppUnsubscribed") resource = "unspecified";
            // The key joins the mapped name and the height, so the same picture requested at
            // heights 10 and 16 uses two separate entries.
            if (images.ContainsKey(resource + height.ToString())) return images[resource + height.ToString()];
            string basePath = @"/QualaZo;component/Resources/PhoneCTI/Status/";
            string extraPath = string.Empty;
            string fileExtension = ".png";
            BitmapImage image = null;
            return image;
        }
        #endregion

        /// <summary>
        /// Not supported
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion
}
