/*
 * Wraps one string as EventArgs data, fixed once constructed because the setter is private.
 */
using System;

namespace QualaZo.Model.Connections.TCPIP
{
    public class InterThreadstringParam : EventArgs, ICloneable
    {
        private string data;
        public string Data { get { return data; } private set { data = value; } }

        public InterThreadstringParam(string msg)
        {
            Data = msg;
        }

        #region ICloneable Members

        public object Clone()
        {
            // Only the string reference is copied; strings are immutable, so both instances always
            // keep equal Data.
            return new InterThreadstringParam(Data);
        }

        #endregion
    }
}
