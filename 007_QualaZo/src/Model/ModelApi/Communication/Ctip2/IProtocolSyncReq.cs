/*
 * Starts a sync, then reports the command result and the record feedback on separate events.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSyncReq
    {
        void PerformSyncReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSyncReqResult;
        event EventHandler<DataEventArgs<ISyncReqResult>> OnSyncReqRecordsFeedback;
        /// <summary>
        /// These three events use plain EventHandler, so they carry no data beyond EventArgs.
        /// </summary>
        event EventHandler OnStartRegisterSMS;
        event EventHandler OnStartRegisterLamps;
        event EventHandler OnRegisterLampsObserver;
    }
}
