/*
 * Adds an IMultiElement to the multi controller. Execute resets isDone and hands the command to
 * the facade. The facade's callback adds Element only when it is set, so Execute returns true only
 * when this run added it.
 */
using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.ViewController.Commands.MultiControllCommands
{
	internal class AddMultiElement : IMultiCtrlCmd
	{
		public AddMultiElement(IMultiControllerElement cFacade)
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

		private IMultiControllerElement cFacade = null;

		private IMultiElement _Element;
		public IMultiElement Element
		{
			get { return _Element; }
			set { _Element = value; }
		}

		private bool isDone = false;

		public void VisitMultiController(IMultiController controller)
		{
			if ((Element != null))
			{
				controller.Add(Element);
				isDone = true;
			}
		}

		public bool Execute()
		{
			isDone = false;
			cFacade.ServeMultiController(this);
			return isDone;
		}
	}
}
