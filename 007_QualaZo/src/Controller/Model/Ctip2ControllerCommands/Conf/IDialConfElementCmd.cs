/*
 * Conference dial command with a read-write ConfDialParam and no CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IDialConfElementCmd
    {
        ConfDialParam Param { get; set; }
    }
}
