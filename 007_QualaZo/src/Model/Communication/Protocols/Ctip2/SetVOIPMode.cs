/*
 * Sends a VoIP-mode command through the inherited Send and registers two parsers with the shared
 * parsing manager under the "Log" name. One parser handles the command node itself, and the other
 * handles the answer. When an answer arrives, the shared blocker is broken and any ICmdResult in
 * it is raised through OnSetVoIPModeAnswer. Errors reported by the base class are rewrapped with a
 * prefix naming this object before OnError is raised.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
    using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log;
    using System;
    using QualaZo.QualaZo_II.Tools;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.Communication.Protocols.Ctip2.Error;
    using QualaZo.Model.ModelApi.Communication.Error;

    internal class SetVOIPMode : Base, ISetVOIPMode
    {

        #region Constructors

        public SetVOIPMode(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Log")
        {
        }

        #endregion Constructors

        #region Events

        public event EventHandler<DataEventArgs<ICmdResult>> OnSetVoIPModeAnswer;

        public override event EventHandler<DataEventArgs<IError>> OnError;

        #endregion Events

        #region Methods

        public void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            Send(param);
        }

        protected override void AddParsers()
        {
            var cmdParser = new PSetVoIPMode();
            // The command parser is registered without a result handler, so its output raises
            // nothing from this class.
            parsingManager.AddParser(cmdParser);

            // The answer parser uses the same "Log" name that was passed to the base constructor.
            var answerParser = new PAnswer("Log");
            answerParser.ParsingResult += ChangePassAnswer_ParsingResult;
            parsingManager.AddParser(answerParser);
        }

        private void ChangePassAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The blocker is released first, before the cast, so this happens even when the answer
            // carries no ICmdResult.
            blocker.Break();

            // A non-ICmdResult payload becomes null here, and the event below is then skipped.
            QualaZo.Model.ModelApi.Communication.ICmdResult result = e.Data as QualaZo.Model.ModelApi.Communication.ICmdResult;
            if (OnSetVoIPModeAnswer != null && result != null)
            {
                OnSetVoIPModeAnswer(this, new DataEventArgs<ICmdResult>(result));
            }
        }
        
        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // The original error object is not passed on; only its ToString text follows the
                // prefix in a new Error.
                OnError(this, new DataEventArgs<IError>(new Error.Error("Object OSetVoIPModeAnswer: " + e.ToString())));
            }
        }

        #endregion Methods         
    }
}
