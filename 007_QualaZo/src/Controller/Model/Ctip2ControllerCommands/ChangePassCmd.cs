/*
 * Sends a password change as an asynchronous command. Executing it asks the facade for the
 * controller; a visit stamps the command's CId onto Param and calls PerformChangePassCmd.
 * Base-class results and timeouts reach subscribers through OnResult and OnTimeOut.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class ChangePassCmd : Ctip2AsynCmd, IChangePassCmd
    {
        public ChangePassCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            // Param starts as an empty object so callers can fill its fields directly; a null
            // Param later stops the send.
            Param = new ChangePassParam();
        }

        /// <summary>
        /// Both events are typed on IChangePassCmd, so handlers receive the command through that
        /// interface.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<IChangePassCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<IChangePassCmd>> OnTimeOut;

        public ChangePassParam Param { get; set; }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // A controller that is not logged in gets no request, and isDone is not set here, so
            // DoOnExecute then returns whatever isDone already held.
            if (Param != null && controller.IsLogedIn)
            {
                Param.CId = CId.Value;
                controller.PerformChangePassCmd(Param);
                isDone = true;
            }
        }
        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
                OnResult(this, new DataEventMultiArgs<IChangePassCmd, ICmdResult>(this, result));
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
                OnTimeOut(this, new DataEventArgs<IChangePassCmd>(this));
        }

    }

}
