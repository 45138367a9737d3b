/*
 * Exposes the controller's observation, service, SMS, database and log notifications as events,
 * and forwards observation, status, service, database and sync requests to the protocolCtip2
 * object. Each event keeps its subscribers in a private delegate field. That field is updated with
 * a lock-free compare-and-swap loop, so add and remove calls racing on different threads cannot
 * overwrite each other's changes. Every request method checks protocolCtip2 for null and otherwise
 * passes its parameter through unchanged; with no protocol object the request is dropped without
 * error. Two events and their fields are static, so their subscribers are shared by all controller
 * instances.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2;
using IService = QualaZo.Model.ModelApi.Communication.Ctip2.IService;

#endregion

namespace QualaZo.Controller.Model
{
    internal partial class Ctip2Controller :
        ICtip2ControllerTimeout, ICtip2ControllerTimeoutElement, ICtip2Controller, ICtip2ControllerElement,
        IDisposable, ITimeoutResponder, ITimeoutResponderElement
    {
        #region ICtip2Controller Members

        /// <summary>
        /// Backing field for OnLogVoIPConf; it holds the whole invocation list as one immutable
        /// delegate, or null when no handler is attached. The add and remove accessors below write
        /// it only through Interlocked.CompareExchange; a plain assignment made at the same moment
        /// as an add or remove could discard one of the two changes.
        /// </summary>
        private EventHandler<DataEventArgs<IResVoIPConf>> OnLogVoIPConfEvent;
        /// <summary>
        /// Backing fields for the five command-result events that share the ICmdResult payload.
        /// Each is null until its first handler is added, and it returns to null once the last one
        /// is removed, because Delegate.Remove yields null for an empty list.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> OnLogStreamResultEvent, OnStartObservationResultEvent, OnStopObservationResultEvent,
            OnServicesResultEvent, OnDBResultEvent;
        /// <summary>
        /// Static, unlike the instance fields above: one list of OnConnectionReady handlers serves
        /// every Ctip2Controller instance. A handler added here keeps its target object reachable
        /// until it is removed.
        /// </summary>
        private static EventHandler<DataEventArgs<ICmdResult>> OnConnectionReadyEvent;
        /// <summary>
        /// Backing field for OnSubscriberState, carrying ISubscriber payloads.
        /// </summary>
        private EventHandler<DataEventArgs<ISubscriber>> OnSubscriberStateEvent;
        /// <summary>
        /// Backing field for OnServicesState; IService here is the Ctip2 interface chosen by the
        /// using alias at the top of the file, not another type of that name.
        /// </summary>
        private EventHandler<DataEventArgs<IService>> OnServicesStateEvent;
        /// <summary>
        /// Backing fields for the two SMS events; the payload is typed only as Object, so handlers
        /// must test or cast it themselves.
        /// </summary>
        private EventHandler<DataEventArgs<Object>> OnSMSAcknowledgeEvent, OnSMSReceiveEvent;
        /// <summary>
        /// Static like OnConnectionReadyEvent, so OnSMSRegisterInfoAns handlers are shared across
        /// all controller instances.
        /// </summary>
        private static EventHandler<DataEventArgs<Object>> OnSMSRegisterInfoAnsEvent;
        /// <summary>
        /// Backing field for OnDBRecord, the only event here with an IDBResult payload.
        /// </summary>
        private EventHandler<DataEventArgs<IDBResult>> OnDBRecordEvent;

        #region OnLogVoIPConf

        /// <summary>
        /// Custom accessors replace the compiler-generated ones so that subscription changes go
        /// through an explicit compare-and-swap loop on OnLogVoIPConfEvent; every other event in
        /// this class repeats the same loop on its own field.
        /// </summary>
        public event EventHandler<DataEventArgs<IResVoIPConf>> OnLogVoIPConf
        {
            add
            {
                // Snapshot of the current list; on each retry it is refreshed from the
                // CompareExchange result, so the field itself is read directly only once.
                EventHandler<DataEventArgs<IResVoIPConf>> handler = OnLogVoIPConfEvent;
                EventHandler<DataEventArgs<IResVoIPConf>> newHandler;
                do
                {
                    // newHandler keeps the snapshot the new list is built from, so CompareExchange
                    // can test whether the field still holds exactly that delegate.
                    newHandler = handler;
                    // Delegates are immutable, so Combine returns a new list and leaves the shared
                    // one untouched; combining with a null value returns the snapshot itself,
                    // which makes adding null a no-op.
                    EventHandler<DataEventArgs<IResVoIPConf>> combinedHandler = (EventHandler<DataEventArgs<IResVoIPConf>>)
                                                                                Delegate.Combine(newHandler, value);
                    // Installs the combined list only if the field still equals the snapshot, and
                    // returns whatever the field held. Example: two threads add A and B to an
                    // empty list at once. The first swaps null for A; the second finds A instead
                    // of null, loops, combines A with B and swaps again, so neither handler is
                    // lost.
                    handler = Interlocked.CompareExchange(ref OnLogVoIPConfEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                // Removal uses the same snapshot-and-retry loop as add.
                EventHandler<DataEventArgs<IResVoIPConf>> handler = OnLogVoIPConfEvent;
                EventHandler<DataEventArgs<IResVoIPConf>> newHandler;
                do
                {
                    newHandler = handler;
                    // Delegate.Remove drops the last occurrence of value's invocation list. If
                    // value was never added, the result equals the snapshot and the exchange just
                    // rewrites the same delegate; removing the only handler gives null.
                    EventHandler<DataEventArgs<IResVoIPConf>> combinedHandler = (EventHandler<DataEventArgs<IResVoIPConf>>)
                                                                                Delegate.Remove(newHandler, value);
                    // If another thread changed the list after the snapshot was taken, the
                    // returned value differs from newHandler and the removal is recomputed on the
                    // newer list, so that thread's change is not undone.
                    handler = Interlocked.CompareExchange(ref OnLogVoIPConfEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region OnLogStreamResult

        /// <summary>
        /// Accessors for OnLogStreamResult, running the same lock-free loop on
        /// OnLogStreamResultEvent.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnLogStreamResult
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnLogStreamResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    // Subscribing one handler twice puts it in the list twice, and each later
                    // removal takes out only one copy.
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnLogStreamResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }

            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnLogStreamResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnLogStreamResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        /// <summary>
        ///   Start observation for device(s)
        ///   parameter for observation should be reg=dev, reg=gateway or reg=station
        ///   Optionally we will add reguest with gateway WAN address in form "dev=dev1, station=sta1, WAN=192...", in this case request will affect devices those have access via WAN
        /// </summary>
        /// <param name = "registerParam">
        ///   Registration parameters
        /// </param>
        public void StartObservation(RegisterParam registerParam)
        {
            // A null protocolCtip2 makes this a silent no-op: no exception is thrown and nothing
            // is sent, and because the method returns void the caller cannot tell the difference.
            // Otherwise the RegisterParam object goes unchanged to Register.
            if (protocolCtip2 != null)
                protocolCtip2.Register(registerParam);
        }


        /// <summary>
        /// Forwards a status parameter to the protocol object's SetStatus, with the same null guard
        /// as the observation methods.
        /// </summary>
        public void SetStatus(IParam status)
        {
            if (protocolCtip2 != null)
                protocolCtip2.SetStatus(status);
        }

        /// <summary>
        /// Counterpart of StartObservation; the unregister parameters go to the protocol's Release
        /// method, while services use UnregisterService instead.
        /// </summary>
        public void StopObservation(UnregisterParam unregisterParan)
        {
            if (protocolCtip2 != null)
                protocolCtip2.Release(unregisterParan);
        }


        #region OnSubscriberState

        /// <summary>
        ///   Subscriber state for observed subscribers
        /// </summary>
        public event EventHandler<DataEventArgs<ISubscriber>> OnSubscriberState
        {
            // Concurrent adds from several threads all end up in the list: a stale snapshot makes
            // CompareExchange return a different delegate, and the loop rebuilds from it.
            add
            {
                EventHandler<DataEventArgs<ISubscriber>> handler = OnSubscriberStateEvent;
                EventHandler<DataEventArgs<ISubscriber>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ISubscriber>> combinedHandler = (EventHandler<DataEventArgs<ISubscriber>>)
                                                                               Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSubscriberStateEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<ISubscriber>> handler = OnSubscriberStateEvent;
                EventHandler<DataEventArgs<ISubscriber>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ISubscriber>> combinedHandler = (EventHandler<DataEventArgs<ISubscriber>>)
                                                                               Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSubscriberStateEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region OnStartObservationResult

        /// <summary>
        /// Accessors for OnStartObservationResult. They change only the subscriber list in
        /// OnStartObservationResultEvent and do not start any observation themselves.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnStartObservationResult
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnStartObservationResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Combine(newHandler, value);
                    // If a handler is added while another thread removes one, whichever exchange
                    // lands second sees a changed field and rebuilds from it, so both changes
                    // survive.
                    handler = Interlocked.CompareExchange(ref OnStartObservationResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnStartObservationResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnStartObservationResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region OnStopObservationResult

        /// <summary>
        /// Accessors for OnStopObservationResult, writing OnStopObservationResultEvent with the
        /// same compare-and-swap loop.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnStopObservationResult
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnStopObservationResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnStopObservationResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnStopObservationResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnStopObservationResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #endregion

        #region OnConnectionReady

        /// <summary>
        /// Static event: subscribing through the class name changes the one shared
        /// OnConnectionReadyEvent list, and the accessors need no controller instance at all.
        /// Handlers stay attached across controller instances until they are explicitly removed.
        /// </summary>
        public static event EventHandler<DataEventArgs<ICmdResult>> OnConnectionReady
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnConnectionReadyEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Combine(newHandler, value);
                    // CompareExchange on a static field behaves the same as on an instance field;
                    // the retry still covers subscribers from different controllers racing on the
                    // shared list.
                    handler = Interlocked.CompareExchange(ref OnConnectionReadyEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnConnectionReadyEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnConnectionReadyEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region ICtip2ControllerV3_0_6_Members

        /// <summary>
        ///   Start observation for service(s)
        ///   parameter for observation should be reg=serv, reg=gateway or reg=station
        ///   Optionally we will add reguest with gateway WAN address in form "srv=serv1, station=sta1, WAN=192...", in this case request will affect services those have access via WAN
        /// </summary>
        /// <param name = "register">
        ///   Registration parameters
        /// </param>
        public void StartServicesObservation(RegisterParam register)
        {
            // Services counterpart of StartObservation: the parameters go to RegisterService, and
            // nothing happens when protocolCtip2 is null.
            if (protocolCtip2 != null)
                protocolCtip2.RegisterService(register);
        }


        /// <summary>
        /// Ends service observation through UnregisterService, mirroring StopObservation's use of
        /// Release.
        /// </summary>
        public void StopServicesObservation(UnregisterParam unregisterParan)
        {
            if (protocolCtip2 != null)
                protocolCtip2.UnregisterService(unregisterParan);
        }
        /// <summary>
        /// Passes the query parameters to the protocol object's GetServices; this method itself
        /// returns nothing.
        /// </summary>
        public void GetServices(GetServiceParam param)
        {
            if (protocolCtip2 != null)
                protocolCtip2.GetServices(param);
        }


        /// <summary>
        /// Passes the update parameters to SetServices under the same null guard.
        /// </summary>
        public void SetServices(SetServiceParam param)
        {
            if (protocolCtip2 != null)
                protocolCtip2.SetServices(param);
        }

        #region OnServicesResult

        /// <summary>
        /// Accessors for OnServicesResult on OnServicesResultEvent.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnServicesResult
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnServicesResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnServicesResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnServicesResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnServicesResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region OnServicesState

        /// <summary>
        ///   Service state for observed services
        /// </summary>
        public event EventHandler<DataEventArgs<IService>> OnServicesState
        {
            // Add and remove for OnServicesState mirror OnSubscriberState, but carry IService
            // payloads.
            add
            {
                EventHandler<DataEventArgs<IService>> handler = OnServicesStateEvent;
                EventHandler<DataEventArgs<IService>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<IService>> combinedHandler = (EventHandler<DataEventArgs<IService>>)
                                                                            Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnServicesStateEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<IService>> handler = OnServicesStateEvent;
                EventHandler<DataEventArgs<IService>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<IService>> combinedHandler = (EventHandler<DataEventArgs<IService>>)
                                                                            Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnServicesStateEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region OnSMSAcknowledge

        /// <summary>
        /// Accessors for OnSMSAcknowledge; handlers receive a DataEventArgs whose data is typed
        /// Object.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> OnSMSAcknowledge
        {
            add
            {
                EventHandler<DataEventArgs<Object>> handler = OnSMSAcknowledgeEvent;
                EventHandler<DataEventArgs<Object>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<Object>> combinedHandler = (EventHandler<DataEventArgs<Object>>)
                                                                          Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSMSAcknowledgeEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<Object>> handler = OnSMSAcknowledgeEvent;
                EventHandler<DataEventArgs<Object>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<Object>> combinedHandler = (EventHandler<DataEventArgs<Object>>)
                                                                          Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSMSAcknowledgeEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion


        #region OnSMSReceive

        /// <summary>
        /// Accessors for OnSMSReceive, the same loop on OnSMSReceiveEvent.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> OnSMSReceive
        {
            add
            {
                EventHandler<DataEventArgs<Object>> handler = OnSMSReceiveEvent;
                EventHandler<DataEventArgs<Object>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<Object>> combinedHandler = (EventHandler<DataEventArgs<Object>>)
                                                                          Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSMSReceiveEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<Object>> handler = OnSMSReceiveEvent;
                EventHandler<DataEventArgs<Object>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<Object>> combinedHandler = (EventHandler<DataEventArgs<Object>>)
                                                                          Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSMSReceiveEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #endregion

        #region OnSMSRegisterInfoAns

        /// <summary>
        /// Second static event; like OnConnectionReady, its list lives in a static field shared by
        /// all instances and outlives any single controller.
        /// </summary>
        public static event EventHandler<DataEventArgs<Object>> OnSMSRegisterInfoAns
        {
            add
            {
                EventHandler<DataEventArgs<Object>> handler = OnSMSRegisterInfoAnsEvent;
                EventHandler<DataEventArgs<Object>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<Object>> combinedHandler = (EventHandler<DataEventArgs<Object>>)
                                                                          Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSMSRegisterInfoAnsEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<Object>> handler = OnSMSRegisterInfoAnsEvent;
                EventHandler<DataEventArgs<Object>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<Object>> combinedHandler = (EventHandler<DataEventArgs<Object>>)
                                                                          Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnSMSRegisterInfoAnsEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Forwards a database command parameter to PerformDBCmd; with no protocol object the
        /// command is dropped.
        /// </summary>
        public void PerformDBCmd(IParam param)
        {
            if (protocolCtip2 != null)
                protocolCtip2.PerformDBCmd(param);
        }

        /// <summary>
        /// DataBase result has been received
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnDBResult
        {
            add
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnDBResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnDBResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<ICmdResult>> handler = OnDBResultEvent;
                EventHandler<DataEventArgs<ICmdResult>> newHandler;
                do
                {
                    newHandler = handler;
                    // Example: with handlers A, B, A attached, removing A leaves A, B, because
                    // Delegate.Remove takes out the last matching occurrence.
                    EventHandler<DataEventArgs<ICmdResult>> combinedHandler = (EventHandler<DataEventArgs<ICmdResult>>)
                                                                              Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnDBResultEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        /// <summary>
        /// DataBase record has been received
        /// </summary>
        public event EventHandler<DataEventArgs<IDBResult>> OnDBRecord
        {
            // Accessors for OnDBRecord on OnDBRecordEvent.
            add
            {
                EventHandler<DataEventArgs<IDBResult>> handler = OnDBRecordEvent;
                EventHandler<DataEventArgs<IDBResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<IDBResult>> combinedHandler = (EventHandler<DataEventArgs<IDBResult>>)
                                                                             Delegate.Combine(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnDBRecordEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<IDBResult>> handler = OnDBRecordEvent;
                EventHandler<DataEventArgs<IDBResult>> newHandler;
                do
                {
                    newHandler = handler;
                    EventHandler<DataEventArgs<IDBResult>> combinedHandler = (EventHandler<DataEventArgs<IDBResult>>)
                                                                             Delegate.Remove(newHandler, value);
                    handler = Interlocked.CompareExchange(ref OnDBRecordEvent, combinedHandler, newHandler);
                } while (handler != newHandler);
            }
        }

        #region ICtip2ControllerV3_0_7_Members

        /// <summary>
        /// Forwards a sync request parameter to PerformSyncReqCmd under the same null guard as the
        /// other request methods.
        /// </summary>
        public void PerformSyncReqCmd(IParam param)
        {
            if (protocolCtip2 != null)
                protocolCtip2.PerformSyncReqCmd(param);
        }

        #endregion //ICtip2ControllerV3_0_7_Members

    }
}
