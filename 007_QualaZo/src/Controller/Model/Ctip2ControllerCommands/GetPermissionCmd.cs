/*
 * Asks a Ctip2 controller for a permission and reports back through events. Execute hands the
 * command to the facade, the controller is visited here, and the request goes out only if that
 * controller is logged in. Controller answers are forwarded as OnPermissionFeedback. Results and
 * timeouts reported by the base command are re-raised as OnResult and OnTimeOut, with this command
 * attached.
 */
using System;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using log4net;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    internal class GetPermissionCmd : Ctip2AsynCmd, IGetPermissionCmd
    {
        public event EventHandler<DataEventMultiArgs<IGetPermissionCmd, ICmdResult>> OnResult;
        public event EventHandler<DataEventArgs<IGetPermissionCmd>> OnTimeOut;
        public event EventHandler<DataEventArgs<object>> OnPermissionFeedback;

        private GetPermissionParam param;
        public GetPermissionParam Param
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
        /// <summary>
        /// Starts with an empty parameter object so callers can fill it before Execute; if Param is
        /// later set to null, the visit does nothing.
        /// </summary>
        public GetPermissionCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            Param = new GetPermissionParam();
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                if(controller.IsLogedIn)
                {
                    // The command's own CId is stamped on the request just before sending,
                    // overwriting any value the caller set.
                    Param.CId = this.CId.Value;
                    controller.PerformGetPermissionReqCmd(param);
                    // Any earlier subscription is removed first, so repeated runs deliver each
                    // answer once.
                    controller.OnGetPermissionReqAnswer -= controller_OnGetPermissionReqAnswer;
                    controller.OnGetPermissionReqAnswer += controller_OnGetPermissionReqAnswer;
                    isDone = true;
                }
              
            
            }
           
        }
        /// <summary>
        /// Passes the controller's answer args through unchanged, with this command as sender.
        /// </summary>
        void controller_OnGetPermissionReqAnswer(object sender, DataEventArgs<object> e)
        {
            if(OnPermissionFeedback != null)
            {
                OnPermissionFeedback(this, e);
            }
        }
        protected override void DoOnResult(ICmdResult result)
        {
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<IGetPermissionCmd, ICmdResult>(this, result));

            }
        }
        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            // The result shows only whether the visit sent the request; isDone is not set here
            // when Param is null or the controller is not logged in.
            return isDone;
        }
        protected override void DoOnTimeOut()
        {
            if (OnTimeOut != null)
            {
                OnTimeOut(this, new DataEventArgs<IGetPermissionCmd>(this));
            }
        }
    }
}
