/*
 * Builds CTI controller commands around one facade; each GetShowFreeCidCmd call returns a new
 * command that shares it.
 */
namespace QualaZo.Controller.Model.CTIControllerCommands
{
    public class CTIControllerCommandsFactory
    {
        private ICTIControllerElement facade = null;

        internal CTIControllerCommandsFactory(ICTIControllerElement cFacade) {
            // A null argument leaves the field null.
            if (cFacade != null) {
                facade = cFacade;
            }
        }

        internal ShowFreeCidCmd GetShowFreeCidCmd() {
            return new ShowFreeCidCmd(facade);
        }
    }
}
