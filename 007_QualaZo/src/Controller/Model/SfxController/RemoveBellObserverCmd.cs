/*
 * Unsubscribes a stored handler from the sfx controller's OnIsRinging event. Execute hands the
 * command to the facade, which calls back VisitSfxController to do the removal.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.SfxController
{
	class RemoveBellObserverCmd : ISfxCmd, IAbstractCommand
	{
		private IContentFacade facade;

		private bool done;
		private EventHandler<DataEventArgs<bool>> _isRingingHandler = null;
		public RemoveBellObserverCmd(IContentFacade cFacade)
		{
			if (cFacade != null)
			{
				facade = cFacade;
			}
			else { throw new ArgumentNullException(); }
		}

		public EventHandler<DataEventArgs<bool>> IsRingingHandler { get => _isRingingHandler; set => _isRingingHandler = value; }

		public void VisitSfxController(ISfxController controller)
		{
			// done is reset on each visit, so a run without a handler reports false even after an
			// earlier success.
			done = false;
			if (null != IsRingingHandler)
			{
				controller.OnIsRinging -= IsRingingHandler;
				// done reports that removal was attempted, not that the handler had been
				// subscribed.
				done = true;
			}
		}

		#region IAbstractCommand Members

		public bool Execute()
		{
			facade.ServeSfxController(this);
			return done;
		}

		#endregion
	}
}
