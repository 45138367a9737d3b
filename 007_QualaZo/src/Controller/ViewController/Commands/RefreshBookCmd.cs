/*
 * Asks the book board controller to refresh through the facade. The favourite contacts and
 * favourite groups controllers each refresh their groups list when they visit this command. Each
 * visit sets done, and Execute returns it.
 */
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Wymusza odswieżenie danych w ksiązce ostatnich połączeń
    /// </summary>
    internal class RefreshBookCmd : AppCommand
    {
        string recordIndex;

        internal RefreshBookCmd(IAppContentFacade facade)
            : base(facade)
        {
        }

        public string RecordIndex
        {
            get { return this.recordIndex; }
            set { this.recordIndex = value; }
        }

        /// <summary>
        /// The board controller is used through its phone interface, which provides RefreshBook.
        /// </summary>
        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            (controller as IBookBoardControllerPhone).RefreshBook();
            done = true;
        }

        public override bool Execute()
        {
            // Only the book board controller is served here. The value of done depends on that
            // visit having run.
            facade.ServeBookBoardController(this);
            return done;
        }

        internal override void VisitFavoriteContactsController(ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller)
        {
            controller.RefreshGroupsList();
            done = true;
        }

        internal override void VisitFavoriteGroupsController(ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller)
        {
            controller.RefreshGroupsList();
            done = true;
        }
    }
}
