using System;
using System.Threading;
using System.Windows.Forms;
using log4net;
using System.Reflection;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.Error;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
    /// <summary>
    /// Raised when a CTIP command gets no answer within its timeout.
    /// </summary>
    delegate void TimeoutElapsed();
    
    /// <summary>
    /// This class is responsible for managing general working of the command flow and 
    /// work with TimeOut monitor
    /// <remarks>
    /// From instance of this class user (handler) should register event collection.
    /// </remarks>
    /// </summary>
    internal abstract class CmdGeneral : IDisposable {

        #region Protected field

        /// <summary>
        /// Reference to protocol for external devices
        /// </summary>
        protected internal ICTIProtocol iCTIP;
        /// <summary>
        /// Reference to top class for access to curent situation.
        /// </summary>
        protected internal ITelephoneCTIPHandler iTelephoneCTIP;
        #endregion

        #region Event

        private event TimeoutElapsed OnTimeout;

        /// <summary>
        /// Curent implementation of Timeout notifier
        /// </summary>
        private TimeoutTimer timeoutTimer;

        #endregion



        #region Fields

        /// <summary>
        /// Pointer for result informer collection.
        /// </summary>
        protected EventHandler<DataEventArgs<ICmdResult>> OnResult;

        #endregion

        bool processing;
        bool hardError;

        #region Protected properties
        protected bool Processing {
            get { return processing; }
            set { processing = value; }
        }

        #endregion

        private bool disposed = false;

        #region Consturctor - Destructor

        protected CmdGeneral( ICTIProtocol iCTIProtocol, ITelephoneCTIPHandler handler ) {
            if (iCTIProtocol != null && handler != null) {
                OnTimeout += handler.DoOnCTIPTimeout;
                // Timeout is 30000 ms, so a command without an answer blocks Run for 30 seconds at
                // most.
                timeoutTimer = new TimeoutTimer(30000);
                timeoutTimer.OnTimeoutElapsed += DoOnTimeout;
                Processing = false;
                hardError = false;
                iCTIP = iCTIProtocol;
                iTelephoneCTIP = handler;

            } else {
                // Both protocol and handler are required; without them neither answers nor
                // timeouts could be reported.
                throw new ArgumentNullException();
            }
        }

        ~CmdGeneral() {
            CleanUp(false);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Dispose

        public virtual void Dispose() {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protocol handlers and the timer are released only on explicit Dispose; from the
        /// finalizer only DoCleanUp runs, with disposing false.
        /// </summary>
        private void CleanUp( bool disposing ) {
            if (!disposed) {
                DoCleanUp(disposing);
                if (disposing) {
                    if (iCTIP != null) {
                        iCTIP.OnERROR -= DoOnERRORHandled;
                        iCTIP.OnNA -= DoOnNAHandled;
                        iCTIP.OnOK -= DoOnOKHandled;
                    }
                    timeoutTimer.Dispose();
                    timeoutTimer = null;
                }
            }
            disposed = true;
            Processing = false;
        }

        virtual protected void DoCleanUp( bool disposing ) { }

        #endregion

        /// <summary>
        /// Links up implementation of general protocol handlers with local delegates.
        /// </summary>
        private void LinkProtocol() {
            if (iCTIP != null) {
                iCTIP.OnOK -= DoOnOKHandled;
                iCTIP.OnERROR -= DoOnERRORHandled;
                iCTIP.OnNA -= DoOnNAHandled;
                iCTIP.OnOK += DoOnOKHandled;
                iCTIP.OnERROR += DoOnERRORHandled;
                iCTIP.OnNA += DoOnNAHandled;
            }
        }

        #region handlers

        /// <summary>
        /// Answers that arrive while no command is processing are ignored, since every command
        /// instance subscribes to the same protocol events.
        /// </summary>
        virtual protected void DoOnOKHandled( string[] parameters ) {
            if (Processing) {
                DoOnOK(parameters);
                DoOnDone();
            }
        }

        virtual protected void DoOnERRORHandled( int code ) {
            if (Processing) {
                DoOnERROR(code);
                DoOnDone();
            }
        }

        virtual protected void DoOnNAHandled( int code ) {
            if (Processing) {
                DoOnNA(code);
                DoOnDone();
            }
        }
        #endregion


        /// <summary>
        /// A second Run while one is in progress does nothing. Handlers are linked on each run,
        /// replacing any earlier subscriptions.
        /// </summary>
        public void Run() {

            if (!Processing) {
                Processing = true;
                hardError = false;
                LinkProtocol();
                timeoutTimer.On();
                try {
                    DoRun();
                    WaitForAnswer();
                } finally {
                    timeoutTimer.Off();
                    Processing = false;
                }
            }
        }

        /// <summary>
        /// Polls every 50 ms and pumps the message loop so the UI and protocol callbacks keep
        /// running on this thread; it ends on an answer or a hard failure.
        /// </summary>
        private void WaitForAnswer() {

            while (Processing && !hardError) {
                Thread.Sleep(50);
                Application.DoEvents();
            }
        }

        protected abstract void DoRun();

        protected abstract void DoOnOK( string[] parameters );

        protected abstract void DoOnNA( int code );

        protected void DoOnERROR( int code ) {
            iTelephoneCTIP.DoOnError(this, new DataEventArgs<ModelApi.Communication.Error.IError>(new CmdError("Error: " + code)));
        }

        protected void DoOnResult( object sender, DataEventArgs<ICmdResult> arg ) {
            if (OnResult != null) {
                OnResult(sender, arg);
            }
        }

        /// <summary>
        /// Called when Ack for received command described by instance of this class is receioved.
        /// </summary>
        protected void DoOnDone() {
            Processing = false;
        }

        internal void MarkFailed() {
            hardError = true;

        }

        /// <summary>
        /// The timer is stopped first so it cannot fire again; marking failure ends the wait loop
        /// before the handler is told.
        /// </summary>
        private void DoOnTimeout() {
            timeoutTimer.Off();
            MarkFailed();
            if (OnTimeout != null) {
                OnTimeout();
            }
        }
    }
}
