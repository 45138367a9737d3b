/*
 * Reacts to SIP softphone events, Jabra headset input, busy-state changes and conference actions
 * for the phone display window. For a SIP call, RefreshSIPChannel joins three steps:
 * GetSIPCallChannel finds or creates the user's channel for the call id, RouteFromSIPCall builds a
 * RouteState from header fields of the raw SIP message text, and ChannelChange applies the route
 * before the channel list is redrawn. Headset reports go through a switch that either drives the
 * window's handset buttons or re-raises keypad presses through OnJabraKeyEvent. Conference
 * handlers build Ctip2 commands from the factory, attach result and timeout handlers, and execute
 * them. The handlers share the control, factory and AppUser fields and the RingTimeCounter
 * timestamp.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;
using SIPhone;
using SIPhone.Wrapper;
using SIPhone.Wrapper.Elements;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Conf;
using QualaZo.Controller.Model.JabraHID;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Model.CallsState;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;
using SeldaRix.Data;

#endregion

namespace QualaZo.Controller.ViewController.PhoneCTI
{

  internal partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController,
                                                   IKeyPressObserver, QualaZo.Model.ModelApi.IReadyMadeObserver, QualaZo.Model.ModelApi.IHookOffObserver
  {
    private void control_OnCamFlip(object sender, EventArgs e)
    {
    }

    private void control_OnCamSendState(object sender, DataEventArgs<bool> e)
    {
    }

    private void control_OnCamPreviewState(object sender, DataEventArgs<bool> e)
    {
    }

    private void control_OnCamDisplayState(object sender, DataEventArgs<bool> e)
    {
    }

    private void control_OnVideoSizeChange(object sender, DataEventMultiArgs<int, int> e)
    {
    }

    private void control_OnVideoPositionChange(object sender, DataEventMultiArgs<int, int> e)
    {
    }

    private void SIPFactory_OnCallVideoState(object sender, EventArgs e)
    {
    }

    private void SIPFactory_OnCallStateChange(object sender, EventArgs e)
    {

      if (QualaZo.Properties.GalroliaSettings.Default.IsUsingVOIP)
      {


        if ((sender != null) && (sender is SIPCall))
        {
          var call = sender as SIPCall;
          if (call != null)
          {
            var info = call.getInfo();
            if (info != null)
            {

              (control as DisplayWindow).Dispatcher.BeginInvoke(new Action(() =>
              {
                if (info.getTotalDuration() > 0)
                {
                }
                else
                {
                }
              }), DispatcherPriority.Send);

            }
          }
        }

      }
    }

    /// <summary>
    /// Any exception inside is swallowed, so a failure only leaves the channel list unrefreshed.
    /// Nothing at all happens while AppUser.AllLineConnections is null.
    /// </summary>
    private void RefreshSIPChannel(SIPCall call, ECallState state)
    {

      try
      {
        ChannelItem channel = null;

        if (AppUser.AllLineConnections != null)
        {
          channel = GetSIPCallChannel(call);
          if (channel != null)
          {
            var route = RouteFromSIPCall(call, state);
            if (route != null)
            {
              // ChannelChange receives the route only when one could be built; the channel still
              // gets its CallsState below.
              ChannelChange(route, channel);
            }

            // Stored as the enum member's name, after ChannelChange has run.
            channel.CallsState = state.ToString();
          }

          // The list is redrawn even when no channel was found for the call.
          control.RefreshChannelList();
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Produces one of two routes. When the account holds a CallElement with message text, it gets
    /// a full route with caller and called sides parsed from the SIP headers. Otherwise it gets a
    /// bare route with only ids, call reference and state. Null comes back when no id can be
    /// obtained for the call.
    /// </summary>
    private RouteState RouteFromSIPCall(SIPCall call, ECallState state)

    {
      RouteState route = null;
      if ((call != null) && (call.AccountObject != null))
      {
        // The id from getId is cached in call.ID, so GetSIPCallChannel and later calls see the
        // same value without asking again.
        if (!call.ID.HasValue)
        {
          call.ID = call.getId();
        }

        CallElement call_elem = call.ID.HasValue ? call.AccountObject.GetCall(call.ID.Value) : null;

        if (call_elem != null)
        {
          if (!string.IsNullOrEmpty(call_elem.Message))
          {
            // Each field is cut with Between between two markers. The From header runs up to the
            // first ';', and the number is the user part between '<sip:' and '@'. For example,
            // with "From: \"Desk\" <sip:1001@host>;tag=x", the number is "1001", provided Between
            // returns the text between its markers.
            var fromHead = call_elem.Message.Between("From:", ";");
            var fromNumber = fromHead.Between("<sip:", "@");
            var fromName = call_elem.Message.Between("From:", "<sip:");
            // The display name is the text between "From:" and "<sip:" with quotes and backslashes
            // removed. Surrounding spaces are kept.
            fromName = fromName.Replace("\"", "").Replace("\\", "");
            var toHead = call_elem.Message.Between("To:", ";");
            var toNumber = toHead.Between("<sip:", "@");

            // With no From header cut, the first '<sip:' user part anywhere in the message becomes
            // the caller number. The name is then taken from the Comment of the first contact
            // matching that number.
            if (string.IsNullOrEmpty(fromHead))
            {
              fromNumber = call_elem.Message.Between("<sip:", "@");

              if (AppUser != null && (!string.IsNullOrEmpty(fromNumber)))
              {
                try
                {
                  // A failing contact lookup is swallowed, so the route is still built with the
                  // name parsed above.
                  var contacts = AppUser.GetMatchingContactsForNumber(fromNumber);
                  if (contacts.Any())
                  {
                    fromName = contacts.First().Comment;
                  }
                }
                catch
                {
                }
              }
            }

            // Source and destination ids are both the current user's id. The SIP call id, cast to
            // uint, serves as the call reference. ReleaseCause is normal whatever the state.
            route = new RouteState(AppUser.Id.ToString(), (uint)call.ID.Value);
            route.Src_Id = AppUser.Id.ToString();
            route.Dst_Id = AppUser.Id.ToString();
            route.CallRef = (uint)call.ID.Value;
            route.ReleaseCause = ERelCause.normal;
            route.State = state;
            // The caller is always recorded as a CTSoIP terminal with every flag false and no CLIR
            // type.
            route.Initiator = new SideInfo
            {
              Terminal = ETerminalType.CTSoIP,
              Number = fromNumber,
              Comment = fromName,
              VIP = false,
              MobilePhone = false,
              Muted = false,
              ClirType = null
            };
            // Only the parsed To number is filled in; the called side's comment stays empty.
            route.Destination = new SideCalled
            {
              Number = toNumber,
              Comment = String.Empty,
              ClirType = null
            };
          }
        }
      }

      // Fallback route with the same ids, reference, release cause and state, but with Initiator
      // and Destination left unset.
      if (route == null)
      {
        if (!call.ID.HasValue)
        {
          call.ID = call.getId();
        }

        if (call.ID.HasValue)
        {
          route = new RouteState(AppUser.Id.ToString(), (uint)call.ID.Value);
          route.Src_Id = AppUser.Id.ToString();
          route.Dst_Id = AppUser.Id.ToString();
          route.CallRef = (uint)call.ID.Value;
          route.ReleaseCause = ERelCause.normal;
          route.State = state;
        }
      }

      return route;
    }

    /// <summary>
    /// Looks among the user's own lines, those whose ParentId equals the user id, for the one whose
    /// ActualCR equals the call id as text. When none matches, First throws and the catch makes a
    /// new ChannelItem. This method does not add that item to AllLineConnections. When the user has
    /// lines but the call yields no id at all, null is returned.
    /// </summary>
    private ChannelItem GetSIPCallChannel(SIPCall call)
    {
      ChannelItem channel = null;

      var appChannels = AppUser.AllLineConnections.Where((l) => l.ParentId == AppUser.Id.ToString());

      if (appChannels != null && appChannels.Any())
      {
        if (call.ID.HasValue)
        {
          try
          {
            // First throws when no line carries this call id; the catch below turns that into a
            // new channel.
            channel = appChannels.Where((ch) => (ch.ActualCR == call.ID.Value.ToString())).First();
          }
          catch
          {
            if (channel == null)
            {
              channel = new ChannelItem();
              channel.ActualCR = call.ID.Value.ToString();
            }
          }
        }
        else
          if (call.getId().HasValue)
        {
          try
          {
            channel = appChannels.Where((ch) => (ch.ActualCR == call.getId().Value.ToString())).First();
          }
          catch
          {
            if (channel == null)
            {
              channel = new ChannelItem();
              channel.ActualCR = call.getId().Value.ToString();
            }
          }
        }
      }
      else
      {
        // When the user has no lines at all, a blank channel is made; the block below gives it
        // owner and call id.
        if (channel == null)
        {
          channel = new ChannelItem();
        }
      }

      // Found and new channels alike get the user as ParentId and the call id as ActualCR. For a
      // matched channel these values are the same as before.
      if (channel != null)
      {
        channel.ParentId = AppUser.Id.ToString();

        if (call.ID.HasValue)
          channel.ActualCR = call.ID.Value.ToString();
        else
        if (call.getId().HasValue)
          channel.ActualCR = call.getId().Value.ToString();
      }

      return channel;
    }

    /// <summary>
    /// Handles an incoming call only with VOIP enabled and a call object present. A configured
    /// Jabra device is first set on-hook, ringing and offline.
    /// </summary>
    private void SIPFactory_OnIncomingCall(object sender, DataEventArgs<CallElement> e)
    {
      if (QualaZo.Properties.GalroliaSettings.Default.IsUsingVOIP)
      {
        if (e.Data != null && e.Data.CallObject != null)
        {
          ushort? id = null;

          // A device setting of zero means no headset, so the device commands are skipped. They
          // are also skipped when GetDeviceID resolves no id.
          if (QualaZo.Properties.GalroliaSettings.Default.JabraHIDDevice != 0)
          {
            id = JabraHIDController.GetDeviceID(QualaZo.Properties.GalroliaSettings.Default.JabraHIDDevice);
          }

          if (id.HasValue)
          {
            factory.JabraHIDFactory.SetHookOff(id.Value, false);
            factory.JabraHIDFactory.SetRinger(id.Value, true);
            factory.JabraHIDFactory.SetOnline(id.Value, false);
          }


          if (e.Data.CallObject.getId().HasValue)
          {

            // Set only when empty, so a later incoming call keeps the first call's timestamp until
            // the counter is cleared elsewhere.
            if (!RingTimeCounter.HasValue)
            {
              RingTimeCounter = DateTime.Now;
            }

            if (!string.IsNullOrEmpty(e.Data.Message))
            {
              var fromHead = e.Data.Message.Between("From:", ";");
              var number = fromHead.Between("<sip:", "@");
              var comment = e.Data.Message.Between("From:", "<sip:");
              comment = comment.Replace("\"", "").Replace("\\", "");
              var toHead = e.Data.Message.Between("To:", ";");
              var toNumber = toHead.Between("<sip:", "@");

              (control as DisplayWindow).Dispatcher.BeginInvoke(new Action(delegate
              {
              }));

            }
          }
        }
      }
    }

    /// <summary>
    /// Sends a set-state command for the current user, BUSY when e.Data is true and AVAILABLE
    /// otherwise. No result or timeout handler is attached here.
    /// </summary>
    private void control_OnBusyPhone(object sender, DataEventArgs<bool> e)
    {
      SetStateCmd cmd = factory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();


      cmd.Param = new SetStateParam()
      {
        AppState = EAppState.AVAILABLE,
        Id = AppUser.Id.ToString()
      };

      if (e.Data)
      {
        cmd.Param.AppState = EAppState.BUSY;
      }

      cmd.Execute();
    }

    /// <summary>
    /// Explicit accessors over the onJabraKeyEvent field, which the HID handler invokes directly.
    /// Subscribers receive the key as text: a digit, "*", "#", or String.Empty for KeyClear.
    /// </summary>
    public event EventHandler<DataEventArgs<string>> OnJabraKeyEvent
    {
      add
      {
        onJabraKeyEvent += value;
      }
      remove
      {
        onJabraKeyEvent -= value;
      }
    }

    /// <summary>
    /// Data2 names the headset input and Data3 is a flag checked per branch. Input is ignored
    /// unless a device is configured in settings and its id resolves.
    /// </summary>
    private void JabraHIDFactory_OnHIDData(object sender, QualaZo_II.Tools.DataEventMultiArgs<ushort, JabraHIDController.Jabra_HidInput, bool> e)
    {

      if (QualaZo.Properties.GalroliaSettings.Default.JabraHIDDevice != 0)
      {
        var id = JabraHIDController.GetDeviceID(QualaZo.Properties.GalroliaSettings.Default.JabraHIDDevice);
        if (id.HasValue)
        {
          switch (e.Data2)
          {
            case JabraHIDController.Jabra_HidInput.Undefined:
              break;
            // The current device state picks one branch. While ringing, GreenHandset is selected.
            // When hook-off and online with the user's call state "DISCONNECTED" or "CONNECT",
            // RedHandset is selected. Otherwise the green button is pressed. The UI work is queued
            // on the window's dispatcher.
            case JabraHIDController.Jabra_HidInput.OffHook:

              var state = JabraHIDController.GetDeviceState(id.Value);

              if (state.Rings)
              {
                (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).Dispatcher.BeginInvoke(new Action(() =>
                {
                  (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).SelectCallService(QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallButtonType.GreenHandset);
                }), null);
              }
              else
                if (state.HookOff && state.Online && (AppUser.CallState == "DISCONNECTED" || AppUser.CallState == "CONNECT"))
              {
                // RedHandset is selected only when Data3 is false, and is queued at SystemIdle
                // priority behind other dispatcher work.
                if (!e.Data3)
                {
                  (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).Dispatcher.BeginInvoke(new Action(() =>
                  {
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).SelectCallService(QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallButtonType.RedHandset);
                  }), DispatcherPriority.SystemIdle, null);
                }
              }
              else
              {
                try
                {
                  // A disabled green button is turned into an exception on purpose. The catch then
                  // raises OnCallHIDClick instead, but only when Data3 is true.
                  if ((control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).PART_GreenHandsetBtn.IsEnabled)
                  {
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).Dispatcher.BeginInvoke(new Action(() =>
                    {
                      // Press runs later on the dispatcher, so the button may have changed since
                      // the IsEnabled check. Exceptions from Press are swallowed there and do not
                      // reach the catch that raises OnCallHIDClick.
                      try
                      {
                        (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).PART_GreenHandsetBtn.Press();
                      }
                      catch
                      {
                      }
                    }));
                  }
                  else
                  {
                    throw new Exception();
                  }
                }
                catch
                {
                  // Reached when the green button is disabled or accessing it throws. The event is
                  // raised only with subscribers and Data3 true.
                  if (OnCallHIDClick != null)
                  {
                    if (e.Data3)
                    {
                      OnCallHIDClick(this, EventArgs.Empty);
                    }
                  }
                }
              }

              // The ringer is switched off after each OffHook input, whichever branch ran.
              factory.JabraHIDFactory.SetRinger(id.Value, false);
              break;

            // Mute, Flash and Redial inputs, like Undefined, cause no action.
            case JabraHIDController.Jabra_HidInput.Mute:
              break;
            case JabraHIDController.Jabra_HidInput.Flash:
              break;
            case JabraHIDController.Jabra_HidInput.Redial:
              break;
            // Each keypad key is re-raised only when there are subscribers and Data3 is true. For
            // example, Key0 with Data3 true sends "0", and with Data3 false sends nothing.
            case JabraHIDController.Jabra_HidInput.Key0:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("0"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key1:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("1"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key2:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("2"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key3:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("3"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key4:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("4"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key5:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("5"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key6:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("6"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key7:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("7"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key8:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("8"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.Key9:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("9"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.KeyStar:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("*"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.KeyPound:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>("#"));
                }
              }
              break;
            case JabraHIDController.Jabra_HidInput.KeyClear:
              if (onJabraKeyEvent != null)
              {
                if (e.Data3)
                {
                  onJabraKeyEvent(this, new DataEventArgs<string>(String.Empty));
                }
              }
              break;
            default:
              break;
          }
        }
      }

      

    }

    /// <summary>
    /// Parts with an MId whose state is known and not Connect are removed one by one through
    /// RemovePart. Connected parts and parts without a state get no removal call.
    /// </summary>
    private void control_RemoveAllConferenceParts(object sender, EventArgs e)
    {
      if (control.ConferenceData != null && control.ConferenceData.Parts != null && control.ConferenceData.Parts.Any())
      {
        foreach (IConferencePart party in control.ConferenceData.Parts)
        {
          if (!party.MId.IsNullEmpty && party.State.HasValue && party.State.Value != EPartState.Connect)
          {
            RemovePart(party.MId.Id);
          }
        }

        // The local list is cleared after the loop whatever RemovePart did, so connected parts
        // disappear from the display too.
        control.ConferenceData.Parts.Clear();
      }
    }

    #region Conference

    private void control_OnContactNumberChange(object sender, DataEventArgs<ContactsListItem> e)
    {
    }

    private void control_OnContactAcusticChange(object sender, DataEventMultiArgs<ContactsListItem, bool> e)
    {
      // Jeżeli mamy aktywną konferencję i kanał wybranego kontaktu nie jest pusty
      if (control.ConferenceData != null && !String.IsNullOrEmpty(control.ConferenceData.Group_Id) &&
          !String.IsNullOrEmpty(e.Data1.Contact.ConfChannel))
      {
        OnChangeConfContactAcustic(e.Data1, e.Data2);
      }
    }

    /// <summary>
    /// Maps the flag to the enum by cast, true to value 1 and false to value 0, and sends it for
    /// the contact's conference channel. The handlers are attached to the command instance from the
    /// factory before Execute, so its reply comes back through cmd_OnResult.
    /// </summary>
    private void OnChangeConfContactAcustic(ContactsListItem contactsListItem, bool p)
    {
      GroupConfAcousticsREQCmd cmd = factory.Ctip2ControllerCommandsFactory.GetGroupConfAcousticsREQCmd();
      cmd.Param = new GroupConfAcousticsREQParam();
      cmd.Param.Group_Id = control.ConferenceData.Group_Id;
      cmd.Param.AcousticsType = (EGroupAcousticsType)(p ? 1 : 0);
      cmd.Param.Channel = contactsListItem.Contact.ConfChannel;
      cmd.OnResult += cmd_OnResult;
      cmd.OnTimeOut += cmd_OnTimeOut;
      cmd.Execute();
    }

    /// <summary>
    /// The timeout goes to the shared OnTimeOut with null arguments, so the failing command is not
    /// passed on.
    /// </summary>
    private void cmd_OnTimeOut(object sender, DataEventArgs<GroupConfAcousticsREQCmd> e)
    {
      OnTimeOut(sender, null);
    }

    private void cmd_OnResult(object sender, DataEventMultiArgs<GroupConfAcousticsREQCmd, ICmdResult> e)
    {
      // A negative result leaves the mute flag unchanged. Otherwise the first conference contact
      // whose ConfChannel equals the requested channel is updated. A missing match is silently
      // ignored.
      if (!(e.Data2 is CmdNegativeResult))
      {
        try
        {
          (control as DisplayWindow).ConferenceContacts.First((item) => item.Contact.ConfChannel == e.Data1.Param.Channel).Contact.Muted =
            !(e.Data1.Param.AcousticsType == EGroupAcousticsType.Normal);
        }
        catch
        {
        }
      }

      // Every reply is forwarded, wrapped in arguments typed for GroupCreateREQCmd with a null
      // command, so the shared handler sees only the result.
      OnResult(sender, new DataEventMultiArgs<GroupCreateREQCmd, ICmdResult>(null, e.Data2));
    }

    /// <summary>
    /// A contact that already has a ConfID is redialled through DialConferencePart. Any other
    /// contact is added to the current conference group with ForceBusy. Its default number is the
    /// only member number, and the reply is handled by cmd_OnResult2.
    /// </summary>
    private void control_OnDialConferenceMember(object sender, DataEventArgs<SeldaRix.Data.Contact> e)
    {
      if (e.Data != null)
      {
        if (!String.IsNullOrEmpty(e.Data.ConfID))
        {
          DialConferencePart(e.Data.ConfID);
        }
        else

        {
          if (AppUser != null)
          {
            GroupAddMemberREQCmd cmd = factory.Ctip2ControllerCommandsFactory.GetGroupAddMemberREQCmd();
            cmd.Param = new GroupAddMemberREQParam();
            cmd.Param.ForceBusy = true;
            cmd.Param.Id = AppUser.Id.ToString();
            // Assumes control.ConferenceData is set. This handler, unlike the acoustics handler,
            // does not check it.
            cmd.Param.Group_Id = control.ConferenceData.Group_Id;
            cmd.Param.MemberNum = new List<string>();
            cmd.Param.Contact = e.Data;
            cmd.Param.MemberNum.Add(e.Data.DefaultNumberText);
            cmd.OnTimeOut += cmd_OnTimeOut;
            cmd.OnResult += cmd_OnResult2;
            cmd.Execute();
          }
        }
      }
    }

    #endregion
  }
}
