/*
 * Base for commands run against the state assembler controller: a subclass Execute asks the facade
 * to serve it, and the controller calls back VisitStateAssemblerController.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.CallsState;

namespace QualaZo.Controller.Model.StateAssemblerControllerCommands {
	abstract class BaseStateAssemblerCmd: IStateAssemblerCmd{
		protected QualaZo.Model.ModelApi.CallsState.IStateAssemblerControllerElement facade;
		public abstract void VisitStateAssemblerController( QualaZo.Model.ModelApi.CallsState.IStateAssemblerController controller );
		public abstract bool Execute();
		/// <summary>
		/// Set by a subclass visit and returned from Execute.
		/// </summary>
		protected bool done = false;
		internal BaseStateAssemblerCmd( QualaZo.Model.ModelApi.CallsState.IStateAssemblerControllerElement cFacade ) {
			facade = cFacade;
		}
	}
}
