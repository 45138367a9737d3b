/*
 * Exception type for CTIP field-length errors, passing only its message to ApplicationException.
 */
using System;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP
{
    class InvalidFieldLenException:ApplicationException
    {
        internal InvalidFieldLenException(string message)
            : base(message)
        { 
        }
    }
}
