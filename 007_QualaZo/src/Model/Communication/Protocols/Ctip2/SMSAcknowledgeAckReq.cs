namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
    using System;
    using QualaZo.QualaZo_II.Tools;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.ModelApi.Communication.Error;

    /// <summary>
    /// Sends the acknowledgement confirmation (AcknowledgeACK_REQ) and turns the "SMS" reply into OnSMSAcknowledgeAckReq.
    /// </summary>
    internal class SMSAcknowledgeAckReq : Base, ISMSAcknowledgeAckReq
    {

        #region Constructors

        /// <summary>
        /// The tag passed here is the same one PAnswer is built with in AddParsers. Keep the two
        /// strings equal.
        /// </summary>
        public SMSAcknowledgeAckReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "SMS")
        {
        }

        #endregion Constructors

        #region Events

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSAcknowledgeAckReq;

        public override event EventHandler<DataEventArgs<IError>> OnError;

        #endregion Events

        #region Methods

        public void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            Send(param);
        }

        /// <summary>
        /// Registers two parsers: one for the request frame itself, and one for the "SMS" answer,
        /// whose result feeds the event.
        /// </summary>
        protected override void AddParsers()
        {
            parsingManager.AddParser(new PSMSAcknowledgeAckReq());

            var answerParser = new PAnswer("SMS");
            answerParser.ParsingResult += Answer_ParsingResult;
            parsingManager.AddParser(answerParser);
        }

        private void Answer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs for every parsed answer, before the type check. It happens even when no
            // event is raised.
            blocker.Break();

            ICmdResult result = e.Data as ICmdResult;
            // An answer that is not an ICmdResult, or having no subscribers, raises nothing.
            if (OnSMSAcknowledgeAckReq != null && result != null)
            {
                OnSMSAcknowledgeAckReq(this, new DataEventArgs<ICmdResult>(result));
            }
        }

        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // The prefix names the sending object in the message. With no subscribers the
                // error is dropped.
                OnError(this, new DataEventArgs<IError>(new Error.Error("Object SMSAcknowledgeAckREQ: " + e.ToString())));
            }
        }

        #endregion Methods
    }
}
