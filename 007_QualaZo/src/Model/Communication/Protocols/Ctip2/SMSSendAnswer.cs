/*
 * A plain data holder for an SMS send answer, with a settable integer CId and a string SMSId.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class SMSSendAnswer : ISMSSendAnswer
    {
        public int CId { get; set; }
        public string SMSId { get; set; }
    }
}
