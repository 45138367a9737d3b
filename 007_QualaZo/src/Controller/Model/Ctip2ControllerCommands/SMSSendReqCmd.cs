/*
 * Sends an SMS request asynchronously. The constructor creates an empty parameter object.
 * DoOnExecute hands the command to the controller facade, which calls DoOnVisitCtip2Controller
 * with a controller. That step stamps a fresh SMS id and the command's CId onto Param and passes
 * it to PerformSMSSendReqCmd. Results and timeouts from the base class are re-raised through this
 * class's own typed events. All instances draw ids from one static counter.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    internal class SMSSendReqCmd : Ctip2AsynCmd, ISMSSendReqCmd
    {
        #region Events
        /// <summary>
        /// The new modifier hides the base event, so DoOnResult raises only handlers attached
        /// through this type.
        /// </summary>
        public new event EventHandler<DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>> OnResult;

        public new event EventHandler<DataEventArgs<ISMSSendReqCmd>> OnTimeOut;
        #endregion

        #region Constructor

        public SMSSendReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            Param = new SMSSendReqParam();
        }

        #endregion

        #region Overrides from AbstractCommand		
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                Param.SMSId = GenerateSmsId();
                Param.CId = CId.Value;

                controller.PerformSMSSendReqCmd(Param);

                // This is only set when Param is non-null, so a null Param makes DoOnExecute
                // report the command as not done.
                isDone = true;
            }
        }
        #endregion

        #region Overrides from Ctip2AsynCmd

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // Returns whatever the visit left in isDone once the facade returns.
            return isDone;
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<ISMSSendReqCmd>(this));
            }
        }
        #endregion

        #region Singleton
        private static int messageIndex = 0;

        /// <summary>
        /// Fixed once per process, so every id from one run shares the same first eight hex digits.
        /// </summary>
        private static DateTime startupTime = DateTime.Now;
        #endregion

        public SMSSendReqParam Param
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a 16-digit hex id: startupTime as returned by GetUnixEpoch and cast to int, then
        /// the counter before incrementing. For example, 255 and counter 10 give
        /// "000000FF0000000A".
        /// </summary>
        public static string GenerateSmsId()
        {
            string result = "";
            result = string.Format("{0:X8}{1:X8}", (int)startupTime.GetUnixEpoch(), messageIndex++);
            return result;
        }
    }
}
