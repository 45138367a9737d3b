/*
 * Sends a CTIP2 SMS acknowledge request through the controller facade and reports its outcome as
 * events. Execute hands the command to the facade. During that call, the visit copies the
 * command's CId into the parameter object and asks the controller to perform the acknowledgement,
 * and Execute then returns whether that happened. Results and timeouts reach subscribers through
 * OnResult and OnTimeOut, raised from the base-class hooks only when someone is subscribed.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class AcknowledgeAckReqCmd : Ctip2AsynCmd, IAcknowledgeAckReqCmd
    {
        private AcknowledgeAckReqParam param;
        
        public AcknowledgeAckReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) :
            base(cFacade, cidController, true)
        {
            // A parameter object is created up front, so Param is non-null by default; callers may
            // fill it in or replace it before Execute.
            this.Param = new AcknowledgeAckReqParam();
        }

        public event EventHandler<DataEventMultiArgs<IAcknowledgeAckReqCmd, ICmdResult>> OnResult;

        public event EventHandler<DataEventArgs<IAcknowledgeAckReqCmd>> OnTimeOut;

        public AcknowledgeAckReqParam Param
        {
            get
            {
                return param;
            }

            set
            {
                param = value;
            }
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Nothing is sent, and isDone keeps its previous value, when Param has been set to
            // null or the controller is not logged in.
            if (Param != null && controller.IsLogedIn)
            {
                Param.CId = CId.Value;
                controller.PerformSMSAcknowledgeAckReq(Param);
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
                OnResult(this, new QualaZo_II.Tools.DataEventMultiArgs<IAcknowledgeAckReqCmd,ICmdResult>(this, result));
        }

        protected override Boolean DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);

            return isDone;
        }

        protected override void DoOnTimeOut()
        {
            if (OnTimeOut!=null)
            OnTimeOut(this, new DataEventArgs<IAcknowledgeAckReqCmd>(this));
        }
    }
}
