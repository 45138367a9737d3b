/*
 * Command run against the phone database controller: VisitPhoneCTIDatabaseController receives the
 * IDatabaseControllerPhone it acts on.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Controller.Model.PhoneCTI;

namespace QualaZo.Controller.Model.DatabaseControllerCommands
{
    internal interface DatabaseCmd : IAbstractCommand
    {
        void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller);
    }
   
}
