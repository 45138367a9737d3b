using System;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// What the call window's queued UI work needs: a parameterless delegate for BeginInvoke and
    /// whether the process is shutting down, when queued selection work is skipped.
    /// </summary>
    public static class UIInvokes
    {
        public delegate void Invoker();

        public static bool EnvironmentEnd
        {
            get { return Environment.HasShutdownStarted; }
        }
    }
}
