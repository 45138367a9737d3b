using QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication;
using System;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Log
{
    /// <summary>
    /// Sending command to Controller to ask for the application type of the terminal.
    /// </summary>
    internal class GetAllowedAppCmd : Ctip2AsynCmd, IGetTermTypeCmd
    {
        public event EventHandler<DataEventMultiArgs<GetAllowedAppCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<GetAllowedAppCmd>> OnTimeOut;

        public GetAllowedAppCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        /// <summary>
        /// Visit Ctip2 Controller and give him command to ask for the application type
        /// </summary>
        /// <param name="controller"></param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            GetAppTypeParam param = new GetAppTypeParam()
            {
                CId = CId.Value
            };

            // The parameter carries only the command's CId, so the reply can be matched back to
            // this command.
            controller.PerformLogCmd(param);
            // Marks the command as sent; DoOnExecute reports this flag once the facade has
            // visited.
            isDone = true;
        }

        /// <summary>
        /// Pass the result to the OnResult event
        /// </summary>
        /// <param name="result"></param>
        protected override void DoOnResult(ICmdResult result)
        {
            // Copying the handler is not done here, so subscribers should not detach from another
            // thread while a result is being raised.
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<GetAllowedAppCmd, ICmdResult>(this, result));
            }
        }

        /// <summary>
        /// Command execution
        /// </summary>
        /// <returns></returns>
        protected override bool DoOnExecute()
        {
            // The facade calls back into DoOnVisitCtip2Controller, which sets isDone, so the
            // return value reflects whether the visit happened.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        /// <summary>
        /// On Timeout fire custom event TimeOut
        /// </summary>
        protected override void DoOnTimeOut()
        {
            // Raised instead of OnResult when no reply arrives in time; listeners must handle both
            // events.
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<GetAllowedAppCmd>(this));
            }
        }
    }
}
