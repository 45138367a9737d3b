/*
 * Sends a group-free request and reports the answer back to listeners. PerformCmd hands the
 * parameters to Send. AddParsers registers a PGroupFreeReq parser and a PAnswer parser for
 * "Calls". The PAnswer result handler calls blocker.Break and then raises OnGroupFreeReq when the
 * result is an ICmdResult. Errors are re-raised through OnError with an object prefix.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
	using System;
	using QualaZo.QualaZo_II.Tools;
	using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
	using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
	using QualaZo.Model.ModelApi.Communication;
	using QualaZo.Model.ModelApi.Communication.Error;
	using QualaZo.Model.Communication.Protocols.Ctip2.Params;

	class GroupFreeReq : Base, IGroupFreeReq
	{
		public GroupFreeReq(IParsingManager pManager, ICTIP2FrameWriter frameWriter, Blocker blocker) :
			base(pManager, frameWriter, blocker, "Calls")
		{
		}

		public override event EventHandler<DataEventArgs<IError>> OnError;
		public void PerformCmd(IParam param)
		{
			Send(param);
		}

		public event EventHandler<DataEventArgs<ICmdResult>> OnGroupFreeReq;
		protected override void AddParsers()
		{
		    parsingManager.AddParser(new Parsers.PGroupFreeReq());
			PAnswer PAnswerWork = new PAnswer("Calls");
			PAnswerWork.ParsingResult += new EventHandler<DataEventArgs<object>>(groupFreeReqAnswer_ParsingResult);
			parsingManager.AddParser(PAnswerWork);
		}

		private void groupFreeReqAnswer_ParsingResult(object sender, DataEventArgs<object> e)
		{
			// Break runs before any check, so it happens even when no handler is attached or the
			// data is not an ICmdResult.
			blocker.Break();
			ICmdResult CmdResult = e.Data as ICmdResult;
			if (OnGroupFreeReq != null && CmdResult != null)
			{
				OnGroupFreeReq(this, new DataEventArgs<ICmdResult>(CmdResult));
			}
		}

		protected override void Error(IError e)
		{
			if (OnError != null)
			{
				// The incoming error is concatenated as text and wrapped in a new Error.
				OnError(this, new DataEventArgs<IError>(new Error.Error(String.Concat("Object OnGroupFreeReq: ", e))));
			}
		}
	}
}
