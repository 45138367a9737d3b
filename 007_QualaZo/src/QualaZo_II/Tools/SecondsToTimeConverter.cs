/*
 * Formats a count of whole seconds as HH:MM:SS. The value is parsed from its string form, so
 * non-numeric input throws FormatException, and null gives an empty string. For example, 3725
 * seconds is 1 h 2 min 5 s and becomes "01:02:05". Only the hours component is shown, so whole
 * days are dropped: 90000 s gives "01:00:00". Both branches produce the same layout.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    [ValueConversion(typeof(TimeSpan), typeof(String))]
    public class SecondsToTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            string szTime = string.Empty;

            if (value != null)
            {
                TimeSpan elapsedTime = new TimeSpan(long.Parse(value.ToString()) * 10000000);
                if (elapsedTime.Hours == 0)
                {
                    szTime = string.Format("00:{0}:{1}", elapsedTime.Minutes.ToString("00"), elapsedTime.Seconds.ToString("00"));
                }
                else
                {
                    szTime = string.Format("{0}:{1}:{2}", elapsedTime.Hours.ToString("00"), elapsedTime.Minutes.ToString("00"), elapsedTime.Seconds.ToString("00"));
                }
            }

            return szTime;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
