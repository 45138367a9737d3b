/*
 * Wraps a send-digit request as an asynchronous command. DoOnExecute hands the command to the
 * facade's ServeCtip2Controller. When a controller is passed to DoOnVisitCtip2Controller, it
 * stamps the command's CId onto Param and sends Param with PerformCallCmd. Replies and timeouts
 * come back through the DoOnResult and DoOnTimeOut overrides, which raise the OnResult and
 * OnTimeOut events. Param must be assigned before execution; if it is null, nothing is sent.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal class SendDigitCmd : Ctip2AsynCmd, ISendDigitCmd, ICallCRCmd
    {
        #region ctor
        public SendDigitCmd(ICtip2ControllerTimeoutElement cFacade,
            ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }
        #endregion
        #region override
        /// <summary>
        /// CId.Value is copied into Param right before sending. isDone becomes true only on this
        /// path, and DoOnExecute reports that flag.
        /// </summary>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                Param.CId = CId.Value;
                controller.PerformCallCmd(Param);
                isDone = true;
            }
        }
        protected override void DoOnResult(ICmdResult result)
        {
            if (onResult != null)
            {
                onResult(this, new DataEventMultiArgs<SendDigitCmd, ICmdResult>(this, result));
            }
        }
        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null)
            {
                onTimeOut(this, new DataEventArgs<SendDigitCmd>(this));
            }
        }
        /// <summary>
        /// Returns isDone, which stays false unless a visit from the facade has sent a non-null
        /// Param.
        /// </summary>
        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        #endregion
        #region private

        /// <summary>
        /// Backing delegates for the events below; they are changed only through the
        /// compare-exchange loops in the accessors.
        /// </summary>
        private EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<SendDigitCmd>> onTimeOut;

        #endregion
        #region Ctip2DigitParamCmd Members

        private SendDigitParam param;
        public SendDigitParam Param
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
        #region ICtip2CallResultCmd Members

        /// <summary>
        /// Lock-free subscribe: take a snapshot of the delegate, combine in the new handler, and
        /// store the result only if the field still holds the snapshot. If another thread changed
        /// the field meanwhile, the loop retries, so no concurrent subscription is lost.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>> OnResult
        {
            add
            {
                EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>> temp;
                do
                {
                    temp = onResult;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>>>(
                    ref onResult, (EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>>)Delegate.Combine(temp, value), temp) != temp);               
            }
            // Same loop as add, but using Delegate.Remove; removing a handler that was never added
            // leaves the field as it was.
            remove
            {
                EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>> temp;
                do
                {
                    temp = onResult;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>>>(
                    ref onResult, (EventHandler<DataEventMultiArgs<SendDigitCmd, ICmdResult>>)Delegate.Remove(temp, value), temp) != temp);
            }
        }

        /// <summary>
        /// Same compare-exchange pattern for the timeout event.
        /// </summary>
        public event EventHandler<DataEventArgs<SendDigitCmd>> OnTimeOut
        {
            add
            {
                EventHandler<DataEventArgs<SendDigitCmd>> temp;
                do
                {
                    temp = onTimeOut;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<SendDigitCmd>>>(
                    ref onTimeOut, (EventHandler<DataEventArgs<SendDigitCmd>>)Delegate.Combine(temp, value), temp) != temp);   
            }
            remove
            {
                EventHandler<DataEventArgs<SendDigitCmd>> temp;
                do
                {
                    temp = onTimeOut;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<SendDigitCmd>>>(
                    ref onTimeOut, (EventHandler<DataEventArgs<SendDigitCmd>>)Delegate.Remove(temp, value), temp) != temp);
            }
        }

        #endregion
        #region ICallCRCmd Members

        /// <summary>
        /// Always returns string.Empty.
        /// </summary>
        public string GetCR()
        {
            return string.Empty;
        }

        #endregion
    }
}
