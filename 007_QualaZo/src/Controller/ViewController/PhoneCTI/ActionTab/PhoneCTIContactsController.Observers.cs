/*
 * Connects a contacts view control to command objects obtained from a factory, in both directions.
 * When a book request returns a contact, cmd_OnResult turns it into an add row and sends it as a
 * change request. The Init methods register handlers with observer commands, and those handlers
 * pass app mode, state, service and route changes on to the control. The conference methods read
 * and set conference properties on the control, cast to ContactsControl, so they need the control
 * to be of that type.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;


using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.StateAssemblerControllerCommands;
using QualaZo.Controller.Model.PropertiesControllerCommands;

using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.ModelApi.CallsState;

using SeldaRix;
using SeldaRix.Data;

using QualaZo.QualaZo_II.Tools;

using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;

using QualaZo.Properties;
using ContactType = QualaZo.Model.ModelApi.Communication.Ctip2.ContactType;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Model.ModelApi;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IContactsControllerPhone, QualaZo.Controller.ViewController.Commands.IKeyPressObserver
    {
        public static int NUM_REC_PACKETS_TO_REFRESH_LIST = 500;

        #region Calback functions

        /// <summary>
        /// Builds an add row for book sync from e.Data3 and ignores the group and string in Data1
        /// and Data2. A null contact sends nothing.
        /// </summary>
        private void cmd_OnResult(object sender, DataEventMultiArgs<Group, string, Contact> e)
        {
            Contact contact = e.Data3;

            if (contact != null)
            {
                Row row = new Row() {RowType=  ETypeOfRow.AddRow, SyncType= ETypeOfSync.Book };
                // The row's Name comes from contact.Comment, not from a name field. Type goes
                // through Convert.ToInt16 before it is cast to ContactType.
                row.Contact = new RowContact() { Name = contact.Comment, ExtNo = contact.Number, Private = contact.Private, Type =(ContactType)Convert.ToInt16( contact.Type), Favourite = contact.SyncFavorite, IM = contact.IM, Info = contact.Info};
                try
                {
                    // Any parse failure is swallowed, such as null, non-numeric or out-of-range
                    // text like "70000" above ushort's 65535, and IdExtNo keeps its default.
                    row.Contact.IdExtNo = ushort.Parse(contact.IdInPBX);
                }
                catch { }
                // Each phone's comment is passed twice: once translated by TranslateCmtType and
                // once as raw text.
                if (contact.Phones != null && contact.Phones.Count > 0)
                    foreach (Phone ph in contact.Phones)   row.Contact.AddPhone(null, ph.MobilePhone, ph.CLIR, ph.Number, TranslateCmtType(ph.Comment), ph.Comment,ph.ServiceId, ph.Default);
                if (contact.Groups != null && contact.Groups.Count > 0)
                    foreach (Group g in contact.Groups)
                        if(g.Id >=0)
                        row.Contact.AddGroup((uint)g.Id);
                SendChangeCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd();
                // The reply to this change request is handled by SendChange_OnResultWithOKContact.
                cmd.OnResult += new EventHandler<DataEventMultiArgs<ISendChangeCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(SendChange_OnResultWithOKContact);
                // The counter goes up once for each change request sent, before the request
                // executes.
                NumOfAccessWarn++;
                // The row must be set on the parameters before Execute, which sends it.
                cmd.Param.ChangeRow = row;
                cmd.Execute();
            }
        }

        #endregion Calback functions

        #region Initializations

        /// <summary>
        /// Registers DoOnSettingsChanged so that later property changes reach this controller.
        /// </summary>
        void InitSettingdHook()
        {
            AddPropChangeObserverCmd c = cFactory.GetAddPropChangeObserverCmd();
            c.ChangeHandler = DoOnSettingsChanged;
            c.Execute();
        }

        void DoOnSettingsChanged(object sender, DataEventMultiArgs<string, object> e)
        {
            // Only the "ShowBroken" key causes a refresh, and the comparison is exact and
            // case-sensitive. Other settings are ignored.
            if (e.Data1 == "ShowBroken")
            {
                 RefreshContactsList();
            }
        }

        /// <summary>
        /// Subscribes to app mode changes, and each new mode is passed straight to the control.
        /// </summary>
        void InitAppModeObservation()
        {
            AddAppModeObserverCmd c = cFactory.PhoneStateCtrlCmdsFactory.GetAddAppModeObserverCmd();
            c.ModeHandler = DoOnAddAppModeChanged;
            c.Execute();
        }

        void DoOnAddAppModeChanged(object sender, DataEventArgs<EAppMode> e)
        {
            control.UpdateAppMode(e.Data);
        }

        /// <summary>
        /// Subscribes to phone state changes and passes every state element on to the control.
        /// </summary>
        void InitStateObservation()
        {
            AddStateObserverCmd c = cFactory.PhoneStateCtrlCmdsFactory.GetAddStateObserverCmd();
            c.Handler = DoOnState;
            c.Execute();
        }

        void DoOnState(object sender, DataEventArgs<IBaseStateElement> e)
        {
            control.AppCurrentState(e.Data);
        }

        /// <summary>
        /// Subscribes to notices of which service type can currently be done.
        /// </summary>
        void InitServiceCanBeDoneObservation()
        {
            AddServiceCanBeDoneObserverCmd c = cFactory.PhoneStateCtrlCmdsFactory.GetAddServiceCanBeDoneObserverCmd();
            c.Handler = DoOnServiceCanBeDone;
            c.Execute();
        }

        void DoOnServiceCanBeDone(object sender, DataEventArgs<Type> e)
        {
            // The latest type overwrites control.ValidServiceType, so only the most recent notice
            // is kept.
            Type c = e.Data;
           control.ValidServiceType = c;
        }

        /// <summary>
        /// Unlike the other Init methods, this one is public and can be called from outside the
        /// class.
        /// </summary>
        public void InitActiveServiceObservation()
        {
            AddActiveServiceObserverCmd c = cFactory.PhoneStateCtrlCmdsFactory.GetAddActiveServiceObserverCmd();
            c.Handler = DoOnActiveService;
            c.Execute();
        }

        void DoOnActiveService(object sender, DataEventArgs<ContactService> e)
        {
           control.ActiveService(e.Data);
        }

        /// <summary>
        /// Watches only the own route state, not the state of other parties.
        /// </summary>
        void InitConnectedWithObservation()
        {
            AddOwnRouteStateObserver c = cFactory.StateAssemblerCommandFactory.GetAddOwnRouteStateObserver();
            c.OwnHandler = DoOnOwnRouteState;
            c.Execute();
        }

        void DoOnOwnRouteState(object sender, DataEventArgs<IRouteState> e)
        {
            // Only the CONNECT state reacts. When a call connects, the handset flag is reset, and
            // the search box is cleared only if the ClearFilters setting is on.
            if (e.Data.State == ECallState.CONNECT)
            {
                control.IsGreenHandsetClicked = false;
                if (GalroliaSettings.Default.ClearFilters) control.ClearSearchBox();
            }
        }

        #endregion Initializations

        /// <summary>
        /// Has no storage of its own and reads and writes control.AppUser directly.
        /// </summary>
        AppUser AppUser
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
        #region Interface functions

        /// <summary>
        /// Refreshes the control's list first and then asks for the book to be reloaded with
        /// RefreshBookCmd.
        /// </summary>
        public void RefreshContactsList()
        {
            control.RefreshContactsList();
            RefreshBook();
        }

        /// <summary>
        /// Visitor dispatch: the command calls back VisitContactsController with this controller.
        /// </summary>
        public void ServeContactsController(IContactsControllerCmd cmd)
        {
            cmd.VisitContactsController(this);
        }

        /// <summary>
        /// Same visitor pattern for book board commands.
        /// </summary>
        public void ServeBookBoardController(IBookBoardControllerCmd cmd)
        {
            cmd.VisitBookBoardController(this);
        }

        #endregion Interface functions

        public void RefreshBook()
        {
            RefreshBookCmd c = cFactory.AppCommandFactory.GetRefreshBookCmd();
            c.Execute();
        }

        /// <summary>
        /// Acts only for a non-null contact whose SelectedNumber is not empty. The display window
        /// opens with CallRequest.CallTo when UseDBClickInContacts is on. Otherwise it opens with a
        /// null request, so the window is shown without a call request.
        /// </summary>
        public void CallOrTransfer(Contact contact)
        {
            CallRequest? r = null;
            bool go = false;
            ShowDisplayWindowCmd cmdd = cFactory.AppCommandFactory.GetShowDisplayWindowCmd();
            QueryDialogCmd c = cFactory.GetQueryDialogCmd();
            if (contact != null && !string.IsNullOrEmpty(contact.SelectedNumber))
            {
                go = true;
                if (GalroliaSettings.Default.UseDBClickInContacts)
                    r = CallRequest.CallTo;
                if (go)
                {
                    cmdd.CallRequest = r;
                    cmdd.Contact = contact;
                    cmdd.Execute();
                }
            }
        }

        /// <summary>
        /// Handlers are attached to and detached from the control's OnKeyPress, which needs the
        /// control to be a ContactsControl.
        /// </summary>
        public event KeyEventHandler KeyPress 
        {
            add { (control as ContactsControl).OnKeyPress += value; }
            remove { (control as ContactsControl).OnKeyPress -= value; }       
        }
        public void DoOnKeyPress(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// A full sync in progress is checked before the server connection, so during a sync only
        /// FullSyncWarning appears. The type is stored even when a conference is already open, but
        /// starting it, which clears the conference ID, happens only when none is open.
        /// </summary>
        internal void StartConference(string type)
        {
            if (!(control as ContactsControl).FullSyncInProgress)
            {
                if (IsConnectedToServer)
                {
                    (control as ContactsControl).TypeOfConference = type;
                    if (!(control as ContactsControl).IsConference)
                    {
                        (control as ContactsControl).IsConference = true;
                        (control as ContactsControl).IDOfCreatedConference = null;
                        (control as ContactsControl).BeginCompletingConference();
                    }


                }
                else
                {
                    NotConnectedWarning();
                }
            }
            else
            {
                FullSyncWarning();
            }

        }

        /// <summary>
        /// The no-argument overload always switches the control into voice conference editing.
        /// </summary>
        internal void ModifyConference()
        {
            (control as ContactsControl).IsConference = true;
            (control as ContactsControl).TypeOfConference = "Voice";
            (control as ContactsControl).ModyfingConferenceContacts = "Voice";
        }

        /// <summary>
        /// Switches to a text conference only when the item holds a ContactsListItem collection.
        /// Otherwise nothing changes.
        /// </summary>
        internal void ModifyConference(CallWindowItem callWindowItem)
        {
            if (callWindowItem != null)
            {
                if (callWindowItem.Item is ObservableCollection<ContactsListItem>)
                {
                    ObservableCollection<ContactsListItem> cnt = callWindowItem.Item as ObservableCollection<ContactsListItem>;
                    (control as ContactsControl).TypeOfConference = "Text";
                    (control as ContactsControl).IsConference = true;
                    (control as ContactsControl).ModyfingConferenceContacts = callWindowItem.ConferenceName;
                } 
            }
        }

        /// <summary>
        /// Wraps the contact as the DataContext of a new element, so CheckConferenceClick reads it
        /// as if a list element had been clicked. The event arguments are null.
        /// </summary>
        internal void ContactConferenceClick(Contact contact)
        {
            ContactsListItem item = new ContactsListItem() { Contact = contact };
            FrameworkElement el = new FrameworkElement();
            el.DataContext = item;
            (control as ContactsControl).CheckConferenceClick(el, null);
        }

        /// <summary>
        /// Passes this controller as the sender with null event arguments.
        /// </summary>
        internal void CloseConference()
        {
            (control as ContactsControl).CloseConferenceClick(this,null);
        }
        internal void OpenConference()
        {
            // The element's Tag carries the current conference type into ConfBegin.
            FrameworkElement item = new FrameworkElement();
            item.Tag = (control as ContactsControl).TypeOfConference;
            (control as ContactsControl).ConfBegin(item, null);
        }

        /// <summary>
        /// Copies both the conference name and the ID from the item. A null item throws.
        /// </summary>
        internal void OnNewConferenceName(CallWindowItem name)
        {
            (control as ContactsControl).NameOfCreatedConference = name.ConferenceName;
            (control as ContactsControl).IDOfCreatedConference = name.ConferenceID;
        }

        internal bool IsConferenceVoice()
        {
            // Exact match on "Voice", so a "Text" conference returns false.
            return (control as ContactsControl).TypeOfConference == "Voice";
        }
    }
}
