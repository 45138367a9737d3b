using System;
using SeldaRix.Data.History;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Backing delegates of the events with add/remove accessors in the other parts, and the sync
    /// events only this class raises.
    /// </summary>
    internal partial class ProtocolCtip2
    {
        private EventHandler<DataEventArgs<ISyncReqResult>> onSyncReqRecordsFeedback;
        private EventHandler onStartRegisterSMS, onStartRegisterLamps, onRegisterLampsObserver;
        /// <summary>
        /// These three are static, so a handler added through any instance receives the sync
        /// notices raised by every instance, and it stays referenced until it is removed.
        /// </summary>
        private static EventHandler<DataEventArgs<ISyncReqResult>> onSyncRecordsBook;
        private static EventHandler<DataEventArgs<bool>> onSynchronizing, onFullSynchronizing;
        private EventHandler<DataEventArgs<ICmdResult>> onAutoChangeReqResult, onGroupCreateReqResult, onGroupAddMemberReqResult, onGroupDelMemberReqResult, onGroupFreeReqResult;
        private EventHandler<DataEventArgs<object>> onGroupEventFeedback, onSMSAcknowledge, onSMSReceive;
        private EventHandler<DataEventArgs<IRoute>> onRouteData;
        private EventHandler<DataEventArgs<EHookOff?>> onHookOff;
        private EventHandler<DataEventArgs<IRegisterInfo>> onRegisterInfoAnswer;
        private EventHandler<DataEventArgs<RecordEVResult>> onRecordEvent;
        private EventHandler<DataEventArgs<ILineList>> onGetLineListReqAns;
        private EventHandler<DataEventArgs<ICmdResult>> onCallResult, onTermResult, onConfAddResult, onConfBeginResult;

        /// <summary>
        /// In syncReq_OnRecords, whether IsSyncInDelAllMode has any handler decides whether
        /// OnSyncReadyToDeleteAllBook fires early or the clear-all waits for RowEnd.
        /// </summary>
        private event EventHandler IsSyncInDelAllMode;
        private event EventHandler OnSyncChanged;
        private event EventHandler OnSyncReadyToDeleteAllBook;
    }
}
