/*
 * Keeps the current client's details (id, number, comment, terminal type and subscriber state) and
 * hands them to anyone waiting for them once the terminal type is known. The constructor
 * subscribes to ready-mode changes through the command factory. When cooperation starts, the
 * controller resets its state, subscribes to subscriber-state updates, builds a ClientInfo from
 * the log data and asks for the terminal type. The terminal-type reply fills in PhoneType and
 * releases the queued waiters. When cooperation ends, it unsubscribes and clears ClientInfo.
 */
namespace QualaZo.Controller.Model
{
    using QualaZo.Controller.Model.ClientInfoControllerCommands;
    using QualaZo.Controller.Model.Ctip2ControllerCommands;
    using QualaZo.Controller.Model.Ctip2ControllerCommands.Log;
    using QualaZo.Controller.ViewController.Common;
    using QualaZo.Model.ModelApi;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.ModelApi.Communication.Ctip2;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
    using QualaZo.Model.ModelApi.Communication.Error;
    using QualaZo.QualaZo_II.Tools;
    using System;
    using System.Collections.Generic;

    internal class ClientInfoController : IClientInfoController, IClientInfoControllerElement, IReadyMadeObserver, ISubsStateObserver
    {
        /// <summary>
        /// Optional check that FireWaitingList runs on ClientInfo; a false result leaves every
        /// queued waiter in place until a later terminal-type reply.
        /// </summary>
        internal TerminalTypeValid ValidateTermType;

        private ClientInfo clientInfo = null;
        /// <summary>
        /// Waiters queued by NotifyAboutId while the client data is still incomplete;
        /// FireWaitingList empties it.
        /// </summary>
        private List<IWaitingForInfo> lWaitingForId = new List<IWaitingForInfo>();
        /// <summary>
        /// Only a terminal-type reply sets this, and each new cooperation resets it, so
        /// NotifyAboutId queues waiters until the new reply comes in.
        /// </summary>
        private bool terminalTypeKnown = false;

        private Commands.CommandFactory cFactory = null;

        public ClientInfoController(Commands.CommandFactory cFactory)
        {
            // Init uses the factory right away, so a null factory is rejected with
            // ArgumentNullException before any registration happens.
            if (cFactory != null)
            {
                this.cFactory = cFactory;
                Init();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #region IClientInfoController Members

        public event EventHandler<DataEventArgs<IError>> OnErrorStateEvent
        {
            add { }
            remove { }
        }

        public void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact)
        {
        }

        public void NewSearch(BookSearchCriteria criteria)
        {
        }

        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
            ClientInfo = null;
            terminalTypeKnown = false;
            // Subscribing happens before ClientInfo is rebuilt; until then DoOnAltSubscriber
            // ignores updates because ClientInfo is null.
            InitStatesObservation();
            // CTS is only a provisional type, which OnTerminalTypeData overwrites; the id is
            // converted through its string form into a ProtocolObjectId.
            ClientInfo = new ClientInfo() { Comment = arg.Data.Comment, Id = new ProtocolObjectId(arg.Data.Id.ToString()), Number = arg.Data.Number, PhoneType = ETerminalType.CTS };
            AskForClientTerminal();
        }
        
        public void DoOnNoLongerReadyForCooperation(object sender,EventArgs arg)
        {
            EndStatesObservation();
            FinalizeAskForClientTerminal();
        }

        #endregion

        #region IClientInfoControllerElement Members

        public void ServeClientInfoController(IClientInfoCmd command)
        {
            command.VisitClientInfoController(this);
        }
        #endregion

        public void AskForClientTerminal()
        {
            AddTermTypeObserverCmd addCmd = cFactory.Ctip2ControllerCommandsFactory.GetAddTermTypeObserver();
            addCmd.Handler = OnTerminalTypeData;
            // The GetTermType request is sent only if the observer was registered, so a reply
            // always has a handler to reach.
            if (addCmd.Execute())
            {
                GetTermTypeCmd getCmd = cFactory.Ctip2ControllerCommandsFactory.GetGetTermTypeCmd();
                getCmd.Execute();
            }
        }

        private void FinalizeAskForClientTerminal()
        {
            // Clearing ClientInfo makes DoOnAltSubscriber and FireWaitingList ignore anything that
            // arrives afterwards.
            ClientInfo = null;
            RemoveTermTypeObserverCmd removeCmd = cFactory.Ctip2ControllerCommandsFactory.GetRemoveTermTypeObserverCmd();
            removeCmd.Handler = OnTerminalTypeData;
            removeCmd.Execute();
        }

