/*
 * Asks the Ctip2 controller for services. Execute sends the command through the facade, and the
 * visit copies the command's CId into Param and calls GetServices. The answer or a timeout comes
 * back later as OnResult or OnTimeOut.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;


namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class GetServiceCmd : Ctip2AsynCmd, IGetServiceCmd
    {
        public event EventHandler<DataEventMultiArgs<GetServiceCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<GetServiceCmd>> OnTimeOut;

        public GetServiceCmd( ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController):base(cFacade,cidController,true) {
        }

        private GetServiceParam param;
        public GetServiceParam Param
        {
            get { return param; }
            set { param = value; }
        }

        /// <summary>
        /// Opaque caller data that the command only stores; result handlers can read it from the
        /// command passed in the event args.
        /// </summary>
        private object chest;

        public object Chest
        {
            get { return chest; }
            set { chest = value; }
        }


        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without Param nothing is sent and isDone stays false, so Execute reports failure;
            // CId.Value throws if no CId was assigned.
            if (param != null)
            {
                param.CId = CId.Value;
                controller.GetServices(param);
                this.isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                this.OnResult(this, new DataEventMultiArgs<GetServiceCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return this.isDone;
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null) {
                this.OnTimeOut( this, new DataEventArgs< GetServiceCmd>(this));
            }
        }
    }
}
