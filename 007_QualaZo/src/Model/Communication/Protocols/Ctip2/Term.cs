/*
 * Sends terminal command parameters through the Base send path and turns parsed "Term" answers
 * into OnTermAnswer events, releasing the Blocker when an answer arrives. Errors from Base are
 * raised again with the prefix "Object Term: ".
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Terminal parameters managing
    /// </summary>
    internal class Term : Base, ITerm
    {
        public override event EventHandler<DataEventArgs<IError>> OnError;
        public event EventHandler<DataEventArgs<ICmdResult>> OnTermAnswer;

        /// <summary>
        /// Implementation of ITerm Interface
        /// </summary>
        public void PerformCmd(Params.IParam param)
        {
            Send(param);
        }

        public Term(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
        : base(pManager, frameWriter, blocker, "Term")
        {
        }

        /// <summary>
        /// PTerm is registered without a handler, while results from the PAnswer parser go to
        /// DoOnAnswer_Parsing.
        /// </summary>
        protected override void AddParsers()
        {
            parsingManager.AddParser(new PTerm());

            PAnswer pAnswer = new PAnswer("Term");
            pAnswer.ParsingResult += DoOnAnswer_Parsing;
            parsingManager.AddParser(pAnswer);
        }

        private void DoOnAnswer_Parsing(object sender, DataEventArgs<object> e)
        {
            // An answer with null data is ignored and the blocker is not released, so a waiting
            // Run ends only by timeout.
            if (e != null && e.Data != null)
            {
                //End of blocking
                blocker.Break();

                // If Data is not an ICmdResult, the blocker is still released and the event
                // carries null.
                ICmdResult res = e.Data as ICmdResult;

                if (OnTermAnswer != null)
                {
                    OnTermAnswer(this, new DataEventArgs<ICmdResult>(res));
                }
            }
        }

        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                OnError(this, new DataEventArgs<IError>(new Ctip2.Error.Error("Object Term: " + e.ToString())));
            }
        }
    }
}
