/*
 * Multi-binding converter that builds the list of contacts shown in a phone-book picker from up to
 * six bound values. Convert first takes contacts either from the whole contact collection or from
 * a selected group. It then narrows them by the destination group's privacy, system flag and read
 * permission, then by search text and the favourites parameter, and drops contacts whose Id is not
 * above zero. The result is ordered by the CheckDistance score, each contact's IsAppUserContact
 * flag is set, and a fresh list is returned; ConvertBack is not supported, so the binding is
 * one-way.
 */
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class GetContactsForPhoneBookConverter : IMultiValueConverter
    {
        /// <summary>
        /// CONVERTER for get contact list from contact list and selection from user list items
        /// values[0] = the contactlist
        /// values[1] = the selected groupItem or Group
        /// values[2] = the Groups List
        /// values[3] = the SearchText
        /// values[4] = the AddContactsFromBookCmd.Mode
        /// values[5] = the selected destination group
        /// parameter hides favorites
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Result list; it stays empty, and is returned empty rather than null, when the
            // contact collection, group item or group list is missing or not of the expected type.
            List<Contact> listOfContactsInGroup = new List<Contact>();
            // Copied to a List so the destination-group filter below can replace it without
            // touching the bound ObservableCollection.
            List<Contact> ContactList = values[0] is System.Collections.ObjectModel.ObservableCollection<Contact> ? (values[0] as System.Collections.ObjectModel.ObservableCollection<Contact>).ToList() : null;
            GroupsListItem groupItem = values[1] is GroupsListItem ? (values[1] as GroupsListItem) : null;
            System.Collections.ObjectModel.ObservableCollection<Group> GroupList = values[2] is System.Collections.ObjectModel.ObservableCollection<Group> ? (values[2] as System.Collections.ObjectModel.ObservableCollection<Group>) : null;
            string searchText = values[3] is string ? (values[3] as string) : null;
            // Any parameter whose text equals "true" ignoring case turns on hiding, so both the
            // bool true and the string "True" hide favourites; null or any other text leaves
            // favourites shown.
            bool hideFavorites = parameter != null ? parameter.ToString().ToLower() == true.ToString().ToLower() : false;
            AddContactsFromBookCmd.Mode? mode = null;
            Group selectedDestinationGroup = null;

            // Takes the app user from the first contact that has one, or null if no contact has one.
            AppUser currentUser = ContactList != null && ContactList.Any() ? ContactList.Where(c => c != null && c.AppUser != null).Select(c => c.AppUser).FirstOrDefault() : null;
            // Reference used at the end to mark which returned contact belongs to the app user; it
            // stays null when no contact carries an AppUser.
            Contact appUserContact = currentUser != null ? currentUser.GetAppUserContact : null;


            // All three core inputs must be present; otherwise no contacts are selected, and the
            // search and favourite filters below run on an empty list.
            if (groupItem != null && ContactList != null && GroupList != null)
            {
                try
                {
                    // Mode and destination group are read only when exactly six values are bound;
                    // with five values both stay null and every branch below takes its
                    // no-destination path.
                    if (values.Count() == 6)
                    {
                        // A null values[4] or a name that is not a Mode member throws here; the
                        // empty catch then skips the destination-group step entirely, so
                        // selectedDestinationGroup stays null.
                        mode = (AddContactsFromBookCmd.Mode)Enum.Parse(typeof(AddContactsFromBookCmd.Mode), values[4].ToString());

                        // Adding to a group overrides the parameter, so favourites stay visible in
                        // that mode even when the converter parameter asks to hide them.
                        if (mode.HasValue && mode == AddContactsFromBookCmd.Mode.AddToGroup)
                        {
                            hideFavorites = false;
                        }

                        // The assignment comes before the filter, so if a contact's Groups
                        // collection throws, the destination group is still used by the branches
                        // below while ContactList is left unfiltered.
                        if (values[5] is Group)
                        {
                            selectedDestinationGroup = values[5] as Group;
                            /// maknes kontakte koji su okej vec u grupi
                            ContactList = ContactList.Where(contact => !contact.Groups.Contains(selectedDestinationGroup)).ToList();
                        }
                    }
                }
                catch { }


                // A header item selects contacts from the full contact collection by category; any
                // other item type is handled as a concrete group in the else branch.
                if (groupItem != null && groupItem.ItemType == GroupsListItemType.HEADER)
                {
                    if (groupItem.Header != null)
                    {
                        switch (groupItem.Header.Type)
                        {
                            // All category: the rules depend on the destination group. With no
                            // destination, or a private one, every contact is taken. A non-system
                            // public destination takes the non-private contacts. A system
                            // destination depends on read permission, as below.
                            case GroupsListItem.HeaderItem.HeaderType.All:
                                if (ContactList != null)
                                {
                                    if (selectedDestinationGroup != null)
                                    {
                                        if (!selectedDestinationGroup.Private)
                                        {
                                            if (selectedDestinationGroup.System)    //system grupa
                                            {
                                                // The permission enum is compared by its integer
                                                // value, so any level at or above READ qualifies;
                                                // the destination group's AppUser is dereferenced
                                                // here, so it must be set for system groups.
                                                if ((int)selectedDestinationGroup.AppUser.InternalBookPermission >= (int)Permission.READ && selectedDestinationGroup.Id >= 0)
                                                {
                                                    // With permission and a non-negative Id, non-private
                                                    // contacts that have a number are offered; otherwise
                                                    // only non-private contacts without a number are
                                                    // offered.
                                                    listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && !String.IsNullOrEmpty(c.Number)));
                                                }
                                                else
                                                {
                                                    listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                                }
                                            }
                                            else //nesystem grupa (korisnicka, javna grupa)
                                            {
                                                listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private));
                                            }
                                        }
                                        else
                                        {
                                            listOfContactsInGroup.AddRange(ContactList);
                                        }
                                    }
                                    else
                                    {
                                        listOfContactsInGroup.AddRange(ContactList);
                                    }
                                }
                                break;
                            // Internal category: every path keeps only contacts that have a
                            // number. The privacy filter applies only when a destination group is
                            // chosen, so with no destination private contacts with numbers are
                            // included too.
                            case GroupsListItem.HeaderItem.HeaderType.Internal:
                                if (ContactList != null)
                                {
                                    if (selectedDestinationGroup != null)
                                    {
                                        if (!selectedDestinationGroup.Private)
                                        {
                                            if (selectedDestinationGroup.System)    //system grupa
                                            {
                                                if ((int)selectedDestinationGroup.AppUser.InternalBookPermission >= (int)Permission.READ && selectedDestinationGroup.Id >= 0)
                                                {
                                                    listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && !String.IsNullOrEmpty(c.Number)));
                                                }
                                                else
                                                {
                                                    listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                                }
                                            }
                                            else //nesystem grupa (korisnicka, javna grupa)
                                            {
                                                // For a non-system destination, private contacts are
                                                // excluded whatever the destination's own privacy.
                                                listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && !String.IsNullOrEmpty(c.Number)));
                                            }
                                        }
                                        else
                                        {
                                            listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && !String.IsNullOrEmpty(c.Number)));
                                        }
                                    }
                                    else
                                    {
                                        listOfContactsInGroup.AddRange(ContactList.Where(c => !String.IsNullOrEmpty(c.Number)));
                                    }
                                }
                                break;
                            // Private category offers only private contacts, and only when there
                            // is no destination or the destination itself is private; a
                            // non-private destination yields an empty list.
                            case GroupsListItem.HeaderItem.HeaderType.Private:
                                if (ContactList != null)
                                {
                                    if (selectedDestinationGroup != null)
                                    {
                                        if (!selectedDestinationGroup.Private)
                                        {
                                            //ne dodajes u grupu
                                        }
                                        else
                                        {
                                            listOfContactsInGroup.AddRange(ContactList.Where(c => c.Private));
                                        }
                                    }
                                    else
                                    {
                                        listOfContactsInGroup.AddRange(ContactList.Where(c => c.Private));
                                    }
                                }
                                break;
                            // Public category: every branch here applies the same filter,
                            // non-private contacts with no number, so the destination group's
                            // flags and permission do not change the outcome.
                            case GroupsListItem.HeaderItem.HeaderType.Public:
                                if (ContactList != null)
                                {
                                    if (selectedDestinationGroup != null)
                                    {
                                        if (!selectedDestinationGroup.Private)
                                        {
                                            if (selectedDestinationGroup.System)    //system grupa
                                            {
                                                if ((int)selectedDestinationGroup.AppUser.InternalBookPermission >= (int)Permission.READ && selectedDestinationGroup.Id >= 0)
                                                {
                                                    listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                                }
                                                else
                                                {
                                                    listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                                }
                                            }
                                            else //nesystem grupa (korisnicka, javna grupa)
                                            {
                                                listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                            }
                                        }
                                        else
                                        {
                                            listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                        }
                                    }
                                    else
                                    {
                                        listOfContactsInGroup.AddRange(ContactList.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                    }
                                }
                                break;
                        }
                    }
                }
                else
                { //GROUP IS SELECTED IN groupsListView

                    // A concrete group draws from that group's own Contacts rather than from
                    // ContactList, so the already-in-destination filter above does not affect this
                    // branch.
                    if (groupItem != null && groupItem.Group != null && groupItem.Group.Contacts != null)
                    {
                        // Same destination rules as the All category: no destination or a private
                        // one takes all group members, a non-system public one takes the
                        // non-private ones, and a system one depends on read permission.
                        if (selectedDestinationGroup != null)
                        {
                            if (!selectedDestinationGroup.Private)
                            {
                                if (selectedDestinationGroup.System)    //system grupa
                                {
                                    if ((int)selectedDestinationGroup.AppUser.InternalBookPermission >= (int)Permission.READ && selectedDestinationGroup.Id >= 0)
                                    {
                                        listOfContactsInGroup.AddRange(groupItem.Group.Contacts.Where(c => !c.Private && !String.IsNullOrEmpty(c.Number)));
                                    }
                                    else
                                    {
                                        listOfContactsInGroup.AddRange(groupItem.Group.Contacts.Where(c => !c.Private && String.IsNullOrEmpty(c.Number)));
                                    }
                                }
                                else //nesystem grupa (korisnicka, javna grupa)
                                {
                                    listOfContactsInGroup.AddRange(groupItem.Group.Contacts.Where(c => !c.Private));
                                }
                            }
                            else
                            {
                                listOfContactsInGroup.AddRange(groupItem.Group.Contacts);
                            }
                        }
                        else
                        {
                            listOfContactsInGroup.AddRange(groupItem.Group.Contacts);
                        }
                    }
                }
            }


            // Search keeps a contact when the search text matches its Comment through
            // Contains_Special on lowercased text, or its Number through String.Contains, which is
            // case-sensitive. It also keeps a contact when any phone's Number, Comment or
            // ServiceId matches. For ServiceId, '#' and '*' are stripped from the search first, so
            // "*12#" is tested as "12".
            if (!String.IsNullOrEmpty(searchText))
            {
                // If anything inside the filter throws, the assignment never happens and the list
                // from the selection step is kept unsearched.
                try
                {
                    // A null Comment or Number on a contact or phone simply does not match.
                    listOfContactsInGroup = listOfContactsInGroup.Where(c => (c.Comment != null && ExtensionMethods.Contains_Special(c.Comment.ToLower(), searchText.ToLower())) ||
                                                                            (c.Number != null && c.Number.Contains(searchText)) ||
                                                                            (c.Phones != null && c.Phones.Any() && c.Phones.Where(p => (p.Number != null && p.Number.Contains(searchText)) || (p.Comment != null && ExtensionMethods.Contains_Special(p.Comment.ToLower(), searchText.ToLower())) ||
                                                                            (!String.IsNullOrEmpty(p.ServiceId) && p.ServiceId.Contains(searchText.Replace("#", "").Replace("*", "")))
                                                                            ).Count() > 0)
                                                                            ).ToList();
                }
                catch { }
            }

            // Runs after the search, so favourites are removed whatever matched; in AddToGroup
            // mode this flag was already cleared above.
            if (hideFavorites)
            {
                if (listOfContactsInGroup != null)
                {
                    listOfContactsInGroup = listOfContactsInGroup.Where(c => !c.IsFavourite).ToList();
                }
            }

            //No mass edit on app user contact
            listOfContactsInGroup = listOfContactsInGroup.Where(c => c.Id > 0).ToList();
            //Easy way to set order correctly.
            listOfContactsInGroup = listOfContactsInGroup.Select(x => x).OrderByDescending(x => CheckDistance((Contact)x, searchText)).ToList();

            // After the Id filter, the ranking by descending CheckDistance score runs. With a null
            // search, every contact scores 2 and the stable ordering keeps the selection order.
            // Each remaining contact's IsAppUserContact flag is then rewritten: true only for the
            // one that equals appUserContact, false for all others, so stale flags are cleared.
            listOfContactsInGroup.ForEach(o =>
            {
                o.IsAppUserContact = appUserContact != null && o == appUserContact ? true : false;
            });

            // Returned as a List<Contact>, built fresh on every call.
            return listOfContactsInGroup;
        }

        /// <summary>
        /// Calculates distance between searchText and given variables. When searching the phone book, the order of the contacts displayed are by there distance count.
        /// </summary>
        /// <param name="x"></param> 
        /// <param name="searchText"></param>
        /// <returns></returns>
        private static double CheckDistance(Contact x, string searchText)
        {
            // Ranking score consumed by the descending sort in Convert; the per-field scores below
            // hold values from DamerauDistance, and each remains 0 when its field does not match.
            double Score = 0;
            double CommentScore = 0;

            double NumberScore = 0;
            double PhoneNumberScore = 0;
            double PhoneServiceIdScore = 0;
            double PhoneCommentScore = 0;

            double InfoScore = 0;

            // A null contact or null search text yields 2, so with no search every contact ties
            // and the sort leaves the order unchanged.
            if (x != null && searchText != null)
            {
                // A field is scored only when it contains the search text under Contains_Special;
                // the score itself then comes from DamerauDistance.
                if (x.Number != null && x.Number.ToLower().Contains_Special(searchText.ToLower()))
                {
                    NumberScore = ExtensionMethods.DamerauDistance(x.Number, searchText);
                }

                // Phones flagged CLIR are left out of number and service-id scoring, but not out
                // of phone-comment scoring below.
                if (x.Phones != null && x.Phones.Any(p => !p.CLIR && p.Number != null && p.Number.ToLower().Contains_Special(searchText.ToLower())))
                {
                    foreach (var p in x.Phones.Where(p => !p.CLIR && p.Number != null && p.Number.ToLower().Contains_Special(searchText.ToLower())))
                    {
                        // Keeps the highest DamerauDistance over all matching phones, so one
                        // strong phone match decides the phone-number score.
                        if (ExtensionMethods.DamerauDistance(p.Number, searchText) > PhoneNumberScore)
                        {
                            PhoneNumberScore = ExtensionMethods.DamerauDistance(p.Number, searchText);
                        }
                    }
                }

                if (x.Phones != null && x.Phones.Any(p => !p.CLIR && (!String.IsNullOrEmpty(p.ServiceId) && p.ServiceId.ToLower().Contains_Special(searchText.ToLower().Replace("#", "").Replace("*", "")))))
                {
                    foreach (var p in x.Phones.Where(p => !p.CLIR && (!String.IsNullOrEmpty(p.ServiceId) && p.ServiceId.ToLower().Contains_Special(searchText.ToLower().Replace("#", "").Replace("*", "")))))
                    {
                        // Service ids are scored against the lowercased search with '#' and '*'
                        // removed, matching how the search filter in Convert strips them.
                        if (ExtensionMethods.DamerauDistance(p.ServiceId, searchText.ToLower().Replace("#", "").Replace("*", "")) > PhoneServiceIdScore)
                        {
                            PhoneServiceIdScore = ExtensionMethods.DamerauDistance(p.ServiceId, searchText.ToLower().Replace("#", "").Replace("*", ""));
                        }
                    }
                }

                if (x.Phones != null && x.Phones.Any(p => !String.IsNullOrEmpty(p.Comment) && p.Comment.ToLower().Contains_Special(searchText.ToLower())))
                {
                    foreach (var p in x.Phones.Where(p => !String.IsNullOrEmpty(p.Comment) && p.Comment.ToLower().Contains_Special(searchText.ToLower())))
                    {
                        if (ExtensionMethods.DamerauDistance(p.Comment.ToLower(), searchText.ToLower()) > PhoneCommentScore)
                        {
                            PhoneCommentScore = ExtensionMethods.DamerauDistance(p.Comment.ToLower(), searchText.ToLower());
                        }
                    }
                }

                if (x.Comment != null && x.Comment.ToLower().Contains_Special(searchText.ToLower()))
                {
                    CommentScore = ExtensionMethods.DamerauDistance(x.Comment, searchText.ToLower());
                }

                // Unlike the other fields, Info is scored whenever it is non-empty, without first
                // checking that it contains the search text.
                if (!string.IsNullOrEmpty(x.Info))
                {
                    InfoScore = ExtensionMethods.DamerauDistance(x.Info.ToLower(), searchText.ToLower());
                }


                // Tiered result. A comment or contact number at 0.9 or more, or a phone number
                // strictly above 0.9, gives 1. Otherwise info, a phone comment at 0.9 or more, or
                // a service id strictly above 0.9 gives 0.9. Any other mix is the mean of all six
                // scores, e.g. a number at 0.6 and a comment at 0.3 gives (0.6 + 0.3) / 6 = 0.15.
                if (CommentScore >= 0.9 || NumberScore >= 0.9 || PhoneNumberScore > 0.9)
                {
                    Score = 1;
                }
                else if (InfoScore >= 0.9 || PhoneCommentScore >= 0.9 || PhoneServiceIdScore > 0.9)
                {
                    Score = 0.9;
                }
                else
                {
                    Score = (InfoScore + CommentScore + NumberScore + PhoneNumberScore + PhoneCommentScore + PhoneServiceIdScore) / 6;
                }
            }
            else
            {
                Score = 2;
            }

            return Score;
        }

        /// <summary>
        /// The converter only produces the contact list; a binding that tries to write back gets
        /// NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
