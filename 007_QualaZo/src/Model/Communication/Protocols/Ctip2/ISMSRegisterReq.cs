/*
 * PerformCmd takes an IParam, and its ICmdResult answer is raised through OnSMSRegisterReq.
 * OnSMSRegisterInfoAns carries a separate, untyped object payload.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISMSRegisterReq : IBase {
        void PerformCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSRegisterReq;
        event EventHandler<DataEventArgs<object>> OnSMSRegisterInfoAns;
    }
}
