using System;
using log4net;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Reserve request for a call. Param must be set before Execute; with no Param nothing is sent
    /// and Execute returns false.
    /// </summary>
    class ReserveReqCmd : Ctip2AsynCmd, IReserveReqCmd, ICallCRCmd
    {
        #region Attributes
        private EventHandler<DataEventMultiArgs<ReserveReqCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<ReserveReqCmd>> onTimeOut;
        private ReserveReqParam param;

        #endregion

        #region Constructors
        public ReserveReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }
        #endregion

        #region Ctip2Cmd abstract method implementation

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (this.Param != null)
            {
                // The command id is written into the caller's Param object, overwriting any id it
                // carried.
                this.Param.CId = CId.Value;
                // Sent through the same controller call as ParkCmd.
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
            // Results with no subscribers are dropped.
            if (onResult != null) onResult(this, new DataEventMultiArgs<ReserveReqCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null) onTimeOut(this, new DataEventArgs<ReserveReqCmd>(this));
        }

        protected override Boolean DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            // True only means the request was handed to the controller, not that the reservation
            // succeeded.
            return isDone;
        }
        #endregion

        #region IReserveReqCmd Members

        public ReserveReqParam Param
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


        #region IReserveReqCmd Members

        /// <summary>
        /// Explicit accessors over private delegates, so the raise sites read the fields directly.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<ReserveReqCmd, ICmdResult>> OnResult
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

        public event EventHandler<DataEventArgs<ReserveReqCmd>> OnTimeOut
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
        /// This command carries no call reference of its own, so an empty string is returned.
        /// </summary>
        public String GetCR()
        {
            return String.Empty;
        }

        #endregion
    }
}
