/*
 * Sends a hold request for a call as a queued asynchronous command and reports the outcome through
 * OnResult or OnTimeOut. Executing the command hands it to the facade. When the command visits the
 * controller, it stamps its CId on the HoldParam. It then either passes the param to the
 * controller or, with VOIP enabled, holds the SIP call directly and raises a positive result at
 * once. Param must be set before execution; otherwise nothing is sent and the command stays not
 * done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal class HoldCmd : Ctip2AsynCmd, IHoldCmd, ICallCRCmd
    {
        #region variables

        /// <summary>
        /// Backing delegate for OnResult; it changes only through the lock-free add and remove
        /// accessors below.
        /// </summary>
        private EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> onResult;
        private EventHandler<DataEventArgs<HoldCmd>> onTimeOut;

        /// <summary>
        /// Hold request data; it stays null until Param is set, and while null the visit does
        /// nothing.
        /// </summary>
        private HoldParam param;

        #endregion variables


        #region construction

        #region ctor
        public HoldCmd(ICtip2ControllerTimeoutElement cFacade, ICtip2CommandsController cidController)
            : base(cFacade, cidController, true)
        {
        }
        #endregion ctor

        #endregion construction

        #region execute

        #region ICtip2Ctrl Inheritance
        /// <summary>
        /// Does on visit ctip2 controller.
        /// </summary>
        /// <param name="controller">The controller.</param>
        protected override void DoOnVisitCtip2Controller(ICtip2Controller controller)
        {
            // Without a param there is nothing to send, so isDone stays unchanged and DoOnExecute
            // reports the command as not finished.
            if (param != null)
            {
                // Copies this command's CId into the request before it is sent or handled.
                this.param.CId = CId.Value;

                // Sprawdzamy czy jestesmy w VOIP (hold nie ma dzialania w przypadku nie VOIP)
                if (!QualaZo.Properties.GalroliaSettings.Default.IsUsingVOIP)
                {
                    // Non-VOIP path: the hold goes through the controller, and the outcome arrives
                    // later through DoOnResult or DoOnTimeOut.
                    controller.PerformCallCmd(param);
                }
                else
                {
                    // W przypadku gdy jestesmy w VOIP, hold nalezy przeprowadzic za pomoca DAL VOIP

                    //ustalanie numeru cr
                    int ncr = 0;

                    // CR is parsed to an int and turned back into text for the SIP lookup, so "
                    // 0012" becomes "12". If CR is null or not a number, TryParse leaves ncr at 0
                    // and the lookup uses "0".
                    int.TryParse(param.CR, out ncr);

                    // Pobieramy ID rozmowy dla danego szukanego numer CR
                    int? val = controller.GetCommandFactory().SIPFactory.GetCallIDFromCR(ncr.ToString());

                    // A call ID means the SIP layer can hold the call directly. With no match, the
                    // code falls back to the same controller request as the non-VOIP path.
                    if (val != null)
                    {
                        // Zawieszamy rozmowe
                        controller.GetCommandFactory().SIPFactory.HoldCall((int)val);

                        // Nalezy istotnie sfalszowac ten wynik, ze wykonanie zostalo doprowadzone pomyslnie do konca
                        Result(new CmdPositiveResult());

                        // The hold was done through the SIP factory rather than sent through the
                        // controller. The command therefore leaves the queue and frees its CId
                        // right after raising the positive result, instead of waiting for a reply.
                        RemoveFromQueue();
                        ReleaseCId();
                    }
                    else // W przypadku gdy nie znajdziemy rozmowy o takim zadanym numerze CR
                    {
                        controller.PerformCallCmd(param);
                    }

                }

                // Reached on every branch once param is set, so the command counts as done whether
                // it was sent or handled locally.
                isDone = true;
            }
        }

        /// <summary>
        /// Does on result.
        /// </summary>
        /// <param name="result">The result.</param>
        protected override void DoOnResult(ICmdResult result)
        {
            if (onResult != null)
            {
                // Subscribers receive the command itself and the result; with no subscribers the
                // result is dropped.
                onResult(this, new DataEventMultiArgs<HoldCmd, ICmdResult>(this, result));
            }
        }

        /// <summary>
        /// Does on time out.
        /// </summary>
        protected override void DoOnTimeOut()
        {
            if (onTimeOut != null)
            {
                onTimeOut(this, new DataEventArgs<HoldCmd>(this));
            }
        }

        /// <summary>
        /// Does on execute.
        /// </summary>
        /// <returns></returns>
        protected override bool DoOnExecute()
        {
            // Returns isDone as it stands after the facade has served the command. In this class,
            // isDone is set only by DoOnVisitCtip2Controller, and only when param is non-null.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }
        /// <summary>
        /// Get event when here has been result to the query that has been send by qualazo
        /// </summary>
        public event EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> OnResult
        {
            // Lock-free subscribe: combines the current snapshot with the new handler and stores
            // it with CompareExchange only if the field still holds that snapshot. If another
            // thread changed the field meanwhile, the loop retries with the newer value, so
            // concurrent subscriptions are not lost.
            add
            {
                EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> newEventHandler = (EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>>)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>>>(ref onResult, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
            // Same compare-and-swap loop using Delegate.Remove; removing a handler that was never
            // added leaves the list unchanged.
            remove
            {
                EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> handler = onResult;
                EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>> newEventHandler = (EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>>)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventMultiArgs<HoldCmd, ICmdResult>>>(ref onResult, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
        }

        /// <summary>
        /// Event is being fire up when time for response from Ctip2Mediator expired
        /// </summary>
        public event EventHandler<DataEventArgs<HoldCmd>> OnTimeOut
        {
            // Same lock-free pattern for the timeout event.
            add
            {
                EventHandler<DataEventArgs<HoldCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<HoldCmd>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventArgs<HoldCmd>> newEventHandler = (EventHandler<DataEventArgs<HoldCmd>>)System.Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<HoldCmd>>>(ref onTimeOut, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
            remove
            {
                EventHandler<DataEventArgs<HoldCmd>> handler = onTimeOut;
                EventHandler<DataEventArgs<HoldCmd>> snapshot;
                do
                {
                    snapshot = handler;
                    EventHandler<DataEventArgs<HoldCmd>> newEventHandler = (EventHandler<DataEventArgs<HoldCmd>>)System.Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<DataEventArgs<HoldCmd>>>(ref onTimeOut, newEventHandler, snapshot);
                } while (handler != snapshot);
            }
        }

        #endregion

        #endregion execute


        #region properties

        /// <summary>
        /// Must be assigned before execution; the command reads it only while visiting the
        /// controller.
        /// </summary>
        public HoldParam Param
        {
            get { return param; }
            set { param = value; }
        }

        #endregion properties





        #region ICallCRCmd Members

        /// <summary>
        /// Gets the CR.
        /// </summary>
        /// <returns></returns>
        public string GetCR()
        {
            // Param must be non-null here. A null CR comes back as an empty string, so callers
            // never receive null.
            return Param.CR ?? String.Empty;
        }

        #endregion
    }
}
