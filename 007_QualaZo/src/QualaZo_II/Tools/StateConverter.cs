/*
 * Picks a contact-state icon for WPF multi-binding and caches the loaded bitmaps. Convert reads a
 * state name from values[0] and an optional flag from values[2], whose text "false" swaps in the
 * outer-contact icon. It takes the icon height from the converter parameter, and exactly four
 * bound values select the alternate "+" icon set. GetImage maps a logical name such as "imageCall"
 * to a file name, builds a pack URI under Resources/Awizo/ContactStates, and stores the
 * BitmapImage in the static images dictionary keyed by name and height. The static GetImage,
 * GetImagePNG and GetBImage overloads load one resource without caching.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace QualaZo.QualaZo_II.Tools
{
	internal class StateConverter: IMultiValueConverter
	{
		public static Coordinates<uint, uint> BIG;

		public static Coordinates<uint, uint> NORMAL;

		public static Coordinates<uint, uint> SMALL;

		/// <summary>
		/// Shared cache of built icons keyed by final file name plus decode height, filled by the
		/// instance GetImage.
		/// </summary>
		public static Dictionary<string, BitmapImage> images;

		/// <summary>
		/// The static constructor sets the three size pairs and then creates the image cache.
		/// InitContactStatesIcons only creates it while images is null, so the null assignment must
		/// come first.
		/// </summary>
		static StateConverter()
		{
			StateConverter.BIG = new Coordinates<uint, uint>(250u, 100u);
			StateConverter.NORMAL = new Coordinates<uint, uint>(150u, 50u);
			StateConverter.SMALL = new Coordinates<uint, uint>(200u, 75u);
			StateConverter.images = null;
			StateConverter.InitContactStatesIcons();
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			int num = 24;
			bool flag = false;
			// Exactly four bound values turn on the "+" icon set; three or five leave it off.
			if (values != null && values.Count<object>() == 4)
			{
				flag = true;
			}
			// A numeric parameter sets the decode height, so "32" gives 32. A failed TryParse
			// writes 0 into num, so num is set back to 24. A null or empty parameter keeps 24.
			if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()) && !int.TryParse(parameter.ToString(), out num))
			{
				num = 24;
			}
			// The starting image is the free icon, which stays when values[0] is null, UnsetValue
			// or an unknown state name.
			BitmapImage image = this.GetImage("imageFree", num, flag);
			// values[2] reading "False" in any casing makes the outer-contact icon the fallback
			// before the state is read.
			if (values != null && values.Length > 2 && values[2] != null && values[2] != DependencyProperty.UnsetValue)
			{
				if (values[2].ToString().ToLower() == "False".ToLower())
				{
					image = this.GetImage("outer", num, flag);
				}
			}
			if (values != null)
			{
				if (values.Length >= 1)
				{
					if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
					{
						try
						{
							string str = values[0].ToString();
							if (str != null)
							{
								// State names match case-sensitively. BUSY and CALL share the call
								// icon, and OFF and OUTOFORDER share the off icon.
								switch (str)
								{
								case "FREE":
								{
									image = this.GetImage("imageFree", num, flag);
									break;
								}
								case "OFF":
								{
									image = this.GetImage("imageOff", num, flag);
									break;
								}
								// SLEEP ends with the free icon whatever values[1] holds.
								case "SLEEP":
								{
									image = this.GetImage("imageFree", num, flag);
									if (values[1] != null)
									{
										if (values[1].ToString() != "UNAVAILABLE")
										{
											image = this.GetImage("imageFree", num, flag);
										}
									}
									break;
								}
								case "BUSY":
								case "CALL":
								{
									image = this.GetImage("imageCall", num, flag);
									break;
								}
								case "RING":
								{
									image = this.GetImage("imageRing", num, flag);
									break;
								}
								case "BRB":
								{
									image = this.GetImage("imageBrb", num, flag);
									break;
								}
								case "OUTOFORDER":
								{
									image = this.GetImage("imageOff", num, flag);
									break;
								}
								default:
								{
									break;
								}
								}
							}
						}
						catch (InvalidCastException invalidCastException)
						{
						}
					}
				}
			}
			else
			{
				// A null values array returns the free icon built above.
				return image;
			}
			// Repeats the values[2] test so that "False" replaces the icon chosen by the switch.
			// For example, state "RING" with values[2] false ends as the outer-contact icon, not
			// the bell.
			if (values != null && values.Length > 2 && values[2] != null && values[2] != DependencyProperty.UnsetValue)
			{
				if (values[2].ToString().ToLower() == "False".ToLower())
				{
					image = this.GetImage("outer", num, flag);
				}
			}
			return image;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Loads an .ico from an application resource URI and returns its first frame without
		/// caching; an IOException gives null.
		/// </summary>
		public static BitmapFrame GetImage(string resourse)
		{
			BitmapFrame item = null;
			try
			{
				Uri uri = new Uri(resourse, UriKind.RelativeOrAbsolute);
				using (Stream stream = Application.GetResourceStream(uri).Stream)
				{
					IconBitmapDecoder iconBitmapDecoder = new IconBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
					item = iconBitmapDecoder.Frames[0];
				}
			}
			catch (IOException oException)
			{
			}
			return item;
		}

		/// <summary>
		/// Resolves a logical image name to a cached BitmapImage at the given decode height. Names
		/// outside the switch pass through unchanged and are used as the file name.
		/// </summary>
		public BitmapImage GetImage(string resource, int height, bool icons)
		{
			if (!icons)
			{
				string str = resource;
				if (str != null)
				{
					switch (str)
					{
						case "imageFree":
							resource = "green";
							break;

						case "imageOff":
							resource = "grey";
							break;

						case "imageBusy":
							resource = "red_busy";
							break;

						case "imageCall":
							resource = "red_call";
							break;

						case "imageRing":
							resource = "bell";
							break;

						case "imageSleep":
							resource = "blue";
							break;

						case "imageBrb":
							resource = "brb";
							break;

						case "imageOutoforder":
							resource = "black";
							break;

						case "outer":
							resource = "outercontact";
							break;

						default:
							break;

					

					}
				}
			}
			else
			{
				// The icon set appends "+" to the file name, which makes the cache key distinct.
				// The "+" is stripped again when the URI is built, and the v3_ prefix is forced.
				string str1 = resource;
				if (str1 != null)
				{
					switch (str1)
					{
						case "imageFree":
							resource = "green+";
							break;

						case "imageOff":
							resource = "grey+";
							break;

						case "imageBusy":
							resource = "red_busy+";
							break;

						case "imageCall":
							resource = "red_call+";
							break;

						case "imageRing":
							resource = "bell+";
							break;

						case "imageSleep":
							resource = "blue+";
							break;

						case "imageBrb":
							resource = "brb+";
							break;

						case "imageOutoforder":
							resource = "black+";
							break;

						case "outer":
							resource = "outercontact+";
							break;

						default:
							break;

						

					}
				}
			}
			// The cache key is the final name plus the height, such as "red_call24" or
			// "red_call+24"; a hit returns the stored image without building a new one.
			if (StateConverter.images.ContainsKey(string.Concat(resource, height.ToString())))
			{
				return StateConverter.images[string.Concat(resource, height.ToString())];
			}
			// Main.App.TypeOfIcons 0 selects the v4_ file prefix, and any other value selects v3_.
			string tYPE = (Main.App.TypeOfIcons == 0 ? "pack://application:,,,/QualaZo;component/Resources/Awizo/ContactStates/v4_" : "pack://application:,,,/QualaZo;component/Resources/Awizo/ContactStates/v3_");
			if (icons)
			{
				tYPE = "pack://application:,,,/QualaZo;component/Resources/Awizo/ContactStates/v3_";
			}
			string str2 = string.Empty;
			// The file suffix stays _24.ico for every height; DecodePixelHeight below decodes the
			// image at the requested height.
			string str3 = "_24.ico";
			BitmapImage bitmapImage1 = null;
			try
			{
				string tYPE1 = resource;
				// Example: "imageCall" with height 32, icons false and TypeOfIcons 0 gives
				// .../ContactStates/v4_red_call_24.ico, decoded 32 pixels high and cached as
				// "red_call32".
				Uri uri = new Uri(string.Format("{0}{1}{2}{3}", new object[] { tYPE, tYPE1.Replace("+", ""), str2, str3 }), UriKind.RelativeOrAbsolute);
				bitmapImage1 = new BitmapImage();
				bitmapImage1.BeginInit();
				// OnLoad keeps the decoded pixels in memory, and DelayCreation defers
				// initialization until the image is first needed.
				bitmapImage1.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage1.CreateOptions = BitmapCreateOptions.DelayCreation;
				bitmapImage1.DecodePixelHeight = height;
				bitmapImage1.UriSource = uri;
				bitmapImage1.EndInit();
			}
			catch (IOException oException)
			{
			}
			// The result is added even when an IOException left it null, so later calls with the
			// same key get that null from the cache.
			StateConverter.images.Add(string.Concat(resource, height.ToString()), bitmapImage1);
			return bitmapImage1;
		}

		/// <summary>
		/// Works like the .ico loader but decodes a PNG resource and returns its first frame, or
		/// null on IOException.
		/// </summary>
		public static BitmapFrame GetImagePNG(string resourse)
		{
			BitmapFrame item = null;
			try
			{
				Uri uri = new Uri(resourse, UriKind.RelativeOrAbsolute);
				using (Stream stream = Application.GetResourceStream(uri).Stream)
				{
					PngBitmapDecoder pngBitmapDecoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
					item = pngBitmapDecoder.Frames[0];
				}
			}
			catch (IOException oException)
			{
			}
			return item;
		}

		/// <summary>
		/// Loads an image by URI and freezes it, which makes it read-only and usable from other
		/// threads; it is not cached.
		/// </summary>
		public static BitmapImage GetBImage(string resourse)
		{
			Uri uri = new Uri(resourse, UriKind.RelativeOrAbsolute);
			BitmapImage bitmapImage = new BitmapImage(uri);
			bitmapImage.Freeze();
			return bitmapImage;
		}

		/// <summary>
		/// Creates the shared cache once. GetImage reads images directly, so this must run before
		/// any conversion.
		/// </summary>
		private static void InitContactStatesIcons()
		{
			if (StateConverter.images == null)
			{
				StateConverter.images = new Dictionary<string, BitmapImage>();
				string appDataFolder = string.Empty;
			}
		}
	}
}
