/*
 * Raises command answers and service states. The state payload type is fully qualified because
 * this interface is also named IService.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface IService : IBase{
        event EventHandler<DataEventArgs<ICmdResult>> OnServicesAnswer;
        event EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IService>> OnServicesState;
    }
}
