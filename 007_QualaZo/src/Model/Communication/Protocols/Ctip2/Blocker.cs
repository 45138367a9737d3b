/*
 *  Handling of Blocking and Unblocking Communication
 */

using System;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.QualaZo_II.log4net;
using System.Threading;
using System.Windows.Forms;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using System.Linq;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Single shared helper that calls a stored command and, when asked, holds the calling thread
    /// in a message-pumping loop until Break, a timeout or an error ends the wait.
    /// </summary>
    internal class Blocker : IDisposable
    {
        /// <summary>
        /// Period handed to every TimeoutTimer this class creates.
        /// </summary>
        private const uint TIMEOUT_PERIOD = 20000u;
        /// <summary>
        /// Cleared after every Run that gets past its guard, and on a timeout only the last
        /// subscribed handler is called.
        /// </summary>
        public event EventHandler<DataEventArgs<IError>> OnError;
        private static Blocker blocker;
        private bool processing;
        private bool hasError;

        /// <summary>
        /// Lazily creates the shared instance; Dispose clears the field, so the next call builds a
        /// new one with a new timer.
        /// </summary>
        public static Blocker Get()
        {
            if (blocker == null)
                blocker = new Blocker();
            return blocker;
        }
        public void Wait()
        {
            wait();
        }

        /// <summary>
        /// The command is stored only as a Delegate and called through reflection, so nothing
        /// checks the parameters passed to Run against its signature.
        /// </summary>
        public void ExecuteOnRun<T1, T2>(Execute<T1, T2> method)
        {
            delegatee = method;
        }

        private bool disposed = false;
        private Delegate delegatee = null;
        private TimeoutTimer timeoutTimer = null;

        private Blocker()
        {
            InitTimer();
        }

        /// <summary>
        /// Passes false so the finalizer leaves the managed timer alone.
        /// </summary>
        ~Blocker()
        {
            CleanUp(false);
        }

        private void InitTimer()
        {
            timeoutTimer = new TimeoutTimer(TIMEOUT_PERIOD);
            timeoutTimer.OnTimeoutElapsed += DoOnTimeoutElapsed;
        }

        public void Dispose()
        {
            CleanUp(true);
            blocker = null;
            GC.SuppressFinalize(this);
        }

        private void CleanUp(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Processing = false;
                    if (timeoutTimer != null)
                    {
                        timeoutTimer.Off();
                        timeoutTimer.Dispose();
                        timeoutTimer = null;
                    }
                }
            }
            disposed = true;
        }

        /// <summary>
        /// After a timeout HasError stays true and Run does nothing; Reset is the member here that
        /// clears it so commands can run again.
        /// </summary>
        public void Reset()
        {
            Processing = false;
            HasError = false;
        }

        public bool Processing
        {
            get { return processing; }
            private set { processing = value; }
        }

        public void Run(object[] executedMParams, bool waitForBreak)
        {
            try
            {
                // While a command is running, or after a timeout without Reset, Run returns
                // without invoking anything and keeps the stored delegate.
                if (!Processing && !HasError)
                {
                    Processing = true;
                    HasError = false;

                    // CleanUp nulls the timer, so it is rebuilt here before use.
                    if (timeoutTimer == null)
                    {
                        InitTimer();
                    }

                    delegatee.Method.Invoke(delegatee.Target, executedMParams);
                    // Without waitForBreak the call returns straight after the invoke; with it,
                    // the timer restarts and wait loops until Break or the timeout.
                    if (waitForBreak)
                    {
                        timeoutTimer.Restart();
                        wait();
                        // The timer can be null here if Dispose ran during the wait, since
                        // DoEvents lets other events run.
                        if (timeoutTimer != null)
                        {
                            timeoutTimer.Off();
                        }
                    }
                    // Reached after a timeout too; HasError stays set, so only Reset lets later
                    // commands through.
                    OnError = null;
                    delegatee = null;
                    Processing = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the invoked command arrive wrapped by reflection and are logged;
                // Processing is cleared so later commands can run.
                CLogger.WriteLog(ELogLevel.ERROR, "Blocker.Run: " + ex.Message);
                Processing = false;
            }
        }

        public void Break()
        {
            Processing = false;
        }

        private bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                hasError = value;
            }
        }

        /// <summary>
        /// Polls every 50 ms and calls Application.DoEvents, so other queued messages, including
        /// any that lead to Break, are handled while the caller is held.
        /// </summary>
        public void wait()
        {
            while (Processing && !HasError)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Invokes just the last OnError handler through reflection, then sets HasError, which ends
        /// any wait loop.
        /// </summary>
        private void DoOnTimeoutElapsed()
        {
            timeoutTimer.Off();
            if (OnError != null)
            {
                Delegate lastDelegate = OnError.GetInvocationList().Last();
                lastDelegate.Method.Invoke(lastDelegate.Target, new object[] { this, new DataEventArgs<IError>(new TimeoutError("Timeout")) });
            }
            HasError = true;
        }
    }
}
