/*
 * Connects the display window controller to the CTI observers and handles what they report.
 * Observers are registered by executing commands from the factory. The readiness, hook-off,
 * key-press and recording callbacks then update the shared AppUser, the window control and
 * CallState. Recording events are buffered in AppUser.RecordsEvents and merged into the history
 * rows with the same HId, after which a pause-mode timer is switched on and the history is saved.
 * When a conference completes, the user's own contact is added once to the window's conference
 * list, and the conference is then extended or reset depending on its state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi.PhoneCTI;
using SeldaRix.Data;
using System.Windows.Input;
using QualaZo.View.GUI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data.History;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    internal partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController,  IKeyPressObserver, IReadyMadeObserver, IHookOffObserver
    {
        public event EventHandler<DataEventArgs<Group>> OnAddAsAGroup;

        public event EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> OnAddToConference;

        public event EventHandler OnCallHIDClick;

        /// <summary>
        /// Each call attaches AppUser_PropertyChanged to the given user and detaches nothing from
        /// any earlier user, so passing the same object twice subscribes it twice.
        /// </summary>
        public void UpdateAppUser(SeldaRix.Data.AppUser appUser)
        {
            AppUser = appUser;

            AppUser.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AppUser_PropertyChanged);
        }


        /// <summary>
        /// The record handler is attached before Execute runs, so record events reach
        /// recordobs_OnRecordEvent from the moment the observer starts.
        /// </summary>
        private void InitReadyMadeObservation()
        {
            var cmd = this.factory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            cmd.ReadyMadeObserver = this;
            cmd.Execute();

            var recordobs = this.factory.Ctip2ControllerCommandsFactory.GetRecordEventsObserver();
            recordobs.OnRecordEvent += new EventHandler<DataEventArgs<RecordEVResult>>(recordobs_OnRecordEvent);
            recordobs.Execute();
        }

        /// <summary>
        /// Buffers the event, updates the record lamp, then merges every buffered event for the
        /// event's history id into the matching history rows. Events with null data are ignored,
        /// and so are all events while there is no AppUser.
        /// </summary>
        void recordobs_OnRecordEvent(object sender, DataEventArgs<RecordEVResult> e)
        {
            if (e.Data != null && AppUser!=null)
            {
                // Only events that carry a link are buffered for merging, but every event still
                // drives the lamp below.
                if (!String.IsNullOrEmpty(e.Data.Link))
                {
                    AppUser.RecordsEvents.Add(e.Data);
                }

                // Record_OK turns the lamp on and remembers that recording id. Any other state
                // turns the lamp off only when it concerns the remembered recording, so an event
                // for an older recording leaves a newer one's lamp lit.
                if (e.Data.State == ERecordState.Record_OK)
                {
                    control.RecordLampState = true;
                    control.RecordStateId = e.Data.RecId;
                }
                else
                {
                    if (control.RecordStateId == e.Data.RecId)
                    {
                        control.RecordLampState = false;
                    }
                }

                // Any exception in the merge is swallowed, and by then the lamp state has already
                // been applied.
                try
                {
                    // History ids are compared as strings, because the event carries HId as text.
                    var recs =
                        from record in AppUser.History.OfType<HistoryRow>()
                        where record.HId.ToString() == e.Data.HId
                        select record;
                    

                    foreach (var record in recs)
                    {
                        string date = string.Empty;
                        string time = string.Empty;

                        // StartTime must match "yyyy-MM-dd HH:mm:ss" exactly. If it does not, date
                        // and time stay empty and the row is still merged. The parsed value is
                        // formatted in the current culture.
                        try
                        {
                            date = DateTime.ParseExact((record as HistoryRow).StartTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToShortDateString();
                            time = DateTime.ParseExact((record as HistoryRow).StartTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToLongTimeString();
                        }
                        catch { }
                        // When CClir is set, both caller number fields are null. An empty caller
                        // name becomes "-", and the dial fields repeat the COLP values.
                        var properties =
new PropertiesDB()
{
    ClipName = !String.IsNullOrEmpty((record as HistoryRow).CName) ? (record as HistoryRow).CName : "-",
    ClipNumber = (record as HistoryRow).CClir != null ? null : (record as HistoryRow).CNumber,
    ColpName = (record as HistoryRow).ColpName,
    ColpNumber = (record as HistoryRow).ColpNumber,
    Date = date,
    Time = time,
    DialName = (record as HistoryRow).ColpName,
    DialNumber = (record as HistoryRow).ColpNumber,
    Number = (record as HistoryRow).CClir != null ? null : (record as HistoryRow).CNumber,
};


                        var recordingsCollection = new RecordingsCollectionDB();

                        List<RecordingDB> newRecordings = new List<RecordingDB>();
                        // Holds the number of recordings the row already has. A missing
                        // collection, or any failure while counting, counts as zero.
                        int historyRecordingLength = 0;
                        try
                        {
                            if ((record as HistoryRow).RecordingsCollection != null && (record as HistoryRow).RecordingsCollection.Recording != null)
                            {
                                historyRecordingLength = (record as HistoryRow).RecordingsCollection.Recording.Count();
                            }
                        }
                        catch
                        {
                            historyRecordingLength = 0;
                        }
                        // Only buffered RecordEVResult entries whose HId equals this row's HId are
                        // turned into recordings, and they all share the properties built above.
                        foreach (var reco in AppUser.RecordsEvents)
                        {
                            if (reco is RecordEVResult && (reco as RecordEVResult).HId == (record as HistoryRow).HId.ToString()) //retrieve only records where HId is the same as record HID
                            {
                                // Number is the existing count and the 1-based position among the
                                // new ones, joined as text and not added: with 2 existing
                                // recordings, the third new one gets "2" + "3" = "23".
                                RecordingDB newone = new RecordingDB()
                                {
                                    Filepath = (reco as RecordEVResult).Link,
                                    History_Id = (reco as RecordEVResult).HId,
                                    Number = historyRecordingLength.ToString() + (newRecordings.Count() + 1).ToString(),
                                    Properties = properties
                                };
                                newRecordings.Add(newone);
                            }
                        }

                        // If no buffered event matches, the row, the timer and the database are
                        // all left untouched.
                        if (newRecordings.Any())
                        {
                            // The new array keeps the existing recordings first, in their order,
                            // and appends the new ones after them. It replaces the row's
                            // collection, and the row is then flagged as recorded.
                            recordingsCollection.Recording = new RecordingDB[historyRecordingLength + newRecordings.Count()];

                            if (historyRecordingLength > 0)
                            {
                                for (int i = 0; i < historyRecordingLength; i++)
                                {
                                    recordingsCollection.Recording[i] = (record as HistoryRow).RecordingsCollection.Recording[i];
                                }
                            }
                            for (int i = 0; i < newRecordings.Count(); i++)
                            {
                                recordingsCollection.Recording[i + historyRecordingLength] = newRecordings[i];
                            }

                            (record as HistoryRow).RecordingsCollection = recordingsCollection;
                            (record as HistoryRow).Record = true;

                            // Once a row has gained recordings, the pause-mode timer is switched
                            // on and the history is saved through the database command.
                            var pausemodecmd = this.factory.PhoneStateCtrlCmdsFactory.GetPauseModeTimerCmd();
                            pausemodecmd.TimerOn = true;
                            pausemodecmd.Execute();


                            var cmdupdatedb = factory.AppCommandFactory.GetUpdateDatabaseCmd();
                            cmdupdatedb.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveHistory;
                            cmdupdatedb.Execute();

                            try
                            {
                                // The merged events are removed from the buffer, so a later event
                                // for the same HId does not attach them a second time. A failure
                                // here is ignored and leaves the buffer as it was.
                                AppUser.RecordsEvents = AppUser.RecordsEvents.Where(ev => !(ev is RecordEVResult && (ev as RecordEVResult).HId == (record as HistoryRow).HId.ToString())).ToList(); 
                            }
                            catch
                            {
                            }
                        }
                    }

                }
                catch { }
            }


            
        }
        

        /// <summary>
        /// Hook-off changes reported through this registration arrive in DoOnHookOffChange.
        /// </summary>
        private void InitHookOffObservation()
        {
            var cmd = this.factory.Ctip2ControllerCommandsFactory.GetAddHookOffObserverCmd();
            cmd.HookOffObserver = this;
            cmd.Execute();
          
        }

        #region IReadyMadeObserver Members

        public void DoOnReadyForCooperation(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.ILogInfo> arg)
        {
            
        }

        /// <summary>
        /// Losing readiness clears the held and waiting entries. Becoming ready does nothing.
        /// </summary>
        public void DoOnNoLongerReadyForCooperation(object sender, System.EventArgs arg)
        {
            Holded = null;
            Waiting = null;
        }

        #endregion

        #region IHookOffObserver Members

        /// <summary>
        /// A null value is ignored, and so is any value other than BEGIN and END.
        /// </summary>
        public void DoOnHookOffChange(object sender, DataEventArgs<EHookOff?> e)
        {

            // If has value ...
            if (e.Data.HasValue)
            {
                switch (e.Data.Value)
                {
                    // BEGIN requests the handset up, clears the VIP flag on the current contact
                    // and shows the window with the current and held contacts and no call state.
                    case EHookOff.BEGIN:

                        CallState.State = CallStates.HandsetUpRequest;

                        this.contact.VIP = false;

                        control.ShowWindow(control.Contact, control.HoldedContact, default(ECallState?));

                        break;
                    
                    case EHookOff.END:

                        CallState.State = CallStates.EndCall;

                        break;
                }
            }
            
        }

        #endregion

        #region IKeyPressObserver Members
        public event KeyEventHandler KeyPress;

        /// <summary>
        /// Only key presses coming from a ContactsControl lock the window's keys. All other senders
        /// are ignored.
        /// </summary>
        public void DoOnKeyPress(object sender, KeyEventArgs e)
        {
            if (sender is ContactsControl)
            {
                (control as DisplayWindow).KeyLock = true;

            }
            
        }

        #endregion

        public event EventHandler<DataEventMultiArgs<Contact, bool>> OnEditContact;






       



        /// <summary>
        /// Marks the window's conference as complete. If conference data exists and the user's own
        /// contact can be found by AppUser.Number and AppUser.Comment, that contact is added to the
        /// list once and flagged InConference. Any exception is swallowed, and the complete flag
        /// stays set.
        /// </summary>
        internal void OnConferenceComplete()
        {
            try
            {
                (control as DisplayWindow).IsConferenceComplete = true;



                if (control.ConferenceData != null)
                {

                    Contact me = this.AppUser.FindContactByNumberAndName(AppUser.Number, AppUser.Comment);
                    if (me != null)
                    {



                        // The conference list is created on first use, so the duplicate check
                        // below never runs on null.
                        if ((control as DisplayWindow).ConferenceContacts == null)
                        {
                            (control as DisplayWindow).ConferenceContacts = new System.Collections.ObjectModel.ObservableCollection<ContactsListItem>();
                        }
                        // Duplicates are detected by DefaultNumberText alone, so if a contact with
                        // the same default number is already listed, nothing is added and the
                        // conference is neither extended nor reset.
                        if ((control as DisplayWindow).ConferenceContacts.Where(c => c.Contact.DefaultNumberText == me.DefaultNumberText).Count() == 0)
                        {

                            ContactsListItem cl = new ContactsListItem { Contact = me };

                            (control as DisplayWindow).ConferenceContacts.Add(cl);
                            cl.Contact.InConference = true;

                            // The contact joins the conference only while the conference is in
                            // Create_ST. In any other state, or when the state has no value, the
                            // conference is reset instead.
                            if (control.ConferenceData != null && control.ConferenceData.State.HasValue && control.ConferenceData.State.Value == EGroupState.Create_ST)
                            {
                                AddContactToConf(cl);
                            }
                            else
                            {
                                ResetConference(false);
                            }





                        }

                        


                    }
                }
            }
            catch { }

        }

        
    }
}
