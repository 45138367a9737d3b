/*
 * Entry point through which the database controller accepts a DatabaseCmd from the
 * DatabaseControllerCommands namespace. It is the counterpart to the ServeDatabaseController
 * member that IDatabaseController inherits.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Controller.Model.DatabaseControllerCommands;

using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    interface IDatabaseControllerElement
    {
        void ServeDatabaseController(DatabaseCmd command);
    }
}
