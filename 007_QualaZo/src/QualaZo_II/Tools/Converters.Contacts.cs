/*
 * WPF binding helpers for the contact views. DndConverter turns a do-not-disturb flag into a
 * cached icon of a requested height. DivCalConverter divides two bound doubles.
 * AddToGroupSelectionConverter checks whether every contact selected in the surrounding ListView
 * belongs to a group. NavigationService is an attached Text property that rebuilds a TextBlock's
 * inlines, turning URLs and e-mail addresses into hyperlinks that the shell opens when clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using QualaZo.Controller;
using SeldaRix.Data;
using System.Text.RegularExpressions;
using System.Diagnostics;
using QualaZo.Properties;
using System.Windows.Automation;
namespace QualaZo.QualaZo_II.Tools
{
    class DndConverter : IMultiValueConverter
    {
        /// <summary>
        /// Cache of loaded icons keyed by resource name plus height, for example "dnd_red24". It is
        /// shared by all converter instances.
        /// </summary>
        private static Dictionary<string, BitmapImage> images = null;

        static DndConverter()
        {
            images = null;
            InitContactDndIcons();
        }

        /// <summary>
        /// The converter parameter gives the icon height. For example, "16" yields 16, while null,
        /// empty or "abc" all fall back to 24.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int height = 24;
            if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                if (!int.TryParse(parameter.ToString(), out height))
                    height = 24;

            BitmapImage image = null;

            // An unset, null or missing value gives no image. A true flag gives the DND icon, and
            // false returns null so nothing is shown.
            if (values != null && values.Length >= 1 && values[0] != null && values[0] != DependencyProperty.UnsetValue)
            {
                bool isDnd = System.Convert.ToBoolean(values[0]);
                if (isDnd)
                {
                    image = GetImage("imageDnd_On", height);
                }
            }

            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static void InitContactDndIcons()
        {
            if (images == null)
            {
                images = new Dictionary<string, BitmapImage>();
            }
        }

        /// <summary>
        /// The name "imageDnd_On" maps to the file stem "dnd_red". Only the cache key carries the
        /// height; the URI always ends in "_24.ico", and DecodePixelHeight scales that file to the
        /// requested height.
        /// </summary>
        public static BitmapImage GetImage(string resource, int height)
        {
            if (resource == "imageDnd_On")
                resource = "dnd_red";

            if (images.ContainsKey(resource + height.ToString()))
                return images[resource + height.ToString()];
            else
            {
                string stickerIconuri = "pack://application:,,,/QualaZo;component/Resources/Awizo/ContactStates/v3_";
                string assemblyName = string.Empty;
                string extension = "_24.ico";

                BitmapImage customSticker = null;
                try
                {
                    Uri customStickerUri = new Uri(string.Format("{0}{1}{2}{3}", stickerIconuri, resource, assemblyName, extension), UriKind.RelativeOrAbsolute);

                    customSticker = new BitmapImage();
                    customSticker.BeginInit();
                    // OnLoad decodes the whole image during EndInit. IgnoreImageCache makes WPF
                    // load it fresh rather than reuse its own cached copy of the URI.
                    customSticker.CacheOption = BitmapCacheOption.OnLoad;
                    customSticker.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    customSticker.DecodePixelHeight = height;
                    customSticker.UriSource = customStickerUri;
                    customSticker.EndInit();
                }
                catch { }

                // If loading threw, customSticker may be null or partly initialised, and that
                // value is cached under the key. Later calls then return it without trying again.
                images.Add(resource + height.ToString(), customSticker);

                return customSticker;
            }
        }
    }

    /// <summary>
    /// Divides values[0] by values[1]. Both must be boxed doubles or the cast throws. For example,
    /// 300 and 4 give 75.0. A value count other than 2, or a divisor of 0, gives 0.
    /// </summary>
    class DivCalConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double c = 0;
            if (values.Length == 2)
            {
                double a = (double)values[0];
                double b = (double)values[1];
                if (b != 0)
                {
                    c = a / b;
                }
            }

            return c;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    class AddToGroupSelectionConverter : IMultiValueConverter
    {

        /// <summary>
        /// values[0] is the group and values[1] is an element inside the ListView. The result is
        /// true when every selected contact's Groups contains the group. With no selection, 0 == 0
        /// makes it true. A null group, or any exception, leaves the result false.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? result = false;
            List<Contact> selectedContacts = new List<Contact>();
            SeldaRix.Data.Group g = values[0] as SeldaRix.Data.Group;
            ListView listView = null;
            try
            {
                listView = VisualParent.FindParent<ListView>(values[1] as DependencyObject);
                if (listView != null)
                    selectedContacts = listView.SelectedItems.Cast<Contact>().ToList();
                if (g != null)
                    result = selectedContacts.Where(c => c.Groups.Contains(g)).Count() == selectedContacts.Count;
            }
            catch
            {

            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Both patterns are joined into one alternation with the URL pattern first, so a position
    /// matching both is treated as a URL.
    /// </summary>
    public static class NavigationService
    {
        private static readonly string RE_URL = @"(((ht|f)tps?:\/\/)|(www\.))[a-zA-Z0-9_\-.:#%+&amp;/~=}?]+";
        private static readonly string RE_EMAIL = @"([\w-\.]+)@((?:[\w]+\.)+)([a-zA-Z]{2,4})";
        public static string LinkRegex { get { return RE_URL + "|" + RE_EMAIL; } }

        /// <summary>
        /// Attached property: setting NavigationService.Text on a TextBlock runs OnTextChanged,
        /// which replaces the block's content.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(NavigationService), new PropertyMetadata(null, OnTextChanged));

        public static string GetText(DependencyObject d)
        {
            return d.GetValue(TextProperty) as string;
        }

        public static void SetText(DependencyObject d, string value)
        {
            d.SetValue(TextProperty, value);
        }

        /// <summary>
        /// Only TextBlocks are handled. Inlines are cleared on every change, so null or empty text
        /// leaves the block empty.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;
            if (textBlock == null)
                return;

            textBlock.Inlines.Clear();

            var streamText = (string)e.NewValue;

            if (string.IsNullOrEmpty(streamText))
            {
            }
            else
            {
                // When ShowComments is 1, only the text before the first '\n' is kept, with any
                // '\r' removed, and wrapping is turned off. If that first line is empty, the block
                // stays empty.
                if (GalroliaSettings.Default.ShowComments == 1)
                {
                    textBlock.TextWrapping = TextWrapping.NoWrap;
                    try
                    {
                        streamText = ((string)e.NewValue).Split('\n')[0].Replace(Environment.NewLine, string.Empty).Replace("\r", string.Empty); ;
                        if (string.IsNullOrEmpty(streamText))
                        {
                            return;
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    textBlock.TextWrapping = TextWrapping.Wrap;
                }

                var matches = new Regex(LinkRegex, RegexOptions.IgnoreCase).Matches(streamText);
                var startIndex = 0;
                foreach (Match match in matches)
                {
                    if (match.Index != startIndex)
                    {
                        var txt = streamText.Substring(startIndex, match.Index - startIndex);
                        textBlock.Inlines.Add(new Run(txt));
                    }

                    Hyperlink hyper = null;
                    try
                    {
                        hyper = new Hyperlink(new Run(match.Value.ToString()))
                        {
                            NavigateUri = new Uri(((match.Value.ToString().Contains("@")) ? "mailto:" : string.Empty) + match.Value.ToString(), UriKind.Relative)
                        };
                        hyper.Click += OnUrlClick;
                    }
                    catch
                    {
                        try
                        {
                            hyper = new Hyperlink(new Run(match.Value.ToString()))
                            {
                                NavigateUri = new Uri(((match.Value.ToString().Contains("@")) ? "mailto:" : string.Empty) + match.Value.ToString())
                            };
                            hyper.Click += OnUrlClick;
                        }
                        catch
                        {
                            // If both Uri attempts fail, the matched text is added as plain text,
                            // so no characters are lost.
                            hyper = null;
                        }
                    }
                    if (hyper != null)
                    {
                        textBlock.Inlines.Add(hyper);
                    }
                    else
                    {
                        textBlock.Inlines.Add(match.Value.ToString());
                    }
                    startIndex = match.Index + match.Length;
                }

                // Appends whatever follows the last match, or the whole text when nothing matched.
                if (startIndex < streamText.Length)
                {
                    textBlock.Inlines.Add(new Run(streamText.Substring(startIndex)));
                }
            }
        }

        /// <summary>
        /// Passes the link's URI string to the shell (UseShellExecute), so the operating system's
        /// default handler for that form, such as a browser or mail client, opens it.
        /// </summary>
        private static void OnUrlClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var link = (Hyperlink)sender;
            var psi = new ProcessStartInfo
               {
                   FileName = link.NavigateUri.ToString(),
                   UseShellExecute = true
               };
            var proc = new System.Diagnostics.Process();
            proc.StartInfo = psi;
            proc.Start();
        }
    }
}
