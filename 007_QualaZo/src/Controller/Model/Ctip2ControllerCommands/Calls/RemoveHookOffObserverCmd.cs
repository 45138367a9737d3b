using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    /// <summary>
    /// Removes a hook-off observer from the CTIP2 controller.
    /// </summary>
    class RemoveHookOffObserverCmd : ICtip2Cmd
    {
        private ICtip2ControllerElement cFacade = null;
        private Boolean bDone = false;
        public RemoveHookOffObserverCmd(ICtip2ControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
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
            controler.RemoveHookOffObserver(HookOffObserver);
            bDone = true;
        }

        public Boolean Execute()
        {
            // With no observer the facade is never called and Execute returns false; the visit
            // itself does not check for null.
            if (HookOffObserver != null) cFacade.ServeCtip2Controller(this);
            return bDone;
        }

        #endregion
    }
}
