/*
 * Adds a service contact to the database controller's services group. Execute passes the command
 * to the facade, which calls back VisitPhoneCTIDatabaseController. That call forwards to the
 * private VisitDatabaseController, which performs the Add. A null facade is rejected at
 * construction, and a null ServiceButton makes the command do nothing.
 */
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using System;
using QualaZo.Controller.Model.PhoneCTI;

namespace QualaZo.Controller.Model.DatabaseControllerCommands
{
	class AddServiceCmd : DatabaseCmd, IAbstractCommand
	{
		Contact _serviceButton = null;
		private IDatabaseControllerElement cFacade = null;
		/// <summary>
		/// isDone is never reset, so once an add succeeds, later Execute calls also return true.
		/// </summary>
		private bool isDone = false;
		public AddServiceCmd(IDatabaseControllerElement cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
				ServiceButton = null;
			}
			else { throw new System.ArgumentNullException(); }
		}
		private void VisitDatabaseController(IDatabaseController controller)
		{
			// Without a ServiceButton, nothing is added and Execute returns false.
			if (null != ServiceButton)
			{
				// The target group is read from the controller itself, so callers choose only the
				// contact.
				controller.Add(ServiceButton, controller.ServicesGroup);
				isDone = true;
			};
		}

		public bool Execute()
		{
			cFacade.ServeDatabaseController(this);
			return isDone;
		}

		public Contact ServiceButton { get => _serviceButton; set => _serviceButton = value; }
		#region IDatabaseControllerElement Members
		#region Commands visitors
		#region Visitor for PhoneCTIDatabaseController
		public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
		{
			VisitDatabaseController(controller);
		}
		#endregion
		#endregion
		#endregion
	}
}
