/*
 * Offers one static factory for a CTIP telephone that always throws NotImplementedException, so
 * callers never get an instance.
 */
using System;
namespace QualaZo.Model.ModelApi
{
    class TelephoneFactory
    {        
        /// <summary>
        /// deprecated, always throws
        /// </summary>
        public static IProtocolTelephone CreateTelephoneCTIP(IConnection iConnection)
        {
            throw new System.NotImplementedException("this method is depreciated");
        }
    }
}
