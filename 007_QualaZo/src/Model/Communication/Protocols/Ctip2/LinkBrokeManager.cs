/*
 * Watches a link for silence. Each EventArrived call restarts a timer built from the
 * KeepAliveTimeout setting. If the timer elapses before the next event arrives, the timer is
 * switched off and OnLinkBroke is raised. Dispose switches the timer off and releases it.
 */
using System;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Properties;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class LinkBrokeManager : IDisposable
    {
        public LinkBrokeManager()
        {
            timeoutTimer = new TimeoutTimer(GalroliaSettings.Default.KeepAliveTimeout);
            timeoutTimer.OnTimeoutElapsed += DoOnTimeoutElapsed;
            // The timer starts switched off, so the countdown only begins with the first
            // EventArrived.
            timeoutTimer.Off();
        }

        ~LinkBrokeManager()
        {
            // The finalizer passes false, so the managed timer is not touched on this path.
            CleanUp(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this); //Instructs the garbage collector not to call the object's Finalize method.
        }

        #endregion

        private void CleanUp(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (timeoutTimer != null)
                    {
                        Off();
                        timeoutTimer.Dispose();
                        timeoutTimer = null;
                    }
                }
            }
            // This is set even on the finalizer path, so a later Dispose call does nothing more.
            disposed = true;
        }

        public void Off()
        {
            timeoutTimer.Off();
        }

        /// <summary>
        /// Every time an event arrives we must restart the timer
        /// </summary>
        public void EventArrived()
        {
            timeoutTimer.Restart();
        }

        public event EventHandler OnLinkBroke;

        private void DoOnTimeoutElapsed()
        {
            // The timer is switched off before raising, so one silence raises OnLinkBroke once
            // until EventArrived restarts it.
            timeoutTimer.Off();
            if (OnLinkBroke != null)
                OnLinkBroke(this, new EventArgs());
        }

        private bool disposed = false;
        private TimeoutTimer timeoutTimer = null;
    }
}
