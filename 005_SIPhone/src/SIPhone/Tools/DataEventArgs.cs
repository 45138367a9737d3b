using System;

namespace SIPhone.Tools
{
    /// <summary>
    /// Event arguments carrying one value, such as the CallElement of an incoming call.
    /// </summary>
    public class DataEventArgs<T> : EventArgs
    {
        public DataEventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
