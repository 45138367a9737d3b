/*
 * Keeps InactivityItem observers, offers Start and Stop, and raises OnReactivated.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    interface IInactivityMonitor
    {
        void AddObserver(InactivityItem observer);
        void RemoveObserver(InactivityItem observer);
        void Start();
        void Stop();
        event EventHandler OnReactivated;
    }
}
