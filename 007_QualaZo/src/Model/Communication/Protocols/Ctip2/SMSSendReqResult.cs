/*
 * Holds the SMS send answer passed to its internal constructor and exposes it through a settable
 * property.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class SMSSendReqResult
    {
        internal SMSSendReqResult(ISMSSendAnswer smsanswer )
        {
            SMSSendAnswer = smsanswer;    
           
        }
        public ISMSSendAnswer SMSSendAnswer { get; set; }
    }
}
