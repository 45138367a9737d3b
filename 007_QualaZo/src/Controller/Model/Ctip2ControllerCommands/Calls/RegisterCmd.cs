using System;



using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Register command does protoco messages exchange for sip address registration purposes.
    /// Command is being executed asynchronously.
    /// </summary>
    internal class RegisterCmd : Ctip2AsynCmd, IRegisterCmd
    {

        #region event singleton definitions
        /// <summary>
        /// Raised with the command itself and the result, so one handler can tell which register
        /// request finished.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<RegisterCmd, ICmdResult>> OnResult;
        /// <summary>
        /// Triggered on command time out.
        /// </summary>
        public event EventHandler<DataEventArgs<RegisterCmd>> OnTimeOut;

        /// <summary>
        /// A asynchronous interface for getRegisterInfo command.
        /// </summary>
        public event EventHandler<DataEventArgs<IRegisterInfo>> OnRegisterInfoAnswer;
        #endregion

        #region public properties
        /// <summary>
        /// Input parameter.
        /// </summary>
        public RegisterParam Param { get; set; }

        /// <summary>
        /// Caller's data carried with the command to its answer.
        /// </summary>
        public object UserObject { get; set; }
        public object UserObject2 { get; set; }
        public SeldaRix.Data.PeldavexLine PeldavexLine { get; set; }
        #endregion

        #region public constructors
        /// <summary>
        /// Register command constructor.
        /// </summary>
        public RegisterCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }
        #endregion


        #region overriden base methods


        /// <summary>
        /// Register command does protoco messages exchange for sip address registration purposes.
        /// </summary>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // With no Param nothing is sent and isDone stays false, so DoOnExecute reports the
            // cycle as not finished.
            if (Param != null)
            {
                // Stamps the request with this command's id before it is sent to the exchange.
                Param.CId = this.CId.Value;
                controller.PerformCallCmd(Param);
                // The answer handler is attached only after the request is handed to the
                // controller, and only when a Param was present.
                controller.OnRegisterInfoAnswer += controller_OnRegisterInfoAnswer;
                this.isDone = true;
            }
        }

        /// <summary>
        /// Relays the controller's register info answer to this command's own subscribers, passing
        /// the same data on.
        /// </summary>
        private void controller_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
        {
            if (OnRegisterInfoAnswer != null)
            {
                OnRegisterInfoAnswer(this, new DataEventArgs<IRegisterInfo>(e.Data));
                // Clearing the event makes the relay one-shot: after the first answer, later
                // answers reach no subscriber of this command.
                OnRegisterInfoAnswer = null;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<RegisterCmd, ICmdResult>(this, result));
            }
        }
        /// <summary>
        /// Runs executions cycle.
        /// </summary>
        /// 
        /// <returns>Execution end flag (end of executions cycle).</returns>
        protected override bool DoOnExecute()
        {
            // The facade decides whether the controller visits this command; isDone is read only
            // after that call returns.
            cFacade.ServeCtip2Controller(this);
            return this.isDone;
        }
        /// <summary>
        /// Triggers OnTimeOut event on command time out.
        /// </summary>
        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<RegisterCmd>(this));
            }
        }

        #endregion
    }
}
