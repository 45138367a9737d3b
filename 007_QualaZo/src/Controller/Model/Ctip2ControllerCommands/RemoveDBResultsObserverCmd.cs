/*
 * Detaches an IDBRecordsObserver's DoOnIDBRecord handler from the controller's OnDBRecord event.
 * Execute calls the facade only when an observer is set. The visit unsubscribes and sets bDone,
 * which Execute returns.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Windows;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	class RemoveDBResultsObserverCmd : ICtip2Cmd
	{
		public RemoveDBResultsObserverCmd(ICtip2ControllerElement cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
				DBRecordsObserver = null;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		private ICtip2ControllerElement cFacade = null;
		private bool bDone = false;

		private IDBRecordsObserver _DBRecordsObserver;
		public IDBRecordsObserver DBRecordsObserver
		{
			get { return _DBRecordsObserver; }
			set { _DBRecordsObserver = value; }
		}

		public void VisitCtip2Controller(ICtip2Controller controler)
		{
			// Precondition: DBRecordsObserver is non-null. Execute's guard is what ensures it.
			controler.OnDBRecord -= DBRecordsObserver.DoOnIDBRecord;
			bDone = true;
		}

		public bool Execute()
		{
			// With no observer the facade is skipped and bDone is returned unchanged.
			if (DBRecordsObserver != null)
			{
				cFacade.ServeCtip2Controller(this);
			}
			return bDone;
		}
	}
}
