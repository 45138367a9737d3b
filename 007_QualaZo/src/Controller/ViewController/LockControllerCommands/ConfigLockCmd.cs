/*
 * Configures a lock for a contact by double dispatch: Execute hands this command to the facade's
 * ServeLockConfigController and returns isDone, which stays false unless the facade calls
 * VisitLockController while Contact is set and Configure returns true.
 */
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.LockControllerCommands
{
    internal class ConfigLockCmd : ILockCtrlCmd
    {
        private Contact _contact;
        private IContentFacade cFacade = null;
        public Contact Contact { get { return _contact; } set { _contact = value; } }

        private bool isDone = false;
        public ConfigLockCmd(IContentFacade cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        public void VisitLockController(ILockConfigController controler)
        {
            // Without a Contact, Configure is skipped and isDone keeps its previous value.
            if (Contact != null)
                isDone = controler.Configure(Contact) == true ? true : false;
        }

        public bool Execute()
        {
            cFacade.ServeLockConfigController(this);
            return isDone;
        }
    }
}
