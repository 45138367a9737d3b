/*
 * Asks the Ctip2 controller to stop observing services when the facade serves this command, using
 * the parameters in Param tagged with this command's CId. Results and timeouts reach subscribers
 * through OnResult and OnTimeOut, which are raised only when at least one handler is attached.
 */
namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.QualaZo_II.Tools;
    using System;

    internal class UnregisterServiceCmd : Ctip2AsynCmd, IUnregisterServiceCmd
    {
        public event EventHandler<DataEventMultiArgs<UnregisterServiceCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<UnregisterServiceCmd>> OnTimeOut;

        public UnregisterServiceCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (this.OnResult != null)
            {
                this.OnResult(this, new DataEventMultiArgs<UnregisterServiceCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (this.OnTimeOut != null)
            {
                this.OnTimeOut(this, new DataEventArgs<UnregisterServiceCmd>(this));
            }
        }

        /// <summary>
        /// A null Param skips the request and leaves isDone unchanged, so Execute reports whatever
        /// value it already held.
        /// </summary>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (this.Param != null)
            {
                // The command's own CId goes into the parameters so the request is tied to this
                // command.
                this.Param.CId = base.CId.Value;
                controller.StopServicesObservation(this.Param);
                this.isDone = true;
            }
        }

        protected override bool DoOnExecute()
        {
            this.cFacade.ServeCtip2Controller(this);
            return this.isDone;
        }

        public UnregisterParam Param { get; set; }
    }
}
