/*
 * Sends the GroupConfAcousticsReq command and reports what comes back through events. PerformCmd
 * hands the parameter to Send from Base. AddParsers registers a parser for the request element and
 * a PAnswer under the Calls node, whose result goes to groupConfAcousticsReqAnswer_ParsingResult.
 * That handler releases the blocker and raises OnGroupConfAcousticsReq. Errors passed to the Error
 * override are rewrapped and raised on OnError.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class GroupConfAcousticsReq : Base, IGroupConfAcousticsReq
    {
        public GroupConfAcousticsReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Calls")
        {
        }

        public override event EventHandler<DataEventArgs<IError>> OnError;

        #region IGroupConfAcousticsReq members

        public void PerformCmd(IParam param)
        {
            this.Send(param);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnGroupConfAcousticsReq;
        #endregion

        protected override void AddParsers()
        {
            PGroupConfAcousticsReq gRequest = new PGroupConfAcousticsReq();
            this.parsingManager.AddParser(gRequest);

            PAnswer gRequestAnswer = new PAnswer("Calls");
            // Only the answer parser is hooked to a handler; the request parser's results are not
            // handled here.
            gRequestAnswer.ParsingResult += new EventHandler<DataEventArgs<object>>(groupConfAcousticsReqAnswer_ParsingResult);
            this.parsingManager.AddParser(gRequestAnswer);
        }

        private void groupConfAcousticsReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // Break runs before the type check, so every answer parsed under Calls calls it, even
            // one whose data is not an ICmdResult and therefore raises no event.
            blocker.Break();

            ICmdResult res = e.Data as ICmdResult;
            if (OnGroupConfAcousticsReq != null && res != null)
                OnGroupConfAcousticsReq(this, new DataEventArgs<ICmdResult>(res));
        }

        protected override void Error(IError e)
        {
            // The message is prefixed with the event name: an error whose ToString is 'timeout'
            // becomes 'Object OnGroupConfAcousticsReq: timeout'. With no subscriber the error is
            // dropped.
            if (OnError != null)
                OnError(this, new DataEventArgs<IError>(new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error(string.Format("Object {0}{1}{2}", "OnGroupConfAcousticsReq", ": ", e.ToString()))));
        }
    }
}
