using System;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// Exchange command whose outcome arrives later. The controller calls Result once the answer is
    /// matched.
    /// </summary>
    interface ICtip2AsynCmd : ICtip2Cmd
    {
        void Result(ICmdResult result);
        /// <summary>
        /// Null until an id is assigned. The id matches a later answer to this command.
        /// </summary>
        UInt16? CId { get; }
    }

    /// <summary>
    /// Asynchronous exchange command that reports a missing answer by a timeout.
    /// </summary>
    interface ICtip2ControllerTimeoutCmd : ICtip2AsynCmd
    {
    }
}
