/*
 * Maps an SMS status to an image or to tooltip text from I18N._, chosen by the binding's target
 * type.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Galrolia.Localization;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using SeldaRix.Data.History;

namespace QualaZo.QualaZo_II.Tools {
	class SmsStateConverter : IValueConverter {
		/// <summary>
		/// Both arrays have one slot per SmsStatus name and are indexed by the status's integer
		/// value, so that value must lie between zero and the name count minus one.
		/// </summary>
		static ImageSource[] images = new ImageSource[Enum.GetNames(typeof(SmsStatus)).Count()];
		static string[] toolTips = new string[images.Count()];
		static SmsStateConverter() {
			// Only Incomming gets an image; the other slots stay null, so an image binding for
			// those statuses gets null.
			images[(int)SmsStatus.Incomming] = new BitmapImage(new Uri("/QualaZo;component/Resources/PhoneCTI/CallWindow/incommingStatus.png", UriKind.RelativeOrAbsolute));
			 toolTips[(int)SmsStatus.Read] = I18N._("Read");
			 toolTips[(int)SmsStatus.Delivered] = I18N._("Delivered");
			 toolTips[(int)SmsStatus.Incomming] = I18N._("Incomming");
			 // IncomingDelivered reuses the "Incomming" text.
			 toolTips[(int)SmsStatus.IncomingDelivered] = I18N._("Incomming");
			 toolTips[(int)SmsStatus.NotReceived] = I18N._("NotReceived");
			 toolTips[(int)SmsStatus.NotDelivered] = I18N._("NotDelivered");
			 toolTips[(int)SmsStatus.Received] = I18N._("Received");
			 toolTips[(int)SmsStatus.Rejected] = I18N._("Rejected");
			 toolTips[(int)SmsStatus.Sending] = I18N._("Sending");
			 toolTips[(int)SmsStatus.Sent] = I18N._("Sent");
		}
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			object returnValue = null;
			SmsStatus? state = null;
			string ttname = targetType.Name;
			try {
				// Accepts a status name or a numeric string; a null value or unparsable text is
				// caught and leaves state empty, so null is returned.
				state = (SmsStatus?)Enum.Parse(typeof(SmsStatus), value.ToString());
			} catch { }
			if (state.HasValue) {
				// Any target type not named exactly ImageSource gets the tooltip text.
				if (ttname == "ImageSource")
					returnValue = images[(int)state.Value];
				else
					returnValue = toolTips[(int)state.Value];
			}
			return returnValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
