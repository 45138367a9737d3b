/*
 * Passes CTIP2 command requests from callers on to the protocol object in protocolCtip2, and
 * offers events that carry the results and feedback back to subscribers. Each Perform method
 * checks protocolCtip2 first; while it is null the request is dropped with no error and no result.
 * The event accessors only add and remove handlers on the private delegate fields declared at the
 * top. An automatic change request with Book sync type also subscribes to three protocol events
 * used for the SMS and lamp registration steps.
 */
#region Using directives
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication;
using QualaZo.QualaZo_II.Tools;
#endregion

namespace QualaZo.Controller.Model
{
    /// <summary>
    /// Implementación de controlador CTIP.
    /// </summary>
    internal partial class Ctip2Controller : ICtip2ControllerTimeout, ICtip2ControllerTimeoutElement, ICtip2Controller, ICtip2ControllerElement, IDisposable, ITimeoutResponder, ITimeoutResponderElement
    {
        /// <summary>
        /// Backing delegates for the public events below, mostly for command results typed as
        /// ICmdResult. A field stays null until its first handler is added and goes back to null
        /// when the last one is removed, so any code that raises it must check for null.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> OnSyncReqResultEvent, OnAutoChangeReqResultEvent, OnGetWebTokenResultEvent, OnChangePassResultEvent, OnPerformSetVOIPModeReqResultEvent, OnChangeLangResultEvent, OnSMSReceiveAckReqResultEvent, OnSMSAcknowledgeAckReqResultEvent, OnSMSRegisterReqCmdResultEvent;
        /// <summary>
        /// Kept apart from the result delegates because sync feedback carries ISyncReqResult data
        /// instead of ICmdResult.
        /// </summary>
        private EventHandler<DataEventArgs<ISyncReqResult>> OnSyncReqRecordsFeedbackEvent;
        /// <summary>
        /// Marker and web-token feedback carry an untyped object payload, so subscribers must cast
        /// it themselves.
        /// </summary>
        private EventHandler<DataEventArgs<object>> OnAutoChangeReqMarkerEvent, OnGetWebTokenFeedbackEvent;

        #region Public Methods

        #region OnSintRequest
        /// <summary>
        /// Resultado del comando de sincronización con el CTI.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnSyncReqResult
        {
            add { OnSyncReqResultEvent += value; }
            remove { OnSyncReqResultEvent -= value; }
        }

        /// <summary>
        /// Reports sync feedback through OnSyncReqRecordsFeedbackEvent, separately from the final
        /// OnSyncReqResult.
        /// </summary>
        public event EventHandler<DataEventArgs<ISyncReqResult>> OnSyncReqRecordsFeedback
        {
            add { OnSyncReqRecordsFeedbackEvent += value; }
            remove { OnSyncReqRecordsFeedbackEvent -= value; }
        }
        #endregion

        #region OnAutoChangeRq
        /// <summary>
        /// Sends the automatic change request, then hooks the registration steps for Book sync.
        /// </summary>
        public void PerformAutoChangeReqCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                // The command is sent before the handlers are attached, so the three protocol
                // events are hooked only after the request has gone out.
                protocolCtip2.PerformAutoChangeReqCmd(param);

                // param must be an AutoChangeParam. For any other type, or null, the as cast gives
                // null and reading SyncType throws NullReferenceException, even though the command
                // was already sent.
                if ((param as AutoChangeParam).SyncType == ETypeOfSync.Book)
                {
                    // Handlers are added on every Book request. After two such requests, each
                    // handler runs twice for each raised event.
                    protocolCtip2.OnStartRegisterSMS += new EventHandler(protocolCtip2_OnStartRegisterSMS);
                    protocolCtip2.OnStartRegisterLamps += new EventHandler(protocolCtip2_OnStartRegisterLamps);
                    protocolCtip2.OnRegisterLampsObserver += new EventHandler(protocolCtip2_OnRegisterLampsObserver);
                }

            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnAutoChangeReqResult
        {
            add { OnAutoChangeReqResultEvent += value; }
            remove { OnAutoChangeReqResultEvent -= value; }
        }
        #endregion

        #region OnAutoChangeReqMarker
        /// <summary>
        /// Carries an object payload instead of a command result, separate from
        /// OnAutoChangeReqResult.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> OnAutoChangeReqMarker
        {
            add { OnAutoChangeReqMarkerEvent += value; }
            remove { OnAutoChangeReqMarkerEvent -= value; }
        }
        #endregion

        #region OnGetWebTokenRq
        public void PerformGetWebTokenCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformGetWebTokenCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnGetWebTokenResult
        {
            add { OnGetWebTokenResultEvent += value; }
            remove { OnGetWebTokenResultEvent -= value; }
        }
        /// <summary>
        /// Web-token feedback is delivered here with an object payload, apart from the ICmdResult
        /// sent on OnGetWebTokenResult.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> OnGetWebTokenFeedback
        {
            add { OnGetWebTokenFeedbackEvent += value; }
            remove { OnGetWebTokenFeedbackEvent -= value; }
        }
        #endregion

        #region OnChangePassRq
        public void PerformChangePassCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformChangePassCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnChangePassResult
        {
            add { OnChangePassResultEvent += value; }
            remove { OnChangePassResultEvent -= value; }
        }
        #endregion

        #region OnSetVOIPModeRq
        public void PerformSetVOIPModeReq(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSetVOIPModeReq(param);
            }
        }

        /// <summary>
        /// The event name adds a Perform prefix that the other result events lack, so subscribers
        /// must use this exact name.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnPerformSetVOIPModeReqResult
        {
            add { OnPerformSetVOIPModeReqResultEvent += value; }
            remove { OnPerformSetVOIPModeReqResultEvent -= value; }
        }
        #endregion

        #region OnChangeLangRq
        public void PerformChangeLangCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformChangeLangCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnChangeLangResult
        {
            add { OnChangeLangResultEvent += value; }
            remove { OnChangeLangResultEvent -= value; }
        }
        #endregion

        #region SMSReceiveAcknowledgeRequest
        /// <summary>
        /// Calls the protocol method with the Cmd suffix, although this method's own name drops it.
        /// </summary>
        public void PerformSMSReceiveAckReq(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSMSReceiveAckReqCmd(param);
            }
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSReceiveAckReqResult
        {
            add { OnSMSReceiveAckReqResultEvent += value; }
            remove { OnSMSReceiveAckReqResultEvent -= value; }
        }
        #endregion

        #region SMSAcknowledgeAckRequest
        public void PerformSMSAcknowledgeAckReq(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSMSAcknowledgeAckReqCmd(param);
            }
        }
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSAcknowledgeAckReqResult
        {
            add { OnSMSAcknowledgeAckReqResultEvent += value; }
            remove { OnSMSAcknowledgeAckReqResultEvent -= value; }
        }
        #endregion

        public void PerformSMSRegisterReqCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSMSRegisterReqCmd(param);
            }
        }
        /// <summary>
        /// Results of PerformSMSRegisterReqCmd come through this event, which keeps the Cmd suffix
        /// in its name.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSRegisterReqCmdResult
        {
            add { OnSMSRegisterReqCmdResultEvent += value; }
            remove { OnSMSRegisterReqCmdResultEvent -= value; }
        }

        #region SMSUnregisteRequest
        /// <summary>
        /// Unlike the other requests, no result event is declared alongside this one, so callers
        /// get no result through this class.
        /// </summary>
        public void PerformSMSUnregisterReqCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSMSUnregisterReqCmd(param);
            }
        }
        #endregion

        #endregion
    }
}
