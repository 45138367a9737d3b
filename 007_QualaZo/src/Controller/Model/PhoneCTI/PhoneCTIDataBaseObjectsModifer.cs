/*
 * Pushes subscriber state reported by the phone side into Contact buttons, and copies or forces
 * state between contacts. UpdateContactButton compares each subscriber field with the contact and
 * writes only non-null or changed values. It raises ContactEvent when a watched contact becomes
 * AVAILABLE, and stamps EventTime when a watched contact goes from a busy-like state to FREE. The
 * list overloads loop over the single-item forms, so an exception stops the loop partway. Every
 * method rethrows failures as a plain Exception whose message is the method name plus the original
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using SeldaRix.Data;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.Model.PhoneCTI
{
	internal class PhoneCTIDataBaseObjectsModifer : IDataBaseObjectsModiferPhone
	{
		public event EventHandler<DataEventArgs<Contact>> ContactEvent;

		public void UpdateContactButton(ISubscriber subscriber, Contact contactButton)
		{
			try
			{
				// Set when the app state moves from AVAILABLE to UNAVAILABLE in this same call; it
				// later stops the FREE transition from stamping EventTime.
				bool isComming = false;
				// A mismatched id throws, and the outer catch prefixes it again, giving
				// "DataBaseObjectsModifer.UpdateContactButton:
				// DataBaseObjectsModifer.UpdateContactButton: Id Changed".
				if (subscriber.Id != null)
				{
					if (contactButton.IdInPBX != subscriber.Id.Id)
					{
						throw (new Exception("DataBaseObjectsModifer.UpdateContactButton: Id Changed"));
					}
				}

				// Dnd is copied only when the subscriber reports a value and the contact has none
				// or a different one.
				if ((subscriber.Dnd != null) && (subscriber.Dnd.IsOn.HasValue) &&
						((!contactButton.Dnd.HasValue) ||
						(!subscriber.Dnd.IsOn.Value.Equals(contactButton.Dnd.Value))))
				{
					contactButton.Dnd = subscriber.Dnd.IsOn;
				}

                // App states are compared and stored as the enum's name string.
                if (subscriber.AppState != null && !subscriber.AppState.Value.ToString().Equals(contactButton.AppState))
				{
                    if (contactButton.AppState == "AVAILABLE" && subscriber.AppState.Value.ToString() == "UNAVAILABLE")
					{
						isComming = true;
					}
                    contactButton.AppState = subscriber.AppState.Value.ToString();
					// A watched contact (WatchEvents set and not 2) that becomes AVAILABLE raises
					// ContactEvent, then EventTime and WatchEvents are nulled so the watch ends.
					if ((contactButton.WatchEvents != null) && (contactButton.AppState == "AVAILABLE") && (contactButton.WatchEvents != 2))
					{
						if (ContactEvent != null)
						{
							ContactEvent(this, new DataEventArgs<Contact>(contactButton));
						}
						contactButton.EventTime = null;
						contactButton.WatchEvents = null;
					}

                    if (contactButton.Communicators != null)
                    {
                        // Only the first Phone communicator gets the online flag; it is true for
                        // AVAILABLE or BRB and false for every other state.
                        Communicator com = contactButton.Communicators
                                .Where(p => p.Typ == CommunicatorType.Phone)
                                .FirstOrDefault();
                        if (com != null)
                        {
                            com.IsOnline = (subscriber.AppState.Value.ToString() == "AVAILABLE" || subscriber.AppState.Value.ToString() == "BRB")
                                ? true : false;
                        }
                    }
				}

				// Null subscriber values never clear the contact's AppInfoTime or AppInfo; they
				// only overwrite it.
				if ((subscriber.AppInfoTime != null) && (!subscriber.AppInfoTime.Equals(contactButton.AppInfoTime)))
				{
					contactButton.AppInfoTime = subscriber.AppInfoTime;
				}

				if ((subscriber.AppInfo != null) && (!subscriber.AppInfo.Equals(contactButton.AppInfo)))
				{
					contactButton.AppInfo = subscriber.AppInfo;
				}
				// CustomState is overwritten whenever it is non-null, without comparing.
				if (subscriber.CustomState != null)
				{
					contactButton.CustomState = subscriber.CustomState;
				}

				if ((subscriber.PhoneNumber != null) && (!subscriber.PhoneNumber.Equals(contactButton.Number)))
				{
					contactButton.Number = subscriber.PhoneNumber;
				}

                // Any state change clears EventTime. It is set again only when all of these hold:
                // the old state is busy-like, the new one is FREE, the contact is watched, the app
                // did not just arrive, and PreviousState is non-empty and not RING. Example: State
                // "CALL", PreviousState "BUSY", WatchEvents set, subscriber FREE gives EventTime =
                // now.
                if (subscriber.State != null && !subscriber.State.Value.ToString().Equals(contactButton.State))
				{
					contactButton.EventTime = null;
                    if (contactButton.State == "BUSY" ||
                        contactButton.State == "SLEEP" ||
                        contactButton.State == "CALL" ||
                        contactButton.State == "OFF" ||
                        contactButton.State == "OFF" ||
                        contactButton.State == "OUTOFORDER")
                    {
                        if ((contactButton.WatchEvents != null) && (subscriber.State.Value.ToString() == "FREE") && (!isComming))
                        {
                            if (!string.IsNullOrEmpty(contactButton.PreviousState) && contactButton.PreviousState != "RING")
                            {
                                contactButton.EventTime = DateTime.Now;
                            }
                        }
                    }

					if (subscriber.State != null)
					{
                        contactButton.State = subscriber.State.Value.ToString();
					}
					else
					{
						contactButton.State = string.Empty;
					}
				}
			}
			catch (Exception exc)
			{
				throw (new Exception("DataBaseObjectsModifer.UpdateContactButton: " + exc.Message));
			}
		}

		public void UpdateContactButtons(ISubscriber subscriber,
			List<Contact> contactButtons)
		{
			foreach (Contact cont in contactButtons)
			{
				UpdateContactButton(subscriber, cont);
			}


		}

		/// <summary>
		/// Copies only the non-null source fields, so a null in the source never clears the target;
		/// CustomState is copied without comparing.
		/// </summary>
		public void CopyFields(Contact source, Contact target)
		{
			try
			{
				if ((source.Dnd != null) &&
						((!target.Dnd.HasValue) || (!source.Dnd.Value.Equals(target.Dnd.Value))))
				{
					target.Dnd = new bool?(source.Dnd.Value);
				}

				if (source.State != null)
				{
					if (!source.State.Equals(target.State))
					{
						target.State = source.State;
					}
				}

				if (source.AppState != null)
				{
					if (!source.AppState.Equals(target.AppState))
					{
						target.AppState = source.AppState;
					}
				}

				if (source.AppInfo != null)
				{
					if (!source.AppInfo.Equals(target.AppInfo))
					{
						target.AppInfo = source.AppInfo;
					}
				}

				if (source.AppInfoTime != null)
				{
					if (!source.AppInfoTime.Equals(target.AppInfoTime))
					{
						target.AppInfoTime = source.AppInfoTime;
					}
				}

				if (source.CustomState != null)
				{
					target.CustomState = source.CustomState;
				}
			}
			catch (Exception exc)
			{
				throw (new Exception("DataBaseObjectsModifer.CopyFields: " + exc.Message));
			}
		}

		/// <summary>
		/// Overwrites all five fields unconditionally, including a null description into AppInfo; a
		/// null contact is ignored.
		/// </summary>
		public void SetPhoneState(Contact cPhone, ESubscriberState newState, bool bDndOn, EAppState appstate, string description, int? customState)
		{
			try
			{
				if (cPhone != null)
				{
					cPhone.State = newState.ToString();
					cPhone.Dnd = bDndOn;
					cPhone.AppInfo = description;
					cPhone.AppState = appstate.ToString();
                    cPhone.CustomState = customState;
				}
			}
			catch (Exception exc)
			{
				throw (new Exception("DataBaseObjectsModifer.SetState: " + exc.Message));
			}
		}

		/// <summary>
		/// Null entries in the list are skipped by the single-contact overload's null check.
		/// </summary>
		public void SetPhoneState(List<Contact> buttons, ESubscriberState newState, bool bDndOn, EAppState appstate, string description, int? customState)
		{
			foreach (Contact cPhone in buttons)
			{
				SetPhoneState(cPhone, newState, bDndOn, appstate, description, customState);
			}
		}
	}
}
