/*
 * Sends a create-group request and turns what the parsers produce into events. The base receives
 * the parsing manager, frame writer, blocker and the "Calls" tag. AddParsers registers three
 * parsers and wires handlers to two of them. The answer parser releases the blocker and raises
 * OnCreateGroupReq. The result parser forwards its data through OnGroupeventFeedback. Errors
 * reported by the base are wrapped with a prefix and raised through OnError.
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSAck;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class CreateGroupReq : Base, ICreateGroupReq
    {
        public CreateGroupReq(IParsingManager pManager,
            ICTIP2FrameWriter frameWriter,
            Blocker blocker)
            : base(pManager, frameWriter, blocker, "Calls")
        {

        }

        public override event System.EventHandler<DataEventArgs<IError>> OnError;

        public void PerformCmd(IParam param)
        {
            // The parameter goes straight to the base Send. The reply does not come back as a
            // return value; it arrives through the parsers registered in AddParsers.
            Send(param);
        }

        public event System.EventHandler<DataEventArgs<ICmdResult>> OnCreateGroupReq;

        public event System.EventHandler<DataEventArgs<object>> OnGroupeventFeedback;

        protected override void AddParsers()
        {
            // This parser is registered without a result handler, so nothing in this class reacts
            // to its output.
            PCreateGroupReq p1 = new PCreateGroupReq();
            this.parsingManager.AddParser(p1);

            PAnswer p2 = new PAnswer("Calls");
            p2.ParsingResult += new System.EventHandler<DataEventArgs<object>>(CreateGroupReqAnswer_ParsingResult);
            this.parsingManager.AddParser(p2);

            PCreateGroupReqResult p3 = new PCreateGroupReqResult();
            p3.ParsingResult += new System.EventHandler<DataEventArgs<object>>(createGroupAnswer_ParsingResult);
            this.parsingManager.AddParser(p3);
        }

        void createGroupAnswer_ParsingResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e)
        {
            if (null != OnGroupeventFeedback)
            {
                OnGroupeventFeedback.Invoke(this, new DataEventArgs<object>(e.Data));
            }
        }

        void CreateGroupReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
        {
            // The blocker is released before the cast. It is therefore released even when the data
            // is not an ICmdResult or nobody is subscribed, in which case no event fires.
            blocker.Break();
            QualaZo.Model.ModelApi.Communication.ICmdResult answer = (e.Data as QualaZo.Model.ModelApi.Communication.ICmdResult);
            if (null != OnCreateGroupReq && null != answer)
            {
                OnCreateGroupReq.Invoke(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>(answer));
            }
        }

        protected override void Error(IError e)
        {
            if (null != OnError)
            {
                OnError.Invoke(this, new DataEventArgs<IError>(new Error.Error("Object OnCreateGroupReq: " + e)));
            }
        }
    }
}
