/*
 * Provides a one-shot, restartable timeout that raises OnTimeoutElapsed once for each arming. On
 * starts the pool timer with no repeat. When the timer fires, DoOnTimer hands the current arm
 * generation to timerBridge, whose MsgReceived handler BridgeDoOnTimer raises the event. A firing
 * that a later arming has overtaken no longer matches the generation and is dropped.
 */
using System;
using System.Threading;

using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP
{
    internal delegate void TimeoutElapsed();

    internal class TimeoutTimer : IDisposable
    {
        internal event TimeoutElapsed OnTimeoutElapsed;

        Timer timer = null;
        uint timeoutPeriod;
        bool actived = false;
        /// <summary>
        /// Bumped by every On. Example: a firing captures 1, then Restart makes it 2 before the
        /// bridge delivers; 1 != 2, so nothing is raised.
        /// </summary>
        volatile int armGeneration = 0;

        bool disposed = false;

        MainThreadInvoker<InterThreadTimeoutParam> timerBridge;

        internal TimeoutTimer(uint period)
        {
            timeoutPeriod = period;
            // Created disarmed (Infinite due time), so nothing fires until On.
            timer = new Timer(new TimerCallback(DoOnTimer), null, Timeout.Infinite, Timeout.Infinite);

            timerBridge = new MainThreadInvoker<InterThreadTimeoutParam>();
            timerBridge.MsgReceived += BridgeDoOnTimer;
        }

        ~TimeoutTimer()
        {
            CleanUp(false);
        }

        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the Dispose path stops and releases the timer and bridge; the finalizer path just
        /// marks disposed, which makes later callbacks do nothing.
        /// </summary>
        private void CleanUp(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (timer != null)
                    {
                        Off();
                        timer.Dispose();
                        timer = null;

                        timerBridge.Dispose();
                        timerBridge = null;
                    }
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Zero is ignored and the old period kept; a new period applies at the next On, not to a
        /// running countdown.
        /// </summary>
        internal void SetTimeout(uint timems)
        {
            if (timems != 0)
            {
                timeoutPeriod = timems;
            }
        }

        internal void On()
        {
            // While already armed this does nothing, so the deadline isn't pushed back; Restart is
            // needed for that.
            if (!actived)
            {
                // Runs asynchroniously
                armGeneration++;
                timer.Change(timeoutPeriod, Timeout.Infinite);
                actived = true;
            }
        }

        internal void Off()
        {
            if (actived)
            {
                timer.Change(Timeout.Infinite, Timeout.Infinite);
                actived = false;
            }
        }

        internal void Restart()
        {
            Off();
            On();
        }

        private void DoOnTimer(object param)
        {
            MainThreadInvoker<InterThreadTimeoutParam> bridge = timerBridge;
            if (!disposed && bridge != null)
            {
                bridge.HandleMsg(new InterThreadTimeoutParam { Generation = armGeneration });
            }
        }

        private void BridgeDoOnTimer(object sender, InterThreadTimeoutParam arg)
        {
            if (!disposed && arg.Generation == armGeneration)
            {
                // Cleared because the timer is one-shot, so the next On arms it again without an
                // Off.
                actived = false;
                if( OnTimeoutElapsed != null )
                {
                    OnTimeoutElapsed();
                }
            }
        }
    }

    #region Data Type Definitions

    internal class InterThreadTimeoutParam : EventArgs, ICloneable
    {
        internal int Generation;

        public object Clone()
        {
            return new InterThreadTimeoutParam { Generation = Generation };
        }
    }

    #endregion
}
