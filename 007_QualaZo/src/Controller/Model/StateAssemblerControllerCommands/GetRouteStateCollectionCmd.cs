/*
 * Fetches the route state collection, and the controller as its refresh source, through one visit
 * of the state assembler controller.
 */
using System.Collections.ObjectModel;

using QualaZo.Model.ModelApi.CallsState;

namespace QualaZo.Controller.Model.StateAssemblerControllerCommands {
	class GetRouteStateCollectionCmd : BaseStateAssemblerCmd {
		public ObservableCollection<IRouteState> Collection {
			get;
			private set;
		}

		public IRefreshGenerator RefreshCmd {
			get;
			private set;
		}

		public GetRouteStateCollectionCmd( IStateAssemblerControllerElement cFacade ) : base( cFacade ) { }

		public override void VisitStateAssemblerController( IStateAssemblerController controller ) {
			Collection = controller.RouteStateCollection;
			RefreshCmd = controller;
			done = true;
		}

		public override bool Execute() {
			// Cleared first so that a true left by an earlier run is not reported when the facade
			// does not visit.
			done = false;
			facade.ServeStateAssemblerController( this );
			return done;
		}
	}
}
