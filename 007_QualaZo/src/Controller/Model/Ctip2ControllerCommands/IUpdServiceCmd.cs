/*
 * Delegate type for handlers that receive an IService wrapped in DataEventArgs.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    public delegate void ServicesPipe(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<IService> e);
}
