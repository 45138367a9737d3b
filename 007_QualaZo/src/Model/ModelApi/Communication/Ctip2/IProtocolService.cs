/*
 * Sets, reads, registers and unregisters services, with results and states returned as events.
 * IService hands its data to an IServiceHandler that has one method per SetInerParams kind.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using System.Collections.Concurrent;
using SetInerParams = QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolService
    {
        void SetServices(SetServiceParam param);
        void GetServices(GetServiceParam param);
        void RegisterService(RegisterParam param);
        void UnregisterService(UnregisterParam param);

        event EventHandler<DataEventArgs<IService>> OnServicesState;
        /// <summary>
        /// All four requests share this one event, so its type alone does not show which call it
        /// answers.
        /// </summary>
        event EventHandler<DataEventArgs<ICmdResult>> OnServicesResult;        
    }

    public interface IService
    {
        void DrawOut(IServiceHandler handler);
    }

    /// <summary>
    /// Seven callbacks, one per SetInerParams kind. An implementer must supply all of them, even
    /// those it ignores.
    /// </summary>
    public interface IServiceHandler
    {
        void DoOnAccServise(SetInerParams.AccParam acc);
        void DoOnDndServise(SetInerParams.DndParam acc);
        void DoOnLockServise(SetInerParams.LockParam acc);
        void DoOnFwdServise(SetInerParams.FwdParam acc);
        void DoFwdOnBusyServise(SetInerParams.FwdOnBusyParam acc);
        void DoOnFwdNoAnswerServise(SetInerParams.FwdNoAnswerParam acc);
        void DoFwdAllServise(SetInerParams.FwdAllParam acc);
    }
}
