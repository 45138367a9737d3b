/*
 * Dialog contract for picking contacts. ShowWindow takes a dialogMode flag, an
 * AddContactsFromBookCmd Mode and a Group, and OnSelectedContacts reports the chosen Contact list
 * together with a Group and a Mode of those same types.
 */
using System;
using System.Collections.Generic;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.View.ViewApi.PhoneCTI.ActionTab
{
    internal interface IFavoriteContactsDialogPhone : IWindow, IUIControl
    {
        AppUser AppUser
        {
            get;
            set;
        }
        void ShowWindow(bool dialogMode, QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode mode, Group group);
        void RefreshGroupsList();
        // On select items
        event EventHandler<DataEventMultiArgs<List<Contact>, Group, QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode>> OnSelectedContacts;
    }
}
