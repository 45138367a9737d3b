using System;
using System.Collections.Concurrent;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	/// <summary>
	/// SendChange command: one changed row of the phone book or call history (add, edit, delete)
	/// sent to the exchange.
	/// </summary>
	internal class SendChangeCmd : Ctip2AsynCmd, ISendChangeCmd
	{
		public event EventHandler<DataEventMultiArgs<ISendChangeCmd, ICmdResult>> OnResult;

		public event EventHandler<DataEventArgs<ISendChangeCmd>> OnTimeOut;

		public SendChangeParam Param { get; set; }

		/// <summary>
		/// Items chosen for deletion: owner id to item id.
		/// </summary>
		public ConcurrentDictionary<int, int> ItemsToDel { get; } = new ConcurrentDictionary<int, int>();

		public SendChangeCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
			: base(cFacade, cidController, true)
		{
			this.Param = new SendChangeParam();
		}

		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			if (this.Param != null)
			{
				this.Param.CId = this.CId.Value;
				controller.PerformSendChangeReqCmd(this.Param);
				this.isDone = true;
			}
		}

		protected override void DoOnResult(ICmdResult result)
		{
			if (this.OnResult != null)
				this.OnResult(this, new DataEventMultiArgs<ISendChangeCmd, ICmdResult>(this, result));
		}

		protected override bool DoOnExecute()
		{
			this.cFacade.ServeCtip2Controller(this);
			return this.isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (this.OnTimeOut != null)
				this.OnTimeOut(this, new DataEventArgs<ISendChangeCmd>(this));
		}
	}
}
