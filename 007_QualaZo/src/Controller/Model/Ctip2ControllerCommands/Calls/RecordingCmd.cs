/*
 * Sends a recording request to the CTIP2 controller as a call command and reports its outcome
 * through events. Param starts null here and must be assigned before Execute. The visit copies the
 * command's CId into it, passes it to PerformCallCmd and sets isDone. Execute returns isDone right
 * after serving the facade, so it is true only if that visit ran during the call.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class RecordingCmd : Ctip2AsynCmd, IRecordingCmd, ICallCRCmd
    {
        private RecordingParam param;

        public RecordingCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) :
            base(cFacade, cidController, true)
        {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // When Param is null the controller is never called, and Execute returns whatever
            // isDone already held.
            if (Param != null)
            {
                Param.CId = CId.Value;
                controller.PerformCallCmd(Param);
                isDone = true;
            }
        }

        #region IRecordingCmd Members

        public RecordingParam Param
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

        /// <summary>
        /// Handlers receive the concrete RecordingCmd together with the result, not an interface
        /// type.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<RecordingCmd, ICmdResult>> OnResult;

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult!=null)
            OnResult(this, new DataEventMultiArgs<RecordingCmd, ICmdResult>(this,result));
        }

        public event EventHandler<DataEventArgs<RecordingCmd>> OnTimeOut;

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut!=null)
            OnTimeOut(this, new DataEventArgs<RecordingCmd>(this));
        }

        #endregion

        #region ICallCRCmd Members

        /// <summary>
        /// As an ICallCRCmd this always returns an empty string.
        /// </summary>
        public string GetCR()
        {
            return string.Empty;
        }

        #endregion

        protected override Boolean DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }

    }
}
