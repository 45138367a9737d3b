/*
 * Builds add, remove and update service commands; each call returns a new object that shares the
 * one facade given to the constructor.
 */
namespace QualaZo.Controller.Model.DatabaseControllerCommands {
	class DatabaseCommandFactory {
		IDatabaseControllerElement facade = null;
		internal DatabaseCommandFactory( IDatabaseController cFacade ) {
			facade = cFacade;
		}

		public AddServiceCmd GetAddServiceCmd() {
			return new AddServiceCmd( facade );
		}

		public RemoveServiceCmd GetRemoveServiceCmd() {
			return new RemoveServiceCmd( facade );
		}

		public UpdateServiceCmd GetUpdateServiceCmd() {
			return new UpdateServiceCmd(facade );
		}

	}
}
