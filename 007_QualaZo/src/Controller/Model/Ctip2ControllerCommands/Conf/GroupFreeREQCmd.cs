/*
 * Sends a group-free request as a queued asynchronous command and reports the outcome through
 * OnResult or OnTimeOut. Executing the command hands it to the facade. When the command visits the
 * controller, it stamps its CId on the param and passes the param to PerformGroupFreeREQCmd.
 * Without a Param nothing is sent and the command stays not done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using log4net;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    class GroupFreeREQCmd : Ctip2AsynCmd, IGroupFreeREQCmd
    {
        #region variables

        /// <summary>
        /// Backing delegates for the two events; they change only through the compare-and-swap
        /// accessors in the events region.
        /// </summary>
        private EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<GroupFreeREQCmd>> onTimeOut;

        /// <summary>
        /// Request data; it is null until Param is set, and while null the visit sends nothing.
        /// </summary>
        private GroupFreeREQCmdParam param;

        #endregion variables


        #region properties

        public GroupFreeREQCmdParam Param
        {
            get { return param; }
            set { param = value; }
        }

        #endregion properties


        #region construction

        public GroupFreeREQCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        #endregion construction

        #region execute

        #region ICtip2Ctrl Inheritance

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // A null param skips the send and leaves isDone unchanged, so DoOnExecute reports the
            // command as not finished.
            if (param != null)
            {
                // Copies this command's CId into the request before it is handed to the
                // controller.
                param.CId = CId.Value;
                controller.PerformGroupFreeREQCmd(param);
                // Set right after the param is handed over. Done means sent; the reply arrives
                // separately through DoOnResult or DoOnTimeOut.
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            if (onResult != null)
            {
                // Subscribers receive the command and the result; the result is dropped when
                // nobody has subscribed.
                onResult(this, new DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null)
            {
                // Timeout subscribers receive only the command, since there is no result to pass.
                onTimeOut(this, new DataEventArgs<GroupFreeREQCmd>(this));
            }
        }

        protected override bool DoOnExecute()
        {
            // Returns isDone after the facade has served the command. Within this class, only a
            // visit with a non-null param sets it.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        #endregion

        #region events
        public event EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> OnResult
        {
            // Lock-free subscribe: combines the snapshot with the new handler and publishes it
            // with CompareExchange only if the field still holds the snapshot. Otherwise it
            // retries with the newer value, so concurrent subscriptions are not lost.
            add
            {
                EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> newEventHandler = (EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>>)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>>>(ref onResult, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
            // Mirror of add using Delegate.Remove; removing an absent handler leaves the list as
            // it was.
            remove
            {
                EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>> newEventHandler = (EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>>)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<GroupFreeREQCmd, ICmdResult>>>(ref onResult, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
        }

        /// <summary>
        /// Event is being fire up when time for response from Ctip2Mediator expired
        /// </summary>
        public event EventHandler<DataEventArgs<GroupFreeREQCmd>> OnTimeOut
        {
            // Same compare-and-swap loop for the timeout event.
            add
            {
                EventHandler<DataEventArgs<GroupFreeREQCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<GroupFreeREQCmd>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventArgs<GroupFreeREQCmd>> newEventHandler = (EventHandler<DataEventArgs<GroupFreeREQCmd>>)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<GroupFreeREQCmd>>>(ref onTimeOut, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
            // Removal counterpart for the timeout event, retried until no other thread has changed
            // the field in between.
            remove
            {
                EventHandler<DataEventArgs<GroupFreeREQCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<GroupFreeREQCmd>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventArgs<GroupFreeREQCmd>> newEventHandler = (EventHandler<DataEventArgs<GroupFreeREQCmd>>)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<GroupFreeREQCmd>>>(ref onTimeOut, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
        }
        #endregion

        #endregion execute

    }
}
