using System;
using System.Collections.Generic;
using System.Linq;
using Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.VoIP;
using QualaZo.Controller.ViewController;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using SIPhone.Wrapper.Elements;

namespace QualaZo.Controller.Model.SIP
{
    /// <summary>
    /// Joins the client to the SIP stack of SIPhone: registers the VoIP account of the settings,
    /// keeps the exchange's call reference (CR) of each SIP call, and hands the stack's events on.
    /// It serves the VoIP commands too.
    /// </summary>
    internal class SIPController : ISIPController, IVoIPController, IReadyMadeObserver
    {
        public event EventHandler<DataEventArgs<CallElement>> OnIncomingCall;
        public event EventHandler OnCallStateChange;
        public event EventHandler OnCallVideoState;
        public event EventHandler OnRegisterStateChange;
        public event EventHandler OnLogMessageIncoming;

        private CommandFactory commandFactory;
        private SIPhone.SIPhone phone = new SIPhone.SIPhone();
        private List<IVoIPObserver> observers = new List<IVoIPObserver>();
        private bool audioActive = true;
        private string lastError = string.Empty;

        public SIPController(CommandFactory commandFactory)
        {
            if (commandFactory != null)
            {
                this.commandFactory = commandFactory;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Starts the SIP stack and hands its events on; the account is registered by Connect.
        /// </summary>
        public void Init()
        {
            phone.OnIncomingCall += (s, e) => { if (OnIncomingCall != null) OnIncomingCall(s, new DataEventArgs<CallElement>(e.Data)); };
            phone.OnCallStateChange += (s, e) => { if (OnCallStateChange != null) OnCallStateChange(s, e); };
            phone.OnCallVideoState += (s, e) => { if (OnCallVideoState != null) OnCallVideoState(s, e); };
            phone.OnRegisterStateChange += (s, e) => { if (OnRegisterStateChange != null) OnRegisterStateChange(s, e); };
            phone.OnLogMessageIncoming += (s, e) => { if (OnLogMessageIncoming != null) OnLogMessageIncoming(s, e); };
            try
            {
                phone.EndPointObject = new Endpoint();
                phone.EndPointObject.libCreate();
                phone.Initialize();
            }
            catch (Exception ex)
            {
                phone.EndPointObject = null;
                lastError = ex.Message;
            }
        }

        public bool IsSIPConnected
        {
            get { return phone.AccountObject != null && phone.AccountObject.Registered; }
        }

        /// <summary>
        /// Registers the account, given as "user@registrar[:port]".
        /// </summary>
        public void Connect(string account, string password)
        {
            phone.CreateAccount(account, password);
            phone.ReRegisterAccount();
        }

        /// <summary>
        /// Registers the VoIP account of the settings when VoIP is in use.
        /// </summary>
        public void Connect()
        {
            if (GalroliaSettings.Default.IsUsingVOIP)
            {
                Connect(GalroliaSettings.Default.VOIPLogin + "@" + GalroliaSettings.Default.ConnIpAddressString, GalroliaSettings.Default.VOIPPassword);
            }
        }

        public void Close()
        {
            phone.CloseLibrary();
        }

        /// <summary>
        /// Unregisters and stops the stack; the next Connect starts it again.
        /// </summary>
        public void Disconnect()
        {
            phone.UnRegisterAccount();
            Close();
        }

        public void Reconnect()
        {
            Disconnect();
            Connect();
        }

        /// <summary>
        /// Calls url; the new SIP call keeps cr, the exchange's reference of the call it serves.
        /// </summary>
        public int? MakeCall(string url, string cr)
        {
            int? id = phone.MakeCall(url);
            if (id.HasValue && phone.AccountObject != null)
            {
                CallElement call = phone.AccountObject.GetCall(id.Value);
                if (call != null)
                {
                    call.CR = cr;
                }
            }
            return id;
        }

        /// <summary>
        /// Id of the SIP call kept under the exchange reference cr; null when there is none.
        /// </summary>
        public int? GetCallIDFromCR(string cr)
        {
            CallElement call = Calls.FirstOrDefault(c => c.CR == cr);
            return call != null ? call.CallObject.getId() : null;
        }

        /// <summary>
        /// Id of the first (oldest) SIP call; null when there is none.
        /// </summary>
        public int? FirstCR
        {
            get
            {
                CallElement call = Calls.FirstOrDefault();
                return call != null ? call.CallObject.getId() : null;
            }
        }

        public void HoldCall(int callId)
        {
            phone.HoldCall(callId);
        }

        /// <summary>
        /// Transfers the call callId to the call holdedCallId.
        /// </summary>
        public void XferCall(int callId, int holdedCallId)
        {
            phone.XferCallReplaces(callId, holdedCallId);
        }

        public void DropCall(int callId, pjsip_status_code code)
        {
            phone.HangUpCall(callId, code);
        }

        public void DropCurrentCall(pjsip_status_code code)
        {
            int? callId = FirstCR;
            if (callId.HasValue)
            {
                DropCall(callId.Value, code);
            }
        }

        public void SendDTMF(int callId, string digits)
        {
            phone.SendDTMF(callId, digits);
        }

        /// <summary>
        /// Echo test: the microphone is played back on the speaker. False when the stack is not
        /// running.
        /// </summary>
        public bool TestEcho()
        {
            bool result = false;
            if (phone.EndPointObject != null)
            {
                AudDevManager mgr = phone.EndPointObject.audDevManager();
                mgr.getCaptureDevMedia().startTransmit(mgr.getPlaybackDevMedia());
                result = true;
            }
            return result;
        }

        public void StopTestEcho()
        {
            if (phone.EndPointObject != null)
            {
                AudDevManager mgr = phone.EndPointObject.audDevManager();
                mgr.getCaptureDevMedia().stopTransmit(mgr.getPlaybackDevMedia());
            }
        }

        private IEnumerable<CallElement> Calls
        {
            get { return phone.ReturnCalls() ?? Enumerable.Empty<CallElement>(); }
        }

        #region IVoIPController

        public bool AudioAvailbe
        {
            get { return audioActive && phone.EndPointObject != null && phone.EndPointObject.audDevManager().enumDev().Count > 0; }
        }

        /// <summary>
        /// True while the SIP stack is running.
        /// </summary>
        public bool VoIPAvailbe
        {
            get { return phone.EndPointObject != null; }
        }

        public bool IsVoIPConnected
        {
            get { return IsSIPConnected; }
        }

        public void ManageObserver(bool add, IVoIPObserver observer)
        {
            if (add)
            {
                observers.Add(observer);
            }
            else
            {
                observers.Remove(observer);
            }
        }

        public void SetAudioDevice(int InputDevice, int OutputDevice)
        {
            phone.SetDevices(OutputDevice, InputDevice);
        }

        public void SetAudioActive(bool isActive)
        {
            audioActive = isActive;
        }

        /// <summary>
        /// Tells the registration state to the OnRegisterStateChange subscribers.
        /// </summary>
        public void ObserveState()
        {
            if (OnRegisterStateChange != null)
            {
                OnRegisterStateChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows why the SIP stack could not start.
        /// </summary>
        public void ShowErrorMsg()
        {
            if (!string.IsNullOrEmpty(lastError))
            {
                InfoCmd cmd = commandFactory.GetInfoCmd();
                cmd.Message = I18N._("VoIP is not available") + ": " + lastError;
                cmd.MessageSource = EMsgSource.AUDIO;
                cmd.Execute();
            }
        }

        public void ServeVoIPController(IVoIPCmd command)
        {
            command.VisitVoIPController(this);
        }

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region IReadyMadeObserver

        /// <summary>
        /// Once logged in to the exchange, the VoIP account is registered if it is not yet.
        /// </summary>
        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
            if (!IsSIPConnected)
            {
                Connect();
            }
        }

        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
            Disconnect();
        }

        #endregion
    }
}
