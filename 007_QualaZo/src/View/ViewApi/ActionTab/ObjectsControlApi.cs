/*
 * Declares three view contracts of the action tab: the history board, the dial board and the group
 * editor. Each one pairs methods, which the holder calls to push data or switch modes, with events
 * that report the user's choices back. Those events carry contacts, numbers, search criteria or
 * groups as payloads. The history and dial boards embed as IWPFControl, while the group editor is
 * an IWindow shown on its own. IHistoryBoardControl is internal, so only code in the same assembly
 * can hold it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi;
using SeldaRix.Data.History;
using QualaZo.Controller.ViewController.Common;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.View.ViewApi.ActionTab
{
    internal interface IHistoryBoardControl : IWPFControl
    {
        event EventHandler<DataEventArgs<IFilterHistoryCriteria>> OnPerformFilterHistoryDataSet;
        event EventHandler<DataEventMultiArgs<string, string, bool>> OnCallContact;
        event EventHandler<DataEventArgs<string>> OnClickFindContact;
        event EventHandler<DataEventArgs<string>> OnAssignContactToDispRqstEvent;
        event EventHandler<DataEventArgs<Contact>> AddContactToConference;

        /// <summary>
        /// Returns a flag that the holder can read before calling UpdateItem or RefreshHistory.
        /// </summary>
        bool CanReloadHistoryItems();
        /// <summary>
        /// Takes the full set of HistoryItem values at once as an ICollection, not one item per
        /// call.
        /// </summary>
        void UpdateItem(System.Collections.Generic.ICollection<HistoryItem> items);
        void UpdateAppMode(EAppMode newMode);

        /// <summary>
        /// The board shows this user's History; the events carry the contact behind a row.
        /// </summary>
        AppUser AppUser { get; set; }
        event EventHandler<DataEventArgs<Contact>> OnCallNumber;
        event EventHandler<DataEventArgs<Contact>> OnClickNumber;
        event EventHandler<DataEventArgs<Contact>> OnClickEditContact;
        event EventHandler<DataEventArgs<Contact>> OnFindHistoryForContact;
        event EventHandler<DataEventArgs<string>> OnFindHistoryForConference;
        void RefreshHistory();
        void SetSearchText(string text);
        /// <summary>
        /// Shows only the lost calls, until the next search text.
        /// </summary>
        void ShowNotRespondedHistoryFilter();
        /// <summary>
        /// While true, choosing a row adds its contact to the conference instead of calling it.
        /// </summary>
        void Conference(bool isConference);
    }

    public interface IDialBoardControl : IWPFControl
    {
        event EventHandler<DataEventArgs<String>> OnSelectEvent;
        event EventHandler OnConfirmEvent;
        event EventHandler<DataEventMultiArgs<String, String>> OnSaveAsContactEvent;
        event EventHandler<DataEventArgs<String>> OnDialEvent;
        event EventHandler<DataEventArgs<BookSearchCriteria>> OnAskForContactEvent;

        /// <summary>
        /// Pushes one IContactInfo into the dial board and returns nothing, so any answer to it
        /// comes back through the board's events.
        /// </summary>
        void AskForContactResult(IContactInfo result);

        event EventHandler<DataEventArgs<Boolean>> IsVisibleCh;
        event EventHandler OnShoweContacts;
    }

    public interface IEditGroupControl : IWindow
    {
        String Comment { get; set; }
        Boolean IsEditMode { get; set; }

        /// <summary>
        /// Returns void, so the outcome of editing comes back only through OnResult and
        /// OnEmptyGroupName.
        /// </summary>
        void Edit(String sTitle, Group group, Boolean allowMigration);

        /// <summary>
        /// OnResult carries two Group values around a string, so one handler receives both groups
        /// and the text together.
        /// </summary>
        event EventHandler<DataEventMultiArgs<Group, String, Group>> OnResult;
        event EventHandler<DataEventArgs<String>> OnEmptyGroupName;
    }
}
