/*
 * Sends Sync command frames and turns the parsed replies into events. AddParsers registers three
 * parsers on the parsing manager: PSyncReq with no handler, PAnswer for the command answer, and
 * PResult for the synchronized records. An answer calls Break on the blocker before
 * OnSyncReqAnswer is raised. Records are passed on through OnRecords, and errors are raised again
 * through OnError with a prefix added.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Klasa reprezentująca obiekt SyncREQ
    /// </summary>
    class SyncReq : Base, ISyncReq
    {
        /// <summary>
        /// Maksymalna ilość rekordów przesyłanych przez jedną ramkę
        /// </summary>
        public static byte NUMBER_OF_SYNC_RECORDS = 2;
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="pManager">Parser</param>
        /// <param name="frameWriter">Odbiorca ramki wysyłanej na port</param>
        /// <param name="blocker">Blokada komunikacji</param>
        public SyncReq(IParsingManager pManager,
            ICTIP2FrameWriter frameWriter,
            Blocker blocker)
            : base(pManager, frameWriter, blocker, "Sync") { }
        /// <summary>
        /// Wykonuje komendę
        /// </summary>
        /// <param name="param">Parametry komendy</param>
        public void PerformCmd(IParam param)
        {
            // Hands the parameters straight to the base Send. Replies do not come back as a return
            // value; they arrive through the parsers registered in AddParsers.
            Send(param);
        }
        /// <summary>
        /// Dodaje parsery do manegera
        /// </summary>
        protected override void AddParsers()
        {
            PSyncReq parser = new PSyncReq();
            parsingManager.AddParser(parser);
            //Obsługa odpowiedzi AnswerCmd
            PAnswer parserAnswerCmd = new PAnswer("Sync");
            parserAnswerCmd.ParsingResult += DoOnSyncReqAnswer_Parsing;
            parsingManager.AddParser(parserAnswerCmd);
            //dodawanie parser wyniku synchronizacji
            PResult parserSyncReqResult = new PResult();
            parserSyncReqResult.ParsingResult += syncreqResult_ParsingResult;
            parsingManager.AddParser(parserSyncReqResult);
            
        }
       
        #region Parsery wyników

        private void syncreqResult_ParsingResult(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Data that does not implement ISyncReqResult is dropped silently, as is any result
            // when nobody subscribes.
            ISyncReqResult result = e.Data as ISyncReqResult;
            if (OnRecords != null && result != null)
            {
                OnRecords(this, new DataEventArgs<ISyncReqResult>(result));
            }
        }

        #endregion
        #region Receive

        private void DoOnSyncReqAnswer_Parsing(object sender,
            QualaZo_II.Tools.DataEventArgs<object> e)
        {
            // Break is called before the type check. It therefore runs even when the parsed data
            // is not an ICmdResult or no handler is attached.
            this.blocker.Break();
            ICmdResult answer = e.Data as ICmdResult;
            if (OnSyncReqAnswer != null && answer != null)
            {
                OnSyncReqAnswer(this, new DataEventArgs<ICmdResult>(answer));
            }
        }
        #endregion
        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // The incoming error is reduced to text by ToString and wrapped in a new Error
                // prefixed with "Object SyncREQ: ", so subscribers receive only that text and not
                // the incoming error's type.
                OnError(this, new DataEventArgs<IError>(
                new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error("Object SyncREQ: " + e.ToString())));
            }
        }
        #region ISyncReq Members
        public event EventHandler<DataEventArgs<ISyncReqResult>> OnRecords;

        #endregion

        #region ICmd Members

        public event EventHandler<DataEventArgs<ICmdResult>> OnSyncReqAnswer;
        public override event EventHandler<DataEventArgs<IError>> OnError;

        #endregion
    }
}
