/*
 * Telephone control contract in which methods issue requests such as login, call, pick-up, dial,
 * reject, DND and conference actions, and outcomes come back through events. Each command kind has
 * an ICmdResult event, alongside state events for ringing, echo, call waiting, connection,
 * release, dial ready, charge, handset and service status. Login and the conference methods return
 * nothing, so events are their only feedback; the other calls return a bool. The raw conference
 * events OnCWST, OnCPST and OnCPRM sit beside the higher-level conference state events.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Conference;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    /// <summary>
    /// Delegate for handlers that take a raw string array of parameters.
    /// </summary>
    public delegate void ParamsStringHandler(string[] parameters);

    interface IProtocolTelephone {
        event EventHandler<DataEventArgs<ILogItem>> OnLogEvent;
        void Login(string number, string password);
        bool MakeCall(string sCallNumber);
        bool Reject();
        bool PickUp(bool active);
        bool Dial(string phone);
        bool SetDND(bool activate);
        event EventHandler<DataEventArgs<IError>> OnPhoneError;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLoginResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLogallResult;
        event EventHandler<TelephoneLoginProcessing> OnPhoneLoginProcessing;
        event EventHandler<TelephoneRingEventArgs> OnPhoneRinging;
        event EventHandler<TelephoneEchoEventArgs> OnPhoneEcho;
        event EventHandler<TelephoneCwEventArgs> OnPhoneCallWaiting;
        event EventHandler<TelephoneConnEventArgs> OnPhoneConnect;
        event EventHandler<TelephoneRelEventArgs> OnPhoneRelease;
        event EventHandler<TelephoneDrdyEventArgs> OnPhoneDialReady;
        event EventHandler<TelephoneAocEventArgs> OnPhoneAdviceOfCharge;

        event EventHandler<ConferenceEventArgs> OnCWST;
        event EventHandler<ConferenceElemBaseEventArgs> OnCPST;
        event EventHandler<ConferenceElemRemove> OnCPRM;

        event EventHandler<TelephoneHandsetEventArg> OnPhoneHandsetStat;
        event EventHandler<TelephoneServiceStatEventArgs> OnPhoneServiceStat;

        /// <summary>
        /// Uses the parameterless NoParamsHandler delegate instead of EventHandler, so handlers
        /// receive no sender or arguments.
        /// </summary>
        event NoParamsHandler OnTimeout;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhonePickResult;

        /// <summary>
        /// Plain EventHandler events with no payload, signalling a wait for pick-up or hang-up.
        /// </summary>
        event EventHandler OnWaitingForPickUp;
        event EventHandler OnWaitingForHangUp;

        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneHangResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneDialResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneRejectResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneForwardResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneMcidResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneAccResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneLockResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnPhoneDndResult;


        event EventHandler<ConferenceEventArgs> OnConferenceStateEvent;
        event EventHandler<ConferenceElemBaseEventArgs> OnConferenceElemStateEvent;
        event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemAddResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemRemoveResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemMuteResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConferenceBeginResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemPrivateResult;
        event EventHandler<DataEventArgs<ICmdResult>> OnConferenceElemDialResult;

        /// <summary>
        /// numbers is a list, so several elements can be added in one call; dial is passed to the
        /// call as a flag.
        /// </summary>
        void ConferenceElementAdd(uint confId, List<string> numbers, bool dial);
        void ConferenceElementRemove(uint confId, uint elementId);
        void ConferenceElementMute(uint confId, uint elemId, bool muted);
        void ConferenceElementPrivate(uint confId, uint elemId);
        void ConferenceBegin(string number);
        /// <summary>
        /// Takes a list of element ids, so several elements of one conference can be dialled in a
        /// single call.
        /// </summary>
        void ConferenceDial(uint confId, List<uint> elemIds);
    }
}
