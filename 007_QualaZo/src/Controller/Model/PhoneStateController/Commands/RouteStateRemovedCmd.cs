/*
 * Tells the phone state controller that the route in Route has been removed. Execute passes the
 * command to the facade, which calls back VisitPhoneStateController. The controller is called only
 * when Route is set, and Execute returns true only in that case.
 */
using QualaZo.Model.ModelApi.CallsState;
using System;
using QualaZo.Controller.Model.PhoneStateController;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    internal class RouteStateRemovedCmd : IPhoneStateCtrlCmd
    {
        #region ATTRIBUTES

        private IPhoneStateControllerElement cFacade;
        bool isDone;
        private IRouteState route;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// A null facade throws ArgumentNullException.
        /// </summary>
        public RouteStateRemovedCmd(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #endregion

        #region PROPERTIES

        public IRouteState Route
        {
            get { return route; }
            set { route = value; }
        }

        #endregion

        #region METHODS

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            //We're using this routine to remove a route, we check to see if the parameter is set
            if (this.Route != null)
            {
                controller.RouteStateRemoved(this.Route);
                isDone = true;
            }//else do nothing
        }

        #endregion

        #region ICOMMAND

        public bool Execute()
        {
            // Reset before serving so each Execute reports only its own visit, not one left over
            // from an earlier run.
            isDone = false;
            cFacade.ServePhoneStateController(this);
            return isDone;
        }

        #endregion
    }
}
