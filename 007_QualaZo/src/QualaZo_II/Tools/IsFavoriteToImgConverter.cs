/*
 * Chooses a star image or a tooltip for a favourite toggle. The value counts as favourite when it
 * is true, a favourite Group, or a ListViewItem whose ListView selection is all favourite
 * contacts; parameter 0 returns the image and 1 the tooltip.
 */
using System;
using System.Linq;
using SeldaRix.Data;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galrolia.Localization;
using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools
{
	class IsFavoriteToImgConverter : IValueConverter
	{
		public static ImageSource favorite_on = null;
		public static ImageSource favorite_off = null;
		
		static IsFavoriteToImgConverter()
		{
			// Both images are decoded at 14 pixels high and frozen once, so every conversion
			// shares them.
			favorite_on = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/UI/star_on.png", UriKind.RelativeOrAbsolute)) { DecodePixelHeight = 14 };
			favorite_on.Freeze();
			favorite_off = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/UI/star_off.png", UriKind.RelativeOrAbsolute)) { DecodePixelHeight = 14 };
			favorite_off.Freeze();
		}
 
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			ImageSource favOn = (ImageSource)favorite_off;
			string favTT = "Add To Favourites"._();

			object param = null;
			List<Contact> contacts = null;
			Group gr = value as Group;

			ListView listSample = null;
			if (value is ListViewItem)
			{
				listSample = VisualParent.FindParent<ListView>(value as ListViewItem);
				if (listSample != null)
				{
					try
					{
						// If a selected item is not a Contact the cast throws, the empty catch
						// leaves contacts null, and the result stays not favourite.
						contacts = listSample.SelectedItems.Cast<Contact>().ToList();
					}
					catch { }
				}
			}

			if ((object.Equals(value, true) || (contacts != null && CheckFavSelection(contacts))) || (gr != null && gr.IsFavourite))
			{
				favOn = (ImageSource)favorite_on;
				favTT = "Remove From Favourites"._();
			}

			if (System.Convert.ToInt32(parameter) == 0) //favImg
			{
				param = favOn;
			}
			else if (System.Convert.ToInt32(parameter) == 1) //favToolTip
			{
				param = favTT;
			}

			// Any other parameter returns null.
			return param;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		public static bool CheckFavSelection(List<Contact> contacts)
		{
			bool isFavo = false;
			// An empty selection counts as not favourite; three contacts with two favourites also
			// gives false.
			isFavo = (contacts.Where<Contact>(c => c.IsFavourite).Count()) == contacts.Count && contacts.Count > 0;
			return isFavo;
		}

	}
}
