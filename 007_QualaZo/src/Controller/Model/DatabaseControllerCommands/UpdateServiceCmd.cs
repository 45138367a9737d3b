/*
 * Triggers a contact save on the phone CTI database controller once a service contact is set.
 * Execute hands the command to the facade, which calls back VisitPhoneCTIDatabaseController. A
 * null facade is rejected at construction.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.PhoneCTI;
using System;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.DatabaseControllerCommands
{
	class UpdateServiceCmd : DatabaseCmd, IAbstractCommand
	{
		Contact _serviceButton = null;
		private IDatabaseControllerElement cFacade = null;
		private bool isDone = false;

		public UpdateServiceCmd(IDatabaseControllerElement cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
				ServiceButton = null;
			}
			else { throw new System.ArgumentNullException(); }
		}

		public bool Execute()
		{
			cFacade.ServeDatabaseController(this);
			return isDone;
		}

		public Contact ServiceButton { get => _serviceButton; set => _serviceButton = value; }

		/// <summary>
		/// The changed service contact is stored with the other contacts.
		/// </summary>
		public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
		{
			// ServiceButton only gates the update; with it null, nothing is saved and Execute
			// returns false.
			if (ServiceButton != null)
			{
				// The contact object itself is not passed on; the controller receives only the
				// SaveContacts update type.
				controller.Update(QualaZo.Controller.ViewController.Commands.UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts);
				isDone = true;
			}
		}
	}
}
