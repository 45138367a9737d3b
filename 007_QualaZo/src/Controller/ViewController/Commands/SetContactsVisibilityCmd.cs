/*
 * Passes a visibility flag to the contacts controller through a visitor round trip: Execute clears
 * done, hands itself to the facade's ServeContactsController, and returns done, which turns true
 * once a visit method calls SetVisibility.
 */
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.Model;


namespace QualaZo.Controller.ViewController.Commands
{
    internal class SetContactsVisibilityCmd : AppCommand
    {
        private bool visible;


        public bool IsVisible
        {
            get { return visible; }
            set { visible = value; }
        }


        internal SetContactsVisibilityCmd(IAppContentFacade fcd)
            : base(fcd)
        {
            // Contacts are hidden unless IsVisible is set before Execute.
            IsVisible = false;
        }


        internal void VisitContactsController(IContactsController controller)
        {
            controller.SetVisibility(IsVisible);
            done = true;
        }


        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            // The cast selects the IContactsController overload; without it, overload resolution
            // would pick this same method and recurse endlessly.
            VisitContactsController((IContactsController)controller);
        }


        public override bool Execute()
        {
            done = false;
            facade.ServeContactsController(this);
            return done;
        }
    }
}
