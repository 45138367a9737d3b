/*
 * Asynchronous Ctip2 command that retrieves a call. When the controller visits it, it either sends
 * its parameter through the controller's call command or, with VOIP enabled, dials a SIP URI and
 * completes at once. Results and timeouts from the base flow are raised as OnResult and OnTimeOut
 * events, whose handler lists are updated without locks.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class RetrieveReqCmd : Ctip2AsynCmd, IRetrieveReqCmd, ICallCRCmd {
        #region Fields

        private EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<RetrieveReqCmd>> onTimeOut;

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before execution; with Param null, a visit sends nothing and isDone is not
        /// set here.
        /// </summary>
        IParam param;
        public IParam Param {
            get { return param; }
            set { param = value; }
        }

        #endregion

        public RetrieveReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true) {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller) {
            if (this.Param != null) {
                if (!QualaZo.Properties.GalroliaSettings.Default.IsUsingVOIP) {
                    // Copies this command's CId into the parameter before it is sent.
                    this.Param.CId = this.CId.Value;
                    controller.PerformCallCmd(this.Param);
                }
                else {
                    // In VOIP mode only a RetrieveREQParam is handled; any other Param type sends
                    // nothing.
                    if (this.Param is RetrieveREQParam) {
                        // Example: a CR of "12" gives the URI "sip:*connect12@" followed by the
                        // configured connection address, and the CR is also passed as the second
                        // argument.
                        controller.GetCommandFactory().SIPFactory.MakeCall("sip:*connect" + (this.Param as RetrieveREQParam).CR + "@" + QualaZo.Properties.GalroliaSettings.Default.ConnIpAddressString, (this.Param as RetrieveREQParam).CR);
                        // No protocol reply is awaited here: right after MakeCall the command
                        // reports a null result, leaves the queue and frees its CId.
                        this.Result(null);
                        this.RemoveFromQueue();
                        this.ReleaseCId();
                    }
                }
                // Reached for any non-null Param, in both branches.
                isDone = true;
            }
        }

        protected override void DoOnResult(QualaZo.Model.ModelApi.Communication.ICmdResult result) {
            if (onResult != null) {
                onResult(this, new DataEventMultiArgs<RetrieveReqCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut() {
            if (onTimeOut != null) {
                onTimeOut(this, new DataEventArgs<RetrieveReqCmd>(this));
            }
        }

        protected override bool DoOnExecute() {
            // isDone is only updated if the facade visits this command synchronously within this
            // call; otherwise the earlier value is returned.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        #region ICallCRCmd Members
        /// <summary>
        /// empty method for compatibility reasons
        /// </summary>
        /// <returns></returns>
        public string GetCR() {
            // Callers get an empty string, never the CR held in Param.
            return string.Empty;
        }

        #endregion

        #region ICtip2Command Members

        public event EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> OnResult {
            add {
                EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> oldHandler;
                EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> curentHandler;

                // Lock-free add: combine the new handler with the current list and swap it in only
                // if no other thread changed the field meanwhile; otherwise retry with the newer
                // list.
                oldHandler = this.onResult;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>>)Delegate.Combine(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onResult, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
            remove {
                EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> oldHandler;
                EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> curentHandler;

                // Same retry loop as add, using Delegate.Remove.
                oldHandler = this.onResult;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<RetrieveReqCmd, ICmdResult>>)Delegate.Remove(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onResult, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
        }

        public event EventHandler<DataEventArgs<RetrieveReqCmd>> OnTimeOut {
            add {
                EventHandler<DataEventArgs<RetrieveReqCmd>> oldHandler;
                EventHandler<DataEventArgs<RetrieveReqCmd>> curentHandler;

                // Same compare-and-swap pattern as OnResult.
                oldHandler = this.onTimeOut;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventArgs<RetrieveReqCmd>> newHandler = (EventHandler<DataEventArgs<RetrieveReqCmd>>)Delegate.Combine(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onTimeOut, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
            remove {
                EventHandler<DataEventArgs<RetrieveReqCmd>> oldHandler;
                EventHandler<DataEventArgs<RetrieveReqCmd>> curentHandler;

                oldHandler = this.onTimeOut;
                do {
                    curentHandler = oldHandler;
                    EventHandler<DataEventArgs<RetrieveReqCmd>> newHandler = (EventHandler<DataEventArgs<RetrieveReqCmd>>)Delegate.Remove(curentHandler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref onTimeOut, newHandler, curentHandler);
                } while (oldHandler != curentHandler);
            }
        }

        #endregion
    }
}
