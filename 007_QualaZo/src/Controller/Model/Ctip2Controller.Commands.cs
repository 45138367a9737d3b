/*
 * Forwards each Ctip2 command request (speaker, permission, SMS send, history clear, change, call
 * and termination) to the protocolCtip2 object, and does nothing when that object is null, so
 * callers need no null check of their own. Alongside these methods it declares the controller's
 * result, answer, log, error and connection events, which are raised elsewhere. PerformCallCmd is
 * the one forwarder with extra work: when its parameter is an UnHoldCmd, it also attaches
 * pick_OnResult to that command's OnResult event, which looks at negative results for certain
 * error codes.
 */
using System;
using System.Collections.Concurrent;

using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;



using System.Management;


using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;




namespace QualaZo.Controller.Model
{
    partial class Ctip2Controller : ICtip2ControllerTimeout, ICtip2ControllerTimeoutElement
    {
        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSUnregisterReqCmdResult;

        public void PerformSpeakerReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            // A null protocolCtip2 makes the call a silent no-op that throws nothing and raises no
            // event from this method; the other Perform methods follow the same pattern.
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSpeakerReqCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSpeakerReqCmdResult;

        public void PerformGetPermissionReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformGetPermissionReqCmd(param);
            }
        }

        /// <summary>
        /// Permission and SMS-send requests each expose two events, an ICmdResult event and an
        /// answer event whose payload is typed only as object.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnGetPermissionReqResult;
        public event EventHandler<DataEventArgs<object>> OnGetPermissionReqAnswer;

        public void PerformSMSSendReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSMSSendReqCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqResult;
        public event EventHandler<DataEventArgs<object>> OnSMSSendReqAnswer;

        public void PerformHistoryClrCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformHistoryClrCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnHistoryClrResult;

        public void PerformSendChangeReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformSendChangeReqCmd(param);
            }
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSendChangeReqResult;


        public void PerformCallCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformCallCmd(param);
            }

            // This check runs whether or not protocolCtip2 was present, so the handler is attached
            // even when the command was not forwarded, and each call with the same UnHoldCmd
            // instance adds one more subscription.
            if (param is UnHoldCmd)
            {
                UnHoldCmd pick = param as UnHoldCmd;
                pick.OnResult += pick_OnResult;
            }
        }

        /// <summary>
        /// Receives the UnHoldCmd as Data1 and its result as Data2, and reacts only when that
        /// result is an ICmdNegativeResult.
        /// </summary>
        private void pick_OnResult(object sender, DataEventMultiArgs<UnHoldCmd, ICmdResult> e)
        {
            if (e.Data2 is ICmdNegativeResult)
            {
                ICmdNegativeResult pick = e.Data2 as ICmdNegativeResult;

                if (pick.Code == NACode.ObjectCRIncorrect || pick.Code == NACode.ObjectIdIncorrect || pick.Code == NACode.InvalidHoldID)
                {
                }
            }
        }

        public void PerformTermCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformTermCmd(param);
            }
        }

        /// <summary>
        /// The log, error and connection-state events use the same DataEventArgs wrapper as the
        /// command events, with a payload type of their own.
        /// </summary>
        public event EventHandler<DataEventArgs<ILogItem>> OnLogEvent;

        public event EventHandler<DataEventArgs<IError>> OnErrorStateEvent;

        public event EventHandler<DataEventArgs<ConnectionOpened>> OnConnectionOpenedStateEvent;
        public event EventHandler<DataEventArgs<ConnectionClosed>> OnConnectionClosedStateEvent;
    }
}
