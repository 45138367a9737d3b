/*
 * Command that asks the contacts controller to call or transfer to a contact. Set Contact first,
 * then Execute hands the command to the facade, which calls back VisitContactsController with that
 * contact.
 */
namespace QualaZo.Controller.ViewController.PhoneCTI.Commands {
    using QualaZo.Controller.ViewController.Commands;
    using QualaZo.Controller.ViewController.Voip;
    using SeldaRix.Data;

    /// <summary>
    /// CallOrTransferCmd
    /// </summary>
    internal class CallOrTransferCmd : AppCommand {
        internal CallOrTransferCmd(IAppContentFacade fcd) : base(fcd) {
        }

        public override bool Execute()
        {
          facade.ServeContactsController(this);
          return done;
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
          // A null controller skips the call and leaves done as it was, and Execute then returns
          // that value.
          if (controller != null) {
            controller.CallOrTransfer(Contact);
            done = true;
          }
        }

        private Contact cItem;

        public Contact Contact
        {
          get => cItem;
          set
          {
            cItem = value;
          }
        }
    }
} // end of namespace QualaZo.Controller.ViewController.PhoneCTI.Commands
