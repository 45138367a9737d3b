using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using System;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// Logout is sent without expecting an answer, so the base class is told to release the command
    /// id on its own.
    /// </summary>
    class LogoutCmd : Ctip2AsynCmd
    {
        #region Events

        /// <summary>
        /// Event triggered after receiving response from server ( before timeout). Allows to read parameters from response
        /// </summary>
        public event EventHandler<DataEventMultiArgs<LogoutCmd, ICmdResult>> OnResult;
        /// <summary>
        /// Event triggered after timeout period acts
        /// </summary>
        public event EventHandler<DataEventArgs<LogoutCmd>> OnTimeOut;

        #endregion

        #region Ctor

        public LogoutCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true) //true - auto unregistering is needed because logout command does not expects any response
        {

        }

        #endregion

        #region Implemented abstract members of Ctip2AsynCmd

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Done is set as soon as the request is handed over; no server reply is awaited here.
            controller.PerformLogCmd(GetParams());
            isDone = true;
        }

        /// <summary>
        /// Raised only when a reply arrives before the timeout; with no subscribers the result is
        /// dropped.
        /// </summary>
        protected override void DoOnResult(ICmdResult result)
        {
            if(OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<LogoutCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        /// <summary>
        /// Raised when the wait ends without a reply; callers tell the two outcomes apart by which
        /// event fires.
        /// </summary>
        protected override void DoOnTimeOut()
        {
            if(OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<LogoutCmd>(this));
            }
        }

        #endregion

        #region Auxilary methods

        /// <summary>
        /// CId must already hold a value when this runs; reading Value on an empty id throws
        /// InvalidOperationException.
        /// </summary>
        private LogoutParam GetParams()
        {
            return new LogoutParam()
            {
               CId = CId.Value //set id of command
            };
        }

        #endregion
    }
}
