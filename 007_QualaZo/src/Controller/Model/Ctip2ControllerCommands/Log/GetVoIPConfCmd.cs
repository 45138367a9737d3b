/*
 * Asks the controller for the VoIP configuration and reports the answer or a timeout through
 * events. DoOnExecute hands the command to cFacade.ServeCtip2Controller. When that leads to
 * DoOnVisitCtip2Controller, a GetVoIPConfParam tagged with this command's CId is sent through
 * PerformLogCmd and isDone is set. The outcome arrives later through DoOnResult or DoOnTimeOut,
 * which pass it on to OnResult or OnTimeOut subscribers.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Log
{
    /// <summary>
    /// Request for the VoIP settings answered by a result or a timeout.
    /// </summary>
    interface IGetVoIPConfCmd : ICtip2AsynCmd
    {
    }

    class GetVoIPConfCmd : Ctip2AsynCmd, IGetVoIPConfCmd
    {
        #region Constructors

        public GetVoIPConfCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        #endregion Constructors

        #region Event handling

        public event EventHandler<DataEventMultiArgs<GetVoIPConfCmd, ICmdResult>> OnResult;

        /****************************************************************************/

        public event EventHandler<DataEventArgs<GetVoIPConfCmd>> OnTimeOut;

        #endregion Event handling

        #region Specific Ctip2AsynCmd methods

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // The CId lets the reply be matched to this request; CId must hold a value here, since
            // Value is read directly.
            GetVoIPConfParam param = new GetVoIPConfParam()
            {
                CId = this.CId.Value
            };

            controller.PerformLogCmd(param);

            // This flag is the only thing DoOnExecute reports, so it must be set after the request
            // is sent.
            isDone = true;
        }

        #endregion Specific Ctip2AsynCmd methods

        #region Specific CtipAsynCmd methods

        protected override void DoOnResult(ICmdResult result)
        {
            // With no subscribers the event is null, and calling it would throw.
            if (this.OnResult != null)
                this.OnResult(this, new DataEventMultiArgs<GetVoIPConfCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (this.OnTimeOut != null)
                this.OnTimeOut(this, new DataEventArgs<GetVoIPConfCmd>(this));
        }

        protected override bool DoOnExecute()
        {
            this.cFacade.ServeCtip2Controller(this);
            // This is true only if serving the controller reached DoOnVisitCtip2Controller during
            // this call.
            return this.isDone;
        }

        #endregion Specific CtipAsynCmd methods
    }
}
