/*
 * Queues an operation on a dispatcher at Background priority with a null argument and returns
 * without waiting.
 */
using System.Windows.Threading;

namespace QualaZo.QualaZo_II.Tools
{
    internal static class AddToDispatcherQueue
    {
        public static void Operation( Dispatcher dispatcher, DispatcherOperationCallback operation ) {
            dispatcher.BeginInvoke(DispatcherPriority.Background, operation, null);
        }
    }
}
