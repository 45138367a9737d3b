/*
 * Shuts the application down as a visitor command: Execute hands itself to the content facade,
 * which calls back VisitMainController, and the Boolean returned by the controller's Shutdown
 * becomes Execute's result.
 */
using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.MainControllerCommands
{
	/// <summary>
	/// Konczy aplikacje
	/// </summary>
	class ShutdownCmd : IMainCtrlCmd
	{
		private bool IsDone = false;
		private IContentFacade cFacade = null;


		public ShutdownCmd(IContentFacade cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		public bool Execute()
		{
			cFacade.ServeMainController(this);
			return IsDone;
		}

		public void VisitMainController(IMainController controller)
		{
			IsDone = controller.Shutdown();
		}
	}
}
