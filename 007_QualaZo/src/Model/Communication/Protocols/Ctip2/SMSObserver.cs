/*
 * Turns parsed SMS acknowledgement frames and received-SMS frames into events. AddParsers
 * registers two PResult parsers with the shared parsing manager, one from the SMSAck namespace and
 * one from SMSReceive. Each parser is wired to a handler that forwards the parser's event args to
 * OnSMSAcknowledge or OnSMSReceive, with this object as the sender. Errors passed to Error are
 * logged with an "Object SMS" prefix and re-raised on OnError, but only while OnError has
 * subscribers.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.log4net;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSReceive;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class SMSObserver : Base, ISMSObserver
    {
        #region Parsers


        protected override void AddParsers()
        {
            // Fully qualified because both the SMSAck and SMSReceive namespaces are imported above
            // and each declares a PResult, so the bare name would be ambiguous.
            var parserResult = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck.PResult();
            parserResult.ParsingResult += new EventHandler<DataEventArgs<object>>(
                                              SMSAckParser_ParsingResult);

            parsingManager.AddParser(parserResult);


            var pRecSMS = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSReceive.PResult();
            pRecSMS.ParsingResult += new EventHandler<DataEventArgs<object>>(
                                              SMSRecParser_ParsingResult);

            parsingManager.AddParser(pRecSMS);
        }

        #endregion

        #region Constructors

        public SMSObserver(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) : base(pManager, frameWriter, blocker, "SMS") { }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Field-like events whose payload is typed only as object, so subscribers must cast the
        /// parsed result themselves.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> OnSMSAcknowledge;
        public event EventHandler<DataEventArgs<Object>> OnSMSReceive;

        private void SMSRecParser_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The parser's DataEventArgs instance is passed on as is, not wrapped; only the sender
            // changes to this object.
            if (OnSMSReceive != null)
                OnSMSReceive(this, e);
        }

        private void SMSAckParser_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (OnSMSAcknowledge != null)
                OnSMSAcknowledge(this, e);
        }

        #endregion Events




        #region error

        private EventHandler<DataEventArgs<IError>> _E;

        override public event EventHandler<DataEventArgs<IError>> OnError
        {
            // Same compare-exchange retry loop as the other accessors: the field is swapped only
            // if no other thread changed it since it was read, otherwise the combine is redone on
            // the newer chain.
            add { EventHandler<DataEventArgs<IError>> _Backup = this._E; EventHandler<DataEventArgs<IError>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<IError>>)Delegate.Combine(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref _E, _New, _Current); } while (_Backup != _Current); }
            remove { EventHandler<DataEventArgs<IError>> _Backup = this._E; EventHandler<DataEventArgs<IError>> _New, _Current; do { _Current = _Backup; _New = (EventHandler<DataEventArgs<IError>>)Delegate.Remove(_Current, value); _Backup = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IError>>>(ref this._E, _New, _Current); } while (_Backup != _Current); }
        }

        override protected void Error(IError e)
        {
            // No subscriber means the error is dropped without being logged.
            if (_E != null)
            {
                string message = "Object SMS: " + e.ToString();
                CLogger.WriteLog(ELogLevel.ERROR, message);
                _E(this, new DataEventArgs<IError>(new Error.Error(message)));
            }
        }

        #endregion
    }
}
