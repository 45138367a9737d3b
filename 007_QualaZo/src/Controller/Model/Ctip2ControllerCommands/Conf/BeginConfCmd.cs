/*
 * Sends the BEGIN conference command to the controller and raises OnResult or OnTimeOut when the
 * base class reports the outcome. Execution runs through Ctip2AsynCmd: DoOnExecute hands the
 * command to the facade's ServeCtip2Controller and returns isDone. DoOnVisitCtip2Controller sets
 * isDone only when Param was present, after stamping it with this command's CId and sending it.
 * Param must therefore be assigned before Execute. The two events use lock-free add and remove
 * accessors, so handlers can attach or detach from any thread.
 */
using log4net;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Threading;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal class BeginConfCmd : Ctip2AsynCmd, IBeginConfCmd
    {
        private EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<BeginConfCmd>> onTimeOut;

        private ConfBeginParam param;

        public ConfBeginParam Param
        {
            get { return param; }
            set { param = value; }
        }

        #region events
        public event EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> OnResult
        {
            // Compare-and-swap loop: build the combined delegate from a snapshot and publish it
            // only if onResult still equals that snapshot; otherwise retry with the value another
            // thread stored. Delegates are immutable, so a lost race cannot corrupt the list.
            add
            {
                EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> prerequisite;
                do
                {
                    prerequisite = handler;
                    EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> value2 = (EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>>)Delegate.Combine(prerequisite, value);
                    handler = Interlocked.CompareExchange(ref onResult, value2, prerequisite);
                }
                while (handler != prerequisite);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // subscribed leaves the list unchanged.
            remove
            {
                EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> prerequisite;
                do
                {
                    prerequisite = handler;
                    EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>> value2 = (EventHandler<DataEventMultiArgs<BeginConfCmd, ICmdResult>>)Delegate.Remove(prerequisite, value);
                    handler = Interlocked.CompareExchange(ref onResult, value2, prerequisite);
                }
                while (handler != prerequisite);
            }
        }

        public event EventHandler<DataEventArgs<BeginConfCmd>> OnTimeOut
        {
            // Same compare-and-swap pattern as OnResult, applied to onTimeOut.
            add
            {
                EventHandler<DataEventArgs<BeginConfCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<BeginConfCmd>> prerequisite;
                do
                {
                    prerequisite = handler;
                    EventHandler<DataEventArgs<BeginConfCmd>> value2 = (EventHandler<DataEventArgs<BeginConfCmd>>)Delegate.Combine(prerequisite, value);
                    handler = Interlocked.CompareExchange(ref onTimeOut, value2, prerequisite);
                }
                while (handler != prerequisite);
            }
            remove
            {
                EventHandler<DataEventArgs<BeginConfCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<BeginConfCmd>> prerequisite;
                do
                {
                    prerequisite = handler;
                    EventHandler<DataEventArgs<BeginConfCmd>> value2 = (EventHandler<DataEventArgs<BeginConfCmd>>)Delegate.Remove(prerequisite, value);
                    handler = Interlocked.CompareExchange(ref onTimeOut, value2, prerequisite);
                }
                while (handler != prerequisite);
            }
        }

        #endregion events

        public BeginConfCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }

        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            if (Param != null)
            {
                // The request carries the id of this command instance and overwrites any CId the
                // caller put in Param.
                Param.CId = CId.Value;
                controller.PerformConfCmd(Param, QualaZo.Model.Communication.Protocols.Ctip2.Params.EConfCommandTypes.BEGIN);
                isDone = true;
            }
        }

        protected override void DoOnResult(ICmdResult result)
        {
            // This command is both the sender and Data1, so subscribers can match the result to
            // the request that produced it.
            if (onResult != null)
            {
                onResult(this, new DataEventMultiArgs<BeginConfCmd, ICmdResult>(this, result));
            }
        }

        protected override void DoOnTimeOut()
        {
            // With no subscribers a timeout is simply dropped.
            if (onTimeOut != null)
            {
                onTimeOut(this, new DataEventArgs<BeginConfCmd>(this));
            }
        }

        protected override bool DoOnExecute()
        {
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
    }
}
