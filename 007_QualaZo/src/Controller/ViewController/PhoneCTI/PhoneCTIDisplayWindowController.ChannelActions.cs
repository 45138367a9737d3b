/*
 * Turns actions on the call display's lines and channels into phone commands: transfer, park,
 * pick, reject, retrieve, and click to reserve or release. The input is a ChannelItem or a
 * call-reference string, and the work is done by commands taken from the factory and run at once.
 * There are two kinds of command: route and contact selection for the phone-state side, and park,
 * pick, retrieve, reserve and unreserve requests for the CTI protocol side. Choices rest on the
 * channel's State and CallsState strings and on AppUser's current call state and call reference.
 * The public events keep their handlers in private delegate fields.
 */
namespace QualaZo.Controller.ViewController.PhoneCTI {
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Security.Policy;
	using QualaZo_II.Tools;
	using QualaZo.Controller.Commands;
	using QualaZo.Controller.Events;
	using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
	using QualaZo.Controller.Model.PhoneStateController.Commands;
	using QualaZo.Controller.ViewController.Commands;
	using QualaZo.Controller.ViewController.RoutesCollectionFilters;
	using QualaZo.Properties;
	using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
	using QualaZo.Model;
	using QualaZo.Model.ModelApi;
	using QualaZo.Model.ModelApi.Communication;
	using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
	using QualaZo.Model.CallsState;
	using QualaZo.Model.ModelApi.CallsState;
	using QualaZo.Model.Communication.Protocols.Ctip2.Params;
	using QualaZo.Model.Communication.Protocols.Ctip2;
	using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
	using QualaZo.View.ViewApi.PhoneCTI;
	using SeldaRix;
	using SeldaRix.Data;

    /// <summary>
    /// This class represents view controler for PhoneState
    /// </summary>
    partial class PhoneCTIDisplayWindowController : WpfGuiController,IDisplayWindowController, QualaZo.Controller.ViewController.Commands.IKeyPressObserver {

		#region IController: outside events recognizer
		/// <summary>
		/// These fields hold the handlers added through the event accessors below. A field stays
		/// null while no handler is attached, so any code that raises one must check for null
		/// first.
		/// </summary>
		private EventHandler<DataEventMultiArgs<CallState, IRouteState>> onCallStateChangeEvent;
		private EventHandler<DataEventArgs<CallRequest?>> onCallRequestChangeEvent;
		private EventHandler<DataEventArgs<bool>> onDisplayWindowVisibilityChanged;
		private EventHandler onDisplayWindowClose;
		private EventHandler onEndCollectingConference;
		private EventHandler onSendConference;
		private EventHandler<DataEventArgs<string>> onJabraKeyEvent;

		//raised when user press call button
		public event EventHandler<DataEventMultiArgs<CallState, IRouteState>> OnCallStateChangeEvent {
			add { onCallStateChangeEvent += value; }
			remove { onCallStateChangeEvent -= value; }
		}

		//raised when incoming call is active
		public event EventHandler<DataEventArgs<CallRequest?>> OnCallRequestChangeEvent {
			add { onCallRequestChangeEvent += value; }
			remove { onCallRequestChangeEvent -= value; }
		}

		//raised when call window state is changed
		public event EventHandler<DataEventArgs<bool>> OnDisplayWindowVisibilityChanged {
			add { onDisplayWindowVisibilityChanged += value; }
			remove { onDisplayWindowVisibilityChanged -= value; }
		}

		//occure when user wants to close window
		public event EventHandler OnDisplayWindowClose {
			add { onDisplayWindowClose += value; }
			remove { onDisplayWindowClose -= value; }
		}

		//------------------------------------------------KONFERENCIJA-----------------------------------//
		//informs controller that it can end collecting members for conference call
		public event EventHandler OnEndCollectingConference {
			add { onEndCollectingConference += value; }
			remove { onEndCollectingConference -= value; }
		}

		public event EventHandler OnSendConference {
			add { onSendConference += value; }
			remove { onSendConference -= value; }
		}
		//------------------------------------------------KONFERENCIJA-----------------------------------//	

		public event EventHandler openMessageWindow;

		public event EventHandler OnRefreshDisplayWindow;

		#endregion

		#region IController: incomming events recognizer

