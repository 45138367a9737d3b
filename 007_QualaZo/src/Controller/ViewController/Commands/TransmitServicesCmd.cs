using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.Model.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Hands the database controller's services group to the settings and the services panel, as
    /// ServicesListCmd does with a given group.
    /// </summary>
    class TransmitServicesCmd : ServicesListCmd, DatabaseCmd
    {
        internal TransmitServicesCmd(IAppContentFacade fcd)
            : base(fcd) { }

        public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
        {
            Services = controller.ServicesGroup;
        }

        public override bool Execute()
        {
            facade.ServeDatabaseController(this);
            return base.Execute();
        }
    }
}
