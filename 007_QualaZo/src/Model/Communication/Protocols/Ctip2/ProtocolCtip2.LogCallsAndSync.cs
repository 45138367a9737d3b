/*
 * Connects the protocol's helper objects for log, calls, database, sync requests, history clearing
 * and automatic change requests to the protocol's own events. Each Init method builds one helper
 * from the shared parsingManager, framewriter and blocker, then subscribes forwarders. Most
 * forwarders simply re-raise the event, and every helper error is routed into FireError. The
 * sync-record handler is the exception: it keeps the FullSync, ServingSyncReq and ChangeOccured
 * flags across batches. At the end of a book sync it notifies listeners, starts SMS and lamp
 * registration, and replays change requests that were held back.
 */
using System;
using System.Linq;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Error;
using SeldaRix.Data.History;
using log4net;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal partial class ProtocolCtip2 : IProtocolCtip2
    {
        public event EventHandler<DataEventArgs<ICmdResult>> OnConfDialResult;

        public event EventHandler<DataEventArgs<ICmdResult>> OnConfRemoveResult;

        public event EventHandler<DataEventArgs<ICmdResult>> OnConfMuteResult;

        public event EventHandler<DataEventArgs<IConference>> OnConference;

        /// <summary>
        /// Hands the parameter and command type unchanged to the conferences helper, which does the
        /// actual work.
        /// </summary>
        public void PerformConfCmd(IParam param, EConfCommandTypes commandType)
        {
            conferences.PerformCmd(param, commandType);
        }

        /// <summary>
        /// The log helper shares the parser, frame writer and blocker with the other helpers, so
        /// the Init methods must run before those helpers receive traffic.
        /// </summary>
        private void InitLog()
        {
            log = new LogStream(parsingManager, framewriter,blocker);
            log.OnError += log_OnError;
            log.OnLogAnswer += log_OnLogAnswer;
            log.OnResTermType += log_OnResTermType;
            log.OnResAppType += log_OnResAppType;
            log.OnResVoIPConf += log_OnResVoIPConf;
            log.OnLogInfo += log_OnLogInfo;
            log.OnLineInfo += log_OnLineInfo;
        }

        public event EventHandler<DataEventArgs<Log.ILineLogInfo>> OnRegisterLineAnswer;

        /// <summary>
        /// Re-raises with this protocol as sender but passes the original event-args instance
        /// through.
        /// </summary>
        private void log_OnLineInfo(object sender, DataEventArgs<Log.ILineLogInfo> e)
        {
            if (OnRegisterLineAnswer != null)
                OnRegisterLineAnswer(this, e);
        }

        private void log_OnLogInfo(object sender, DataEventArgs<ILogInfo> e)
        {
            if (OnLogInfo != null)
                OnLogInfo(this, e);
        }

        /// <summary>
        /// Errors from every helper end up in FireError, so consumers see a single error stream.
        /// </summary>
        void log_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void log_OnLogAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnLogResult != null)
                OnLogResult(this, e);
        }

        void log_OnResTermType(object sender, DataEventArgs<IResTermType> e)
        {
            if (OnLogTermType != null)
                OnLogTermType(this, e);
        }

        void log_OnResAppType(object sender, DataEventArgs<IResAppType> e)
        {
            if (OnLogAllowedAppType != null)
                OnLogAllowedAppType(this, e);
        }

        void log_OnResVoIPConf(object sender, DataEventArgs<IResVoIPConf> e)
        {
            if (OnLogVoIPConf != null)
                OnLogVoIPConf(this, e);
        }

        private void InitCalls()
        {
            call = new Call(parsingManager, framewriter,blocker);
            call.OnError += call_OnError;
            call.OnRouteData += call_OnRouteData;
            call.OnCallAnswer += call_OnCallAnswer;
            call.OnHookOff += call_OnHookOff;
            call.OnRegisterInfoAnswer += call_OnRegisterInfoAnswer;
            call.OnRecordEvent += call_OnRecordEvent;
            call.OnGetLineListReqAns += call_OnGetLineListReqAns;
        }

        /// <summary>
        /// Record events, line lists, register info and hook-off keep the Call object as sender and
        /// wrap the data in new args. Route data and call answers instead use this protocol as
        /// sender.
        /// </summary>
        void call_OnRecordEvent(object sender, DataEventArgs<RecordEVResult> e)
        {
            if (onRecordEvent != null)
                onRecordEvent(sender, new DataEventArgs<RecordEVResult>(e.Data));
        }

        void call_OnGetLineListReqAns(object sender, DataEventArgs<ILineList> e)
        {
            if (onGetLineListReqAns != null)
            {
                onGetLineListReqAns(sender, new DataEventArgs<ILineList>(e.Data));
            }
        }

        void call_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
        {
            if (onRegisterInfoAnswer != null)
            {
                onRegisterInfoAnswer(sender, new DataEventArgs<IRegisterInfo>(e.Data));
            }
        }

        void call_OnHookOff(object sender, DataEventArgs<EHookOff?> e)
        {
            if (onHookOff != null)
            {
                onHookOff(sender, new DataEventArgs<EHookOff?>(e.Data));
            }
        }

        void call_OnRouteData(object sender, DataEventArgs<IRoute> e)
        {
            if (onRouteData != null)
                onRouteData(this, e);

        }

        void call_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void call_OnCallAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onCallResult != null)
                onCallResult(this, e);
        }

        void InitDB()
        {
            dataBase = new DB(parsingManager, framewriter,blocker);
            dataBase.OnDBAnswer += dataBase_OnDBAnswer; ;
            dataBase.OnError += dataBase_OnError;
            dataBase.OnRecord += dataBase_OnDBRecord;
        }

        /// <summary>
        /// The DB answer keeps the DB helper as sender, while OnDBRecord below re-raises with this
        /// protocol as sender.
        /// </summary>
        void dataBase_OnDBAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnDBResult != null)
                OnDBResult(sender, e);
        }

        void dataBase_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void dataBase_OnDBRecord(object sender, DataEventArgs<IDBResult> e)
        {
            if (OnDBRecord != null)
                OnDBRecord(this, e);
        }

        void InitSyncReq()
        {
            syncReq = new SyncReq(parsingManager, framewriter, blocker);
            syncReq.OnSyncReqAnswer += syncReq_OnSyncReqAnswer;
            syncReq.OnError += syncReq_OnError;
            syncReq.OnRecords += syncReq_OnRecords;
        }

        /// <summary>
        /// Every check looks at the first or last row of the batch. A non-null but empty Row list
        /// makes First() or Last() throw InvalidOperationException.
        /// </summary>
        void syncReq_OnRecords(object sender, DataEventArgs<ISyncReqResult> e)
        {

            // A batch that opens with a plain Book row marks a full synchronization. FullSync is
            // set so that the closing RowEnd batch also reports the full-sync finish.
            if (e.Data.Row!=null && e.Data.Row.First().RowType == ETypeOfRow.Row && e.Data.Row.First().SyncType == ETypeOfSync.Book)
            {
                FullSync = true;
                // Exceptions from OnFullSynchronizing subscribers are swallowed so the batch is
                // still processed and forwarded below.
                try
                {
                    if (onFullSynchronizing != null) onFullSynchronizing(this, new DataEventArgs<bool>(true));
                }
                catch
                {

                }
            }
            // The end of a history-call sync triggers a forced garbage collection once that batch
            // is done.
            if (e.Data.Row != null && e.Data.Row.First().SyncType == ETypeOfSync.HistoryCall && e.Data.Row.Last().RowType == ETypeOfRow.RowEnd)
            {
                GC.Collect(); 
            }
            if (e.Data.Row != null && e.Data.Row.First().SyncType == ETypeOfSync.Book)
            {
                // With no IsSyncInDelAllMode subscriber, a DelAll batch only announces that all
                // contacts are about to be cleared.
                if (e.Data.Row != null && e.Data.Row.Last().RowType == ETypeOfRow.DelAll)
                {
                    if (IsSyncInDelAllMode == null)
                    {
                        // tell em to ready to clear all contacts
                        if (OnSyncReadyToDeleteAllBook != null)
                            OnSyncReadyToDeleteAllBook(this, EventArgs.Empty);
                   
                    } 
                }
                // A RowEnd batch closes the book sync. The order is: synchronizing false, full
                // sync false, ServingSyncReq cleared, del-all mode callback, sync changed, then
                // the SMS and lamp registrations.
                if (e.Data.Row != null && e.Data.Row.Last().RowType == ETypeOfRow.RowEnd)
                {
                    if (onSynchronizing != null) onSynchronizing(this, new DataEventArgs<bool>(false));
                    if (FullSync)
                    {
                        if (onFullSynchronizing != null) onFullSynchronizing(this, new DataEventArgs<bool>(false));
                    }
                    // ServingSyncReq is cleared before any of the following subscribers run, so
                    // they already see the sync as finished.
                    ServingSyncReq = false;

                    if (IsSyncInDelAllMode != null)
                    {
                        //ref to module Expo.cs
                        IsSyncInDelAllMode(this, EventArgs.Empty);
                    }
                    //if busy state change occurred while syns is on then change req ilex. if it was change book then by rule from specification we need to send HistoryCall book reload
                    if (OnSyncChanged != null) OnSyncChanged(this, EventArgs.Empty);
                    // The book is loaded: SMS and lamp registration may start now.
                    if (onStartRegisterSMS != null) onStartRegisterSMS(this, EventArgs.Empty);
                    if (onStartRegisterLamps != null) onStartRegisterLamps(this, EventArgs.Empty);
                    if (onRegisterLampsObserver != null) onRegisterLampsObserver(this, EventArgs.Empty);

                    GC.Collect();
                    // Changes recorded during the sync are replayed here. The flag is cleared
                    // first, then one Book and one HistoryCall auto-change record are pushed
                    // through the same handler used for live change records.
                    if (ChangeOccured)
                    {
                        ChangeOccured = false;
                         autochangeReq_OnRecord(sender, new DataEventArgs<object>(new AutoChangeReqResult(ETypeOfSync.Book)));
                         autochangeReq_OnRecord(sender, new DataEventArgs<object>(new AutoChangeReqResult(ETypeOfSync.HistoryCall)));

                    }

                }
                else
               {
                    // Any other book batch counts as an ongoing sync. For example, a batch whose
                    // last row is DelAll first raises the readiness event above and then lands
                    // here, setting ServingSyncReq true and resetting ChangeOccured.
                    if (onSynchronizing != null) onSynchronizing(this, new DataEventArgs<bool>(true));
                    ServingSyncReq = true;
                    ChangeOccured = false;
                }

            }
            // Every batch, whatever its sync type and even with a null Row, is forwarded to both
            // record listeners after the state updates above.
            if (onSyncReqRecordsFeedback != null)
            {
                onSyncReqRecordsFeedback(this, e);
            }
            if (onSyncRecordsBook != null) onSyncRecordsBook(this, e);
        }

        void syncReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void syncReq_OnSyncReqAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSyncReqResult != null)
                OnSyncReqResult(sender, e);
        }

        /// <summary>
        /// Being static, this event is shared by all ProtocolCtip2 instances. A subscriber receives
        /// history numbers from any of them.
        /// </summary>
        public static event EventHandler<DataEventArgs<int?>> OnHistoryNumber;

        private void InitHistoryClr()
        {
            historyclr = new HistoryClr(parsingManager, framewriter,blocker);
            historyclr.OnHistoryClrAnswer += historyclr_OnHistoryClrAnswer;
            historyclr.OnError += historyclr_OnError;
            historyclr.OnRecord += historyclr_OnRecord;
        }

        /// <summary>
        /// Records without a value are dropped, so subscribers only ever get a non-null number.
        /// </summary>
        void historyclr_OnRecord(object sender, DataEventArgs<int?> e)
        {
            if (OnHistoryNumber != null && e.Data.HasValue)
            {
                OnHistoryNumber(this, new DataEventArgs<int?>(e.Data));
            }
        }

        void historyclr_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void historyclr_OnHistoryClrAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnHistoryClrResult != null)
                OnHistoryClrResult(sender, e);
        }

        /// <summary>
        /// The OnRecord subscription uses the same autochangeReq_OnRecord method that the sync
        /// handler calls to replay deferred changes.
        /// </summary>
        void InitAutoChangeReq()
        {
            autochangeReq = new AutoChangeReq(parsingManager, framewriter,blocker);
            autochangeReq.OnAutoChangeReqAnswer += autochangeReq_OnAutoChangeReqAnswer;
            autochangeReq.OnError += autochangeReq_OnError;
            autochangeReq.OnRecord += autochangeReq_OnRecord;
        }
    }
}
