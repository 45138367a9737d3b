/*
 * Starts or stops the timeout sound on the sfx controller. When the facade calls
 * VisitSfxController back, On, which is true by default, picks TimeoutStart or TimeoutStop, and
 * Execute returns whether that visit ran.
 */
using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.Model.SfxController
{
	class TimeoutBellCmd : ISfxCmd
	{
		IContentFacade facade;
		bool done;
		public bool On;

		public TimeoutBellCmd(IContentFacade cFacade)
		{
			On = true;
			if (cFacade != null)
			{
				this.facade = cFacade;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		public void VisitSfxController(ISfxController controller)
		{
			if (On)
			{
				controller.TimeoutStart();
			}
			else
			{
				controller.TimeoutStop();
			}
			done = true;
		}

		public bool Execute()
		{
			facade.ServeSfxController(this);
			return done;
		}
	}
}
