using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Base of UI commands; each visitor method is called by the matching controller, and Execute
    /// reports through done whether a visit finished the work.
    /// </summary>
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

        public abstract void VisitAppController(IGuiController controler);

        public abstract void VisitAppSettingsController(IAppSettingsController controller);

        public abstract void VisitPropertiesController(Model.IPropertiesController controller);

        public abstract void VisitNotificationsController(INotificationsController controller);

        public abstract bool Execute();

        #endregion
    }
}
