/*
 * Sends a three-party call request. The base Execute gains a CId, and DoOnExecute asks the facade
 * to serve this command to the CTIP2 controller. The resulting visit writes that CId into Param
 * and passes Param to PerformCallCmd. The outcome comes back through Result and is raised as
 * OnResult; because the base is built with general timeout on, a timeout runs the shared timeout
 * command.
 */
using System;

using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls {
	class ThreePTYCmd : Ctip2AsynCmd, IThreePTYCmd, ICallCRCmd{
		public event EventHandler<DataEventMultiArgs<ThreePTYCmd, ICmdResult>> OnResult;
		public event EventHandler<DataEventArgs<ThreePTYCmd>> OnTimeOut;
		
		public ThreePTYCmd(
			ICtip2ControllerTimeoutElement cFacade,
			ICtip2CommandsController cidController
		) : base( cFacade, cidController, true ) { }

		
		protected override void DoOnVisitCtip2Controller( ICtip2Controller controller ) {
			// Without Param nothing is sent and isDone stays false, so Execute returns false.
			if( Param != null ) {
				Param.CId = CId.Value;
				controller.PerformCallCmd( Param );
				isDone = true;
			}
		}

		protected override void DoOnResult( ICmdResult result ) {
			if( OnResult != null ) {
				OnResult( this, new DataEventMultiArgs<ThreePTYCmd, ICmdResult>( this, result ) );
			}
		}

		protected override void DoOnTimeOut() {
			if( OnTimeOut != null ) {
				OnTimeOut( this, new DataEventArgs<ThreePTYCmd>( this ) );
			}
		}

		protected override bool DoOnExecute() {
			cFacade.ServeCtip2Controller( this );
			return isDone;
		}

		public ThreePTYParam Param {
			get;
			set;
		}

		#region ICallCRCmd Members

		public string GetCR() {
			// A CR that was never set is returned as an empty string.
			return Param.CR ?? string.Empty;
		}

		#endregion
	}
}
