/*
 * Registers, updates and releases status. Register and Release each have a result event.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolStatus
    {
        void Register(RegisterParam registerParam);
        /// <summary>
        /// No result event here pairs with SetStatus.
        /// </summary>
        void SetStatus(IParam statusParam);
        void Release(UnregisterParam unregisterParan);
        event EventHandler<DataEventArgs<ICmdResult>> OnRegisterResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnReleaseResult;
    }
}
