/*
 * Starts observation of services. After the base Execute gains a CId, the facade serves this
 * command to the CTIP2 controller. Its visit writes the CId into the RegisterParam and calls
 * StartServicesObservation. A result is raised as OnResult; because the base runs with general
 * timeout on, timeouts go to the shared timeout command.
 */
using System;

using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands {
	class RegisterServiceCmd: Ctip2AsynCmd, IRegisterServiceCmd {
		public event EventHandler<DataEventMultiArgs<RegisterServiceCmd, ICmdResult>> OnResult;
		public event EventHandler<DataEventArgs<RegisterServiceCmd>> OnTimeOut;
		RegisterParam param;
		public RegisterServiceCmd( ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController ) : base( cFacade, cidController, true ) { }

		public RegisterParam Param {
			get { return param; }
			set { param = value; }
		}

		protected override void DoOnVisitCtip2Controller( ICtip2Controller controller ) {
			// With no Param set nothing is sent and Execute returns false.
			if( Param != null ) {
				Param.CId = CId.Value;
				controller.StartServicesObservation( Param );
				isDone = true;
			}
		}

		protected override void DoOnResult( ICmdResult result ) {
			if( OnResult != null ) {
				OnResult( this, new DataEventMultiArgs<RegisterServiceCmd, ICmdResult>( this, result ) );
			}
		}

		protected override bool DoOnExecute() {
			cFacade.ServeCtip2Controller( this );
			return isDone;
		}

		protected override void DoOnTimeOut() {
			if( OnTimeOut != null ) {
				OnTimeOut( this, new DataEventArgs<RegisterServiceCmd>( this ) );
			}
		}
	}


}
