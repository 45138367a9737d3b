/*
 * Declares the action tab control, a WPF UI control that works in both directions. Its events
 * carry user actions outward, several with DataEventArgs payloads such as a filter code, search
 * text, a visibility flag, a selected number or a Contact to add to a conference. Its methods push
 * state inward: the app user, service on and off switches, the current phone state, and child
 * controls passed in through the Link methods. Accessors hand out its search box, tab control and
 * the history and dial board tabs, so callers can work with those WPF parts directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaZo.Model.ModelApi.Services;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;


namespace QualaZo.View.ViewApi
{
    public interface IActionTabControl : IWPFControl, IUIControl
    {
        event EventHandler<DataEventArgs<int>>  OnFilterChange;
        event EventHandler<DataEventArgs<string>> OnSearchTextChange;
        event EventHandler OnExpandGroups;
        event EventHandler OnAddContact;
        event EventHandler OnAddGroup;
        event EventHandler OnCallReject;
        event EventHandler OnHideAppRequest;
        event EventHandler OnSettingsEvent;
        event EventHandler<DataEventArgs<bool>> OnHistoryVisibility;
        event EventHandler<DataEventArgs<string>> OnNumberSeleceted;
        event EventHandler<DataEventArgs<bool>> OnBookSelected;
        event EventHandler<DataEventArgs<Contact>> AddContactToConference;
        event EventHandler<DataEventArgs<bool>> OnLinesSelected;
        event EventHandler OnContactFromBookSelected;
        event EventHandler CloseConferenceEvent;
        event EventHandler OkConferenceEvent;
        event EventHandler OnGroupFromBookSelected;
		event EventHandler<DataEventArgs<Visibility>> OnExpandAllVisibilityChanged;
        event EventHandler<DataEventArgs<string>> OnConfSelected;
        event EventHandler OnShowSettings;
        event EventHandler OnGoToWeb;
        event EventHandler OnKillWindow;
        event EventHandler OnUpdate;
        event EventHandler OnSendReportClick;
        event EventHandler OnShowAboutWindow;

        void BlockKeyDown(bool p);

        #region methods
        /// <summary>
        /// get the current logged in AppUser
        /// </summary>
        /// <returns>which might be null</returns>
        AppUser GetAppUser();

        /// <summary>
        /// set AppUsser and propagate it through child components
        /// </summary>
        /// <param name="appUser"></param>
        void SetAppUser( AppUser appUser);

        /// <summary>
        /// hide expand tree node control [magical mystery power icon]
        /// </summary>
        /// <param name="visibility"></param>
        void SetExpandAllVisibility( Visibility visibility);
 
        void SetIsAnyNodeExpanded(bool value);
        /// <summary>
        /// Switches one service, picked by its EServices value, on or off; showConfig is passed as
        /// a separate flag with the switch.
        /// </summary>
        void SetService( bool isOn, EServices serviceName, bool showConfig);

        /// <summary>
        /// Each Link method hands this control one child; only LinkBookControlPhone asks for
        /// IBookControlPhone instead of any IWPFControl.
        /// </summary>
        void LinkDialBoard( IWPFControl ctrl);
        void LinkContacts( IWPFControl ctrl);
        void LinkHistoryBoard(IWPFControl ctrl);
        void LinkBook( IWPFControl ctrl);
        void LinkConferences( IWPFControl ctrl);
        void LinkForwardedTab(IWPFControl ctrl);
        void LinkBookControlPhone(IBookControlPhone ctrl);

        /// <summary>
        /// propagate phone state to child controls
        /// </summary>
        /// <param name="currentState"></param>
        void AppCurrentState( IBaseStateElement currentState);

        /// <summary>
        /// Lets callers query the history tab's visibility, flag it, and reach the inner search box
        /// and tabs.
        /// </summary>
        bool IsHistoryVisible();
        void MarkHistoryFlash();
        SpecialComboBox GetSearchBox();
        TabControl GetTabs();
        TabItem GetTabHistory();
        TabItem GetTabDialBoard();
        void ShowContacts();
        #endregion


    }
}
