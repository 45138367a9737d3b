using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Classe per la gestione di un SMS in ricezione
    /// </summary>
    public class SMSReceive : ISMSReceive
    {
        private string smsId;
        /// <summary>
        /// Identificativo associato al messaggio
        /// </summary>
        public string SMSId { get { return smsId; } set { smsId = value; } }

        private DateTime recvTime;
        /// <summary>
        /// Data/ora di ricezione del SMS
        /// </summary>
        public DateTime RecvTime { get { return recvTime; } set { recvTime = value; } }

        private string number;
        /// <summary>
        /// Numero del mittente del SMS
        /// </summary>
        public string Number { get { return number; } set { number = value; } }

        private ETypeSMSNumber type;
        /// <summary>
        /// Tipo del numero del mittente del SMS, interno/esterno/ecc
        /// </summary>
        public ETypeSMSNumber Type { get { return type; } set { type = value; } }

        private ETypeOfSMS typeSMS;
        /// <summary>
        /// Tipo del SMS, Testuale o PDU
        /// </summary>
        public ETypeOfSMS TypeSMS { get { return typeSMS; } set { typeSMS = value; } }

        private string text;
        /// <summary>
        /// Testo del messaggio
        /// </summary>
        public string Text
        {
            // Returns the text after escape conversion, not the raw value that was assigned.
            get { return text; }
            set
            {
                text = value;
                // Null is stored as null and skips the conversion.
                if (text != null)
                {
                    // Turns the two-character sequence backslash-n into a real line break. For
                    // example, Hi, backslash, n, Bye becomes Hi, Environment.NewLine, Bye, which
                    // on Windows is carriage return plus line feed.
                    text = text.Replace("\\n", Environment.NewLine);
                    // Backslash-t becomes a tab; other sequences such as backslash-r stay as
                    // literal text.
                    text = text.Replace("\\t", '\t'.ToString());
                }
            }
        }

        private bool buffered;
        /// <summary>
        /// Indicazione che il messaggio proviene dal bufer
        /// </summary>
        public bool Buffered { get { return buffered; } set { buffered = value; } }

        private bool _IsSystem;
        public bool IsSystem { get { return _IsSystem; } set { _IsSystem = value; } }

        private string _UserData;
        public string UserData { get { return _UserData; } set { _UserData = value; } }
    }
}
