/*
 * Exception for the CTIP protocol layer that carries only a message and can be created only inside
 * this assembly.
 */
using System;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP
{
    class InvalidExtNoException : ApplicationException
    {
        #region Constructors

        internal InvalidExtNoException(string message)
            : base(message)
        {
        }

        #endregion
    }
}
