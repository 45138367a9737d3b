/*
 * Call-related events with no request method here: routes, hook-off phases, register info, line
 * lists and record events.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data.History;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolCallEvents
    {
        event EventHandler<DataEventArgs<IRoute>> OnRouteData;
        /// <summary>
        /// The payload is a nullable EHookOff, so a handler must allow for a missing phase.
        /// </summary>
        event EventHandler<DataEventArgs<EHookOff?>> OnHookOff;
        event EventHandler<DataEventArgs<IRegisterInfo>> OnRegisterInfoAnswer;
        event EventHandler<DataEventArgs<ILineList>> OnGetLineListReqAns;
        event EventHandler<DataEventArgs<RecordEVResult>> OnRecordEvent;
    }
}
