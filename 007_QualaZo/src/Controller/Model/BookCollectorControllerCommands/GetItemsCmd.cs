/*
 * Fetches the book collector controller's pageable data source by a visitor round trip: the facade
 * hands the command to the controller, whose visit copies DataSource and sets done.
 */
using QualaZo.Model.ModelApi.Storage.Book;

namespace QualaZo.Controller.Model.BookCollectorControllerCommands {
	class GetItemsCmd : BaseBookCmd {
		public IPageableDataSource<IBookItem> BookDataSource { get; protected set; }

		internal GetItemsCmd(IBookCollectorControllerElement cFacade):base(cFacade){
		}
		
		public override bool Execute() {
			base.facade.ServeBookCollectorController(this);
			return done;
		}

		public override void VisitBookCollectorController(IBookCollectorController controller){
			BookDataSource = controller.DataSource;
			done = true;
		}
	}
}
