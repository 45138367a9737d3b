/*
 * Adapts a CTI telephone protocol to the application's telephone and conference interfaces. The
 * constructor builds a frame reader and a frame writer on the given connection, a CTIProtocol over
 * them, and an ASynchronicCTIP over that protocol. It also subscribes to the protocol's events,
 * which private DoOn handlers re-raise as public events. Each public action (login, pick up, hang
 * up, dial, reject, DND, conference operations) is wrapped in a command object that receives this
 * instance as its handler, is appended to commandsQueue and is started by ProcessCommand, which
 * runs queued commands one at a time from the head. The public DoOn...Result methods pass command
 * results on to the matching result events, and the login result can queue a follow-up command.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.Model.ModelApi.Communication.Conference;

namespace QualaZo.Model.Communication.Protocols.Telephone
{
    /// <summary>
    /// Serves two sides: callers use the IProtocolTelephone members to start actions and subscribe
    /// to events, and command objects use the ITelephoneCTIPHandler members to report their results
    /// back.
    /// </summary>
    class TelephoneCTIP :
        Model.ModelApi.IProtocolTelephone,
        ITelephoneCTIPHandler
    {
        #region Private fields
        /// <summary>
        /// Counts the ProcessCommand calls in progress, changed only through Interlocked; the call
        /// that raises it from 0 to 1 is the one allowed to run the head of the queue.
        /// </summary>
        private int cmdWaiting;
        /// <summary>
        /// Both are created once in the constructor, bound to the same connection, and then handed
        /// to CTIProtocol.
        /// </summary>
        private FrameReader frameReader;
        private FrameWriter frameWriter;
        #endregion Private fields
           
        #region Constructors
        /// <summary>
        /// The order matters: the reader and writer must exist before CreateCTIP, which takes them
        /// as arguments, and iCTIP must exist before CreateASynchronicCTIP, which wraps it.
        /// </summary>
        public TelephoneCTIP(IConnection iConn)
        {
            cmdWaiting = 0;
            iConnection = iConn;
            CreateFrameReader(iConn);
            CreateFrameWriter(iConn);
            // A connection error only marks the currently running command as failed (see
            // AbortCurrentCmd); the queue itself is left as it is.
            iConn.onError += new Model.ModelApi.ErrorHandler(DoOnSocketError);
            CreateCTIP(iConn, frameReader, frameWriter);
            CreateASynchronicCTIP(iCTIP);
        }
        #endregion Constructors

        #region Metody prywatne
        /// <summary>
        /// Lazily creates the reader, so a second call returns the existing instance instead of
        /// replacing it.
        /// </summary>
        private FrameReader CreateFrameReader(IConnection iConn)
        {
            if (frameReader == null)
            {
                // The reader gets a one-element array holding "a" and three alternative
                // terminators: carriage return, line feed and the null character.
                frameReader = new FrameReader(iConn, 
                    new string[1] { "a" },
                    new string[3]{"\r", "\n", "\0"});
            }
            return frameReader;
        }

        private FrameWriter CreateFrameWriter(IConnection iConn)
        {
            if (frameWriter == null)
            {
                // The writer is given the same "a" string found in the reader's first array,
                // together with a CR LF pair.
                frameWriter = new FrameWriter(iConn,"a", "\r\n");
            }
            return frameWriter;
        }

        /// <summary>
        /// Creates the protocol only once and wires each of its events to a private DoOn handler
        /// here, so every protocol event reaches subscribers of this class through exactly one
        /// subscription.
        /// </summary>
        private ICTIProtocol CreateCTIP(IConnection iConn, FrameReader frameReader, FrameWriter frameWriter)
        {
            if (iCTIP == null)
            {
                iCTIP = new CTIProtocol(frameReader, frameWriter);
                // Protocol log items are passed on unchanged through OnLogEvent by DoOnCTIPLog.
                iCTIP.OnLogEvent += new EventHandler<DataEventArgs<ILogItem>>(DoOnCTIPLog);
                iCTIP.OnRING += new EventHandler<TelephoneRingEventArgs>(DoOnRing);

                iCTIP.OnAOC += new EventHandler<TelephoneAocEventArgs>(DoOnAOC);
                iCTIP.OnCONN += new EventHandler<TelephoneConnEventArgs>(DoOnCONN);
                iCTIP.OnCW += new EventHandler<TelephoneCwEventArgs>(DoOnCW);
                iCTIP.OnDRDY += new EventHandler<TelephoneDrdyEventArgs>(DoOnDRDY);
                iCTIP.OnECHO += new EventHandler<TelephoneEchoEventArgs>(DoOnECHO);
                iCTIP.OnREL += new EventHandler<TelephoneRelEventArgs>(DoOnREL);
                iCTIP.OnSTAT += new EventHandler<TelephoneServiceStatEventArgs>(DoOnSTAT);

                // The three conference events are forwarded twice each, once under a generic
                // conference event and once under the raw event name (see DoOnCPST, DoOnCWST and
                // DoOnCPRM).
                iCTIP.OnCPST += new EventHandler<ConferenceElemBaseEventArgs>(DoOnCPST);
                iCTIP.OnCWST += new EventHandler<ConferenceEventArgs>(DoOnCWST);
                iCTIP.OnCPRM += new EventHandler<ConferenceElemRemove>(DoOnCPRM);
            }
            return iCTIP;
        }

        /// <summary>
        /// Like the other Create methods, this builds the object only when the field is still null;
        /// the result is kept in aSynchronicCTIP.
        /// </summary>
        private ASynchronicCTIP CreateASynchronicCTIP(ICTIProtocol iCTIProtocol)
        {
            if (aSynchronicCTIP == null)
            {
                aSynchronicCTIP = new ASynchronicCTIP(iCTIProtocol);
            }
            return aSynchronicCTIP;
        }
        #endregion Metody prywatne

        #region Implementacja ITelephoneCTIPHandler

        #region IProtocol Members
        public event EventHandler<DataEventArgs<IError>> OnPhoneError;
        #endregion // IProtocol Members

        #region IProtocolTelephone Members - logowanie

        public event EventHandler<TelephoneLoginProcessing> OnPhoneLoginProcessing;

        /// <summary>
        /// Raises OnPhoneLoginProcessing before the login command is even queued, so subscribers
        /// see the attempt at once, before any result arrives.
        /// </summary>
        public void Login(string number, string password)
        {
            if (OnPhoneLoginProcessing != null)
                OnPhoneLoginProcessing(this, new TelephoneLoginProcessing(number));
            CmdLogin cmdLogin = new CmdLogin(iCTIP, this);
            cmdLogin.Set(number, password);
            commandsQueue.Add(cmdLogin);
            ProcessCommand();
        }
        //Wynik logowania
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLoginResult;
        /// <summary>
        /// Forwards the login result first, then, only when the result is a CmdPositiveResult,
        /// queues a CmdRqst so the request step follows a successful login automatically.
        /// </summary>
        public void DoOnLoginResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneLoginResult != null)
                OnPhoneLoginResult(sender, arg);
            // A negative result or any other result type stops the chain here, and no request
            // command is sent.
            if (arg.Data is QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdPositiveResult)
            {
                CmdRqst cmdRqst = new CmdRqst(iCTIP, this);
                commandsQueue.Add(cmdRqst);
                ProcessCommand();
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLogoutResult;
        public void DoOnLogoutResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneLogoutResult != null)
                OnPhoneLogoutResult(sender, arg);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLogallResult;
        public void DoOnLogallResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneLogallResult != null)
                OnPhoneLogallResult(sender, arg);
        }

        #endregion // IProtocolTelephone Members - logowanie

        #region IProtocolTelephone Members - włączanie / wyłączanie DND

        public event EventHandler<DataEventArgs<ICmdResult>> OnPhonePickResult;
        public event EventHandler OnWaitingForPickUp;

        /// <summary>
        /// After forwarding the result, a negative result whose code is NACode.NoSystemPh
        /// additionally raises OnWaitingForPickUp; other negative codes and positive results raise
        /// only OnPhonePickResult.
        /// </summary>
        public void DoOnPickResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhonePickResult != null)
                OnPhonePickResult(sender, arg);
            ICmdNegativeResult negativeResult = arg.Data as ICmdNegativeResult;
            if (negativeResult != null)
            {
                // The waiting event receives a fresh, empty EventArgs rather than the result.
                if (negativeResult.Code == NACode.NoSystemPh && OnWaitingForPickUp != null)
                    OnWaitingForPickUp(sender, new EventArgs());
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneHangResult;
        public event EventHandler OnWaitingForHangUp;

        /// <summary>
        /// Mirrors DoOnPickResult for hang-up: a NoSystemPh negative result also raises
        /// OnWaitingForHangUp.
        /// </summary>
        public void DoOnHangResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneHangResult != null)
                OnPhoneHangResult(sender, arg);
            ICmdNegativeResult negativeResult = arg.Data as ICmdNegativeResult;
            if (negativeResult != null)
            {
                if (negativeResult.Code == NACode.NoSystemPh && OnWaitingForHangUp != null)
                    OnWaitingForHangUp(sender, new EventArgs());
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneDialResult;
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneRejectResult;
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneForwardResult;
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneMcidResult;
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneAccResult;
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLockResult;
        public event EventHandler<DataEventArgs<ICmdResult>> OnPhoneDndResult;
        /// <summary>
        /// Raised without arguments by DoOnCTIPTimeout.
        /// </summary>
        public event NoParamsHandler OnTimeout;

        /// <summary>
        /// This and the other plain result forwarders below pass the original sender through,
        /// whereas the conference result forwarders further down send this instance as the sender.
        /// </summary>
        public void DoOnDialResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneDialResult != null)
                OnPhoneDialResult(sender, arg);
        }

        public void DoOnRejResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneRejectResult != null)
                OnPhoneRejectResult(sender, arg);
        }

        public void DoOnFwdResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneForwardResult != null)
                OnPhoneForwardResult(sender, arg);
        }

        public void DoOnMcidResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneMcidResult != null)
                OnPhoneMcidResult(sender, arg);
        }

        public void DoOnAccResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneAccResult != null)
                OnPhoneAccResult(sender, arg);
        }

        public void DoOnLockResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneLockResult != null)
                OnPhoneLockResult(sender, arg);
        }

        public void DoOnDndResult(object sender, DataEventArgs<ICmdResult> arg)
        {
            if (OnPhoneDndResult != null)
                OnPhoneDndResult(sender, arg);
        }

        /// <summary>
        /// The connection given to the constructor; ProcessCommand checks it before running a
        /// command, and DoOnError disconnects it.
        /// </summary>
        private IConnection iConnection;
        private ICTIProtocol iCTIP;
        private ASynchronicCTIP aSynchronicCTIP;
        /// <summary>
        /// Holds the command currently inside ProcessCommand and is null at all other times, so
        /// AbortCurrentCmd only affects a command that is still running.
        /// </summary>
        private QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdGeneral cmd = null;
        /// <summary>
        /// FIFO of pending commands; the head is the one being run and is removed only after its
        /// Run returns or throws.
        /// </summary>
        private List<QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdGeneral> commandsQueue =
            new List<QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdGeneral>();

        #region "Rozwiązanie doraźne"
        /// <summary>
        /// Number saved by MakeCall for the later dial step; a second MakeCall before dial-ready
        /// overwrites it.
        /// </summary>
        private string sCallNumber;
        #endregion // "Rozwiązanie doraźne"
        /// <summary>
        /// The return value is the constant false; the actual outcome is reported through
        /// OnPhoneDndResult.
        /// </summary>
        public bool SetDND(bool activate)
        {
            bool ret = false;
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdDnd cmdDnd = 
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdDnd(iCTIP, this);
            cmdDnd.Set = activate;
            commandsQueue.Add(cmdDnd);
            ProcessCommand();
            return ret;
        }
        /// <summary>
        /// Starts a two-step call: it queues a pick-up now, and MakeCall_OnPhoneDialReady queues
        /// the dial for the saved number once a dial-ready event arrives. The returned value is
        /// always false.
        /// </summary>
        public bool MakeCall(string sCallNumber)
        {
            this.sCallNumber = sCallNumber;
            bool ret = false;
            // Handlers are attached at most once and are removed when the call is released.
            OnPhoneDialReady -= new EventHandler<TelephoneDrdyEventArgs>(MakeCall_OnPhoneDialReady);
            OnPhoneDialReady += new EventHandler<TelephoneDrdyEventArgs>(MakeCall_OnPhoneDialReady);
            OnPhoneRelease -= new EventHandler<TelephoneRelEventArgs>(MakeCall_OnPhoneRelease);
            OnPhoneRelease += new EventHandler<TelephoneRelEventArgs>(MakeCall_OnPhoneRelease);
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdPick cmdPick =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdPick(iCTIP, this);
            commandsQueue.Add(cmdPick);
            ProcessCommand();
            
            return ret;
        }

        /// <summary>
        /// Stays subscribed until a release event arrives, so every dial-ready event in between
        /// queues another dial of sCallNumber.
        /// </summary>
        void MakeCall_OnPhoneDialReady(object sender, TelephoneDrdyEventArgs e)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdDial cmdDial =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdDial(iCTIP, this);
            cmdDial.Set = sCallNumber;
            commandsQueue.Add(cmdDial);
            ProcessCommand();
        }

        /// <summary>
        /// Ends the MakeCall sequence: it unsubscribes both helper handlers and then queues a
        /// hang-up, so after one release later dial-ready events no longer dial.
        /// </summary>
        void MakeCall_OnPhoneRelease(object sender, TelephoneRelEventArgs e)
        {
            OnPhoneDialReady -= new EventHandler<TelephoneDrdyEventArgs>(MakeCall_OnPhoneDialReady);
            OnPhoneRelease -= new EventHandler<TelephoneRelEventArgs>(MakeCall_OnPhoneRelease);
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdHang cmdHang =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdHang(iCTIP, this);
            commandsQueue.Add(cmdHang);
            ProcessCommand();
        }

        /// <summary>
        /// true queues a pick-up and false queues a hang-up; in both cases the queue is processed
        /// immediately, and false is returned regardless.
        /// </summary>
        public bool PickUp(bool active)
        {
            bool ret = false;
            if (active)
            {
                QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdPick cmdPick =
                    new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdPick(iCTIP, this);
                commandsQueue.Add(cmdPick);
            }
            else
            {
                QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdHang cmdHang =
                    new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdHang(iCTIP, this);
                commandsQueue.Add(cmdHang);
            }
            ProcessCommand();
            return ret;
        }

        public bool Reject()
        {
            bool ret = false;
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdRej cmdRej =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdRej(iCTIP, this);
            commandsQueue.Add(cmdRej);
            ProcessCommand();

            return ret;
        }

        /// <summary>
        /// Unlike the other actions, this returns true once the dial command has been queued; that
        /// value says nothing about whether the dial succeeded.
        /// </summary>
        public bool Dial(string phone)
        {
            bool ret = false;
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdDial cmdDial =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdDial(iCTIP, this);
            cmdDial.Set = phone;
            commandsQueue.Add(cmdDial);
            ProcessCommand();
            ret = true;
            return ret;
        }
        #endregion // IProtocolTelephone Members - włączanie / wyłączanie DND

        #region IProtocol Members
        /// <summary>
        /// Both the error event and the disconnect happen only when OnPhoneError has subscribers;
        /// with no subscribers the error is ignored and the connection stays open.
        /// </summary>
        public void DoOnError(object sender, DataEventArgs<IError> args)
        {
            if (OnPhoneError != null)
            {
                OnPhoneError(sender, args);
                iConnection.Disconnect();
            }
        }

        #endregion // IProtocol Members

        #region IProtocolTelephone Members - zdarzenia

        public event EventHandler<TelephoneRingEventArgs> OnPhoneRinging;
        /// <summary>
        /// Passes the ring event on with the protocol's sender and arguments unchanged.
        /// </summary>
        private void DoOnRing(object sender, TelephoneRingEventArgs args)
        {
            if (OnPhoneRinging != null)
                OnPhoneRinging(sender, args);
        }

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneHandsetEventArg> OnPhoneHandsetStat;
        public event EventHandler<TelephoneServiceStatEventArgs> OnPhoneServiceStat;
        /// <summary>
        /// Splits one STAT event into two: a handset-only event built from the extension number and
        /// handset state, and a new TelephoneServiceStatEventArgs copied field by field from the
        /// incoming one.
        /// </summary>
        private void DoOnSTAT(object sender, TelephoneServiceStatEventArgs e)
        {
            if (OnPhoneHandsetStat != null)
                OnPhoneHandsetStat(sender, new TelephoneHandsetEventArg(e.ExtNumber, e.STATHandset));
            if (OnPhoneServiceStat != null)
                OnPhoneServiceStat(sender, new TelephoneServiceStatEventArgs(e.ExtNumber, e.STATHandset, e.STATFwd, e.STATDnd,
                    e.STATLock, e.STATAcc, e.STATPark, e.STATCallWaiting, e.STATQueue));
        }
        #endregion // "Rozwiązanie doraźne"

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneRelEventArgs> OnPhoneRelease;
        /// <summary>
        /// MakeCall also hooks into this event to unsubscribe its helpers and hang up.
        /// </summary>
        private void DoOnREL(object sender, TelephoneRelEventArgs e)
        {
            if (OnPhoneRelease != null)
                OnPhoneRelease(sender, e);
        }
        #endregion // "Rozwiązanie doraźne"

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneEchoEventArgs> OnPhoneEcho;
        private void DoOnECHO(object sender, TelephoneEchoEventArgs e)
        {
            if (OnPhoneEcho != null)
                OnPhoneEcho(sender, e);
        }
        #endregion // "Rozwiązanie doraźne"

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneDrdyEventArgs> OnPhoneDialReady;
        /// <summary>
        /// MakeCall_OnPhoneDialReady is attached here while a MakeCall is in progress.
        /// </summary>
        private void DoOnDRDY(object sender, TelephoneDrdyEventArgs e)
        {
            if (OnPhoneDialReady != null)
                OnPhoneDialReady(sender, e);
        }
        #endregion // "Rozwiązanie doraźne"

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneCwEventArgs> OnPhoneCallWaiting;
        private void DoOnCW(object sender, TelephoneCwEventArgs e)
        {
            if (OnPhoneCallWaiting != null)
                OnPhoneCallWaiting(sender, e);
        }
        #endregion // "Rozwiązanie doraźne"

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneConnEventArgs> OnPhoneConnect;
        private void DoOnCONN(object sender, TelephoneConnEventArgs e)
        {
            if (OnPhoneConnect != null)
                OnPhoneConnect(sender, e);
        }
        #endregion // "Rozwiązanie doraźne"

        #region "Rozwiązanie doraźne"
        public event EventHandler<TelephoneAocEventArgs> OnPhoneAdviceOfCharge;
        private void DoOnAOC(object sender, TelephoneAocEventArgs e)
        {
            if (OnPhoneAdviceOfCharge != null)
                OnPhoneAdviceOfCharge(sender, e);
        }
        #endregion // "Rozwiązanie doraźne"
        #endregion // IProtocolTelephone Members - zdarzenia

        #region ITelephoneCTIPHandler Members - zdarzenia

        #region "Rozwiązanie doraźne"
        /// <summary>
        /// Raw conference events, raised with the protocol's sender after the generic events below.
        /// </summary>
        public event EventHandler<ConferenceEventArgs> OnCWST;
        public event EventHandler<ConferenceElemBaseEventArgs> OnCPST;
        public event EventHandler<ConferenceElemRemove> OnCPRM;

        /// <summary>
        /// Generic conference events, raised with this instance as the sender.
        /// </summary>
        public event EventHandler<ConferenceEventArgs> OnConferenceStateEvent;
        public event EventHandler<ConferenceElemBaseEventArgs> OnConferenceElemStateEvent;

        /// <summary>
        /// Raises the generic element event first and the raw OnCPST second, so generic subscribers
        /// see the change before raw ones.
        /// </summary>
        private void DoOnCPST(object sender, ConferenceElemBaseEventArgs args)
        {
            if (OnConferenceElemStateEvent != null)
                OnConferenceElemStateEvent(this, args);
            if (OnCPST != null)
                OnCPST(sender, args);
        }

        /// <summary>
        /// The removal arguments also go through the element state event, which compiles only
        /// because ConferenceElemRemove is assignable to ConferenceElemBaseEventArgs.
        /// </summary>
        private void DoOnCPRM(object sender, ConferenceElemRemove args)
        {
            if (OnConferenceElemStateEvent != null)
                OnConferenceElemStateEvent(this, args);
            if (OnCPRM != null)
                OnCPRM(sender, args);
        }

        /// <summary>
        /// Same order as DoOnCPST: OnConferenceStateEvent first, then OnCWST.
        /// </summary>
        private void DoOnCWST(object sender, ConferenceEventArgs args)
        {
            if (OnConferenceStateEvent != null)
                OnConferenceStateEvent(this, args);
            if (OnCWST != null)
                OnCWST(sender, args);
        }
        #endregion // "Rozwiązanie doraźne"
        #endregion // ITelephoneCTIPHandler Members - zdarzenia

        /// <summary>
        /// Runs queued commands one at a time, from the head. For example, with [CmdLogin, CmdRqst]
        /// queued, the first call raises cmdWaiting from 0 to 1, runs CmdLogin, removes it, lowers
        /// the counter to 0 and recurses to run CmdRqst; the next recursion then finds the queue
        /// empty and returns.
        /// </summary>
        private void ProcessCommand()
        {
            if (commandsQueue.Count > 0)
            {
                bool processNextLock = false;
                // Only the caller that raises the counter to 1 processes commands; any concurrent
                // or re-entrant caller takes the else branch.
                if (Interlocked.Increment(ref cmdWaiting) == 1)
                {
                    if (commandsQueue.Count > 0)
                    {
                        try
                        {
                            cmd = commandsQueue[0];
                            // When the connection is down, the head command is still removed and
                            // disposed, but it never runs.
                            if (iConnection.Connected)
                            {
                                cmd.Run();
                            }
                            // Removing the command only after Run returns keeps it at the head
                            // while it runs, which is what DoOnCommandDone and AbortCurrentCmd
                            // rely on.
                            commandsQueue.RemoveAt(0);
                            cmd.Dispose();
                            cmd = null;
                        }
                        finally
                        {
                            processNextLock = true;
                            // cmd is still set only if Run, RemoveAt or Dispose threw; in that
                            // case the command is dropped if it is still at the head, so the next
                            // call does not repeat it.
                            if (cmd != null && commandsQueue.Count > 0 && commandsQueue[0] == cmd)
                                commandsQueue.RemoveAt(0);
                            cmd = null;
                            Interlocked.Decrement(ref cmdWaiting);
                        }
                    }

                    // processNextLock is set only in the finally block, so this extra decrement
                    // applies only when the inner queue check found nothing, which balances the
                    // increment. If Run threw, the exception leaves the method before this point,
                    // after the finally block has already released the counter, and the next
                    // command is not started.
                    if (!processNextLock)
                        Interlocked.Decrement(ref cmdWaiting);
                    if (processNextLock)
                    {
                        // The recursion continues until the queue is empty, since every pass
                        // removes one command.
                        ProcessCommand();
                    }
                }
                else
                {
                    // The counter is given back, and the command just queued by this caller stays
                    // in the queue for the owning call's recursion to pick up.
                    Interlocked.Decrement(ref cmdWaiting);
                }
            }
        }
        /// <summary>
        /// Removes and disposes the head command under a lock on the queue and then calls
        /// ProcessCommand to start the next one; on an empty queue it only calls ProcessCommand.
        /// </summary>
        private void DoOnCommandDone()
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdGeneral cmd;
            lock (commandsQueue)
            {
                if (commandsQueue.Count > 0)
                {
                    cmd = commandsQueue[0];
                    commandsQueue.RemoveAt(0);
                    cmd.Dispose();
                }
            }
            ProcessCommand();
        }

        #endregion // Implementacja ITelephoneCTIPHandler

        /// <summary>
        /// Queues removal of one element from a conference, identified by the conference id and
        /// element id.
        /// </summary>
        public void ConferenceElementRemove(uint confId, uint elementId)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemRmv cmdConfElemRmv =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemRmv(iCTIP, this);
            cmdConfElemRmv.Set(confId, elementId);
            commandsQueue.Add(cmdConfElemRmv);
            ProcessCommand();
        }

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnConferenceElemRemoveResult;

        /// <summary>
        /// Like the other conference result forwarders, this sends this instance as the sender
        /// instead of the command's sender.
        /// </summary>
        public void DoOnCElRmvResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg)
        {
            if (OnConferenceElemRemoveResult != null)
                OnConferenceElemRemoveResult(this, arg);
        }

        #region - Działa -
        /// <summary>
        /// dial selects CmdConfElemAddNow and otherwise CmdConfElemAdd; both take the same
        /// conference id and number list, and the rest of the flow is shared.
        /// </summary>
        public void ConferenceElementAdd(uint confId, List<string> numbers, bool dial)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdGeneral cmdConfElemAdd = null;
            if (dial)
            {
                QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemAddNow tmp =
                    new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemAddNow(iCTIP, this);
                tmp.Set(confId, numbers);
                cmdConfElemAdd = tmp;
            }
            else
            {
                QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemAdd tmp =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemAdd(iCTIP, this);
                tmp.Set(confId, numbers);
                cmdConfElemAdd = tmp;
            }
            commandsQueue.Add(cmdConfElemAdd);
            ProcessCommand();
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemAddResult;

        public void DoOnCElAddResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg)
        {
            if (OnConferenceElemAddResult != null)
                OnConferenceElemAddResult(this, arg);
        }
        #endregion - Działa -

        #region «Podgląd» - Niejawne podłączenie się do konferencji
        /// <summary>
        /// Queues a mute or unmute of one conference element; the result is reported through
        /// OnConferenceElemMuteResult.
        /// </summary>
        public void ConferenceElementMute(uint confId, uint elemId, bool muted)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemMute cmdConfElemMute =
                  new Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemMute(iCTIP, this);
            cmdConfElemMute.Set(confId, elemId, muted);
            commandsQueue.Add(cmdConfElemMute);
            ProcessCommand();
        }

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnConferenceElemMuteResult;

        public void DoOnCElemMuteResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg)
        {
            if (OnConferenceElemMuteResult != null)
                OnConferenceElemMuteResult(this, arg);
        }
        #endregion «Podgląd» - Niejawne podłączenie się do konferencji

        #region «Podgląd» - /CPPRIV/
        /// <summary>
        /// Queues a CmdConfElemPriv for the given conference and element; its result goes to
        /// OnConferenceElemPrivateResult.
        /// </summary>
        public void ConferenceElementPrivate(uint confId, uint elemId)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemPriv cmdConfElePrivacy =
                new QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemPriv(iCTIP, this);
            cmdConfElePrivacy.Set(confId, elemId);
            commandsQueue.Add(cmdConfElePrivacy);
            ProcessCommand();
        }

        public event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnConferenceElemPrivateResult;

        public void DoOnCElemPrivResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg)
        {
            if (OnConferenceElemPrivateResult != null)
                OnConferenceElemPrivateResult(this, arg);
        }
        #endregion «Podgląd» - /CPPRIV/

        #region «Podgląd» - /CONFBEGIN/
        /// <summary>
        /// Queues a CmdConfBegin for the given number; its result is reported through DoOnCBegin
        /// and OnConferenceBeginResult.
        /// </summary>
        public void ConferenceBegin(string number)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfBegin cmdConfBegin =
                new Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfBegin(iCTIP, this);
            cmdConfBegin.Set(number);
            commandsQueue.Add(cmdConfBegin);
            ProcessCommand();
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnConferenceBeginResult;

        public void DoOnCBegin(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg)
        {
            if (this.OnConferenceBeginResult != null)
                this.OnConferenceBeginResult(this, arg);
        }
        #endregion «Podgląd» - /CONFBEGIN/

        #region «Podgląd» - /CPDIAL/
        /// <summary>
        /// Queues one CmdConfElemDial that carries the whole list of element ids for a single
        /// conference.
        /// </summary>
        public void ConferenceDial(uint confId, List<uint> elemIds)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemDial cmdConfElemDial =
                new Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdConfElemDial(iCTIP, this);
            cmdConfElemDial.Set(confId, elemIds);
            commandsQueue.Add(cmdConfElemDial);
            ProcessCommand();
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemDialResult;

        public void DoOnCDial(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg)
        {
            if(OnConferenceElemDialResult != null)
                OnConferenceElemDialResult(this, arg);
        }
        #endregion «Podgląd» - /CPDIAL/

        /// <summary>
        /// Wired to the protocol's log event in CreateCTIP and passes log items on with the
        /// protocol as the sender.
        /// </summary>
        private void DoOnCTIPLog(object sender, DataEventArgs<ILogItem> e)
        {
            if (OnLogEvent != null)
                OnLogEvent(sender, e);
        }

        /// <summary>
        /// OnTimeout is raised with no arguments, so subscribers cannot tell which command timed
        /// out.
        /// </summary>
        public void DoOnCTIPTimeout()
        {
            if (OnTimeout != null)
                OnTimeout();
        }

        public event EventHandler<DataEventArgs<ILogItem>> OnLogEvent;

        /// <summary>
        /// Only marks the running command as failed; it neither removes it from the queue nor stops
        /// ProcessCommand, so the removal still happens there once Run returns. When no command is
        /// running, nothing happens.
        /// </summary>
        private void AbortCurrentCmd()
        {
            if (cmd != null)
                cmd.MarkFailed();
        }

        /// <summary>
        /// The connection's error details are not used; any socket error aborts the current command
        /// in the same way.
        /// </summary>
        private void DoOnSocketError(IConnectionsError error)
        {
            AbortCurrentCmd();
        }
    }
}
