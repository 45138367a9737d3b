using System;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Starts the exchange's observation of the protocol object Param names.
    /// </summary>
    internal class StartProtObjObservationCmd : ICtip2Cmd
    {
        private IContentFacade cFacade = null;
        private bool bDone = false;

        public RegisterParam Param { get; set; }

        public StartProtObjObservationCmd(IContentFacade cFacade)
        {
            if (cFacade == null)
                throw new ArgumentNullException();
            this.cFacade = cFacade;
        }

        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            controler.StartObservation(Param);
            bDone = true;
        }

        public bool Execute()
        {
            if (Param != null)
                cFacade.ServeCtip2Controller(this);
            return bDone;
        }
    }
}
