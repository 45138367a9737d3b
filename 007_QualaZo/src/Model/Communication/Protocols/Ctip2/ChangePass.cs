/*
 * Runs a CTIP2 password change exchange under the "Log" name. PerformCmd sends the parameter
 * through the base class. The parsers added in AddParsers recognise the request and its "Log"
 * answer. When an answer is parsed, the blocker is broken, then any ICmdResult is raised through
 * OnChangePassAnswer. Errors are re-raised with an "Object ChangePass: " prefix.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2 {
	using System;
	using QualaZo.Model.ModelApi.Communication;
	using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
	using QualaZo.QualaZo_II.Tools;
	using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
	using QualaZo.Model.Communication.Protocols.Ctip2.Params;
	using QualaZo.Model.Communication.Protocols.Ctip2.Error;

	internal class ChangePass : Base, IChangePass
    {
        public event EventHandler<DataEventArgs<ICmdResult>> OnChangePassAnswer = null;
        public override event EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>> OnError = null;

        public ChangePass(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Log")
        { 
        
        }

        public void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param) 
        {
            Send(param);
        }

        protected override void AddParsers()
        {
            PChangePass pp = new PChangePass();
            parsingManager.AddParser(pp);

            PAnswer ppanswer = new PAnswer("Log");
            ppanswer.ParsingResult += new EventHandler<DataEventArgs<object>>(ChangePassAnswer_ParsingResult);
            parsingManager.AddParser(ppanswer);
        }

        void ChangePassAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs before the type check, so the blocker is released even when the parsed
            // object is not an ICmdResult.
            blocker.Break();
            
            ICmdResult cr = e.Data as ICmdResult;
            if (OnChangePassAnswer != null && cr != null)
            {
                OnChangePassAnswer(this, new DataEventArgs<ICmdResult>(cr));
            }
        }

        protected override void Error(QualaZo.Model.ModelApi.Communication.Error.IError e)
        {
            // The original error is flattened into text through ToString. Subscribers receive a
            // new Error object, not the original instance.
            if (OnError != null)
                OnError(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>(new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error("Object ChangePass: " + e.ToString())));
        }
    }
}
