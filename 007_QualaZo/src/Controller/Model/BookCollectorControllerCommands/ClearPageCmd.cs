/*
 * Clears the book collector controller's content as a command: Execute passes the command to the
 * facade's ServeBookCollectorController, and VisitBookCollectorController calls ClearContent on
 * the controller it receives. Execute then returns the inherited done flag.
 */
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    class ClearPageCmd : BaseBookCmd
    {
        internal ClearPageCmd( IBookCollectorControllerElement cFacade ) :
            base( cFacade )
        {
            ;
        }

        public override bool Execute()
        {
            facade.ServeBookCollectorController( this );
            return done;
        }

        public override void VisitBookCollectorController( IBookCollectorController controller )
        {
            controller.ClearContent();
        }

    }
}
