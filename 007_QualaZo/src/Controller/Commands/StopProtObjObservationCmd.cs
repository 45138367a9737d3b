using System;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Stops the exchange's observation of the protocol object Param names.
    /// </summary>
    internal class StopProtObjObservationCmd : ICtip2Cmd
    {
        private IContentFacade cFacade = null;
        private bool bDone = false;

        public UnregisterParam Param { get; set; }

        public StopProtObjObservationCmd(IContentFacade cFacade)
        {
            if (cFacade == null)
                throw new ArgumentNullException();
            this.cFacade = cFacade;
        }

        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            controler.StopObservation(Param);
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