		/// <summary>
		/// Only a ChannelItem is handled. The same call reference and channel are selected first,
		/// and then one service command carrying a ContactTransfer is run. That transfer holds the
		/// channel's busy-with number, comment and PeldavexOn flag.
		/// </summary>
		private void ctrl_OnRecordTransferPark(object sender, DataEventArgs<object> e) {

			if (e.Data != null && e.Data is SeldaRix.Data.ChannelItem) {
				SeldaRix.Data.ChannelItem channel = e.Data as SeldaRix.Data.ChannelItem;

				//transfer CONNECTED_2, posting event to PhoneStateController
				RouteStateServiceSelectedCmd routeStateTransferParkCmd = factory.PhoneStateCtrlCmdsFactory.GetRoutStateServiceSelectedCmd();

				// transferCmd and setRouteTransferCmd point to the same object as
				// routeStateTransferParkCmd. Service and Route therefore both end up on the single
				// command that runs at the end.
				RouteStateServiceSelectedCmd transferCmd = routeStateTransferParkCmd;
				ContactService serviceTransfer = new ContactTransfer() {
					Number = channel.BusyWithNumberReal,
					Comment = channel.BusyWithComment,
					PeldavexOn = channel.PeldavexOn,
					IsOn = true
				};
				transferCmd.Service = serviceTransfer;
				RouteStateServiceSelectedCmd setRouteTransferCmd = routeStateTransferParkCmd;
				// A missing channel Index becomes channel 0.
				RouteState rs = new RouteState() { CallRef = CallRefOf(channel.ActualCR), Channel = (uint)(channel.Index.HasValue ? channel.Index : 0) };
				setRouteTransferCmd.Route = rs;


				//CONFIRMED_SERVICE, posting event to PhoneStateController | RouteStateTransferAssistedCmd
				RoutStateSelectedCmd routConfirmed = factory.PhoneStateCtrlCmdsFactory.GetRoutStateSelectedCmd();
				// The route-selected command runs before the service command, so the route is
				// already selected when the transfer service is handed over.
				RouteState rsConfirm = new RouteState() { CallRef = CallRefOf(channel.ActualCR), Channel = (uint)(channel.Index.HasValue ? channel.Index : 0) };
				routConfirmed.Selected = rsConfirm;
				routConfirmed.Execute();


				// CallsState is matched to an ECallState member by name, so "CONNECT" gives
				// ECallState.CONNECT. An unknown or null string makes Enum.Parse throw, and State
				// is then left null instead of stopping the transfer.
				try {
					routeStateTransferParkCmd.Route.State = (ECallState)Enum.Parse(typeof(ECallState), channel.CallsState);
				}
				catch {
					routeStateTransferParkCmd.Route.State = null;
				}

				//Start handing over confirmed service
				routeStateTransferParkCmd.Execute();

			}
		}

		/// <summary>
		/// A ChannelItem is parked by its ActualCR unless its CallsState is "PARKON" or its State
		/// is "FREE". A string is treated directly as a call reference. Park itself does nothing
		/// for an empty reference.
		/// </summary>
		private void ctrl_OnRecordPark(object sender, DataEventArgs<object> e) {

			if (e.Data != null && e.Data is SeldaRix.Data.ChannelItem) {

				SeldaRix.Data.ChannelItem channel = e.Data as SeldaRix.Data.ChannelItem;
				if (channel.CallsState != "PARKON" && channel.State != "FREE") {
					Park(channel.ActualCR);
				}

			} else if (e.Data != null && e.Data is string) {
				Park(e.Data.ToString());
			}
		}

