/*
 * Sends change requests on the "Sync" channel and reports their answers. PerformCmd passes the
 * parameter to the base Send. AddParsers registers a PSendChangeReq parser and a generic answer
 * parser for "Sync". The answer parser's result breaks the shared blocker and is raised as
 * OnSendChangeReqAnswer. Errors are raised through OnError with a class prefix.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class SendChangeReq : Base, ISendChangeReq
    {
        #region Events

        public override event EventHandler<DataEventArgs<IError>> OnError;

        public event EventHandler<DataEventArgs<ICmdResult>> OnSendChangeReqAnswer;
        #endregion
        #region Implements ISendChangeReq
        public void PerformCmd(Params.IParam param)
        {
            this.Send(param);
        }
        #endregion

        public SendChangeReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            :base(pManager, frameWriter, blocker, "Sync")
        {
        }

        #region Implements Base
        /// <summary>
        /// PSendChangeReq is registered without a handler here; only the answer parser reports back
        /// to this class.
        /// </summary>
        protected override void AddParsers()
        {
            Parsers.PSendChangeReq pSendChangeReq = new Parsers.PSendChangeReq();
            this.parsingManager.AddParser(pSendChangeReq);

            // Add generic ans parser
            Parsers.Common.PAnswer pAnswer = new Parsers.Common.PAnswer("Sync");
            pAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(this.SendChangereqAnswer_ParsingResult);
            this.parsingManager.AddParser(pAnswer);

        }

        private void SendChangereqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs before the type check, so every answer breaks the blocker, including one
            // that is not an ICmdResult and raises no event.
            this.blocker.Break();
            ICmdResult res = e.Data as ICmdResult;

            if ((this.OnSendChangeReqAnswer != null) && (res != null))
            {
                this.OnSendChangeReqAnswer(this, new DataEventArgs<ICmdResult>(res));
            }
        }

        protected override void Error(IError e)
        {
            // With no subscriber, the error is dropped; otherwise its text gets the "Object
            // SendChangeREQ: " prefix.
            if (this.OnError != null)
            {
                this.OnError(this, new DataEventArgs<IError>(new Error.Error("Object SendChangeREQ: " + e.ToString())));
            }
        }
        #endregion
    }
}
