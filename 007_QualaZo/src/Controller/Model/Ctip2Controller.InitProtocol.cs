/*
 * Connects the CTIP2 protocol object's events to the controller and relays them onward.
 * InitProtocol builds a new ProtocolCtip2 on the current connection, disposing any earlier
 * instance, and subscribes the handlers below. Most command-result handlers first raise the
 * controller's matching public event, if it has subscribers, and then pass the result to
 * DoOnResult. Some handlers only call DoOnResult, and others only relay data or keep it in
 * controller state (VersionCTIP2, logInfo). The register-info answer reaches its subscribers once,
 * after which they are cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;

namespace QualaZo.Controller.Model
{
  using System;



  using QualaZo.Model.Communication;
  using QualaZo.Model.Communication.Protocols.Ctip2;
  using QualaZo.Model.Communication.Protocols.Ctip2.Log;
  using QualaZo.QualaZo_II.Tools;

  using SeldaRix.Data.History;


  using QualaZo.Main;


  using DialogResult = System.Windows.Forms.DialogResult;

  internal partial class Ctip2Controller : ICtip2ControllerTimeout, ICtip2ControllerTimeoutElement, ICtip2Controller, ICtip2ControllerElement, IDisposable, ITimeoutResponder, ITimeoutResponderElement
  {
    /// <summary>
    /// Must run before any other member uses protocolCtip2, because every handler below is wired to
    /// the instance created here. Calling it again swaps in a new protocol object on iConnection,
    /// so events only arrive from the newest instance.
    /// </summary>
    private void InitProtocol()
    {
      // On the first call there is no earlier instance, so there is nothing to dispose.
      if (protocolCtip2 != null)
      {
        protocolCtip2.Dispose();
      }

      // The protocol object reads and writes over iConnection, so that connection must already be
      // set before this runs.
      protocolCtip2 = new ProtocolCtip2(iConnection);
      protocolCtip2.OnHandshakeResult += protocolCtip2_OnHandshakeResult;
      protocolCtip2.OnRouteData += protocolCtip2_OnRouteData;
      protocolCtip2.OnHookOff += protocolCtip2_OnHookOff;
      protocolCtip2.OnRegisterInfoAnswer += protocolCtip2_OnRegisterInfoAnswer;
      protocolCtip2.OnRecordEvent += protocolCtip2_OnRecordEvent;
      protocolCtip2.OnGetLineListReqAns += protocolCtip2_OnGetLineListReqAns;
      protocolCtip2.OnServicesState += protocolCtip2_OnServicesState;
      protocolCtip2.OnServicesResult += protocolCtip2_OnServicesResult;
      protocolCtip2.OnSMSAcknowledge += protocolCtip2_OnSMSAcknowledge;
      protocolCtip2.OnSMSReceive += protocolCtip2_OnSMSReceive;
      protocolCtip2.OnError += protocolCtip2_OnError;
      protocolCtip2.OnLogEvent += protocolCtip2_OnLogEvent;
      protocolCtip2.OnLogTermType += protocolCtip2_OnLogTermType;
      protocolCtip2.OnLogAllowedAppType += protocolCtip2_OnLogAllowedAppType;
      protocolCtip2.OnLogVoIPConf += protocolCtip2_OnLogVoIPConf;
      protocolCtip2.OnLogInfo += protocolCtip2_OnLogInfo;
      protocolCtip2.OnRegisterLineAnswer += protocolCtip2_OnRegisterLineAnswer;
      protocolCtip2.OnDBResult += protocolCtip2_OnDBResult;
      protocolCtip2.OnSyncReqResult += protocolCtip2_OnSyncReqResult;
      protocolCtip2.OnSyncReqRecordsFeedback += protocolCtip2_OnSyncReqRecordsFeedback;
      protocolCtip2.OnGroupCreateReqResult += protocolCtip2_OnGroupCreateReqResult;
      protocolCtip2.OnGroupAddMemberReqResult += protocolCtip2_OnGroupAddMemberReqResult;
      protocolCtip2.OnGroupDelMemberReqResult += protocolCtip2_OnGroupDelMemberReqResult;
      protocolCtip2.OnGroupFreeReqResult += protocolCtip2_OnGroupFreeReqResult;
      protocolCtip2.OnGroupDialReqResult += protocolCtip2_OnGroupDialReqResult;
      protocolCtip2.OnGroupConfAcousticsReqResult += protocolCtip2_OnGroupConfAcousticsReqResult;
      protocolCtip2.OnGroupEventFeedback += protocolCtip2_OnGroupEventFeedback;
      protocolCtip2.OnAutoChangeReqResult += protocolCtip2_OnAutoChangeReqResult;

      // These subscriptions cover the account, SMS, history and data-record messages, then the
      // conference-control results.
      protocolCtip2.OnGetWebTokenResult += protocolCtip2_OnGetWebTokenResult;
      protocolCtip2.OnGetSaltREQResult += protocolCtip2_OnGetSaltREQResult;
      protocolCtip2.OnChangePassResult += protocolCtip2_OnChangePassResult;
      protocolCtip2.OnPerformSetVOIPModeReqResult += protocolCtip2_OnPerformSetVOIPModeReqResult;
      protocolCtip2.OnChangeLangResult += protocolCtip2_OnChangeLangResult;
      protocolCtip2.OnGetPermissionReqResult += protocolCtip2_OnGetPermissionReqResult;
      protocolCtip2.OnSMSSendReqResult += protocolCtip2_OnSMSSendReqResult;
      protocolCtip2.OnSMSSendReqRecord += protocolCtip2_OnSMSSendReqRecord;
      protocolCtip2.OnHistoryClrResult += protocolCtip2_OnHistoryClrResult;
      protocolCtip2.OnSendChangeReqResult += protocolCtip2_OnSendChangeReqResult;
      protocolCtip2.OnSMSReceiveAckReqResult += protocolCtip2_OnSMSReceiveAckReqResult;
      protocolCtip2.OnSMSAcknowledgeAckReqResult += protocolCtip2_OnSMSAcknowledgeAckReqResult;
      protocolCtip2.OnSMSRegisterReqResult += protocolCtip2_OnSMSRegisterReqResult;
      protocolCtip2.OnSMSRegisterInfoAns += protocolCtip2_OnSMSRegisterInfoAns;
      protocolCtip2.OnSpeakerReqResult += protocolCtip2_OnSpeakerReqResult;
      // The protocol's OnLogResult is handled by a method named for the phone log, so searching by
      // the event name alone will not find this handler.
      protocolCtip2.OnLogResult += protocolCtip2_OnPhoneLogResult;
      protocolCtip2.OnReleaseResult += protocolCtip2_OnReleaseResult;
      protocolCtip2.OnIdDeleted += protocolCtip2_OnIdDeleted;
      protocolCtip2.OnRegisterResult += protocolCtip2_OnRegisterResult;
      protocolCtip2.OnSubscriberState += protocolCtip2_OnSubscriberState;
      protocolCtip2.OnCallResult += protocolCtip2_OnCallResult;
      protocolCtip2.OnTermResult += protocolCtip2_OnTermResult;
      protocolCtip2.OnDBRecord += protocolCtip2_OnDBRecord;
      protocolCtip2.OnMarkerRecord += protocolCtip2_OnMarkerRecord;
      protocolCtip2.OnTokenFeedback += protocolCtip2_OnTokenFeedback;
      protocolCtip2.OnSaltFeedback += protocolCtip2_OnSaltFeedback;
      protocolCtip2.OnGetPermissionRecord += protocolCtip2_OnGetPermissionRecord;
      protocolCtip2.OnConference += protocolCtip2_OnConference;
      protocolCtip2.OnConfAddResult += protocolCtip2_OnConfAddResult;
      protocolCtip2.OnConfBeginResult += protocolCtip2_OnConfBeginResult;
      protocolCtip2.OnConfDialResult += protocolCtip2_OnConfDialResult;
      protocolCtip2.OnConfMuteResult += protocolCtip2_OnConfMuteResult;
      protocolCtip2.OnConfRemoveResult += protocolCtip2_OnConfRemoveResult;


    }

    /// <summary>
    /// Group request results use one pattern: raise the group-specific controller event first, then
    /// run DoOnResult. Listeners therefore see the result before DoOnResult handles it.
    /// </summary>
    private void protocolCtip2_OnGroupConfAcousticsReqResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnGroupConfAcousticsREQResultEvent != null)
        OnGroupConfAcousticsREQResultEvent(sender, e);

      DoOnResult(e);
    }

    private void protocolCtip2_OnGroupDialReqResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnGroupDialREQResultEvent != null)
        OnGroupDialREQResultEvent(sender, e);

      DoOnResult(e);
    }

    private void protocolCtip2_OnGroupFreeReqResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnGroupFreeREQResultEvent != null)
        OnGroupFreeREQResultEvent(sender, e);

      DoOnResult(e);
    }

    private void protocolCtip2_OnGroupDelMemberReqResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnGroupDelMemberREQResultEvent != null)
        OnGroupDelMemberREQResultEvent(sender, e);

      DoOnResult(e);
    }

    private void protocolCtip2_OnGroupAddMemberReqResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnGroupAddMemberREQResultEvent != null)
        OnGroupAddMemberREQResultEvent(sender, e);

      DoOnResult(e);
    }

    /// <summary>
    /// Group feedback carries a plain object rather than an ICmdResult, so it is only relayed and
    /// never reaches DoOnResult.
    /// </summary>
    private void protocolCtip2_OnGroupEventFeedback(object sender, DataEventArgs<object> e)
    {
      if (OnGroupEventFeedback != null)
        OnGroupEventFeedback(sender, e);
    }

    private void protocolCtip2_OnGroupCreateReqResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnGroupCreateREQResult != null)
        OnGroupCreateREQResult(sender, e);

      DoOnResult(e);
    }

    /// <summary>
    /// A null EHookOff value is passed on unchanged. The payload is rewrapped in a new
    /// DataEventArgs, while the original sender is kept.
    /// </summary>
    private void protocolCtip2_OnHookOff(object sender, DataEventArgs<EHookOff?> e)
    {
      if (OnHookOff != null)
        OnHookOff(sender, new DataEventArgs<EHookOff?>(e.Data));
    }

    public event EventHandler<DataEventArgs<IRegisterInfo>> OnRegisterInfoAnswer;

    /// <summary>
    /// The answer goes to everyone subscribed at that moment. The event is then set to null, so a
    /// later answer is dropped unless someone subscribes again. If nobody is subscribed, nothing is
    /// cleared.
    /// </summary>
    private void protocolCtip2_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
    {
      if (OnRegisterInfoAnswer != null)
      {
        OnRegisterInfoAnswer(sender, new DataEventArgs<IRegisterInfo>(e.Data));
        OnRegisterInfoAnswer = null;
      }
    }

    /// <summary>
    /// Only sends while App.WdEnabled is true; otherwise the call does nothing.
    /// </summary>
    public void SendFirstTimeOutFrame()
    {
      if (App.WdEnabled)
      { protocolCtip2.SendFirstTimeOutFrame(); }
    }

    public event EventHandler<DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.Log.ILineLogInfo>> OnRegisterLineAnswer;

    private void protocolCtip2_OnRegisterLineAnswer(object sender, DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.Log.ILineLogInfo> e)
    {
      if (OnRegisterLineAnswer != null)
        OnRegisterLineAnswer(sender, e);
    }

    public event EventHandler<DataEventArgs<RecordEVResult>> OnRecordEvent;

    /// <summary>
    /// As with the line-list answer, only the payload is copied into a fresh DataEventArgs, while
    /// sender passes through.
    /// </summary>
    private void protocolCtip2_OnRecordEvent(object sender, DataEventArgs<RecordEVResult> e)
    {
      if (OnRecordEvent != null)
      {
        OnRecordEvent(sender, new DataEventArgs<RecordEVResult>(e.Data));
      }
    }
    public event EventHandler<DataEventArgs<ILineList>> OnGetLineListReqAns;
    private void protocolCtip2_OnGetLineListReqAns(object sender, DataEventArgs<ILineList> e)
    {
      if (OnGetLineListReqAns != null)
      {
        OnGetLineListReqAns(sender, new DataEventArgs<ILineList>(e.Data));
      }
    }
    /// <summary>
    /// Keeps the latest log info and marks whether it is a repeat login. Example: a previous Id of
    /// 5 and a new Id of 5 gives IsLogInAgain true; 5 then 7 gives false. With no earlier logInfo,
    /// or an earlier Id that is null, the value is true.
    /// </summary>
    private void protocolCtip2_OnLogInfo(object sender, DataEventArgs<ILogInfo> e)
    {
      // The earlier Id must be captured before logInfo is overwritten on the next line.
      var lastLogInId = logInfo != null ? logInfo.Id : null;
      // The cast that follows needs the payload to be a LogInfo instance, or it throws
      // InvalidCastException.
      logInfo = e.Data;
      ((LogInfo)logInfo).IsLogInAgain = logInfo.Id == lastLogInId || !lastLogInId.HasValue;
    }

    /// <summary>
    /// Subscribers receive the controller as sender, not the protocol object, unlike the group
    /// result events above.
    /// </summary>
    private void protocolCtip2_OnHistoryClrResult(object sender, DataEventArgs<ICmdResult> e)
    {
      if (OnHistoryClrResult != null)
      {
        OnHistoryClrResult(this, e);
      }

      DoOnResult(e);
    }

    /// <summary>
    /// Stores the server-info parts from the handshake reply as VersionCTIP2. No event is raised.
    /// </summary>
    private void protocolCtip2_OnHandshakeResult(object sender, DataEventArgs<List<IServerInfoPart>> e)
    {
      VersionCTIP2 = e.Data;
    }

    /// <summary>
    /// Terminal results have no dedicated controller event, so they go only to DoOnResult.
    /// </summary>
    private void protocolCtip2_OnTermResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    /// <summary>
    /// Conference data is relayed with the controller as sender. Conference command results are
    /// handled separately below through DoOnResult only.
    /// </summary>
    private void protocolCtip2_OnConference(object sender, DataEventArgs<IConference> e)
    {
      if (OnConference != null)
      {
        OnConference(this, e);
      }
    }

    /// <summary>
    /// The five conference result handlers are identical: each hands its ICmdResult to DoOnResult
    /// without raising a specific event.
    /// </summary>
    private void protocolCtip2_OnConfRemoveResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    private void protocolCtip2_OnConfMuteResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    private void protocolCtip2_OnConfDialResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    private void protocolCtip2_OnConfBeginResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    private void protocolCtip2_OnConfAddResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    private void protocolCtip2_OnCallUnregisterResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }

    /// <summary>
    /// Call results are handled only through DoOnResult, like terminal and conference results.
    /// </summary>
    private void protocolCtip2_OnCallResult(object sender, DataEventArgs<ICmdResult> e)
    {
      DoOnResult(e);
    }
  }
}
