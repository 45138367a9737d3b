/*
 * Adds tabs to the call window's ObjectsCollection, either for a single contact or group (AddItem)
 * or for a conference built from a collection of contact list items (AddConferenceItem). Each
 * method wraps its work in a delegate handed to EnqueueUiActionAsync. If a tab already holds the
 * given Item, that tab is reused; otherwise a new CallWindowItem is built, its events are wired,
 * it is added and OnItemAdded is raised. Both methods then apply the same rule for selecting the
 * tab in PART_MainTabControl, call ShowWindow and restore a minimized window. The
 * addContactToGroup flag and a Group in the first tab let AddItem merge a contact into that group
 * instead of opening a tab, while SelectedSmsPhone_PropertyChanged resets line settings on every
 * tab when a subscribed phone's number changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using PrivaTia.WPF;

using QualaZo.View.ViewApi;
using QualaZo.Controller.ViewController.Commands;

using QualaZo.View.GUI.GUIPhoneCTI.Special;

using QualaZo.QualaZo_II.Tools;

using SeldaRix.Data;
using SeldaRix.Data.History;
using Galrolia.Localization;
using log4net;
using System.Diagnostics;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.QualaZo_II.log4net;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class CallWindow : SpecialWindow, ICallControl
    {
        #region IUIControl Members

        /// <summary>
        /// Add item to call window using specified object as reference
        /// </summary>
        public void AddItem( object obj, EMsgWndRequestType reqType, object phone = null, bool isSelected = true,
            DateTime? date = null, string messageid = null )
        {
            // All work, including raising OnItemAdded, happens inside the delegate given to
            // EnqueueUiActionAsync. Any exception thrown in it is logged by the catch below and
            // does not reach the caller.
            QualaZo_II.Tools.Tools.EnqueueUiActionAsync(( Action ) ( () =>
            {
                try
                {
                    // start is used only to time the call for the Debug output at the end.
                    var start = DateTime.Now;

                    Group group = null;
                    CallWindowItem newItem = null;

                    if( this.ObjectsCollection.Count > 0 )
                    {
                        // group is set only when the first tab holds a Group; it is the target
                        // when a contact is merged into that group further down.
                        group = this.ObjectsCollection.First().Item as Group;
                    }

                    if( obj != null )
                    {
                        GalroliaDatePicker picker = new GalroliaDatePicker();

                        // If there is no object of this type
                        if( !this.ObjectsCollection.Select( c => c.Item ).Contains( obj ) )
                        {
                            // A new tab is made for a Contact only while addContactToGroup is
                            // false, and always for a Group. Any other object type leaves newItem
                            // null, so nothing is added or selected, and so does a Contact while
                            // the flag is set but no group tab exists.
                            if( ( !this.addContactToGroup && obj is Contact ) || obj is Group )
                            {
                                newItem = new CallWindowItem()
                                {
                                    Item = obj,
                                    ReqType = reqType,
                                    AppUser = this.AppUser
                                };

                                // SelectedSmsPhone is chosen from phone. A PhoneItem picks the
                                // contact's phone with the same Number, giving null if none
                                // matches, and a Phone is used as it is. With no usable phone, a
                                // Contact falls back to its first phone and stays null if it has
                                // none.
                                newItem.SelectedSmsPhone = null;

                                // if contact
                                if( phone is PhoneItem && obj is Contact )
                                {
                                    //using contact number
                                    newItem.SelectedSmsPhone = ( obj as Contact ).Phones.FirstOrDefault( p => p.Number == ( phone as PhoneItem ).Number );
                                }
                                else if( phone is Phone )
                                {
                                    //using phone
                                    newItem.SelectedSmsPhone = phone as Phone;
                                }
                                else if( obj is Contact )
                                {
                                    //if first phone
                                    if( ( obj as Contact ).Phones.Any() )
                                    {
                                        newItem.SelectedSmsPhone = ( obj as Contact ).Phones.First();
                                    }
                                }
                                // When a Phone was passed for a Contact and its Number equals the
                                // contact's own Number, the first entry of Phones replaces it, so
                                // the tab starts on the first listed phone instead of the passed
                                // one.
                                if( obj is Contact && phone is Phone && newItem.SelectedSmsPhone != null )
                                {
                                    if( newItem.SelectedSmsPhone.Number == ( obj as Contact ).Number )
                                    {
                                        if( ( obj as Contact ).Phones.Any() )
                                        {
                                            newItem.SelectedSmsPhone = ( obj as Contact ).Phones.First();
                                        }
                                    }
                                }
                                // Subscribing means a later Number change on this phone resets
                                // SelectedLine on every tab through
                                // SelectedSmsPhone_PropertyChanged.
                                if( newItem.SelectedSmsPhone != null )
                                {
                                    newItem.SelectedSmsPhone.PropertyChanged += this.SelectedSmsPhone_PropertyChanged;
                                }
                                newItem.OnNewMessage += this.addedItem_OnNewMessage;
                                newItem.OnSendNotify += this.addedItem_OnSendNotify;

                                // Date and message id filters apply only to History requests that
                                // carry a date, and any other call clears both; for example, a
                                // Message request with a date still gets DateFilter null.
                                if( date.HasValue && reqType == EMsgWndRequestType.History )
                                {
                                    newItem.DateFilter = date.Value;
                                    newItem.MessageIdFilter = messageid;
                                }
                                else
                                {
                                    newItem.DateFilter = null;
                                    newItem.MessageIdFilter = null;
                                }

                                // invisibleTab's header is collapsed before the new tab is added.
                                if( this.invisibleTab != null )
                                {
                                    this.invisibleTab.HeaderVisibility = Visibility.Collapsed;
                                }

                                // The item is added before OnItemAdded fires, so handlers already
                                // find it in ObjectsCollection.
                                this.ObjectsCollection.Add( newItem );

                                // send adding event if someone is waiting for it
                                if( this.OnItemAdded != null )
                                {
                                    this.OnItemAdded.Invoke( this, new DataEventArgs<CallWindowItem>( newItem ) );
                                }

                                // seting defauld Comunicators
                                Contact contact = newItem.Item as Contact;

                                // The communicator is chosen in this order: first the one named by
                                // contact.SelectedCommunicator, compared case-insensitively
                                // through ToUpper and null if none matches. Next comes the single
                                // online communicator when exactly one is online. Then a choice is
                                // made from the SMS log, and with no log entries the SMS
                                // communicator is used, or else the first one.
                                if( contact != null && contact.Communicators != null )
                                {
                                    if( !string.IsNullOrEmpty( contact.SelectedCommunicator ) )
                                    {
                                        newItem.SelectedCommunicator = contact.Communicators.Where( p => p.Name.ToUpper() == contact.SelectedCommunicator.ToUpper() ).FirstOrDefault();
                                    }
                                    else if( contact.Communicators.Where( p => p.IsOnline ).Count() == 1 )
                                    {
                                        newItem.SelectedCommunicator = contact.Communicators.Where( p => p.IsOnline ).FirstOrDefault();
                                    }
                                    else
                                    {
                                        if( contact.SmsLog.Count > 0 )
                                        {
                                            // smsContentItem is the last content entry of the last
                                            // outgoing (non-external) log item. If that item's
                                            // ContentList is empty, Last throws and the outer
                                            // catch logs it.
                                            SmsLogItem.SmsContentItem smsContentItem = null;
                                            var sms = contact.SmsLog.Where( m => !m.IsExternalMessage );
                                            if( sms.Count() > 0 )
                                            {
                                                smsContentItem = sms.Last().ContentList.Last();
                                            }

                                            //jesli ostatnio wyslany byl sms a nie otrzymany (galrolia możn a używac tylko z adresy telefonu a wysylany jest zawsze jezeli ma) 
                                            bool aboveAnHour = ( smsContentItem != null ) ? smsContentItem.ArrivalTime <= DateTime.Now.AddHours( -1 ) : false;

                                            // aboveAnHour is true when that content arrived at
                                            // least an hour ago, and false when there was no
                                            // outgoing message. Example: a last log entry that is
                                            // outgoing, has XMPP set and whose content is 30
                                            // minutes old picks the XMPP communicator. The same
                                            // entry two hours old, or an incoming last entry,
                                            // picks SMS.
                                            if( contact.SmsLog.Count > 0 && contact.SmsLog.Last().IsExternalMessage == false && aboveAnHour == false ) //ostatnio wysłany sms
                                            {
                                                //if we have XMPP and mail as a communicator (internal)
                                                if( !string.IsNullOrEmpty( contact.SmsLog.Last().XMPP ) )
                                                    newItem.SelectedCommunicator = contact.Communicators.Where( p => p.Typ == CommunicatorType.eXMPP ).FirstOrDefault();
                                                else //SMS
                                                    newItem.SelectedCommunicator = contact.Communicators.Where( p => p.Typ == CommunicatorType.eSMS ).FirstOrDefault();
                                            }
                                            else //ostatnio wysłana wiadomosc lub ktorejs z nich nie było 2013-09-26
                                            {
                                                newItem.SelectedCommunicator = contact.Communicators.Where( p => p.Typ == CommunicatorType.eSMS ).FirstOrDefault();
                                            }

                                        }
                                        else
                                        {
                                            // Without any log entries SMS is preferred, with the
                                            // first communicator as the fallback, which is null if
                                            // Communicators is empty.
                                            var smsType = contact.Communicators.Where( p => p.Typ == CommunicatorType.eSMS ).FirstOrDefault();

                                            if( smsType != null ) newItem.SelectedCommunicator = smsType;
                                            else newItem.SelectedCommunicator = contact.Communicators.FirstOrDefault();
                                        }
                                    }
                                }
                            }
                            else if( group != null && obj is Contact )
                            {
                                // The contact joins the first tab's group unless it is already a
                                // member, and then the flag is cleared so the next contact opens
                                // its own tab. newItem stays null here, so no tab is selected
                                // afterwards.
                                if( !group.Contacts.Contains( obj as Contact ) )
                                {
                                    group.AddContact( obj as Contact );
                                }
                                this.addContactToGroup = false;
                            }
                        }
                        else // Item exist
                        {
                            // For an existing tab, only ReqType is updated, plus DateFilter for a
                            // dated History request; MessageIdFilter and the phone and
                            // communicator settings keep their values. If several tabs hold obj,
                            // newItem ends as the last of them.
                            foreach( CallWindowItem item in this.ObjectsCollection.Where( c => c.Item == obj ) )
                            {
                                newItem = item;

                                newItem.ReqType = reqType;

                                if( date.HasValue && reqType == EMsgWndRequestType.History )
                                {
                                    newItem.DateFilter = date.Value;
                                }
                            }
                        }
                    }

                    // The condition reduces to newItem != null && (isSelected ||
                    // ObjectsCollection.Count == 1). Example: with three tabs and isSelected
                    // false, the new tab is added but not selected; with only one tab it is
                    // selected anyway; with newItem null nothing is selected.
                    if(
                            !( !( this.ObjectsCollection.Count > 0 && isSelected && newItem != null ) && ( this.ObjectsCollection.Count > 1 || newItem == null ) )
                     )
                    {
                        this.PART_MainTabControl.SelectedItem = newItem;
                        // AddedItem records the tab only when it is selected here.
                        this.AddedItem = newItem;
                    }

                    if( newItem != null && reqType == EMsgWndRequestType.History )
                    {
                        newItem.ReqType = reqType;
                    }

                    // ShowWindow runs on every call, even when nothing was added or reused, and a
                    // minimized window is then restored to Normal.
                    ShowWindow( false );

                    if( this.WindowState == WindowState.Minimized )
                    {
                        this.WindowState = WindowState.Normal;
                    }

                    var stop = DateTime.Now - start;
                    Debug.WriteLine( string.Format( "Add item time: {0} ms", stop.TotalMilliseconds ) );
                }
                catch( Exception ex )
                {
                    CLogger.WriteLog( ELogLevel.ERROR, string.Format( "Error in CallWindow Add object:" + ex.Message ) );
                }
            } ) );
        }

        #region Conference

        public void AddConferenceItem( ObservableCollection<ContactsListItem> contacts, EMsgWndRequestType reqType, string confID, bool isSelected = true )
        {
            // Works like AddItem, but the tab's Item is the contacts collection itself, so a tab
            // is reused only when the same collection instance is passed again. A null collection
            // adds nothing but still shows and activates the window.
            QualaZo_II.Tools.Tools.EnqueueUiActionAsync(( Action ) ( () =>
            {
                try
                {
                    var start = DateTime.Now;

                    Group group = null;
                    CallWindowItem newItem = null;

                    if( this.ObjectsCollection.Count > 0 )
                    {
                        group = this.ObjectsCollection.First().Item as Group;
                    }

                    if( contacts != null )
                    {
                        GalroliaDatePicker picker = new GalroliaDatePicker();

                        // If there is no object of this type
                        if( !this.ObjectsCollection.Select( c => c.Item ).Contains( contacts ) )
                        {
                            // When addContactToGroup is set, no conference tab is made and newItem
                            // stays null; the flag is not cleared on this path.
                            if( !this.addContactToGroup )
                            {
                                // The tab starts as a Message request whatever reqType is; a
                                // History reqType is applied only after selection further down.
                                newItem = new CallWindowItem()
                                {
                                    Item = contacts,
                                    ReqType = EMsgWndRequestType.Message,
                                    IsConference = true
                                };

                                string name = "";

                                try
                                {
                                    // The conference name is looked up from history. Contacts
                                    // whose SmsLog has an entry with this confID gate the search.
                                    // If any of those contacts has a ConfName in its log,
                                    // AppUser.History supplies the last SmsLogItem with that
                                    // confID and a ConfName. Otherwise the name comes from the
                                    // last matching entry whose ConfUserData yields one. Any
                                    // exception leaves name empty.
                                    IEnumerable<Contact> selectedContactsHistory = this.AppUser.Contacts.Where( c => c.SmsLog != null && c.SmsLog.Any() && c.SmsLog.Any( s => s.ConfId == confID ) );
                                    if( selectedContactsHistory != null && selectedContactsHistory.Any() )
                                    {
                                        if( selectedContactsHistory.Any( c => c.SmsLog.Any( s => !string.IsNullOrEmpty( s.ConfName ) ) ) )
                                        {
                                            IEnumerable<IHistoryRow> confHistory = this.AppUser.History.Where( c => c is SmsLogItem && !string.IsNullOrEmpty( ( c as SmsLogItem ).ConfName ) && ( c as SmsLogItem ).ConfId == confID );

                                            if( confHistory != null && confHistory.Any() )
                                            {
                                                name = ( confHistory.Last() as SmsLogItem ).ConfName;
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                IEnumerable<IHistoryRow> confHistory = this.AppUser.History.Where( c => c is SmsLogItem && !string.IsNullOrEmpty( ( c as SmsLogItem ).ConfUserData ) && ( c as SmsLogItem ).ConfId == confID && !string.IsNullOrEmpty( SmsLogItem.GetConferenceNameFromUserData( ( c as SmsLogItem ).ConfUserData ) ) );
                                                if( confHistory != null && confHistory.Any() )
                                                {
                                                    name = SmsLogItem.GetConferenceNameFromUserData( ( confHistory.Last() as SmsLogItem ).ConfUserData );
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                catch { }

                                // Set conference name
                                if( string.IsNullOrEmpty( name ) )
                                {
                                    // Without a stored name, the tab gets the localized word for
                                    // conference followed by a number one past the count of
                                    // existing conference tabs; for example, two open conferences
                                    // give number 3.
                                    newItem.ConferenceName = I18N._( "Conference" ) + " " +
                                        ( this.ObjectsCollection != null ? ( this.ObjectsCollection.Where( i => i.IsConference ).Count() + 1 ).ToString() : "1" );
                                }
                                else
                                {
                                    newItem.ConferenceName = name;
                                }

                                // A new conference with no confID gets a fresh id from
                                // GenerateSmsId, while one opened from history keeps its confID.
                                if( string.IsNullOrEmpty( confID ) ) // not from history list item
                                {
                                    newItem.ConferenceID = Controller.Model.Ctip2ControllerCommands.SMSSendReqCmd.GenerateSmsId();
                                }
                                else
                                {
                                    newItem.ConferenceID = confID;
                                }

                                // OnConferenceTabAdded fires before the item's events are wired
                                // and before the item is in ObjectsCollection.
                                if( this.OnConferenceTabAdded != null ) // notaka addtab  conferenceTab
                                {
                                    this.OnConferenceTabAdded.Invoke( this, new DataEventArgs<CallWindowItem>( newItem ) );
                                }

                                // Only OnNewMessage is subscribed for conference tabs;
                                // OnSendNotify and the SMS phone handler are not attached here.
                                newItem.OnNewMessage += this.addedItem_OnNewMessage;

                                newItem.MessageIdFilter = null;

                                // A confID marks the conference as opened from history, so the tab
                                // is flagged complete and IsConferenceCompleted is raised for the
                                // add and the OnItemAdded call that follow.
                                if( !string.IsNullOrEmpty( confID ) ) // from history list
                                {
                                    newItem.IsConferenceComplete = true;
                                    this.IsConferenceCompleted = true;
                                }

                                if( this.invisibleTab != null )
                                {
                                    this.invisibleTab.HeaderVisibility = Visibility.Collapsed;
                                }

                                this.ObjectsCollection.Add( newItem );

                                // send adding event if someone is waiting for it
                                if( this.OnItemAdded != null )
                                {
                                    this.OnItemAdded.Invoke( this, new DataEventArgs<CallWindowItem>( newItem ) );
                                }

                                // IsConferenceCompleted is reset once OnItemAdded returns. On the
                                // existing-tab path below it is set to true and left set.
                                this.IsConferenceCompleted = false;
                            }
                        }
                        else // Item exist
                        {
                            // For an existing conference tab, ReqType is updated and, when confID
                            // is given, the tab is marked complete.
                            foreach( CallWindowItem item in this.ObjectsCollection.Where( c => c.Item == contacts ) )
                            {
                                newItem = item;
                                newItem.ReqType = reqType;

                                if( !string.IsNullOrEmpty( confID ) ) // from history list
                                {
                                    newItem.IsConferenceComplete = true;
                                    this.IsConferenceCompleted = true;
                                }
                            }
                        }
                    }

                    // Same selection rule as AddItem, but AddedItem is not updated here.
                    if(
                            !( !( this.ObjectsCollection.Count > 0 && isSelected && newItem != null ) && ( this.ObjectsCollection.Count > 1 || newItem == null ) )
                     )
                    {
                        this.PART_MainTabControl.SelectedItem = newItem;
                    }

                    if( newItem != null && reqType == EMsgWndRequestType.History )
                    {
                        newItem.ReqType = reqType;
                    }

                    ShowWindow( false );

                    if( this.WindowState == WindowState.Minimized )
                    {
                        this.WindowState = WindowState.Normal;
                    }

                    // Unlike AddItem, the window is also activated if it is not already active.
                    if( !this.IsActive )
                    {
                        this.Activate();
                    }

                    var stop = DateTime.Now - start;
                    Debug.WriteLine( string.Format( "Add conference item time: {0} ms", stop.TotalMilliseconds ) );
                }
                catch( Exception ex )
                {
                    CLogger.WriteLog( ELogLevel.ERROR, string.Format( "Error in CallWindow Add contacts:" + ex.Message ) );
                }
            } ) );
        }
        #endregion

        /// <summary>
        /// Reacts only to Number changes of a subscribed SMS phone. It then sets SelectedLine and
        /// SelectedSmsProviderPhone on every tab, not just the tab owning that phone, to
        /// AppUser.SelectedLine.
        /// </summary>
        private void SelectedSmsPhone_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "Number" )
            {
                foreach( var item in this.ObjectsCollection )
                {
                    item.SelectedLine = this.AppUser.SelectedLine;
                    item.SelectedSmsProviderPhone = this.AppUser.SelectedLine;
                }
            }
        }

        #endregion
    }
}
