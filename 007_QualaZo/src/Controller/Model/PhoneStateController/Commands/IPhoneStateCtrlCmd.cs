/*
 * Command for the phone state controller, handed to it through ServePhoneStateController.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    internal interface IPhoneStateCtrlCmd : IAbstractCommand
    {
        void VisitPhoneStateController(IPhoneStateController controller);
    }
}
