/*
 * Exposes the protocol's sync, auto-change and group notifications as events, and forwards group
 * and auto-change commands to per-command request objects. Each event accessor only adds or
 * removes a handler on a matching backing delegate field, so raising the events happens elsewhere
 * in the class. Each Perform method passes its parameter unchanged to one request object's
 * PerformCmd, and outcomes come back through the matching result event.
 */
using System;
using System.Windows;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal partial class ProtocolCtip2 : IProtocolCtip2
    {
        #region Sync Events
        /// <summary>
        /// Adding and removing go straight through delegate combination, so adding the same handler
        /// twice makes it run twice, and removing a handler that was never added leaves the list
        /// unchanged.
        /// </summary>
        public event EventHandler<DataEventArgs<ISyncReqResult>> OnSyncReqRecordsFeedback
        {
            add => onSyncReqRecordsFeedback += value;
            remove => onSyncReqRecordsFeedback -= value;
        }

        public event EventHandler OnStartRegisterSMS
        {
            add => onStartRegisterSMS += value;
            remove => onStartRegisterSMS -= value;
        }

        public event EventHandler OnStartRegisterLamps
        {
            add => onStartRegisterLamps += value;
            remove => onStartRegisterLamps -= value;
        }

        public event EventHandler OnRegisterLampsObserver
        {
            add => onRegisterLampsObserver += value;
            remove => onRegisterLampsObserver -= value;
        }

        /// <summary>
        /// This event and the two after it are static, so the handler list is shared by every
        /// protocol instance and keeps each subscriber referenced until that subscriber removes its
        /// handler.
        /// </summary>
        public static event EventHandler<DataEventArgs<ISyncReqResult>> OnSyncRecordsBook
        {
            add => onSyncRecordsBook += value;
            remove => onSyncRecordsBook -= value;
        }

        public static event EventHandler<DataEventArgs<bool>> OnSynchronizing
        {
            add => onSynchronizing += value;
            remove => onSynchronizing -= value;
        }

        public static event EventHandler<DataEventArgs<bool>> OnFullSynchronizing
        {
            add => onFullSynchronizing += value;
            remove => onFullSynchronizing -= value;
        }
        #endregion Sync Events

        #region AutoChangeEvents
        /// <summary>
        /// Results of the command are not returned here; subscribe to OnAutoChangeReqResult before
        /// calling to receive the outcome.
        /// </summary>
        public void PerformAutoChangeReqCmd(IParam param) => autochangeReq.PerformCmd(param);
        public event EventHandler<DataEventArgs<ICmdResult>> OnAutoChangeReqResult
        {
            add => onAutoChangeReqResult += value;
            remove => onAutoChangeReqResult -= value;
        }
        #endregion AutoChangeEvents

        #region CreateGroup
        public void PerformProtocolGroupCreateReqCmd(IParam param) => createGroupReq.PerformCmd(param);

        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupCreateReqResult
        {
            add => onGroupCreateReqResult += value;
            remove => onGroupCreateReqResult -= value;
        }

        public event EventHandler<DataEventArgs<object>> OnGroupEventFeedback
        {
            add => onGroupEventFeedback += value;
            remove => onGroupEventFeedback -= value;
        }
        #endregion CreateGroup

        #region GroupOperation
        /// <summary>
        /// The group operations below are explicit interface implementations, so they can only be
        /// called through an IProtocolGroupHandleReq reference, not on a ProtocolCtip2 reference.
        /// </summary>
        void IProtocolGroupHandleReq.PerformGroupAddMemberREQCmd(IParam param) => groupAddMemberReq.PerformCmd(param);
        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupAddMemberReqResult
        {
            add => onGroupAddMemberReqResult += value;
            remove => onGroupAddMemberReqResult -= value;
        }

        void IProtocolGroupHandleReq.PerformGroupDelMemberREQCmd(IParam param) => groupDelMemberReq.PerformCmd(param);
        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupDelMemberReqResult
        {
            add => onGroupDelMemberReqResult += value;
            remove => onGroupDelMemberReqResult -= value;
        }

        void IProtocolGroupHandleReq.PerformGroupFreeREQCmd(IParam param) => groupFreeReq.PerformCmd(param);
        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupFreeReqResult
        {
            add => onGroupFreeReqResult += value;
            remove => onGroupFreeReqResult -= value;
        }

        /// <summary>
        /// Like the other group commands, the dial request is handed to its own request object
        /// unchanged.
        /// </summary>
        void IProtocolGroupHandleReq.PerformGroupDialREQCmd(IParam param) => groupDialReq.PerformCmd(param);
        #endregion GroupOperation
    }
}
