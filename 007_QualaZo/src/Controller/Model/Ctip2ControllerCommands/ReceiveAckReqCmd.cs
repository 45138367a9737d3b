/*
 * Sends an SMS receive acknowledgement as an asynchronous Ctip2 command. DoOnExecute asks the
 * facade to serve it to the Ctip2 controller. There the command id is stamped into Param and
 * PerformSMSReceiveAckReq is called. Results and time-outs are raised again as OnResult and
 * OnTimeOut, typed to the IReceiveAckReqCmd interface.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    class ReceiveAckReqCmd : Ctip2AsynCmd, IReceiveAckReqCmd
    {
        public event EventHandler<DataEventMultiArgs<IReceiveAckReqCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<IReceiveAckReqCmd>> OnTimeOut;

        private ReceiveAckReqParam param;
        public QualaZo.Model.Communication.Protocols.Ctip2.Params.ReceiveAckReqParam Param
        {
            get { return param; }
            set
            {
                param = value;
            }
        }

        public ReceiveAckReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            // A default Param is created here, so the request can be sent without the caller
            // setting one; assigning null later blocks sending.
            Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.ReceiveAckReqParam();
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Nothing is sent when the controller is not logged in; isDone stays false and Execute
            // returns false, even though Param is valid.
            if (Param != null && controller.IsLogedIn)
            {
                // The caller's CId is replaced by this command's id before sending.
                Param.CId = CId.Value;
                controller.PerformSMSReceiveAckReq(Param);
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<IReceiveAckReqCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // True only if the visit ran and actually sent the request.
            return isDone;
        }


        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<IReceiveAckReqCmd>(this));
            }
        }
    }
}