		/// <summary>
		/// A channel whose ActualCR is empty, or that is parked or on hold ("PARKON", "PARK_ST",
		/// "HOLD_ON"), goes to RetrieveChannel. Other channels are handled only when ringing or
		/// transferred; any other state does nothing.
		/// </summary>
		private void ctrl_OnRecordPick(object sender, DataEventArgs<object> e) {
			if (e.Data != null && e.Data is SeldaRix.Data.ChannelItem) {
				SeldaRix.Data.ChannelItem channel = e.Data as SeldaRix.Data.ChannelItem;
				if (!string.IsNullOrEmpty(channel.ActualCR)) {
					if (channel.CallsState != "PARKON" && channel.CallsState != "PARK_ST" && channel.CallsState != "HOLD_ON") {
						if (channel.State == "RING" || channel.CallsState == "TRANSFERED") {
							if (!string.IsNullOrEmpty(channel.ActualCR)) {
								// The state check compares strings. While the user is connected,
								// the channel is not picked. Instead the user's own call is
								// parked, and cmd_OnResult drops the current call if the park
								// succeeds.
								if (AppUser.CallState != ECallState.CONNECT.ToString()) {
									//crrChan predstavlja kanal koji nam treba
									PickChannel(channel);
								} else if (AppUser.CallReference.HasValue) {

									ParkCmd cmd = factory.Ctip2ControllerCommandsFactory.GetCallParkCmd();
									cmd.Param = new ParkParam() { CR = AppUser.CallReference.Value.ToString() };
									cmd.OnResult += cmd_OnResult;
									cmd.Execute();
								}
							}
						}
					} else {
						RetrieveChannel(channel);
					}
				} else {
					RetrieveChannel(channel);
				}
			}
		}

		/// <summary>
		/// An empty ActualCR is sent as "0". The speaker flag is true only when TerminalType
		/// contains "cts" in any letter case and VOIP is not in use.
		/// </summary>
		private void PickChannel(SeldaRix.Data.ChannelItem channel) {
			var cmd = factory.Ctip2ControllerCommandsFactory.GetPickReqCmd();
			cmd.Param = new PickParam() {
				CR = !string.IsNullOrEmpty(channel.ActualCR) ? channel.ActualCR : "0",
				Id = AppUser.Id.ToString()
			};

			//uvedena logika jer se za verzije 3.2 ne sme slati parametar spk_on kada se posalje poziv drugom korinsniku
			//jer zbog toga telefonska aparatura preuzima poziv

			if (double.Parse(ProtocolCtip2.PBXProtocolVersion, CultureInfo.InvariantCulture) >= 3.2) {
				// From protocol 3.2, a channel whose ParentId is not this user's Id gets SpkAuto
				// with SpkOn null. The user's own channel gets SpkOn with SpkAuto null. The
				// version string is parsed with the invariant culture, so "3.1" reads as 3.1 and
				// takes the else branch, which sets only SpkOn.
				if (channel.ParentId != AppUser.Id.ToString()) {
					cmd.Param.SpkAuto = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
					cmd.Param.SpkOn = null;
				} else {
					cmd.Param.SpkOn = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
					cmd.Param.SpkAuto = null;
				}
			} else {
				cmd.Param.SpkOn = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
				cmd.Param.SpkAuto = null;
			}

			cmd.Execute();
		}

		/// <summary>
		/// A ChannelItem with an ActualCR is rejected through a service command carrying a
		/// ContactReject and a route with its channel index (0 when missing) and parsed state. A
		/// non-empty string is rejected with only a call reference. Other input, or an empty
		/// reference, does nothing.
		/// </summary>
		private void ctrl_OnRecordReject(object sender, DataEventArgs<object> e) {
			if (e.Data != null && e.Data is SeldaRix.Data.ChannelItem) {
				SeldaRix.Data.ChannelItem channel = e.Data as SeldaRix.Data.ChannelItem;
				if (!string.IsNullOrEmpty(channel.ActualCR)) {
					// RouteStateServiceSelectedCmd - dispatcher RouteState for selected service
					RouteStateServiceSelectedCmd routeStateRejectCmd = factory.PhoneStateCtrlCmdsFactory.GetRoutStateServiceSelectedCmd();

					RouteStateServiceSelectedCmd rejectCmd = routeStateRejectCmd;
					ContactService serviceReject = new ContactReject() { IsOn = true };
					rejectCmd.Service = serviceReject;
					RouteStateServiceSelectedCmd setRouteRejectCmd = routeStateRejectCmd;
					RouteState route = new RouteState() { CallRef = Convert.ToUInt32(channel.ActualCR), Channel = (uint?)(channel.Index.HasValue ? channel.Index : 0) };
					setRouteRejectCmd.Route = route;

					try {
						routeStateRejectCmd.Route.State = (ECallState)Enum.Parse(typeof(ECallState), channel.CallsState);
					}
					catch {
						routeStateRejectCmd.Route.State = null;
					}

					//Start handing over confirmed service
					routeStateRejectCmd.Execute();

				}
			} else if (e.Data != null && e.Data is string) {
				if (!string.IsNullOrEmpty(e.Data.ToString())) {

					RouteStateServiceSelectedCmd RejectCmd = factory.PhoneStateCtrlCmdsFactory.GetRoutStateServiceSelectedCmd();

					RouteStateServiceSelectedCmd rejectCmd = RejectCmd;
					ContactService serviceReject = new ContactReject() { IsOn = true };
					rejectCmd.Service = serviceReject;
					// The route for a string has no Channel or State, because a bare call
					// reference carries neither.
					RouteState route = new RouteState() { CallRef = Convert.ToUInt32(e.Data.ToString())};
					RejectCmd.Route = route;

					//Start handing over confirmed service
					RejectCmd.Execute();
				}
			}
		}

