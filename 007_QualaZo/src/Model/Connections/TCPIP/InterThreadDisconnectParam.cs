/*
 * Event argument with no fields; Clone returns a new empty instance, since there is no state to
 * copy.
 */
using System;

namespace QualaZo.Model.Connections.TCPIP
{
    internal class InterThreadDisconnectParam : EventArgs, ICloneable
    {
        #region ICloneable Members

        public object Clone()
        {
            InterThreadDisconnectParam retPar = new InterThreadDisconnectParam();
            return retPar;
        }

        #endregion
    }
}
