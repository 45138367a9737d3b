/*
 * Builds a CTIP2 request that removes a member from a group and reports the outcome through
 * events. Executing hands the command to the facade, which serves it to the CTIP2 controller. The
 * visit stamps the command's CId on the parameter and sends it. Replies and timeouts come in
 * through the DoOnResult and DoOnTimeOut overrides, which raise OnResult and OnTimeOut. Param must
 * be set before execution, or nothing is sent.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;


using QualaZo.Controller;
using QualaZo.QualaZo_II.Tools;



namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    /// <summary>
    /// Callers use the command through this contract: they set Param before executing and subscribe
    /// to OnResult for the reply, while the timeout behaviour comes from the inherited interface.
    /// </summary>
    interface IGroupDelMemberREQCmd : ICtip2ControllerTimeoutCmd
    {
        /// <summary>
        ///  Triggers after response is given by remote
        /// </summary>
        event EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> OnResult;

        //
        // Summary:
        //     CTIP2 parameter
        GroupDelMemberREQParam Param { get; set; }
    }
    class GroupDelMemberREQCmd : Ctip2AsynCmd, IGroupDelMemberREQCmd
        {

        //event which is fired once commmand has execution result
        private EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> result = null;
        //event which is fired once command timeout elapsed
        private EventHandler<DataEventArgs<GroupDelMemberREQCmd>> onTimeOut = null;

        /// <summary>
        /// Backing field of Param; it stays null until a caller assigns it, and a null value makes
        /// the visit send nothing.
        /// </summary>
        private GroupDelMemberREQParam param;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade"></param>
        /// <param name="cidController"></param>
        public GroupDelMemberREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade,cidController, true)
        {
        }
        #region ICtip2PhoneCmd Members


        /// <summary>
        /// VisitCtip2Controller
        /// </summary>
        /// <param name="controller"></param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a parameter there is nothing to send, so isDone is left as it was and
            // Execute reports that value.
            if (Param!=null)
            {
                // The parameter is filled in at send time, so any CId it already held is replaced
                // by this command's.
                Param.CId = this.CId.Value;
                controller.PerformGroupDelMemberREQCmd(Param);
                isDone = true;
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
                // The reply is raised with this command as the sender and also inside the args, so
                // a handler can reach the command's Param alongside the result.
                this.result(this, new DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>(this, result));
            }
        }
        /// <summary>
        /// Implementation of OnExecute method of IAbstractCmd interface
        /// </summary>
        protected override bool DoOnExecute()
        {
            // In the visitor scheme, serving the command to the CTIP2 controller is what reaches
            // DoOnVisitCtip2Controller, and that override is what sets the isDone flag returned
            // below.
            cFacade.ServeCtip2Controller(this); ;
            return isDone;
        }
        #endregion


 

        /// <summary>
        /// GroupDelMemberREQParam parameters
        /// </summary>
        public GroupDelMemberREQParam Param
        {
            get { return param; }
            set { param = value; }
        }


        /// <summary>
        /// 超时后的处理方法
        /// </summary>
        protected override void DoOnTimeOut()
        {
            // OnTimeOut is raised only when a handler is attached; with none, the timeout has no
            // effect here.
            if (this.onTimeOut != null)
            {
                this.onTimeOut(this, new DataEventArgs<GroupDelMemberREQCmd>(this));
            }
        }

        #region IGroupDelMemberREQCmd Members

        public event EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> OnResult
        {
            add
            {
                // Lock-free subscribe: take a snapshot of the current delegate, build the combined
                // delegate from it, then publish it with CompareExchange only if the field still
                // holds that snapshot.
                EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> handler = result;
                EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> nevHandler = (EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>>)System.Delegate.Combine(tmp, value);

                    // CompareExchange returns the field's previous value. If another thread
                    // changed result in the meantime, that value differs from tmp and the loop
                    // retries with it. Example: our snapshot is A, another thread stores A+B, our
                    // exchange fails and returns A+B, and the next pass combines A+B with ours.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>>>(ref result, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> handler = result;
                EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> tmp;
                do
                {
                    tmp = handler;
                    // Delegate.Remove returns the list unchanged when value is not in it, so
                    // removing an absent handler does nothing, and removing the last handler
                    // leaves null.
                    EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<GroupDelMemberREQCmd, ICmdResult>>>(ref result, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        public event EventHandler<DataEventArgs<GroupDelMemberREQCmd>> OnTimeOut
        {
            add
            {
                // Same compare-and-swap subscription as OnResult, applied to the timeout delegate.
                EventHandler<DataEventArgs<GroupDelMemberREQCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<GroupDelMemberREQCmd>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<GroupDelMemberREQCmd>> nevHandler = (EventHandler<DataEventArgs<GroupDelMemberREQCmd>>)System.Delegate.Combine(tmp, value);

                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<GroupDelMemberREQCmd>>>(ref onTimeOut, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                // Removal counterpart for the timeout delegate, retried until no other thread has
                // changed onTimeOut between the read and the exchange.
                EventHandler<DataEventArgs<GroupDelMemberREQCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<GroupDelMemberREQCmd>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<GroupDelMemberREQCmd>> newHandler = (EventHandler<DataEventArgs<GroupDelMemberREQCmd>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<GroupDelMemberREQCmd>>>(ref onTimeOut, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        #endregion
    }
}
