/*
 * Turns CTI call-route events into channel rows for the phone display window, and turns a row the
 * user picks back into hold or transfer commands. ChannelChange reads an IRoute event and builds
 * or updates a ChannelItem with its parties, ownership, call reference and timing text. It stores
 * the row in the slot of the user's single operating line, publishes it to all line connections
 * and asks the control to redraw. It also moves matching conference contacts into a state that
 * follows the call state. The record handlers read back ActualCR, Index, CallsState and
 * BusyWithNumberReal, so they build meaningful commands only for rows that have passed through
 * ChannelChange.
 */
using log4net;
using ManagedWinapi;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Model;
using QualaZo.Model.CallsState;
using QualaZo.Model.Communication;
using QualaZo.Model.Communication.Protocols;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using WinForms = System.Windows.Forms;
using System.IO.Compression;
using System.Windows.Controls;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    internal partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController, IController, IDisplayWindowControllerElement, IUIController, IKeyPressObserver, IReadyMadeObserver, IHookOffObserver
    {       
        private void DoOnOwnStateSIP(QualaZo.Model.ModelApi.CallsState.IRouteState iRouteState)
        {
        }

      
        

        /// <summary>
        /// Applies one call event to a channel row in a fixed order: start a fresh row for a new
        /// call, flag unanswered calls, clear party fields, fill parties from initiator,
        /// destination and sink, decide whether the call is the user's own, set timing and call
        /// reference, then store and publish the row. Later steps overwrite earlier ones, so this
        /// order decides which party is shown. Faults inside the main block are logged and not
        /// rethrown; the conference update runs after that handler.
        /// </summary>
        private void ChannelChange(object stateo, ChannelItem chann)
        {
            #region StateRoute
            // The cast yields null for any object that is not an IRoute, and then the row is
            // neither updated nor stored. An IRouteState also passes this cast and is told apart
            // later by its OldState history.
            var state = stateo as QualaZo.Model.ModelApi.Communication.Ctip2.Calls.IRoute;
            if (state != null && state.State != null)
            {
                try
                {
                    #region Add Time
                    if (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_CALL
                        || state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC
                        || state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.MAKE_CALL)
                    {
                        // Reassigning the parameter leaves the caller's object unchanged. From
                        // here on the method works on, stores and publishes the new row, so
                        // nothing the old row held carries over into a new call. AddTime marks the
                        // start used for the elapsed-time text on release.
                        chann = new ChannelItem();
                        chann.AddTime = DateTime.Now;
                    }
                    #endregion
                    #region NotResponded
                    // CallsState still holds the previous event's state here, because it is
                    // updated only near the end of the method. Example: a row last set to NEW_CALL
                    // that now receives RELEASE was never answered, so it is flagged.
                    if (state.State != null && state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE &&
                        !string.IsNullOrEmpty(chann.CallsState) && (chann.CallsState == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_CALL.ToString()
                        || chann.CallsState == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC.ToString()))
                    {
                        chann.NotResponded = true;
                    }
                    #endregion

                    #region ClearTags
                    // On DISCONNECT and RELEASE the party fields and flags are kept, so a finished
                    // call still shows who it was with. Every other state starts from blank fields
                    // that the steps below refill.
                    if (state.State.Value != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.DISCONNECT
                        && state.State.Value != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE)
                    {
                        chann.Mine = false;
                        chann.VIP = false;
                        chann.ThreePTY = false;
                        chann.AutoDial = false;
                        chann.BusyWithNumber = String.Empty;
                        chann.BusyWithNumberReal = String.Empty;
                        chann.BusyWithComment = String.Empty;
                        chann.CallingNumber = String.Empty;
                        chann.CallingNumberReal = String.Empty;
                        chann.CallingNumberComment = String.Empty;
                        chann.SuspendedNumber = String.Empty;
                        chann.SuspendedNumberComment = String.Empty;
                        chann.SuspendedNumberReal = String.Empty;
                    }
                    #endregion

                    #region Initializing state
                    // Handles calls started by another number: the initiator becomes the shown
                    // party and the destination or sink the called number. When both destination
                    // and sink exist, the sink assignments run last and win.
                    if (AppUser != null &&
                        state.Initiator != null && state.Initiator.Number != AppUser.Number)
                    {
                        // A set ClirType adds a marker after the number for display only, e.g.
                        // 1234 becomes "1234 Clir". The Real field keeps the bare number that the
                        // transfer handlers send.
                        chann.BusyWithNumber = state.Initiator.ClirType != null ?
                                                state.Initiator.Number + " Clir" : state.Initiator.Number;
                        chann.BusyWithNumberReal = state.Initiator.Number;
                        chann.BusyWithComment = state.Initiator.Comment;
                        chann.VIP = state.Initiator.VIP;
                        if (state.Initiator.Terminal != null)
                        {
                            // Terminal type is recorded only in this branch, as the enum name.
                            chann.TerminalType = state.Initiator.Terminal.Value.ToString();
                        }

                        if (state.Destination != null)
                        {
                            // Called numbers are shown in parentheses, e.g. 5678 becomes "(5678)"
                            // or "(5678) Clir".
                            chann.CallingNumber = state.Destination.ClirType != null ?
                                                    "(" + state.Destination.Number + ") Clir" : "(" + state.Destination.Number + ")";
                            chann.CallingNumberReal = state.Destination.Number;
                            chann.CallingNumberComment = state.Destination.Comment;
                        }
                        if (state.Sink != null)
                        {
                            chann.CallingNumber = state.Sink.ClirType != null ?
                                                    "(" + state.Sink.Number + ") Clir" : "(" + state.Sink.Number + ")";
                            chann.CallingNumberReal = state.Sink.Number;
                            // An empty sink comment falls back to the sink's area code.
                            chann.CallingNumberComment = String.IsNullOrEmpty(state.Sink.Comment) ? state.Sink.AreaCode : state.Sink.Comment;
                        }
                    }

                    // Also fills the initiator side when the initiator is the user's own number,
                    // but only for a plain route event, or for a route-state event that is NEW_OC
                    // or whose latest OldState entry is NEW_CALL or NEW_OC. Because && binds
                    // tighter than ||, the OldState test needs a non-empty history and a matching
                    // last entry together. TerminalType is not set in this path.
                    if ((state.Initiator != null && !(stateo is QualaZo.Model.ModelApi.CallsState.IRouteState))
                        || (state.Initiator != null && stateo is QualaZo.Model.ModelApi.CallsState.IRouteState &&
                           (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC ||
                           ((stateo as QualaZo.Model.ModelApi.CallsState.IRouteState).OldState != null && (stateo as QualaZo.Model.ModelApi.CallsState.IRouteState).OldState.Any()) &&
                            ((stateo as QualaZo.Model.ModelApi.CallsState.IRouteState).OldState.Last() == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_CALL ||
                            (stateo as QualaZo.Model.ModelApi.CallsState.IRouteState).OldState.Last() == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC)
                            )))
                    {
                        chann.BusyWithNumber = state.Initiator.ClirType != null ?
                                                state.Initiator.Number + " Clir" : state.Initiator.Number;
                        chann.BusyWithNumberReal = state.Initiator.Number;
                        chann.BusyWithComment = state.Initiator.Comment;
                        chann.VIP = state.Initiator.VIP;


                        if (state.Destination != null)
                        {
                            chann.CallingNumber = state.Destination.ClirType != null ?
                                                    "(" + state.Destination.Number + ") Clir" : "(" + state.Destination.Number + ")";
                            chann.CallingNumberReal = state.Destination.Number;
                            chann.CallingNumberComment = state.Destination.Comment;
                        }
                        if (state.Sink != null)
                        {
                            chann.CallingNumber = state.Sink.ClirType != null ?
                                                    "(" + state.Sink.Number + ") Clir" : "(" + state.Sink.Number + ")";
                            chann.CallingNumberReal = state.Sink.Number;
                            chann.CallingNumberComment = String.IsNullOrEmpty(state.Sink.Comment) ? state.Sink.AreaCode : state.Sink.Comment;
                        }

                    }
                    // ECHO shows the destination as the party but keeps the existing comment. The
                    // row is marked as the user's when the destination id equals the user's id as
                    // text.
                    if (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.ECHO &&
                        state.Destination != null)
                    {
                        chann.BusyWithNumber = state.Destination.ClirType != null ?
                                                state.Destination.Number + " Clir" : state.Destination.Number;
                        chann.BusyWithNumberReal = state.Destination.Number;
                        if (state.Dst_Id == AppUser.Id.ToString())
                        {
                            chann.Mine = true;
                        }

                    }
                    // PROCEEDING and ALERTING are taken only with a destination.
                    if ((state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PROCEEDING && state.Destination != null) ||
                            (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.ALERTING && state.Destination != null))
                    {
                        chann.BusyWithNumber = state.Destination.ClirType != null ?
                                                state.Destination.Number + " Clir" : state.Destination.Number;
                        chann.BusyWithNumberReal = state.Destination.Number;
                        // Unlike ECHO, these states also take the destination's comment.
                        chann.BusyWithComment = state.Destination.Comment;
                        if (AppUser != null && state.Dst_Id == AppUser.Id.ToString())
                        {
                            chann.Mine = true;
                        }
                    }
                    // In any state, a destination id equal to the user's id marks the row as Mine;
                    // the state-specific checks above reach the same result earlier.
                    if (state.Dst_Id == AppUser.Id.ToString())
                    {
                        chann.Mine = true;
                    }
                    // For a transfer, the row also counts as the user's when the sink number is
                    // the user's own number.
                    if (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.TRANSFERED)
                    {
                        if (state.Sink != null && state.Sink.Number == AppUser.Number)
                        {
                            chann.Mine = true;
                        }
                    }

                    #endregion

                    // In ringing and reservation states the sink, when present, becomes the called
                    // number and any earlier talk time is dropped, so a later release measures
                    // from AddTime instead.
                    if (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RESERVE_ST ||
                        state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.ECHO ||
                        state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_CALL ||
                        state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PROCEEDING ||
                        state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.ALERTING)
                    {
                        if (state.Sink != null)
                        {
                            chann.CallingNumber = state.Sink.ClirType != null ?
                                                    "(" + state.Sink.Number + ") Clir" : "(" + state.Sink.Number + ")";
                            chann.CallingNumberReal = state.Sink.Number;
                            chann.CallingNumberComment = String.IsNullOrEmpty(state.Sink.Comment) ? state.Sink.AreaCode : state.Sink.Comment;
                            chann.TalkTime = null;
                        }
                    }

                    // Connecting, parking or holding restarts AddTime, so the duration shown on
                    // release counts from the last of these events, not from when the call first
                    // appeared.
                    if (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.CONNECT ||
                        state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PARK_ST ||
                        state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.HOLD_ON)
                    {
                        chann.AddTime = DateTime.Now;
                    }

                    // Fallback when no earlier step chose a party: the destination is shown. The
                    // test uses the Real field because the display field may already hold a Clir
                    // marker or be blank.
                    if (state.Destination != null && string.IsNullOrEmpty(chann.BusyWithNumberReal))
                    {
                        chann.BusyWithNumber = state.Destination.ClirType != null ?
                                                state.Destination.Number + " Clir" : state.Destination.Number;
                        chann.BusyWithNumberReal = state.Destination.Number;
                        chann.BusyWithComment = state.Destination.Comment;
                    }
                    // The first call reference seen is kept, while a NewCallRef, when present,
                    // always replaces it. ActualCR is later passed to CallRefOf in the hold and
                    // transfer handlers.
                    if (string.IsNullOrEmpty(chann.ActualCR) && state.CallRef != null)
                    {
                        chann.ActualCR = state.CallRef.Value.ToString();
                    }
                    if (state.NewCallRef != null)
                    {
                        chann.ActualCR = state.NewCallRef.Value.ToString();
                    }
                    // Stored as the enum name, e.g. "ALERTING". The next event's NotResponded test
                    // and the transfer handler's Enum.Parse both rely on this text form.
                    chann.CallsState = state.State.Value.ToString();
                    chann.ThreePTY = state.Is3PTY;
                    chann.AutoDial = state.AutoDial;
                    chann.CarriedObject = state;
                    // Index is the event's channel number (from 1), the slot written into
                    // Line.Channels below; an event without one leaves the channel's own index.
                    chann.Index = state.Channel != null ? (int)state.Channel.Value : chann.Index;
                    // ParentId is the source id as text; the conference block below compares it
                    // with the conference group id.
                    chann.ParentId = state.Src_Id.ToString();

                    // Release writes the time text and clears the call reference and call modes,
                    // so the row keeps only its parties and history text.
                    if (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE)
                    {
                        if (chann.AddTime != null)
                        {
                            if (state.ReleaseCause == null)
                            {
                                if (chann.TalkTime != null)
                                {
                                    try
                                    {
                                        // TalkTime holds a duration as an offset from 1 January
                                        // 2000, so subtracting that date gives the talk length.
                                        TimeSpan TChackT = ((TimeSpan)(((DateTime)chann.TalkTime) - (new DateTime(2000, 01, 01))));
                                        chann.TimeComment = ((int)(TChackT.TotalMinutes)).ToString("00") + ":" + TChackT.Seconds.ToString("00") + " ";
                                    }
                                    catch
                                    { }
                                }
                                else
                                {
                                    try
                                    {

                                        // Without a talk time, the length runs from AddTime to
                                        // now. Example: AddTime 10:00:00 and now 10:03:07 give 3
                                        // min 7 s, so the text is "03:07 ", and with the start
                                        // appended below it becomes "03:07 (10:00:00)". Minutes
                                        // come from TotalMinutes, so 75 minutes print as "75"
                                        // rather than wrapping into hours.
                                        TimeSpan T = ((DateTime)(DateTime.Now) - ((DateTime)chann.AddTime));

                                        chann.TimeComment = ((int)(T.TotalMinutes)).ToString("00") + ":" + T.Seconds.ToString("00") + " ";
                                    }
                                    catch { }
                                }

                            }
                            else
                            {
                                // A release with a cause shows only the start time, e.g.
                                // "(10:00:00)".
                                chann.TimeComment = String.Empty;
                            }
                            chann.TimeComment += "(" + ((DateTime)chann.AddTime).ToString("HH:mm:ss") + ")";
                        }
                        chann.ActualCR = string.Empty;
                        chann.AutoDial = false;
                        chann.ThreePTY = false;
                    }

                    LineItem Line = null;
                    // When no comment was found, a new call uses the initiator's area code. In
                    // every other case the number moves into the comment field and the number
                    // field is blanked, so the party appears only once.
                    if (string.IsNullOrEmpty(chann.BusyWithComment))
                    {
                        if (state.Initiator != null && (state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_CALL || state.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC))
                        {
                            chann.BusyWithComment = state.Initiator.AreaCode;
                        }
                        else
                        {
                            chann.BusyWithComment = chann.BusyWithNumber;
                            chann.BusyWithNumber = string.Empty;
                        }
                    }

                    try
                    {
                        // Single throws when the user has no operating line or more than one. The
                        // empty catch turns both cases into a null Line and the fallback below.
                        Line = AppUser.Lines.Single(L => L.LineState == ELineState.Operating);
                    }
                    catch { }
                    if (Line != null)
                    {
                        chann.ParentComment = Line.Comment;
                        chann.ExtNo = Line.ExtNo;
                    }
                    else
                    {
                        // Without an operating line, the row is labelled with the user's id and
                        // own number instead of a line comment and extension.
                        if (AppUser != null)
                        {
                            chann.ParentComment = AppUser.Id.ToString();
                            chann.ExtNo = AppUser.Number;
                        }
                    }

                    if (Line != null)
                    {
                        try
                        {
                            // Index counts from 1, so channel 1 goes into slot 0. A null Index or
                            // a number beyond the array size throws here. The row is then not
                            // stored in the line, but it is still published below.
                            Line.Channels[chann.Index.Value - 1] = chann;
                        }
                        catch { }
                    }

                    try
                    {
                        // Publishes the row to every line connection. Failures are ignored so the
                        // list refresh still happens.
                        AppUser.InsertChannelToAllLineConnections(chann);
                    }
                    catch
                    {

                    }

                    // Redraws the channel list after the row has been stored and published.
                    control.RefreshChannelList();
                }
                catch (Exception ex)
                {
                    // Only the message is logged. The conference update below still runs because
                    // it sits outside this try block.
                    QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.ERROR, "Error in PhoneCTIDisplay Channel Change: " + ex.Message);
                }
            }

            //Conference Call
            if (!string.IsNullOrEmpty(chann.ParentId) && control.ConferenceData != null &&
                !string.IsNullOrEmpty(control.ConferenceData.Group_Id) &&
                state != null)
            {
                // A contact matches when the event belongs to this conference group, the event
                // carries a channel number, and the contact's ConfChannel text equals that number.
                // The contacts are read from the control as a DisplayWindow.
                if (chann.ParentId == control.ConferenceData.Group_Id &&
                    state.Channel != null &&
                    ((control as View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).ConferenceContacts != null &&
                    (control as View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).ConferenceContacts.Any()))
                {
                    // Every matching contact is updated, so two contacts with the same ConfChannel
                    // both change.
                    foreach (ContactsListItem Contact in (control as View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).ConferenceContacts)
                    {
                        if (Contact.Contact.ConfChannel == state.Channel.Value.ToString())
                        {
                            // Maps the call state to a conference part state: dialing and ringing
                            // states give Dial, CONNECT gives Connect, ending states and any
                            // unlisted state give Normal, and the rest give Busy. The text State
                            // (BUSY, RING, CALL or FREE) is written only for contacts whose Id is
                            // zero or negative.
                            switch (state.State.Value)
                            {
                                case ECallState.MAKE_CALL:
                                    Contact.Contact.ConfState = EPartState.Dial.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.ECHO:
                                    Contact.Contact.ConfState = EPartState.Dial.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.NEW_CALL:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.NEW_OC:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.HOLD_ON:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.HOLD_REJECT:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.PROCEEDING:
                                    Contact.Contact.ConfState = EPartState.Dial.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "RING";
                                    }
                                    break;
                                case ECallState.ALERTING:
                                    Contact.Contact.ConfState = EPartState.Dial.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "RING";
                                    }
                                    break;
                                case ECallState.CONNECT:
                                    Contact.Contact.ConfState = EPartState.Connect.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "CALL";
                                    }
                                    break;
                                case ECallState.DISCONNECT:
                                    Contact.Contact.ConfState = EPartState.Normal.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "FREE";
                                    }
                                    break;
                                case ECallState.RELEASE:
                                    Contact.Contact.ConfState = EPartState.Normal.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "FREE";
                                    }
                                    break;
                                case ECallState.THREE_PTY:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY"; ;
                                    }
                                    break;
                                case ECallState.TRANSFERED:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY"; ;
                                    }
                                    break;
                                case ECallState.PARKON:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.END_CALL:
                                    Contact.Contact.ConfState = EPartState.Normal.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "FREE";
                                    }
                                    break;
                                // A hold result changes only ConfState and leaves the contact's
                                // State text as it was.
                                case ECallState.EV_HOLD_RES:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    break;
                                case ECallState._3PTY:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.PARK_ST:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.RESERVE_ST:
                                    Contact.Contact.ConfState = EPartState.Busy.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "BUSY";
                                    }
                                    break;
                                case ECallState.UNRESERVE_ST:
                                    Contact.Contact.ConfState = EPartState.Normal.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "FREE";
                                    }
                                    break;
                                // Any state not listed above resets the contact to Normal and, for
                                // an Id of zero or below, to FREE.
                                default:
                                    Contact.Contact.ConfState = EPartState.Normal.ToString();
                                    if (Contact.Contact.Id <= 0)
                                    {
                                        Contact.Contact.State = "FREE";
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            #endregion
        }

        private void ctrl_OnRecordHold(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Events whose data is not a ChannelItem are ignored. The row's ActualCR and Index,
            // set by ChannelChange, identify the call to hold.
            if (e.Data != null && e.Data is ChannelItem)
            {
                ChannelItem CI = e.Data as ChannelItem;
                Model.PhoneStateController.Commands.RouteStateServiceSelectedCmd cmd =
                    factory.PhoneStateCtrlCmdsFactory.GetRoutStateServiceSelectedCmd();

                cmd.Service = new ContactHold() { IsOn = true };
                // The route carries only the call reference and channel; a missing Index becomes
                // channel 0. The cast through UInt16 keeps the low 16 bits, e.g. 65537 becomes 1.
                cmd.Route = new QualaZo.Model.CallsState.RouteState()
                {
                    CallRef = CallRefOf(CI.ActualCR),
                    Channel = (UInt32?)(UInt16)(CI.Index != null ? CI.Index.Value : 0)
                };
                cmd.Execute();
            }
        }

        /// <summary>
        /// Sends a transfer for the chosen channel to its shown party, carrying the comment and the
        /// PeldavexOn flag.
        /// </summary>
        private void ctrl_OnRecordTransfer(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            if (e.Data != null && e.Data is ChannelItem)
            {
                ChannelItem CI = e.Data as ChannelItem;
                // Uses the same route-state service command as the hold handler, with a transfer
                // service in place of the hold.
                var cmd = factory.PhoneStateCtrlCmdsFactory.GetRoutStateServiceSelectedCmd();
                // BusyWithNumberReal is sent rather than BusyWithNumber, so display markers such
                // as " Clir" are not part of the number.
                cmd.Service = new ContactTransfer()
                {
                    Number = CI.BusyWithNumberReal,
                    Comment = CI.BusyWithComment,
                    PeldavexOn = CI.PeldavexOn,
                    IsOn = true
                };
                cmd.Route = new QualaZo.Model.CallsState.RouteState()
                {
                    CallRef = CallRefOf(CI.ActualCR),
                    Channel = (UInt32?)(UInt16)(CI.Index != null ? CI.Index.Value : 0)
                };
                try
                {
                    // CallsState holds the enum name written by ChannelChange, so parsing it
                    // restores the state. An empty, null or unknown text makes Enum.Parse throw,
                    // and the route then goes without a state.
                    cmd.Route.State = (QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState)System.Enum.Parse(typeof(QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState), CI.CallsState);
                }
                catch
                {
                    cmd.Route.State = null;
                }
                cmd.Execute();
            }
        }

        private void ctrl_OnRecordTransfer3PTY(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            if (e.Data != null && e.Data is ChannelItem)
            {
                ChannelItem CI = e.Data as ChannelItem;
                // Unlike the other two handlers, this one builds a CTI protocol transfer directly
                // instead of a route-state service command.
                var cmd = factory.Ctip2ControllerCommandsFactory.GetCallTransferCmd();
                // The channel's call reference and shown party number form the transfer, and the
                // user's own CallReference is passed as the held call.
                cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.TransferParam()
                {
                    Id = AppUser.Id.ToString(),
                    CR = CI.ActualCR.ToString(),
                    Number = CI.BusyWithNumberReal,
                    Holded = new HoldedParam() { CR = AppUser.CallReference.ToString() }
                };
                cmd.Execute();
            }
        }
    }
}
