/*
 * Command that applies forwarding configuration for a contact: Execute hands itself to the content
 * facade, and the result reflects the Configure call made in VisitFwdController.
 */
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.FwdControllerCommands
{
    internal class ConfigFwdCmd : IFwdCtrlCmd, IAbstractCommand
    {
        Contact contact;
        IContentFacade cFacade = null;
        bool isDone = false;

        public ConfigFwdCmd(IContentFacade cFacade)
        {
            // A null facade is rejected at construction, so Execute can always call it.
            if (cFacade != null)
                this.cFacade = cFacade;
            else
                throw new ArgumentNullException();
        }

        public void VisitFwdController(IFwdConfigController controler)
        {
            // Without a Contact, Configure is never called and Execute returns false.
            if (this.Contact != null)            
                this.isDone = controler.Configure(this.Contact) == true;            
        }

        public Contact Contact { get => contact; set => contact = value; }

        public bool Execute()
        {
            cFacade.ServeFwdConfigController(this);
            return this.isDone;
        }
    }
}
