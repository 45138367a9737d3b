/*
 * Base of the CTIP2 asynchronous commands, managing one correlation id and the controller's queue
 * around each request. Execute first gains a CId that carries a timeout callback, then lets the
 * subclass serve itself to a controller. The visit stores that controller and queues the command
 * before the subclass sends. A result or a timeout ends the cycle by releasing the CId and
 * removing the command from the queue.
 */
using System;

using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands {
	abstract class Ctip2AsynCmd: ICtip2AsynCmd{
		protected abstract void DoOnVisitCtip2Controller( ICtip2Controller controller );
		protected abstract void DoOnResult( QualaZo.Model.ModelApi.Communication.ICmdResult result );
		protected abstract void DoOnTimeOut();
		protected abstract bool DoOnExecute();
		ICtip2Controller controller = null;
		protected ICtip2ControllerTimeoutElement cFacade = null;
		protected ICtip2CommandsController cidController = null;
		ushort? cID = null;
		/// <summary>
		/// When true, a timeout runs a TimeOutCmd with a generic message instead of the subclass
		/// DoOnTimeOut.
		/// </summary>
		bool generalTimeout = false;
		protected bool isDone = false;
		public Ctip2AsynCmd( ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController, bool generalTimeout ) {
			if( cFacade != null && cidController != null ) {
				this.cFacade = cFacade;
				this.cidController = cidController;
				this.generalTimeout = generalTimeout;
			} else {
				throw new ArgumentNullException();
			}

		}

		/// <summary>
		/// The CId is taken before DoOnExecute runs because the subclass visit reads CId.Value.
		/// </summary>
		private void GainCId() {
			cID = cidController.GetCId( new CIdTimeOut( DoOnTimeout ) );
		}

		void DoOnTimeout( ushort cid ) {
			try {
				if( !generalTimeout ) {
					DoOnTimeOut();
				} else {
					// The message reads CId.Value, so it has to be built before the finally block
					// releases the CId.
					new TimeOutCmd( cFacade ) { Message = I18N._("Timeout for CTIP2 command CId= ") + CId.Value.ToString() }.Execute();
				}
			} finally {
				RemoveFromQueue();
				ReleaseCId();
			}
		}

		/// <summary>
		/// If no CId is held, CId.Value throws inside the try and the exception is swallowed, so a
		/// repeated release does nothing.
		/// </summary>
		public void ReleaseCId() {
			try {
				cidController.ReleaseCId( CId.Value );
				CId = null;
			} catch {
			}
		}

		public ushort? CId {
			get {
				return cID;
			}
			protected set {
				cID = value;
			}
		}

		public void VisitCtip2Controller( ICtip2Controller controller ) {
			this.controller = controller;
			AddToQueue();
			DoOnVisitCtip2Controller( controller );
		}

		public void Result( QualaZo.Model.ModelApi.Communication.ICmdResult result ) {
			ReleaseCId();
			if( result != null ) {
				DoOnResult( result );
			}
			RemoveFromQueue();
		}

		public bool Execute() {
			GainCId();
			return DoOnExecute();
		}

		private void AddToQueue() {
			controller.AddAsynCmdForProcess( this );
		}

		public void RemoveFromQueue() {
			controller.RemoveAsynCmdForProcess( this );
		}

	}
}
