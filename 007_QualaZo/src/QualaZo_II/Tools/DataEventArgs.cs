using System;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Event args with one value; the setter is private, so the value is fixed when the args are
    /// built. ExceptionOccur stays null unless the args carry a failure.
    /// </summary>
    public class DataEventArgs<T> : EventArgs
    {
        public T Data { get; private set; }
        public Exception ExceptionOccur { get; private set; }

        public DataEventArgs(T data)
        {
            Data = data;
        }
    }
}
