using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
	partial class GetContactsListFromGroup
	{
		/// <summary>
		/// The rows of the contacts list.
		/// values[0] = the AppUser
		/// values[1] = the GroupsListItem chosen in the groups box
		/// values[2] = the search text
		/// values[3] = a flag that changes whenever the list is to be built again
		/// values[4] = whether only favourites are shown
		/// values[5] = the EContactsFilter of the number filter
		/// A search lists the matching contacts of the whole book, best match first. Otherwise a
		/// group gives its row followed, when expanded, by its contacts; a header gives the groups
		/// it holds (All, Public, Private, Internal) or contacts (Favourite, Other), and "Recently
		/// used" the contacts used so far under Today, Yesterday and Older.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			AppUser appUser = values.Length > 0 ? values[0] as AppUser : null;
			GroupsListItem filter = values.Length > 1 ? values[1] as GroupsListItem : null;
			string searchText = values.Length > 2 ? values[2] as string : null;
			bool onlyFavourites = values.Length > 4 && Equals(values[4], true);
			EContactsFilter? numberFilter = values.Length > 5 ? values[5] as EContactsFilter? : null;

			contactsList = new List<ContactsListItem>();
			if (appUser == null || appUser.Contacts == null)
			{
				return contactsList;
			}

			if (!string.IsNullOrEmpty(searchText))
			{
				contactsList.AddRange(appUser.Contacts
					.Where(c => IsWantedNumberInfo(c, numberFilter, searchText))
					.Select(c => new ContactsListItem() { Contact = c })
					.OrderByDescending(i => CheckDistance(i, searchText)));
			}
			else if (onlyFavourites || (filter != null && filter.ItemType == GroupsListItemType.HEADER && filter.Header.Type == GroupsListItem.HeaderItem.HeaderType.Favourite))
			{
				AddContacts(appUser.Contacts.Where(c => c.IsFavourite));
			}
			else if (filter != null && filter.ItemType == GroupsListItemType.GROUP)
			{
				AddGroup(filter.Group);
			}
			else if (filter == null || filter.Header.Type == GroupsListItem.HeaderItem.HeaderType.All)
			{
				appUser.Groups.ToList().ForEach(AddGroup);
			}
			else
			{
				switch (filter.Header.Type)
				{
					case GroupsListItem.HeaderItem.HeaderType.Public:
						appUser.Groups.Where(g => g.Department == 0 && !g.Private).ToList().ForEach(AddGroup);
						break;
					case GroupsListItem.HeaderItem.HeaderType.Private:
						appUser.Groups.Where(g => g.Department == 0 && g.Private).ToList().ForEach(AddGroup);
						break;
					case GroupsListItem.HeaderItem.HeaderType.Internal:
						appUser.Groups.Where(g => g.Department != 0).ToList().ForEach(AddGroup);
						break;
					case GroupsListItem.HeaderItem.HeaderType.Other:
						AddContacts(appUser.Contacts.Where(c => c.Groups == null || c.Groups.Count == 0));
						break;
					case GroupsListItem.HeaderItem.HeaderType.Last:
						List<Contact> used = appUser.Contacts.Where(c => c.LastUsed.HasValue).OrderByDescending(c => c.LastUsed.Value).ToList();
						AddUsed(todayContactsGroup, used.Where(c => c.LastUsed.Value.Date == DateTime.Today));
						AddUsed(yesterdayContactsGroup, used.Where(c => c.LastUsed.Value.Date == DateTime.Today.AddDays(-1)));
						AddUsed(olderContactsGroup, used.Where(c => c.LastUsed.Value.Date < DateTime.Today.AddDays(-1)));
						break;
				}
			}
			return contactsList;
		}

		private void AddContacts(IEnumerable<Contact> contacts)
		{
			contactsList.AddRange(contacts.Select(c => new ContactsListItem() { Contact = c }));
		}

		private void AddGroup(Group group)
		{
			contactsList.Add(new ContactsListItem() { Group = group });
			if (group.IsExpanded)
			{
				AddContacts(group.Contacts);
			}
		}

		/// <summary>
		/// A day of "Recently used": the synthetic group takes the contacts, and is listed only
		/// when it has any.
		/// </summary>
		private void AddUsed(Group day, IEnumerable<Contact> contacts)
		{
			day.Contacts.Clear();
			foreach (Contact contact in contacts)
			{
				day.Contacts.Add(contact);
			}
			if (day.Contacts.Count > 0)
			{
				AddGroup(day);
			}
		}
	}
}
