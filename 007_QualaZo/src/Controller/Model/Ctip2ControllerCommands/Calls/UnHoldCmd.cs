/*
 * Takes a held call off hold as an asynchronous command. Executing routes it through the facade to
 * the Ctip2 controller, which performs the call command. The base class later delivers either a
 * result or a timeout, re-raised as OnResult or OnTimeOut with this command attached.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls {
	class UnHoldCmd : Ctip2AsynCmd, IUnHoldCmd {
		public event EventHandler<DataEventMultiArgs<UnHoldCmd, ICmdResult>> OnResult;
		public event EventHandler<DataEventArgs<UnHoldCmd>> OnTimeOut;

		public UnHoldCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true) { }

		public UnHoldParam Param { get; set; }

		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller) {
			if(Param != null) {
				// The command's own CId is stamped onto the parameters before they are sent.
				Param.CId = this.CId.Value;
				controller.PerformCallCmd(this.Param);
				isDone = true;
			}
		}
		protected override void DoOnResult(ICmdResult result) {
			if(OnResult != null) {
				OnResult(this, new DataEventMultiArgs<UnHoldCmd, ICmdResult>(this, result));
			}
		}
		protected override void DoOnTimeOut() {
			if(OnTimeOut != null) {
				OnTimeOut(this, new DataEventArgs<UnHoldCmd>(this));
			}
		}
		protected override bool DoOnExecute() {
			cFacade.ServeCtip2Controller(this);
			return isDone;
		}
		/// <summary>
		/// A missing CR reads as an empty string.
		/// </summary>
		public string GetCR() {
			return this.Param.CR ?? string.Empty;
		}
	}
}
