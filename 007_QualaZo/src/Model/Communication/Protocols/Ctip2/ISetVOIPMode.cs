/*
 * PerformCmd takes an IParam, and its ICmdResult answer is raised through OnSetVoIPModeAnswer, the
 * only event here.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISetVOIPMode : IBase{
        void PerformCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSetVoIPModeAnswer;
    }
}
