/*
 * Picks a background brush for a display element by whether it holds content: each call loads the
 * shared style dictionary, returns DisplayNormalBackground by default, and returns
 * DisplayActiveBackground when the value is a DisplayData with any info string differing from
 * empty. Conversion is one-way.
 */
using System;
using QualaZo.Model.ModelApi;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace QualaZo.QualaZo_II.Tools
{
    public class DisplayDataToBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dict = new ResourceDictionary();
            dict.Source = new Uri("/QualaZo;component/Resources/Awizo/CommonStyles/CommonStyle.xaml", UriKind.RelativeOrAbsolute);
            Brush result = dict["DisplayNormalBackground"] as Brush;
            if (value != null)
            {
                if (value is Model.ModelApi.DisplayableData.DisplayData)
                {
                    Model.ModelApi.DisplayableData.DisplayData disData = value as Model.ModelApi.DisplayableData.DisplayData;
                    // A null string also differs from String.Empty, so a DisplayData whose
                    // BaseInfo is null already yields the active brush.
                    if (disData != null && (disData.BaseInfo != String.Empty || disData.MinorInfo != String.Empty || disData.SupportInfo != String.Empty))
                    {
                        result = dict["DisplayActiveBackground"] as Brush;
                    }
                }
            }
            return result;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
