/*
 * Carries a timeout error's text: the constructor stores the message and ToString returns it
 * unchanged, so a null message gives a null string. WatchdogTimeoutError only passes its text to
 * this base.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Error
{
    /// <summary>
    /// Implementacja bledu Timeout
    /// </summary>
    class TimeoutError : ITimeoutError
    {
        private String message = null;

        public TimeoutError(String message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }

    class WatchdogTimeoutError : TimeoutError
    {
        public WatchdogTimeoutError(string error)
            : base(error)
        {
        }
    }
}
