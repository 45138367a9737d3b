/*
 * Sends an un-reserve request over the Ctip2 controller as an asynchronous command and reports the
 * outcome through its own events. Execute asks the facade to serve the controller with this
 * command. The visit then stamps the command's CId into Param and hands it to PerformCallCmd. The
 * overridden DoOnResult and DoOnTimeOut re-raise the reply or the timeout as OnResult and
 * OnTimeOut, with this command attached so subscribers know which request they concern.
 */
using System;
using log4net;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class UnReserveReqCmd : Ctip2AsynCmd, IUnReserveReqCmd, ICallCRCmd
    {
        #region Attributes
        private EventHandler<DataEventMultiArgs<UnReserveReqCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<UnReserveReqCmd>> onTimeOut;
        private UnReserveReqParam param;

        #endregion

        #region Constructors
        public UnReserveReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }
        #endregion

        #region Ctip2Cmd abstract method implementation

        /// <summary>
        /// Param has no default here, so it must be set before execution. When it is null nothing
        /// is sent and isDone keeps whatever value it had before.
        /// </summary>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (this.Param != null)
            {
                // The CId is copied into the parameter on each visit, just before sending, so the
                // outgoing request carries this command's identifier.
                this.Param.CId = CId.Value;
                controller.PerformCallCmd(Param);

                isDone = true;
            }
        }

        /// <summary>
        /// manage answer of the command
        /// </summary>
        /// <param name="result"></param>
        protected override void DoOnResult(ICmdResult result)
        {
            if (onResult != null) onResult(this, new DataEventMultiArgs<UnReserveReqCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null) onTimeOut(this, new DataEventArgs<UnReserveReqCmd>(this));
        }

        /// <summary>
        /// isDone is read as soon as ServeCtip2Controller returns, so the result is true only if
        /// the visit has already run and sent the request by then.
        /// </summary>
        protected override Boolean DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }
        #endregion

        #region IUnReserveReqCmd Members

        public UnReserveReqParam Param
        {
            get
            {
                return param;
            }
            set
            {
                param = value;
            }
        }

        #endregion


        #region IUnReserveReqCmd Members

        public event EventHandler<DataEventMultiArgs<UnReserveReqCmd, ICmdResult>> OnResult
        {
            add
            {
                onResult += value;
            }
            remove
            {
                onResult -= value;
            }
        }

        public event EventHandler<DataEventArgs<UnReserveReqCmd>> OnTimeOut
        {
            add
            {
                onTimeOut += value;
            }
            remove
            {
                onTimeOut -= value;
            }
        }

        #endregion

        #region ICallCRCmd Members

        /// <summary>
        /// This command carries no CR value and answers ICallCRCmd with an empty string.
        /// </summary>
        public String GetCR()
        {
            return String.Empty;
        }

        #endregion
    }
}
