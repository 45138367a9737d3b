/*
 * Sends a CTIP2 speaker on/off request carrying a SetOnOffParam and reports the reply or a timeout
 * through events. Executing serves the command to the controller via the facade. The visit sends
 * only when Param is set and the controller reports that it is logged in, and it stamps the
 * command's CId first. Unlike GroupDelMemberREQCmd and GetSaltREQCmd, the event args here are
 * typed on the ISpeakerReqCmd interface rather than on the class.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;

using QualaZo.Controller;

using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// Because the event's sender type is this interface, handlers do not need the concrete class
    /// to read Param from the command.
    /// </summary>
    interface ISpeakerReqCmd : ICtip2ControllerTimeoutCmd
    {
        /// <summary>
        /// Triggers after response is given by remote
        /// </summary>
        event EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> OnResult;
        /// <summary>
        /// On/off payload; the constructor supplies an empty one, so callers usually just fill in
        /// its fields.
        /// </summary>
        SetOnOffParam Param 
        {get; set;}
    }
    /// <summary>
    /// Command set value and if the value is false. Command will cover the other command mute and recordOn, pausOn.
    /// </summary>
    class SpeakerReqCmd : Ctip2AsynCmd,ISpeakerReqCmd
    {
        /// <summary>
        /// Delegate list behind OnResult, typed on the interface; it is changed only through the
        /// compare-and-swap accessors.
        /// </summary>
        private EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> result = null;
        //event which is fired once command timeout elapsed
        private EventHandler<DataEventArgs<ISpeakerReqCmd>> onTimeOut = null;

        /// <summary>
        /// Backing field of Param; it is non-null from construction unless a caller later assigns
        /// null.
        /// </summary>
        private SetOnOffParam setOnOffParam;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade"></param>
        /// <param name="cidController"></param>
        public SpeakerReqCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController) 
            : base(cFacade,cidController,true)
        {
            // A non-null default means the null check in the visit passes unless a caller
            // explicitly clears Param.
            Param = new SetOnOffParam();
        }



        #region ICtip2PhoneCmd Members


        /// <summary>
        /// VisitCtip2Controller
        /// </summary>
        /// <param name="controller"></param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {

            // The request needs both a parameter and a logged-in controller. When the controller
            // is not logged in, nothing is sent and isDone keeps its previous value, so Execute
            // returns that value rather than confirming a send.
            if (Param != null && controller.IsLogedIn)
            {
                // The CId is copied at send time, overwriting whatever the parameter held.
                Param.CId = this.CId.Value;
                controller.PerformSpeakerReqCmd(Param);
                // Set only after PerformSpeakerReqCmd returns, so an exception thrown there leaves
                // isDone unchanged.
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
                // Both the sender and the args carry this command, typed as ISpeakerReqCmd.
                this.result(this, new DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>(this, result));
            }
        }
        /// <summary>
        /// Implementation of OnExecute method of IAbstractCmd interface
        /// </summary>
        protected override bool DoOnExecute()
        {
            // Visitor dispatch through the facade reaches DoOnVisitCtip2Controller, which is the
            // only shown step that sets isDone.
            cFacade.ServeCtip2Controller(this); ;
            return isDone;
        }
        #endregion

        /// <summary>
        /// Triggers TimeOut Event
        /// </summary>
        protected override void DoOnTimeOut()
        {

            // With no timeout handler attached, the timeout has no effect here.
            if (this.onTimeOut != null)
            {
                this.onTimeOut(this, new DataEventArgs<ISpeakerReqCmd>(this));
            }
        }
      

        #region ISpeakerReqCmd Members

        public event EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> OnResult
        {
            add
            {
                // Lock-free subscribe: combine value into a snapshot of result and publish it only
                // if no other thread changed the field in between.
                EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> handler = result;
                EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> nevHandler = (EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>>)System.Delegate.Combine(tmp, value);

                    // On a failed exchange, handler receives the newer list, which differs from
                    // tmp, so the loop repeats with that list.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>>>(ref result, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> handler = result;
                EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> tmp;
                do
                {
                    tmp = handler;
                    // Removing a handler that is absent returns the list unchanged; removing the
                    // last one yields null.
                    EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>> newHandler = (EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>>>(ref result, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        public event EventHandler<DataEventArgs<ISpeakerReqCmd>> OnTimeOut
        {
            add
            {
                // Same compare-and-swap subscription, applied to the timeout delegate.
                EventHandler<DataEventArgs<ISpeakerReqCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<ISpeakerReqCmd>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<ISpeakerReqCmd>> nevHandler = (EventHandler<DataEventArgs<ISpeakerReqCmd>>)System.Delegate.Combine(tmp, value);

                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<ISpeakerReqCmd>>>(ref onTimeOut, nevHandler, tmp);
                }
                while (handler != tmp);
            }
            remove
            {
                // Removal counterpart for onTimeOut, retried until the field still holds the
                // snapshot it read.
                EventHandler<DataEventArgs<ISpeakerReqCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<ISpeakerReqCmd>> tmp;
                do
                {
                    tmp = handler;
                    EventHandler<DataEventArgs<ISpeakerReqCmd>> newHandler = (EventHandler<DataEventArgs<ISpeakerReqCmd>>)System.Delegate.Remove(tmp, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<ISpeakerReqCmd>>>(ref onTimeOut, newHandler, tmp);
                }
                while (handler != tmp);
            }
        }

        /// <summary>
        /// Parameter to be sent to remote
        /// </summary>
        public SetOnOffParam Param
        {
            get { return setOnOffParam; }
            // Plain storage with no validation; assigning null makes the visit skip sending.
            set { setOnOffParam = value; }
        } 

        #endregion
    }
}
