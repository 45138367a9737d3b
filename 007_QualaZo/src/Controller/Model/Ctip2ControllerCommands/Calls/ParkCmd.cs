using System;
using log4net;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Park command for a call. Param must be set before Execute; with no Param nothing is sent and
    /// Execute returns false.
    /// </summary>
    class ParkCmd : Ctip2AsynCmd, IParkCmd, ICallCRCmd
    {
        #region Attributes
        private EventHandler<DataEventMultiArgs<ParkCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<ParkCmd>> onTimeOut;
        private ParkParam param;

        #endregion

        #region Constructors
        public ParkCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }
        #endregion

        #region Ctip2Cmd abstract method implementation

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (this.Param != null)
            {
                // The command id is written into the caller's Param object, so a Param reused for
                // another command is overwritten.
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
            // Results with no subscribers are dropped.
            if (onResult != null) onResult(this, new DataEventMultiArgs<ParkCmd, ICmdResult>(this, result));
        }

        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null) onTimeOut(this, new DataEventArgs<ParkCmd>(this));
        }

        protected override Boolean DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }
        #endregion

        #region IParkCmd Members

        public ParkParam Param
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


        #region IParkCmd Members

        /// <summary>
        /// Explicit accessors over private delegates, so the raise sites read the fields directly.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<ParkCmd, ICmdResult>> OnResult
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

        public event EventHandler<DataEventArgs<ParkCmd>> OnTimeOut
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
        /// Call reference of the parked call, or an empty string when Param is unset.
        /// </summary>
        public String GetCR()
        {
            return param != null ? param.CR : String.Empty;
        }

        #endregion
    }
}
