/*
 * PerformCmd takes an IParam, and the ICmdResult answer comes back through OnSMSSendReqAnswer.
 * OnRecord separately carries untyped object payloads.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISMSSendReq : IBase{
        event EventHandler<DataEventArgs<object>> OnRecord;
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqAnswer;
        void PerformCmd(IParam param);
    }
}
