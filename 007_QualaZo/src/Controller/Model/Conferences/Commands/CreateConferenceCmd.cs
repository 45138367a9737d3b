/*
 * Asks the conferences controller to create the assigned Conference, using the facade's visitor
 * dispatch.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.Conferences.Commands {
	class CreateConferenceCmd : IConferCtrlCmd {

		public EventHandler<DataEventArgs<ICmdResult>> ResultHandler;

		public IConference Conference { get; set; }

		private IConferencesControllerElement cFacade = null;
		private bool isDone = false;
		
		public CreateConferenceCmd(IConferencesControllerElement cFacade) {
			if (cFacade != null) {
				this.cFacade = cFacade;
			}
			else {
				throw new ArgumentNullException();
			}
		}

		#region IConferenceCtrlCmd Members

		public void VisitConferencesController(IConferencesController controller) {
			if (Conference != null) {
				controller.CreateConference(Conference);
				isDone = true;
			}
		}

		public bool Execute() {
			// Reset first so the result reflects only this run. It becomes true only when the
			// visit ran and Conference was non-null; with no Conference the controller is never
			// called.
			isDone = false;
			cFacade.ServeConferencesController(this);
			return isDone;
		}
		#endregion
	}
}
