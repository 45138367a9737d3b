/*
 * Single-command contract: PerformCmd takes an IParam, and the ICmdResult answer is raised through
 * OnSendChangeReqAnswer.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISendChangeReq : IBase {
        void PerformCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSendChangeReqAnswer;
    }
}
