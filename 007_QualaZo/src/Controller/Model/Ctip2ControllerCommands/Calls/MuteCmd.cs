/*
 * Sends a mute request asynchronously through the Ctip2 controller. The overrides fill in the
 * Ctip2AsynCmd base. DoOnExecute asks the inherited cFacade to serve the controller and returns
 * isDone. The visit stamps the command's CId onto Param and performs it as a call command.
 * DoOnResult and DoOnTimeOut republish the outcome on this command's OnResult and OnTimeOut
 * events.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;


using QualaZo.QualaZo_II.Tools;
namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal class MuteCmd : Ctip2AsynCmd, IMuteCmd
    {

        #region event singleton definitions
        /// <summary>
        /// The event arguments carry both this command and the result, so a handler can tell which
        /// mute request answered.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<MuteCmd, ICmdResult>> OnResult;
        /// <summary>
        /// Triggered on command time out.
        /// </summary>
        public event EventHandler<DataEventArgs<MuteCmd>> OnTimeOut;
        #endregion

        #region public properties
        /// <summary>
        /// Input parameter.
        /// </summary>
        public MuteParam Param { get; set; }
        #endregion

        #region overriden base methods
        /// <summary>
        /// Both arguments go straight to the base class. DoOnExecute later uses the facade through
        /// the inherited cFacade.
        /// </summary>
        public MuteCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {

        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // With Param null, no request is sent and isDone is not set here.
            if (Param != null)
            {
                // The command's id is copied onto the parameter before sending, so the request
                // carries this command's CId.
                Param.CId = this.CId.Value;
                controller.PerformCallCmd(Param);
                this.isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            // The null check means a result with no subscribers is silently dropped.
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<MuteCmd, ICmdResult>(this,result));
            }
        }


        protected override void DoOnTimeOut()
        {
            // A timeout with no subscribers is likewise dropped. Subscribers receive only the
            // command, not a result.
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<MuteCmd>(this));
            }
        }


        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // True only if the visit above ran with a non-null Param.
            return this.isDone;
        }
        #endregion
    }
}
