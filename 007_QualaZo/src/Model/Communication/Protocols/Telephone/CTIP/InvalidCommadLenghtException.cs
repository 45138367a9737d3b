/*
 * An application exception carrying only a message, which only this assembly can create.
 */
using System;
using log4net;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP
{
    class InvalidCommadLenghtException: ApplicationException
    {
        internal InvalidCommadLenghtException(string message):base(message)
        {
        }
    }
}
