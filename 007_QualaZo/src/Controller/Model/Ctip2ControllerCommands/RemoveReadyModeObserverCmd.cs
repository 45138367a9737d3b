/*
 * Removes an IReadyMadeObserver from the controller. Execute goes through the facade only when an
 * observer is set. The visit calls RemoveReadyMadeObserver and sets bDone, which Execute reports.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	class RemoveReadyModeObserverCmd : ICtip2Cmd
	{
		public RemoveReadyModeObserverCmd(ICtip2ControllerTimeoutElement cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
				ReadyMadeObserver = null;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		private ICtip2ControllerTimeoutElement cFacade = null;
		private bool bDone = false;

		private IReadyMadeObserver _ReadyMadeObserver;
		public IReadyMadeObserver ReadyMadeObserver
		{
			get { return _ReadyMadeObserver; }
			set { _ReadyMadeObserver = value; }
		}

		public void VisitCtip2Controller(ICtip2Controller controler)
		{
			// The observer is passed without a null check; Execute's guard supplies that
			// precondition.
			controler.RemoveReadyMadeObserver(ReadyMadeObserver);
			bDone = true;
		}

		public bool Execute()
		{
			// With no observer nothing is served and bDone keeps its earlier value.
			if (ReadyMadeObserver != null)
			{
				cFacade.ServeCtip2Controller(this);
			}
			return bDone;
		}
	}
}
