/*
 * Drives a services panel by turning the panel's on and off requests into service commands built
 * from the clicked service contact. Init subscribes to the panel's events and registers the
 * controller as a ready-mode observer. When the model reports readiness, the controller requests
 * the client id; when the id arrives, IsReady is set, and the panel's lock state is updated with
 * it. Until then, on and off requests are ignored without any message. Services supplies the group
 * whose contacts the panel shows and registers for contact-button add and remove notifications,
 * which reach the panel only when they concern that group.
 */
using System;
using QualaZo.View.ViewApi;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.Model;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.QualaZo_II.log4net;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.ViewController.AccControllerCommands;
using QualaZo.Controller.ViewController.FwdControllerCommands;
using QualaZo.Controller.ViewController.LockControllerCommands;
using Galrolia.Localization;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    class PhoneCTIServicesPanelController : WpfGuiController, IServicesPanelController, QualaZo.Model.ModelApi.IReadyMadeObserver, QualaZo.Model.ModelApi.Communication.Ctip2.ICBAddAndRemoveObserver
    {
        #region Fields

        IServicesPanelControl control = null;
        CommandFactory factory = null;

        IProtocolObjectId userObjectId = null;
        /// <summary>
        /// Group whose contacts are shown as services; add and remove notifications are matched
        /// against it by reference.
        /// </summary>
        Group gServices = null;
        /// <summary>
        /// Gate for the on and off handlers; it is written only through IsReady, so the panel's
        /// lock state always follows it.
        /// </summary>
        bool isReady = false;

        /// <summary>
        /// Helper for the pending client-id request; each ready notification replaces it with a new
        /// one.
        /// </summary>
        QualaZo.Model.ModelApi.WaitingForInfo getClientIdHelper = null;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Both fields are assigned before Init because Init uses the control and the factory.
        /// </summary>
        public PhoneCTIServicesPanelController(IServicesPanelControl ctrl, CommandFactory fctr)
        {
            this.factory = fctr;
            this.control = ctrl;
            this.Init();
        }

        #endregion
        
        #region IServicesPanelController

        public void ServeServicesPanelController(AppCommand command)
        {
            command.VisitServicesPanelController(this);
        }

        /// <summary>
        /// Returns false for every event; none is handled here.
        /// </summary>
        public bool NewEvent(Events.AbstactEvent data)
        {
            return false;
        }

        #endregion

        #region WpfGuiController

        internal override IWPFControl GetUserControl()
        {
            return control;
        }
        
        #endregion
        
        #region Handlers
        
        /// <summary>
        /// The log info argument is not used; readiness begins only when the client id arrives, not
        /// at this notification.
        /// </summary>
        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
            this.GetClientId();
        }
        
        /// <summary>
        /// Clears readiness at once, and through IsReady this also updates the panel's lock state.
        /// </summary>
        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
            this.IsReady = false;
        }

        #endregion
        
        #region Private methods 

        void InitServicesObservation()
        {
        }

        /// <summary>
        /// Called only from the constructor; the panel subscriptions and the observer registration
        /// made here are not undone in this class.
        /// </summary>
        void Init()
        {
            this.control.OnTurnOffService += new EventHandler<DataEventArgs<Contact>>(control_OnTurnOffService);
            this.control.OnTurnOnService += new EventHandler<DataEventArgs<Contact>>(control_OnTurnOnService);

            Controller.Model.Ctip2ControllerCommands.AddReadyModeObserverCmd cmd = this.factory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            cmd.ReadyMadeObserver = this;
            cmd.Execute();
        }

        /// <summary>
        /// Replaces the tracked group, registers for add and remove notifications, and then pushes
        /// each contact already in the group to the panel.
        /// </summary>
        public void Services(Group gServices)
        {
            this.gServices = gServices;
            AddCBAddRemObserverCmd cmd = this.factory.GetAddCBAddRemObserverCmd();
            cmd.Observer = this;
            cmd.Execute();
            foreach (Contact service in this.gServices.Contacts)
            {
                this.control.ServiceAdded(service);
            }
        }

        /// <summary>
        /// Before Services is called, gServices is null, so additions pass the check only when
        /// parent is also null.
        /// </summary>
        public void DoOnContactButtonAdded(Group parent, Contact cb)
        {
            if (parent == this.gServices)
            {
                this.control.ServiceAdded(cb);
            }
        }

        public void DoOnContactButtonRemoved(Group parent, Contact cb)
        {
            if (parent == this.gServices)
            {
                this.control.ServiceRemoved(cb);
            }
        }

        /// <summary>
        /// Each call creates and subscribes a new helper; an earlier helper keeps its subscription,
        /// so its late arrival still sets IsReady.
        /// </summary>
        void GetClientId()
        {
            this.getClientIdHelper = new QualaZo.Model.ModelApi.WaitingForInfo();
            this.getClientIdHelper.InfoArrive += new EventHandler<DataEventArgs<IClientInfo>>(this.getClientIdHelper_IdArrive);
            ClientIdCmd cmd = this.factory.GetClientIdCmd();
            cmd.WaitingForInfo = this.getClientIdHelper;
            cmd.Execute();
        }

        /// <summary>
        /// e.Data must be non-null: its Id is stored, and the controller becomes ready.
        /// </summary>
        void getClientIdHelper_IdArrive(object sender, DataEventArgs<IClientInfo> e)
        {
            this.userObjectId = e.Data.Id;
            this.IsReady = true;
        }

        /// <summary>
        /// Throws on a contact that is not a ContactService and drops the request while not ready.
        /// A call-order service is sent to the phone-state controller as a selection. A
        /// configurable service goes through ShowConfiguration, and any other service is switched
        /// on at once.
        /// </summary>
        void control_OnTurnOnService(object sender, DataEventArgs<Contact> e)
        {
            ContactService service = e.Data as ContactService;
            if (service != null)
            {
                if (this.isReady)
                {
                    if (service is ContactCallOrder)
                    {
                        ServiceSelectedCmd cmd = factory.PhoneStateCtrlCmdsFactory.GetServiceSelectedCmd();
                        cmd.Selected = service as ContactCallOrder;
                        cmd.Execute();
                    }
                    else
                    {
                        if (service.IsConfigurable)
                        {
                            ShowConfiguration(service);
                        }
                        else
                        {
                            this.SetServiceExecute(service, QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams.EOnOff.On);
                        }
                    }
                }
            }
            else
            {
                throw new Exception("ServicesController.control_OnTurnOnService");
            }
        }

        /// <summary>
        /// The outcome comes back through SetServiceResult; the panel is not updated here.
        /// </summary>
        void SetServiceExecute(ContactService service, EOnOff onoff)
        {
            SetServicesCmd cmd = this.factory.GetSetServicesCmd();
            cmd.Param = this.CreatePara(service, onoff);
            cmd.ResultHandler = new EventHandler<DataEventArgs<ICmdResult>>(this.SetServiceResult);
            cmd.Execute();
        }

        /// <summary>
        /// Only negative results are acted on: they are logged as warnings and written to debug
        /// output. Any other result needs no action.
        /// </summary>
        void SetServiceResult(object sender, DataEventArgs<ICmdResult> e)
        {
            ICmdNegativeResult result = e.Data as ICmdNegativeResult;
            if (result != null)
            {
				string msg = I18N._("Failed to change service state, reason: " + HumanNA.Get(result.Code));
				CLogger.WriteLog(ELogLevel.WARN, msg);
				System.Diagnostics.Debug.WriteLine(msg);
            }
        }

        /// <summary>
        /// Each configurable type runs its own configuration command, and the service is switched
        /// on only when that command's Execute returns true. A forward whose ShowConfOnActiv is
        /// false skips the dialog and is switched on directly. Any other configurable type throws.
        /// </summary>
        private void ShowConfiguration(ContactService service)
        {
            bool res = false;
            if (service is ContactAcc)
            {
                ConfigAccCmd cmd = factory.GetConfigAccCmd();
                cmd.Contact = service as ContactAcc;
                res = cmd.Execute();
            }
            else if (service is ContactFwd)
            {
                if (((ContactFwd)service).ShowConfOnActiv)
                {
                    ConfigFwdCmd cmd = factory.GetConfigFwdCmd();
                    cmd.Contact = service as ContactFwd;
                    res = cmd.Execute();
                }
                else
                {
                    res = true;
                }
            }
            else if (service is ContactLock)
            {
                ConfigLockCmd cmd = factory.GetConfigLockCmd();
                cmd.Contact = service as ContactLock;
                res = cmd.Execute();
            }
            else
            {
                throw new Exception("ServicesController.ShowConfiguration");
            }
            if (res)
            {
                SetServiceExecute(service, QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams.EOnOff.On);
            }
        }

        /// <summary>
        /// Fills one sub-parameter of SetServiceParam according to the service's runtime type, and
        /// the first matching branch wins. A service of an unlisted type returns a param with
        /// nothing set.
        /// </summary>
        SetServiceParam CreatePara(ContactService service, EOnOff onoff)
        {
            SetServiceParam param = new SetServiceParam();
            if (service is ContactAcc)
            {
                param.Acc = new AccParam
                {
                    Number = service.Number,
                    OnOff = onoff,
                    Pass = ((ContactAcc)service).Pass
                };
            }
            else if (service is ContactDnd)
            {
                param.Dnd = new DndParam
                {
                    OnOff = onoff
                };
            }
            else if (service is ContactFwd)
            {
                // Enum.Parse throws if Status or Type does not name a member of its enum. The cast
                // to ushort truncates in an unchecked context, so a ring count of 65537 becomes 1.
                param.Fwd = new FwdParam
                {
                    OnOff = onoff,
                    Number = ((ContactFwd)service).Number,
                    RingCount = (ushort)((ContactFwd)service).RingCount,
                    FwdStatus = (EFwdStatus)Enum.Parse(typeof(EFwdStatus), ((ContactFwd)service).Status),
                    FwdType = (EFwdType)Enum.Parse(typeof(EFwdType), ((ContactFwd)service).Type)
                };
            }
            else if (service is ContactFwdAll)
            {
                param.FwdAll = new FwdAllParam
                {
                    OnOff = onoff,
                    Number = service.Number
                };
            }
            else if (service is ContactFwdNoAnswer)
            {
                // RingTime gets the same ushort truncation as RingCount.
                param.FwdNoAnswer = new FwdNoAnswerParam
                {
                    OnOff = onoff,
                    Number = service.Number,
                    RingTime = (ushort)((ContactFwdNoAnswer)service).RingTime
                };
            }
            else if (service is ContactFwdOnBusy)
            {
                param.FwdOnBusy = new FwdOnBusyParam
                {
                    OnOff = onoff,
                    Number = service.Number
                };
            }
            else if (service is ContactLock)
            {
                param.Lock = new LockParam
                {
                    OnOff = onoff,
                    Pass = ((ContactLock)service).Pass
                };
            }
            return param;
        }

        /// <summary>
        /// Mirrors the turn-on handler, with two differences: a call-order service is again sent as
        /// a selection rather than switched off, and other services are switched off with no
        /// configuration step.
        /// </summary>
        void control_OnTurnOffService(object sender, DataEventArgs<Contact> e)
        {
            ContactService service = e.Data as ContactService;
            if (service != null)
            {
                if (this.isReady)
                {
                    if (service is ContactCallOrder)
                    {
                        ServiceSelectedCmd cmd = factory.PhoneStateCtrlCmdsFactory.GetServiceSelectedCmd();
                        cmd.Selected = service as ContactCallOrder;
                        cmd.Execute();
                    }
                    else
                    {
                        this.SetServiceExecute(service, QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams.EOnOff.Off);
                    }
                }
            }
            else
            {
                throw new Exception("ServicesController.control_OffTurnOnService");
            }
        }

		public void RestoreState()
        {
            control.RestoreState();
        }
        #endregion
        
        #region Properties
        
        /// <summary>
        /// The setter is protected and passes the value to the panel's LockState on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool IsReady
        {
            get { return this.isReady; }
            protected set 
            {
                this.isReady = value;

                this.control.LockState(value);

            }
        }

        #endregion
    }
}
