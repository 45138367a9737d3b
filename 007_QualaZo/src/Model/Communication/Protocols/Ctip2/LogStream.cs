/*
 * Connects the "Log" channel to the protocol: commands go out through the base class's Send, and
 * parsed replies come back as typed events. AddParsers registers several parsers with the parsing
 * manager and subscribes a handler to each one's ParsingResult. Each handler casts the untyped
 * result to its interface. It raises the matching event only when the cast succeeds and someone is
 * subscribed. The handler for generic answers also calls Break on the blocker before doing so.
 * Errors reported by the base class are re-raised through OnError with a prefix naming this
 * object.
 */
using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class LogStream : Base, ILogStream
    {
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.ICmdResult>> OnLogAnswer;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.IResTermType>> OnResTermType;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.IResAppType>> OnResAppType;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.ILogInfo>> OnLogInfo;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf>> OnResVoIPConf;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Log.ILineLogInfo>> OnLineInfo;
        
        /// <summary>
        /// The dependencies and the name "Log" go to the base constructor unchanged, and the same
        /// name is passed to every parser below except PLog.
        /// </summary>
        public LogStream(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
			: base(pManager, frameWriter, blocker, "Log")
        {
        }

        /// <summary>
        /// The parameter is forwarded to Send as is, with no checks or changes here.
        /// </summary>
        public void PerformCmd(Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            Send(param);
        }



        /// <summary>
        /// This overrides the base event, and in this class it is raised only from Error.
        /// </summary>
        public override event EventHandler<QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Error.IError>> OnError;

        /// <summary>
        /// Each parser gets its ParsingResult handler before it is added, so results are routed
        /// from the moment the manager knows about the parser.
        /// </summary>
        protected override void AddParsers()
        {
            // PLog is registered without a ParsingResult subscription, so none of its output
            // reaches the events of this class.
            Parsers.PLog parser = new Model.Communication.Protocols.Ctip2.Parsers.PLog();
            parsingManager.AddParser(parser);

            // PAnswer handles generic command answers for "Log", and DoOnLogResult both calls
            // Break on the blocker and raises OnLogAnswer.
            Parsers.Common.PAnswer answerParser = new Parsers.Common.PAnswer("Log");
            answerParser.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(DoOnLogResult);
            parsingManager.AddParser(answerParser);



            Parsers.Log.PResTermType parserResTermType = new Model.Communication.Protocols.Ctip2.Parsers.Log.PResTermType("Log");
            parserResTermType.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(parsingResTermType_ParsingResult);
            parsingManager.AddParser(parserResTermType);




            Parsers.Log.PResAppType parserResAppType = new Model.Communication.Protocols.Ctip2.Parsers.Log.PResAppType("Log");
            parserResAppType.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(parsingResAppType_ParsingResult);
            parsingManager.AddParser(parserResAppType);




            Parsers.Log.PLogInfo parserLogInfo = new Model.Communication.Protocols.Ctip2.Parsers.Log.PLogInfo("Log");
            parserLogInfo.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(parsingLogInfo_ParsingResult);
            parsingManager.AddParser(parserLogInfo);


            Parsers.Log.PResVoIPConf parserResVoIPConf = new Model.Communication.Protocols.Ctip2.Parsers.Log.PResVoIPConf("Log");
            parserResVoIPConf.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(parsingResVoIPConf_ParsingResult);
            parsingManager.AddParser(parserResVoIPConf);

            Parsers.Log.PLineInfo parserLineInfo = new Model.Communication.Protocols.Ctip2.Parsers.Log.PLineInfo("Log");
            parserLineInfo.ParsingResult += new EventHandler<QualaZo_II.Tools.DataEventArgs<object>>(parsingLineInfo_ParsingResult);
            parsingManager.AddParser(parserLineInfo);
        }

        private void parsingLineInfo_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // The `as` cast yields null when Data is some other type, and the result is then
            // dropped with no event and no error.
            Log.ILineLogInfo lineInfo = e.Data as Log.ILineLogInfo;

            if (OnLineInfo != null
                && lineInfo != null)
            {
                OnLineInfo(this, new QualaZo_II.Tools.DataEventArgs<Log.ILineLogInfo>(lineInfo));
            }
        }

        private void DoOnLogResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Break runs before the type check and the subscriber check, so it happens for every
            // answer, even one whose data is not an ICmdResult or that no one listens to.
            blocker.Break();

            Model.ModelApi.Communication.ICmdResult obj = e.Data as Model.ModelApi.Communication.ICmdResult;

            if (OnLogAnswer != null
                && obj != null)
            {
                OnLogAnswer(this, new QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.ICmdResult>(obj));
            }
        }


        /// <summary>
        /// The incoming error is not passed on itself; only its ToString text goes into a new Error
        /// object.
        /// </summary>
        protected override void Error(Model.ModelApi.Communication.Error.IError e)
        {
            if (OnError != null)
            {
                // For example, an error whose text is "timeout" reaches subscribers as "Object
                // Log: timeout", and with no subscriber it is discarded.
                OnError(this, new QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Error.IError>(new Model.Communication.Protocols.Ctip2.Error.Error("Object Log: " + e.ToString())));
            }
        }


        private void parsingResTermType_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Like the other result handlers, this one drops data of the wrong type or data with
            // no listener, without reporting it.
            Model.ModelApi.Communication.Ctip2.Log.IResTermType resTermType = e.Data as Model.ModelApi.Communication.Ctip2.Log.IResTermType;

            if (OnResTermType != null
                && resTermType != null)
            {
                OnResTermType(this, new QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.IResTermType>(resTermType));
            }
        }
        private void parsingResAppType_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Same cast-then-raise pattern, here for IResAppType results from PResAppType.
            Model.ModelApi.Communication.Ctip2.Log.IResAppType resAppType = e.Data as Model.ModelApi.Communication.Ctip2.Log.IResAppType;

            if (OnResAppType != null
                && resAppType != null)
            {
                OnResAppType(this, new QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.IResAppType>(resAppType));
            }
        }
        private void parsingLogInfo_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Same pattern for ILogInfo results from PLogInfo, raised as OnLogInfo.
            Model.ModelApi.Communication.Ctip2.Log.ILogInfo logInfo = e.Data as Model.ModelApi.Communication.Ctip2.Log.ILogInfo;

            if (OnLogInfo != null
                && logInfo != null)
            {
                OnLogInfo(this, new QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.ILogInfo>(logInfo));
            }
        }
        private void parsingResVoIPConf_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Same pattern for IResVoIPConf results, the last parser registered in AddParsers.
            Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf resVoIPConf = e.Data as Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf;

            if (OnResVoIPConf != null
                && resVoIPConf != null)
            {
                OnResVoIPConf(this, new QualaZo_II.Tools.DataEventArgs<Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf>(resVoIPConf));
            }
        }
    }
}
