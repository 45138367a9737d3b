/*
 * Turns the call window's contact, number, conference and call-button clicks into events raised to
 * listeners (OnPerformAction, OnCallRequest, OnEditContact, OnCreateGroup and others) instead of
 * acting on calls itself. SelectCallService maps each call button to a CallRequest and chooses
 * what travels with it: the active contact and route, the held ones, or the conference list.
 * Popups opened from the window are usually closed before the event goes out. Changing a preferred
 * number raises an event and starts a delayed contacts refresh that reaches the UI through the
 * Dispatcher. The video helpers only forward position and size as events.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.Properties;
using log4net;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class DisplayWindow : SpecialWindow
    {
        /// <summary>
        /// Raises OnPerformAction with the user's configured double-click action from settings, so
        /// the listener decides what a click means. It does nothing without a listener or a
        /// contact. The information popup is closed first so it does not stay open over the result.
        /// </summary>
        private void DoOnContactClick(Contact contact)
        {
            if (OnPerformAction != null && contact != null)
            {
                if (PART_InformationPopup.IsOpen)
                {
                    PART_InformationPopup.IsOpen = false;
                }
                OnPerformAction(this,
                    new DataEventMultiArgs<DoubleClickAction?, Contact>(Properties.GalroliaSettings.Default.DoubleClickingAction,
                        contact));
            }
        }

        /// <summary>
        /// Only outside an open conference does the green handset ask listeners to close the
        /// window, by raising OnRaiseCloseEvent with a false payload. Inside an open conference the
        /// click does nothing.
        /// </summary>
        private void OnConfGreenHandsetClick(object sender, RoutedEventArgs e)
        {
            if (!OpenConference)
            {
                if (OnRaiseCloseEvent != null)
                {
                    OnRaiseCloseEvent(this, new DataEventArgs<bool>(false));
                }
            }
        }
        private void OnCallToNumberClick(object sender, RoutedEventArgs e)
        {
            // The sender must be a MenuItem. The phone entry comes from its DataContext, and any
            // other DataContext is ignored.
            var phoneItem = (sender as MenuItem).DataContext as PhoneItem;
            if (phoneItem != null)
            {
                CallNumber(phoneItem.ContactComment, phoneItem.Number);
            }
        }

        /// <summary>
        /// Sends an SMS to a phone picked from the mobile phones menu. First it resolves the full
        /// stored contact from the entry's number and name.
        /// </summary>
        private void OnMobilePhonesListClick(object sender, RoutedEventArgs e)
        {
            var phoneItem = (sender as MenuItem).DataContext as PhoneItem;
            Contact contact = null;
            if (phoneItem != null)
            {
                try
                {
                    // Find the matching contact
                    contact = AppUser.FindContactByNumberAndName(phoneItem.Number,
                        phoneItem.ContactComment);
                }
                catch                     
                {
                }
                if (contact != null)
                {
                    SendSMS(contact, phoneItem);
                }
            }
        }

        public void SendMessageClick(object sender, RoutedEventArgs e)
        {
            var contact = (sender as MenuItem).DataContext as Contact;
            if (contact != null)
            {
                // contact.Number is a string, so SendSMS falls through to the contact's own number
                // and requests a message to the contact.
                SendSMS(contact, contact.Number);
            }
        }

        /// <summary>
        /// The phone argument may be a Phone, a PhoneItem or anything else, and only the first two
        /// supply a number of their own. For example, a Phone whose Number is N sets SelectedNumber
        /// to N, while the IM string leaves SelectedNumber equal to contact.Number.
        /// </summary>
        private void SendSMS(Contact contact, object phone)
        {
            if (contact != null)
            {
                // The chosen phone travels as the contact's selected number, which the controller
                // turns into an SMS to that phone, or a message to the contact for its own number.
                // A string (the own number or the IM address) asks for a message to the contact.
                contact.SelectedNumber = phone is Phone ? (phone as Phone).Number : phone is PhoneItem ? (phone as PhoneItem).Number : contact.Number;
                // The SendMessage request carries the contact with no route state. The information
                // popup closes only after the request has been raised.
                OnCallRequest(this, new DataEventMultiArgs<CallRequest?, object, IRouteState>(
                    CallRequest.SendMessage, contact, null));
                if (PART_InformationPopup.IsOpen)
                {
                    PART_InformationPopup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Clicking a number inside a contact's numbers popup places a call to that number.
        /// </summary>
        private void OnPhonesListClick(object sender, MouseButtonEventArgs e)
        {
            String number = null;
            ListView list = null;
            Contact contact = null;
            Popup pp = null;
            try
            {
                // Walks up the visual tree from the clicked row to its ListView, whose DataContext
                // must be a ContactsListItem, and then to the hosting Popup. Failures are
                // swallowed and leave the variables null, which later blocks the call.
                list = VisualParent.FindParent<ListView>(sender as ListViewItem);
                contact = (list != null && list.DataContext is ContactsListItem) ?
                    (list.DataContext as ContactsListItem).Contact : null;
                pp = VisualParent.FindParent<Popup>(list);
            }
            catch
            {
            }

            if(contact != null)
            {
                // A Phone row gives its own number. Any other row falls back to the contact's main
                // number.
                if (sender is ListViewItem &&
                    (sender as ListViewItem).Content is Phone)
                {
                    number = ((sender as ListViewItem).Content as Phone).Number;
                }else
                {
                    number = contact.Number;
                }

            }

            // Acts only for a popup placed on a Border, together with a found contact and a
            // non-empty number.
            if ((list != null) && (pp != null) && (pp.PlacementTarget is Border)
                && (contact != null) && (!number.IsEmpty()))
            {
                pp.IsOpen = false;
                // Clears the selection so that no row stays highlighted the next time the list is
                // shown.
                list.SelectedIndex = -1;

                if (OnPerformAction != null)
                {
                    // The listener gets a new Contact carrying only Comment and SelectedNumber,
                    // not the stored contact, and the action is forced to MakeCall whatever the
                    // double-click setting is.
                    OnPerformAction(this,
                        new DataEventMultiArgs<DoubleClickAction?, Contact>(DoubleClickAction.MakeCall,
                            new Contact { Comment = contact.Comment,
                                          SelectedNumber = number}));
                }
            }
        }

        /// <summary>
        /// Marks the clicked phone as the contact's preferred number. Clicking a non-Phone row
        /// clears the preference instead.
        /// </summary>
        private void OnPhonesListClick2(object sender, MouseButtonEventArgs e)
        {
            ListView list = null;
            ContactsListItem cl = null;
            try
            {
                list = VisualParent.FindParent<ListView>(sender as ListViewItem);
                if (list != null)
                {
                    cl = list.DataContext as ContactsListItem;
                    list.SelectedIndex = -1;
                }
            }
            catch
            {
            }

            if (cl != null)
            {
                String prefNumberOld = String.Empty;
                String prefNumberNew = String.Empty;
                //the contact's preferred number could be changed via the 
                //below actions. Find out if it changed by comparing 
                //the old with the new one
                prefNumberOld = cl.Contact.DefaultNumberText;

                if (sender is ListViewItem &&
                    (sender as ListViewItem).Content is Phone)
                {
                    // Clearing every default first keeps a single default phone: the clicked one
                    // gets both DefaultPhoneId and its Default flag.
                    cl.Contact.ClearDefaultPhones();
                    cl.Contact.DefaultPhoneId = ((sender as ListViewItem).Content as Phone).Id;
                    ((sender as ListViewItem).Content as Phone).Default = true;
                }else
                {
                    cl.Contact.ClearDefaultPhones();
                    // An id of 0 together with cleared flags means no preferred phone.
                    cl.Contact.DefaultPhoneId = 0;
                }

                prefNumberNew = cl.Contact.DefaultNumberText;
                if(!prefNumberNew.Equals(prefNumberOld))
                {
                    // Listeners hear about the change only when DefaultNumberText differs, so
                    // clicking the current default raises nothing.
                    if (OnPreferedNumberChange != null)
                    {
                        OnPreferedNumberChange(this,
                            new DataEventArgs<ContactsListItem>(cl));
                    }
                }

                // The contacts refresh is requested whether or not the preferred number changed.
                UpdateDatabaseContacts();

                NumbersPopup.IsOpen = false; // close the popup
            }

            // The flag is flipped rather than set, so its value changes on every click, including
            // clicks where no contact was found.
            RefreshNumListEnabled = !RefreshNumListEnabled;
        }

        /// <summary>
        /// Each call starts its own thread, so several quick clicks lead to several
        /// OnUpdateContacts events about a second later.
        /// </summary>
        private void UpdateDatabaseContacts()
        {
            // Make a delay to give time the database to update the Priority value
            Thread t = new Thread(() =>
            {
                Thread.Sleep(1000);
                try
                {
                    // OnUpdateContacts must run on the UI thread, so the sleeping worker marshals
                    // it through the Dispatcher. SystemIdle priority lets pending UI work go
                    // first, and errors from posting are swallowed.
                    Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() =>
                    {
                        if (OnUpdateContacts != null)
                        {
                            OnUpdateContacts(this, new EventArgs());
                        }
                    }));
                }
                catch
                { }
            }
            );
            t.Start();
        }

        /// <summary>
        /// Opens NumbersPopup under the checked toggle button, bound to that button's DataContext
        /// so it lists that contact's numbers.
        /// </summary>
        private void PART_ConfChangeNumButton_Checked(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (btn != null)
            {
                NumbersPopup.DataContext = btn.DataContext;
                NumbersPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                NumbersPopup.PlacementTarget = btn;
                // A null IsChecked counts as unchecked, so the popup stays closed.
                NumbersPopup.IsOpen = btn.IsChecked.HasValue ? btn.IsChecked.Value : false;
                // Subscribes on every check. The Closed handler below removes the subscription
                // again.
                NumbersPopup.Closed += PART_ConfPopup_Closed;
            }
        }

        /// <summary>
        /// Keeps the toggle button in step with the popup by unchecking it on close. Only when the
        /// placement target is a ToggleButton is the handler detached.
        /// </summary>
        private void PART_ConfPopup_Closed(object sender, EventArgs e)
        {
            var btn = (sender as Popup).PlacementTarget as System.Windows.Controls.Primitives.ToggleButton;
            if(btn!=null)
            {
                btn.IsChecked = false;
                NumbersPopup.Closed -= PART_ConfPopup_Closed;
            }
        }


        /// <summary>
        /// Passes the whole ConferenceContacts collection, not a copy, to the group-creation
        /// listener.
        /// </summary>
        public void SaveAsAGroupClick(object sender, RoutedEventArgs e)
        {
            if ((OnCreateGroup != null) && (ConferenceContacts != null))
            {
                OnCreateGroup(this, new DataEventArgs<ObservableCollection<ContactsListItem>>(ConferenceContacts));
            }
        }

        private void AddToConferenceClick(object sender, RoutedEventArgs e)
        {
            if ((OnAddToConference != null) && (ConferenceContacts != null))
            {
                // Marked incomplete before the event is raised, so listeners already see the
                // conference as not complete.
                IsConferenceComplete = false;
                OnAddToConference(this, new DataEventArgs<ObservableCollection<ContactsListItem>>(ConferenceContacts));
            }
        }
        public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnCreateGroup;
        public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnAddToConference;

        /// <summary>
        /// Sends a message from a Button or Label whose Tag selects the channel. The Tag must be
        /// non-null, because ToString is called on it.
        /// </summary>
        public void SendSMSToDefaultNumber(object sender, RoutedEventArgs e)
        {
            ContactsListItem cl = null;
            String src = String.Empty;
            if (sender is Button)
            {
                cl = (sender as Button).DataContext as ContactsListItem;
                src = (sender as Button).Tag.ToString();   
            }else if(sender is Label)
            {
                cl = (sender as Label).DataContext as ContactsListItem;
                src = (sender as Label).Tag.ToString();
            }

            if (cl != null)
            {
                Object recNumberOrIM = null;
                // "SMS" picks the first entry of Phones, not the default phone. "IM" picks the IM
                // address when it is non-empty, and anything else uses the main number. For
                // example, Tag "IM" with an empty IM falls back to Number.
                if((src == "SMS") && (cl.Contact.Phones.Count > 0))
                {
                    recNumberOrIM = cl.Contact.Phones.First();
                }else if((src == "IM") && (!String.IsNullOrEmpty(cl.Contact.IM)))
                {
                    recNumberOrIM = cl.Contact.IM;    
                }else
                {
                    recNumberOrIM = cl.Contact.Number;
                }
                 
                SendSMS(cl.Contact, recNumberOrIM);
            }
        }

        /// <summary>
        /// Passes a null action so the listener applies its own default. The Contact sent carries
        /// only the comment and number.
        /// </summary>
        private void CallNumber(String comment, String number)
        {
            if (OnPerformAction != null)
            {
                OnPerformAction(this,
                    new DataEventMultiArgs<DoubleClickAction?, Contact>(null,
                        new Contact { Comment = comment, SelectedNumber = number }));
            }
        }

        public void SelectCallService(CallButtonType btnType)
        {
            CallRequest? req = null;
            // Held as object because it may end up as a Contact, the held contact or the
            // conference collection.
            Object c = Contact;

            // A contact with no number and Id 0 is resolved through AppUser from its
            // SelectedNumber. The first stored match is sent instead, with that number and
            // LastUsed set to now. The Contact property itself is left unchanged.
            if ((c != null) && 
                (String.IsNullOrEmpty(Contact.Number)) && (Contact.Id == 0))
            {
                //when the contact status is null use the selected number
                if (!String.IsNullOrEmpty(Contact.SelectedNumber))
                {
                    String number = Contact.SelectedNumber;
                    if (AppUser != null)
                    {
                        var contacts = AppUser.GetMatchingContactsForNumber(number);
                        if (contacts != null && contacts.Count > 0)
                        {
                            c = contacts.First();
                            (c as Contact).SelectedNumber = number;
                            (c as Contact).LastUsed = DateTime.Now;
                        }
                    }
                }
            }

            // Starts with the active route. The held-call cases swap in HoldedRouteState.
            IRouteState r = RouteState;

            // With no OnCallRequest listener the switch is skipped, so no request is built and the
            // record buttons keep their visibility.
            if (OnCallRequest != null)
            {
                switch (btnType)
                {
                    case CallButtonType.GreenHandset:
                        {
                            ErrorStatus = "";
                            // An incoming call is answered. A dial goes out only when the handset
                            // is down or a call is being requested, and other states raise no
                            // request.
                            if (CallState.State == CallStates.Incomming)
                            {
                                req = CallRequest.AnswerTheCall;
                            }
                            else
                            {
                                if (CallState.State == CallStates.HandsetDown ||
                                    CallState.State == CallStates.OutgoingRequest)

                                    req = CallRequest.CallTo;
                            }
                            
                        }
                        break;
                    //Call the mobile
                    case CallButtonType.MobilePhoneRetrieve:
                        {
                            req = CallRequest.MobilePhoneRetrieve;
                        }
                        break;
                    // Rejecting a held call ends it, using the held contact and route instead of
                    // the active ones.
                    case CallButtonType.RejectHolded:
                        {
                            r = HoldedRouteState;
                            c = HoldedContact;
                            req = CallRequest.EndTheCall;
                        }
                        break;
                    case CallButtonType.Retrieve:
                    case CallButtonType.RetrieveHolded:
                        {
                            c = HoldedContact;
                            r = HoldedRouteState;
                            req = CallRequest.RetrieveHolded;
                        }
                        break;
                    // In a conference the active Contact is cleared and the whole conference list
                    // becomes the target of the request.
                    case CallButtonType.RedHandset:
                        {
                            if (IsConference)
                            {
                                Contact = null;
                                c = ConferenceContacts;
                            }
                            if (CallState.State == CallStates.HandsetUpRequest)
                            {
                                req = CallRequest.StopRinging;
                            }else if(
                                (CallState.State == CallStates.OutgoingRequest ||
                                CallState.State == CallStates.Error ||
                                CallState.State == CallStates.EndCall)
                                && !OpenConference)
                            {
                                Close();
                            }else
                            {
                                req = CallRequest.EndTheCall;
                            }
                        }
                        break;
                    case CallButtonType.BlueHandset:
                        {
                            req = CallRequest.SendMessage;
                            // The window closes before the SendMessage request is raised below,
                            // unless a conference is shown.
                            if (!IsConference)
                            {
                                Close();//close this window  
                            }
                        }
                        break;
                    case CallButtonType.Park:
                        {
                            req = CallRequest.ParkTheCall;
                        }
                        break;
                    case CallButtonType.Hold:
                        {
                            req = CallRequest.Hold;
                        }
                        break;
                    // _3PTY and Unmute produce no request.
                    case CallButtonType._3PTY:
                        {
                        }
                        break;
                    case CallButtonType.DisconnectAll:
                        {
                            // Uses the held contact but keeps the active route.
                            c = HoldedContact;
                            req = CallRequest.DisconnectAll;
                        }
                        break;
                    case CallButtonType.Transfer:
                        {
                            req = CallRequest.TransferTheCall;
                        }
                        break;
                    case CallButtonType.Mute:
                        {
                            req = CallRequest.Ignore;
                        }
                        break;
                    case CallButtonType.Unmute:
                        {
                        }
                        break;
                    case CallButtonType.MCID:
                        {
                            req = CallRequest.MCID;
                        }
                        break;
                    // The buttons swap right away, before the listener has acted on the request.
                    case CallButtonType.Record:
                        {
                            PART_RecordBtn.Visibility = Visibility.Collapsed;
                            PART_StopRecordingBtn.Visibility = Visibility.Visible;
                            req = CallRequest.BeginRecording;
                        }
                        break;
                    case CallButtonType.StopRecording:
                        {
                            PART_RecordBtn.Visibility = Visibility.Visible;
                            PART_StopRecordingBtn.Visibility = Visibility.Collapsed;
                            req = CallRequest.EndRecording;
                        }
                        break;
                }//switch
            }

            // Only states and buttons that produced a request reach the listener.
            if (req.HasValue)
            {
                OnCallRequest(this, new DataEventMultiArgs<CallRequest?, Object, IRouteState>(
                    req, c, r));
            }
        }

        private void OnConfChangeNameBtnClick(object sender, RoutedEventArgs e)
        {
            PART_userCommentPopup.PlacementTarget = sender as UIElement;
            PART_userCommentPopup.IsOpen = true;
            // Deferred to ContextIdle so the text is filled, selected and focused after the popup
            // has opened and rendered.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                PART_userCommentEnterBox.Text = ConferenceName;
                PART_userCommentEnterBox.SelectAll();
                PART_userCommentEnterBox.Focus();
            }), DispatcherPriority.ContextIdle);
        }

        private void CancelCommentClick(object sender, RoutedEventArgs e)
        {
            PART_userCommentPopup.IsOpen = false;
        }

        /// <summary>
        /// Closes the popup and keeps whatever was typed as the conference name, including empty
        /// text.
        /// </summary>
        private void SetCommentClick(object sender, RoutedEventArgs e)
        {
            PART_userCommentPopup.IsOpen = false;
            ConferenceName = PART_userCommentEnterBox.Text;
        }

        private void MobilePhoneRetrieveClick(object sender, RoutedEventArgs e)
        {
            // Goes through SelectCallService, so it needs an OnCallRequest listener like the other
            // call buttons.
            SelectCallService(CallButtonType.MobilePhoneRetrieve);
        }

        /// <summary>
        /// Opens the contact editor from a Label. It prefers the stored contact matching the
        /// selected number, taking the first match.
        /// </summary>
        private void OnEditInfo(Object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                Contact c = Contact;
                if (c != null && !String.IsNullOrEmpty(c.SelectedNumber))
                {
                    if (AppUser != null)
                    {
                        try
                        {
                            var contacts = AppUser.GetMatchingContactsForNumber(c.SelectedNumber);
                            if (contacts != null && contacts.Any())
                            {
                                c = contacts.First();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if (c != null)
                {
                    if (OnEditContact != null)
                    {
                        OnEditContact(this,
                            new DataEventMultiArgs<Contact, Boolean>(c, true));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the chosen number and its CLIR setting into the current Contact, so the next call
        /// request uses them.
        /// </summary>
        private void Numbers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Contact != null)
            {
                var phone = PART_SelectedNumber.SelectedItem as PhoneList;
                if (phone != null)
                {
                    Contact.SelectedNumber = phone.Number;
                    Contact.CLIR = phone.Clir;
                }
            }
        }

        private void DoOnMakeTheCallCmd(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter != null)
            {

                // The parameter must be a string that names a CallButtonType member exactly. For
                // example, "Hold" leads to CallRequest.Hold, while an unknown name makes
                // Enum.Parse throw.
                SelectCallService((CallButtonType)Enum.Parse(typeof(CallButtonType), (e.Parameter as string)));
            }
        }
        
        /// <summary>
        /// The handle, width and height are not used. Only the window's Left and Top go out,
        /// truncated to int, so 120.7 becomes 120.
        /// </summary>
        public void SetVideoWindow(IntPtr handle, int width, int height)
        {
            SetVideoWindowPosition((int)base.Left, (int)base.Top);
        }

        
        /// <summary>
        /// Forwards a position to OnWindowPositionChange listeners and does nothing when there are
        /// none.
        /// </summary>
        public void SetVideoWindowPosition(int x, int y)
        {
            if (OnWindowPositionChange != null)
            {
                OnWindowPositionChange(this, new DataEventMultiArgs<int, int>(x, y));
            }
        }

        /// <summary>
        /// Forwards a video size to OnVideoSizeChange listeners and does nothing when there are
        /// none.
        /// </summary>
        private void SetVideoWindowSize(int width, int height)
        {
            if (OnVideoSizeChange != null)
            {
                OnVideoSizeChange(this, new DataEventMultiArgs<int, int>(width, height));
            }
        }
        public event EventHandler<DataEventMultiArgs<Int32, Int32>> OnVideoSizeChange;
    }
}
