/*
 * Turns a user's call request from the phone display window into telephony commands and
 * display-window updates. ServeCallRequest first works out whether the passed object is a single
 * contact or a conference contact list, then gets its command objects from the controller factory
 * and raises the request-change event. After that it either dispatches on the request kind or,
 * when an error text is given, moves the call state to Error and shows the window. Depending on
 * configuration and the current call, a case may also update the configured HID device's ringer,
 * hook and online flags, send CTIP2 requests, change CallState, or update the window's conference
 * and contact data. Every path that does not throw ends by copying the route state into the
 * window. Any exception is logged and stops the remaining steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using log4net;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.Globalization;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Conf;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI;
using QualaZo.Model.Communication.Protocols.Ctip2;
using System.Collections.ObjectModel;
using QualaZo.Controller.Model.JabraHID;
using QualaZo.Properties;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.Model.ModelApi;
using Galrolia.Localization;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    internal partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController, IController, IDisplayWindowControllerElement, IUIController, IKeyPressObserver, IReadyMadeObserver, IHookOffObserver
    {
        /// <summary>
        /// Dispatches one call request. cont is read either as a Contact or as an
        /// ObservableCollection of ContactsListItem, and any other object is ignored. routeState is
        /// the route the request acts on and may be null. A non-empty errorText skips the dispatch
        /// and takes the error path.
        /// </summary>
        public void ServeCallRequest(CallRequest? callRequest, object cont, 
            IRouteState routeState, string errorText)
        {
            // selectedContact stays null unless cont is a Contact. Many cases below test it and do
            // nothing, or fall back, when it is null.
            Contact selectedContact = null;
            if (cont != null && cont is Contact)
                selectedContact = cont as Contact;
            // A conference list is put on the window before any checks on the request or the error
            // text. So even an error call, or a null request, replaces the window's conference
            // contacts and sets it quiet.
            if (selectedContact == null)
            {
                if (cont != null && cont is ObservableCollection<ContactsListItem>)
                {
                    (this.control as DisplayWindow).IsConferenceQuiet = true;
                    (this.control as DisplayWindow).ConferenceContacts = cont as ObservableCollection<ContactsListItem>;
                }
            }

            // Everything below runs inside one try. An exception in any command or cast is only
            // logged, and it skips the final route-state assignment.
            try
            {
                // Every command is fetched up front on each call, whether or not the chosen case
                // uses it. The cases then fill in their own properties and run Execute.
                var routStateCmd = factory.PhoneStateCtrlCmdsFactory.GetRoutStateSelectedCmd();
                var serviceCmd = factory.PhoneStateCtrlCmdsFactory.GetRoutStateServiceSelectedCmd();
                var contactPhoneCmd = factory.PhoneStateCtrlCmdsFactory.GetContactPhoneSelectedCmd();
                var pickupDownHandsetCmd = factory.PhoneStateCtrlCmdsFactory.GetPickUpDownHandsetCmd();
                var helpWindowCmd = factory.AppCommandFactory.GetHelpWindowCmd();
                var showOrHideMainWindowCmd = factory.AppCommandFactory.GetShowOrHideMainWindowCmd();
                var groupFreeCmd = factory.Ctip2ControllerCommandsFactory.GetGroupFreeREQCmd();
                var endCallCmd = factory.Ctip2ControllerCommandsFactory.GetCallCallEndCmd();
                // This stays null when the HID device setting is 0, and every HasValue check below
                // then skips the device calls. It is also null if GetDeviceID returns no value.
                ushort? jabraDeviceID = null;
                if (GalroliaSettings.Default.JabraHIDDevice != 0)
                    jabraDeviceID = JabraHIDController.GetDeviceID(GalroliaSettings.Default.JabraHIDDevice);
                // Subscribers are told about every request, including null requests and requests
                // that carry an error text, before any command runs.
                if (onCallRequestChangeEvent != null)
                {
                    onCallRequestChangeEvent(this, new DataEventArgs<CallRequest?>(callRequest));
                }

                // A null or empty errorText means a normal dispatch. Any other text takes the
                // error branch at the end.
                if (string.IsNullOrEmpty(errorText))
                {
                    // A null callRequest matches no case label and goes to default, which shows
                    // the window as suspended.
                    switch (callRequest)
                    {
                        // Answering sets the device to ringer off, hook off and online. It then
                        // picks the call up either through the route-state handset command or
                        // through a CTIP2 pick request.
                        case CallRequest.AnswerTheCall:
                            {
                                if (jabraDeviceID.HasValue)
                                {
                                    factory.JabraHIDFactory.SetRinger(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetHookOff(jabraDeviceID.Value, true);
                                    factory.JabraHIDFactory.SetOnline(jabraDeviceID.Value, true);
                                }
                                // The route-state path is taken when VOIP is off or SIP is not
                                // connected. Only VOIP with an active SIP connection takes the
                                // pick-request path.
                                if (!GalroliaSettings.Default.IsUsingVOIP || !(factory.SIPFactory.IsSIPConnected))
                                {
                                    if (firstRouteState != null)
                                    {
                                        routStateCmd.Selected = routeState;
                                        pickupDownHandsetCmd.PickUp = true;

                                        // For CTS and CTSoIP terminals, the handset command runs
                                        // only for a RING ring type, and OC does nothing. Every
                                        // other terminal type just moves the call state to
                                        // HandsetUpRequest.
                                        if (AppUser.TerminalType == ETerminalType.CTS.ToString() || AppUser.TerminalType == ETerminalType.CTSoIP.ToString())
                                        {
                                            switch (firstRouteState.RingType)
                                            {
                                                case ERingingType.OC:
                                                    break;

                                                case ERingingType.RING:
                                                    pickupDownHandsetCmd.Execute();
                                                    break;
                                            }
                                        }
                                        else
                                            this.CallState.State = CallStates.HandsetUpRequest;
                                    }
                                }
                                else
                                {
                                    // The pick request needs the user's call reference and sends
                                    // it as a decimal string. With no call reference, answering
                                    // over SIP sends nothing.
                                    if (AppUser.CallReference.HasValue)
                                    {
                                        var pickCmd = factory.Ctip2ControllerCommandsFactory.GetPickReqCmd();
                                        pickCmd.Param = new PickParam();
                                        pickCmd.Param.CR = AppUser.CallReference.Value.ToString();
                                        pickCmd.Execute();

                                    }
                                }
                                break;
                            }
                        // Replacing subscribers sends the same hold service as the Hold case, on
                        // the given route.
                        case CallRequest.ReplaceSubscribers:
                            {
                                serviceCmd.Service = new ContactHold() { IsOn = true };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        case CallRequest.RetrieveHolded:
                            {
                                serviceCmd.Service = new ContactRetrieve() { IsOn = true };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        // Both the non-VOIP branch and the VOIP branch send the same pick request
                        // with the user's call reference. Nothing is sent when no call reference
                        // is present.
                        case CallRequest.MobilePhoneRetrieve:
                            {
                                if (!GalroliaSettings.Default.IsUsingVOIP || !(factory.SIPFactory.IsSIPConnected))
                                {
                                    if (AppUser.CallReference.HasValue)
                                    {
                                        var pickCmd = factory.Ctip2ControllerCommandsFactory.GetPickReqCmd();
                                        pickCmd.Param = new PickParam();
                                        pickCmd.Param.CR = AppUser.CallReference.Value.ToString();
                                        pickCmd.Execute();

                                    }
                                }
                                else
                                {
                                    if (AppUser.CallReference.HasValue)
                                    {
                                        var pickCmd = factory.Ctip2ControllerCommandsFactory.GetPickReqCmd();
                                        pickCmd.Param = new PickParam();
                                        pickCmd.Param.CR = AppUser.CallReference.Value.ToString();
                                        pickCmd.Execute();

                                    }
                                }
                                break;
                            }
                        // Ignoring clears all three device flags and then sends the ignore service
                        // on the given route.
                        case CallRequest.Ignore:
                            {
                                if (jabraDeviceID.HasValue)
                                {
                                    factory.JabraHIDFactory.SetRinger(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetHookOff(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetOnline(jabraDeviceID.Value, false);
                                }
                                serviceCmd.Service = new ContactIgnore() { IsOn = true };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        // Rejects calls. When no route is given, each route that is in HOLD_ON at
                        // this moment is rejected first; a snapshot is taken with ToList before
                        // the loop. After that, reject runs with the route left in place, and then
                        // again with the given route or, if that is null, the first route in the
                        // collection.
                        case CallRequest.DisconnectAll:
                            {
                                if (jabraDeviceID.HasValue)
                                {
                                    factory.JabraHIDFactory.SetRinger(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetHookOff(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetOnline(jabraDeviceID.Value, false);
                                }
                                serviceCmd.Service = new ContactReject() { IsOn = true };
                                serviceCmd.Route = routeState;
                                if (serviceCmd.Route == null)
                                {
                                    var parkedRouteState = routesCollection.Where(rs => rs.State.HasValue && rs.State.Value == ECallState.HOLD_ON).ToList();
                                    parkedRouteState.ForEach((rs) =>
                                       {
                                           serviceCmd.Route = rs;
                                           serviceCmd.Execute();
                                       });
                                }
                                // Traced with a null routeState and parked routes A and B: the
                                // loop rejects A, then B, this call rejects B again, and the next
                                // execution rejects the first route in routesCollection. With a
                                // non-null routeState, this call and the next both target that
                                // route.
                                serviceCmd.Execute();
                                serviceCmd.Route = routeState;
                                if (serviceCmd.Route == null && routesCollection.Count > 0)
                                {
                                    serviceCmd.Route = routesCollection.First();
                                }
                                serviceCmd.Execute();

                                break;
                            }
                        // Stop-ringing sets no route, so the command runs with whatever Route it
                        // came with from the factory.
                        case CallRequest.StopRinging:
                            {
                                serviceCmd.Service = new ContactStopRinging() { IsOn = true };
                                serviceCmd.Execute();
                                break;
                            }
                        // Ending a call clears the device flags first. It then takes the first
                        // matching branch: close an open conference, end a call that is in the
                        // default or ECHO state, retrieve a held call, or otherwise reject the
                        // route.
                        case CallRequest.EndTheCall:
                            {
                                if (jabraDeviceID.HasValue)
                                {
                                    factory.JabraHIDFactory.SetRinger(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetHookOff(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetOnline(jabraDeviceID.Value, false);
                                }
                                // The window is hidden only when it is visible and a parked call
                                // exists, so the parked call's window state is kept.
                                if ((this.control as DisplayWindow).IsVisible && (this.control as DisplayWindow).IsParkedCallExist)
                                { 
                                    (this.control as DisplayWindow).Hide();
                                }
                                // An open conference is ended only after the user confirms in a
                                // yes/no dialog, and only if it has a Group_Id. Without a
                                // Group_Id, or when the user answers no, nothing else happens for
                                // this request.
                                if ((this.control as DisplayWindow).IsConference && (this.control as DisplayWindow).OpenConference)
                                {
                                    if (this.control.ConferenceData != null && !string.IsNullOrEmpty(this.control.ConferenceData.Group_Id))
                                    {
                                        var dialogControl = factory.GuiDialog.GetDialogControl();
                                        dialogControl.Type = DialogType.DIALOG_YESNO;
                                        dialogControl.Icon = DialogIcon.ICON_WARNING;
                                        bool res = dialogControl.ShowModal(I18N._("Do you really want to end this conference?"), string.Empty);
                                        if (res)
                                        {
                                            groupFreeCmd.Param = new GroupFreeREQCmdParam()
                                            {
                                                Id = AppUser.Id.ToString(),
                                                Group_Id = this.control.ConferenceData.Group_Id
                                            };
                                            // The handler is attached before Execute, so a result
                                            // that arrives synchronously is still seen.
                                            // OpenConference is cleared on a positive result, or
                                            // on a negative result whose code is NO_ERROR.
                                            groupFreeCmd.OnResult += (object freesender, DataEventMultiArgs<GroupFreeREQCmd, ICmdResult> data) =>
                                            {
                                                CmdNegativeResult cmdResult = data.Data2 as CmdNegativeResult;
                                                if ((cmdResult is CmdNegativeResult && cmdResult.Code == NACode.NO_ERROR)
                                                || data.Data2 is CmdPositiveResult)
                                                    (this.control as DisplayWindow).OpenConference = false;
                                            };
                                            groupFreeCmd.Execute();
                                        }
                                    }
                                }
                                else
                                    if (routeState != null && routeState.State != null && routeState.CallRef != null
                                        && (routeState.State.Value == default(ECallState) || routeState.State.Value == ECallState.ECHO))
                                    {
                                        // A call whose state has the enum's default value, or is
                                        // ECHO, is ended directly with a normal release cause,
                                        // using its call reference as the CR.
                                        endCallCmd = factory.Ctip2ControllerCommandsFactory.GetCallCallEndCmd();
                                        endCallCmd.Param = new CallEndParam();
                                        endCallCmd.Param.CR = routeState.CallRef.Value.ToString();
                                        endCallCmd.Param.RelCause = ERelCause.normal;
                                        endCallCmd.Execute();
                                    }
                                    else if (routeState != null && routeState.Holded != null
                                        && (routeState.State == ECallState.CONNECT || routeState.State == ECallState.ALERTING)
                                        && routeState.Holded.CallRef != null
                                        && (new GetChanelListConverter().Convert(new object[] { this.AppUser }, null, null, null) as List<ChannelItem>).Any())
                                    {
                                        // Reached when the route is CONNECT or ALERTING, has a
                                        // held call with a call reference, and the channel list
                                        // converter returns at least one channel for the user. The
                                        // held call is then retrieved.
                                        var retrieveCmd = factory.Ctip2ControllerCommandsFactory.GetCallRetrieveReqCmd();
                                        retrieveCmd.Param = new RetrieveREQParam();
                                        (retrieveCmd.Param as RetrieveREQParam).CR = routeState.Holded.CallRef.Value.ToString();
                                        // Above PBX protocol 3.2, the speaker choice goes in
                                        // SpkAuto and SpkOn is left null; below 3.2 the roles are
                                        // swapped. For example "3.2" sets SpkAuto and "3.1" sets
                                        // SpkOn. The flag is true only for a terminal type that
                                        // contains CTS with VOIP off. An unparsable version
                                        // throws, and the catch below logs it.
                                        if (double.Parse(ProtocolCtip2.PBXProtocolVersion, CultureInfo.InvariantCulture) >= 3.2)
                                        {
                                            (retrieveCmd.Param as RetrieveREQParam).SpkAuto = AppUser.TerminalType.ToLower().Contains(ETerminalType.CTS.ToString().ToLower()) && !GalroliaSettings.Default.IsUsingVOIP;
                                            (retrieveCmd.Param as RetrieveREQParam).SpkOn = null;
                                        }
                                        else
                                        {
                                            (retrieveCmd.Param as RetrieveREQParam).SpkOn = AppUser.TerminalType.ToLower().Contains(ETerminalType.CTS.ToString().ToLower()) && !GalroliaSettings.Default.IsUsingVOIP;
                                            (retrieveCmd.Param as RetrieveREQParam).SpkAuto = null;
                                        }

                                        retrieveCmd.Execute();
                                    }
                                    else
                                    {
                                        // This is the fallback for any other route, including a
                                        // null one: the reject service is sent on the given route.
                                        serviceCmd.Service = new ContactReject() { IsOn = true };
                                        serviceCmd.Route = routeState;
                                        serviceCmd.Execute();
                                    }
                                break;
                            }
                        case CallRequest.Hold:
                            {
                                serviceCmd.Service = new ContactHold() { IsOn = true };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        case CallRequest.TransferTo:
                            {
                                // Transfer needs a contact. Without one, this case, and the CallTo
                                // and TransferTheCall cases that jump here, send nothing.
                                if (selectedContact != null)
                                {
                                    contactPhoneCmd.ContactPhone = new ContactTransfer() { Number = selectedContact.SelectedNumber, Comment = selectedContact.Comment,
                                        Info = selectedContact.Info,
                                        AppInfo = selectedContact.AppInfo, AppInfoTime = selectedContact.AppInfoTime,
                                        CustomState = selectedContact.CustomState,
                                        IsOn = true };
                                    contactPhoneCmd.Execute();
                                }
                                break;
                            }
                        // This only moves the call state to Suspended_Called. No command is sent.
                        case CallRequest.HoldedAndCalled:
                            {
                                this.CallState.State = CallStates.Suspended_Called;
                                break;
                            }
                        // Dialing sets the device to ringer off, hook off and online, and records
                        // the ring start time. Both happen before the transfer check, so they also
                        // apply when the request turns into a transfer.
                        case CallRequest.CallTo:
                            {
                                if (jabraDeviceID.HasValue)
                                {
                                    factory.JabraHIDFactory.SetRinger(jabraDeviceID.Value, false);
                                    factory.JabraHIDFactory.SetHookOff(jabraDeviceID.Value, true);
                                    factory.JabraHIDFactory.SetOnline(jabraDeviceID.Value, true);
                                }

                                RingTimeCounter = DateTime.Now;
                                // While a transfer is in progress, a dial request becomes a
                                // transfer to the selected contact and skips all the dialing steps
                                // below.
                                if (CallState.IsTransferEnabled == true)
                                {
                                    goto case CallRequest.TransferTo;
                                }
                                if (selectedContact != null)
                                {
                                    // The first contact that matches the dialed number becomes
                                    // LastContact and takes on the selected number, the selected
                                    // group and the current time.
                                    var contact = AppUser.GetMatchingContactsForNumber(selectedContact.SelectedNumber);

                                    if (contact != null && contact.Count > 0 && selectedContact != null)
                                    {
                                        this.LastContact = contact.First();
                                        this.LastContact.LastUsed = DateTime.Now;
                                        this.LastContact.SelectedNumber = selectedContact.SelectedNumber;
                                        this.LastContact.SelectedGroup = selectedContact.SelectedGroup;
                                        Phone phone1 = null;
                                        // A specific phone entry is looked up only when the first
                                        // match's main number differs from the dialed one. For
                                        // example, with main number 100 and dialed number 200, the
                                        // entry for 200 supplies CLIR. If the contact has phones
                                        // but none of them match, First throws and the catch logs
                                        // it.
                                        if (selectedContact != null && contact.First().Number != selectedContact.SelectedNumber)
                                        {
                                            if (contact.First().Phones != null && contact.First().Phones.Count > 0)
                                            {
                                                phone1 = contact.First().Phones.Where(ph => ph.Number == selectedContact.SelectedNumber).First();
                                            }
                                        }
                                        // This contact takes its number and comment from the first
                                        // match, and its info, app info, custom state and CLIR
                                        // from the selected contact or the matched phone.
                                        contactPhoneCmd.ContactPhone = new Contact()
                                        {
                                            Number = contact.First().SelectedNumber,
                                            Comment = contact.First().Comment,
                                            Info = selectedContact.Info,
                                            AppInfo = selectedContact.AppInfo, AppInfoTime = selectedContact.AppInfoTime,
                                            CustomState = selectedContact.CustomState,
                                            CLIR = phone1 != null ? (bool?)phone1.CLIR : selectedContact.CLIR,
                                            LastUsed = DateTime.Now,

                                        };
                                    }
                                }
                                // When the matching step left no contact on the command, one is
                                // built directly from the selected contact's fields.
                                if (contactPhoneCmd.ContactPhone == null)
                                {
                                    if (selectedContact != null)
                                    {
                                        contactPhoneCmd.ContactPhone = new Contact()
                                        {
                                            Number = selectedContact.SelectedNumber,
                                            Comment = selectedContact.Comment,
                                            Info = selectedContact.Info,
                                            AppInfo = selectedContact.AppInfo, AppInfoTime = selectedContact.AppInfoTime,
                                            CustomState = selectedContact.CustomState,
                                            CLIR = selectedContact.CLIR,
                                            LastUsed = DateTime.Now
                                        };
                                    }
                                }
                                if (selectedContact != null)
                                {
                                    // Dialing one contact ends conference mode: the window's
                                    // conference list is cleared and IsConference is set to false.
                                    if ((this.control as DisplayWindow).ConferenceContacts != null)
                                    {
                                        (this.control as DisplayWindow).ConferenceContacts.Clear();
                                        (this.control as DisplayWindow).IsConference = false;
                                    }
                                }
                                // The window gets a new Contact built from the selected one, so
                                // later changes to the window's contact do not write back into the
                                // selected contact.
                                if (selectedContact != null)
                                this.control.Contact = new Contact()
                                {
                                    SelectedNumber = selectedContact.SelectedNumber,
                                    Comment = selectedContact.Comment,
                                    Info = selectedContact.Info,
                                    CustomState = selectedContact.CustomState,
                                    CLIR = selectedContact.CLIR,
                                    AppInfo = selectedContact.AppInfo,
                                    AppInfoTime = selectedContact.AppInfoTime,
                                    LastUsed = DateTime.Now
                                };
                                // The first matching contact with the same comment as the selected
                                // one gets the dialed number as its default, and only that one.
                                if (selectedContact != null)
                                    foreach (var contact1 in AppUser.GetMatchingContactsForNumber(selectedContact.SelectedNumber))
                                    {
                                        if (contact1.Comment == selectedContact.Comment)
                                        {
                                            ChangeDefaultNumber(contact1, selectedContact.SelectedNumber);
                                            break;
                                        }
                                    }
                                // The outgoing contact needs the app user. The user is attached
                                // only when the contact has none yet.
                                if (contactPhoneCmd.ContactPhone != null && contactPhoneCmd.ContactPhone.AppUser == null)
                                {
                                    contactPhoneCmd.ContactPhone.AppUser = this.AppUser;
                                }
                                // When the user's call state is not "ALERTING", the dial command
                                // runs at once. When it is alerting, the current call is ended
                                // first and the dial command is not run here. If neither a call
                                // reference nor a SIP call ID exists, nothing is sent.
                                if (this.AppUser.CallState != "ALERTING")
                                    contactPhoneCmd.Execute();
                                else
                                    if (this.AppUser.CallReference.HasValue || this.AppUser.SIPCallID.HasValue)
                                    {
                                        endCallCmd = factory.Ctip2ControllerCommandsFactory.GetCallCallEndCmd();
                                        // The handler shows the window as suspended only if the
                                        // call state is still OutgoingRequest when the end result
                                        // arrives. Because the state is set just after this block,
                                        // a synchronous result may arrive before that.
                                        endCallCmd.OnResult += (endSender, endData) =>
                                        {
                                            if (CallState.State != CallStates.OutgoingRequest)
                                                return;
                                            CallState.State = CallStates.OutgoingRequest;

                                            this.control.ShowWindow(selectedContact, Suspended, null as ECallState?);
                                        };

                                        // CR is filled only from the call reference. When only a
                                        // SIP call ID exists, the request is sent without a CR.
                                        endCallCmd.Param = new CallEndParam() { RelCause = ERelCause.normal };
                                        if (this.AppUser.CallReference.HasValue)
                                            endCallCmd.Param.CR = this.AppUser.CallReference.Value.ToString();

                                        endCallCmd.Execute();
                                    }

                                // Every path through CallTo that does not jump to TransferTo
                                // leaves the call state at OutgoingRequest, even when nothing was
                                // sent.
                                CallState.State = CallStates.OutgoingRequest;
                                break;
                            }
                        case CallRequest.ShowCallWindow:
                            {
                                // The window is refreshed when it has no contact, or when the user
                                // has no call state or a RELEASE state, or when no contact was
                                // passed, or when the passed contact's number differs from the
                                // shown one. When AppUser is null, only the first test counts.
                                if ((this.control as DisplayWindow).Contact == null
                                    || (this.AppUser != null && (string.IsNullOrEmpty(this.AppUser.CallState)
                                    || this.AppUser.CallState == ECallState.RELEASE.ToString()
                                    || selectedContact == null
                                    || (this.control as DisplayWindow).Contact.SelectedNumber != selectedContact.SelectedNumber)))
                                {
                                    // In conference mode the window is shown only if a conference
                                    // list exists. The state is taken from the route, or null when
                                    // there is no route.
                                    if ((this.control as DisplayWindow).IsConference)
                                    {
                                        if ((this.control as DisplayWindow).ConferenceContacts != null)
                                            this.control.ShowWindow(selectedContact, routeState == null ? null as ECallState? : routeState.State);
                                    }
                                    else
                                        this.control.ShowWindow(selectedContact, routeState == null ? null as ECallState? : routeState.State);
                                    // Coming from HoldOn with a contact given, conference mode is
                                    // dropped and the window's contact is replaced. Both branches
                                    // end at OutgoingRequest.
                                    if (this.CallState.State == CallStates.HoldOn)
                                    {
                                        if (selectedContact != null)
                                        {
                                            if ((this.control as DisplayWindow).ConferenceContacts != null)
                                            {
                                                (this.control as DisplayWindow).ConferenceContacts.Clear();
                                            }
                                            (this.control as DisplayWindow).IsConference = false;
                                        }
                                        this.control.Contact = selectedContact;
                                        this.CallState.State = CallStates.OutgoingRequest;
                                    }
                                    else
                                        this.CallState.State = CallStates.OutgoingRequest;
                                    // The window is shown again after the state change, this time
                                    // with no call state.
                                    if ((this.control as DisplayWindow).IsConference)
                                    {
                                        if ((this.control as DisplayWindow).ConferenceContacts != null)
                                            this.control.ShowWindow(selectedContact, null as ECallState?);
                                    }
                                    else
                                        this.control.ShowWindow(selectedContact, null as ECallState?);
                                }
                                break;
                            }
                        // Opens the message window, either for a single contact and its number or
                        // for the window's current conference contacts.
                        case CallRequest.SendMessage:
                            {
                                var cmd = factory.AppCommandFactory.GetHandleCmd();

                                // The single-contact branch is taken only when cont itself is a
                                // Contact. The conference branch is taken only when cont is not a
                                // Contact and the window has a conference list.
                                if (cont != null && cont is Contact)
                                {
                                    cmd.Contact = selectedContact;
                                    cmd.IsSelected = true;
                                    if (selectedContact != null)
                                    {
                                        if (string.IsNullOrEmpty(selectedContact.SelectedNumber))
                                        {
                                            // With no selected number, the default number is used.
                                            // The request type is Phone only when that default
                                            // number is a Phone object, and NA otherwise,
                                            // including when it is null.
                                            cmd.Phone = selectedContact.DefaultNumber;
                                            cmd.RequestType = selectedContact.DefaultNumber is Phone ? EMsgWndRequestType.Phone : EMsgWndRequestType.NA;
                                        }
                                        else
                                        {
                                            // CLIR falls back to false when the contact's CLIR is
                                            // null. The type is NA when the selected number equals
                                            // the contact's main Number, and Phone otherwise.
                                            cmd.Phone = new Phone() { Number = selectedContact.SelectedNumber, CLIR = selectedContact.CLIR != null ? selectedContact.CLIR.Value : false };
                                            cmd.RequestType = (selectedContact.SelectedNumber == selectedContact.Number) ? EMsgWndRequestType.NA : EMsgWndRequestType.Phone;
                                        }
                                    }
                                }
                                else if (this.control != null && this.control is DisplayWindow && (this.control as DisplayWindow).ConferenceContacts != null)
                                {
                                    cmd.IsSelected = true;
                                    cmd.RequestType = EMsgWndRequestType.Conference;
                                    // The conference contacts are copied into a new collection.
                                    // The command keeps its own list, while the items themselves
                                    // are shared with the window.
                                    cmd.ConferenceContacts = new ObservableCollection<ContactsListItem>();
                                    cmd.CreatedConferenceName = (this.control as DisplayWindow).ConferenceName;
                                    foreach (var conCont in (this.control as DisplayWindow).ConferenceContacts)
                                    {
                                        cmd.ConferenceContacts.Add(conCont);
                                    }
                                }
                                cmd.Execute();
                                // The open-message event is raised after the command has run.
                                if (openMessageWindow != null)
                                {
                                    openMessageWindow(this, EventArgs.Empty);
                                }
                                // As in CallTo, the first matching contact with the same comment
                                // gets the selected number as its default.
                                if (selectedContact != null)
                                    foreach (var contact1 in AppUser.GetMatchingContactsForNumber(selectedContact.SelectedNumber))
                                    {
                                        if (contact1.Comment == selectedContact.Comment)
                                        {
                                            ChangeDefaultNumber(contact1, selectedContact.SelectedNumber);
                                            break;
                                        }
                                    }
                                break;
                            }
                        case CallRequest.ParkTheCall:
                            {
                                // The call state changes to Parked before the park service is sent
                                // on the given route.
                                this.CallState.State = CallStates.Parked;
                                serviceCmd.Service = new ContactPark() { IsOn = true };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        // No command is sent. Only the route-state assignment after the switch
                        // runs.
                        case CallRequest.UnparkTheCall:
                            {
                                break;
                            }
                        // Starting a transfer shows a help text asking the user to pick a contact
                        // and turns transfer mode on. While that mode is on, a later CallTo
                        // becomes a transfer.
                        case CallRequest.TransferTheCall:
                            {
                                helpWindowCmd.IsShow = true;
                                helpWindowCmd.Text = I18N._("Select the contact to transfer.");
                                this.CallState.IsTransferEnabled = true;

                                showOrHideMainWindowCmd.IsShow = true;
                                // Outside the Suspended_Called and Suspended_Call states, the main
                                // window is shown so the user can pick a contact. In those two
                                // states the request jumps straight to TransferTo with the contact
                                // passed now.
                                if ((this.CallState.State != CallStates.Suspended_Called) && (this.CallState.State != CallStates.Suspended_Call))
                                    showOrHideMainWindowCmd.Execute();
                                else
                                {
                                    goto case CallRequest.TransferTo;
                                }
                                break;
                            }
                        case CallRequest.MCID:
                            {
                                serviceCmd.Service = new ContactMCID() { IsOn = true };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        case CallRequest.BeginRecording:
                        case CallRequest.EndRecording:
                            {
                                // Begin is the default, and EndRecording switches it to End. The
                                // service receives the state's name as a string, for example
                                // "End".
                                var recStat = ERecordingState.Begin;
                                switch (callRequest.Value)
                                {
                                    case CallRequest.BeginRecording:
                                        break;
                                    case CallRequest.EndRecording:
                                        recStat = ERecordingState.End;
                                        break;
                                }

                                serviceCmd.Service = new ContactRecord() { IsOn = true, RecordingState = recStat.ToString() };
                                serviceCmd.Route = routeState;
                                serviceCmd.Execute();
                                break;
                            }
                        // Requests without their own case, and null requests, show the window as
                        // suspended with no call state.
                        default:
                            {
                                this.control.ShowWindow(selectedContact, Suspended, null as ECallState?);
                                break;
                            }
                    }
                }
                else
                {
                    // The error text becomes both the call status and the window's error status.
                    // When no contact was passed, the window shows LastContact if there is one.
                    CallState.State = CallStates.Error;
                    CallState.Status = this.control.ErrorStatus = errorText;
                    if (selectedContact == null && LastContact != null)
                    {
                        selectedContact = LastContact;
                    }
                    this.control.ShowWindow(selectedContact, null as ECallState?);
                }
                // The window's route state is set for every request that did not throw, including
                // error paths and requests that do nothing. A null route stays null, while a route
                // of any other IRouteState type throws an InvalidCastException.
                this.control.RouteState = (QualaZo.Model.CallsState.RouteState)routeState;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The exception is not rethrown, so the
                // caller never learns that the request failed.
                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.ERROR, "Error in PhoneCTIDisplay Serve Call Request: " + ex.Message);
            }

        }
    }




}
