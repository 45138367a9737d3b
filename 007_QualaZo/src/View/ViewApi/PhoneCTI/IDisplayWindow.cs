/*
 * Declares the call display window. The holder pushes the current call into it through settable
 * properties: the route states, call state, contacts, line, user, error status and conference. It
 * opens the window with ShowWindow for one contact, or a contact plus a held one, and closes it
 * with CloseWindow. The window answers with events for user actions on the call, on records, on
 * the conference and on the camera. Video is placed by handing over a native handle and a size.
 * Size and position changes come back as pairs of ints.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using System.Windows.Threading;

namespace QualaZo.View.ViewApi.PhoneCTI
{
    public interface IDisplayWindow : IWPFControl
    {
        /// <summary>
        /// state is nullable and defaults to null, so callers can open the window without a call
        /// state.
        /// </summary>
        void ShowWindow(Contact contact, Contact holded, ECallState? state = null);

        void ShowWindow(Contact contact, ECallState? state = null);

        void ShowCamControls(bool show);

        void RestoreFromTray();

        void CloseWindow();

		/// <summary>
		/// Has only a getter, so holders can read it but not set it.
		/// </summary>
		bool IsAnalogTerminal { get; }

        /// <summary>
        /// Both route properties are typed to the model's concrete RouteState class, not the
        /// IRouteState used by the events, so callers must pass that class.
        /// </summary>
        QualaZo.Model.CallsState.RouteState RouteState {get;  set;}
        QualaZo.Model.CallsState.RouteState HoldedRouteState { get; set; }
        CallState CallState {get;  set;}
        Contact Contact {get;  set;}
        ChannelItem Line {get;  set;}
        Contact SuspendedContact {get;  set;}
        Contact CallWaitingContact {get;  set;}
        Contact HoldedContact {get;  set;}
        AppUser AppUser {get;  set;}
        String ErrorStatus {get;  set;}
        Boolean IsParkedCallExist {get;  set;}
        IConference ConferenceData {get;  set;}
        Boolean IsCallWindVisible {get; set;}
        /// <summary>
        /// Channels released by the last calls, offered again.
        /// </summary>
        ObservableCollection<ChannelItem> FreeChannels { get; }

        /// <summary>
        /// The CallRequest is nullable, so a handler must allow for no request, alongside an object
        /// and the route it concerns.
        /// </summary>
        event EventHandler<DataEventMultiArgs<CallRequest?, Object, IRouteState>> OnRequestCallChange;
        event EventHandler<DataEventArgs<Object>> OnParkCall;
        event EventHandler<DataEventMultiArgs<Contact, Boolean>> OnEditContact;
        /// <summary>
        /// The record events carry object payloads, so handlers have to cast them to the record
        /// type they expect.
        /// </summary>
        event EventHandler<DataEventArgs<Object>> OnRecordClick;
        event EventHandler<DataEventArgs<Object>> OnRecordPick;
        event EventHandler<DataEventArgs<Contact>> OnAddContact;
        event EventHandler<DataEventArgs<Object>> OnRecordGlobalPick;
        /// <summary>
        /// Pairs an Int32 with a String for the record to play.
        /// </summary>
        event EventHandler<DataEventMultiArgs<Int32, String>> OnRecordPlay;
        event EventHandler<DataEventArgs<Object>> OnRecordReject;
        event EventHandler<DataEventArgs<Object>> OnRecordHold;
        event EventHandler<DataEventArgs<Object>> OnRecordTransfer;
        event EventHandler<DataEventArgs<Boolean>> OnBusyPhone;
        event EventHandler<DataEventArgs<Object>> OnRecordTransfer3PTY;
        event EventHandler<DataEventArgs<Object>> OnRecordTransferPark;
        event EventHandler<DataEventArgs<Object>> OnRecordPark;
        event EventHandler<DataEventArgs<String>> OnNumberSelectEvent;
        event EventHandler<DataEventArgs<Contact>> OnShwoMoreRequest;
        event EventHandler OnUpdateDatabaseContactsRequest;
        /// <summary>
        /// Both conference list events hand over the whole ObservableCollection of ContactsListItem
        /// at once.
        /// </summary>
        event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnCreateGroup;
        event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnAddToConference;
        event EventHandler OnConferenceBegin;
        event EventHandler RemoveAllConferenceParts;
        event EventHandler<DataEventArgs<Boolean>> OnConferenceRingOut;
        /// <summary>
        /// Pairs the contact with a Boolean for its acoustic change.
        /// </summary>
        event EventHandler<DataEventMultiArgs<ContactsListItem, Boolean>> OnContactAcusticChange;
        event EventHandler<DataEventArgs<ContactsListItem>> OnContactNumberChange;
        event EventHandler<DataEventArgs<Contact>> OnDialConferenceMember;

        /// <summary>
        /// Both recording values can be read and set by the holder.
        /// </summary>
        Boolean RecordLampState { set; get; }
        String RecordStateId { set; get; }

        void RefreshChannelList();

        /// <summary>
        /// Takes a native IntPtr handle with a width and height as ints, while size and position
        /// changes return through the two events below.
        /// </summary>
        void SetVideoWindow(IntPtr handle, int width, int height);
        event EventHandler<DataEventMultiArgs<int, int>> OnVideoSizeChange;
        event EventHandler<DataEventMultiArgs<int, int>> OnVideoPositionChange;
        /// <summary>
        /// Each camera switch reports its new state as a Boolean, while OnCamFlip carries no data.
        /// </summary>
        event EventHandler<DataEventArgs<Boolean>> OnCamDisplayState;
        event EventHandler<DataEventArgs<Boolean>> OnCamPreviewState;
        event EventHandler<DataEventArgs<Boolean>> OnCamSendState;
        event EventHandler OnCamFlip;
    }
}
