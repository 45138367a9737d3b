/*
 * Sends a service settings request to the Ctip2 controller when the facade serves this command,
 * stamping the parameters with this command's CId. Outcomes go to OnResult and OnTimeOut
 * subscribers, and each handler receives this command as both sender and event data.
 */
namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.QualaZo_II.Tools;
    using System;

    internal class SetServiceCmd : Ctip2AsynCmd, ISetServiceCmd
    {
        public event EventHandler<DataEventMultiArgs<SetServiceCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<SetServiceCmd>> OnTimeOut;

        public SetServiceCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (this.OnResult != null)
            {
                this.OnResult(this, new DataEventMultiArgs<SetServiceCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (this.OnTimeOut != null)
            {
                this.OnTimeOut(this, new DataEventArgs<SetServiceCmd>(this));
            }
        }

        /// <summary>
        /// With Param null nothing is sent and isDone keeps its previous value, so Execute returns
        /// that value.
        /// </summary>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (this.Param != null)
            {
                // CId is read through Value, so it must hold a value by the time the controller
                // visits.
                this.Param.CId = base.CId.Value;
                controller.SetServices(this.Param);
                this.isDone = true;
            }
        }

        protected override bool DoOnExecute()
        {
            this.cFacade.ServeCtip2Controller(this);
            return this.isDone;
        }

        public SetServiceParam Param { get; set; }
    }
}
