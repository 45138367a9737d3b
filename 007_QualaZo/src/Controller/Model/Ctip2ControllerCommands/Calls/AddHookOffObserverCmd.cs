/*
 * Registers a hook-off observer with a CTIP2 controller through the facade. Execute forwards the
 * command only when an observer has been set. The facade then visits with the controller, and the
 * visit adds the observer and marks the command done.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class AddHookOffObserverCmd : ICtip2Cmd
    {
        private ICtip2ControllerElement cFacade = null;
        private Boolean bDone = false;
        public AddHookOffObserverCmd(ICtip2ControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                // The observer starts unset, so Execute does nothing and returns false until a
                // caller assigns one.
                HookOffObserver = null;
            }
            else
            { throw new System.ArgumentNullException(); }
        }
        #region ICtip2Cmd Members

        private IHookOffObserver hookOffObserver;
        public IHookOffObserver HookOffObserver
        {
            get
            {
                return hookOffObserver;
            }

            set
            {
                hookOffObserver = value;
            }
        }

        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            controler.AddHookOffObserver(HookOffObserver);
            bDone = true;
        }

        public Boolean Execute()
        {
            if (HookOffObserver != null) cFacade.ServeCtip2Controller(this);
            return bDone;
        }

        #endregion
    }
}
