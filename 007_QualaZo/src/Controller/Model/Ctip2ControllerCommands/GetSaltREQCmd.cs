/*
 * Asks the remote side over CTIP2 for a salt value used in a subscription, and relays three
 * outcomes: the command result, a timeout, and the salt feedback that the controller raises.
 * Executing serves the command to the CTIP2 controller through the facade. The visit stamps the
 * CId on Param, sends the request and hooks the controller's salt feedback event. That feedback is
 * re-raised as OnGetSaltFeedback with this command as the sender, so handlers can read UserObject
 * back from it. Param must be set before execution.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;


using QualaZo.Controller;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// Callers set Param, and UserObject if needed, before executing, then listen to OnResult,
    /// OnTimeOut and OnGetSaltFeedback.
    /// </summary>
    interface  IGetSaltREQCmd:ICtip2ControllerTimeoutCmd{

        /// <summary>
        /// Triggers after response is given by remote
        /// </summary>
         event EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult >> OnResult;
         /// <summary>
         /// 订阅者的获取盐值的反馈
         /// </summary>
         event EventHandler<DataEventArgs<object>> OnGetSaltFeedback;
        /// <summary>
        /// Param
        /// </summary>
        GetSaltREQParam Param { get; set; }

        /// <summary>
        /// 用于订阅动作传过来的用户对象，
        /// </summary>
        object UserObject { get; set; }
    }

    /// <summary>
    /// Request salt for subscription
    /// </summary>
        class GetSaltREQCmd : Ctip2AsynCmd, IGetSaltREQCmd
    {

        /// <summary>
        /// Delegate list behind OnResult; only the compare-and-swap add and remove accessors change
        /// it.
        /// </summary>
        private EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult >> result = null;
        //event which is fired once command timeout elapsed
        private EventHandler<DataEventArgs<GetSaltREQCmd>> onTimeOut = null;

        /// <summary>
        /// Delegate list behind OnGetSaltFeedback; it is invoked when the controller reports a salt
        /// back to this command.
        /// </summary>
        private EventHandler<DataEventArgs<Object>> onGetSaltFeedback = null;

        /// <summary>
        /// 获取盐值参数
        /// </summary>
        private GetSaltREQParam param;

        /// <summary>
        /// 订阅所传递过来的用户对象参数
        /// </summary>
        private Object userObject;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade"></param>
        /// <param name="cidController"></param>
        public GetSaltREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade,cidController,true)
        {

        }



        #region ICtip2PhoneCmd Members


        /// <summary>
        /// VisitCtip2Controller
        /// </summary>
        /// <param name="controller"></param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // If Param is null, no request is sent and no feedback handler is attached, so isDone
            // stays as it was.
            if (Param != null )
            {
                // The request is stamped with this command's CId at send time, overwriting any
                // earlier value.
                Param.CId = this.CId.Value;
                ///执行获取盐值的命令

                controller.PerformGetSaltREQCmd(Param);

                //添加对获取盐值反馈的事件
                controller.OnGetSaltREQFeedback -= controller_OnGetSaltREQFeedback;
                // Detaching before attaching keeps at most one copy of this handler on the
                // controller, so a repeated visit cannot make a single feedback fire twice;
                // removing a handler that is not attached does nothing.
                controller.OnGetSaltREQFeedback += controller_OnGetSaltREQFeedback;

                // Marks that the request was handed to the controller; DoOnExecute returns this
                // flag.
                isDone = true;
            }

        }

        /// <summary>
        /// 获取盐值后的触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void controller_OnGetSaltREQFeedback(object sender, DataEventArgs<object> e)
        {
            // Feedback is forwarded only when someone has subscribed.
            if (onGetSaltFeedback != null)
            {
                // The controller's args object e is passed on as it is, but the sender becomes
                // this command instead of the controller.
                onGetSaltFeedback(this, e);
            }
        }

        /// <summary>
        /// Calls OnResultEventHandler
        /// </summary>
        /// <param name="result"></param>
        protected override void DoOnResult(ICmdResult result)
        {
            if (this.result != null)
            {
                

              
                // The result is raised with the command as the sender and inside the args, giving
                // handlers access to Param and UserObject beside the result.
                this.result(this, new DataEventMultiArgs<GetSaltREQCmd, ICmdResult>(this, result));
            }
        }
        /// <summary>
        /// Implementation of OnExecute method of IAbstractCmd interface
        /// </summary>
        protected override bool DoOnExecute()
        {
            // Visitor dispatch: the facade serves the command to the CTIP2 controller, which leads
            // to DoOnVisitCtip2Controller, the step that sets isDone.
            cFacade.ServeCtip2Controller(this); ;
            return isDone;
        }
       

        #endregion


        /// <summary>
        /// Triggers TimeOut Event
        /// </summary>
        protected override void DoOnTimeOut()
        {

            // OnTimeOut is raised only when a handler is attached.
            if (this.onTimeOut != null)
            {
                this.onTimeOut(this, new DataEventArgs<GetSaltREQCmd>(this));
            }
        }


        #region ISubscribeREQCmd Members

        public event EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> OnResult
        {
            add
            {
                // Lock-free subscribe: snapshot the delegate, combine value into it, and publish
                // the result only if the field still equals the snapshot.
                EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> handler = result;
                EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> nevHandler = (EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>>)System.Delegate.Combine(tmp, value);

                    // If another thread replaced result after the snapshot, CompareExchange
                    // returns that newer list, which differs from tmp, so the loop combines value
                    // into it and tries again.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>>>(ref result, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> handler = result;
                EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> tmp;
                do
                {
                    tmp = handler;
                    // Delegate.Remove leaves the list unchanged when value is absent, and yields
                    // null once the last handler is removed.
                    EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>>>(ref result, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        public event EventHandler<DataEventArgs<GetSaltREQCmd>> OnTimeOut
        {
            add
            {
                // Same compare-and-swap pattern as OnResult, applied to the timeout delegate.
                EventHandler<DataEventArgs<GetSaltREQCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<GetSaltREQCmd>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<GetSaltREQCmd>> nevHandler = (EventHandler<DataEventArgs<GetSaltREQCmd>>)System.Delegate.Combine(tmp, value);

                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<GetSaltREQCmd>>>(ref onTimeOut, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                // Timeout removal, retried until the exchange sees the snapshot it read.
                EventHandler<DataEventArgs<GetSaltREQCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<GetSaltREQCmd>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<GetSaltREQCmd>> newHandler = (EventHandler<DataEventArgs<GetSaltREQCmd>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<GetSaltREQCmd>>>(ref onTimeOut, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription as the other events.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> OnGetSaltFeedback
        {
            add
            {
                // Subscribers to salt feedback are added with the same retry loop, so concurrent
                // subscriptions are not lost.
                EventHandler<DataEventArgs<Object>> handler = onGetSaltFeedback;
                EventHandler<DataEventArgs<Object>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<Object>> nevHandler = (EventHandler<DataEventArgs<Object>>)System.Delegate.Combine(tmp, value);

                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<Object>>>(ref onGetSaltFeedback, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                // Removal counterpart for the feedback delegate; removing a handler that was never
                // added leaves the list as it is.
                EventHandler<DataEventArgs<Object>> handler = onGetSaltFeedback;
                EventHandler<DataEventArgs<Object>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<Object>> newHandler = (EventHandler<DataEventArgs<Object>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<Object>>>(ref onGetSaltFeedback, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        /// <summary>
        /// Param
        /// </summary>
        public GetSaltREQParam Param
        {
            get
            {
                return param;
            }
            set
            {
                // Any value is accepted, including null; a null value makes the visit skip
                // sending.
                param = value;
            }
        }

        /// <summary>
        /// 用于订阅动作传过来的用户对象，
        /// </summary>
        public object UserObject
        {
            get { return userObject; }
            // The value is stored exactly as given and is only returned by this property. It
            // travels with the command so that event handlers, which receive the command as the
            // sender, can retrieve it.
            set { userObject = value; }
        }


        #endregion
    }
}
