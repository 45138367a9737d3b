/*
 * Subscribes ChangeHandler to the properties controller's OnPropertyChanged event. Execute clears
 * isDone before handing the command to the facade, so it returns true only when this run's visit
 * found a handler and subscribed it.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.PropertiesControllerCommands
{
	class AddPropChangeObserverCmd : IPropertiesCmd
	{
		public AddPropChangeObserverCmd(IContentFacade cFacade)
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

		private IContentFacade cFacade = null;

		private EventHandler<DataEventMultiArgs<string, object>> _ChangeHandler;
		public EventHandler<DataEventMultiArgs<string, object>> ChangeHandler
		{
			get { return _ChangeHandler; }
			set { _ChangeHandler = value; }
		}

		private bool isDone = false;

		public void VisitPropertiesController(IPropertiesController controller)
		{
			if (ChangeHandler != null)
			{
				// Running Execute again adds the same handler a second time.
				controller.OnPropertyChanged += ChangeHandler;
				isDone = true;
			}
		}

		public bool Execute()
		{
			isDone = false;
			cFacade.ServePropertiesController(this);
			return isDone;
		}
	}
}
