/*
 * A command that detaches one call observer from the phone database controller. Set Observer, then
 * Execute passes the command to the facade and returns whether a removal happened.
 */
namespace QualaZo.Controller.Model.DatabaseControllerCommands
{
    using System;

    using QualaZo.Controller.Commands;
    using QualaZo.Controller.Model.PhoneCTI;
    using QualaZo.Model.ModelApi.CallsState;
    using QualaZo.Model.ModelApi.Communication.Ctip2;

    internal class RemoveCBAddRemObserverCmd : DatabaseCmd, IAbstractCommand
    {
        private ICBAddAndRemoveObserver observer = null;

        private IContentFacade cFacade = null;

        private bool bDone = false;

        public RemoveCBAddRemObserverCmd(IContentFacade cFacade)
        {
            // A null facade is rejected here because Execute calls through it without checking.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                Observer = null;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public bool Execute()
        {
            cFacade.ServeDatabaseController(this);
            return bDone;
        }

        public ICBAddAndRemoveObserver Observer
        {
            get { return observer; }
            set { observer = value; }
        }

        public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
        {
            // With no observer set, nothing is removed and bDone stays false, so Execute returns
            // false.
            if (Observer != null)
            {
                controller.RemoveObserver(Observer);
                bDone = true;
            }
        }
    }
}
