using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	/// <summary>
	/// AutoChange command: asks the exchange to report changes of one sync type (phone book or call
	/// history) as they happen.
	/// </summary>
	internal class AutoChangeCmd : Ctip2AsynCmd, IAutoChangeCmd
	{
		public event EventHandler<DataEventMultiArgs<IAutoChangeCmd, ICmdResult>> OnResult;

		public event EventHandler<DataEventArgs<IAutoChangeCmd>> OnTimeOut;

		public AutoChangeParam Param { get; set; }

		public AutoChangeCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
			: base(cFacade, cidController, true)
		{
			// Param starts non-null, so the visit sends a request unless a caller sets it to null.
			this.Param = new AutoChangeParam();
		}

		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
		{
			if (this.Param != null)
			{
				// Each visit stamps the current command id into the shared Param before sending.
				this.Param.CId = this.CId.Value;
				controller.PerformAutoChangeReqCmd(this.Param);
				this.isDone = true;
			}
		}

		protected override void DoOnResult(ICmdResult result)
		{
			if (this.OnResult != null)
				this.OnResult(this, new DataEventMultiArgs<IAutoChangeCmd, ICmdResult>(this, result));
		}

		protected override bool DoOnExecute()
		{
			this.cFacade.ServeCtip2Controller(this);
			// True only means the request was handed to the controller; the outcome arrives
			// through OnResult or OnTimeOut.
			return this.isDone;
		}

		protected override void DoOnTimeOut()
		{
			if (this.OnTimeOut != null)
				this.OnTimeOut(this, new DataEventArgs<IAutoChangeCmd>(this));
		}
	}
}
