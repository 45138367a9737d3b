/*
 * Sends a database edit request as a queued asynchronous command and reports the outcome through
 * OnResult or OnTimeOut. The constructor creates an empty DBEditParam, so the command sends a
 * request on execution unless Param has been set to null. When the command visits the controller,
 * it stamps its CId on the param and passes the param to PerformDBCmd. The events expose the
 * command through IEditSubCmd rather than the concrete class.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using log4net;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.DB
{
    internal class EditSubCmd : Ctip2AsynCmd, IEditSubCmd
    {
        #region variables

        /// <summary>
        /// Backing delegates typed with IEditSubCmd, so subscribers see only the interface; they
        /// change only through the compare-and-swap accessors below.
        /// </summary>
        private EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<IEditSubCmd>> onTimeOut;

        private DBEditParam param;

        #endregion variables


        #region properties

        /// <summary>
        /// Callers fill in the default param or replace it; assigning null makes the visit send
        /// nothing.
        /// </summary>
        public DBEditParam Param
        {
            get { return param; }
            set { param = value; }
        }

        #endregion properties


        #region construction

        #region ctor
        public EditSubCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
            // Starting with an empty param means that a command executed without any setup still
            // sends a request, carrying whatever defaults DBEditParam holds.
            this.Param = new DBEditParam();
        }
        #endregion

        #endregion construction

        #region execute

        #region ICtip2Ctrl Inheritance

        /// <summary>
        /// Does the on visit ctip2 controller.
        /// </summary>
        /// <param name="controller">The controller.</param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Only a param explicitly set to null reaches this skip, which leaves isDone unchanged
            // and the command not finished.
            if (param != null)
            {
                // Copies this command's CId into the request before it goes out.
                param.CId = CId.Value;
                controller.PerformDBCmd(param);
                // Done means the request was handed to the controller; the reply comes later
                // through DoOnResult or DoOnTimeOut.
                isDone = true;
            }
        }

        /// <summary>
        /// Does the on result.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void DoOnResult(ICmdResult result)
        {
            if (onResult != null)
            {
                // Subscribers receive the command, typed as IEditSubCmd, and the result; nothing
                // happens when there are no subscribers.
                onResult(this, new DataEventMultiArgs<IEditSubCmd, ICmdResult>(this, result));
            }
        }

        /// <summary>
        /// Does the on time out.
        /// </summary>
        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null)
            {
                // Timeout subscribers receive only the command, again typed as IEditSubCmd.
                onTimeOut(this, new DataEventArgs<IEditSubCmd>(this));
            }
        }

        /// <summary>
        /// Does the on execute.
        /// </summary>
        /// <returns></returns>
        protected override bool DoOnExecute()
        {
            // Returns isDone after the facade has served the command. Within this class, only a
            // visit with a non-null param sets it.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        #endregion

        #region events

        /// <summary>
        /// Event fires up when Ctip2 receive response to the message sent by Ctip2Mediator
        /// </summary>
        public event EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> OnResult
        {
            // Lock-free subscribe: combines the snapshot with the new handler and stores it with
            // CompareExchange only if the field still holds the snapshot. Otherwise it retries
            // with the newer value, so a concurrent subscription is never overwritten.
            add
            {
                EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> newEventHandler = (EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>>)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>>>(ref onResult, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
            // Mirror of add using Delegate.Remove; removing a handler that is not subscribed
            // leaves the list unchanged.
            remove
            {
                EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>> newEventHandler = (EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>>)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<IEditSubCmd, ICmdResult>>>(ref onResult, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
        }

        /// <summary>
        /// Event fires up when time for Ctip2Mediator response expired
        /// </summary>
        public event EventHandler<DataEventArgs<IEditSubCmd>> OnTimeOut
        {
            // Same compare-and-swap loop for the timeout event.
            add
            {
                EventHandler<DataEventArgs<IEditSubCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<IEditSubCmd>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventArgs<IEditSubCmd>> newEventHandler = (EventHandler<DataEventArgs<IEditSubCmd>>)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IEditSubCmd>>>(ref onTimeOut, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
            // Removal counterpart for the timeout event, retried until the swap succeeds against
            // an unchanged field.
            remove
            {
                EventHandler<DataEventArgs<IEditSubCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<IEditSubCmd>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventArgs<IEditSubCmd>> newEventHandler = (EventHandler<DataEventArgs<IEditSubCmd>>)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<IEditSubCmd>>>(ref onTimeOut, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
        }
        #endregion
        #endregion execute

    }
}
