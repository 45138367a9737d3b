/*
 * Sends an SMS registration command and turns parsed replies into events. The base class gets the
 * node name "SMS". AddParsers registers three parsers with the parsing manager. The answer parser
 * releases the blocker and reports the command result. The result parser forwards registration
 * info. Errors are rewrapped with an object prefix before OnError is raised.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class SMSRegisterReq : Base, ISMSRegisterReq
    {
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSRegisterReq;
        public event EventHandler<DataEventArgs<object>> OnSMSRegisterInfoAns;
        public override event EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>> OnError;

        public SMSRegisterReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "SMS")
        {

        }

        #region Interface ISMSRegisterReq
        public void PerformCmd(IParam param)
        {
            // The parameter goes through the base class Send, and replies arrive later through the
            // registered parsers.
            Send(param);
        }
        #endregion

        #region Virtual abstract overrides
        protected override void AddParsers()
        {
            // No handler is attached to this parser here, so its results raise no event from this
            // class.
            PSMSRegisterReq pSMSRegisterReq = new PSMSRegisterReq();
            parsingManager.AddParser(pSMSRegisterReq);

            PAnswer pAnswer = new PAnswer("SMS");
            pAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(SMSRegisterReqAnswer_ParsingResult);
            parsingManager.AddParser(pAnswer);

            PSMSRegisterReqResult pSMSRegisterReqResult = new PSMSRegisterReqResult();
            pSMSRegisterReqResult.ParsingResult += new EventHandler<DataEventArgs<object>>(SmsRegisterAnswer_ParsingResult);
            parsingManager.AddParser(pSMSRegisterReqResult);
        }

        void SmsRegisterAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            if (OnSMSRegisterInfoAns != null)
            {
                // The parsed object is passed on unchanged, with this instance as sender instead
                // of the parser.
                OnSMSRegisterInfoAns(this, new DataEventArgs<object>(e.Data));
            }
        }

        private void SMSRegisterReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The blocker is released before the type check, so any answer ends a waiting call,
            // even when the data is not an ICmdResult and no event follows.
            blocker.Break();
            ICmdResult cmdRes = e.Data as ICmdResult;
            if (OnSMSRegisterReq != null && cmdRes != null)
            {
                OnSMSRegisterReq(this, new DataEventArgs<ICmdResult>(cmdRes));
            }
        }

        protected override void Error(QualaZo.Model.ModelApi.Communication.Error.IError e) 
        {
            if (OnError != null)
            {
                // The message reads "Object SMSRegisterReq: " followed by the incoming error's
                // ToString(). Nothing is raised when no one subscribes.
                OnError(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>
                    (new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error("Object SMSRegisterReq: " + e.ToString())));
            }            
        }
        #endregion
    }
}
