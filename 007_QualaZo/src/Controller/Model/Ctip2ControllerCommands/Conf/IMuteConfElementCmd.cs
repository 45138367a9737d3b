/*
 * Conference mute command exposing a read-write ConfMuteParam and no CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IMuteConfElementCmd
    {
        ConfMuteParam Param { get; set; }
    }

}
