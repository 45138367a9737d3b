/*
 * Command for the XMPP controller: VisitXMPPController receives the IXMPPController to act on.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    internal interface IXMPPControllerCommand : IAbstractCommand
    {
        void VisitXMPPController(IXMPPController controller);
    }
}
