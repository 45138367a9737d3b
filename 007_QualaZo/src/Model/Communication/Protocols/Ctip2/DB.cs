/*
 * Connects the CTIP2 database object to the shared parsing manager and frame writer. PerformCmd
 * hands a parameter to the base Send, and incoming data comes back through the parsers registered
 * in AddParsers. Answer frames call blocker.Break and are raised as OnDBAnswer, result records are
 * raised as OnRecord, and errors are raised again through OnError with an "Object DB: " prefix.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.DataBase;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class DB : Base, IDB
    {
        public event EventHandler<DataEventArgs<IDBResult>> OnRecord;

        public event EventHandler<DataEventArgs<ModelApi.Communication.ICmdResult>> OnDBAnswer;

        public override event EventHandler<DataEventArgs<ModelApi.Communication.Error.IError>> OnError;

        public DB(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) : base(pManager, frameWriter, blocker, "DB") { }

        #region IDB Members

        public void PerformCmd(Params.IParam param)
        {
            Send(param);
        }

        #endregion

        #region Base implementation

        /// <summary>
        /// Registers three parsers with the shared parsing manager. Only the answer parser, tagged
        /// "DB", and the result parser get handlers here; PDB is added without any subscription in
        /// this class.
        /// </summary>
        protected override void AddParsers()
        {
            var pDB = new PDB();
            parsingManager.AddParser(pDB);
            var pCommon = new PAnswer("DB");
            pCommon.ParsingResult += DoOnDataBaseAnswer_Parsing;
            parsingManager.AddParser(pCommon);
            var pDataBase = new PResult();
            pDataBase.ParsingResult += DoOnDataBaseResult_Parsing;
            parsingManager.AddParser(pDataBase);
        }

        /// <summary>
        /// Whenever OnRecord has subscribers it is raised, carrying the record when the data is an
        /// IDBResult and null otherwise, so listeners must accept a null Data.
        /// </summary>
        private void DoOnDataBaseResult_Parsing(object sender, DataEventArgs<object> e)
        {
            var iRes = e.Data as IDBResult;
            if (OnRecord != null && iRes != null)
            {
                OnRecord(this, new DataEventArgs<IDBResult>(iRes));
            }
            else if (OnRecord != null)
            {
                OnRecord(this, new DataEventArgs<IDBResult>(null));
            }
        }
        
        // Przetwarzanie otrzymywanej odpowiedzi
        private void DoOnDataBaseAnswer_Parsing(object sender, DataEventArgs<object> e)
        {
            // Break runs before any type or subscriber check, so every answer frame reaches the
            // blocker even when OnDBAnswer is unsubscribed or the data is not an ICmdResult.
            blocker.Break();
            var iRes = e.Data as ModelApi.Communication.ICmdResult;
            if (OnDBAnswer != null && iRes != null)
            {
                OnDBAnswer(this, new DataEventArgs<ModelApi.Communication.ICmdResult>(iRes));
            }
        }

        protected override void Error(ModelApi.Communication.Error.IError e)
        {
            if (OnError != null)
            {
                OnError(this, new DataEventArgs<ModelApi.Communication.Error.IError>(new Ctip2.Error.Error("Object DB: " + e)));
            }
        }

        #endregion
    }
}
