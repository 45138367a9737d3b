/*
 * Swaps connections, publishes group-call results and routes asynchronous command results for the
 * Ctip2 controller. The nested Connector singleton takes an old connection and an IP, disconnects
 * and disposes the old one, and only then raises OnAssignConnection with the IP. Group requests go
 * to protocolCtip2, and their result events use lock-free accessors. Pending commands wait in
 * lWaitingForResult; DoOnResult gives each incoming result to every command with the same CId and,
 * for failed hold-related call commands, raises OnRemoveInvalidRoute with the stale CR.
 * InitWaitingList must run before commands are added, or additions do nothing.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using QualaZo.Controller.Commands;
using QualaZo.Model;
using QualaZo.Model.Communication.Protocols.Ctip2.Error;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2;
using System.Net.NetworkInformation;


namespace QualaZo.Controller.Model
{
    internal partial class Ctip2Controller : ICtip2ControllerTimeout, ICtip2ControllerTimeoutElement, ICtip2Controller, ICtip2ControllerElement, IDisposable, ITimeoutResponder, ITimeoutResponderElement
    {
        /// <summary>
        /// Single shared instance: sIP and oldConnection hold state between GetNewConnection and
        /// the later disconnect callback, so a second GetNewConnection made before the first
        /// disconnect completes replaces both fields and the pending callback then uses the newer
        /// values.
        /// </summary>
        private class Connector
        {
            private static readonly Ctip2Controller.Connector instance = new Ctip2Controller.Connector();

            /// <summary>
            /// Public delegate field, not an event; AssignConn raises it with the IP that
            /// GetNewConnection stored.
            /// </summary>
            public EventHandler<QualaZo_II.Tools.DataEventArgs<string>> OnAssignConnection;

            private string sIP;

            public static Ctip2Controller.Connector GetInstance()
            {
                return Ctip2Controller.Connector.instance;
            }

            private IConnection oldConnection = null;

            private Connector()
            {

            }

            /// <summary>
            /// Only disconnects; unlike GetNewConnection it neither disposes the connection nor
            /// raises OnAssignConnection. A null or already disconnected connection is left alone.
            /// </summary>
            public void Disconnect(IConnection iConnection)
            {
                if (iConnection != null)
                {
                    if (iConnection.Connected)
                    {
                        iConnection.Disconnect();
                    }

                } // nincs init
            }


            /// <summary>
            /// A null ip makes the call do nothing, including no OnAssignConnection. With a
            /// connected old connection the assignment waits for DoOnDisconect; with a null or
            /// disconnected one it happens at once. Any exception in these steps still leads to
            /// AssignConn, so listeners get the new IP even if closing the old link failed.
            /// </summary>
            public void GetNewConnection(IConnection oldConnection, string ip)
            {
                try
                {
                    if (ip != null)
                    {


                        sIP = ip;
                        this.oldConnection = oldConnection;
                        if ( this.oldConnection!=null)
                        {
                            if (this.oldConnection.Connected)
                            {
                                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.DEBUG, "oldConnection.disconnect");
                                // Subscribed before Disconnect is called, so a disconnected
                                // notification raised during Disconnect itself is not missed.
                                this.oldConnection.onDisconnected += DoOnDisconect;
                                this.oldConnection.Disconnect();
                            }
                            else
                            {

                                AssignConn();
                            }
                        }
                        else
                        {

                            AssignConn();
                        }
                    }
                }
                catch
                {
                    AssignConn();
                }
            }

            private void DoOnDisconect()
            {
                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.DEBUG, "oldConnection disconnected");
                // Disposes and clears oldConnection; the ReleaseOldConnection call inside
                // AssignConn then finds null and does nothing.
                this.ReleaseOldConnection();
                AssignConn();
            }

            /// <summary>
            /// Releases the old connection first, so it is disposed before listeners learn the new
            /// IP.
            /// </summary>
            private void AssignConn()
            {
                ReleaseOldConnection();
                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.DEBUG, "assigning connection");
                if (OnAssignConnection != null)
                {
                    this.OnAssignConnection(this, new QualaZo_II.Tools.DataEventArgs<string>(this.sIP));
                }
            }


            /// <summary>
            /// Setting the field to null makes a repeat call harmless, which matters because
            /// DoOnDisconect and AssignConn both call this in sequence.
            /// </summary>
            private void ReleaseOldConnection()
            {
                if (this.oldConnection != null)
                {
                    this.oldConnection.Dispose();
                    this.oldConnection = null;
                } // nincs old connection
            }
        }

        private static String TOUCH_CTI = "TouchCTI";
        private static String PHONE_CTI = "PhoneCTI";


        #region Events
        /// <summary>
        /// Backing delegates for the five group result events; the accessors below update them with
        /// compare-and-swap instead of a lock.
        /// </summary>
        private EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> OnGroupAddMemberREQResultEvent, OnGroupDelMemberREQResultEvent, OnGroupFreeREQResultEvent, OnGroupDialREQResultEvent, OnGroupConfAcousticsREQResultEvent;

        /// <summary>
        /// Lock-free subscribe: read the current delegate list, build a combined one, and store it
        /// only if the field still holds what was read. If another thread changed it meanwhile,
        /// CompareExchange returns that newer value and the loop retries with it. Example: thread A
        /// reads null, thread B stores handler B, A's swap fails and returns B, so A retries and
        /// stores B plus A.
        /// </summary>
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> OnGroupAddMemberREQResult
        {
            add
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupAddMemberREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupAddMemberREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the list unchanged.
            remove
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupAddMemberREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupAddMemberREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// When protocolCtip2 is null the request is dropped with no error and no result event; the
        /// same holds for the other Perform methods below.
        /// </summary>
        public void PerformGroupDelMemberREQCmd(IParam param)
        {
            if (this.protocolCtip2 != null)
            {
                this.protocolCtip2.PerformGroupDelMemberREQCmd(param);
            }
        }
        /// <summary>
        /// Same compare-and-swap accessors as OnGroupAddMemberREQResult, on
        /// OnGroupDelMemberREQResultEvent.
        /// </summary>
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> OnGroupDelMemberREQResult
        {
            add
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupDelMemberREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupDelMemberREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupDelMemberREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupDelMemberREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        public void PerformGroupFreeREQCmd(IParam param)
        {
            if (this.protocolCtip2 != null)
            {
                this.protocolCtip2.PerformGroupFreeREQCmd(param);
            }
        }
        /// <summary>
        /// Same accessors, on OnGroupFreeREQResultEvent.
        /// </summary>
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> OnGroupFreeREQResult
        {
            add
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupFreeREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupFreeREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupFreeREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupFreeREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        public void PerformGroupDialREQCmd(IParam param)
        {
            if (this.protocolCtip2 != null)
            {
                this.protocolCtip2.PerformGroupDialREQCmd(param);
            }
        }
        /// <summary>
        /// Same accessors, on OnGroupDialREQResultEvent.
        /// </summary>
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> OnGroupDialREQResult
        {
            add
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupDialREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupDialREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupDialREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupDialREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        public void PerformGroupConfAcousticsREQCmd(IParam param)
        {
            if (this.protocolCtip2 != null)
            {
                this.protocolCtip2.PerformGroupConfAcousticsREQCmd(param);
            }
        }
        /// <summary>
        /// Same accessors, on OnGroupConfAcousticsREQResultEvent.
        /// </summary>
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> OnGroupConfAcousticsREQResult
        {
            add
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupConfAcousticsREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupConfAcousticsREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler = this.OnGroupConfAcousticsREQResultEvent;
                EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> value2 = (EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>>>(ref this.OnGroupConfAcousticsREQResultEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        #endregion

        private void InitWaitingList()
        {
            // Capacity 100 is only the starting size; the list grows past it. Calling this again
            // discards any commands still waiting.
            this.lWaitingForResult = new List<ICtip2AsynCmd>(100);
        }

        /// <summary>
        /// Does nothing before InitWaitingList has run, so a command added then never receives its
        /// result.
        /// </summary>
        private void AddWaitindObject(ICtip2AsynCmd cmd)
        {
            if (lWaitingForResult != null)
            {
                lWaitingForResult.Add(cmd);
            }
        }


        /// <summary>
        /// A command not in the list, or a list not yet created, is ignored.
        /// </summary>
        private void RemoveWaitingObject(ICtip2AsynCmd cmd)
        {
            if (this.lWaitingForResult != null)
            {
                this.lWaitingForResult.Remove(cmd);
            }
        }

        /// <summary>
        /// Works in two passes: first it collects every waiting command whose CId matches the
        /// result, then it calls Result on each. Collecting first lets a Result handler remove its
        /// command from lWaitingForResult without breaking the enumeration. Several commands with
        /// the same CId all get the result, commands without a CId never match, and matched
        /// commands are not removed here. The list must exist, since enumerating a null list
        /// throws.
        /// </summary>
        private void DoOnResult(QualaZo_II.Tools.DataEventArgs<ICmdResult> e)
        {
            List<ICtip2AsynCmd> lCtip2ToDo = new List<ICtip2AsynCmd>();

            ICtip2AsynCmd cCmd;
            foreach (ICtip2AsynCmd cmd in lWaitingForResult)
            {
                cCmd = cmd;
                if (cCmd.CId.HasValue && cCmd.CId.Value.Equals(e.Data.CId))
                {
                    lCtip2ToDo.Add(cCmd);
                }
            }
            // Null for positive results, so the handling below runs only for negative ones.
            ICmdNegativeResult nResult = e.Data as ICmdNegativeResult;

            foreach (ICtip2AsynCmd todoCmd in lCtip2ToDo)
            {
                cCmd = todoCmd;
                // The command gets the result before any invalid-route handling, so its own
                // handlers run first.
                cCmd.Result(e.Data);
                if (nResult != null && cCmd is ICallCRCmd)
                {
                    if (nResult.Code == NACode.ObjectCRIncorrect)
                    {


                    }
                    else if (nResult.Code == NACode.InvalidHoldID)
                    {
                        // For an InvalidHoldID answer to an UnHoldCmd or TransferCmd, the CR of
                        // the held call in its Param is reported through SpreadInvalidCR and
                        // logged; if Holded is null nothing is reported. Example: an UnHoldCmd
                        // with CId 5 and Param.Holded.CR "A1" gets InvalidHoldID, so
                        // OnRemoveInvalidRoute fires with "A1" and the warning names A1 and 5.
                        if (cCmd is UnHoldCmd)
                        {
                            UnHoldCmd uCmd = cCmd as UnHoldCmd;
                            if (uCmd.Param.Holded != null)
                            {
                                string sICR = uCmd.Param.Holded.CR;
                                SpreadInvalidCR(sICR);
                                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.WARN, String.Format("InvalidHoldID {0} for CId {1}", sICR, cCmd.CId.ToString()));
                            }

                        }
                        else if (cCmd is TransferCmd)
                        {
                            TransferCmd tCmd = cCmd as TransferCmd;
                            if (tCmd.Param.Holded != null)

                            {
                                string sICR = tCmd.Param.Holded.CR;
                                SpreadInvalidCR(sICR);
                                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.WARN, String.Format("InvalidHoldID {0} for CId {1}", sICR, cCmd.CId.ToString()));

                            }

                        }
                    }
                }
            }

        }

        /// <summary>
        /// Raises OnRemoveInvalidRoute. Nothing happens if there are no subscribers.
        /// </summary>
        private void SpreadInvalidCR(string cr)
        {
            if (this.OnRemoveInvalidRoute != null)
            {
                OnRemoveInvalidRoute(this, new QualaZo_II.Tools.DataEventArgs<string>(cr));
            }
        }

        public CommandFactory GetCommandFactory()
        {
            return this.commandFactory;
        }

        /// <summary>
        /// The message is wrapped in a TimeoutError and passed to DoOnError.
        /// </summary>
        public void TimeOutOccured(string message)
        {
            DoOnError(new TimeoutError(message));
        }

        /// <summary>
        /// Visitor entry for timeout commands: the command gets this controller back and calls the
        /// members it needs.
        /// </summary>
        public void ServeTimeoutResponder(ITimeoutCmd command)
        {
            command.VisitTimeoutController(this);
        }
    }
}
