namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using System;
    using Model.Communication.Protocols.Ctip2.Params;
    using Model.ModelApi.Communication;
    using Model.ModelApi.Communication.Error;
    using QualaZo_II.Tools;

    /// <summary>
    /// Klasa obsługi protokołu CTIP2 MO_SMS_RECEIVE_ACK_REQ
    /// </summary>
    internal class SMSReceiveAckReq : Base, ISMSReceiveAckReq
    {
        /// <summary>
        /// Zdarzenie występuje w momencie potwierdzenia requesta
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSReceiveAckReq;

        /// <summary>
        /// Zdarzenie wywoływane w momencie pojawienia się błędu.
        /// </summary>
        public override event EventHandler<DataEventArgs<IError>> OnError;

        /// <summary>
        /// Initializes a new instance of the SMSReceiveAckReq class.
        /// </summary>
        /// <param name="pManager">Parser obiektów przychodzących.</param>
        /// <param name="frameWriter">Obiekt do wysyłania wiadomości.</param>
        /// <param name="blocker">Obiekt blokujący.</param>
        public SMSReceiveAckReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) :
            base(pManager, frameWriter, blocker, "SMS")
        {
        }

        /// <summary>
        /// Metoda wysyłania żądań.
        /// </summary>
        /// <param name="param">Parametr żądania.</param>
        public void PerformCmd(IParam param)
        {
            this.Send(param);
        }

        /// <summary>
        /// Metoda wysyłania żądań.
        /// </summary>
        /// <param name="param">Parametr żądania.</param>
        public void PerformSMSUnregisterReqCmd(IParam param)
        {
            this.Send(param);
        }

        /// <summary>
        ///  Dodajemy parsery do odbierania wiadomości od telefonu
        /// </summary>
        protected override void AddParsers()
        {
            // The parser for incoming acknowledgements is registered with no result handler
            // attached.
            Parsers.PSMSReceiveAckReq parser = new Parsers.PSMSReceiveAckReq();
            parsingManager.AddParser(parser);

            // Answers for the "SMS" tag are routed to this object, which ends the blocked
            // exchange.
            Parsers.Common.PAnswer parseReqAnswer = new Parsers.Common.PAnswer("SMS");
            parseReqAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(this.SMSReceivAckReqAnswer_ParsingResult);
            parsingManager.AddParser(parseReqAnswer);
        }

        /// <summary>
        /// Potwierdzenie komendy.
        /// </summary>
        /// <param name="sender">Nadawca.</param>
        /// <param name="e">Argument.</param>
        private void SMSReceivAckReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The blocker is released before the result is checked, so an answer that is not an
            // ICmdResult still unblocks the next send.
            this.blocker.Break();
            Model.ModelApi.Communication.ICmdResult res = e.Data as Model.ModelApi.Communication.ICmdResult;

            if (OnSMSReceiveAckReq != null && res != null)
            {
                OnSMSReceiveAckReq(this, new DataEventArgs<ICmdResult>(res));
            }
        }

        /// <summary>
        /// Zdarzenie wywoływane w momencie pojawienia się błędu.
        /// </summary>
        /// <param name="e">Raport błędu.</param>
        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // This override replaces the base error path entirely, so subscribers to the base
                // event never receive errors from this class.
                OnError(this, new DataEventArgs<IError>(new Model.Communication.Protocols.Ctip2.Error.Error("Object OnSMSReceiveAckReq: " + e.ToString())));
            }
        }
    }
}
