/*
 * Handles line-state route events for the phone display by updating the user's line connections
 * and conference contacts. When a conference is shown and its group id equals the route's source,
 * the matching conference contact is tagged with the route's channel number. For routes from any
 * line but the user's own, the handler finds or makes a ChannelItem among
 * AppUser.AllLineConnections by source, channel index and call reference, then records the new
 * call reference. A RELEASE with a cause marks the listed item DISCONNECT and arms a timer that
 * later clears that slot, while every other state goes through ChannelChange. Failures in either
 * part are swallowed by empty catch blocks, and the channel list is redrawn after the second part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
	partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController, QualaZo.Controller.ViewController.Commands.IKeyPressObserver, QualaZo.Model.ModelApi.IReadyMadeObserver, QualaZo.Model.ModelApi.IHookOffObserver
	{
        /// <summary>
        /// Runs for each route state event; e.Data carries the source id, channel, call references,
        /// state and destination used below.
        /// </summary>
        private void DoOnLineState(object sender, DataEventArgs<IRoute> e)
        {
                // Conference tagging needs a channel, a state and a matching group id, and ignores
                // routes still in RESERVE_ST.
                if (control.ConferenceData != null && control.ConferenceData.Group_Id == e.Data.Src_Id && e.Data.Channel != null && e.Data.State != null && e.Data.State.Value != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RESERVE_ST)
                {
                    // Without participants or a non-empty destination number there is nothing to
                    // match against, so the tagging is skipped.
                    if ((control as DisplayWindow).ConferenceContacts != null && (control as DisplayWindow).ConferenceContacts.Any() && e.Data.Destination != null && !String.IsNullOrEmpty(e.Data.Destination.Number))
                    {
                        try
                        {
                            // Finds the first participant with a phone containing the destination
                            // number; contacts without one are passed over. No match at all
                            // throws; the empty catch then leaves every ConfChannel unchanged.
                            Contact contact = (control as DisplayWindow).ConferenceContacts.First(x => x.Contact.Phones.FirstOrDefault(c => c.Number.Contains(e.Data.Destination.Number))?.Number != null).Contact;

                            if (contact != null)
                            {
                                // The channel is stored as decimal text, so channel 3 gives
                                // ConfChannel "3".
                                contact.ConfChannel = e.Data.Channel.Value.ToString();
                            }
                        }
                        catch { }
                    }
                }

                // Events from the user's own line are ignored here, so with user id 12 a route
                // whose Src_Id is "12" changes no channel.
                if (AppUser != null && e.Data != null && !String.IsNullOrEmpty(e.Data.Src_Id) && e.Data.Src_Id != AppUser.Id.ToString())
                {
                    try
                    {
                        ChannelItem channel = null;
                        if (AppUser.AllLineConnections != null && !String.IsNullOrEmpty(e.Data.Src_Id))
                        {
                            // Entries belong to a line through ParentId; the query is lazy and is
                            // evaluated again on each Any or Single call.
                            var line = AppUser.AllLineConnections.Where(x => x.ParentId == e.Data.Src_Id);
                            if (line != null && line.Any())
                            {
                                // A channel of null or 0 counts as no channel and takes the lookup
                                // by destination instead.
                                if (e.Data.Channel != null && e.Data.Channel != 0)
                                {
                                    if (e.Data.CallRef != null)
                                    {
                                        try
                                        {
                                            // Exactly one entry must match both index and current
                                            // call reference, so channel 2 with CallRef 57 finds
                                            // the item with Index 2 and ActualCR "57". None or
                                            // several matches throw, and the catch makes a new
                                            // item with that index that is not added to
                                            // AllLineConnections.
                                            channel = line.Single(x => x.Index == e.Data.Channel && x.ActualCR == e.Data.CallRef.Value.ToString());
                                        }
                                        catch
                                        {
                                            channel = new ChannelItem();
                                            channel.Index = e.Data.Channel != null ? (int)e.Data.Channel.Value : 0;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Without a call reference only an entry that has no
                                            // reference yet can match; the fallback is the same
                                            // detached item.
                                            channel = line.Single(x => x.Index == e.Data.Channel && x.ActualCR == null);
                                        }
                                        catch
                                        {
                                            channel = new ChannelItem();
                                            channel.Index = e.Data.Channel != null ? (int)e.Data.Channel.Value : 0;
                                        }
                                    }

                                    if (channel != null)
                                    {
                                        if (e.Data.CallRef != null)
                                        {
                                            // The current call reference is copied as text, so a
                                            // later event with the same CallRef finds this entry
                                            // again.
                                            channel.ActualCR = e.Data.CallRef != null ? e.Data.CallRef.Value.ToString() : String.Empty;
                                        }

                                        // A new call reference overrides the old one: CallRef 57
                                        // with NewCallRef 60 leaves ActualCR "60", and the next
                                        // lookup must use 60.
                                        if(e.Data.NewCallRef != null)
                                        {
                                            channel.ActualCR = e.Data.NewCallRef.Value.ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // With no channel number, the first entry carrying a route
                                    // with a Destination is used. If there is none, channel stays null
                                    // and the state handling below is skipped.
                                    try
                                    {
                                        channel = line.Where(x => x.CarriedObject is IRoute && (x.CarriedObject as IRoute).Destination != null).First();
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                // channel is always null at this point; a source with no listed
                                // entries gets a detached item that keeps its default index.
                                if (channel == null)
                                {
                                    channel = new ChannelItem();

                                    if (e.Data.CallRef != null)
                                    {
                                        channel.ActualCR = e.Data.CallRef != null ? e.Data.CallRef.Value.ToString() : String.Empty;
                                    }

                                    if (e.Data.NewCallRef != null)
                                    {
                                        channel.ActualCR = e.Data.NewCallRef.Value.ToString();
                                    }
                                }
                            }

                            if (e.Data.State != null && channel != null)
                            {
                                // A RELEASE without a ReleaseCause does not take this branch and
                                // is treated like any other state below.
                                if (e.Data.State.Value == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE && e.Data.ReleaseCause != null)
                                {
                                        // Only the first RELEASE for a listed channel stores the
                                        // route, marks it DISCONNECT and starts the cleanup timer. A
                                        // repeated RELEASE, or one for a detached item, leaves the
                                        // list as it is.
                                        if (channel.CallsState != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.DISCONNECT.ToString() && AppUser.AllLineConnections.Contains(channel))
                                        {
                                            channel.CarriedObject = e.Data;
                                            channel.CallsState = QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.DISCONNECT.ToString();

										// The timer runs on the dispatcher at Send priority and
										// captures channel, so the tick acts on the same item that
										// was marked DISCONNECT.
										var dt = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Send);
										dt.Tick += ((timerSender, data) =>
										{
											// If the item left DISCONNECT before the tick, nothing
											// happens and the running timer checks again at the
											// next tick.
											if (channel.CallsState == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.DISCONNECT.ToString())
                                            {
												Thread.Sleep(500);

                                                (timerSender as DispatcherTimer).Stop();
                                                
                                                if (channel.ActualCR != null)
                                                {
                                                    // The slot is offered again as free, with an empty
                                                    // reference and the RELEASE state.
                                                    control.FreeChannels.Add(new ChannelItem() { ActualCR = String.Empty, CallsState = QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE.ToString(), Index = (int)channel.Index });
                                                    
                                                    // The released entry is found by index and reference
                                                    // and replaced by a fresh entry for the same index,
                                                    // which carries only the index, an empty reference
                                                    // and the RELEASE state.
                                                    AppUser.AllLineConnections.Remove(AppUser.AllLineConnections.Where(x => x.Index == channel.Index && x.ActualCR == channel.ActualCR).First());

                                                    AppUser.AllLineConnections.Add(new ChannelItem() { ActualCR = String.Empty, CallsState = QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE.ToString(), Index = (int)channel.Index });
                                                }
                                                else
                                                {
                                                    // Without a reference the entry with that index and
                                                    // no reference is removed and nothing takes its
                                                    // place.
                                                    AppUser.AllLineConnections.Remove(AppUser.AllLineConnections.Where(x => x.Index == channel.Index && x.ActualCR == null).First());
                                                }

                                                // Redraws the list so the freed or removed slot
                                                // shows at once.
                                                control.RefreshChannelList();
                                            }
										});
										// The first tick comes three seconds after the RELEASE,
										// leaving the DISCONNECT state on screen for that time.
										dt.Interval = TimeSpan.FromMilliseconds(3000);
										dt.Start();
                                        }
                                }
                                else
                                {
                                    // Setting ParentId ties new and detached items to the
                                    // reporting line as well, so later lookups by ParentId can
                                    // find them.
                                    channel.ParentId = e.Data.Src_Id;

                                    // ChannelChange runs before CallsState is overwritten, so it
                                    // still sees the item's previous state on the channel.
                                    ChannelChange(e.Data, channel);
                                    
                                    // States are kept as enum names, which is why the DISCONNECT
                                    // check above compares strings.
                                    channel.CallsState = e.Data.State.Value.ToString();
                                }

                                switch (e.Data.State.Value)
                                {
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.MAKE_CALL:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.ECHO:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_CALL:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RESERVE_ST:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.UNRESERVE_ST:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PROCEEDING:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.ALERTING:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.CONNECT:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.DISCONNECT:
                                        break;
                                    case QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.RELEASE:
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }

                        // Runs after whichever branch was taken; an exception anywhere above skips
                        // the redraw.
                        control.RefreshChannelList();
                    }
                    catch { }
                }
        }
    }
}
