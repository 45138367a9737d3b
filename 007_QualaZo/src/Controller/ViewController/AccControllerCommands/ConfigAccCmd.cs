/*
 * Asks the account configuration controller to configure a contact through a facade visit. A null
 * facade is rejected at construction.
 */
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.AccControllerCommands
{
	class ConfigAccCmd : IAccCtrlCmd, IAbstractCommand

	{
		private Contact _contact = null;
		private IContentFacade cFacade = null;
		private bool isDone = false;

		public ConfigAccCmd(IContentFacade cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
			}
			else { throw new System.ArgumentNullException(); }
		}
		public void VisitAccController(IAccConfigController controler)
		{
			// With Contact null, Configure is not called and isDone keeps its previous value.
			if (null != Contact)
			{
				// Configure returns a nullable bool; a null answer counts as failure.
				isDone = controler.Configure(Contact) ?? false;
			};
		}

		public Contact Contact { get => _contact; set => _contact = value; }
		#region IAbstractCommand Members

		public bool Execute()
		{
			cFacade.ServeAccConfigController(this);
			return isDone;
		}
		#endregion

	}
}
