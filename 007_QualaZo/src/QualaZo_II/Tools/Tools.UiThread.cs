using System;
using System.Windows;
using System.Windows.Threading;

namespace QualaZo.QualaZo_II.Tools
{
    public static class Tools
    {
        /// <summary>
        /// Queues the action on the application's UI thread and returns at once.
        /// </summary>
        public static void EnqueueUiActionAsync(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action, DispatcherPriority.Normal);
        }
    }
}
