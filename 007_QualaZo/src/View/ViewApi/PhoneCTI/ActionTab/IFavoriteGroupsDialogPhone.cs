/*
 * Window contract for choosing groups: callers set AppUser and may call RefreshGroupsList, and
 * OnSelectedGroups reports the choice as a List of Group.
 */
using System;
using System.Collections.Generic;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.View.ViewApi.PhoneCTI.ActionTab
{
    internal interface IFavoriteGroupsDialogPhone : IWindow, IUIControl
    {
        AppUser AppUser
        {
            get;
            set;
        }

        void RefreshGroupsList();

        // On select items
        event EventHandler<DataEventArgs<List<Group>>> OnSelectedGroups;
    }
}
