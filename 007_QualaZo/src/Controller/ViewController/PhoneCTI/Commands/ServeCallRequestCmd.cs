/*
 * Hands a call request, together with either one contact or a list of conference contacts, to the
 * display window controller using a visitor-style command. Callers set CallRequest plus Contact or
 * ConferenceContacts, and optionally ModyfingConference, before calling Execute. Execute passes
 * the command to the facade's ServeDisplayWindowController and returns done, which this class sets
 * in VisitDisplayWindowController. Every other visitor method throws NotSupportedException.
 */
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System.Collections.ObjectModel;
namespace QualaZo.Controller.ViewController.PhoneCTI.Commands
{
    /// <summary>
    /// Class for Command of ServeCallRequest
    /// </summary>
    internal class ServeCallRequestCmd : AppCommand
    {
        #region fields

        /// <summary>
        /// Nullable value, passed to the controller as it is, so a call can be served with no
        /// request set.
        /// </summary>
        private CallRequest? _callRequest;
        private Contact _contact;
        private ObservableCollection<ContactsListItem> conferenceContacts;

        /// <summary>
        /// Defaults to false, so a conference list is served as a plain request unless
        /// ModyfingConference is set.
        /// </summary>
        private bool modyfingConf = false;
        #endregion      

        #region constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fcd">AppContentFacade</param>
        internal ServeCallRequestCmd(IAppContentFacade fcd) : base(fcd)
        {
        }
        #endregion

        /// <summary>
        /// Returns false if the facade never visits with a non-null display window controller.
        /// </summary>
        public override bool Execute()
        {
            facade.ServeDisplayWindowController(this);
            return done;
        }

        #region IController methods
        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            if (controller != null)
            {
                // Contact wins over ConferenceContacts: if both are set, only the single contact
                // is served and the list is ignored.
                if (Contact != null)
                {
                    controller.ServeCallRequest(CallRequest, Contact, null, null);
                }
                else if (ConferenceContacts != null)
                {
                    // The only difference between the two calls is the trailing true argument,
                    // which is passed only when ModyfingConference is set.
                    if (ModyfingConference)
                    { controller.ServeCallRequest(CallRequest, ConferenceContacts, null, null, true); }
                    else
                    { controller.ServeCallRequest(CallRequest, ConferenceContacts, null, null); }

                }
                // Set whenever the controller is non-null, even when neither Contact nor
                // ConferenceContacts was set and nothing was served.
                this.done = true;
            }
        }
        #endregion

        #region Accessors methods

        /// <summary>
        /// (Singleton) Gets/Sets CallRequest state to be served during calls
        /// </summary>
        public CallRequest? CallRequest
        {
            get { return this._callRequest; }
            set { this._callRequest = value; }
        }

        /// <summary>
        /// (Singleton) Gets/Sets contact to be served by CallController
        /// </summary>
        public Contact Contact
        {
            get { return this._contact; }
            set { this._contact = value; }
        }

        /// <summary>
        /// (Singleton) Gets/Sets change conference to be served by CallController
        /// </summary>
        public ObservableCollection<ContactsListItem> ConferenceContacts
        {
            get { return this.conferenceContacts; }
            set
            {
                // The field is stored before the loop, so assigning null clears the list and
                // updates no LastUsed values.
                this.conferenceContacts = value;
                // Save contact to recently dialed contacts.
                if (value != null)
                {
                    // LastUsed is stamped when the list is assigned, not when the command
                    // executes, so contacts are marked as used even if Execute is never called.
                    for (int i = 0; i < value.Count; i++)
                    {
                        // Only CONTACT items get the current local time; for example, a list of
                        // two CONTACT items and one other item updates two LastUsed values.
                        if (value[i].ItemType == ContactsListItemType.CONTACT)

                            value[i].Contact.LastUsed = System.DateTime.Now;
                    }
                }
            }
        }
        /// <summary>
        /// (Singleton) Gets/Sets modyfing of active conference
        /// </summary>
        public bool ModyfingConference
        {
            get { return this.modyfingConf; }
            set { this.modyfingConf = value; }
        }
        #endregion

        #region Unsupported controllers methods

        /// <summary>
        /// Every visitor below rejects its controller, so routing this command to any controller
        /// but the display window one raises NotSupportedException.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new System.NotSupportedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
