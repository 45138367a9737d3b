/*
 * Wraps a pjsua2 call that belongs to a SIPAccount and reacts to the library's callbacks. When
 * media becomes active, onCallMediaState chooses audio devices by the names configured on SIPhone
 * and applies the echo, VAD, CNG and PLC settings. It then links the call's audio to playback and
 * capture, and marks the account's entry for the call as having audio. Both the media-state and
 * call-state callbacks feed CallStateChange, which records the old and new invite state and the
 * last reason, then raises OnCallStateChange. A disconnected call is then removed from its
 * account.
 */
namespace SIPhone.Wrapper
{
    using System;
    using System.Linq;
    using Wrapper.Elements;

    public class SIPCall : Call
    {
        #region Constructors

        /// <summary>
        /// Stores the account and the call id so that callbacks can find the account's record of
        /// this call.
        /// </summary>
        public SIPCall(SIPAccount acc, int call_id)
            : base(acc, call_id)
        {
            this.AccountObject = acc;
            this.ID = call_id;
        }

        /// <summary>
        /// Takes no id, so ID stays null.
        /// </summary>
        public SIPCall(SIPAccount acc)
            : base(acc)
        {
            this.AccountObject = acc;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by CallStateChange after State, PreviousState and Reason are updated, so handlers
        /// can read those fields.
        /// </summary>
        public event EventHandler OnCallStateChange;

        /// <summary>
        /// Video preview state of this call; video is not implemented, so nothing raises it.
        /// </summary>
        public event EventHandler onPreviewVideoState;
        #endregion

        #region Members

        public SIPAccount AccountObject;
        /// <summary>
        /// Null unless the id-taking constructor set it; nothing in this class assigns it later.
        /// </summary>
        public int? ID = null;
        #endregion

        #region Overrides

        public override void onCallMediaState(OnCallMediaStateParam prm)
        {
            CallInfo ci = this.getInfo();


            if (ci == null)
            {
                return;
            }

            // The index is a uint because getMedia takes one, while the media list needs an int.
            // Each audio entry repeats the device setup and connection.
            for (uint i = 0; i < ci.media.Count; i++)
            {
                if (ci.media[(int)i].type == pjmedia_type.PJMEDIA_TYPE_AUDIO && this.hasMedia() == true)
                {
                    AudioMedia am = AudioMedia.typecastFromMedia(this.getMedia(i));
                    AudDevManager mgr = Endpoint.instance().audDevManager();

                    // Device 0 is the fallback when no name matches. With devices [Speakers,
                    // Headset] and PlaybackAudio "HEADSET", the case-insensitive match sets
                    // playback to index 1.
                    mgr.setPlaybackDev(0);
                    mgr.setCaptureDev(0);
                    var devices = mgr.enumDev().ToList();
                    foreach (var dev in devices)
                    {
                        if (dev.name.ToLower().Equals(SIPhone.PlaybackAudio.ToLower())) mgr.setPlaybackDev(devices.IndexOf(dev));
                        if (dev.name.ToLower().Equals(SIPhone.RecordAudio.ToLower())) mgr.setCaptureDev(devices.IndexOf(dev));
                    }

                    // Each setting has its own try, so a failure in one still lets the rest run
                    // and the audio get connected.
                    try
                    {
                        if (SIPhone.AECEnabled)
                        {
                            mgr.setEcOptions((uint)SIPhone.AECTail, (uint)SIPhone.AECType);
                        }
                        else
                        {
                            // A tail length of zero turns echo cancellation off.
                            mgr.setEcOptions(0, 0);
                        }
                    }
                    catch { }

                    try
                    {
                        mgr.setVad(SIPhone.VADEnabled);
                    }
                    catch { }
                    try
                    {
                        mgr.setCng(SIPhone.CNGEnabled);
                    }
                    catch { }
                    try
                    {
                        mgr.setPlc(SIPhone.PLCEnabled);
                    }
                    catch { }

                    try
                    {
                        if (mgr != null)
                        {
                            // Sends the call's audio to the speaker and the microphone's audio
                            // into the call, one direction per line.
                            if (mgr.getPlaybackDevMedia() != null) am.startTransmit(mgr.getPlaybackDevMedia());
                            if (mgr.getCaptureDevMedia() != null) mgr.getCaptureDevMedia().startTransmit(am);
                        }
                    }
                    catch { }

                    // Finds the account's record for this call by its id and flags that audio is
                    // flowing.
                    var _call = this.AccountObject.GetCall(ci.id);
                    if (_call != null)
                    {
                        _call.AudioOn = true;
                    }
                }
            }
            // Runs once after the loop, even if the call has no audio media.
            this.CallStateChange();
        }

        /// <summary>
        /// On .NET Framework these attributes let the catch below also catch corrupted-state
        /// exceptions such as access violations.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public override void onCallState(OnCallStateParam prm)
        {
            CallInfo ci = this.getInfo();
            try
            {
                var _call = this.AccountObject.GetCall(ci.id);
                if (_call != null)
                {
                    if (!_call.IsIncoming())
                    {
                        // For outgoing calls, Message is set to the remote contact.
                        _call.Message = ci.remoteContact;
                    }
                }

                if (ci == null) return;
                
                this.CallStateChange();

                // Removal comes after the event, so handlers have already seen the DISCONNECTED
                // state.
                if (ci.state == pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED)
                {
                    this.AccountObject.RemoveCall(ci.id);
                }
            }
            catch { }
        }
        /// <summary>
        /// Both fields start as NULL and change only in CallStateChange. A change from CALLING to
        /// CONFIRMED gives CALLING -&gt; CONFIRMED. A later media callback gives CONFIRMED -&gt;
        /// CONFIRMED, since it also calls CallStateChange.
        /// </summary>
        public pjsip_inv_state PreviousState = pjsip_inv_state.PJSIP_INV_STATE_NULL;
        public pjsip_inv_state State = pjsip_inv_state.PJSIP_INV_STATE_NULL;
        public string Reason = string.Empty;
        private void CallStateChange()
        {
            var _ci = this.getInfo();
            if (_ci != null)
            {
                this.PreviousState = this.State;
                this.State = _ci.state;
                this.Reason = _ci.lastReason;
                Console.WriteLine(PreviousState.ToString() + " -> " + State.ToString() + "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }

            // Raised even when getInfo returned null; in that case the state fields keep their old
            // values.
            if (this.OnCallStateChange != null)
            {
                this.OnCallStateChange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This override and all those below only call the base handler; none changes state or
        /// raises an event.
        /// </summary>
        public override void onCallTsxState(OnCallTsxStateParam prm)
        {
            base.onCallTsxState(prm);
        }

        public override void onCallSdpCreated(OnCallSdpCreatedParam prm)
        {
            base.onCallSdpCreated(prm);

            CallInfo ci = this.getInfo();
        }

        public override void onStreamCreated(OnStreamCreatedParam prm)
        {
            base.onStreamCreated(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onCallMediaTransportState(OnCallMediaTransportStateParam prm)
        {

            base.onCallMediaTransportState(prm);
            CallInfo ci = this.getInfo();

        }

        public override void onCallMediaEvent(OnCallMediaEventParam prm)
        {
            base.onCallMediaEvent(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onCreateMediaTransport(OnCreateMediaTransportParam prm)
        {
            base.onCreateMediaTransport(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onDtmfDigit(OnDtmfDigitParam prm)
        {
            base.onDtmfDigit(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onCallTransferRequest(OnCallTransferRequestParam prm)
        {
            base.onCallTransferRequest(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onCallTransferStatus(OnCallTransferStatusParam prm)
        {
            base.onCallTransferStatus(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onCallReplaceRequest(OnCallReplaceRequestParam prm)
        {
            base.onCallReplaceRequest(prm);
            CallInfo ci = this.getInfo();
        }

        public override void onCallReplaced(OnCallReplacedParam prm)
        {
            base.onCallReplaced(prm);
            CallInfo ci = this.getInfo();
        }

        #endregion
    }
}
