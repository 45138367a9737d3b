/*
 * Attaches caller-supplied handlers to the state assembler controller's route state events when
 * the facade serves this command. Each of the four handler properties is optional, and only the
 * ones that are not null are subscribed.
 */
namespace QualaZo.Controller.Model.StateAssemblerControllerCommands
{
    using QualaZo.Model.ModelApi.CallsState;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
    using QualaZo.QualaZo_II.Tools;
    using System;

    internal class AddOwnRouteStateObserver : BaseStateAssemblerCmd
    {
        public AddOwnRouteStateObserver(IStateAssemblerControllerElement cFacade) : base(cFacade)
        {
        }

        public override bool Execute()
        {
            // Reset first so the result reflects only this run's subscriptions.
            this.done = false;
            this.facade.ServeStateAssemblerController(this);
            return this.done;
        }

        public override void VisitStateAssemblerController(IStateAssemblerController controller)
        {
            // done becomes true if any handler was attached. With only LineHandler set, one
            // subscription is made and Execute returns true; with none set, it returns false.
            if (this.OwnHandler != null)
            {
                // Subscriptions use +=, so running the command twice with the same handler
                // subscribes it twice.
                controller.OnOwnRouteStateEvent += this.OwnHandler;
                this.done = true;
            }
            if (this.LineHandler != null)
            {
                controller.OnLineRouteStateEvent += this.LineHandler;
                this.done = true;
            }
            if (this.HoldedHandler != null)
            {
                controller.OnHoldedRouteStateEvent += this.HoldedHandler;
                this.done = true;
            }
            if (this.EndCallHandler != null)
            {
                controller.OnEndCallStateEvent += this.EndCallHandler;
                this.done = true;
            }
        }

        public EventHandler<DataEventArgs<IRouteState>> EndCallHandler { get; set; }

        public EventHandler<DataEventArgs<IRouteState>> HoldedHandler { get; set; }

        public EventHandler<DataEventArgs<IRoute>> LineHandler { get; set; }

        public EventHandler<DataEventArgs<IRouteState>> OwnHandler { get; set; }
    }
}
