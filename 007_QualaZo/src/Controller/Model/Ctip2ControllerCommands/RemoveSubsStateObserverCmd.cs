/*
 * Detaches a subscriber-state observer from the Ctip2 controller. Execute passes the command to
 * the content facade only when AltSubsStateObserver is set. The facade's callback to
 * VisitCtip2Controller calls RemoveSubsStateObserver and sets bDone. Execute returns bDone, so a
 * fresh command with no observer set returns false.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	class RemoveSubsStateObserverCmd : ICtip2Cmd
	{
		public RemoveSubsStateObserverCmd(IContentFacade cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
				AltSubsStateObserver = null;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		private IContentFacade cFacade = null;
		private bool bDone = false;

		private ISubsStateObserver _AltSubsStateObserver;
		public ISubsStateObserver AltSubsStateObserver
		{
			get { return _AltSubsStateObserver; }
			set { _AltSubsStateObserver = value; }
		}

		public void VisitCtip2Controller(ICtip2Controller controler)
		{
			controler.RemoveSubsStateObserver(AltSubsStateObserver);
			bDone = true;
		}

		public bool Execute()
		{
			if (AltSubsStateObserver != null)
			{
				cFacade.ServeCtip2Controller(this);
			}
			return bDone;
		}
	}
}
