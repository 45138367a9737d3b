/*
 * Builds edit commands bound to one facade, which is captured once at construction and passed to
 * every command it creates.
 */
using System;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.ViewController.Commands.PeldavexLinesConfigControllerCommands
{
    class PeldavexLinesConfigEditControllerCommandFactory
    {
        IPeldavexConfigLineEditControllerElement facade;

        public PeldavexLinesConfigEditControllerCommandFactory(IPeldavexConfigLineEditControllerElement facade)
        {
            // A null facade is rejected here, so each command built later gets a non-null facade.
            if (facade != null)
            {
                this.facade = facade;
            }
            else
                throw new ArgumentNullException();
        }

        public PeldavexLinesConfigEditCmd GetPeldavexLinesConfigEditCmd()
        {
            return new PeldavexLinesConfigEditCmd(facade);
        }

    }
}
