/*
 * Holds a list of contacts and, on Execute, passes itself to the facade's contacts controller,
 * then returns the inherited done flag.
 */
using System.Collections.Generic;
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.Commands
{
    class SaveAsGroupCmd : AppCommand
    {
        private List<Contact> itemsList;
        
        internal SaveAsGroupCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        public override bool Execute()
        {
            facade.ServeContactsController(this);
            return done;
        }

        public List<Contact> ItemsList 
        {
            get => this.itemsList; 
            set => this.itemsList = value; 
        }
    }
}