        private void OnTerminalTypeData(object sender, DataEventArgs<IResTermType> e)
        {
            if (e != null && e.Data != null)
            {
                // If a reply arrives while ClientInfo is cleared, a new ClientInfo without an Id
                // is created, and FireWaitingList then notifies no one because the Id is null.
                if (ClientInfo == null)
                {
                    ClientInfo = new ClientInfo();
                }
                if (e.Data.Terminal.HasValue)
                {
                    ClientInfo.PhoneType = e.Data.Terminal.Value;
                }
                else
                {
                    // A reply with no terminal value is treated as ETerminalType.Sub.
                    ClientInfo.PhoneType = ETerminalType.Sub;
                }
                terminalTypeKnown = true;
                FireWaitingList();
            }
        }

        #region Constructor functionalities

        private void Init()
        {
            AddReadyModeObserverCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            cmd.ReadyMadeObserver = this;
            cmd.Execute();
        }

        #endregion

        private void InitStatesObservation()
        {
            Ctip2ControllerCommands.AddSubsStateObserverCmd cmd1 = cFactory.GetAddSubsStateObserverCmd();
            cmd1.AltSubsStateObserver = this;
            cmd1.Execute();
        }

        private void EndStatesObservation()
        {
            Ctip2ControllerCommands.RemoveSubsStateObserverCmd cmd = cFactory.GrtRemoveSubsStateObserverCmd();
            cmd.AltSubsStateObserver = this;
            cmd.Execute();
        }

        #region ISubsStateObserver Members

        public void DoOnAltSubscriber(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.ISubscriber> e)
        {
            // Only a state update whose subscriber Id equals the client's Id is copied; updates
            // for other subscribers are ignored.
            if (ClientInfo != null && e.Data.Id.Equals(ClientInfo.Id))
            {
                ClientInfo.State = e.Data.State;
            }
        }

        #endregion

        #region IClientInfoController Members

        public ClientInfo ClientInfo
        {
            get { return clientInfo; }
            private set { clientInfo = value; }
        }

        
        public bool NotifyAboutId(IWaitingForInfo notifyMe)
        {
            bool ok = true;
            // Immediate notification needs a known type, a non-empty Id and a PhoneType; otherwise
            // the waiter is queued. The method returns true on both paths.
            if (terminalTypeKnown && ClientInfo != null && ClientInfo.Id != null && !ClientInfo.Id.IsNullEmpty && ClientInfo.PhoneType != null)
            {
                notifyMe.OnIdArrive(ClientInfo);
            }
            else
            {
                AddToWaitingList(notifyMe);
            }
            return ok;
        }

        private bool AddToWaitingList(IWaitingForInfo waiting)
        {
            lWaitingForId.Add(waiting);
            return true;
        }

        private bool RemoveToWaitingList(IWaitingForInfo waiting)
        {
            lWaitingForId.Remove(waiting);
            return true;
        }

        private void FireWaitingList()
        {
            // Waiters are released only once ClientInfo has a non-empty Id.
            if (ClientInfo != null && ClientInfo.Id != null && !ClientInfo.Id.IsNullEmpty)
            {
                if (lWaitingForId.Count != 0)
                {
                    bool isTypeValid = true;
                    // When no validator is set, or PhoneType is null, the type counts as valid.
                    if (ValidateTermType != null && ClientInfo.PhoneType != null)
                    {
                        isTypeValid = ValidateTermType(ClientInfo);
                    }

                    // Notified waiters are removed after the loop, because removing items from
                    // lWaitingForId while enumerating it would throw InvalidOperationException; if
                    // the type is invalid, vToRemove stays empty and every waiter stays queued.
                    List<IWaitingForInfo> vToRemove = new List<IWaitingForInfo>();
                    IWaitingForInfo waiting;
                    if (isTypeValid)
                    {
                        foreach (IWaitingForInfo item in lWaitingForId)
                        {
                            waiting = item;
                            waiting.OnIdArrive(ClientInfo);
                            vToRemove.Add(waiting);
                        }
                    }
                    foreach (IWaitingForInfo item in vToRemove)
                    {
                        waiting = item;
                        lWaitingForId.Remove(waiting);
                    }
                }
            }
        }


        #endregion
    }

    
}
