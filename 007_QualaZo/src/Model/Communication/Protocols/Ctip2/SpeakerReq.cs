namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
    using System;
    using QualaZo.QualaZo_II.Tools;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.ModelApi.Communication.Error;

    /// <summary>
    /// Sends the speaker command (Speaker_REQ) and turns the "Term" reply into OnSpeakerReq.
    /// </summary>
    internal class SpeakerReq : Base, ISpeakerReq
    {

        #region Constructors

        /// <summary>
        /// The tag passed here is the same one PAnswer is built with in AddParsers. Keep the two
        /// strings equal.
        /// </summary>
        public SpeakerReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Term")
        {
        }

        #endregion Constructors

        #region Events

        public event EventHandler<DataEventArgs<ICmdResult>> OnSpeakerReq;

        public override event EventHandler<DataEventArgs<IError>> OnError;

        #endregion Events

        #region Methods

        public void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            Send(param);
        }

        protected override void AddParsers()
        {
            // The request parser is added alongside the "Term" answer parser. Only the answer
            // parser's result reaches the event.
            parsingManager.AddParser(new PSpeakerReq());

            var answerParser = new PAnswer("Term");
            answerParser.ParsingResult += Answer_ParsingResult;
            parsingManager.AddParser(answerParser);
        }

        private void Answer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs for every parsed answer, before the type check. It happens even when no
            // event is raised.
            blocker.Break();

            ICmdResult result = e.Data as ICmdResult;
            if (OnSpeakerReq != null && result != null)
            {
                OnSpeakerReq(this, new DataEventArgs<ICmdResult>(result));
            }
        }

        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // The prefix names the sending object in the message. With no subscribers the
                // error is dropped.
                OnError(this, new DataEventArgs<IError>(new Error.Error("Object SpeakerREQ: " + e.ToString())));
            }
        }

        #endregion Methods
    }
}
