/*
 * Issues a group dial request and reports its outcome. PerformCmd passes the parameter to the base
 * Send. AddParsers registers a request parser and a "Calls" answer parser with the shared parsing
 * manager. When an answer parses, the waiting blocker is released and the result goes to
 * OnGroupDialReq subscribers.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
	internal class GroupDialReq : Base, IGroupDialReq, IBase
	{
		public override event EventHandler<DataEventArgs<IError>> OnError;

		public event EventHandler<DataEventArgs<ICmdResult>> OnGroupDialReq;

        public GroupDialReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker)
            : base(pManager, frameWriter, blocker, "Calls")
		{
		}

		public void PerformCmd(IParam param)
		{
			Send(param);
		}

		protected override void AddParsers()
		{
			PGroupDialReq p = new PGroupDialReq();
			parsingManager.AddParser(p);
			PAnswer parser = new PAnswer("Calls");
			// Only the answer parser gets a handler; the request parser is registered without one.
			parser.ParsingResult += groupDialReqAnswer_ParsingResult;
			parsingManager.AddParser(parser);
		}

		private void groupDialReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
		{
			// The blocker is released before the type check, so an answer that is not an
			// ICmdResult still unblocks the caller but raises no event.
			blocker.Break();
			ICmdResult cmdResult = e.Data as ICmdResult;
			if (this.OnGroupDialReq != null && cmdResult != null)
			{
				this.OnGroupDialReq(this, new DataEventArgs<ICmdResult>(cmdResult));
			}
		}

		protected override void Error(IError e)
		{
			if (this.OnError != null)
			{
				this.OnError(this, new DataEventArgs<IError>(new Error.Error("Object OnGroupDialReq: " + e.ToString())));
			}
		}
	}
}
