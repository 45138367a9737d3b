/*
 * Command contract whose visit method receives the client info controller as its argument.
 */
using SeldaRix.Data;
using QualaZo.Controller.Commands;
using log4net;

namespace QualaZo.Controller.Model.ClientInfoControllerCommands
{
    interface IClientInfoCmd : IAbstractCommand
    {
        void VisitClientInfoController(IClientInfoController controller);
    }
}
