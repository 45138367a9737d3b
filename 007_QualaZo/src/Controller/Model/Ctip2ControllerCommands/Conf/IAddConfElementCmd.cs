/*
 * Conference add command; its ConfAddParam has a setter, so it can be assigned after construction.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IAddConfElementCmd
    {
        ConfAddParam Param { get; set; }
    }
}
