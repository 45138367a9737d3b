/*
 * Builds a flat list of GroupsListItem rows for a WPF multi-binding from the ObservableCollection
 * of Group passed as the first bound value. The converter parameter picks the shape. "Small" gives
 * an All header followed by every group unfiltered. Otherwise groups are sorted into internal,
 * public and private sections, each opened by a header row and followed by its groups only when
 * that header is expanded; "AddFav" puts Favourites and Recently used headers first. Header
 * objects live in a field reused by every call, so their state carries across conversions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.Windows.Data;
using SeldaRix.Data;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    class GetGroupsListConverter : IMultiValueConverter
    {
       /// <summary>
       /// These header instances are created once per converter and reused by every Convert call.
       /// HasItems on the Internal, Public and Private headers is recomputed each call, but
       /// whatever IsExpanded holds at call time decides whether that section's groups are listed.
       /// The Other header falls back to the literal "Other" when the translation is null, and
       /// starts collapsed.
       /// </summary>
       private List<GroupsListItem.HeaderItem> Headers = new List<GroupsListItem.HeaderItem>()
        {
            new GroupsListItem.HeaderItem{ Name = I18N._("Favourites") , HasItems = false,IsExpanded = true, Type =GroupsListItem.HeaderItem.HeaderType.Favourite  },
            new GroupsListItem.HeaderItem{ Name = I18N._("Recently used") , HasItems = false,IsExpanded = true, Type =GroupsListItem.HeaderItem.HeaderType.Last},
            new GroupsListItem.HeaderItem{ Name = I18N._("All Contacts") , HasItems = false,IsExpanded = true, Type =GroupsListItem.HeaderItem.HeaderType.All  },
            new GroupsListItem.HeaderItem{ Name = I18N._("Internal Numbers") , HasItems = false,IsExpanded = true, Type =GroupsListItem.HeaderItem.HeaderType.Internal  },
            new GroupsListItem.HeaderItem{ Name = I18N._("Public") , HasItems = false,IsExpanded = true, Type =GroupsListItem.HeaderItem.HeaderType.Public },
            new GroupsListItem.HeaderItem{ Name = I18N._("Private") , HasItems = false,IsExpanded = true, Type =GroupsListItem.HeaderItem.HeaderType.Private },
            new GroupsListItem.HeaderItem{ Name = I18N._("Other") == null? "Other" : I18N._("Other") , HasItems = false,IsExpanded = false, Type =GroupsListItem.HeaderItem.HeaderType.Other },
        }; 

        public object Convert(object[] values, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            // If values[0] is null or not an ObservableCollection of Group, groups is null and
            // neither branch adds anything, so an empty list is returned.
            var groups = values[0] as ObservableCollection<SeldaRix.Data.Group>;
            var t = true;
            // The parameter is matched through ToString, so any object whose text is "AddFav"
            // turns on the two extra headers.
            bool isAddFavouritesGroup = (parameter != null && parameter.ToString() == "AddFav");

            List<SeldaRix.Data.Group> privateGroups = new List<Group>();
            List<SeldaRix.Data.Group> publicGroups = new List<Group>();
            List<GroupsListItem> groupsList = new List<GroupsListItem>();
            // "Small" sends the call to the else branch, which skips sectioning entirely.
            bool isSmallAddGrop = (parameter != null && parameter.ToString() == "Small");

            if (groups != null && Headers != null && t != false && !isSmallAddGrop)
            {


                // Only groups with Department 0 are split by the Private flag; any nonzero
                // Department makes a group internal. For example, Department 3 with Private true
                // is listed under Internal, never under Private.
                groups.ToList().ForEach(group => 
                {
                    if(group.Department == 0)
                    {
                        if (group.Private)
                        {
                            privateGroups.Add(group);
                        }
                        else
                        {
                            publicGroups.Add(group);
                        }
                        
                    }
                });

                // HasItems for Public and Private counts every sorted group before the Id and
                // service_number checks below. So a Public header can report items even when all
                // its groups are service numbers and none is listed.
                Headers.ForEach(h => 
                {
                    if (h.Type == GroupsListItem.HeaderItem.HeaderType.Private)
                    {
                        h.HasItems = privateGroups.Any();
                    }
                    if (h.Type == GroupsListItem.HeaderItem.HeaderType.Public )
                    {
                        h.HasItems = publicGroups.Any();
                    }
                    if (h.Type == GroupsListItem.HeaderItem.HeaderType.Internal)
                    {
                        h.HasItems = groups.Where(group => group.Department != 0).Count() > 0;
                    }
                }
                );

                // add favourites only
                if (isAddFavouritesGroup)
                {
                    // The Where/Count/First pattern gives a null Header when no header of that
                    // type exists. With the fixed Headers list every type is present, so each
                    // lookup finds its header.
                    groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Favourite).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Favourite).First() : null });
                    groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Last).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Last).First() : null });
                }

                // all
                groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.All).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.All).First() : null });

                // internal
                groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Internal).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Internal).First() : null });
                // Internal groups come straight from the full collection in its own order. Each is
                // tagged with ParentTypeString "Internal", tying the row to its section header.
                if(Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Internal).Count() >0 && Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Internal).First().IsExpanded )
                    groups.ToList().ForEach(group => 
                    {
                        if (group.Department != 0)
                        {
                            groupsList.Add(new GroupsListItem() { Group = group, ParentTypeString=GroupsListItem.HeaderItem.HeaderType.Internal.ToString() });
                        }
                    });

                // public
                groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Public).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Public).First() : null });
                if (Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Public).Count() > 0 && Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Public).First().IsExpanded)
                {
                    publicGroups.ForEach(group =>
                    {
                        // Public groups whose GroupType is service_number, or whose Id is
                        // negative, are left out of the list.
                        if (group.GroupType != GroupType.service_number && group.Id >= 0)
                        groupsList.Add(new GroupsListItem() { Group = group, ParentTypeString = GroupsListItem.HeaderItem.HeaderType.Public.ToString() });
                    });
                }

                // private
                groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Private).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Private).First() : null });
                if (Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Private).Count() > 0 && Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.Private).First().IsExpanded)
                {
                    privateGroups.ForEach(g =>
                    {
                        // Private groups are filtered only by Id; a negative Id is skipped, and
                        // GroupType is not checked here.
                        if(g.Id >=0)
                        groupsList.Add(new GroupsListItem() { Group = g ,ParentTypeString=GroupsListItem.HeaderItem.HeaderType.Private.ToString()});
                    });
                }

            }
            else
            {
                if (groups != null)
                {
                    // In this branch no split or filtering happens. Every group follows the All
                    // header, including internal groups, negative Ids and service numbers, and
                    // ParentTypeString is left unset.
                    groupsList.Add(new GroupsListItem() { Header = Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.All).Count() > 0 ? Headers.Where(h => h.Type == GroupsListItem.HeaderItem.HeaderType.All).First() : null }); 
                    groups.ToList().ForEach(g => groupsList.Add(new GroupsListItem() { Group = g }));

                }
            }
            // end of else



            return groupsList;
            
          
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws on any call, so bindings that use this converter must not write values back
            // to the source.
            throw new NotImplementedException();
        }

    }
}
