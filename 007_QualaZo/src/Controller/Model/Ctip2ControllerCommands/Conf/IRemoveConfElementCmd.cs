/*
 * Conference remove command exposing a read-write ConfRemoveParam and no CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IRemoveConfElementCmd
    {
        ConfRemoveParam Param { get; set; }
    }
}
