/*
 * Asynchronous login command. Execution dispatches it through the facade to the Ctip2 controller's
 * PerformLogCmd. The base class's result and timeout callbacks surface as the OnResult and
 * OnTimeOut events, each carrying this command.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands {
	class LoginCmd : Ctip2AsynCmd, ILoginCmd {
		public event EventHandler<DataEventMultiArgs<LoginCmd, ICmdResult>> OnResult;
		public event EventHandler<DataEventArgs<LoginCmd>> OnTimeOut;

		public LoginCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) : base(cFacade, cidController, true) { }

		public LoginParam Param { get; set; }


		protected override void DoOnVisitCtip2Controller(ICtip2Controller controller) {
			// Without Param nothing is sent, and the visit leaves isDone untouched.
			if(Param != null) {
				Param.CId = this.CId.Value;
				controller.PerformLogCmd(this.Param);
				isDone = true;
			}
		}
		protected override void DoOnResult(ICmdResult result) {
			if(OnResult != null) {
				OnResult(this, new DataEventMultiArgs<LoginCmd, ICmdResult>(this, result));
			}
		}
		protected override bool DoOnExecute() {
			cFacade.ServeCtip2Controller(this);
			return isDone;
		}
		protected override void DoOnTimeOut() {
			if(OnTimeOut != null) {
				OnTimeOut(this, new DataEventArgs<LoginCmd>(this));
			}
		}
	}
}
