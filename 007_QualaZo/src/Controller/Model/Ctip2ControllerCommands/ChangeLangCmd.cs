/*
 * Asynchronous command that sends a PerformChangeLangCmd request to the protocol controller.
 * DoOnExecute passes the command to the facade's ServeCtip2Controller. During the visit, if the
 * controller is logged in and Param is set, the CId is copied into Param and the request is sent.
 * Replies and timeouts arrive through the DoOnResult and DoOnTimeOut overrides, which forward them
 * to OnResult and OnTimeOut subscribers typed by the IChangeLangCmd interface.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    internal class ChangeLangCmd: Ctip2AsynCmd, IChangeLangCmd
    {
        #region private
        /// <summary>
        /// Backing delegates, updated only by the compare-exchange loops in the event accessors.
        /// </summary>
        private EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<IChangeLangCmd>> onTimeOut;
        #endregion
        #region ctor
        public ChangeLangCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            // A default ChangeLangParam is created here, so Param is non-null unless a caller
            // later sets it to null.
            Param = new ChangeLangParam();
        }
        #endregion
        #region IChangeLangCmd Members

        /// <summary>
        /// Subscribing reads the current delegate, combines in the handler, and writes back only if
        /// no other thread replaced the field meanwhile; a lost race simply loops again.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>> OnResult
        {
            add
            {
                EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>> temp;
                do
                {
                    temp = onResult;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>>>(
                    ref onResult, (EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>>)Delegate.Combine(temp, value), temp) != temp);
            }
            // Removal uses the same retry loop with Delegate.Remove.
            remove
            {
                EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>> temp;
                do
                {
                    temp = onResult;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>>>(
                    ref onResult, (EventHandler<DataEventMultiArgs<IChangeLangCmd, ICmdResult>>)Delegate.Remove(temp, value), temp) != temp);
            }
        }

        /// <summary>
        /// Timeout subscriptions follow the same lock-free pattern.
        /// </summary>
        public event EventHandler<DataEventArgs<IChangeLangCmd>> OnTimeOut
        {
            add
            {
                EventHandler<DataEventArgs<IChangeLangCmd>> temp;
                do
                {
                    temp = onTimeOut;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IChangeLangCmd>>>(
                    ref onTimeOut, (EventHandler<DataEventArgs<IChangeLangCmd>>)Delegate.Combine(temp, value), temp) != temp);
            }
            remove
            {
                EventHandler<DataEventArgs<IChangeLangCmd>> temp;
                do
                {
                    temp = onTimeOut;
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IChangeLangCmd>>>(
                    ref onTimeOut, (EventHandler<DataEventArgs<IChangeLangCmd>>)Delegate.Remove(temp, value), temp) != temp);
            }
        }

        private ChangeLangParam param;
        public ChangeLangParam Param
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
        #region override
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Both conditions must hold. When the controller is not logged in, nothing is sent and
            // isDone stays false, which DoOnExecute then returns.
            if (Param != null && controller.IsLogedIn)
            {
                Param.CId = CId.Value;
                controller.PerformChangeLangCmd(Param);
                isDone = true;
            }
        }
        /// <summary>
        /// The event passes the command as IChangeLangCmd, so handlers see only the interface.
        /// </summary>
        protected override void DoOnResult(ICmdResult result)
        {
            if (onResult != null)
            {
                onResult(this, new DataEventMultiArgs<IChangeLangCmd, ICmdResult>(this, result));
            }
        }
        /// <summary>
        /// The return value reflects isDone, which is set only by a successful visit in
        /// DoOnVisitCtip2Controller.
        /// </summary>
        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null)
            {
                onTimeOut(this, new DataEventArgs<IChangeLangCmd>(this));
            }
        }
        #endregion
    }
}
