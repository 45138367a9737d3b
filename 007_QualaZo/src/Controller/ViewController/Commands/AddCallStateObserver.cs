/*
 * Execute passes the command to the facade's ServeDisplayWindowController, which calls back
 * VisitDisplayWindowController with the controller. The visit attaches StateChangeHandler and sets
 * done, and Execute returns that flag.
 */
using System;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Subscribes StateChangeHandler to the display window controller's call state changes.
    /// </summary>
    internal class AddCallStateObserver : AppCommand
    {
        /// <summary>
        /// Whatever delegate this field holds when the visit runs is the one attached, so assign it
        /// before Execute.
        /// </summary>
        public EventHandler<DataEventMultiArgs<CallState, IRouteState>> StateChangeHandler;

        internal AddCallStateObserver(IAppContentFacade fcd)
            : base(fcd) { }

        public override bool Execute()
        {
            facade.ServeDisplayWindowController(this);
            return done;
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            // A null controller attaches nothing and leaves done as it was.
            if (controller != null)
            {
                controller.OnCallStateChangeEvent += StateChangeHandler;
                done = true;
            }
        }
    }
}
