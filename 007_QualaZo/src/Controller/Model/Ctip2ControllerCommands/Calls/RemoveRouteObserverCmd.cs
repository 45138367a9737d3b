using QualaZo.Model.ModelApi;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Command that removes a route observer from the controller through the facade.
    /// </summary>
    class RemoveRouteObserverCmd : ICtip2Cmd, IAbstractCommand
    {
        private ICtip2ControllerElement cFacade = null;
        private bool bDone = false;

        private IRouteObserver observer;
        public IRouteObserver RouteObserver
        {
            get { return observer; }
            set { observer = value; }
        }

        public RemoveRouteObserverCmd(ICtip2ControllerElement cFacade)
        {
            if (null != cFacade)
            {
                this.cFacade = cFacade;
                this.RouteObserver = null;
            }
            else
            {
                // The facade is required; a null one fails at construction, not at Execute.
                throw new System.ArgumentNullException();
            }
        }

        /// <summary>
        /// This third of visit double dispatch.
        /// </summary>
        /// <param name="controler"></param>
        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            controler.RemoveRouteObserver(this.RouteObserver);
            // Set only after the removal call returns, so a throwing controller leaves it false.
            bDone = true;
        }

        /// <summary>
        /// This metod is implementation of command role.
        /// cFacade=> context class, this.Visit => veryuing pattern(first part of visit double dispatch).
        /// </summary>
        /// <returns>True=> metod dose what we need.</returns>
        public bool Execute()
        {
            // With no observer set the facade is never called, so Execute returns false.
            if (null != RouteObserver)
            {
                cFacade.ServeCtip2Controller(this);
            }
            // The done flag is never reset, so a second Execute on the same object still returns
            // true.
            return bDone;
        }
    }
}
