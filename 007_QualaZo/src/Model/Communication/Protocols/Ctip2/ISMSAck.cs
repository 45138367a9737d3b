using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    /// <summary>
    /// Order of members sets their integer values, so inserting or reordering changes any stored or
    /// compared number.
    /// </summary>
    public enum SMSAcknowledgeStatus {
        /// <summary>
        /// SMS wiadomość odebrana ale niewysłana (np. wysłana niepoprawnie)
        /// </summary>
        NoSent,

        /// <summary>
        /// SMS wiadomość odrzucona
        /// </summary>
        Reject,

        /// <summary>
        /// SMS wiadomość odebrana i wysłana do sieci GSM. 
        /// W przypadku ponownego wysyłania potwierdzenia na to samo zdarzenie SMS-a można otrzymać w odpowiedzi "no data available" (dane już wysłane).
        /// </summary>
        Sent,

        /// <summary>
        /// SMS dostarczony do odbiorcy
        /// </summary>
        Delivered,

        /// <summary>
        /// SMS nie został dostarczony do odbiorcy
        /// </summary>
        NoDelivered
    }

    /// <summary>
    /// Acknowledgement of an outgoing text message, matched by ACKId.
    /// </summary>
    public interface ISMSAck {

        SMSAcknowledgeStatus Status { get; }
        string ACKId { get; }
        bool Buffered { get; }
        DateTime RecvTime { get; }

    }
}
