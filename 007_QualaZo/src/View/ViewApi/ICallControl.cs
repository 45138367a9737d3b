/*
 * Declares the call window control. The holder fills it through the two Add overloads, refreshes
 * the message log, switches the communicator and closes tabs, which are CallWindowItem values. The
 * control reports user requests as events: calls, conferences, group creation, text messages, chat
 * notices and database updates. One Add overload takes a single object with its phone, selection
 * flag, optional date and message id. The other takes a whole contact list under one conference
 * id.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.View.ViewApi
{
    public interface ICallControl : IWPFControl
    {
        /// <summary>
        /// Only a getter is declared, so holders read the selected contact but cannot set it
        /// through this contract.
        /// </summary>
        Contact SelectedContact{get;}

        void RefreshMessageLog();
        void Add(Object obj, EMsgWndRequestType reqType, Object phone, Boolean isSelected, DateTime? date, string messageid);
        /// <summary>
        /// Has the shape of an event handler, so it can be subscribed directly to an event that
        /// raises DataTransferEventArgs.
        /// </summary>
        void OnUserStatusUpdate(Object sender, DataTransferEventArgs e);
        void ChangeCommunicator(string Contact, CommunicatorType Type);
        void CloseTab(CallWindowItem item);
        /// <summary>
        /// name defaults to an empty string, so callers may leave it out.
        /// </summary>
        void Add(ObservableCollection<ContactsListItem> contacts, EMsgWndRequestType reqType, bool isSelected, string confID, string name = "");

        event EventHandler<DataEventArgs<Contact>> OnEditContact;
        event EventHandler<DataEventArgs<Contact>> OnMakeConference;
        event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnCreateGroup;
        event EventHandler<DataEventArgs<CallWindowItem>> OnAddToConference;
        event EventHandler<DataEventArgs<Contact>> OnAddContact;
        event EventHandler OnShowContacts;

        event EventHandler<DataEventArgs<Group>> OnAddContactToGroup;
        event EventHandler<DataEventArgs<CallWindowItem>> OnAddCallWindowItem;

        event EventHandler OnUpdateDatabaseRequest;
        event EventHandler OnUpdateDatabaseContactsRequest;
        event EventHandler<DataEventArgs<CallRequest>> OnCallRequest;
        event EventHandler<DataEventArgs<CallWindowItem>> OnSendSmsRequest;
        event EventHandler<DataEventMultiArgs<CallWindowItem, bool>> OnSendChatNotify;
        event EventHandler OnConferenceGatheringEnd;
        /// <summary>
        /// Reports the window's active state as a Boolean each time it changes.
        /// </summary>
        event EventHandler<DataEventArgs<bool>> OnWindowActiveChanged;
        event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnUpringConference;
    }
}
