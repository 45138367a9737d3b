/*
 * A command that adds one contact to a group through the database controller. Execute passes the
 * command to the facade's ServeDatabaseController, and the command reports success through the
 * done flag. That flag is set only in VisitPhoneCTIDatabaseController. All other visitor methods
 * throw NotSupportedException, so the phone database controller is the one target this command
 * works with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.Model.PhoneCTI;
using SeldaRix.Data;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.ViewController.Voip;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Besides the AppCommand visitor methods, it implements DatabaseCmd.
    /// VisitPhoneCTIDatabaseController comes from that interface and is the only visit here that
    /// does any work.
    /// </summary>
    internal class AddPhoneContactCmd : AppCommand, DatabaseCmd
    {
        /// <summary>
        /// Although this is a list, only its first element is ever added. Any further contacts are
        /// ignored.
        /// </summary>
        public List<Contact> ContactButtons { get; set; }
        /// <summary>
        /// The group the contact is added under. It is passed to Add unchecked, so a null value is
        /// forwarded as is.
        /// </summary>
        public Group Parent { get; set; }
        internal AddPhoneContactCmd(IAppContentFacade fcd)
            : base(fcd)
        {
            // Starts as an empty list, so a visit without a fill adds nothing. The setter can
            // still replace it with null, which the visit's null check covers.
            ContactButtons = new List<Contact>();
        }

        /// <summary>
        /// The return value is done as it stands after ServeDatabaseController returns. It is true
        /// only if the visit ran during that call; otherwise done keeps whatever value it already
        /// had.
        /// </summary>
        public override bool Execute()
        {
            facade.ServeDatabaseController(this);
            return done;
        }

        internal override void VisitStateController(IStateController controller)
        {
            // This and every other non-database visit throws, so sending this command to any other
            // controller fails loudly instead of doing nothing.
            throw new NotSupportedException();
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The controller is cast to IDatabaseController to reach Add. With contacts {A, B, C},
        /// only A is added under Parent.
        /// </summary>
        public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
        {
            if (null != ContactButtons && ContactButtons.Count > 0)
            {
                ((IDatabaseController)controller).Add(ContactButtons.First(), Parent);
            }
            // Set even when the list is null or empty, so Execute reports true although nothing
            // was added.
            done = true;
        }

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new NotSupportedException();
        }
    }
}
