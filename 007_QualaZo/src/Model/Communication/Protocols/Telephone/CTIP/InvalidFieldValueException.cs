using System;
using QualaZo.Model.ModelApi.Communication.Telephone;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP
{
    /// <summary>
    /// Thrown when invalid field value is recognized.
    /// </summary>
    class InvalidFieldValueException : ApplicationException
    {
        /// <summary>
        /// The message should name the field and the value that failed validation.
        /// </summary>
        internal InvalidFieldValueException(String message)
            : base(message)
        {
        }

    }
}
