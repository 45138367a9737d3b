/*
 * Turns the phone system's route (call) states into what the CTI display window shows.
 * CreateViewFilters registers DoOnOwnState and the other handlers with the state assembler and
 * conference observers, and it needs routesCollection to be set first. DoOnOwnState maps each
 * route state to a CallState, builds the shared contact and shows the window.
 * AnalyzeRoutesCollection replays the current routes through that same handler when the window
 * comes back from the tray. UpdateAppStateItem sorts the routes into one active slot and two held
 * slots and logs them, and GetDisconnectCause turns release causes into localized text.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Galrolia.Localization;

using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.RoutesCollectionFilters;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
	internal partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController, IKeyPressObserver, IReadyMadeObserver, IHookOffObserver
	{
		private void ServeCallRequestSIP(CallRequest? callRequest, object cont, IRouteState routeState, string errorText)
		{
			
		}

		/// <summary>
		/// Sets which of the contact's numbers is the default, then saves all contacts. The main
		/// Number is recorded as id 0, and a match in Phones is recorded by its Phone.Id. If
		/// nothing matches, DefaultPhoneId becomes null.
		/// </summary>
		void ChangeDefaultNumber(Contact contact, string phone)
		{
			contact.ClearDefaultPhones();
			int? defpid = null;

			// Example: Number "100" and phone "100" give defpid 0, and Phones is not searched.
			if (contact.Number == phone)
			{
				defpid = 0;
			}
			else if (contact.Phones != null && contact.Phones.Count > 0)
			{
				foreach (Phone ph in contact.Phones)
				{
					if (ph.Number == phone)
					{
						defpid = ph.Id;
						// Only the first matching phone counts. If it is still flagged Default or
						// already equals DefaultPhoneId, the method returns without assigning or
						// saving, although ClearDefaultPhones has already run.
						if (ph.Default || defpid == contact.DefaultPhoneId)
						{
							return;
						}
						break;
					}
				}
			}

			contact.DefaultPhoneId = defpid;

            // Writes the change out through the database update command, using the SaveContacts
            // mode.
            var db = factory.AppCommandFactory.GetUpdateDatabaseCmd();
            db.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts;
			db.Execute();
		}
		
		public void RestoreFromTray()
		{
			control.RestoreFromTray();
			// Rebuilds the window's call state from the routes currently in the collection.
			AnalyzeRoutesCollection();
		}

		public void HideToTray()
		{
			(control as DisplayWindow).Hide();
		}

		
		private void control_OnRequestCallChange(object sender, DataEventMultiArgs<CallRequest?, object, IRouteState> e)
		{
			// Passes the event's three values straight to ServeCallRequest, with no error text.
			ServeCallRequest(e.Data1, e.Data2, e.Data3, null);
		}

		private void HookOnRoutesChanges()
		{
			// CreateViewFilters dereferences routesCollection, so it is skipped when there is no
			// collection yet.
			if (routesCollection != null)
			{
				CreateViewFilters();
			}
		}

		/// <summary>
		/// Call this once: each call builds a new separator and adds every handler again, so events
		/// would be handled twice.
		/// </summary>
		private void CreateViewFilters()
		{
			queueSeparator = new RouteStateQueueSeparator(new QueueConnectionController());
			queueSeparator.AssignSrcCollection(routesCollection);
			routesCollection.CollectionChanged += routesCollection_CollectionChanged;
			queueSeparator.Collection.CollectionChanged += Collection_CollectionChanged;

			// The state assembler command routes own, held and line route-state events to this
			// controller's handlers.
			var HookOnRouteStatesCmd = factory.StateAssemblerCommandFactory.GetAddOwnRouteStateObserver();

			HookOnRouteStatesCmd.HoldedHandler = DoOnHoldedRouteState;
			HookOnRouteStatesCmd.OwnHandler = DoOnOwnState;
			HookOnRouteStatesCmd.LineHandler = DoOnLineState;

			var addConf = factory.ConfControllerCmdFactory.GetAddConferencesObserverCmd();

			addConf.NewConferenceHandler = DoOnNewConference;
			// The conference observer is registered before the route-state observer. If the
			// route-state registration then fails and throws, the conference observer stays
			// registered.
			addConf.Execute();
			if (!HookOnRouteStatesCmd.Execute()) throw new Exception("PhoneCTIDisplayWindowController.CreateViewFilters");
		}

		private void routesCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{

		}

		private void AppUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Compares against the enum's name as a string. Any State change to a value other than
			// "BUSY" makes calls possible again.
			if (e.PropertyName == "State" && AppUser.State != ESubscriberState.BUSY.ToString())
				AppUser.IsCallPossible = true;
		}

		private void DoOnNewConference(object sender, DataEventArgs<IConference> e)
		{
			// Each new conference gets its own subscription to changes in its participant list.
			e.Data.Parts.ListChanged += ConfParts_ListChanged;
		}

		private void ConfParts_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Keeps only the participants whose number equals the configured own phone number.
			var cps = (sender as BindingList<IConferencePart>)?.Where(cp => cp.Number == Properties.GalroliaSettings.Default.PhoneNumber).ToList();
			// Acts only when exactly one such participant exists and the window already has a
			// route state.
			if (cps != null && (cps.Count == 1 && (control.RouteState != null)))
			{
				switch (cps.First().State)
				{
					// Only Connect is handled; other participant states leave the window as it is.
					case EPartState.Connect:
						CallState.State = CallStates.Connected;
						CallState.State = CallStates.Incomming;
						contact.Comment = cps.First().Comment;
						contact.SelectedNumber = cps.First().Number;
						control.ShowWindow(contact, Suspended);
						// Restarts the timer so the displayed duration counts from joining the
						// conference.
						control.RouteState.ResetElapsedTime();
						break;
				}
			}
		}

		private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems == null || e.NewItems.Count == 0) return;
			// Remembers the first newly added item of the separated collection. It becomes null if
			// that item is not a RouteState.
			firstRouteState = e.NewItems[0] as RouteState;
		}
		
		/// <summary>
		/// A null cause, or a cause whose case only breaks (facility_OK, MCID, call_awarded and
		/// others), keeps the default text. Several causes share one message. Example: busy_called
		/// gives "Final subscriber busy", and both timeout_alerting and no_answer give "No answer".
		/// </summary>
		private string GetDisconnectCause(ERelCause? relCause)
		{
			string cause = I18N._("Pick the handset down");
			if (relCause != null)
			{
				switch (relCause.Value)
				{
					case ERelCause.normal: cause = I18N._("Hang up"); break;
					case ERelCause.phone_block: cause = I18N._("Phone is blocked"); break;
					case ERelCause.time_talk: cause = I18N._("Talk timeout"); break;
					case ERelCause.price: cause = I18N._("Charge exceeded"); break;
					case ERelCause.authorization: cause = I18N._("No permission"); break;
					case ERelCause.facility_OK:
						break;
					case ERelCause.facility_rejected: cause = I18N._("Service rejected"); break;
					case ERelCause.TpXD: cause = I18N._("Excess power during dialing"); break;
					case ERelCause.error_network: cause = I18N._("Network error"); break;
					case ERelCause.timeout_digit: cause = I18N._("Dialing timeout"); break;
					case ERelCause.timeout_alerting: cause = I18N._("No answer"); break;
					case ERelCause.timeout_dismiss: cause = I18N._("No answer"); break;
					case ERelCause.LCR: cause = I18N._("No permission"); break;
					case ERelCause.error_ExMSNDDI: cause = I18N._("ExMSNDDI error"); break;
					case ERelCause.wrong_number: cause = I18N._("Wrong number"); break;
					case ERelCause.reject_call: cause = I18N._("Rejecting a call"); break;
					case ERelCause.busy_called: cause = I18N._("Final subscriber busy"); break;
					case ERelCause.damaged_called: cause = I18N._("Final subscriber damaged"); break;
					case ERelCause.no_channel: cause = I18N._("Channel busy"); break;
					case ERelCause.cause_off: cause = I18N._("Final subscriber damaged"); break;
					case ERelCause.wrong_PickUp: cause = I18N._("Wrong PickUp"); break;
					case ERelCause.overflow_loom: cause = I18N._("Loom overflow"); break;
					case ERelCause.access_class_err: cause = I18N._("No permission"); break;
					case ERelCause.no_major_number: cause = I18N._("No major number"); break;
					case ERelCause.CLIR_prohibit: cause = I18N._("No permission to CLIR"); break;
					case ERelCause.cause_urgent_conn_restrict: cause = I18N._("No authorization for urgent calls"); break;
					case ERelCause.private_conn_restrict: cause = I18N._("No authorization for private calls"); break;
					case ERelCause.urgent_ring_restrict: cause = I18N._("No authorization for urgent ring"); break;
					case ERelCause.no_CLIP: cause = I18N._("No CLIP"); break;
					case ERelCause.service_active: cause = I18N._("Active service"); break;
					case ERelCause.service_deactive: cause = I18N._("Inactive service"); break;
					case ERelCause.service_error: cause = I18N._("Wrong number"); break;
					case ERelCause.no_resources: cause = I18N._("No resources"); break;
					case ERelCause.no_answer: cause = I18N._("No answer"); break;
					case ERelCause.MCID:
						break;
					case ERelCause.ISDN: cause = I18N._("Another reason"); break;
					case ERelCause.call_awarded:
						break;
					case ERelCause.call_intercepted:
						break;
					case ERelCause.call_transfered:
						break;
					case ERelCause.DND: cause = I18N._("DND on"); break;
					case ERelCause.account: cause = I18N._("No account login"); break;
					case ERelCause.limit_price: cause = I18N._("No permission"); break;
					case ERelCause.AlarmClockAccepted:
						break;
					case ERelCause.facility_Queue: cause = I18N._("Service disabled"); break;
					case ERelCause.NewMesage:
						break;
					case ERelCause.wrong_codec: cause = I18N._("Wrong codec"); break;
					case ERelCause.Error: cause = I18N._("Unknown error"); break;
				}
			}

			return cause;
		}

		/// <summary>
		/// Clears the three connection slots, then refills them from a snapshot of the routes. A
		/// HOLD_ON route takes the main held slot if it is empty, otherwise the aux slot, which is
		/// overwritten. A RELEASE route is skipped. Any other route takes the first slot that is
		/// empty or already holds its CallRef, trying active, then main, then aux. Example: A
		/// CONNECT, B HOLD_ON and C ALERTING give active A, main B and aux C.
		/// </summary>
		private void UpdateAppStateItem()
		{
			var cmd = factory.GetLogAppStateCmd();

			appStateItem.ActiveConn.CR = null;
			appStateItem.ActiveConn.CallState = null;
			appStateItem.MainHoldedConn.CR = null;
			appStateItem.MainHoldedConn.CallState = null;
			appStateItem.AuxHoldedConn.CR = null;
			appStateItem.AuxHoldedConn.CallState = null;

			// ToList takes a snapshot, so the loop works on a fixed copy of the collection.
			routesCollection.ToList().ForEach(rs =>
			{
				switch (rs.State.Value)
				{
					case ECallState.HOLD_ON:
						if (appStateItem.MainHoldedConn.CR == null && appStateItem.MainHoldedConn.CallState == null)
						{
							appStateItem.MainHoldedConn.CR = (int?)rs.CallRef;
							appStateItem.MainHoldedConn.CallState = rs.State;
						}
						else
						{
							appStateItem.AuxHoldedConn.CR = (int?)rs.CallRef;
							appStateItem.AuxHoldedConn.CallState = rs.State;
						}
						break;
					case ECallState.RELEASE:
						break;
					default:
						if (appStateItem.ActiveConn.CR == null || appStateItem.ActiveConn.CR == rs.CallRef)
						{
							appStateItem.ActiveConn.CR = (int?)rs.CallRef;
							appStateItem.ActiveConn.CallState = rs.State;
						}
						else if (appStateItem.MainHoldedConn.CR == null || appStateItem.MainHoldedConn.CR == rs.CallRef)
						{
							appStateItem.MainHoldedConn.CR = (int?)rs.CallRef;
							appStateItem.MainHoldedConn.CallState = rs.State;
						}
						else if (appStateItem.AuxHoldedConn.CR == null || appStateItem.AuxHoldedConn.CR == rs.CallRef)
						{
							appStateItem.AuxHoldedConn.CR = (int?)rs.CallRef;
							appStateItem.AuxHoldedConn.CallState = rs.State;
						}
						break;
				}
			});

			cmd.State = appStateItem;
			cmd.Execute();
		}

		private void CheckCallPossibility()
		{
			// HasAnyCall is true only when no route is parked, when held routes and stateless
			// routes are not both present, and when the collection is not empty. Example: one
			// CONNECT route gives true, a PARK_ST route gives false, and a HOLD_ON route plus a
			// route with a null state gives false.
			if (AppUser != null)
				AppUser.HasAnyCall =
					routesCollection.Where(r => r.State == ECallState.PARK_ST).Count() <= 0 &&
					(routesCollection.Where(r => r.State == ECallState.HOLD_ON).Count() <= 0 ||
					routesCollection.Where(r => r.State == null).Count() <= 0) &&
					(routesCollection.Count > 0);
		}
		
		private void AnalyzeRoutesCollection()
		{
			try
			{
				// Keeps the routes that have a state other than RELEASE or DISCONNECT.
				var list = routesCollection.Where(rs => 
					rs.State.HasValue && 
					(rs.State.Value != ECallState.RELEASE || !rs.State.HasValue) && 
					(rs.State.Value != ECallState.DISCONNECT || !rs.State.HasValue)).ToList();
				
				// Replays each kept route in collection order, so the last one decides what the
				// window finally shows. Each failure is swallowed, so one bad route does not stop
				// the rest.
				list.ForEach(rs => { try { DoOnOwnState(this, new DataEventArgs<IRouteState>(rs)); } catch { } });
			}
			catch { }
		}

		/// <summary>
		/// The user's own route changed: the window shows the other party in the matching call
		/// state, with the release cause once the call ends. Line reservations are not shown here.
		/// </summary>
		private void DoOnOwnState(object sender, DataEventArgs<IRouteState> e)
		{
			IRouteState rs = e.Data;
			// A route without a state is ignored, and the window and contact stay unchanged.
			if (rs == null || !rs.State.HasValue)
				return;

			// The other party is the initiator, unless the user started the call.
			bool incoming = rs.Initiator != null && (AppUser == null || rs.Initiator.Number != AppUser.Number);
			// If the user started the call and there is no Destination, contact keeps its previous
			// value.
			if (incoming)
				contact = new Contact { Comment = rs.Initiator.Comment, SelectedNumber = rs.Initiator.Number, CLIR = rs.Initiator.ClirType != null };
			else if (rs.Destination != null)
				contact = new Contact { Comment = rs.Destination.Comment, SelectedNumber = rs.Destination.Number, CLIR = rs.Destination.ClirType != null };

			// A state not listed below returns before LastContact, the route state or the window
			// are touched.
			switch (rs.State.Value)
			{
				case ECallState.NEW_CALL: CallState.State = CallStates.Incomming; break;
				case ECallState.NEW_OC: CallState.State = CallStates.Incomming_OC; break;
				case ECallState.MAKE_CALL:
				case ECallState.ECHO: CallState.State = CallStates.HandsetUp; break;
				case ECallState.PROCEEDING: CallState.State = CallStates.Outgoing_Procceding; break;
				// The same ALERTING event means ringing here for an incoming call, or ringing at
				// the far end for an outgoing one.
				case ECallState.ALERTING: CallState.State = incoming ? CallStates.Incomming : CallStates.Outgoing_Alerting; break;
				case ECallState.CONNECT:
				case ECallState.HOLD_REJECT: CallState.State = CallStates.Connected; break;
				case ECallState.HOLD_ON: CallState.State = CallStates.HoldOn; break;
				case ECallState.EV_HOLD_RES: CallState.State = CallStates.HoldRes; break;
				case ECallState.THREE_PTY:
				case ECallState._3PTY: CallState.State = CallStates._3PTY; break;
				case ECallState.PARKON:
				case ECallState.PARK_ST: CallState.State = CallStates.Parked; break;
				case ECallState.DISCONNECT:
				case ECallState.TRANSFERED:
				case ECallState.END_CALL:
					CallState.State = CallStates.EndCall;
					// Only ending states set Status; other states leave the previous Status in
					// place.
					CallState.Status = GetDisconnectCause(rs.ReleaseCause);
					break;
				case ECallState.RELEASE: CallState.State = DEFAULT_CALL_STATE; break;
				default: return;
			}

			LastContact = contact;
			// The as cast leaves RouteState null when the route is some other IRouteState
			// implementation.
			control.RouteState = rs as RouteState;
			// A cleared call only updates the window; it is not brought up again for it.
			if (rs.State.Value != ECallState.RELEASE)
				control.ShowWindow(contact, Holded, rs.State);
			// HasAnyCall is recomputed after every handled state change.
			CheckCallPossibility();
		}
	}
}
