/*
 * Keeps a local list of conferences in step with conference reports from the command layer, and
 * turns caller requests (add, remove, mute, dial) into commands built by the CommandFactory. Each
 * command's result is passed on to the handler the caller supplied. The constructor registers this
 * object for ready/not-ready notices and for conference reports. Requests other than RemovePart
 * are ignored until DoOnReadyForCooperation sets isReady, and losing readiness removes every
 * listed conference. Conferences that already have a ConfId are kept in lConferences, and one
 * conference without an id is kept apart as fakeConference; dialing it goes through DialFake.
 */
using log4net;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Conferences.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Conf;
using QualaZo.Model;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QualaZo.Controller.Model.Conferences
{
    internal class ConferencesController : IConferencesController, IConferencesControllerElement, IReadyMadeObserver
    {
        #region fields
        /// <summary>
        /// Backing delegates for the two public events, updated only through the compare-and-swap
        /// accessors below.
        /// </summary>
        private EventHandler<DataEventArgs<IConference>> OnNewConferenceEvent;
        private EventHandler<DataEventArgs<IConference>> OnConferenceRemovedEvent;
        /// <summary>
        /// Each request kind keeps one result handler. A later call of the same kind replaces it,
        /// so a result still pending from an earlier call is reported to the newest handler.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> OnDialResult;
        private EventHandler<DataEventArgs<ICmdResult>> OnDialPartResult;
        private EventHandler<DataEventArgs<ICmdResult>> OnAddPartResult;
        private EventHandler<DataEventArgs<ICmdResult>> OnRemovePartResult;
        private EventHandler<DataEventArgs<ICmdResult>> OnSetAcusticResult;
        /// <summary>
        /// Created once so that AddConference can detach and reattach the same delegate instance.
        /// </summary>
        private PropertyChangedEventHandler confPropertyChangedEventHandler = null;
        /// <summary>
        /// Holds only conferences whose ConfId is set; ConferenceExist and RemoveConference depend
        /// on this split.
        /// </summary>
        private List<IConference> lConferences = null;
        /// <summary>
        /// At most one conference without a ConfId, returned by ConferenceExist whenever it is
        /// asked for a null id.
        /// </summary>
        private IConference fakeConference = null;
        private DialFake dialFake = null;
        private CommandFactory cFactory = null;
        /// <summary>
        /// Set and cleared only by the ready-mode callbacks; AddPart, SetPartAcustic, both Dial
        /// overloads and CreateConference do nothing while it is false.
        /// </summary>
        private bool isReady = false;

        #endregion fields
        #region c_tor
        public ConferencesController(CommandFactory cFactory)
        {
            if (cFactory != null)
            {
                this.cFactory = cFactory;
                confPropertyChangedEventHandler = new PropertyChangedEventHandler(DoOnConf_PropertyChanged);
                // The list must exist before the observer registrations below, because a
                // conference report may call DoOnConference, which searches it.
                InitConfList();
                dialFake = new DialFake(this);
                InitReadyModeObservation();
                InitConferencesObservation();
            }
            else
            {
                new ArgumentNullException();
            }
        }
        #endregion ctor

        /// <summary>
        /// Double dispatch: the command calls back the controller method it needs, with this
        /// instance as the argument.
        /// </summary>
        public void ServeConferencesController(IConferCtrlCmd cmd)
        {
            cmd.VisitConferencesController(this);
        }

        #region IConferencesController
        #region public
        /// <summary>
        /// The conference is looked up by ConfId so the stored instance is changed, not the
        /// caller's copy. A part whose Number already appears in that conference is skipped, and no
        /// result is raised for it.
        /// </summary>
        public void AddPart(IConference conf, IConferencePart part, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (isReady)
            {
                IConference referencedConference = ConferenceExist(conf.ConfId);
                if (referencedConference != null)
                {
                    OnAddPartResult = resultHandler;
                    if (!ConferenceContains(referencedConference, part))
                    {
                        // A conference with an id is on the switch, so the part is added by
                        // command and the result arrives through AddConfElementResult. A
                        // conference without an id is still only planned, so the part is just
                        // listed locally until DialFake adds it.
                        if (referencedConference.ConfId != null)
                        {
                            AddConfElementCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetAddConfElementCmd();
                            cmd.Param = new ConfAddParam
                            {
                                ConfId = referencedConference.ConfId.Id,
                                Number = part.Number
                            };
                            cmd.OnResult += AddConfElementResult;
                            cmd.Execute();
                        }
                        else
                        {
                            referencedConference.Parts.Add(part);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes only the command's result (Data2) on to the handler stored by the latest AddPart
        /// call.
        /// </summary>
        private void AddConfElementResult(object sender, DataEventMultiArgs<AddConfElementCmd, ICmdResult> e)
        {
            if (OnAddPartResult != null)
                OnAddPartResult.Invoke(this, new DataEventArgs<ICmdResult>(e.Data2));
        }

        /// <summary>
        /// A null part means the whole conference. For a listed conference it leads to a
        /// RemoveConfElementCmd with a null MId; for the id-less conference it removes the
        /// conference locally.
        /// </summary>
        public void RemovePart(IConference conference, IConferencePart part, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            IConference referencedConference = ConferenceExist(conference.ConfId);
            if (referencedConference != null)
            {
                OnRemovePartResult = resultHandler;
                if (referencedConference.ConfId != null)
                {
                    // A part still in NotAdded state was never sent to the switch, so removing it
                    // from the local Parts list is enough.
                    if (part != null && part.State.Equals(EPartState.NotAdded))
                        referencedConference.Parts.Remove(part);
                    else
                    {
                        RemoveConfElementCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetRemoveConfElementCmd();
                        cmd.Param = new ConfRemoveParam
                        {
                            ConfId = referencedConference.ConfId.Id,
                            MId = (part != null && part.MId != null) ? part.MId.Id : null
                        };
                        cmd.OnResult += DoOnRemoveConfElementResult;
                        cmd.Execute();
                    }
                }
                else
                {
                    // Without a ConfId nothing exists remotely, so everything is done locally and
                    // no result handler is called.
                    if (part != null)
                        referencedConference.Parts.Remove(part);
                    else
                        RemoveConference(referencedConference);
                }
            }
        }

        private void DoOnRemoveConfElementResult(object sender, DataEventMultiArgs<RemoveConfElementCmd, ICmdResult> e)
        {
            if (OnRemovePartResult != null)
                OnRemovePartResult.Invoke(this, new DataEventArgs<ICmdResult>(e.Data2));
        }

        /// <summary>
        /// Requires a real ConfId; for the id-less conference this call does nothing, and no result
        /// is raised.
        /// </summary>
        public void SetPartAcustic(IConference conf, IConferencePart part, ECPAcoustic acustic, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (isReady)
            {
                // Checks the caller's ConfId for null but sends that id directly, after confirming
                // a listed conference has an equal id.
                if (conf.ConfId != null && ConferenceExist(conf.ConfId) != null)
                {
                    OnSetAcusticResult = resultHandler;
                    MuteConfElementCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetMuteConfElementCmd();
                    cmd.Param = new ConfMuteParam
                    {
                        ConfId = conf.ConfId.Id,
                        Acustic = acustic,
                        MId = (part != null && part.MId != null) ? part.MId.Id : null
                    };
                    cmd.OnResult += DoOnSetPartAcusticResult;
                    cmd.Execute();
                }
            }
        }

        private void DoOnSetPartAcusticResult(object sender, DataEventMultiArgs<MuteConfElementCmd, ICmdResult> e)
        {
            if (OnSetAcusticResult != null)
                OnSetAcusticResult.Invoke(this, new DataEventArgs<ICmdResult>(e.Data2));
        }

        /// <summary>
        /// Dials a single part, or the conference when part or its MId is null. It shares
        /// DialConfElementCmd with the other overload but stores its handler separately.
        /// </summary>
        public void Dial(IConference conf, IConferencePart part, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (isReady)
            {
                if (conf.ConfId != null && ConferenceExist(conf.ConfId) != null)
                {
                    OnDialPartResult = resultHandler;
                    DialConfElementCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetDialConfElementCmd();
                    cmd.Param = new ConfDialParam
                    {
                        ConfId = conf.ConfId.Id,
                        MId = (part != null && part.MId != null) ? part.MId.Id : null
                    };
                    cmd.OnResult += DoOnDialPartResult;
                    cmd.Execute();
                }
            }
        }

        private void DoOnDialPartResult(object sender, DataEventMultiArgs<DialConfElementCmd, ICmdResult> e)
        {
            if (OnDialPartResult != null)
                OnDialPartResult.Invoke(this, new DataEventArgs<ICmdResult>(e.Data2));
        }

        /// <summary>
        /// A known conference with an id is dialed directly. Any other conference, including one
        /// whose id is not in lConferences, is handed to DialFake, which creates it on the switch
        /// first.
        /// </summary>
        public void Dial(IConference conf, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (isReady)
            {
                if (conf.ConfId != null && ConferenceExist(conf.ConfId) != null)
                {
                    OnDialResult = resultHandler;
                    DialConfElementCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetDialConfElementCmd();
                    cmd.Param = new ConfDialParam
                    {
                        ConfId = conf.ConfId.Id
                    };
                    cmd.OnResult += DoOnDialResult;
                    cmd.Execute();
                }
                else
                {
                    // DialInit ignores the call if a fake dial is already running, and then
                    // resultHandler is never called.
                    dialFake.DialInit(conf, resultHandler);
                }
            }
        }

        private void DoOnBeginConfResult(object sender, DataEventMultiArgs<BeginConfCmd, ICmdResult> e)
        {

            if (e.Data2 is ICmdNegativeResult)
            {
                OnDialResult.Invoke(this, new DataEventArgs<ICmdResult>(e.Data2));
            }
        }

        private void DoOnDialResult(object sender, DataEventMultiArgs<DialConfElementCmd, ICmdResult> e)
        {
            if (OnDialResult != null)
                OnDialResult.Invoke(this, new DataEventArgs<ICmdResult>(e.Data2));
        }

        /// <summary>
        /// Treats the caller's conference like a reported one: it is merged into a listed
        /// conference with the same id, or added and announced through OnNewConference.
        /// </summary>
        public void CreateConference(IConference conf)
        {
            if (isReady)
            {
                DoOnConference(this, new DataEventArgs<IConference>(conf));
            }
        }
        public event EventHandler<DataEventArgs<IConference>> OnNewConference
        {
            // Lock-free subscribe: the new delegate is combined with a snapshot and stored only if
            // the field still holds that snapshot; otherwise the loop retries with the value
            // found. Concurrent subscribers therefore never overwrite each other.
            add
            {
                EventHandler<DataEventArgs<IConference>> handler = OnNewConferenceEvent;
                EventHandler<DataEventArgs<IConference>> eventHandler;
                do
                {
                    eventHandler = handler;
                    EventHandler<DataEventArgs<IConference>> value2 = (EventHandler<DataEventArgs<IConference>>)Delegate.Combine(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref OnNewConferenceEvent, value2, eventHandler);
                }
                while (handler != eventHandler);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the field unchanged.
            remove
            {
                EventHandler<DataEventArgs<IConference>> handler = OnNewConferenceEvent;
                EventHandler<DataEventArgs<IConference>> eventHandler;
                do
                {
                    eventHandler = handler;
                    EventHandler<DataEventArgs<IConference>> value2 = (EventHandler<DataEventArgs<IConference>>)Delegate.Remove(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref OnNewConferenceEvent, value2, eventHandler);
                }
                while (handler != eventHandler);
            }
        }

        public event EventHandler<DataEventArgs<IConference>> OnConferenceRemoved
        {
            add
            {
                EventHandler<DataEventArgs<IConference>> handler = OnConferenceRemovedEvent;
                EventHandler<DataEventArgs<IConference>> eventHandler;
                do
                {
                    eventHandler = handler;
                    EventHandler<DataEventArgs<IConference>> value2 = (EventHandler<DataEventArgs<IConference>>)Delegate.Combine(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref OnConferenceRemovedEvent, value2, eventHandler);
                }
                while (handler != eventHandler);
            }
            remove
            {
                EventHandler<DataEventArgs<IConference>> handler = OnConferenceRemovedEvent;
                EventHandler<DataEventArgs<IConference>> eventHandler;
                do
                {
                    eventHandler = handler;
                    EventHandler<DataEventArgs<IConference>> value2 = (EventHandler<DataEventArgs<IConference>>)Delegate.Remove(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref OnConferenceRemovedEvent, value2, eventHandler);
                }
                while (handler != eventHandler);
            }
        }

        #endregion public

        #region IReadyMadeObserver
        /// <summary>
        /// Registers this object as the ready-mode observer; the DoOnReadyForCooperation and
        /// DoOnNoLongerReadyForCooperation callbacks drive isReady.
        /// </summary>
        private void InitReadyModeObservation()
        {
            AddReadyModeObserverCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            cmd.ReadyMadeObserver = this;
            cmd.Execute();
        }


        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
            isReady = true;
        }

        /// <summary>
        /// Clears readiness first so requests are refused during the cleanup. Each listed
        /// conference is then removed and announced through OnConferenceRemoved, and fakeConference
        /// is left in place.
        /// </summary>
        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
            isReady = false;
            if (lConferences != null && lConferences.Count > 0)
            {
                // Iterates over a copy because RemoveConference removes items from lConferences
                // during the loop.
                foreach (IConference conf in lConferences.ToList())
                {
                    RemoveConference(conf);
                }
            }
        }
        #endregion IReadyMadeObserver
        #region ConferencesObserver

        private void InitConferencesObservation()
        {
            AddConfsObserverCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetAddConfsObserverCmd();
            cmd.Handler = DoOnConference;
            cmd.Execute();
        }

        /// <summary>
        /// Handles each reported conference. A known id updates the stored instance in place; an
        /// unknown one is given to DialFake while a fake dial runs, and otherwise becomes a new
        /// listed conference.
        /// </summary>
        private void DoOnConference(object sender, DataEventArgs<IConference> e)
        {
            IConference conf = ConferenceExist(e.Data.ConfId);
            if (conf != null)
                UpdateConference(conf, e.Data);
            else
            {
                // While a fake dial is pending, the next unknown conference is taken as the one
                // BeginConfCmd created. It is therefore not announced as new here.
                if (dialFake.IsInProgres == true)
                    dialFake.DialAdd(e.Data);
                else
                {
                    AddConference(e.Data);
                    if (OnNewConferenceEvent != null)
                        OnNewConferenceEvent(this, e);
                }
            }
        }

        #endregion ConferencesObserver
        #region conferences list
        private void InitConfList()
        {
            lConferences = new List<IConference>();
        }

        /// <summary>
        /// A null id returns fakeConference, which may itself be null. A non-null id is matched
        /// with IConferenceId.Equals against listed conferences only.
        /// </summary>
        private IConference ConferenceExist(IConferenceId confId)
        {
            IConference conf = null;
            if (confId != null)
                conf = lConferences.Find(i => (i.ConfId != null && confId != null) ? i.ConfId.Equals(confId) : false);
            else
                conf = fakeConference;
            return conf;
        }

        private bool ConferenceContains(IConference conf, IConferencePart part)
        {
            IConferencePart foundPart = null;
            try
            {
                // First throws when nothing matches, and the catch turns that into false. A null
                // part or parts without a Number never match.
                foundPart = conf.Parts.First(i => (part != null && i.Number != null) ? i.Number.Equals(part.Number) : false);
            }
            catch(Exception ex)
            {
                foundPart = null;
            }
            return (foundPart != null);
        }

        /// <summary>
        /// Detaching before attaching means a conference added twice is not watched twice. This
        /// happens when DialFake turns the fake conference into a listed one.
        /// </summary>
        private void AddConference(IConference conf)
        {
            if (conf.ConfId != null)
                lConferences.Add(conf);
            else
                fakeConference = conf;
            conf.PropertyChanged -= confPropertyChangedEventHandler;
            conf.PropertyChanged += confPropertyChangedEventHandler;
        }

        /// <summary>
        /// Only a change of CState to eStatus_Finished matters; the finished conference is then
        /// removed and announced.
        /// </summary>
        private void DoOnConf_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CState"))
            {
                IConference conf = sender as IConference;
                if (conf != null ? conf.CState == EConfState.eStatus_Finished : false)
                {
                    RemoveConference(conf);
                }
            }
        }

        /// <summary>
        /// Merges the report into the stored object, so that instance keeps its identity and its
        /// PropertyChanged subscription.
        /// </summary>
        private void UpdateConference(IConference target, IConference source)
        {
            target.CopyNoNullContant(source);
        }

        /// <summary>
        /// Chooses list or fake slot by ConfId, the same way AddConference does. The removal event
        /// is raised either way, even if the conference was not stored.
        /// </summary>
        private void RemoveConference(IConference conf)
        {
            if (conf.ConfId != null)
                lConferences.Remove(conf);
            else
                fakeConference = null;
            if (OnConferenceRemovedEvent != null)
                OnConferenceRemovedEvent.Invoke(this, new DataEventArgs<IConference>(conf));
        }
        #endregion conferences list

        #endregion IConferencesController


        /// <summary>
        /// Runs the dial of an id-less conference in steps: begin a conference by number, take the
        /// reported conference, add each planned part, then dial once every add has answered.
        /// </summary>
        private class DialFake
        {
            private IConference fakeConf;
            private EventHandler<DataEventArgs<ICmdResult>> DialResultHandler;
            /// <summary>
            /// Number of AddConfElementCmd results still awaited; the final dial is sent when it
            /// reaches 0.
            /// </summary>
            private int AddCounter = 0;
            private ConferencesController controller = null;


            public DialFake(ConferencesController controller)
            {
                this.controller = controller;
            }


            public bool IsInProgres { get; private set; }

            public void Reset()
            {
                IsInProgres = false;
                AddCounter = 0;
            }

            /// <summary>
            /// Only the first call while idle does anything. Success of BeginConfCmd is not handled
            /// here; the flow continues when DoOnConference sees an unknown conference while
            /// IsInProgres is set.
            /// </summary>
            public void DialInit(IConference fakeConf, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
            {
                if (!IsInProgres)
                {
                    IsInProgres = true;
                    DialResultHandler = resultHandler;
                    this.fakeConf = fakeConf;
                    BeginConfCmd cmd = controller.cFactory.Ctip2ControllerCommandsFactory.GetBeginConfCmd();
                    cmd.Param = new ConfBeginParam
                    {
                        Number = fakeConf.Number
                    };
                    cmd.OnResult += DoOnBeginConfResult;
                    cmd.Execute();

                }
            }


            /// <summary>
            /// The planned conference takes over the reported data, including its ConfId. It then
            /// replaces fakeConference as a listed conference, so later lookups and the final Dial
            /// find it by id.
            /// </summary>
            public void DialAdd(IConference newConference)
            {
                fakeConf.CopyNoNullContant(newConference);
                controller.fakeConference = null;
                controller.AddConference(fakeConf);
                AddCounter = 0;
                foreach(IConferencePart part in fakeConf.Parts)
                {
                    // A negative result processed meanwhile clears IsInProgres, which stops
                    // further adds.
                    if (IsInProgres == false)
                        break;
                    AddCounter++;
                    AddConfElementCmd Cmd = controller.cFactory.Ctip2ControllerCommandsFactory.GetAddConfElementCmd();
                    Cmd.Param = new ConfAddParam
                    {
                        ConfId = fakeConf.ConfId.Id,
                        Number = part.Number
                    };
                    Cmd.OnResult += DoOnAddPartResult;
                    Cmd.Execute();
                }
                // With no parts to add (or the run already ended), the conference is dialed right
                // away. This Dial call takes the direct path because fakeConf is now listed with
                // its id.
                if (AddCounter == 0 && IsInProgres)
                {
                    controller.Dial(fakeConf, DialResultHandler);
                    IsInProgres = false;
                }

            }


            /// <summary>
            /// A failed add removes the matching part by Number from the planned list. The counter
            /// falls for every result either way; for example, three parts give 3, then 2, 1 and 0,
            /// and at 0 the conference is dialed.
            /// </summary>
            private void DoOnAddPartResult(object sender, DataEventMultiArgs<AddConfElementCmd, ICmdResult> e)
            {
                if(e.Data2 is ICmdNegativeResult)
                {
                    IConferencePart part = null;
                    try
                    {
                        // The Number comes from the command's own parameter (Data1), which ties
                        // the result to its part.
                        part = fakeConf.Parts.First(i => i.Number == e.Data1.Param.Number);
                    }
                    catch(Exception ex)
                    {
                        part = null;
                    }
                    if (part != null)
                        fakeConf.Parts.Remove(part);
                }
                AddCounter--;
                if(AddCounter.Equals(0))
                {
                    controller.Dial(fakeConf, DialResultHandler);
                    IsInProgres = false;
                }
            }

            /// <summary>
            /// Only failures matter here; see ProcesNegativeResult.
            /// </summary>
            private void DoOnBeginConfResult(object sender, DataEventMultiArgs<BeginConfCmd, ICmdResult> e)
            {
                ProcesNegativeResult(e.Data2);
            }
            

            /// <summary>
            /// A negative result always ends the dial in progress. Returns true only for a
            /// negative result while a handler is set; that handler then receives the failure.
            /// </summary>
            private bool ProcesNegativeResult(ICmdResult e)
            {
                bool result = false;
                ICmdNegativeResult negRes = e as ICmdNegativeResult;
                if (negRes != null)
                {
                    IsInProgres = false;
                    if (DialResultHandler != null)
                    {
                        result = true;
                        DialResultHandler.Invoke(this, new DataEventArgs<ICmdResult>(negRes));
                    }
                }

                return result;
            }
        }
    }
}
