/*
 * Pairs an integer CId with a string SMSId.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface ISMSSendAnswer
    {
        int CId { get; }
        String SMSId { get; }
    }
}
