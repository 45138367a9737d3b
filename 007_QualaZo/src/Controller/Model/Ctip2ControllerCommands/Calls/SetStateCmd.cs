/*
 * Sends a set-state request as an asynchronous command. Executing it asks the facade to serve the
 * controller, and a visit stamps the command's CId onto Param and calls SetStatus. Results and
 * timeouts reported by the base class go out to subscribers through OnResult and OnTimeOut.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class SetStateCmd : Ctip2AsynCmd, ISetStateCmd
    {
        public SetStateCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)         
        {
            
        }

        public event EventHandler<DataEventMultiArgs<SetStateCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<SetStateCmd>> OnTimeOut;

        public SetStateParam Param { get; set; }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a Param nothing is sent and isDone is not set here.
            if (Param != null)
            {
                // CId.Value is read at visit time, so CId must be set before the controller
                // visits.
                Param.CId = CId.Value;
                controller.SetStatus(Param);
                isDone = true;
            }
        }
        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
                OnResult(this, new DataEventMultiArgs<SetStateCmd, ICmdResult>(this, result));
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // The result is isDone as left after ServeCtip2Controller returns, so only a visit
            // made during that call can mark the command done.
            return isDone;
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
                OnTimeOut(this, new DataEventArgs<SetStateCmd>(this));
        }
    }
}
