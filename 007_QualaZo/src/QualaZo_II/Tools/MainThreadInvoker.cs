using System;
using System.Collections.Generic;
using System.Windows;
using QualaZo.QualaZo_II.Tools;
using System.Xml.Serialization;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Invokes an event on main thread. Invokes variable event so this class can support any EventHandler given the constructor would be made.
    /// </summary>
    public class MainThreadInvoker<T>
        : UIElement
        where T : EventArgs, ICloneable
    {
        private delegate void DelegateCallback();

        /// <summary>
        /// When msg is received. Is called on main tread.
        /// </summary>
        public event EventHandler<T> MsgReceived = null;

        /// <summary>
        /// Msg Queue
        /// </summary>
        private Queue<T> queue = new Queue<T>();

        /// <summary>
        /// On/off switch for queue
        /// </summary>
        private bool workerOn = false;

        /// <summary>
        /// Holds thread delegate callback.
        /// </summary>
        private DelegateCallback interThreadDelegate;

        internal MainThreadInvoker() : base()
        {
            // The delegate is created once and reused for every dispatcher post.
            interThreadDelegate = new DelegateCallback(HandleMsgFunc);
        }

        /// <summary>
        /// Starts background operation to invoke event on main thread.
        /// </summary>
        /// <param name="param"></param>
        internal void HandleMsg(T param)
        {
            lock (queue)
            {
                // The argument is cloned before queueing, so later changes by the caller do not
                // reach the handler running on the UI thread.
                queue.Enqueue((T)param.Clone());
            }

            _HandleMsg();
        }

        private void _HandleMsg()
        {
            // Each message posts one dispatcher call; a call that finds the queue already drained
            // by an earlier one simply does nothing.
            Dispatcher.BeginInvoke(interThreadDelegate, System.Windows.Threading.DispatcherPriority.Normal, new object[0]);
        }

        /// <summary>
        /// Funcion to be invoked on main thread.
        /// </summary>
        private void HandleMsgFunc()
        {
            // With no subscriber, messages stay queued until a later call runs with a handler
            // attached.
            if (MsgReceived != null)
            {
                T param = default(T);
                bool hasMsgs = false;

                lock (queue)
                {
                    hasMsgs = queue.Count > 0;
                }

                // Guards against re-entry when a handler pumps the dispatcher; the outer loop then
                // picks up messages queued meanwhile.
                if (!workerOn)
                {
                    workerOn = true;

                    while (hasMsgs)
                    {
                        lock (queue)
                        {
                            try
                            {
                                param = queue.Dequeue();
                            }
                            catch { }
                        }

                        // Handler exceptions are swallowed so one failing handler does not stop
                        // the remaining messages from being delivered.
                        try
                        {
                            if (MsgReceived != null)
                            {
                                MsgReceived(this, param);
                            }
                        }
                        catch (Exception)
                        {

                        }
                        lock (queue)
                        {
                            hasMsgs = queue.Count > 0;
                        }
                    }

                    workerOn = false;
                }
            }
        
        }

        public void Dispose()
        {
        }
    }
}
