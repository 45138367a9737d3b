/*
 * Helpers for a one-way WPF multi-value converter that filters and ranks contacts for a contact
 * list. Search text is handled in two modes: space-separated words, where every word must appear
 * in some contact field, or quoted phrases, where each phrase must match a comment or number.
 * CheckDistance scores how close a contact is to the search text using DamerauDistance. Other
 * helpers count contacts in groups and detect favourites. Four built-in groups with negative Ids
 * are kept per instance, and a static contact list is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Galrolia.Localization;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
	partial class GetContactsListFromGroup : IMultiValueConverter
	{
		/// <summary>
		/// Built-in groups use negative Ids from -100 to -103. They start expanded and take
		/// localized titles from I18N._.
		/// </summary>
		private Group otherContactsGroup = new Group()
		{
			Comment = I18N._("Suggestions"),
			IsExpanded = true,
			Id = -100
		};

		private Group todayContactsGroup = new Group()
		{
			Comment = I18N._("Today"),
			IsExpanded = true,
			Id = -101
		};

		private Group yesterdayContactsGroup = new Group()
		{
			Comment = I18N._("Yesterday"),
			IsExpanded = true,
			Id = -102
		};

		private Group olderContactsGroup = new Group()
		{
			Comment = I18N._("Older"),
			IsExpanded = true,
			Id = -103
		};

		private bool FullfillsCriteria(string searchText, ContactsListItem recordrow, AppUser appUser)
		{
			var words = searchText.Split(new char[] { '"', '+' });//in tis case "any" "any" any - since any words by default are trated as full phrase search
			bool ret = false;

			if (recordrow != null)
				if (recordrow != null)
				{
					ContactsListItem d = recordrow;
					// Only CONTACT items that have a Contact can match. The contact comment must
					// equal one split word, ignoring case. After that, some word must equal the
					// contact number or one of its phone numbers, or a CLIR value is enough.
					if (d.ItemType == ContactsListItemType.CONTACT && d.Contact != null)
					{
						// Example: `"Alice"+"123"` splits into "", "Alice", "", "", "123", "".
						// Empty parts are skipped, so a contact with comment "alice" and number
						// "123" returns true.
						foreach (var s in words)
							if (!string.IsNullOrEmpty(s) && !string.IsNullOrEmpty(d.Contact.Comment) && d.Contact.Comment.ToLower() == s.ToLower())
							{
								foreach (var ss in words)
									if ((!string.IsNullOrEmpty(ss) && !string.IsNullOrEmpty(d.Contact.Number) && d.Contact.Number.ToLower() == ss.ToLower()) || d.Contact.CLIR != null)
									{
										ret = true;
										// This break ends only the inner word loop. Because ret is
										// never set back to false, one hit decides the result.
										break;
									}
									else
										if (d.Contact.Phones != null && d.Contact.Phones.Any())
									{
										foreach (var phone in d.Contact.Phones)
											if ((!string.IsNullOrEmpty(ss) && !string.IsNullOrEmpty(phone.Number) && phone.Number.ToLower() == ss.ToLower()) || phone.CLIR)
											{
												ret = true;
												break;
											}
									}
							}
					}
				}

			return ret;
		}

		/// <summary>
		/// Scores a contact against the search text. The code treats larger DamerauDistance values
		/// as closer matches: it keeps the maximum per field and ranks values near 0.9 as strong.
		/// The return value is 1.0, 0.9, the mean of six field scores, or 2.0 when there is no
		/// contact.
		/// </summary>
		private static double CheckDistance(ContactsListItem x, string searchText)
		{
			double result = 0.0;
			double number = 0.0;
			double phone_number = 0.0;
			double service_id = 0.0;
			double comment = 0.0;
			double phone_comment = 0.0;
			double info = 0.0;

			if (x.Contact != null)
			{
				if (x.Contact.Number != null && x.Contact.Number.ToLower().Contains_Special(searchText.ToLower()))
				{
					number = x.Contact.Number.DamerauDistance(searchText);
				}
				// Phones with CLIR are left out of number and service-id scoring, but not out of
				// phone-comment scoring.
				if (x.Contact.Phones.Any(p => !p.CLIR && p.Number.ToLower().Contains_Special(searchText.ToLower())))
				{
					foreach (Phone phone in x.Contact.Phones.Where(p => !p.CLIR && p.Number.ToLower().Contains_Special(searchText.ToLower())))
					{
						if (phone.Number.DamerauDistance(searchText) > phone_number)
						{
							phone_number = phone.Number.DamerauDistance(searchText);
						}
					}
				}
				// '#' and '*' are removed from the search text before service ids are compared, so
				// "*12#" is matched as "12".
				if (x.Contact.Phones.Any(p => !p.CLIR && !string.IsNullOrEmpty(p.ServiceId) && p.ServiceId.ToLower().Contains_Special(searchText.ToLower().Replace("#", "").Replace("*", ""))))
				{
					foreach (Phone phone in x.Contact.Phones.Where(p => !p.CLIR && !string.IsNullOrEmpty(p.ServiceId) && p.ServiceId.ToLower().Contains_Special(searchText.ToLower().Replace("#", "").Replace("*", ""))))
					{
						if (phone.ServiceId.DamerauDistance(searchText.ToLower().Replace("#", "").Replace("*", "")) > service_id)
						{
							service_id = phone.ServiceId.DamerauDistance(searchText.ToLower().Replace("#", "").Replace("*", ""));
						}
					}
				}
				if (x.Contact.Phones.Any(p => !string.IsNullOrEmpty(p.Comment) && p.Comment.ToLower().Contains_Special(searchText.ToLower())))
				{
					foreach (Phone phone in x.Contact.Phones.Where(p => !string.IsNullOrEmpty(p.Comment) && p.Comment.ToLower().Contains_Special(searchText.ToLower())))
					{
						if (phone.Comment.ToLower().DamerauDistance(searchText.ToLower()) > phone_comment)
						{
							phone_comment = phone.Comment.ToLower().DamerauDistance(searchText.ToLower());
						}
					}
				}
				if (x.Contact.Comment != null && x.Contact.Comment.ToLower().Contains_Special(searchText.ToLower()))
				{
					comment = x.Contact.Comment.DamerauDistance(searchText.ToLower());
				}
				// Info is scored even when it does not contain the search text, so it can raise
				// the average on its own.
				if (!string.IsNullOrEmpty(x.Contact.Info))
				{
					info = x.Contact.Info.ToLower().DamerauDistance(searchText.ToLower());
				}
				// Comment and number need at least 0.9, while a phone number needs more than 0.9.
				// Any of these gives the top tier.
				if (comment >= 0.9 || number >= 0.9 || phone_number > 0.9)
				{
					result = 1.0;
				}
				else if (info >= 0.9 || phone_comment >= 0.9 || service_id > 0.9)
				{
					result = 0.9;
				}
				else
				{
					// Example: if number scores 0.6, info scores 0.3 and the rest are zero, the
					// result is 0.9 / 6 = 0.15.
					result = (info + comment + number + phone_number + phone_comment + service_id) / 6;
				}
			}
			else
			{
				// 2.0 is above both tiers, so an item without a contact scores higher than any
				// contact.
				result = 2.0;
			}

			return result;
		}

		/// <summary>
		/// Sums the Contacts count of each group. An empty list gives 0.
		/// </summary>
		private int CountContacts(List<Group> groups)
		{
			int l = 0;

			foreach (Group group in groups)
			{
				l += group.Contacts.Count;
			}

			return l;
		}

		private bool HasFavouriteContacts(Group group)
		{
			bool ret = false;

			if (group.Contacts.Where(c => c.IsFavourite).Count() > 0)
			{
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// numberFilter is not used. The result is the full Contacts count of the group.
		/// </summary>
		private int FilteredContactsInGroup(Group group, EContactsFilter? numberFilter)
		{
			int ret = 0;
			ret = group.Contacts.Count;
			return ret;
		}

		private bool IsWantedNumberInfo(Contact contact, EContactsFilter? numberFilter, string searchString)
		{
			bool? ret = null;
			bool result = false;

			// The argument is overwritten here, so the switch below always takes the ALL_NUMBERS
			// case.
			numberFilter = EContactsFilter.ALL_NUMBERS;

			// The search is word mode when it is null, empty, or does not start with a double
			// quote.
			if (!string.IsNullOrEmpty(searchString) && searchString[0] != '"' || string.IsNullOrEmpty(searchString))//meaning it is not full phrase search
			{
				if (contact != null)
				{
					// The text is lowercased once here, so each field below is lowercased before
					// it is compared.
					searchString = (searchString ?? string.Empty).ToLower();

					switch (numberFilter)
					{
						case EContactsFilter.ALL_NUMBERS:
							// Each space-separated word must be found in a number, a non-CLIR
							// phone, a service id, a comment or info. The results are ANDed.
							foreach (var s in searchString.Split(' '))
							{
								result = false;
								if ((contact.Number != null && contact.Number.ToLower().Contains_Special(s)) || contact.Phones.Where(p => (!p.CLIR && p.Number.ToLower().Contains_Special(s)) || (!string.IsNullOrEmpty(p.ServiceId) && p.ServiceId.ToLower().Contains_Special(s.Replace("#", "").Replace("*", "")))).Count() > 0)
								{
									result = true;
								}
								if (contact.Comment != null && (contact.Comment.ToLower().Contains_Special(s) || contact.Phones.Where(p => !string.IsNullOrEmpty(p.Comment) && p.Comment.ToLower().Contains_Special(s)).Count() > 0))
								{
									result = true;
								}
								if (!string.IsNullOrEmpty(contact.Info) && contact.Info.ToLower().Contains_Special(s))
								{
									result = true;
								}
								// ret starts as null, so the first word sets it. Example: for
								// "john 555", both "john" and "555" must be found for ret to stay
								// true.
								ret = (ret ?? true) && result;
							}
							break;
						case EContactsFilter.INT_NUMBERS:
							foreach (var s in searchString.Split(' '))
							{
								result = false;
								if (!string.IsNullOrEmpty(contact.Number))
								{
									if (contact.Number.ToLower().Contains_Special(s))
									{
										result = true;
									}
									if (contact.Comment.ToLower().Contains_Special(s))
									{
										result = true;
									}
									if (!string.IsNullOrEmpty(contact.Info) && contact.Info.ToLower().Contains_Special(s))
									{
										result = true;
									}
								}
								ret = (ret ?? true) && result;
							}
							break;
						case EContactsFilter.LANDLINE_NUMBERS:
							foreach (var s in searchString.Split(' '))
							{
								result = false;
								if (contact.Phones.Where(p => p.Number.Contains_Special(s) || (!string.IsNullOrEmpty(p.ServiceId) && p.ServiceId.ToLower().Contains_Special(s.Replace("#", "").Replace("*", "")))).Count() > 0)
								{
									result = true;
								}
								if (contact.Phones.Where(p => !string.IsNullOrEmpty(p.Comment) && p.Comment.ToLower().Contains_Special(s)).Count() > 0)
								{
									result = true;
								}
								if (!string.IsNullOrEmpty(contact.Info) && contact.Info.ToLower().Contains_Special(s))
								{
									result = true;
								}
								ret = (ret ?? true) && result;
							}
							break;
						case EContactsFilter.MOBILE_NUMBERS:
							foreach (var s in searchString.Split(' '))
							{
								ret = false;

								if (contact.IsMobileNumber(s))
								{
									ret = true;
								}
							}
							break;
					}
					// If the contact is null, ret is still null and becomes false here.
					ret = ret == null ? false : (bool)ret;
				}
			}
			else//meaning it is full phrase search
			{
				var words = searchString.Split(new char[] { '"', '+' });//in tis case "any" "any" any - since any words by default are trated as full phrase search
				// In phrase mode, each non-empty quoted part must match. The comment must be
				// exactly equal, ignoring case, or the contact number must be equal, or some phone
				// number must contain the part.
				foreach (var s in words)
				{
					result = false;
					if (!string.IsNullOrEmpty(s))
					{
						if (!string.IsNullOrEmpty(contact.Comment) && contact.Comment.ToLower() == s.ToLower())
						{
							result = true; //fit comment
						}
						// A contact whose CLIR is true matches every part, whatever the word is.
						if ((!string.IsNullOrEmpty(contact.Number) && contact.Number.ToLower() == s.ToLower()) || (contact.CLIR != null && (bool)contact.CLIR))//fit number
						{
							result = true;
						}
						else
						if (contact.Phones != null && contact.Phones.Any() && contact.Phones.Where(p => (!string.IsNullOrEmpty(p.Number) && p.Number.ToLower().Contains_Special(s.ToLower())) || p.CLIR).Count() > 0)//fit phone
						{
							result = true;
						}
						// The AND works as in word mode. If every part is empty, ret stays null.
						ret = (ret ?? true) && result;
					}
				}
			}

			// A null ret, meaning no word was checked, is reported as false.
			return ret == null ? false : (bool)ret;
		}

		/// <summary>
		/// Converting back to the bound sources is not supported and always throws.
		/// </summary>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// This field is static, so it is shared by every converter instance. It starts as null.
		/// </summary>
		static List<ContactsListItem> contactsList = null;
	}
}
