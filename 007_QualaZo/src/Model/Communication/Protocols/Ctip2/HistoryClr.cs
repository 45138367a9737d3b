/*
 * Sends history-clear commands and turns parsed replies into events. PerformCmd passes the
 * parameter to the base Send. AddParsers registers three parsers on the shared parsing manager.
 * The generic answer parser's result breaks the shared blocker and is raised as
 * OnHistoryClrAnswer. The result parser's integer record is raised as OnRecord, and errors are
 * raised through OnError with a class prefix.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class HistoryClr : Base, IHistoryClr
    {
        #region Events
        public event EventHandler<DataEventArgs<ICmdResult>> OnHistoryClrAnswer;
        public event EventHandler<DataEventArgs<int?>> OnRecord;
        public override event EventHandler<DataEventArgs<IError>> OnError;
        #endregion

        #region Implements IHistoryClr
        public void PerformCmd(Params.IParam param)
        {
            this.Send(param);
        }
        #endregion

        public HistoryClr(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            :base(pManager, frameWriter, blocker, "Calls")
        {
        }

        #region Implements Base
        /// <summary>
        /// PHistoryClr gets no handler here, so its results reach this class only through the other
        /// two parsers.
        /// </summary>
        protected override void AddParsers()
        {
            Parsers.PHistoryClr pHistoryClr = new Parsers.PHistoryClr();
            this.parsingManager.AddParser(pHistoryClr);

            // Add generic ans parser
            Parsers.Common.PAnswer pAnswer = new Parsers.Common.PAnswer("Calls");
            // The answer parser is built with "Calls", the same node name passed to the base
            // constructor.
            pAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(this.HistoryClrAnswer_ParsingResult);
            this.parsingManager.AddParser(pAnswer);

            // Add result parser
            Parsers.HistoryClr.PResult pResult = new Model.Communication.Protocols.Ctip2.Parsers.HistoryClr.PResult();
            pResult.ParsingResult += new EventHandler<DataEventArgs<object>>(this.HistoryClrResult_ParsingResult);
            this.parsingManager.AddParser(pResult);

        }

        void HistoryClrResult_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The event is raised only for non-null int data; anything else is dropped without
            // notice.
            int? rec = e.Data as int?;

            if ((this.OnRecord != null) && (rec != null))
            {
                this.OnRecord(this, new DataEventArgs<int?>(rec));
            }

        }


        void HistoryClrAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs before the type check, so every answer breaks the blocker, even one whose
            // data is not an ICmdResult and raises no event.
            this.blocker.Break();
            ICmdResult res = e.Data as ICmdResult;

            if ((this.OnHistoryClrAnswer != null) && (res != null))
            {
                this.OnHistoryClrAnswer(this, new DataEventArgs<ICmdResult>(res));
            }
        }

        protected override void Error(IError e)
        {
            // With no subscriber, the error is discarded; otherwise its text gets the "Object
            // HistoryClr: " prefix.
            if (this.OnError != null)
            {
                this.OnError(this, new DataEventArgs<IError>(new Error.Error("Object HistoryClr: " + e.ToString())));
            }
        }
        #endregion
    
    }
}
