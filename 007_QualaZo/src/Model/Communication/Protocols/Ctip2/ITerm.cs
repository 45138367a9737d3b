/*
 * Single-command contract: PerformCmd takes an IParam, and the ICmdResult answer is raised through
 * OnTermAnswer.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ITerm : IBase {
        event EventHandler<DataEventArgs<ICmdResult>> OnTermAnswer;
        void PerformCmd(IParam param);
    }
}
