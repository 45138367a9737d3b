/*
 * Unsubscribes caller-supplied handlers from a state assembler controller's route-state events.
 * The handler properties are set first; Execute then resets the done flag and passes this command
 * to the facade, and VisitStateAssemblerController removes each non-null handler from its matching
 * event and sets done.
 */
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Runtime.CompilerServices;

namespace QualaZo.Controller.Model.StateAssemblerControllerCommands
{
    class RemoveOwnRouteStateObserver : BaseStateAssemblerCmd
    {
        public RemoveOwnRouteStateObserver(IStateAssemblerControllerElement cFacade): base(cFacade){}

        public EventHandler<DataEventArgs<IRouteState>> OwnHandler { get; set; }
        public EventHandler<DataEventArgs<IRoute>> LineHandler { get; set; }
        public EventHandler<DataEventArgs<IRouteState>> HoldedHandler { get; set; }
        public EventHandler<DataEventArgs<IRouteState>> EndCallHandler { get; set; }

        /// <summary>
        /// Null handlers are skipped, so only events with a handler set are touched, and done
        /// becomes true if any of the four handlers was non-null.
        /// </summary>
        public override void VisitStateAssemblerController(IStateAssemblerController controller)
        {
            if (OwnHandler != null)
            {
                controller.OnOwnRouteStateEvent -= OwnHandler;
                done = true;
            }
            if (LineHandler != null)
            {
                controller.OnLineRouteStateEvent -= LineHandler;
                done = true;
            }
            if (HoldedHandler != null)
            {
                controller.OnHoldedRouteStateEvent -= HoldedHandler;
                done = true;
            }
            if (EndCallHandler != null)
            {
                controller.OnEndCallStateEvent -= EndCallHandler;
                done = true;
            }
        }

        public override bool Execute()
        {
            // The reset keeps a reused command from reporting success from an earlier run; done
            // stays false if no visit sets it.
            done = false;
            facade.ServeStateAssemblerController(this);
            return done;
        }
    }
}
