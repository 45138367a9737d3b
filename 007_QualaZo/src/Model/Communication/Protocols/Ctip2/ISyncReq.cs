/*
 * PerformCmd takes an IParam. Synchronised records arrive as ISyncReqResult through OnRecords,
 * separately from the ICmdResult answer on OnSyncReqAnswer.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISyncReq : IBase {
        void PerformCmd(IParam param);
        event EventHandler<DataEventArgs<ISyncReqResult>> OnRecords;
        event EventHandler<DataEventArgs<ICmdResult>> OnSyncReqAnswer;
    }
}