		/// <summary>
		/// With a call reference, a retrieve request is sent only for "PARK_ST", or for "HOLD_ON"
		/// when the carried IRoute's Dst_Id is this user. Other states send nothing. Without a call
		/// reference, the channel's busy-with party is chosen as a contact to call.
		/// </summary>
		private void RetrieveChannel(SeldaRix.Data.ChannelItem channel) {
			if (!string.IsNullOrEmpty(channel.ActualCR)) {
				if (channel.CallsState == "PARK_ST" || (channel.CallsState == "HOLD_ON" && channel.CarriedObject != null && channel.CarriedObject is IRoute && (channel.CarriedObject as QualaZo.Model.ModelApi.Communication.Ctip2.Calls.IRoute).Dst_Id == AppUser.Id.ToString())) {

					RetrieveReqCmd cmd = factory.Ctip2ControllerCommandsFactory.GetCallRetrieveReqCmd();
					cmd.Param = new RetrieveREQParam() {
						CR = channel.ActualCR
					};

					if (AppUser != null) {
						// The speaker flags follow the same version, owner and terminal rule as
						// PickChannel.
						if (double.Parse(ProtocolCtip2.PBXProtocolVersion, CultureInfo.InvariantCulture) >= 3.2) {
							if (channel.ParentId != AppUser.Id.ToString()) {
								(cmd.Param as RetrieveREQParam).SpkAuto = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
								(cmd.Param as RetrieveREQParam).SpkOn = null;
							} else {
								(cmd.Param as RetrieveREQParam).SpkOn = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
								(cmd.Param as RetrieveREQParam).SpkAuto = null;
							}
						} else {
							(cmd.Param as RetrieveREQParam).SpkOn = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
							(cmd.Param as RetrieveREQParam).SpkAuto = null;
						}
					}
					cmd.Execute();

				}
			} else {

				// CLIR is set when the real number differs from the displayed number. LastUsed
				// records the time of selection.
				ContactPhoneSelectedCmd cmd = factory.PhoneStateCtrlCmdsFactory.GetContactPhoneSelectedCmd();
				cmd.ContactPhone = new SeldaRix.Data.Contact() {
					Number = channel.BusyWithNumberReal,
					Comment = channel.BusyWithComment,
					CLIR = channel.BusyWithNumberReal != channel.BusyWithNumber,
					LastUsed = DateTime.Now,
					AppUser = this.AppUser
				};

				cmd.Execute();
			}
		}

		/// <summary>
		/// Parks the user's current call into the given channel and line. Nothing is sent unless
		/// AppUser has a call reference.
		/// </summary>
		private void ParkChannel(SeldaRix.Data.ChannelItem channel) {
			if (AppUser != null && AppUser.CallReference.HasValue) {
				var cmd = factory.Ctip2ControllerCommandsFactory.GetCallParkCmd();
				cmd.Param = new ParkParam() {
					Channel = channel.Index.Value.ToString(),
					Line_Id = channel.ParentId,
					CR = AppUser.CallReference.Value.ToString()
				};
				cmd.Execute();
			}
		}

