/*
 * Holds no state; the type alone marks an error as a timeout.
 */
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Telephone.Error
{
    class TimeoutError : ITimeoutError
    {
        public TimeoutError() 
        {
        }
    }
}
