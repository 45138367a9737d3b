using QualaZo.Model.ModelApi.Communication;
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Class for ctip2 command
    /// </summary>
    internal class RingFwdCmd : Ctip2AsynCmd, IRingFwdCmd, ICallCRCmd
    {
        /// <summary>
        /// Rised after getting response from proxy
        /// </summary>
        public event EventHandler<DataEventMultiArgs<RingFwdCmd, ICmdResult>> OnResult;
        /// <summary>
        /// Rised after execeeding response waiting time
        /// </summary>
        public event EventHandler<DataEventArgs<RingFwdCmd>> OnTimeOut;
        /// <summary>
        /// Ctip2 Parameters
        /// </summary>
        public RingFwdParam Param { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">Execution services</param>
        /// <param name="cidController">identificator controller</param>
        public RingFwdCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without Param nothing is sent and isDone stays as it was, so Execute reports
            // whatever isDone held before.
            if (Param != null)
            {
                // The command id is copied into the parameters just before sending, so the reply
                // can be matched to this command; any CId set earlier by a caller is overwritten.
                Param.CId = CId.Value;
                controller.PerformCallCmd(Param);
                // Done means the request was handed to the controller, not that the exchange
                // accepted the forward; that outcome comes later through OnResult or OnTimeOut.
                isDone = true;
            }
        }
        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this,
                    new DataEventMultiArgs<RingFwdCmd, ICmdResult>(this, result));
            }
        }
        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<RingFwdCmd>(this));
            }
        }
        /// <inheritdoc cref="Ctip2AsynCmd"/>
        protected override bool DoOnExecute()
        {
            // The facade is expected to call back into DoOnVisitCtip2Controller synchronously,
            // otherwise isDone is read before it is set.
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }

        /// <inheritdoc cref="ICallCRCmd"/>
        public string GetCR()
        {
            // Param is assumed non-null here; a missing CR is returned as an empty string.
            return this.Param.CR ?? string.Empty;
        }
    }
}
