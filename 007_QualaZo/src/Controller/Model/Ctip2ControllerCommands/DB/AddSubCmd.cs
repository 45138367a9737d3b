using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;



using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.DB
{
    /// <summary>
    /// Add subscriber command sends a database add request.
    /// Command is being executed asynchronously.
    /// </summary>
    internal class AddSubCmd : Ctip2AsynCmd, IAddSubCmd
    {
        #region event singleton definitions
        /// <summary>
        /// Triggered on command result.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<IAddSubCmd, ICmdResult>> OnResult;

        /// <summary>
        /// Triggered on command time out.
        /// </summary>
        public event EventHandler<DataEventArgs<IAddSubCmd>> OnTimeOut;

        #endregion

        #region public properties
        /// <summary>
        /// Input parameter.
        /// </summary>
        public DBAddParam Param { get; set; }
        #endregion

        #region public constructors
        /// <summary>
        /// Add subscriber command constructor.
        /// </summary>
        public AddSubCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            // Param is created up front, so callers fill in its fields instead of assigning a new
            // object. A null check still guards the send, in case Param is set to null later.
            Param = new DBAddParam();
        }
        #endregion


        #region overriden base methods


        /// <summary>
        /// Sends the database add request.
        /// </summary>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                // Stamps the request with this command's id before the database request is sent.
                Param.CId = this.CId.Value;
                // Goes through the database path of the controller, not the call path used by the
                // call commands.
                controller.PerformDBCmd(Param);
                this.isDone = true;
            }
        }


        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                // The sender is passed as IAddSubCmd, so handlers see the interface rather than
                // the concrete class.
                OnResult(this, new DataEventMultiArgs<IAddSubCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<IAddSubCmd>(this));
            }
        }

        /// <summary>
        /// Runs executions cycle.
        /// </summary>
        /// 
        /// <returns>Execution end flag (end of executions cycle).</returns>
        protected override bool DoOnExecute()
        {
            // isDone is set only inside the visit, so false here means the facade did not serve
            // the controller or Param was null.
            cFacade.ServeCtip2Controller(this);
            return this.isDone;
        }
        #endregion
    }
}
