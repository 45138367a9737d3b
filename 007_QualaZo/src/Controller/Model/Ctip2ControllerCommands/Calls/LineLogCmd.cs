using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Command used to perform call log request
    /// </summary>
    class LineLogCmd : Ctip2AsynCmd, ILineLogCmd
    {
        #region Events

        /// <summary>
        /// Response event
        /// </summary>
        public event EventHandler<DataEventMultiArgs<LineLogCmd, ICmdResult>> OnResult;

        /// <summary>
        /// Time out event
        /// </summary>
        public event EventHandler<DataEventArgs<LineLogCmd>> OnTimeOut;

        /// <summary>
        /// Register info answer event
        /// </summary>
        public event EventHandler<DataEventArgs<ILineLogInfo>> OnRegisterInfoAnswer;

        #endregion

        #region ILineLogCmd Members

        /// <summary>
        /// Line log parameters
        /// </summary>
        public QualaZo.Model.Communication.Protocols.Ctip2.Params.LineLoginParam Param { get; set; }

        /// <summary>
        /// User object for additional info of the request
        /// </summary>
        public new object UserObject { get; set; }

        #endregion
        public ICtip2Controller controller;
        ///<summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">container</param>
        /// <param name="cidController">cid controller</param>
        public LineLogCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            OnResult = null;
            OnRegisterInfoAnswer = null;
        }

        #region Ctip2AsynCmd Members

        /// <summary>
        /// Command processing method
        /// </summary>
        /// <param name="controller">container</param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // With no Param nothing is sent and isDone stays unchanged, so DoOnExecute reports
            // whatever isDone held before.
            if (Param != null)
            {
                ((QualaZo.Model.Communication.Protocols.Ctip2.Params.LineLoginParam)Param).CId = CId.Value;
                // The session identifier is copied onto the parameters before sending, so the
                // request carries this command's CId. Reading CId.Value throws if CId holds no
                // value.
                this.controller = controller;
                // The controller is kept in a field so the answer handler can unsubscribe from the
                // same instance it subscribed to.
                controller.OnRegisterLineAnswer += controller_OnRegisterInfoAnswer;
                controller.PerformLogCmd(Param);
                isDone = true;
            }
        }

        /// <summary>
        /// Forwards the controller's answer with this command as sender. Only the payload is passed
        /// on, not the controller's sender.
        /// </summary>
        void controller_OnRegisterInfoAnswer(object sender, DataEventArgs<ILineLogInfo> e)
        {
            if (OnRegisterInfoAnswer != null)
            {
                OnRegisterInfoAnswer(this, new DataEventArgs<ILineLogInfo>(e.Data));
                // Unsubscribing after the first forwarded answer makes this command relay only one
                // registration answer. This happens only when a listener is attached, so with no
                // listener the handler stays on the controller.
                controller.OnRegisterLineAnswer -= controller_OnRegisterInfoAnswer;
            }
        }

        /// <summary>
        /// Command behaviour for responses
        /// </summary>
        /// <param name="result"></param>
        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                // The command is passed both as sender and inside the arguments, together with the
                // exchange's reply.
                OnResult(this, new DataEventMultiArgs<LineLogCmd, ICmdResult>(this, result));
            }
        }

        /// <summary>
        /// Command execution behaviour (container facade)
        /// </summary>
        /// <returns>command status</returns>
        protected override bool DoOnExecute()
        {
            // The facade is expected to call back DoOnVisitCtip2Controller before this returns,
            // which is what sets isDone.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        /// <summary>
        /// Time out behaviour
        /// </summary>
        protected override void DoOnTimeOut()
        {
            //Raise time out event
            if (OnTimeOut != null)
            {
                // Listeners receive this command so they can tell which request timed out.
                OnTimeOut(this, new DataEventArgs<LineLogCmd>(this));
            }
        }

        #endregion
    }
}
