using System;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Storage.Book;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Controller.ViewController.Common;
using System.Collections.ObjectModel;
using QualaZo.Controller.Model.PhoneStateController.States;
using System.Windows;


namespace QualaZo.View.ViewApi.PhoneCTI.ActionTab
{
    /// <summary>
    /// Contacts list view; the caller fills it and gives it a data source, and it reports user
    /// actions through events.
    /// </summary>
    internal interface IContactsControlPhone : IWPFControl, IUIControl
    {
        void Fill(AppUser user);
        void SetVisibility(bool isVisible);
        
        void RefreshContactsList();
        /// <summary>
        /// Builds the list again from the stored book (after the server connection came back).
        /// </summary>
        void RefreshStaticList();

        /// <summary>
        /// The book items arrive as pages through this source instead of as one complete list.
        /// </summary>
        void AssignDataSource(IPageableDataSource<IBookItem> bookDataSource);

        // call contact
        event EventHandler<DataEventArgs<SeldaRix.Data.ContactCallOrder>> OnServiceSelected;
        // call contact
        event EventHandler<DataEventMultiArgs<object, object>> OnContactWith;
        // change contact state
        event EventHandler<DataEventArgs<object>> OnStateChangeClick;
        // edit contact comment
        event EventHandler<DataEventArgs<object>> OnCommentChangeClick;
        // on contact clicking event
        event EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> OnContactClicking;
        // schimba expandarea grupului
        event EventHandler<DataEventArgs<bool>> OnChangeExpandEvent;
        /// <summary>
        /// Passes the selected list items together with a string for starting a conference.
        /// </summary>
        event EventHandler<DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>> OnConference;

        // remove central group
        event EventHandler<DataEventArgs<Group>> OnRemoveCentralGroupEvent;
        // remove central contact
        event EventHandler<DataEventMultiArgs<Contact, Group>> OnRemoveCentralContactEvent;
        // personalize contact
        event EventHandler<DataEventArgs<object>> OnChangeItemEvent;
        // set favorite
        event EventHandler<DataEventMultiArgs<object, bool, bool>> OnSetFavoriteEvent;
        // esee schimbare de mod al aplicatiei
        event EventHandler<DataEventArgs<AppModeArgs>> OnEnterNewAppModeEvent;
        // add contact
        event EventHandler<DataEventMultiArgs<GroupsListItem, Contact>> OnAddContactEvent;
        // add contact to existing group
        event EventHandler<DataEventArgs<Group>> OnAddContactsToGroupEvent;
        // sunchronize contacts
        event EventHandler<DataEventArgs<BookSearchCriteria>> OnSynchronizeContactsEvent;
        // empty groups list
        event EventHandler<DataEventArgs<string>> OnEmptyGroupsList;
        // edit contact
        event EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> OnEditContactEvent;
        // edit grup
        event EventHandler<DataEventArgs<Group>> OnEditGroupEvent;
        // remove contact
        event EventHandler<DataEventArgs<Contact>> OnRemoveContactEvent;
        // remove group
        event EventHandler<DataEventArgs<Group>> OnRemoveGroupEvent;
        // add group
        event EventHandler<DataEventArgs<string>> OnAddGroupEvent;
        // create group
        event EventHandler OnCreateGroup;
        // create conference
        event EventHandler<DataEventArgs<Group>> OnCreateConferenceEvent;
        // expandeaza/contracteaza un grup
        event EventHandler<DataEventArgs<Visibility>> OnExpandAllVisibilitChangedEvent;
        // subscribe change request
        event EventHandler<DataEventArgs<Contact>> OnXMPPSubscribeChangeRequestEvent;

        /// <summary>
        /// UpdateAppMode and AppCurrentState push controller state into the view; the view does not
        /// read it on its own.
        /// </summary>
        void UpdateAppMode(EAppMode newMode);
        void AppCurrentState(IBaseStateElement currentState);
        void ClearSearchBox();
        string GetSearchBoxText();
        /// <summary>
        /// A settable Type that limits which contact services count as valid.
        /// </summary>
        Type ValidServiceType
        {
            get;
            set;
        }
        void ActiveService(ContactService service);
        void UpdatePeldavexGroupButtons();
        AppUser AppUser { get; set; }
        /// <summary>
        /// These flags are settable from outside, so the owner must reset them when the call state
        /// changes.
        /// </summary>
        bool IsGreenHandsetClicked { get; set; }
        bool IsTransferMode { get; set; }
    }
}
