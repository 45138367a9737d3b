/*
 * Wraps a SIP account to keep its calls and buddies and to turn the account's callbacks into .NET
 * events. An incoming call is wrapped in a CallElement and added to Calls. The collection's change
 * handler then subscribes to that call's events and re-raises them from the account, passing the
 * original sender. RemoveCall disposes a call found by its id and raises OnCallAnswer once no
 * incoming call is left. Writes to Calls and Buddies lock on the collection itself; GetCall reads
 * without the lock.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Security;
using SIPhone.Wrapper.Elements;

// ReSharper disable InconsistentNaming

namespace SIPhone.Wrapper
{
    using System;

    public class SIPAccount : Account
    {
        public event EventHandler OnCallStateChange;
        public event EventHandler OnCallVideoState;
        public event EventHandler OnCallPreviewVideoState;
        public event EventHandler<Tools.DataEventArgs<CallElement>> OnIncomingCall;
        public event EventHandler OnCallAnswer;
        public event EventHandler OnRegisterStateChange;

        /// <summary>
        /// Set only in onRegState, so it stays false until the first registration callback arrives.
        /// </summary>
        public bool Registered = false;
        public ObservableCollection<CallElement> Calls = new ObservableCollection<CallElement>();
        public List<BuddyElement> Buddies = new List<BuddyElement>();

        public SIPAccount()
        {
            if (Calls != null)
            {
                // Field initializers have already created Calls, so every later Add, from this
                // class or outside it, passes through the handler.
                Calls.CollectionChanged += Calls_CollectionChanged;
            }
        }

        void Calls_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions are processed; Remove and the Reset raised by Clear fall through
            // with no effect.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // Items whose CallObject is null or not a SIPCall get no subscriptions, so
                    // their changes never reach the account events. State and preview events come
                    // from the SIPCall, video state from the CallElement.
                    if (item is CallElement && (item as CallElement).CallObject != null && (item as CallElement).CallObject as SIPCall != null)
                    {
                        ((item as CallElement).CallObject as SIPCall).OnCallStateChange += SIPAccount_OnCallStateChange;
                        (item as CallElement).OnCallVideoState += SIPAccount_OnCallVideoState;
                        ((item as CallElement).CallObject as SIPCall).onPreviewVideoState += SIPAccount_onPrevievVideoState;
                    }
                }
            }
        }

        /// <summary>
        /// Each forwarder passes the original sender on, so subscribers can tell which call raised
        /// the event.
        /// </summary>
        void SIPAccount_onPrevievVideoState(object sender, EventArgs e)
        {
            if (OnCallPreviewVideoState != null)
            {
                OnCallPreviewVideoState(sender, e);
            }
        }

        void SIPAccount_OnCallVideoState(object sender, EventArgs e)
        {
            if (OnCallVideoState != null)
            {
                OnCallVideoState(sender, e);
            }
        }

        void SIPAccount_OnCallStateChange(object sender, EventArgs e)
        {
            if (OnCallStateChange != null)
            {
                OnCallStateChange(sender, e);
            }
        }

        public override void onRegState(OnRegStateParam prm)
        {
            // The flag comes from a fresh getInfo() query, not from prm.
            var info = this.getInfo();
            // Notification on registration status changes.
            Registered = info.regIsActive;
            if (OnRegisterStateChange != null)
            {
                OnRegisterStateChange(this, EventArgs.Empty);
            }
        }

        // Notification when incoming INVITE is received.
        public override void onIncomingCall(OnIncomingCallParam iprm)
        {
            Call call = new SIPCall(this, iprm.callId);
            // The element keeps the raw incoming parameters and the whole received message text
            // alongside the new call object.
            CallElement callElement = new CallElement();
            callElement.CallObject = call;
            callElement.IncomingParam = iprm;
            callElement.Message = iprm.rdata.wholeMsg;
            // CollectionChanged runs synchronously inside Add, so the call's events are hooked
            // while the lock is held, before OnIncomingCall is raised.
            lock (Calls)
            {
                Calls.Add(callElement);
            }

            // Fires when any call in the list reports IsIncoming, not only the new one; the check
            // runs outside the lock.
            if (Calls.Any() && Calls.Where(c => c.IsIncoming()).Any())
            {
                if (OnIncomingCall != null)
                {
                    OnIncomingCall(this, new Tools.DataEventArgs<CallElement>(callElement));
                }
            }
        }

        [SecurityCritical]
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        internal void RemoveCall(int myCall)
        {
            lock (Calls)
            {
                // Calls whose getId() is null are skipped. For RemoveCall(3) with ids 1 and 3,
                // only the call with id 3 is disposed and removed. The break is required because
                // changing the collection during foreach would throw on the next step.
                foreach (CallElement call in Calls)
                {
                    if (call.CallObject.getId() != null && call.CallObject.getId().Value == myCall)
                    {
                        call.CallObject.Dispose();
                        Calls.Remove(call);
                        break;
                    }
                }
            }

            try
            {
                // Raised when the list is empty or none of the remaining calls is incoming.
                // Exceptions from the check or from subscribers are swallowed.
                if (!Calls.Any() || !Calls.Where(c => c.IsIncoming()).Any())
                {
                    if (OnCallAnswer != null)
                    {
                        OnCallAnswer(this, EventArgs.Empty);
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns the first call with a matching id, or null if none matches.
        /// </summary>
        public CallElement GetCall(int myCall)
        {
            CallElement ret = null;
            foreach (CallElement call in Calls)
            {
                if (call.CallObject.getId() != null && call.CallObject.getId().Value == myCall)
                {
                    ret = call;
                    break;
                }
            }

            return ret;
        }


        [SecurityCritical]
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public void RemoveAllCalls()
        {
            lock (Calls)
            {
                // Unlike RemoveCall, no call object is disposed and OnCallAnswer is not raised.
                Calls.Clear();
            }
        }

        /// <summary>
        /// These overrides add nothing and only call the base implementation.
        /// </summary>
        public override void onMwiInfo(OnMwiInfoParam prm)
        {
            base.onMwiInfo(prm);
        }


        public override void onRegStarted(OnRegStartedParam prm)
        {
            base.onRegStarted(prm);
        }

        public override void onIncomingSubscribe(OnIncomingSubscribeParam prm)
        {
            base.onIncomingSubscribe(prm);
        }

        public override void onInstantMessage(OnInstantMessageParam prm)
        {
            base.onInstantMessage(prm);
        }

        public override void onInstantMessageStatus(OnInstantMessageStatusParam prm)
        {
            base.onInstantMessageStatus(prm);
        }

        public override void onTypingIndication(OnTypingIndicationParam prm)
        {
            base.onTypingIndication(prm);
        }

        internal void CollectBuddy(SIPBuddy bud)
        {
            // Each call adds a new element, so the same buddy may appear more than once.
            var buddyElement = new BuddyElement(bud);
            lock (Buddies)
            {
                Buddies.Add(buddyElement);
            }
        }

        [SecurityCritical]
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        internal void RemoveBuddy(SIPBuddy bud)
        {
            lock (Buddies)
            {
                foreach (BuddyElement bude in Buddies)
                {
                    // Matching is by reference; the buddy is disposed before removal, and the
                    // break ends iteration before the list changes again.
                    if (bude.BuddyObject == bud)
                    {
                        bude.BuddyObject.Dispose();
                        Buddies.Remove(bude);
                        break;
                    }
                }
            }
        }

        [SecurityCritical]
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        internal void RemoveAllBuddies()
        {
            lock (Buddies)
            {
                // Every buddy is disposed before the list is emptied.
                foreach (BuddyElement bude in Buddies)
                {
                    bude.BuddyObject.Dispose();
                }
                Buddies.Clear();
            }
        }
    }

    // ReSharper restore InconsistentNaming

}
