/*
 * Subscribes a ServicesPipe to a Ctip2 controller's OnServicesState event. Execute hands the
 * command to the facade only when ServicesPipe is set, and the visit attaches the pipe's Invoke
 * method to the event. Execute returns whether that subscription happened, so false means either
 * no pipe was set or no visit took place.
 */
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    using QualaZo.Controller.Commands;
    using QualaZo.QualaZo_II.Tools;
    using QualaZo.Model.ModelApi.Communication.Ctip2;
    class AddServicesObserverCmd : ICtip2Cmd
    {
        private ServicesPipe m_services_pipe = null;
        private ICtip2ControllerElement cFacade = null;
        private bool bDone = false;
        
        
        public AddServicesObserverCmd(ICtip2ControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                this.ServicesPipe = null;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        #region ICtip2Cmd telev
        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            // Each visit adds another subscription, so a second visit makes the pipe receive every
            // event twice.
            controler.OnServicesState +=new EventHandler<DataEventArgs<IService>>(ServicesPipe.Invoke);
            bDone = true;
        }
        #endregion
        #region IAbstractCommand
        public bool Execute()
        {
            if (this.ServicesPipe != null)
            {
                cFacade.ServeCtip2Controller(this);
            }
            return bDone;
        }
        #endregion
        public ServicesPipe ServicesPipe
        {
            get { return this.m_services_pipe; }
            set {m_services_pipe = value; }
        }
    }
}