		private void Park(string cr) {
			if (!string.IsNullOrEmpty(cr)) {
				ParkCmd cmd = factory.Ctip2ControllerCommandsFactory.GetCallParkCmd();
				cmd.Param = new ParkParam() {
					CR = cr
				};
				// The result handler drops the current call only when the park succeeds.
				cmd.OnResult += new EventHandler<DataEventMultiArgs<ParkCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnResult);
				cmd.Execute();
			}
		}

		/// <summary>
		/// Only a CmdPositiveResult drops the current SIP call, using the decline status. A null or
		/// other result leaves the call up.
		/// </summary>
		private void cmd_OnResult(object sender, DataEventMultiArgs<ParkCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
			if (e.Data2 != null && e.Data2 is CmdPositiveResult) {
				factory.SIPFactory.DropCurrentCall(pjsip_status_code.PJSIP_SC_DECLINE);
			}
		}

		/// <summary>
		/// A click on a line or channel that is already selected releases the user's selected
		/// channel, which may not be the item clicked. Otherwise AppUser picks the channel to
		/// reserve from the clicked data. Null data or a missing AppUser does nothing.
		/// </summary>
		private void ctrl_OnRecordClick(object sender, DataEventArgs<object> e) {
			if (AppUser != null) {
				SeldaRix.Data.ChannelItem selectedChannel = AppUser.GetSelectedChannel();

				if (e.Data != null) {
					//unreserve channel first
					if ((e.Data is LineItem && (e.Data as LineItem).Selected) || (e.Data is SeldaRix.Data.ChannelItem && (e.Data as SeldaRix.Data.ChannelItem).Selected)) {
						if (selectedChannel != null) {
							UnReserveReqCmd cmd = factory.Ctip2ControllerCommandsFactory.GetUnReserveReqCmd();
							cmd.Param = new UnReserveReqParam() {
								Channel = selectedChannel.Index.Value.ToString(),
								Id = AppUser.Id.ToString(),
								Line_Id = selectedChannel.ParentId
							};
							cmd.Execute();
						}
					} else {


						SeldaRix.Data.ChannelItem channelToSelect = AppUser.FindChannelToSelect(e.Data);

						if (channelToSelect != null) {
							ReserveReqCmd cmd = factory.Ctip2ControllerCommandsFactory.GetReserveReqCmd();
							cmd.Param = new ReserveReqParam() {
								Channel = channelToSelect.Index.Value.ToString(),
								Line_Id = channelToSelect.ParentId,
								Id = AppUser.Id.ToString()
							};
							cmd.Execute();
						}
					}

				}
			}
		}
		//hvatanje eventa sa korisnikovog rutinga
		private void DoOnHoldedRouteState(object sender, DataEventArgs<IRouteState> e) {
			// The change is passed to queueSeparator first. Holded becomes a new empty Contact
			// when the route has a destination or initiator, and null otherwise. When
			// queueSeparator is null, nothing happens at all.
			if (queueSeparator != null) {
				queueSeparator.DoOnHoldedRouteChange(this, e);
				if (e.Data != null && (e.Data.Destination != null || e.Data.Initiator != null)) {
					Holded = new Contact();
				} else {
					Holded = null;
				}
			}
		}
		#endregion

		#region IController Specification
		internal override View.ViewApi.IWPFControl GetUserControl() {
			return control;
		}

		/// <summary>
		/// No event is handled here, so the method always returns false.
		/// </summary>
		public bool NewEvent(AbstactEvent data) {
			return false;
		}

		/// <summary>
		/// Double dispatch: the command calls back its display-window visit with this controller.
		/// Unlike ServeDisplayController, this method does not check for a null command.
		/// </summary>
		public void ServeDisplayWindowController(AppCommand command) {
			command.VisitDisplayWindowController(this);
		}

		#endregion

		#region IDisplayWindowControllerElement Members

		public void RestoreState() {
			control.RestoreState();
		}

		public void ServeDisplayController(AppCommand command) {
			if (command != null) {
				command.VisitDisplayWindowController(this);
			}
		}

		#endregion

		/// <summary>
		/// A missing or empty ActualCR becomes call reference 0.
		/// </summary>
		private static uint CallRefOf(string actualCR) {
			// "42" gives 42. Null or "" gives 0 instead of going to Convert.ToUInt32.
			return string.IsNullOrEmpty(actualCR) ? 0u : Convert.ToUInt32(actualCR);
		}
	}
}
