/*
 * Sends a group delete-member command through the inherited Send and turns the matching answer
 * frame into an OnGroupDelMemberReq event. AddParsers registers a PGroupDelMemberReq parser and a
 * PAnswer parser for "Calls" with the shared parsing manager. When the answer parser reports a
 * result, the handler breaks the shared blocker and raises the event with the ICmdResult. Errors
 * passed to Error are logged and re-raised with a class prefix, but only while OnError has
 * subscribers. Both events use explicit accessors that update their delegate fields with a
 * compare-exchange retry loop.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.log4net;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class GroupDelMemberReq : Base, IGroupDelMemberReq
    {

        #region error

        /// <summary>
        /// Backing delegate for OnError, null until the first handler is added; Error checks it
        /// before doing anything.
        /// </summary>
        private EventHandler<DataEventArgs<IError>> _E;

        override public event EventHandler<DataEventArgs<IError>> OnError
        {
            // Lock-free add: if another thread replaces _E between the read and the
            // CompareExchange, the returned value differs from _Current and the loop retries with
            // the newer chain. For example, A reads null, B adds its handler, and A's swap then
            // returns B's delegate, so A combines onto that instead of losing it.
            add { EventHandler<DataEventArgs<IError>> _Backup = this._E; EventHandler<DataEventArgs<IError>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<IError>>)Delegate.Combine(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref _E, _New, _Current); } while (_Backup != _Current); }
            // Same retry loop using Delegate.Remove; removing a handler that is not in the chain
            // leaves the chain as it was.
            remove { EventHandler<DataEventArgs<IError>> _Backup = this._E; EventHandler<DataEventArgs<IError>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<IError>>)Delegate.Remove(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref this._E, _New, _Current); } while (_Backup != _Current); }
        }

        #endregion error

        #region Constructors
        public GroupDelMemberReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) : base(pManager, frameWriter, blocker, "Calls") { }
        #endregion Constructors

        #region Events
        /// <summary>
        /// Private backing delegate for the public OnGroupDelMemberReq event below, which is the
        /// only way it gets handlers.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> OnGroupDelMemberReqAnswerEvent;

        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupDelMemberReq
        {
            add { EventHandler<DataEventArgs<ICmdResult>> _Backup = this.OnGroupDelMemberReqAnswerEvent; EventHandler<DataEventArgs<ICmdResult>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<ICmdResult>>)Delegate.Combine(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<ICmdResult>>>(ref this.OnGroupDelMemberReqAnswerEvent, _New, _Current); } while (_Backup != _Current); }
            remove { EventHandler<DataEventArgs<ICmdResult>> _Backup = this.OnGroupDelMemberReqAnswerEvent; EventHandler<DataEventArgs<ICmdResult>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<ICmdResult>>)Delegate.Remove(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<ICmdResult>>>(ref this.OnGroupDelMemberReqAnswerEvent, _New, _Current); } while (_Backup != _Current); }
        }
        #endregion Events

        #region Methods

        public void PerformCmd(IParam param)
        {
            Send(param);
        }

        #endregion

        #region Private methods

        protected override void AddParsers()
        {
            var parser = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.PGroupDelMemberReq();

            parsingManager.AddParser(parser);

            var answerParser = new PAnswer("Calls");
            answerParser.ParsingResult +=
                new EventHandler<DataEventArgs<object>>(
                    groupDelMemberReqAnswer_ParsingResult);

            parsingManager.AddParser(answerParser);
        }

        private void groupDelMemberReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The blocker is broken on every parsed answer, before the type check, so it is
            // released even when the payload is not an ICmdResult or nobody is subscribed.
            blocker.Break();

            // A payload that is not an ICmdResult is dropped here without raising any event.
            var response = e.Data as ICmdResult;

            if (OnGroupDelMemberReqAnswerEvent != null && response != null)
                OnGroupDelMemberReqAnswerEvent(this, new DataEventArgs<ICmdResult>(response));
        }

        override protected void Error(IError e)
        {
            // With no OnError subscriber the error is neither logged nor forwarded.
            if (_E != null)
            {
                string message = "Object OnGroupDelMemberReq: " + e.ToString();
                CLogger.WriteLog(ELogLevel.ERROR, message);
                // Subscribers get a new Error carrying the prefixed text, not the original IError
                // instance.
                _E(this, new DataEventArgs<IError>(new Error.Error(message)));
            }
        }


        #endregion
    }
}
