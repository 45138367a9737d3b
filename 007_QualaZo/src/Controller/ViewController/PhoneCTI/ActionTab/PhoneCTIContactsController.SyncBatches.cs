/*
 * Applies the batches returned by the marker-based sync requests for the contact book and the call
 * history. Each batch is a list of rows whose RowType says whether to clear, add, update or delete
 * data. The last row's marker is where the next request starts, and a last row of type RowEnd ends
 * the sync. The book handler works on a new background thread and subscribes itself to each
 * follow-up request. The history handler runs on the control's dispatcher and saves the database
 * once RowEnd arrives.
 */
using System;
using System.Linq;
using QualaZo.Model.ModelApi;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.Windows.Controls;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using System.Windows.Threading;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.View.GUI.GUIPhoneCTI;
using System.Threading;
using System.Windows;
using System.Reflection;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using log4net;
using System.Data.OleDb;
using Xceed.Wpf.Toolkit;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    /// <summary>
    /// Kontroler umożliwiający wyświetlanie i zarządzanie książkami wizytowymi
    /// </summary>
    partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IContactsControllerPhone, ViewController.Commands.IKeyPressObserver
    {
        #region Event Handlers
        /// <summary>
        /// The whole body runs on a new thread, so the result event returns at once. Each batch
        /// that is not final starts one more thread for its follow-up request.
        /// </summary>
        private void MarkerSyncReq_OnResult(object sender, DataEventArgs<ISyncReqResult> e)
        {
            new Thread(() =>
            {
                ISyncReqResult result = e.Data;

                if (result != null)
                {
                    foreach (Row row in result.Row)
                    {
                        // Rows of other sync types are skipped. Any book row sets
                        // FullSyncInProgress, so the flag stays true from the first book row until
                        // a RowEnd row clears it.
                        if (row != null && row.SyncType == ETypeOfSync.Book)
                        {
                            if (control != null) 
                                ((ContactsControl)control).FullSyncInProgress = true;

                            switch (row.RowType)
                            {
                                case ETypeOfRow.DelAll:
                                    {
                                        // DelAll empties AppUser so the rows that follow rebuild
                                        // the book from scratch, and the user is then stamped with
                                        // the running assembly's version.
                                        AppUser.Clear();
                                        AppUser.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                                        if (control != null)
                                            ((ContactsControl)control).FullSyncInProgress = true;
                                    } break;
                                case ETypeOfRow.AddField:
                                    {
                                        AddField(row);
                                    } break;
                                case ETypeOfRow.AddRow:
                                    {
                                        AddItem(row);
                                    } break;
                                case ETypeOfRow.DelField:
                                    {
                                        DelField(row);
                                    } break;
                                case ETypeOfRow.DelRow:
                                    {
                                        DeleteItem(row);
                                    } break;
                                case ETypeOfRow.Update:
                                    {
                                        UpdateItem(row);
                                    } break;
                                case ETypeOfRow.RowEnd:
                                    {
                                        // RowEnd marks the book as complete, so the request queue
                                        // is checked and the busy flag on the control is cleared.
                                        this.CheckReqQueue();

                                        if (control != null)
                                            ((ContactsControl)control).FullSyncInProgress = false;
                                    }
                                    break;
                                // DataLost and UpdateAll rows are accepted but change nothing
                                // here.
                                case ETypeOfRow.DataLost:
                                    {
                                    }
                                    break;
                                case ETypeOfRow.UpdateAll:
                                    {
                                    }
                                    break;
                            }
                        }
                    }

                    // An empty batch or a null last row is skipped. The follow-up step depends only on
                    // the last row, whatever the earlier rows were.
                    if (result.Row.LastOrDefault() != null && result.Row.Last().SyncType == ETypeOfSync.Book)
                    {
                        if (result.Row.Last().RowType != ETypeOfRow.RowEnd)
                        {
                            // The marker is copied to a local so the follow-up thread uses this
                            // batch's marker even if AppUser.Marker changes meanwhile.
                            string lastmarker = result.Row.Last().Marker;

                            // Only every NUM_REC_PACKETS_TO_REFRESH_LIST-th batch saves the marker
                            // through SaveMarker and resets the count; other batches only set
                            // AppUser.Marker. With a value of 5, batch five saves and the counter
                            // returns to 0, while batches one to four do not save.
                            ContactsCounter++;

                            if (ContactsCounter % NUM_REC_PACKETS_TO_REFRESH_LIST == 0)
                            {
                                //zapisujemy markery gdzie przeskakujemy
                                SaveMarker(result.Row.Last().Marker);
                                ContactsCounter = 0;
                            }
                            else
                            {
                                AppUser.Marker = result.Row.Last().Marker;
                            }

                            new Thread(() =>
                                {
                                    // Waits in 2 ms steps while Serialization<AppUser>.Serializing
                                    // is set, so the next request waits for any save of AppUser in
                                    // progress. The do-while sleeps once even when no save is
                                    // running.
                                    do
                                        Thread.Sleep(2);
                                    while (Serialization<AppUser>.Serializing);

                                    SyncReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(lastmarker, SyncReq.NUMBER_OF_SYNC_RECORDS);
                                    cmd.Param.SyncType = ETypeOfSync.Book;
                                    // Subscribing this method again makes the next batch come back
                                    // here, so requests keep chaining until a batch ends with
                                    // RowEnd.
                                    cmd.OnResult += MarkerSyncReq_OnResult;

                                    cmd.Execute();
                                }).Start();
                        }
                        else
                        {
                            // At RowEnd the data is final. The calendar is refreshed, contacts are
                            // sorted and redrawn, the end marker is saved, and the counter is
                            // reset so the next sync counts from zero.
                            AppUser.RefreshMessagesCalendar();
                            this.SortContacts();
                            this.RefreshContactsList();
                            this.control.UpdatePeldavexGroupButtons();
                            this.SaveMarker(result.Row.Last().Marker);
                            ContactsCounter = 0;
                        }
                    }
                }
            }).Start();
        }

        /// <summary>
        /// Handles one batch of the call history sync as MarkerSyncReq_OnResult does the book's:
        /// rows are applied to AppUser.History by HId, the last row's marker is kept in
        /// HistoryMarker and asks for the next batch, and at RowEnd it is saved with the history.
        /// The rows are applied on the control's thread, since the history board lists
        /// AppUser.History itself.
        /// </summary>
        private void HistorySyncReq_OnResult(object sender, DataEventArgs<ISyncReqResult> e)
        {
            ((ContactsControl)control).Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                ISyncReqResult result = e.Data;

                if (result != null && result.Row.LastOrDefault() != null && result.Row.Last().SyncType == ETypeOfSync.HistoryCall)
                {
                    foreach (Row row in result.Row)
                    {
                        // The stored entry is looked up by HId, compared as uint. A row without
                        // HistoryCall matches nothing, so AddRow, Update and DelRow all skip it.
                        HistoryRow stored = AppUser.History.OfType<HistoryRow>().FirstOrDefault(h => row.HistoryCall != null && (uint)h.HId == row.HistoryCall.HId);
                        switch (row.RowType)
                        {
                            case ETypeOfRow.DelAll:
                                {
                                    // The entries are copied to a list first because the
                                    // collection cannot change while it is enumerated. Only
                                    // HistoryRow entries are removed.
                                    foreach (HistoryRow h in AppUser.History.OfType<HistoryRow>().ToList())
                                        AppUser.History.Remove(h);
                                } break;
                            case ETypeOfRow.AddRow:
                                {
                                    // An add for an HId already present is ignored, so a repeated
                                    // AddRow creates no duplicate. A new entry keeps default
                                    // values for any field the row leaves null.
                                    if (stored == null && row.HistoryCall != null)
                                        AppUser.History.Add(SetHistoryRow(new HistoryRow(), row.HistoryCall));
                                } break;
                            case ETypeOfRow.Update:
                                {
                                    if (stored != null)
                                        SetHistoryRow(stored, row.HistoryCall);
                                } break;
                            case ETypeOfRow.DelRow:
                                {
                                    if (stored != null)
                                        AppUser.History.Remove(stored);
                                } break;
                        }
                    }

                    // The marker is stored before the RowEnd check, so the final marker also ends
                    // up in HistoryMarker and is written by the save below.
                    AppUser.HistoryMarker = result.Row.Last().Marker;
                    if (result.Row.Last().RowType != ETypeOfRow.RowEnd)
                    {
                        // The next request starts from the stored marker and asks for
                        // SyncReq.NUMBER_OF_SYNC_RECORDS history rows.
                        SyncReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(AppUser.HistoryMarker, SyncReq.NUMBER_OF_SYNC_RECORDS);
                        cmd.Param.SyncType = ETypeOfSync.HistoryCall;
                        cmd.Execute();
                    }
                    else
                    {
                        // The marker is saved with the user, the rows in the history file.
                        UpdateDatabaseCmd save = cFactory.AppCommandFactory.GetUpdateDatabaseCmd();
                        // SaveAll writes both parts together, once at the end of the sync rather
                        // than after every batch.
                        save.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveAll;
                        save.Execute();
                    }
                }
            }));
        }

        /// <summary>
        /// Copies the fields a history sync row carries onto the entry; the fields it leaves out
        /// keep their values. The CLIR types are listed in the same order on both sides.
        /// </summary>
        private HistoryRow SetHistoryRow(HistoryRow h, RowHistoryCall r)
        {
            // A null field in the row leaves the entry's value unchanged, so an Update carrying
            // only some fields changes just those. HId is converted from unsigned to int.
            h.HId = r.HId.HasValue ? (int)r.HId.Value : h.HId;
            // Each known history type maps to its app type: for example, MissedCall becomes
            // CallLost and VoiceMail becomes Voicemail. Any other non-null value becomes
            // EAppHistoryType.Any.
            h.HType = !r.HType.HasValue ? h.HType : r.HType == EHistoryType.OutCall ? EAppHistoryType.CallOut : r.HType == EHistoryType.InCall ? EAppHistoryType.CallIn
                : r.HType == EHistoryType.MissedCall ? EAppHistoryType.CallLost : r.HType == EHistoryType.VoiceMail ? EAppHistoryType.Voicemail : EAppHistoryType.Any;
            h.StartTime = r.StartTime ?? h.StartTime;
            h.CName = r.CName ?? h.CName;
            h.CNumber = r.CNumber ?? h.CNumber;
            // CClir and InfoClir are cast by numeric value, with no mapping between the two enums.
            h.CClir = r.CClir.HasValue ? (EAppHistoryClirType)r.CClir.Value : h.CClir;
            h.DialName = r.DialName ?? h.DialName;
            h.DialNumber = r.DialNumber ?? h.DialNumber;
            h.ColpName = r.ColpName ?? h.ColpName;
            h.ColpNumber = r.ColpNumber ?? h.ColpNumber;
            h.InfoName = r.InfoName ?? h.InfoName;
            h.InfoNumber = r.InfoNumber ?? h.InfoNumber;
            h.InfoClir = r.InfoClir.HasValue ? (EAppHistoryClirType)r.InfoClir.Value : h.InfoClir;
            h.Unread = r.Unread ?? h.Unread;
            h.Record = r.Record ?? h.Record;
            return h;
        }
        #endregion
    }
}
