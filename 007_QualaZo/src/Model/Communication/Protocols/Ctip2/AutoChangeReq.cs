/*
 * Sends a command parameter through the inherited Send and registers three parsers with the shared
 * parsing manager for "Sync" traffic: one for the command node, one for the answer, and one for
 * result records. When an answer is parsed, the shared blocker is broken and any ICmdResult is
 * raised through OnAutoChangeReqAnswer. Parsed result records are passed through OnRecord
 * unchanged. Errors reported by the base class are rewrapped with an object-specific prefix before
 * OnError is raised.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.AutoChangeReq;
    using System;
    using QualaZo.QualaZo_II.Tools;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.Communication.Protocols.Ctip2.Error;
    using QualaZo.Model.ModelApi.Communication.Error;
    using QualaZo.Model.Communication.Protocols.Ctip2.Log;

    internal class AutoChangeReq : Base, IAutoChangeReq
    {

        #region Constructors

        public AutoChangeReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Sync")
        {
        }

        #endregion Constructors

        #region Events

        public event EventHandler<DataEventArgs<object>> OnRecord;

        public event EventHandler<DataEventArgs<ICmdResult>> OnAutoChangeReqAnswer;

        public override event EventHandler<DataEventArgs<IError>> OnError;

        #endregion Events

        #region Methods
        public void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            Send(param);
        }

        protected override void AddParsers()
        {            
            var cmdParser = new PAutoChangeReq();
            parsingManager.AddParser(cmdParser);

            // The answer parser is keyed by the same "Sync" name that is given to the base
            // constructor.
            var answerParser = new PAnswer("Sync");
            answerParser.ParsingResult += DoOnAutoChangeReqAnswer_Parsing;
            parsingManager.AddParser(answerParser);

            var resultParser = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.AutoChangeReq.PResult();            
            resultParser.ParsingResult += AutoChangeResult_ParsingResult;
            parsingManager.AddParser(resultParser);
        }

        private void AutoChangeResult_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // With no subscriber the record is dropped; otherwise the parser's event args are
            // forwarded as they are, with this object as the sender.
            if (OnRecord != null)
            {
                OnRecord(this, e);
            }
        }
        
        private void DoOnAutoChangeReqAnswer_Parsing(object sender, DataEventArgs<object> e)
        {
            // The blocker is broken before the cast, so it is released even when the answer data
            // is not an ICmdResult and no event is raised.
            blocker.Break();

            // The as cast yields null for any other data type, and the check below then skips the
            // event.
            QualaZo.Model.ModelApi.Communication.ICmdResult result = e.Data as QualaZo.Model.ModelApi.Communication.ICmdResult;
            if (OnAutoChangeReqAnswer != null && result != null)
            {
                OnAutoChangeReqAnswer(this, new DataEventArgs<ICmdResult>(result));
            }
        }
        
        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // Only the text of the incoming error survives: a new Error is built from the
                // prefix plus e.ToString().
                OnError(this, new DataEventArgs<IError>(new Error.Error("Object AutoChangeREQ: " + e.ToString())));
            }
        }

        #endregion Methods         
    }
}
