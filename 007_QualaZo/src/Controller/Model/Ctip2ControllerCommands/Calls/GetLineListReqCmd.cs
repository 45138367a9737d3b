/*
 * Requests a line list through the CTIP2 controller and relays the outcome as events. Executing
 * builds a fresh request parameter and asks the facade to serve this command a controller. The
 * visit stamps the command's CId on the parameter, sends it and subscribes to the controller's
 * line-list answer. Results, timeouts and answers are each re-raised with this command as sender.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    class GetLineListReqCmd : Ctip2AsynCmd, IGetLineListReqCmd
    {
        public event EventHandler<DataEventMultiArgs<GetLineListReqCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<GetLineListReqCmd>> OnTimeOut;
        public event EventHandler<DataEventArgs<ILineList>> OnRegisterLineListAnswer;
        public GetLineListReqParam Param { get; set; }

        

        /// <summary>
        /// The constructor leaves Param null; DoOnExecute fills it on every execution, so any value
        /// set beforehand is replaced.
        /// </summary>
        public GetLineListReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController): base(cFacade,cidController,true)
        {
            
        }
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                Param.CId = CId.Value;
                controller.PerformCallCmd(Param);
                // The answer arrives later through this controller event, and the subscription is
                // what links it back to this command's OnRegisterLineListAnswer.
                controller.OnGetLineListReqAns += controller_OnGetLineListReqAns;
                isDone = true;
            }
        }

        void controller_OnGetLineListReqAns(object sender, DataEventArgs<ILineList> e)
        {
            if (OnRegisterLineListAnswer != null)
            {
                OnRegisterLineListAnswer(this, new DataEventArgs<ILineList>(e.Data) );
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<GetLineListReqCmd, ICmdResult>(this, result));
            }
        }

        protected override bool DoOnExecute()
        {
            Param = new GetLineListReqParam();
            cFacade.ServeCtip2Controller(this);
            // Returns isDone as it stands once ServeCtip2Controller returns, which is true after a
            // visit that ran with a non-null Param.
            return isDone;
        }
        
        
        protected override void DoOnTimeOut()
        {
            
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<GetLineListReqCmd>( this));
            }
        }
    }
}
