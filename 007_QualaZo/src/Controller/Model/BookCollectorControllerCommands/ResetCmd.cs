/*
 * Resets a book collector controller with the Criteria it carries. Execute asks the facade to
 * dispatch it, the visit calls Reset, and Execute returns whether that visit ran.
 */
using QualaZo.Controller.ViewController.Common;

namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    internal class ResetCmd : BaseBookCmd
    {
        private BookSearchCriteria criteria;

        public BookSearchCriteria Criteria
        {
            get { return criteria; }
            set { criteria = value; }
        }

        internal ResetCmd(IBookCollectorControllerElement cFacade) : base(cFacade)
        {
        }

        public override bool Execute()
        {
            facade.ServeBookCollectorController(this);
            return done;
        }

        public override void VisitBookCollectorController(IBookCollectorController controller)
        {
            // Criteria must be set before Execute, since the controller in this document reads
            // criteria.Size.
            controller.Reset(Criteria);
            done = true;
        }
    }
}
