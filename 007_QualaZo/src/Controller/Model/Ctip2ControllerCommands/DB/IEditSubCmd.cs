/*
 * Sub edit command in the DB group, exposing a get-only DBEditParam.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.DB
{
    internal interface IEditSubCmd
    {
        DBEditParam Param { get; }
    }
}
