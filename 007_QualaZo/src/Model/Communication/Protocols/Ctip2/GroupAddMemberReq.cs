/*
 * Sends a group-add-member request through the inherited Send and reports the answer back as an
 * event. AddParsers registers two parsers with the parsing manager, one for the request and one
 * for the answer. Only the answer parser has a handler here. That handler calls blocker.Break and
 * raises OnGroupAddMemberReq when the result is an ICmdResult. Errors from the base are wrapped
 * with an object-name prefix and raised through OnError.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// This method enables a subscriber to add others into the system records.
    /// </summary>
    class GroupAddMemberReq : Base, IGroupAddMemberReq
    {
        #region con/des
        public GroupAddMemberReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Model.Communication.Protocols.Ctip2.Blocker blocker)
            : base(pManager, frameWriter, blocker, "Calls")
        {

        }
        #endregion

        #region overrides
        public override event EventHandler<DataEventArgs<IError>> OnError;
        #endregion

        #region IGroupAddMemberReq implementations
        public void PerformCmd(Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            Send(param);
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupAddMemberReq;
        #endregion

        #region Base

        protected override void AddParsers()
        {
            Protocols.Ctip2.Parsers.PGroupAddMemberReq pGroupAddMemberReq = new Protocols.Ctip2.Parsers.PGroupAddMemberReq();
            parsingManager.AddParser(pGroupAddMemberReq);

            // The answer parser is built with the base objectName and is the only parser whose
            // results are handled here; the request parser is registered without a subscriber.
            Parsers.Common.PAnswer pAnswer = new Protocols.Ctip2.Parsers.Common.PAnswer(objectName);
            pAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(groupAddMemberReqAnswer_ParsingResult);
            parsingManager.AddParser(pAnswer);
        }
        private void groupAddMemberReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs before the type check and the subscriber check, so it happens even when
            // the answer is not an ICmdResult or nobody listens.
            blocker.Break();

            ICmdResult rsp = e.Data as ICmdResult;
            // Results that are not ICmdResult are dropped without any error.
            if (OnGroupAddMemberReq != null && rsp != null)
            {
                OnGroupAddMemberReq(this, new DataEventArgs<ICmdResult>(rsp));
            }
        }
        protected override void Error(IError e)
        {
            if (OnError != null)
            {
                // With no OnError subscriber, the error is discarded.
                OnError(this, new DataEventArgs<IError>(new Error.Error("Object GroupAddMemberREQ: " + e.ToString())));
            }
        }

        #endregion
    }
}
