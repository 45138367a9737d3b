/*
 * Sends a set-VOIP-mode request through the CTIP2 controller and relays its result or timeout as
 * events carrying this command. The parameter is created once in the constructor and reused across
 * executions, so callers fill its fields before execution. On the visit the parameter gets the
 * command's CId and is sent only if the controller reports being logged in.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class SetVOIPModeReqCMD : Ctip2AsynCmd, ISetVOIPModeReqCMD
    {
        public event EventHandler<DataEventMultiArgs<ISetVOIPModeReqCMD,ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<ISetVOIPModeReqCMD>> OnTimeOut;
        public SetVOIPModeReqParam Param { get; set; }

        

        public SetVOIPModeReqCMD(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController): base(cFacade,cidController,true)
        {
            Param = new SetVOIPModeReqParam();
        }
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // When the controller is not logged in, nothing is sent and isDone keeps its previous
            // value, which DoOnExecute then returns.
            if(Param != null && controller.IsLogedIn)
            {
                Param.CId = CId.Value;
                controller.PerformSetVOIPModeReq(Param);
                isDone =true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<ISetVOIPModeReqCMD, ICmdResult>(this, result));
            }
        }
        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        
        protected override void DoOnTimeOut()
        {
            
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<ISetVOIPModeReqCMD>( this));
            }
        }
    }
}
