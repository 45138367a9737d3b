/*
 * Base for commands that visit controllers: each Visit hook is an empty default that a subclass
 * overrides as needed, and each subclass supplies Execute, using the shared facade and the done
 * flag to report success.
 */
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Commands
{
    abstract class BaseCmd : IAbstractCommand
    {
        #region Fields

        protected IContentFacade facade;
        protected bool done = false;

        #endregion

        protected BaseCmd(IContentFacade cFacade) {
            facade = cFacade;
        }

        #region IAbstractCommand Members

        public virtual void VisitAppController(IGuiController controler) { }

        public virtual void VisitAppSettingsController(IAppSettingsController controller) { }

        public virtual void VisitPropertiesController(Model.IPropertiesController controller) { }

        public virtual void VisitNotificationsController(INotificationsController controller) { }

        public abstract bool Execute();

        #endregion
    }
}
