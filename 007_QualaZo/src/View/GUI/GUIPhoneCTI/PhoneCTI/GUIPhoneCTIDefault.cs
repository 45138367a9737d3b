/*
 * Creates the phone CTI view components on demand and caches each one in a field, so repeated
 * calls on the same instance return the same object. The getters share only these caches and can
 * be called in any order. The edit contact dialog is the exception: it is built fresh on every
 * call.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.QualaZo_II.Tools;
using System.Windows;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    partial class GUIPhoneCTIDefault : IGUIPhone
    {
        /// <summary>
        /// Each field stays null until its getter first runs, then holds that one instance.
        /// </summary>
        IBookWindow bookWindow;
        /// <summary>
        /// Both book fields hold a BookUC, but they are filled separately, so the two getters
        /// return two distinct controls.
        /// </summary>
        IBookControlPhone peldavexBookUserControl;
        IBookControlPhone bookUserControl;
        IDialBoardControl dialBoardControl;
        IHistoryBoardControl historyBoardControl;
        IContactsControlPhone contactsControl;
        IFavoriteGroupsDialogPhone favoriteGroupsDialog;
        IFavoriteContactsDialogPhone favoriteContactsDialog;

        public IDialBoardControl GetDialBoardControl(SpecialComboBox box)
        {
            // The box is used only on the first call. Later calls return the control built with
            // that first box and ignore the argument, even if it is a different box.
            if(dialBoardControl == null)
            {
                dialBoardControl = new DialBoardControl(box);
            }
            return dialBoardControl;
        }

        public IContactsControlPhone GetContactsControl(SpecialComboBox box)
        {
            // As with the dial board, only the first call's box reaches the control.
            if(contactsControl == null)
            {
                contactsControl = new ContactsControl(box);
            }
            return contactsControl;
        }

        public IHistoryBoardControl GetHistoryBoardControl(SpecialComboBox box)
        {
            // As with the dial board, only the first call's box reaches the control.
            if(historyBoardControl == null)
            {
                historyBoardControl = new HistoryControl(box);
            }
            return historyBoardControl;
        }

        public IBookWindow GetBookWindow()
        {
            if(bookWindow == null)
            {
                bookWindow = new BookWindow();
            }
            return bookWindow;
        }

        public IBookControlPhone GetBookUserControl()
        {
            if(bookUserControl == null)
            {
                bookUserControl = new BookUC();
            }
            return bookUserControl;
        }

        public IBookControlPhone GetPeldavexBookUserControl()
        {
            if(peldavexBookUserControl == null)
            {
                peldavexBookUserControl = new BookUC();
            }
            return peldavexBookUserControl;
        }

        public IFavoriteGroupsDialogPhone GetFavoriteGroupsDialog()
        {
            if(favoriteGroupsDialog == null)
            {
                favoriteGroupsDialog = new FavoriteGroupsDialog();
            }
            return favoriteGroupsDialog;
        }

        public IFavoriteContactsDialogPhone GetFavoriteContactsDialog()
        {
            if(favoriteContactsDialog == null)
            {
                favoriteContactsDialog = new FavoriteContactsDialog();
            }
            return favoriteContactsDialog;
        }

        public IEditContactControl GetEditContactControl()
        {
            // Not cached, so two calls yield two independent dialogs and each caller owns the one
            // it gets.
            return new EditContactDialog();
        }

        /// <summary>
        /// Conferences are shown in the display window; there is no separate conferences control.
        /// </summary>
        public IConferencesControl GetConferencesControl()
        {
            return null;
        }
    }
}
