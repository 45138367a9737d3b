/*
 * Asynchronous Ctip2 command that asks the controller to register for SMS. A default parameter
 * object exists from construction, and a visit from a logged-in controller copies the command's
 * CId into it and sends it. Results and timeouts are passed on through the OnResult and OnTimeOut
 * events, whose handler lists are updated with lock-free compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class SMSRegisterReqCmd : Ctip2AsynCmd, ISMSRegisterReqCmd {
        #region Fields

        /// <summary>
        /// Typed with the interface rather than the class, so subscribers receive an
        /// ISMSRegisterReqCmd.
        /// </summary>
        private EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<ISMSRegisterReqCmd>> onTimeOut;
        #endregion

        #region Properties

        private QualaZo.Model.Communication.Protocols.Ctip2.Params.SMSRegisterReqParam paramValue;
        public QualaZo.Model.Communication.Protocols.Ctip2.Params.SMSRegisterReqParam Param {
            get { return paramValue; }
            set { paramValue = value; }
        }

        #endregion

        public SMSRegisterReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true) {
            // Gives Param a default instance so callers can fill its fields without creating one;
            // setting it to null later stops sending.
            this.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.SMSRegisterReqParam();
        }

        #region Events

        public event EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> OnResult {
            add {
                EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> oldHandler;
                EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> curentHandler;

                // Reads the current list, builds a combined copy and publishes it only if the
                // field still holds what was read; a concurrent change causes a retry.
                oldHandler = this.onResult;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>>)Delegate.Combine(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onResult, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
            remove {
                EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> oldHandler;
                EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> curentHandler;

                // Mirror of add, using Delegate.Remove in the same retry loop.
                oldHandler = this.onResult;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>>)Delegate.Remove(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onResult, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
        }

        public event EventHandler<DataEventArgs<ISMSRegisterReqCmd>> OnTimeOut {
            add {
                EventHandler<DataEventArgs<ISMSRegisterReqCmd>> oldHandler;
                EventHandler<DataEventArgs<ISMSRegisterReqCmd>> curentHandler;

                // Same compare-and-swap loop for the timeout handlers.
                oldHandler = this.onTimeOut;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventArgs<ISMSRegisterReqCmd>> newHandler = (EventHandler<DataEventArgs<ISMSRegisterReqCmd>>)Delegate.Combine(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onTimeOut, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
            remove {
                EventHandler<DataEventArgs<ISMSRegisterReqCmd>> oldHandler;
                EventHandler<DataEventArgs<ISMSRegisterReqCmd>> curentHandler;

                oldHandler = this.onTimeOut;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventArgs<ISMSRegisterReqCmd>> newHandler = (EventHandler<DataEventArgs<ISMSRegisterReqCmd>>)Delegate.Remove(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onTimeOut, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
        }


        #endregion

        #region Ctip2AsynCmd Members

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller) {
            // Both conditions are required: if the controller is not logged in, nothing is sent
            // and isDone is left unchanged, so Execute reports the earlier value.
            if (this.Param != null && controller.IsLogedIn) {

                // The CId is copied in on each visit, overwriting any value the caller set.
                this.Param.CId = this.CId.Value;
                controller.PerformSMSRegisterReqCmd(this.Param);
                isDone = true;
            }
        }

        protected override void DoOnResult(QualaZo.Model.ModelApi.Communication.ICmdResult result) {
            if (onResult != null) {
                // The sender and the payload are both this command, and the result is the second
                // value.
                onResult(this, new DataEventMultiArgs<ISMSRegisterReqCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute() {
            // Returns true only when the facade visits this command synchronously and the send
            // above happens.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        protected override void DoOnTimeOut() {
            if (onTimeOut != null) {
                onTimeOut(this, new DataEventArgs<ISMSRegisterReqCmd>(this));
            }
        }


        #endregion
    }
}
