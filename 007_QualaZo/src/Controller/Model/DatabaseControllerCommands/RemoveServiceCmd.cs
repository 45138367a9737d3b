/*
 * Removes a service-button Contact through the database controller. Execute hands the command to
 * the facade, which calls back VisitPhoneCTIDatabaseController. That method passes the phone
 * controller on to the private VisitDatabaseController, which removes ServiceButton only when it
 * is set and then marks isDone, so a fresh command with no button returns false.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.PhoneCTI;
using System;
using SeldaRix.Data;


namespace QualaZo.Controller.Model.DatabaseControllerCommands
{
	class RemoveServiceCmd : DatabaseCmd
	{
		public RemoveServiceCmd(IDatabaseControllerElement cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
				ServiceButton = null;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		IDatabaseControllerElement cFacade = null;
		bool isDone = false;

		private Contact _ServiceButton;
		public Contact ServiceButton
		{
			get { return _ServiceButton; }
			set { _ServiceButton = value; }
		}

		private void VisitDatabaseController(IDatabaseController controller)
		{
			if (ServiceButton != null)
			{
				controller.Remove(ServiceButton);
				isDone = true;
			}
		}

		public bool Execute()
		{
			cFacade.ServeDatabaseController(this);
			return isDone;
		}

		public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
		{
			VisitDatabaseController(controller);
		}
	}
}
