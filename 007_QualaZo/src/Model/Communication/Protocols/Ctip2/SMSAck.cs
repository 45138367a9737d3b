/*
 * Carries an SMS acknowledgement for both the send-answer and acknowledgement interfaces: call id,
 * SMS and ACK ids, status, receive time, and whether the message was buffered, which starts false.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class SMSAck : ISMSSendAnswer, ISMSAck
    {
        public SMSAck()
        {
            Buffered = false;
        }
        
        public int CId { get; set; }
        
        public string SMSId { get; set; }
        
        public SMSAcknowledgeStatus Status { get; set; }
        
        public string ACKId { get; set; }

        public bool Buffered { get; set; }
        
        public DateTime RecvTime { get; set; }
    }
}
