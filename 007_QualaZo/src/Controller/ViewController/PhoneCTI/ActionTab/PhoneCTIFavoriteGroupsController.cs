/*
 * Connects the phone favourite-groups dialog to the application's command layer. On construction
 * it subscribes to the dialog's OnSelectedGroups, and selected groups not yet marked favourite are
 * sent to an add/remove-from-favourites command with IsFavourite set to true. The remaining
 * members pass state, user and refresh calls straight to the dialog, and
 * ServeFavoriteGroupsController lets favourite-groups commands visit this controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommands;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    class PhoneCTIFavoriteGroupsController : IFavoriteGroupsControllerPhone
    {
        #region members

        IFavoriteGroupsDialogPhone control = null;
        CommandFactory cFactory = null;
        OnResultHandler handler;

        #endregion
        
        #region constructor

        public PhoneCTIFavoriteGroupsController(IFavoriteGroupsDialogPhone control, CommandFactory cFactory)
        {
            // The non-short-circuit & evaluates both checks, and a null in either argument throws
            // ArgumentNullException before any event is hooked.
            if (control != null & cFactory != null)
            {
                this.control = control;
                this.cFactory = cFactory;
                InitEventsHook();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion

        #region methods

        private void InitEventsHook()
        {
            control.OnSelectedGroups += new EventHandler<DataEventArgs<List<Group>>>(control_OnSelectedGroups);
        }
        #endregion

        #region event handlers

        void control_OnSelectedGroups(object sender, DataEventArgs<List<Group>> e)
        {
            AddRemoveFromFavouritesCmd cmd = cFactory.AppCommandFactory.ContactsControllerCommandFactory.GetAddRemoveFromFavouritesCmd();
            // A null or empty selection creates the command but never executes it.
            if (e.Data!=null && e.Data.Count>0)
            {
                // Groups already marked favourite are filtered out: selecting three groups of
                // which one is a favourite sends the other two, and if all of them are favourites
                // an empty list is still executed.
                cmd.ListOfItems = e.Data.Where(c => c.IsFavourite == false).Cast<object>().ToList();
                cmd.IsFavourite = true;
                cmd.Execute();
            }
        }

        #endregion

        #region IFavoriteGroupsControllerPhone Members

        public void RestoreState()
        {
            control.RestoreState();
        }

        /// <summary>
        /// Stores the handler and shows the dialog with false, returning true whatever the groups
        /// argument holds.
        /// </summary>
        public bool AddGroupsFromBook(List<Group> groups, OnResultHandler result)
        {
            handler = result;
            control.ShowWindow(false);
 	        return true;
        }

        public SeldaRix.Data.AppUser AppUser
        {
            get
            {
               return control.AppUser;
            }
            set
            {
                control.AppUser = value;
            }
        }

        public void RefreshGroupsList()
        {
            control.RefreshGroupsList();
        }      
        #endregion

        #region IFavoriteGroupsControllerElement Members

        public void ServeFavoriteGroupsController(IFavoriteGroupsControllerCmd cmd)
        {
            cmd.VisitFavoriteGroupsController(this);
        }

        #endregion
    }
}
