/*
 * Base for commands that send a request through the protocol and block until a reply or a timeout.
 * Run marks the command busy, starts the timer, calls the subclass's DoRun, then polls in
 * WaitForAnswer. A subclass calls DoOnResult when its reply arrives, and the timer handler sets
 * HasError instead. Processing and HasError together decide when the polling stops.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Algorithms
{
    internal abstract class Cmd2General : IDisposable
    {
        const uint TIMEOUT_PERIOD = 30000;
        protected IProtocolCtip2 ctip2Protocol = null;
        TimeoutTimer timeoutTimer = null;
        bool processing = false;
        public Cmd2General(IProtocolCtip2 protocol)
        {
            if (protocol != null)
            {
                ctip2Protocol = protocol;
                this.timeoutTimer = new TimeoutTimer(TIMEOUT_PERIOD);
                this.timeoutTimer.OnTimeoutElapsed += DoOnTimeoutElapsed;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        public bool Processing
        {
            get => this.processing;
            private set => this.processing = value;
        }
        bool hasError;
        public bool HasError
        {
            get => this.hasError;
            private set => this.hasError = value;
        }
        /// <summary>
        /// Returns at once if a run is already in progress, including a nested call made while
        /// DoEvents pumps messages. Afterwards, HasError true means the timeout ended the wait
        /// rather than a reply.
        /// </summary>
        public void Run()
        {
            if (!this.Processing)
            {
                this.Processing = true; 
                this.HasError = false;

                this.timeoutTimer.On();

                this.DoRun();

                this.WaitForAnswer();
                this.timeoutTimer.Off();
                this.Processing = false;
            }
        }
        protected abstract void DoRun();
        public void Dispose()
        {
            this.Processing = false;
            this.timeoutTimer.Off();
        }
        /// <summary>
        /// Subclasses call this when the reply arrives; clearing the flag is what lets
        /// WaitForAnswer return.
        /// </summary>
        protected void DoOnResult()
        {
            this.Processing = false;
        }
        private void WaitForAnswer()
        {
            // The loop ends on a reply (Processing set false) or on a timeout (HasError set true);
            // after a timeout Run clears Processing, so later Runs can proceed.
            while (this.Processing && !this.HasError)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
        }
        private void DoOnTimeoutElapsed()
        {
            this.timeoutTimer.Off();
            this.HasError = true;
        }
    }
}
