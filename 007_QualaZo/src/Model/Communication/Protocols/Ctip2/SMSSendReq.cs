/*
 * Sends an SMS request through the inherited Send and reports two kinds of replies. The PAnswer
 * parser for "SMS" yields the command's ICmdResult, which breaks the shared blocker and is raised
 * on OnSMSSendReqAnswer. A sending-answer parser and a report parser share one handler that wraps
 * each ISMSSendAnswer in an SMSSendReqResult and raises it on OnRecord. Only the answer path
 * breaks the blocker; record results never do. Errors are logged with a prefix and re-raised on
 * OnError only while it has subscribers, and every event subscribes through a compare-exchange
 * retry loop.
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
    class SMSSendReq: Base, ISMSSendReq
    {

        #region error

        /// <summary>
        /// Backing delegate for OnError, null until a handler is added; Error uses that null check
        /// to decide whether to log at all.
        /// </summary>
        private EventHandler<DataEventArgs<IError>> _E;

        override public event EventHandler<DataEventArgs<IError>> OnError
        {
            // Retry loop: CompareExchange stores _New only if _E still equals _Current, and
            // returns what it found. A mismatch means another thread changed the chain, so the
            // combine is redone on the fresh value.
            add { EventHandler<DataEventArgs<IError>> _Backup = this._E; EventHandler<DataEventArgs<IError>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<IError>>)Delegate.Combine(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref _E, _New, _Current); } while (_Backup != _Current); }
            remove { EventHandler<DataEventArgs<IError>> _Backup = this._E; EventHandler<DataEventArgs<IError>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<IError>>)Delegate.Remove(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref this._E, _New, _Current); } while (_Backup != _Current); }
        }

        #endregion error

        #region Constructors
        public SMSSendReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) : base(pManager, frameWriter, blocker, "SMS") { }
        #endregion Constructors

        #region Events
        /// <summary>
        /// Private backing delegate for the public OnSMSSendReqAnswer event, reachable only through
        /// its accessors.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqAnswerEvent;

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqAnswer
        {
            add { EventHandler<DataEventArgs<ICmdResult>> _Backup = this.OnSMSSendReqAnswerEvent; EventHandler<DataEventArgs<ICmdResult>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<ICmdResult>>)Delegate.Combine(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<ICmdResult>>>(ref this.OnSMSSendReqAnswerEvent, _New, _Current); } while (_Backup != _Current); }
            remove { EventHandler<DataEventArgs<ICmdResult>> _Backup = this.OnSMSSendReqAnswerEvent; EventHandler<DataEventArgs<ICmdResult>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<ICmdResult>>)Delegate.Remove(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<ICmdResult>>>(ref this.OnSMSSendReqAnswerEvent, _New, _Current); } while (_Backup != _Current); }
        }

        /// <summary>
        /// Raised with an SMSSendReqResult for each Sending_ANS and Report_EV of a sent message.
        /// </summary>
        private EventHandler<DataEventArgs<Object>> OnRecSENDEvent;

        /// <summary>
        /// Public name OnRecord differs from its backing field OnRecSENDEvent; both refer to the
        /// same chain.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> OnRecord
        {
            add { EventHandler<DataEventArgs<Object>> _Backup = this.OnRecSENDEvent; EventHandler<DataEventArgs<Object>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<Object>>)Delegate.Combine(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<Object>>>(ref this.OnRecSENDEvent, _New, _Current); } while (_Backup != _Current); }
            remove { EventHandler<DataEventArgs<Object>> _Backup = this.OnRecSENDEvent; EventHandler<DataEventArgs<Object>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<Object>>)Delegate.Remove(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<Object>>>(ref this.OnRecSENDEvent, _New, _Current); } while (_Backup != _Current); }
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
            // Registered with no result handler, so whatever it parses raises no event of this
            // class.
            var parserSMS = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.PSMSSendReq();

            parsingManager.AddParser(parserSMS);

            var answerParser = new PAnswer("SMS");
            answerParser.ParsingResult +=
                new EventHandler<DataEventArgs<object>>(
                    SMSSendReqAnswer_ParsingResult);

            parsingManager.AddParser(answerParser);

            // Qualified by namespace because PResult types exist in several Parsers
            // sub-namespaces.
            var sendingParser = new Parsers.SMSSendReq.PResult();
            // This parser and the report parser feed one handler, which sends with this as sender,
            // so subscribers cannot tell from the sender which parser produced a record.
            sendingParser.ParsingResult += SMSSendReqRecord_ParsingResult;
            parsingManager.AddParser(sendingParser);

            var reportParser = new Parsers.SMSReport.PResult();
            reportParser.ParsingResult += SMSSendReqRecord_ParsingResult;
            parsingManager.AddParser(reportParser);
        }

        private void SMSSendReqRecord_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Results that do not implement ISMSSendAnswer are dropped silently, and this path
            // never touches the blocker.
            var answer = e.Data as ModelApi.Communication.Ctip2.ISMSSendAnswer;
            if (OnRecSENDEvent != null && answer != null)
                OnRecSENDEvent(this, new DataEventArgs<object>(new SMSSendReqResult(answer)));
        }

        private void SMSSendReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The blocker is broken before the cast and the subscriber check, so any answer frame
            // releases it, whatever its payload.
            blocker.Break();

            var response = e.Data as ICmdResult;

            if (OnSMSSendReqAnswerEvent != null && response != null)
                OnSMSSendReqAnswerEvent(this, new DataEventArgs<ICmdResult>(response));
        }
        
        override protected void Error(IError e)
        {
            if (_E != null)
            {
                // The prefix names the class so log lines and OnError messages can be told apart
                // from the other request objects.
                string message = "Object SMSSendREQ: " + e.ToString();
                CLogger.WriteLog(ELogLevel.ERROR, message);
                _E(this, new DataEventArgs<IError>(new Error.Error(message)));
            }
        }

        #endregion
    }
}
