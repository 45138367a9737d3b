/*
 * Connects the phone CTI display window to the command factory: it turns view actions, SIP call
 * events, headset HID data and conference status reports into commands and view updates. The
 * constructor stores the factory and the view, loads the route-state collection, sets the initial
 * call state, wires every event source and registers the observers, in that order. Conference
 * status reports are merged into the view's conference data, and each participant is matched to a
 * Contact whose conference id, state and mute flag are then updated. Member add and remove
 * requests are Ctip2 commands whose results and timeouts all go to shared OnResult and OnTimeOut
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Controller.Model.StateAssemblerControllerCommands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.Commands;
using QualaZo.Model;
using QualaZo.Model.Communication;
using System.Windows;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Controller.ViewController.RoutesCollectionFilters;
using SeldaRix.Data;
using System.Collections.Specialized;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using LumiSoft.Net.Media;
using LumiSoft.Net.Media.Codec.Audio;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using SIPhone.Wrapper.Elements;
using SIPhone.Wrapper;
using QualaZo.Model.Tracing;
using QualaZo.Model.Communication.Protocols.Ctip2;
using System.Media;
using QualaZo.Controller.Model.JabraHID;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController, ViewController.Commands.IKeyPressObserver, QualaZo.Model.ModelApi.IReadyMadeObserver, QualaZo.Model.ModelApi.IHookOffObserver
    {
        /// <summary>
        /// Source of every command object used here. It must be assigned before Initialize runs,
        /// because Initialize fetches the route collection through it.
        /// </summary>
        private CommandFactory factory;

        /// <summary>
        /// The view that most properties forward to. Several paths cast it with 'as DisplayWindow',
        /// so they need that concrete type; with any other implementation the cast yields null and
        /// the member access throws.
        /// </summary>
        public IDisplayWindow control;

        /// <summary>
        /// Filled by Initialize only when the fetch command succeeds; otherwise it stays null and
        /// no route-change hook is installed.
        /// </summary>
        private ObservableCollection<IRouteState> routesCollection;

        private IRouteState  firstRouteState;

        
        private QualaZo.Model.Tracing.IAppStateItem appStateItem;

        private ObservableCollection<ChannelItem> connections;

        /// <summary>
        /// Win32 call that writes the screen coordinates of the window's bounding rectangle into
        /// rect and returns false on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        /// <summary>
        /// Win32 call that makes hWndNewParent the parent of hWndChild and returns the previous
        /// parent handle, or zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        List<IRouteState> incommingRouteStates = new List<IRouteState>();

        RouteStateQueueSeparator queueSeparator = null;

        bool isCallWndVisible = false;

        /// <summary>
        /// The call state lives on the view, not in this controller. The setter changes the object
        /// it is given: Status is cleared unless State is Error. For example, a state of
        /// HandsetDown with Status "x" reaches the view with Status "".
        /// </summary>
        private CallState CallState
        {
            get
            {
                return control.CallState;
            }
            set
            {
                value.Status = value.State != CallStates.Error ? "" : value.Status;
                control.CallState = value;
            }
        }

        /// <summary>
        /// Default call state
        /// </summary>
        public static CallStates DEFAULT_CALL_STATE = CallStates.HandsetDown;
       

        /// <summary>
        /// The getter returns the cached field and the setter updates both the field and the view,
        /// so a change made directly on the view is not reflected here.
        /// </summary>
        public bool IsCallWndVisible
        {
            get
            {
                return isCallWndVisible;
            }
            set
            {
                isCallWndVisible = value;
                control.IsCallWindVisible = value;
            }
        }

        /// <summary>
        /// Suspended, Waiting and Holded store no state of their own; each one reads and writes a
        /// contact slot on the view.
        /// </summary>
        private Contact Suspended
        {
            get
            {
                return control.SuspendedContact;
            }
            set
            {
                control.SuspendedContact = value;
            }
        }
        private Contact Waiting
        {
            get
            {
                return control.CallWaitingContact;
            }
            set
            {
                control.CallWaitingContact = value;
            }
        }
        private Contact Holded
        {
            get
            {
                return control.HoldedContact;
            }
            set
            {
                control.HoldedContact = value;
            }
        }


        Contact contact = new Contact() { CLIR = true};


        /// <summary>
        /// Forwards to the view. The conference status handler looks up contacts through it without
        /// a null check, while OnAddContactToConf skips sending its command when it is null.
        /// </summary>
        public AppUser AppUser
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

        /// <summary>
        /// Each call subscribes to the given collection. No handler is removed from a collection
        /// passed earlier, and passing the same collection twice subscribes twice.
        /// </summary>
        public void UpdateConnections(ObservableCollection<ChannelItem> connections)
        {
            this.connections = connections;
            this.connections.CollectionChanged += new NotifyCollectionChangedEventHandler(connections_CollectionChanged);
        }

        void connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        
        Contact releasedContact = new Contact();

        WavePlayer Player = null;

        DateTime? RingTimeCounter = null;

        Contact LastContact = null;

        uint? LastCallReference = null;

        bool ShowingRelCause = false;

        bool WaitingForRelease = false;

        int? LastSIPCallID = null;

        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ctrl">Kotrolka</param>
        /// <param name="fctr">Factory</param>
        internal PhoneCTIDisplayWindowController(IDisplayWindow ctrl, CommandFactory fctr)
        {
            // Both fields must be set before Initialize, which uses the factory and writes
            // CallState through to the view.
            factory = fctr;
            control = ctrl;
            Initialize();
            InitReadyMadeObservation();
            InitHookOffObservation();
            // Created after the events are wired, so no handler registered during Initialize can
            // see this item set.
            appStateItem = new QualaZo.Model.Tracing.AppStateItem();
            InitConferenceStatusObserver();
        }

        /// <summary>
        /// Registers DoOnConferenceStatus once as the handler for conference status reports. Each
        /// report then updates the view's conference data in place.
        /// </summary>
        private void InitConferenceStatusObserver()
        {
            var cmd  = factory.Ctip2ControllerCommandsFactory.GetAddConfsObserverCmd();
            cmd.Handler = DoOnConferenceStatus;
            cmd.Execute();
        }

        /// <summary>
        /// A report with null data, or one arriving before the view holds conference data, changes
        /// nothing. The refresh event is still raised in both cases.
        /// </summary>
        void DoOnConferenceStatus(object sender, DataEventArgs<IConference> e)
        {
            if (e.Data != null)
            {
                if (control.ConferenceData != null)
                {
                     // someChange is true only when the stored conference has a known non-Active
                     // state and the report says Active. If the stored CState has no value, no
                     // change is recorded.
                     bool someChange = false;
                     if ((control.ConferenceData.CState.HasValue && control.ConferenceData.CState.Value != EConfState.Active) &&
                         (e.Data.CState.HasValue && e.Data.CState.Value == EConfState.Active))
                     {
                         someChange = true;
                     }
                     // Runs after the comparison because it overwrites the stored CState with the
                     // reported non-null values. Doing it first would hide the transition into
                     // Active.
                     control.ConferenceData.CopyNoNullContant(e.Data);
                    if (e.Data.Parts != null)
                    {
                        foreach (var part in e.Data.Parts)
                        {

                            // This local shadows the contact field of the class. The lookup tries
                            // three sources in order and stops at the first hit.
                            Contact contact = null;

                            // First lookup: match by the member id the conference assigned to this
                            // participant.
                            if (!part.MId.IsNullEmpty)
                            {
                                contact = AppUser.FindContactByConfId(
                                    part.MId.Id);
                            }
                            // Second lookup: the first of the user's contacts matching the
                            // participant's number.
                            if (contact == null)
                            {
                                var contacts = AppUser.GetMatchingContactsForNumber(
                                    part.Number);
                                if (contacts.Any())
                                {
                                    contact = contacts.First();
                                }
                            }
                            // Last lookup: a contact already listed in the window's conference
                            // contacts whose DefaultNumber equals the participant's number.
                            if (contact == null)
                            {
                                if (((control as DisplayWindow)
                                     .ConferenceContacts != null) &&
                                    ((control as DisplayWindow)
                                     .ConferenceContacts.Any()))
                                {
                                    var els =
                                        (control as DisplayWindow)
                                        .ConferenceContacts.Where(
                                            el =>
                                            (el.Contact.DefaultNumber ==
                                             part.Number));
                                    if (els.Any())
                                    {
                                        contact = els.First().Contact;
                                    }
                                }
                            }
                            // A participant that matches no contact is skipped without any update.
                            if (contact != null)
                            {
                               
                                if (part.State.HasValue)
                                {
                                    contact.ConfState = part.State.Value.ToString();
                                }
                                if (!part.MId.IsNullEmpty)
                                {
                                    // The member is dialled only while the window has a conference
                                    // open and only the first time an id is seen. This check must
                                    // stay before the ConfID assignment below, or it would never
                                    // pass.
                                    if (((control as DisplayWindow).OpenConference))
                                    {
                                        if (String.IsNullOrEmpty(contact.ConfID))
                                        {
                                            DialConferencePart(part.MId.Id);
                                        }
                                    }
                                    contact.ConfID = part.MId.Id;          
                                }
                                if (part.Acustic.HasValue)
                                {
                                    // Only Normal counts as unmuted. Every other value of
                                    // Acustic marks the contact as muted.
                                    contact.Muted = part.Acustic.Value == ECPAcoustic.Normal ? false : true;
                                }
                                // Any PDelete value, whatever it holds, detaches the contact from
                                // the conference. This also undoes a state or id set earlier in
                                // the same report.
                                if (part.PDelete.HasValue)
                                {
                                    contact.ConfState = null;
                                    contact.ConfID = null;
                                }
                            }
                        }
                    }
                    // On entry into Active, a mismatch between the window's contact list and the
                    // reported parts triggers a full resend. For example, 3 listed contacts
                    // against 2 reported parts resends all 3.
                    if (someChange)
                    {
                        if (control.ConferenceData.Parts != null)
                        {
                            if ((control as DisplayWindow).ConferenceContacts != null)
                            {
                                if ((control as DisplayWindow).ConferenceContacts.Count != 
                                    control.ConferenceData.Parts.Count())
                                {
                                    ResendConferenceParts();

                                }
                            }
                        }
                    }
                }
            }
            if (OnRefreshDisplayWindow != null)
            {
                OnRefreshDisplayWindow.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised by ResendConferenceParts after it has issued an add request for every listed
        /// contact.
        /// </summary>
        private event EventHandler OnResendConferencePartsFinish;

        /// <summary>
        /// Does nothing when the window has no conference contact list. Otherwise it empties the
        /// stored parts and sends one add-member request per listed contact, so the rebuilt list
        /// follows the window's contacts.
        /// </summary>
        void ResendConferenceParts()
        {
            if ((control as DisplayWindow)
                                    .ConferenceContacts != null)
            {
                if (control.ConferenceData.Parts != null)
                {
                    if (control.ConferenceData.Parts
                        .Any())
                    {
                        control.ConferenceData.Parts.Clear();
                        
                    }
                }
                foreach (var c in (control as DisplayWindow)
                                    .ConferenceContacts)
                {
                    OnAddContactToConf(c.Contact);
                }
                if (OnResendConferencePartsFinish != null)
                {
                    OnResendConferencePartsFinish.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Adds the member only when the group has an id and its state is Create_ST. Before that
        /// point the addition is dropped.
        /// </summary>
        void AddContactToConf(QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem c)
        {
            if (control.ConferenceData != null)
            {
                if ((!String.IsNullOrEmpty(control.ConferenceData.Group_Id)))
                {
                    if (control.ConferenceData.State.HasValue
                        &&
                        control.ConferenceData.State.Value ==
                        QualaZo.Model.Communication.Protocols.Ctip2.EGroupState.Create_ST)
                    {
                        
                        OnAddContactToConf(c.Contact);
                    }
                }
            }
        }

        void ResetConference(bool broadcast = false)
        {
        }

        /// <summary>
        /// Detaches itself first so each create command's feedback is handled once. The empty catch
        /// absorbs the exception when the sender is not a GroupCreateREQCmd.
        /// </summary>
        void cmd_OnGroupEventFeedback(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<CallsGroupEvent> e)
        {
            try
            {
                (sender as QualaZo.Controller.Model.Ctip2ControllerCommands.Conf.GroupCreateREQCmd).OnGroupEventFeedback -= cmd_OnGroupEventFeedback;
            }
            catch
            { }
            if (e.Data != null)
            {
                if (e.Data.State.HasValue)
                {
                    // After the group reaches Create_ST, every contact already listed in the
                    // window is added to it, then the window is refreshed.
                    if (e.Data.State.Value == QualaZo.Model.Communication.Protocols.Ctip2.EGroupState.Create_ST)
                    {
                        if ((control as DisplayWindow).ConferenceContacts != null)
                        {
                            if ((control as DisplayWindow).ConferenceContacts.Any())
                            {
                                foreach (var c in (control as DisplayWindow).ConferenceContacts)
                                {
                                    OnAddContactToConf(c.Contact);

                                }
                            }
                        }
                        if (OnRefreshDisplayWindow != null)
                        {
                            OnRefreshDisplayWindow.Invoke(this, new EventArgs());
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sends a GroupAddMemberREQ for one number, with ForceBusy set, for the current user and
        /// the group id in the view's conference data. That data is dereferenced without a null
        /// check.
        /// </summary>
        void OnAddContactToConf(Contact c)
        {

            if (AppUser != null)
            {
                var cmd = factory.Ctip2ControllerCommandsFactory.GetGroupAddMemberREQCmd();
                cmd.Param = new GroupAddMemberREQParam();
                cmd.Param.ForceBusy = true;
                cmd.Param.Id = AppUser.Id.ToString();
                cmd.Param.Group_Id = control.ConferenceData.Group_Id;
                cmd.Param.MemberNum = new List<string>();
                cmd.Param.MemberNum.Add(c.DefaultNumberText);
                cmd.OnTimeOut += cmd_OnTimeOut;
                cmd.OnResult += cmd_OnResult;
                cmd.Execute();
            }
            // Runs whether or not a request was sent. A contact whose Id is 0 or negative is shown
            // as "FREE".
            if (!(c.Id > 0))
            {
                c.State = "FREE";
            }

        }

        /// <summary>
        /// Passes only the command result on to the shared OnResult handler, with a null command,
        /// so OnResult cannot tell which request produced the result.
        /// </summary>
        void cmd_OnResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Conf.GroupAddMemberREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            OnResult(sender, new QualaZo_II.Tools.DataEventMultiArgs<Controller.Model.Ctip2ControllerCommands.Conf.GroupCreateREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>(null,e.Data2));
        }

        /// <summary>
        /// Timeouts from add-member requests arrive at the shared handler with null arguments.
        /// </summary>
        void cmd_OnTimeOut(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Conf.GroupAddMemberREQCmd> e)
        {
            OnTimeOut(sender, null);
        }

        /// <summary>
        /// Removal needs a group id. Without conference data or a group id the request is ignored.
        /// </summary>
        void RemoveContactFromConf(QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem c)
        {
            if (control.ConferenceData != null)
            {

                if ((!String.IsNullOrEmpty(control.ConferenceData.Group_Id)))
                {
                    OnRemoveContactFromConf(c);
                }
            }
        }

        /// <summary>
        /// When the removed contact is the user, matched by both number and comment, the window
        /// closes its open conference and clears its contact. The member is then deleted in every
        /// case, even when AppUser is null.
        /// </summary>
        void OnRemoveContactFromConf(QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem c)
        {
            if (AppUser != null)
            {
                if (c.Contact.Number == AppUser.Number
                    && AppUser.Comment == c.Contact.Comment)
                {
                    (control as DisplayWindow).OpenConference = false;
                    (control as DisplayWindow).Contact = null;
                }
            }

            DeleteMemeberFromConference(c);

        }

        /// <summary>
        /// Removes the element with the given member id from the conference identified by the
        /// stored ConfId. The conference data and its ConfId must not be null.
        /// </summary>
        void RemovePart(string c)
        {
            var cmd = factory.Ctip2ControllerCommandsFactory.GetRemoveConfElementCmd();
            cmd.Param = new ConfRemoveParam();
            cmd.Param.ConfId = control.ConferenceData.ConfId.Id;
            cmd.Param.MId = c;
            cmd.OnResult += cmd_OnResult;
            cmd.OnTimeOut += cmd_OnTimeOut;
            cmd.Execute();
        }

        /// <summary>
        /// This overload for remove-element commands feeds the same shared timeout handler as the
        /// add-member path.
        /// </summary>
        void cmd_OnTimeOut(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Conf.RemoveConfElementCmd> e)
        {
            OnTimeOut(sender, null);
        }

        /// <summary>
        /// This overload passes the remove-element result to the same shared OnResult handler,
        /// again with a null command.
        /// </summary>
        void cmd_OnResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Conf.RemoveConfElementCmd , QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            OnResult(sender, new QualaZo_II.Tools.DataEventMultiArgs<Controller.Model.Ctip2ControllerCommands.Conf.GroupCreateREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>(null, e.Data2));
        }
        
        /// <summary>
        /// Inicalizacja
        /// </summary>
        void Initialize()
        {
            QualaZo.Controller.Model.StateAssemblerControllerCommands.GetRouteStateCollectionCmd cmd = factory.StateAssemblerCommandFactory.GetGetServiceCmd();
            bool bsuccess = cmd.Execute();
            // A failed fetch is reported through the Trace listeners, but execution continues with
            // routesCollection left null.
            System.Diagnostics.Trace.Assert(bsuccess, "unable to fetch route collection!");
            if (bsuccess)
            {
                routesCollection = cmd.Collection;                
                HookOnRoutesChanges();
            }
            // The new CallState goes through the setter, which clears its Status. It must be
            // assigned before InitEvents, which subscribes to PropertyChanged on this very object.
            CallState = new CallState(){State = DEFAULT_CALL_STATE};
            
            InitEvents();
        }

        void InitEvents()
        {
            // Call control requests from the view carry an optional CallRequest, a payload and the
            // route state they target.
            control.OnRequestCallChange += new EventHandler<DataEventMultiArgs<CallRequest?, object, IRouteState>>(control_OnRequestCallChange);

            control.OnShwoMoreRequest += new EventHandler<DataEventArgs<Contact>>(control_OnShwoMoreRequest);
                       
            control.OnUpdateDatabaseContactsRequest += new EventHandler(control_OnUpdateDatabaseContactsRequest);

            control.OnSetVisibility += new EventHandler<DataEventArgs<bool>>(control_OnSetVisibility);

            control.OnParkCall += new EventHandler<DataEventArgs<object>>(control_OnParkCall);

            // Each record action in the view (click, pick, reject, park, hold and the transfer
            // variants) has its own handler.
            control.OnRecordClick += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordClick);
            control.OnRecordPick += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordPick);
            control.OnRecordReject += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordReject);
            control.OnRecordPark += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordPark);
            control.OnRecordHold += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordHold);
            control.OnRecordTransfer += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordTransfer);
            control.OnRecordTransfer3PTY += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordTransfer3PTY);
            control.OnRecordTransferPark += new EventHandler<DataEventArgs<object>>(ctrl_OnRecordTransferPark);

            control.OnBusyPhone += new EventHandler<DataEventArgs<bool>>(control_OnBusyPhone);
            (control as DisplayWindow).OnDisplayWindowClose += new EventHandler(PhoneCTIDisplayWindowController_OnDisplayWindowClose);
            (control as DisplayWindow).OnEditContact += new EventHandler<DataEventMultiArgs<Contact, bool>>(PhoneCTIDisplayWindowController_OnEditContact);
            (control as DisplayWindow).OnContactClicking += PhoneCTIDisplayWindowController_OnContactClicking;
            (control as DisplayWindow).OnContactRemoveFromConference += PhoneCTIDisplayWindowController_OnContactRemoveFromConference;
            // Only the object assigned in Initialize is observed. A CallState assigned later does
            // not get this subscription.
            CallState.PropertyChanged +=
                new System.ComponentModel.PropertyChangedEventHandler(CallState_PropertyChanged);
            // SIP events for incoming calls, call state changes and video state changes come from
            // the factory's SIP source.
            factory.SIPFactory.OnIncomingCall += SIPFactory_OnIncomingCall;


            factory.SIPFactory.OnCallStateChange += SIPFactory_OnCallStateChange;
            factory.SIPFactory.OnCallVideoState += SIPFactory_OnCallVideoState;

            // Conference UI actions from the view: begin, ring-out, mute and number changes,
            // clearing all parts, dialling a member, adding and creating the group.
            control.OnConferenceBegin += control_OnConferenceBegin;

            control.OnConferenceRingOut += control_OnConferenceRingOut;

            control.OnContactAcusticChange += control_OnContactAcusticChange;
            control.OnContactNumberChange += control_OnContactNumberChange;

            control.RemoveAllConferenceParts += control_RemoveAllConferenceParts;


            control.OnDialConferenceMember += control_OnDialConferenceMember;
            control.OnAddToConference += control_OnAddToConference;
            control.OnCreateGroup += control_OnCreateGroup;

            // Video window position and size changes, plus the camera display, preview, send and
            // flip toggles.
            control.OnVideoPositionChange += control_OnVideoPositionChange;
            control.OnVideoSizeChange += control_OnVideoSizeChange;
            control.OnCamDisplayState += control_OnCamDisplayState;
            control.OnCamPreviewState += control_OnCamPreviewState;
            control.OnCamSendState += control_OnCamSendState;
            control.OnCamFlip += new EventHandler(control_OnCamFlip);
            // The HID event is static, so the controller stays referenced by it for as long as
            // this subscription is in place.
            JabraHIDController.OnHIDData += JabraHIDFactory_OnHIDData;
        }
    }
}
