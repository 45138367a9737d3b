using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Icon of a message by its kind: an SMS (external) or an internal chat message.
    /// </summary>
    static class MsgTypeToIconConverter
    {
        public static ImageSource GetImageSource(bool isExternal)
        {
            return new BitmapImage(new Uri(isExternal
                ? "pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Multi/sms.png"
                : "pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Multi/cloud22.png"));
        }
    }
}
