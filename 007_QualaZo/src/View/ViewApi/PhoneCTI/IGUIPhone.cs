/*
 * Factory contract that hands out the phone views. The dial, contacts and history controls each
 * take a SpecialComboBox, while the book window, both book controls, the two favorites dialogs,
 * the contact editor and the conferences control take no argument.
 */
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.Model.PhoneStateController.States;
using System.Windows;
using SeldaRix.Data;

namespace QualaZo.View.ViewApi.PhoneCTI
{
    internal interface IGUIPhone
    {
        IDialBoardControl GetDialBoardControl(SpecialComboBox box);
        IContactsControlPhone GetContactsControl(SpecialComboBox box);
        IHistoryBoardControl GetHistoryBoardControl(SpecialComboBox box);
        IBookWindow GetBookWindow();
        IBookControlPhone GetBookUserControl();
        /// <summary>
        /// Returns the same IBookControlPhone contract as GetBookUserControl, so both book variants
        /// share one set of events.
        /// </summary>
        IBookControlPhone GetPeldavexBookUserControl();
        IFavoriteGroupsDialogPhone GetFavoriteGroupsDialog();
        IFavoriteContactsDialogPhone GetFavoriteContactsDialog();
        IEditContactControl GetEditContactControl();
        IConferencesControl GetConferencesControl();
    }
}
