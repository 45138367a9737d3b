/*
 * Keeps the logged-in user's contact book, call history and line list in binary files under the
 * per-user configuration directory, and keeps the loaded AppUser in step with the telephone
 * exchange. On login, DoOnReadyForCooperation rebuilds AppUser. When the server version reply
 * arrives, it switches the configuration directory, loads the files and starts service, presence,
 * permission and sync observation. Contacts are matched to exchange subscriber ids through a queue
 * of find requests that run one at a time, and the resulting id-to-contacts map drives lamp and
 * state updates. Service and subscriber callbacks write forwarding and state data back into
 * AppUser and the settings, while a timer turns watched contact events into outgoing SMS commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using QualaZo.Controller.AppSettings;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Log;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Stream;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi.Services;
using QualaZo.QualaZo_II.General;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Main;
using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.Properties;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.PhoneCTI
{
    /// <summary>
    /// Serves database commands by double dispatch and receives protocol callbacks through the
    /// observer interfaces it implements. Its state is per instance, except IsLampEnabled and the
    /// FindCmdQueue singleton, which are static and so shared by every instance.
    /// </summary>
    class PhoneCTIDatabaseController : IDatabaseControllerPhone, IDatabaseController, IDatabaseControllerElement, IDisposable,
        ISubsStateObserver, IServicesObserver, IReadyMadeObserver, IDBRecordsObserver
    {
        const string DEFAULT_USER_NAME = "Jan Kowalski";
        public static string CONTACTS_FILE_NAME { get { return "CONTACTS.DAT"; } }

        public static string DUMP_FILE_NAME { get { return "CONTACTS_DUMP.TXT"; } }

        public static string CONTACTS_BACKUP_FILE_NAME { get { return "CONTACTS_BACKUP.DAT"; } }
        public static string HISTORY_FILE_NAME { get { return "HISTORY.DAT"; } }
        public static string LINES_FILE_NAME { get { return "LINES.DAT"; } }

        public static int DELETE_HISTORY_FILE = 1;

        /// <summary>
        /// Each path is rebuilt on every read from the current ConfigFileDirectory by plain
        /// concatenation. It therefore follows SetConfigPath after login, and it needs the
        /// directory to end with a separator, which the login handler supplies with a trailing
        /// backslash.
        /// </summary>
        public static string CONTACT_FILE_PATH { get { return GalroliaSettings.Default.ConfigFileDirectory + CONTACTS_FILE_NAME; } }
        public static string CONTACT_BACKUP_FILE_PATH { get { return GalroliaSettings.Default.ConfigFileDirectory + CONTACTS_BACKUP_FILE_NAME; } }
        public static string HISTORY_FILE_PATH { get { return GalroliaSettings.Default.ConfigFileDirectory + HISTORY_FILE_NAME; } }
        public static string LINES_FILE_PATH { get { return GalroliaSettings.Default.ConfigFileDirectory + LINES_FILE_NAME; } }

        /// <summary>
        /// Applies phone states, button updates and field copies to contacts. It is created in the
        /// constructor, and its ContactEvent feeds the same SMS handler that the timer uses.
        /// </summary>
        IDataBaseObjectsModiferPhone objestsModiffer = null;
        string ROOT_GROUP_NAME = I18N._("My Contacts");

        /// <summary>
        /// Two auto-change requests, one for the book and one for call history, recreated on each
        /// login while auto-change is enabled.
        /// </summary>
        AutoChangeCmd AutoChangeBookObserver;
        AutoChangeCmd AutoChangeHistoryObserver;
        /// <summary>
        /// Shared switch: while false, lamp registration is skipped, bound contact buttons are not
        /// refreshed and the user's own State is not copied from subscriber updates.
        /// </summary>
        public static bool IsLampEnabled = false;
        /// <summary>
        /// Set to true only when the exchange link is lost. While true, the next matching services
        /// report pushes the stored forwarding on/off state to the exchange once and clears the
        /// flag. Because the flags start false, reports that arrive before any disconnect are
        /// adopted into AppUser instead.
        /// </summary>
        private bool canSendFWDstatus = false;
        private bool canSendFWDAllstatus = false;
        private bool canSendFWDNoAnswerstatus = false;
        private bool canSendFWDOnBusystatus = false;

        private IContactServiceSupervisor serviceSupervisor = null;
        private WaitingForInfo serviceSupervisorInitHelper = null;
        /// <summary>
        /// Contacts waiting for an exchange id. An entry leaves when a find result with an equal
        /// Number binds it, or when the contact is removed.
        /// </summary>
        List<Contact> lJustAdded = new List<Contact>();
        List<Contact> lJustRemoved = new List<Contact>();
        /// <summary>
        /// Maps an exchange subscriber id to every local contact bound to it, so one subscriber
        /// update or one refused lamp registration reaches all of them. A key is dropped when its
        /// last contact is removed.
        /// </summary>
        Dictionary<IProtocolObjectId, List<Contact>> lIdCBRelation = new Dictionary<IProtocolObjectId, List<Contact>>(100);
        List<ICBAddAndRemoveObserver> lCBAddAndRemObservers = new List<ICBAddAndRemoveObserver>();
        /// <summary>
        /// WinForms timer, so its ticks run on the UI thread together with the other UI work.
        /// </summary>
        System.Windows.Forms.Timer ContactsEventsTimer = null;
        private AppUser appUser;
        /// <summary>
        /// Each serializer also receives the path again on every call, so the file locations follow
        /// the current configuration directory rather than the one in place at construction.
        /// </summary>
        Serialization<AppUser> dataBaseSerializer = null;
        Serialization<AppUser> dataBaseBackupSerializer = null;
        Serialization<ObservableCollection<IHistoryRow>> historySerializer = null;
        Serialization<ObservableCollection<LineItem>> linesSerializer = null;

        CommandFactory cFactory = null;

        /// <summary>
        /// Compared with the version stored in the contacts file to decide whether the database
        /// counts as opened.
        /// </summary>
        string AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Starts the five-second event timer first. The serializers, the objects modifier and the
        /// ready-made observer registration are set up only with a non-null factory; a null factory
        /// throws ArgumentNullException instead.
        /// </summary>
        public PhoneCTIDatabaseController(CommandFactory commandFactory)
        {
            AppConfiguration auc = new AppConfiguration();
            cFactory = commandFactory;
            CfgDatabase configDB = auc.GetDatabase();

            ContactsEventsTimer = new System.Windows.Forms.Timer();
            ContactsEventsTimer.Interval = 5000;
            ContactsEventsTimer.Tick += new EventHandler(ContactsEventsTimer_Tick);
            ContactsEventsTimer.Start();

            if (cFactory != null)
            {
                dataBaseSerializer = new Serialization<AppUser>(CONTACT_FILE_PATH, SerializationFormatter.Binary);
                dataBaseBackupSerializer = new Serialization<AppUser>(CONTACT_BACKUP_FILE_PATH, SerializationFormatter.Binary);
                historySerializer = new Serialization<ObservableCollection<IHistoryRow>>(HISTORY_FILE_PATH, SerializationFormatter.Binary);
                linesSerializer = new Serialization<ObservableCollection<LineItem>>(LINES_FILE_PATH, SerializationFormatter.Binary);
                InitObjestsModiffer();

                InitReadyMadeObservation();
            }
            else
                throw new System.ArgumentNullException();
        }

        /// <summary>
        /// Polls the contacts that carry an EventTime. When the Seconds component of the time since
        /// that event is 10 or more, the contact goes through the same handler as a modifier event.
        /// EventTime and WatchEvents are then cleared, so each event fires once.
        /// </summary>
        void ContactsEventsTimer_Tick(object sender, EventArgs e)
        {
            if (AppUser != null && AppUser.Contacts != null)
            {
                var aContacts = AppUser.Contacts.Where<Contact>(contact => contact.EventTime != null);
                if (aContacts != null && aContacts.ToList().Count > 0)
                {
                    foreach (Contact c in aContacts)
                    {
                        if (((TimeSpan)(DateTime.Now - (DateTime)c.EventTime)).Seconds >= 10)
                        {
                            objestsModiffer_ContactEvent(sender, new DataEventArgs<Contact>(c));
                            c.EventTime = null;
                            c.WatchEvents = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops and releases the event timer so no further ticks reach the contacts.
        /// </summary>
        public void Dispose()
        {
            ContactsEventsTimer.Stop();
            ContactsEventsTimer.Dispose();
        }

        private void InitObjestsModiffer()
        {
            objestsModiffer = new PhoneCTIDataBaseObjectsModifer();
            if (objestsModiffer != null)
            {
                objestsModiffer.ContactEvent += new EventHandler<DataEventArgs<Contact>>(objestsModiffer_ContactEvent);
            }
        }

        /// <summary>
        /// Turns a watched contact into a one-off SMS. A contact with its own Number gets an
        /// internal SMS to that number; otherwise an external SMS goes to its first phone, or to an
        /// empty number when it has none. WatchEvents values 0, 1 and 2 pick the three texts, and
        /// any other value leaves Text as the command came. Nothing is sent when WatchEvents is
        /// null.
        /// </summary>
        void objestsModiffer_ContactEvent(object sender, DataEventArgs<Contact> e)
        {
            var forceSendSMSCmd = cFactory.Ctip2ControllerCommandsFactory.GetForceSendSMSCmd();
            if (e.Data != null)
            {
                if (e.Data.WatchEvents != null)
                {
                    forceSendSMSCmd.SMSToSend.Buffered = false;
                    forceSendSMSCmd.SMSToSend.RecvTime = DateTime.Now;
                    forceSendSMSCmd.SMSToSend.Type = ((e.Data.Number == null || e.Data.Number == string.Empty) ? ETypeSMSNumber.External : ETypeSMSNumber.Internal);
                    forceSendSMSCmd.SMSToSend.TypeSMS = ETypeOfSMS.Normal;
                    if (e.Data.Number != null && e.Data.Number != string.Empty)
                    {
                        forceSendSMSCmd.SMSToSend.Number = e.Data.Number;
                        forceSendSMSCmd.SMSToSend.Type = ETypeSMSNumber.Internal;
                    }
                    else
                    {
                        forceSendSMSCmd.SMSToSend.Number = (e.Data.Phones != null && e.Data.Phones.Count > 0) ? e.Data.Phones[0].Number : string.Empty;
                        forceSendSMSCmd.SMSToSend.Type = ETypeSMSNumber.External;
                    }
                    forceSendSMSCmd.SMSToSend.SMSId = SMSSendReqCmd.GenerateSmsId();
                    if (e.Data.WatchEvents == 0)
                        forceSendSMSCmd.SMSToSend.Text = I18N._("Contact is accessible");
                    else if (e.Data.WatchEvents == 1)
                        forceSendSMSCmd.SMSToSend.Text = I18N._("Call now - This contact is accessible now and free to talk");
                    else if (e.Data.WatchEvents == 2)
                        forceSendSMSCmd.SMSToSend.Text = I18N._("Call now - The contact you've tried to call earlier is accessible now and free to talk");
                    forceSendSMSCmd.Execute();
                }
            }
        }

        /// <summary>
        /// Double dispatch: the command calls back into its PhoneCTIDatabaseController-specific
        /// overload with this object.
        /// </summary>
        public void ServeDatabaseController(DatabaseCmd command)
        {
            command.VisitPhoneCTIDatabaseController(this);
        }

        /// <summary>
        /// Serializes to XML through a StreamWriter. With append set to true, the document is added
        /// after the existing file content instead of replacing it. The writer is closed in finally
        /// even when serialization throws, and the exception still propagates to the caller.
        /// </summary>
        static public void WriteToXmlFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
        {
            TextWriter writer = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                writer = new StreamWriter(filePath, append);
                serializer.Serialize(writer, objectToWrite);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Only Local mode does any work; Remote and unknown modes throw. Contacts, history and
        /// lines load in that order, each after waiting for any running save on the same
        /// serializer. The flag is set back to true before the history load and again before the
        /// lines load. The returned value and the final error log therefore follow the lines load,
        /// and failed contacts or history loads show only in their own log lines.
        /// </summary>
        public bool OpenDatabase()
        {
            bool isDataBaseIsOpen = false;

            AppConfiguration auc = new AppConfiguration();
            CfgDatabase configDB = auc.GetDatabase();
            string exceptionMessage = "";

            if (configDB.Mode == DatabaseMode.Remote)
            {
                throw new System.InvalidOperationException("operation not implemented");
            }
            else if (configDB.Mode == DatabaseMode.Local)
            {
                // Cleared first so that, when no file supplies them, the sync requests in
                // InitAutoChangeObserver run without markers and fetch from the beginning.
                appUser.Marker = null;
                appUser.HistoryMarker = null;

                isDataBaseIsOpen = true;
                try
                {
                    // The do-while sleeps at least 1 ms, even when no save is running.
                    do // spin while it is serialising
                        System.Threading.Thread.Sleep(1);
                    while (dataBaseSerializer.IsSerializing);
                    // The loaded data is copied into the existing appUser. The field is not
                    // reassigned here, so no OnData event is raised for this load.
                    dataBaseSerializer.Deserialize(CONTACT_FILE_PATH).Copy(appUser);
                    // With App.DUMP_ENABLED set, a text dump of the loaded user is written beside
                    // the data files, and any failure while dumping is ignored.
                    if (appUser != null && App.DUMP_ENABLED)
                    {
                        try
                        {
                            System.IO.StreamWriter sw = new System.IO.StreamWriter(GalroliaSettings.Default.ConfigFileDirectory + DUMP_FILE_NAME);
                            sw.WriteLine(ObjectDumper.Dump(appUser));
                            sw.Close();
                        }
                        catch { }
                    }
                    // Throws on a null contact entry, which sends control to the backup path in
                    // the catch below.
                    CheckAndRepairContacts();

                    // An empty contact list with no sync marker is treated like a broken file and
                    // also falls through to the backup.
                    if (appUser.Contacts != null && !appUser.Contacts.Any() && string.IsNullOrEmpty(appUser.Marker))
                    {
                        throw new Exception();
                    }

                    // fill the app version for old contacts
                    if(string.IsNullOrEmpty(appUser.AppVersion))
                        appUser.AppVersion = "1.00.0040";

                    // check version of contacts database
                    if (AppVersion != appUser.AppVersion)
                    {
                        // A version mismatch marks the database as not opened but keeps the loaded
                        // data. After the default set above, the AppVersion test is true, so a
                        // mismatch always deletes the previous installers. The stored version is
                        // then updated to the running one.
                        isDataBaseIsOpen = false;
                        if (!string.IsNullOrEmpty(appUser.AppVersion) ||
                            (appUser.Contacts != null && appUser.Contacts.Count > 0 && appUser.Contacts.Where(c => c == null).Count() > 0))
                            GetPhoneCTIUpdate.DeleteAllPreviousInstallers();
                        CLogger.WriteLog(ELogLevel.ERROR, String.Format("DB version is incorrect.")); //nieprawidlowa wersja bazy danych
                        appUser.AppVersion = AppVersion;
                    }
                }
                catch (Exception ex)
                {
                    // Recovery: the main contacts file is deleted and the backup is loaded into
                    // appUser. If that fails too, the backup file is deleted as well and the
                    // failure is logged.
                    exceptionMessage = ex.Message;
                    CLogger.WriteLog(ELogLevel.ERROR, ex.Message + ex.StackTrace);
                    isDataBaseIsOpen = false;
                    try
                    {
                        if (System.IO.File.Exists(CONTACT_FILE_PATH)) System.IO.File.Delete(CONTACT_FILE_PATH);
                        dataBaseBackupSerializer.Deserialize(CONTACT_BACKUP_FILE_PATH).Copy(appUser);
                    }
                    catch (Exception ex2)
                    {
                        try
                        {
                            if (System.IO.File.Exists(CONTACT_BACKUP_FILE_PATH)) System.IO.File.Delete(CONTACT_BACKUP_FILE_PATH);   
                        }
                        catch { }
                        exceptionMessage = ex2.Message;
                        CLogger.WriteLog(ELogLevel.ERROR, "Contacts Backup Load ERROR : " + ex.Message + ex.StackTrace);
                        isDataBaseIsOpen = false;
                    }
                }
                // Reset before each further load; the method comment explains how this shapes the
                // returned value.
                isDataBaseIsOpen = true;
                try
                {
                    do // spin while it is serialising
                        System.Threading.Thread.Sleep(1);
                    while (historySerializer.IsSerializing);
                    // History and lines replace the AppUser collections outright. On failure their
                    // file is deleted, so the next open does not read the same file again.
                    appUser.History = historySerializer.Deserialize(HISTORY_FILE_PATH);
                }
                catch (Exception ex)
                {
                    try
                    {
                        if (System.IO.File.Exists(HISTORY_FILE_PATH)) System.IO.File.Delete(HISTORY_FILE_PATH);
                    }
                    catch { }
                    exceptionMessage = ex.Message;
                    CLogger.WriteLog(ELogLevel.ERROR, ex.Message + ex.StackTrace);
                    isDataBaseIsOpen = false;
                }
                isDataBaseIsOpen = true;
                try
                {
                    do // spin while it is serialising
                        System.Threading.Thread.Sleep(1);
                    while (linesSerializer.IsSerializing);
                    appUser.Lines = linesSerializer.Deserialize(LINES_FILE_PATH);
                }
                catch (Exception ex)
                {
                    try
                    {
                        if (System.IO.File.Exists(LINES_FILE_PATH)) System.IO.File.Delete(LINES_FILE_PATH);
                    }
                    catch { }
                    exceptionMessage = ex.Message;
                    CLogger.WriteLog(ELogLevel.ERROR, ex.Message + ex.StackTrace);
                    isDataBaseIsOpen = false;
                }
            }
            else
            {
                throw new System.InvalidOperationException("unknown db mode");
            }

            // exceptionMessage holds the message of the last recorded failure, and IsEmpty leaves
            // the suffix off when there was none.
            if (!isDataBaseIsOpen)
                CLogger.WriteLog(ELogLevel.ERROR, String.Format("Unable to open DataBase" + (exceptionMessage.IsEmpty() ? "" : ": " + exceptionMessage))); //nie mozna otworzyc bazy danych

            return isDataBaseIsOpen;

        }

        /// <summary>
        /// Throws a bare Exception if any contact entry is null; a null appUser skips the check.
        /// </summary>
        private void CheckAndRepairContacts()
        {
            if (appUser != null)
            {
                if (appUser.Contacts.Where(c => c == null).Count() > 0)
                {
                    CLogger.WriteLog(ELogLevel.ERROR, "Contact is null.");
                    throw new Exception();
                }
            }
        }

        /// <summary>
        /// Registers this object with the command layer as its IReadyMadeObserver.
        /// </summary>
        private void InitReadyMadeObservation()
        {
            var addReadyModeObserverCmd = cFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            addReadyModeObserverCmd.ReadyMadeObserver = this;
            addReadyModeObserverCmd.Execute();
        }

        /// <summary>
        /// Only starts exchange-id tracking for the contact. The group is not read, and nothing is
        /// saved here, unlike the removal and group methods.
        /// </summary>
        public void Add(Contact contact, Group addTo)
        {
            if (contact != null)
                AddToAdded(contact);
        }

        public void Remove(Contact contact, Group removeFrom)
        {
            if (contact != null)
                Remove(contact);
        }

        /// <summary>
        /// Drops tracking first, then saves the whole contacts file.
        /// </summary>
        public void Remove(Contact contact)
        {
            ProceedRemoval(contact);
            Update(UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts);
        }

        /// <summary>
        /// Adds the group through AppUser and saves; parent is not read.
        /// </summary>
        public void Add(Group group, Group parent)
        {

            AppUser.Add(group);
            Update(UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts);
        }

        /// <summary>
        /// Contacts are snapshotted into an array before AppUser.Remove, so the loop does not walk
        /// the group's own collection. Afterwards, a contact whose Groups count is 1 is removed
        /// entirely, which saves the contacts file once per such contact. A group with no such
        /// contact triggers no save here.
        /// </summary>
        public void Remove(Group _group)
        {
            if (_group != null)
            {
                Contact[] contactsArr = _group.Contacts.ToArray(); 
                AppUser.Remove(_group);
                foreach (Contact c in contactsArr)
                {
                    if (c.Groups.Count == 1)
                        Remove(c);
                }
            }
        }

        /// <summary>
        /// Searches phones first, then the contact's own Number. The phone loop does not stop at a
        /// hit, so the last contact in list order with a matching phone wins: if A and B both list
        /// 123, FindContact("123") returns B. Null or empty input gives null, and an exception
        /// during the search returns whatever was matched before it.
        /// </summary>
        public Contact FindContact(string number)
        {
            Contact contact = null;
            if (!string.IsNullOrEmpty(number))
            {
                try
                {
                    if (contact == null)
                    {
                        foreach (var c in AppUser.Contacts.Where(p => p.Phones != null))
                        {
                            if (c.Phones.Where(p => p.Number == number).Count() > 0)
                            {
                                contact = c;
                            }
                        }
                    }
                    if (contact == null && AppUser.Contacts.Where(c => c.Number == number).Count() > 0)
                    {
                        contact = AppUser.Contacts.Where(c => c.Number == number).First();
                    }
                }
                catch { }
            }
            return contact;
        }

        /// <summary>
        /// Saves the current AppUser; the private overload takes the user explicitly.
        /// </summary>
        public void Update(UpdateDatabaseCmd.EDataBaseUpdateType param)
        {
            Update(AppUser, param);
        }

        /// <summary>
        /// Each case writes only its own file or files, and SaveAll covers contacts, history and
        /// lines but not the backup. Any exception is logged and swallowed, so callers get no
        /// failure signal.
        /// </summary>
        void Update(AppUser appUser, UpdateDatabaseCmd.EDataBaseUpdateType param)
        {
            try
            {
                switch (param)
                {
                    case UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts:
                        dataBaseSerializer.Serialize(appUser, true, CONTACT_FILE_PATH);
                        break;
                    case UpdateDatabaseCmd.EDataBaseUpdateType.SaveContactsBackup:
                        dataBaseBackupSerializer.Serialize(appUser, true, CONTACT_BACKUP_FILE_PATH);
                        break;
                    case UpdateDatabaseCmd.EDataBaseUpdateType.SaveHistory:
                        historySerializer.Serialize(appUser.History, true, HISTORY_FILE_PATH);
                        break;
                    case UpdateDatabaseCmd.EDataBaseUpdateType.SaveLines:
                        linesSerializer.Serialize(appUser.Lines, true, LINES_FILE_PATH);
                        break;
                    case UpdateDatabaseCmd.EDataBaseUpdateType.SaveAll:
                        dataBaseSerializer.Serialize(appUser, true, CONTACT_FILE_PATH);
                        historySerializer.Serialize(appUser.History, true, HISTORY_FILE_PATH);
                        linesSerializer.Serialize(appUser.Lines, true, LINES_FILE_PATH);
                        break;
                }
            }
            catch (Exception ex) { CLogger.WriteLog(ELogLevel.ERROR, ex.Message + ex.StackTrace); }
        }

        #region Properties
        /// <summary>
        /// Setting the property, unlike assigning appUser directly, raises OnData with the new
        /// value, including null.
        /// </summary>
        public AppUser AppUser
        {
            get
            {
                return appUser;
            }
            set
            {
                appUser = value;
                if (OnData != null)
                    OnData(this, new DataEventArgs<AppUser>(value));
            }
        }

        /// <summary>
        /// Converts the stored strings back to enums by name. A Status or Type that is not an exact
        /// enum name leaves its nullable field null. Round trip with SetUserFwd: a null FwdStatus
        /// is stored as the empty string by Nullable ToString, and it comes back as null because
        /// the empty string is not a defined name.
        /// </summary>
        public static IFwd GetUserFwd(UserFwd fwd)
        {
            Fwd result = null;
            if (fwd != null)
            {
                result = new Fwd();
                if (Enum.IsDefined(typeof(EFwdStatus), fwd.Status))
                    result.FwdStatus = (EFwdStatus?)Enum.Parse(typeof(EFwdStatus), fwd.Status);
                if (Enum.IsDefined(typeof(EFwdType), fwd.Type))
                    result.FwdType = (EFwdType?)Enum.Parse(typeof(EFwdType), fwd.Type);
                result.Number = fwd.Number;
                result.RingCount = fwd.RingCount;
                result.IsOn = fwd.IsOn;
            }
            return result;
        }

        /// <summary>
        /// Copies Number and IsOn only; a null input gives null, as in the other mappings here.
        /// </summary>
        public static IFwdAll GetUserFwdAll(UserFwdAll fwd)
        {
            FwdAll result = null;
            if (fwd != null)
            {
                result = new FwdAll();
                result.Number = fwd.Number;
                result.IsOn = fwd.IsOn;
            }
            return result;
        }

        public static IFwdOnBusy GetUserFwdOnBusy(UserFwdOnBusy fwd)
        {
            FwdOnBusy result = null;
            if (fwd != null)
            {
                result = new FwdOnBusy();
                result.Number = fwd.Number;
                result.IsOn = fwd.IsOn;
            }
            return result;
        }

        public static IFwdNoAnswer GetUserFwdNoAnswer(UserFwdNoAnswer fwd)
        {
            FwdNoAnswer result = null;
            if (fwd != null)
            {
                result = new FwdNoAnswer();
                result.Number = fwd.Number;
                result.RingTime = fwd.RingTime;
                result.IsOn = fwd.IsOn;
            }
            return result;
        }

        /// <summary>
        /// Reverse mapping for saving: enums become their names, and a null IsOn is stored as
        /// false, so an unknown on/off state reads back as off.
        /// </summary>
        public static UserFwd SetUserFwd(IFwd fwd)
        {
            UserFwd result = null;
            if (fwd != null)
            {
                result = new UserFwd();
                result.Number = fwd.Number;
                result.RingCount = fwd.RingCount;
                result.Status = fwd.FwdStatus.ToString();
                result.Type = fwd.FwdType.ToString();
                result.IsOn = fwd.IsOn ?? false;
            }
            return result;
        }

        public static UserFwdAll SetUserFwdAll(IFwdAll fwd)
        {
            UserFwdAll result = null;
            if (fwd != null)
            {
                result = new UserFwdAll();
                result.Number = fwd.Number;
                result.IsOn = fwd.IsOn ?? false;
            }
            return result;
        }

        public static UserFwdOnBusy SetUserFwdOnBusy(IFwdOnBusy fwd)
        {
            UserFwdOnBusy result = null;
            if (fwd != null)
            {
                result = new UserFwdOnBusy();
                result.Number = fwd.Number;
                result.IsOn = fwd.IsOn ?? false;
            }
            return result;
        }

        public static UserFwdNoAnswer SetUserFwdNoAnswer(IFwdNoAnswer fwd)
        {
            UserFwdNoAnswer result = null;
            if (fwd != null)
            {
                result = new UserFwdNoAnswer();
                result.Number = fwd.Number;
                result.RingTime = fwd.RingTime;
                result.IsOn = fwd.IsOn ?? false;
            }
            return result;
        }

        /// <summary>
        /// Holds a single ContactTransfer entry labelled Transfer. TransmitAppUser rebuilds it, and
        /// the service supervisor receives it when the client id arrives.
        /// </summary>
        public Group ServicesGroup
        {
            get;
            private set;
        }
        #endregion

        #region IDatabaseController Members

        public event EventHandler<DataEventArgs<AppUser>> OnData;

        /// <summary>
        /// Must run before the client id answer is handled, because
        /// ServiceSupervisorInitHelper_IdArrive passes ServicesGroup to the new supervisor. The
        /// login handler calls it before InitServiceSupervisor.
        /// </summary>
        public void TransmitAppUser()
        {
            var cmd = cFactory.AppCommandFactory.GetTransmitAppUser();
            ServicesGroup = new Group();
            ContactTransfer services = new ContactTransfer()
            {
                Comment = I18N._("Transfer")
            };
            ServicesGroup.AddContact(services);
            cmd.AppUser = appUser;
            cmd.Execute();
        }

        /// <summary>
        /// Asks for the client id asynchronously; the rest of the supervisor setup happens in the
        /// InfoArrive handler.
        /// </summary>
        private void InitServiceSupervisor()
        {
            serviceSupervisorInitHelper = new WaitingForInfo();
            serviceSupervisorInitHelper.InfoArrive += new EventHandler<DataEventArgs<IClientInfo>>(ServiceSupervisorInitHelper_IdArrive);
            var cmd = cFactory.GetClientIdCmd();
            cmd.WaitingForInfo = serviceSupervisorInitHelper;
            cmd.Execute();
        }

        /// <summary>
        /// Empties the pending list and the id map before InitStatesObservation rebuilds both from
        /// AppUser.Contacts, so contacts from a previous login do not remain bound.
        /// </summary>
        private void ResetIdCBRelation()
        {
            lJustAdded.Clear();
            lIdCBRelation.Clear();
        }

        /// <summary>
        /// On each client id, the old supervisor, if any, is unregistered as services observer and
        /// disposed before a new one is built for the new id. Only one supervisor of this object
        /// therefore stays registered.
        /// </summary>
        void ServiceSupervisorInitHelper_IdArrive(object sender, DataEventArgs<IClientInfo> e)
        {
            ObservedObjectId = e.Data.Id;

            if (serviceSupervisor != null)
            {
                var removeServicesObserverCmd = cFactory.GetRemoveServicesObserverCmd();
                removeServicesObserverCmd.Observer = this;
                removeServicesObserverCmd.Execute();
                serviceSupervisor.Dispose();
            }
            serviceSupervisor = new PhoneCTIContactServiceSupervisor(e.Data.Id, cFactory);
            serviceSupervisor.ContactServices(ServicesGroup);
            var addServicesObserverCmd = cFactory.GetAddServicesObserverCmd();
            addServicesObserverCmd.Observer = this;
            addServicesObserverCmd.Execute();
        }

        public IProtocolObjectId ObservedObjectId
        {
            private set;
            get;
        }

        /// <summary>
        /// Unregisters this object from DB record results. Callers do this only when the find queue
        /// is idle, so pending lookups still get their answers.
        /// </summary>
        private void RemoveFindObservation()
        {
            RemoveDBResultsObserverCmd removeDBSubsObserverCmd = cFactory.GetRemoveDBSubsObserverCmd();
            removeDBSubsObserverCmd.DBRecordsObserver = this;
            removeDBSubsObserverCmd.Execute();
        }

        private bool AskPBX(Contact cPhone)
        {
            return AskPBX(cPhone.Number);
        }

        /// <summary>
        /// Called by the queue when it drains. After a negative aggregate result the observer is
        /// removed here, unless a new find has started meanwhile.
        /// </summary>
        private void OnFindCmdResult(object sender, DataEventArgs<ICmdResult> e)
        {
            if (e.Data is ICmdNegativeResult)
                if (!FindCmdQueue.Instance().IsInProgress)
                    RemoveFindObservation();
        }

        /// <summary>
        /// Looks up one number among the exchange's internal numbers. The DB observer is registered
        /// only when the queue is idle, and that Execute result decides whether to proceed; while
        /// the queue is busy, the earlier registration is relied on. The request asks for one
        /// record from index 0, filtered by NUMBER. An empty number starts nothing and returns
        /// false.
        /// </summary>
        private bool AskPBX(string sNumber)
        {
            bool started = false;

            if (!sNumber.IsEmpty())
            {
                AddDBResultsObserverCmd addDBSubsObserverCmd = cFactory.Ctip2ControllerCommandsFactory.GetAddDBSubsObserverCmd();
                addDBSubsObserverCmd.DBRecordsObserver = this;

                if (FindCmdQueue.Instance().IsInProgress.Equals(false) ? addDBSubsObserverCmd.Execute() : true)
                {
                    FilterParam dbInerParam = new FilterParam()
                    {
                        Field = EFilterSubscriber.NUMBER,
                        Mask = sNumber
                    };

                    FindSubCmd findSubCmd = cFactory.Ctip2ControllerCommandsFactory.GetFindSubCmd();
                    findSubCmd.Param = new DBFindParam()
                    {
                        Index = "0",
                        Size = 1,
                        Source = EDBFindSource.INT_NUMBERS,
                        Filter = dbInerParam
                    };

                    FindCmdQueue.Instance().Add(findSubCmd);
                    // DoOnResult is overwritten on each call, because the singleton holds one
                    // callback for all instances.
                    FindCmdQueue.Instance().DoOnResult = OnFindCmdResult;
                    started = true;
                }
            }
            return started;
        }

        /// <summary>
        /// When an id is already in the map, the new contact is appended and CopyFields is called
        /// with the first bound contact and the new one. The first contact for an id creates the
        /// list.
        /// </summary>
        private void AddToIdCBRelation(IProtocolObjectId id, Contact cb)
        {
            if (lIdCBRelation.Keys.Contains(id))
            {
                lIdCBRelation[id].Add(cb);
                objestsModiffer.CopyFields(lIdCBRelation[id][0], cb);
            }
            else
            {
                lIdCBRelation.Add(id, new List<Contact>());
                lIdCBRelation[id].Add(cb);
            }
        }

        /// <summary>
        /// Contacts without IdInPBX are looked up by number, and those that have one are bound at
        /// once. Either way the contact also enters lJustAdded, where a later find result with an
        /// equal Number can rebind it.
        /// </summary>
        private void AddToAdded(Contact contact)
        {
            if (contact != null)
            {
                lJustAdded.Add(contact);
                if (String.IsNullOrEmpty(contact.IdInPBX))
                {
                    AskPBX(contact);
                }
                else
                {
                    AddToIdCBRelation(new ProtocolObjectId(contact.IdInPBX), contact);
                }
            }
        }

        /// <summary>
        /// Rebuilds tracking for every contact, queuing one find request for each contact that has
        /// no id.
        /// </summary>
        private void StartObservation()
        {
            foreach (var c in AppUser.Contacts)
            {
                AddToAdded(c);
            }
        }

        /// <summary>
        /// Untracks each contact of the group without saving anything.
        /// </summary>
        private void AddToRemoved(Group group)
        {
            if (group.Contacts != null && group.Contacts.Count > 0)
            {
                foreach (Contact c in group.Contacts)
                {
                    ProceedRemoval(c);
                }
            }
        }

        /// <summary>
        /// Removes the contact from both tracking structures; an id built from a null IdInPBX fails
        /// the Id check and is skipped. Any exception is rethrown as a plain Exception carrying
        /// only the message with a ProceedRemoval prefix, so the original type and stack trace are
        /// not kept.
        /// </summary>
        private void ProceedRemoval(Contact contact)
        {
            try
            {
                if (lJustAdded.Contains(contact))
                {
                    lJustAdded.Remove(contact);
                }
                IProtocolObjectId id = new ProtocolObjectId(contact.IdInPBX);
                if (id.Id != null)
                {
                    if (lIdCBRelation.Keys.Contains(id))
                    {
                        lIdCBRelation[id].Remove(contact);
                        if (lIdCBRelation[id].Count == 0)
                        {
                            lIdCBRelation.Remove(id);
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("ProceedRemoval: " + e.Message);
            }
        }

        /// <summary>
        /// Returns true without sending anything when IsLampEnabled is false; otherwise it returns
        /// the Execute result. The result handler is attached in both cases.
        /// </summary>
        private bool StartObservation(IProtocolObjectId id)
        {
            bool started = true;
            RegisterLampCmd registerLampCmd = cFactory.Ctip2ControllerCommandsFactory.GetRegisterLampCmd();
            registerLampCmd.OnResult += new EventHandler<DataEventMultiArgs<RegisterLampCmd, ICmdResult>>(DoOnRegisterResult);
            if (IsLampEnabled)
                started = registerLampCmd.Execute();
            return started;
        }

        /// <summary>
        /// A refused lamp registration marks every contact bound to that subscriber as UNKNOWN and
        /// UNAVAILABLE.
        /// </summary>
        void DoOnRegisterResult(object sender, DataEventMultiArgs<RegisterLampCmd, ICmdResult> e)
        {
            if (e.Data2 is ICmdNegativeResult)
            {
                IProtocolObjectId id = new ProtocolObjectId(e.Data1.Param.Id);
                if (lIdCBRelation.ContainsKey(id))
                    objestsModiffer.SetPhoneState(lIdCBRelation[id],
                        ESubscriberState.UNKNOWN, false, EAppState.UNAVAILABLE, String.Empty, null);
            }
        }

        private bool StopObservation(IProtocolObjectId id)
        {
            UnregisterLampCmd unregisterLampCmd = cFactory.Ctip2ControllerCommandsFactory.GetUnregisterLampCmd();
            return unregisterLampCmd.Execute();
        }

        /// <summary>
        /// Order: clear tracking, subscribe to subscriber states, queue lookups for all contacts,
        /// then register the user's own id. The state observer is therefore in place before
        /// registration is sent.
        /// </summary>
        private void InitStatesObservation()
        {
            ResetIdCBRelation();
            AddSubsStateObserverCmd addSubsStateObserverCmd = cFactory.GetAddSubsStateObserverCmd();
            addSubsStateObserverCmd.AltSubsStateObserver = this;
            addSubsStateObserverCmd.Execute();
            StartObservation();

            RegisterCmd registerCmd = cFactory.Ctip2ControllerCommandsFactory.GetCallRegisterCmd();
            if(AppUser != null)
            {
                registerCmd.Param = new RegisterParam {Id = AppUser.Id.ToString() };
                registerCmd.OnRegisterInfoAnswer += new EventHandler<DataEventArgs<IRegisterInfo>>(registerCmd_OnRegisterInfoAnswer);
                registerCmd.Execute();
            }
        }

        /// <summary>
        /// Only ChannelIn is taken from the register reply, and only while AppUser exists.
        /// </summary>
        void registerCmd_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
        {
            if(e.Data!=null && AppUser != null)
            {
                AppUser.ChannelIn = e.Data.ChannelIn;
            }
        }

        /// <summary>
        /// Login handler. It logs out every configured XMPP account, then
        /// ChangeConfigFileLocalization replaces AppUser and queues the database setup for the
        /// server version reply. The rest applies login data to the new AppUser: temporary-password
        /// prompt, licence, recording access, VoIP type, SIP reconnect and language. Values that
        /// fail to parse are reported on the console and skipped.
        /// </summary>
        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
            if (GalroliaSettings.Default.XMPPAccounts != null)
            {
                foreach (var account in GalroliaSettings.Default.XMPPAccounts.Accounts)
                {
                    var logoutXmpp = cFactory.XMPPControllerCommandsFactory.GetXMPPLogoutCmd();
                    logoutXmpp.Param = account;
                    logoutXmpp.Execute();
                }
            }

            string comment = arg.Data.Comment;
            string number = arg.Data.Number;

            // A missing Id becomes 0, which then takes part in the configuration directory hash.
            ChangeConfigFileLocalization(comment, number, arg.Data.Id ?? 0);

            if (arg.Data.PassTmp != null && arg.Data.PassTmp.Value)
            {
                var editPasswordCmd = cFactory.AppCommandFactory.EditPasswordControllerCommandFactory.GetEditPasswordCmd();
                editPasswordCmd.Title = I18N._("Temporary password change");
                editPasswordCmd.TemporaryPassword = true;
                editPasswordCmd.Execute();
            }

            if (arg.Data.Licence != null)
            {
                if (AppUser != null)
                {
                    try
                    {
                        // OnLicenceChange is raised only after the parse succeeds.
                        AppUser.Licence = (ETypeOfLicence)Enum.Parse(typeof(ETypeOfLicence), arg.Data.Licence.Value.ToString());
                        if (OnLicenceChange != null)
                            OnLicenceChange(this, EventArgs.Empty);
                    }
                    catch
                    {
                        Console.WriteLine("'{0}' is not a member of the ETypeOfLicence enumeration.", arg.Data.Licence.Value.ToString());
                    }
                }
            }

            if (arg.Data.RecAccess != null)
            {
                if (AppUser != null)
                {
                    try
                    {
                        AppUser.RecAccess = arg.Data.RecAccess.Value;
                    }
                    catch
                    {
                        Console.WriteLine("'{0}' is not a member of the bool? enumeration.", arg.Data.RecAccess.Value.ToString());
                    }
                }
            }
            // Reset before the check, so a reply without AppType leaves VoIP off; in that case the
            // IsUsingVOIP setting is also turned off.
            AppUser.VoIPAppType = false;
            if (arg.Data.AppType != null)
            {
                if (AppUser != null)
                {
                    if (arg.Data.AppType.Value == EVoIPAppType.VoIP)
                        AppUser.VoIPAppType = true;
                    else
                        AppUser.VoIPAppType = false;
                }
            }
            else
            {
                Properties.GalroliaSettings.Default.IsUsingVOIP = false;
            }

            // SIP reconnects and settings are saved only after the VoIP flags are settled.
            cFactory.SIPFactory.Reconnect();
            Properties.GalroliaSettings.Default.Save();

            if (arg.Data.Language != null)
            {
                if (AppUser != null)
                {
                    try
                    {
                        // A changed language is written to the settings, and the user is told it
                        // applies after restart. An unchanged language does nothing further.
                        AppUser.Language = (ETypeOfLanguage)Enum.Parse(typeof(ETypeOfLanguage), arg.Data.Language.Value.ToString());

                        int value = ((int)AppUser.Language.Value);
                        if (GalroliaSettings.Default.Language != value)
                        {
                            GalroliaSettings.Default.Language = (int)AppUser.Language.Value;
                            GalroliaSettings.Default.Save();

                            InformDialogCmd msg = cFactory.GetInformDialogCmd();
                            msg.Message = I18N._("Global language settings will take effect after apllication restart");
                            msg.Modal = false;
                            msg.Execute();
                        }
                    }
                    catch
                    {
                        Console.WriteLine("'{0}' is not a member of the ETypeOfLanguage enumeration.", arg.Data.Language.Value.ToString());
                    }
                }
            }
        }

        public event EventHandler OnLicenceChange;

        /// <summary>
        /// Rewrites four named setting nodes of an existing settings XML file; a missing file or
        /// node is skipped, and any failure is ignored. The password goes through Base64Encode, and
        /// RememberPassword is written as True or False.
        /// </summary>
        private void SaveLogData(string login, string password, string ip, bool rememberPass, string fileName)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    doc.Load(fileName);
                    XmlNode phoneNumberNode = doc.SelectSingleNode("//setting[@name='PhoneNumber']");
                    XmlNode pinNode = doc.SelectSingleNode("//setting[@name='Pin']");
                    XmlNode ipNode = doc.SelectSingleNode("//setting[@name='IpAddress']");
                    XmlNode rememberPasswordNode = doc.SelectSingleNode("//setting[@name='RememberPassword']");

                    if (phoneNumberNode != null)
                    {
                        phoneNumberNode.InnerText = login;
                    }
                    if (pinNode != null)
                    {
                        pinNode.InnerText = GalroliaSettings.Base64Encode(password);
                    }
                    if (ipNode != null)
                    {
                        ipNode.InnerText = ip;
                    }
                    if (rememberPasswordNode != null)
                    {
                        rememberPasswordNode.InnerText = rememberPass.ToString();
                    }

                    doc.Save(fileName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets AppUser to null and then to a new instance holding only id, comment and number, so
        /// OnData fires twice. The database setup runs in the version command's handler, because
        /// the configuration directory depends on the server type and serial number in that reply.
        /// </summary>
        private void ChangeConfigFileLocalization(string comment, string number, int id)
        {
            GetCtip2VersionCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetGetCtip2VersionCmd();
            AppUser = null;
            AppUser = new AppUser { Id = id, Comment = comment, Number = number };
            
            cmd.Handler = (o, e) =>
            {
                // When element 1 is not a ServerInfo, both parts are empty: user 42 gives the text
                // /,42, and its GetHash result names the directory under App.RootConfigPath.
                ServerInfo serverInfo = e.Data[1] as ServerInfo;

                string endhash = (serverInfo != null ? serverInfo.Type : "") + "/" +
                    (serverInfo != null ? serverInfo.SerialNumber : "") + "," + AppUser.Id;
                string systemPath = App.RootConfigPath + endhash.GetHash() + "\\";
                try
                {
                    if (!System.IO.Directory.Exists(systemPath)) System.IO.Directory.CreateDirectory(systemPath);
                }
                catch { }

                // Must come before OpenDatabase, because the data file paths are built from
                // ConfigFileDirectory on each access.
                GalroliaSettings.Default.SetConfigPath(systemPath);
                CLogger.Configure();
                CLogger.WriteLog(ELogLevel.INFO, String.Format("Successfully logged as: {0} ({2} / PBX: {3}) on {1}",
                    appUser.Comment, GalroliaSettings.Default.IpAddress,
                    appUser.Number, appUser.Id));

                // Writes the login fields into the per-user settings file, then reloads the
                // settings.
                SaveLogData(appUser.Number, GalroliaSettings.Default.Pin, GalroliaSettings.Default.IpAddress, GalroliaSettings.Default.RememberPassword, GalroliaSettings.Default.ConfigFilePath);
                Properties.GalroliaSettings.Default.Load();
                // When the per-user directory differs from the root, CopyAllFiles is called with
                // both paths for the *.config files.
                if (Properties.GalroliaSettings.Default.ConfigFileDirectory != App.RootConfigPath)
                    FileManager.CopyAllFiles(Properties.GalroliaSettings.Default.ConfigFileDirectory, App.RootConfigPath, "*.config");

                // Setup order: load files, send AppUser and build ServicesGroup, request the
                // terminal type, then the client id (which needs ServicesGroup), state tracking,
                // permission and sync requests (which read the markers OpenDatabase left).
                OpenDatabase();
                TransmitAppUser();
                AskForTerminalType();

                InitServiceSupervisor();
                InitStatesObservation();
                InitGetPermissionObserver();
                InitAutoChangeObserver();
            };

            // While any contact save is running the version request waits until the save ends,
            // so this login's database setup still runs.
            while (Serialization<AppUser>.Serializing)
                System.Threading.Thread.Sleep(1);
            cmd.Execute();
        }

        /// <summary>
        /// One-shot: OnTerminalTypeData unregisters the same handler after the first reply.
        /// </summary>
        private void AskForTerminalType()
        {
            Ctip2ControllerCommandsFactory factory = cFactory.Ctip2ControllerCommandsFactory;
            AddTermTypeObserverCmd cmd = factory.GetAddTermTypeObserver();
            cmd.Handler = OnTerminalTypeData;
            cmd.Execute();
        }

        /// <summary>
        /// A reply without a terminal value defaults to Sub. A null reply changes nothing but still
        /// unregisters the handler.
        /// </summary>
        private void OnTerminalTypeData(object sender, DataEventArgs<IResTermType> e)
        {
            if ((e != null) && (e.Data != null))
            {
                if (e.Data.Terminal != null)
                {
                    AppUser.TerminalType = e.Data.Terminal.Value.ToString();
                }
                else
                {
                    AppUser.TerminalType = ETerminalType.Sub.ToString();
                }
            }

            Ctip2ControllerCommandsFactory factory = cFactory.Ctip2ControllerCommandsFactory;
            RemoveTermTypeObserverCmd cmd = factory.GetRemoveTermTypeObserverCmd();
            cmd.Handler = OnTerminalTypeData;
            cmd.Execute();
        }

        /// <summary>
        /// Requests permission for book synchronisation.
        /// </summary>
        private void InitGetPermissionObserver()
        {
            GetPermissionCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetGetPermissionReqCmd();
            cmd.Param.SyncType = ETypeOfSync.Book;
            cmd.Execute();
        }

        /// <summary>
        /// With auto-change enabled, both observers are dropped and recreated, one for the book and
        /// one for call history. Then one sync request each for book and history is sent from the
        /// stored marker. When App.BRUTEFORCE_NUMBER is set, that many requests are sent with no
        /// marker instead: a value of 3 sends three book and three history requests, all from the
        /// start.
        /// </summary>
        private void InitAutoChangeObserver()
        {
            // autochanges
            if (GalroliaSettings.Default.ACenabled)
            {
                if (AutoChangeHistoryObserver != null)
                {
                    AutoChangeHistoryObserver = null;
                }
                if (AutoChangeBookObserver != null)
                {
                    AutoChangeBookObserver = null;
                }
                if (AutoChangeBookObserver == null)
                {
                    AutoChangeBookObserver = cFactory.Ctip2ControllerCommandsFactory.GetAutoChangeReqCmd();
                    AutoChangeBookObserver.Param.SyncType = ETypeOfSync.Book;
                    AutoChangeBookObserver.Execute();
                }
                if (AutoChangeHistoryObserver == null)
                {
                    AutoChangeHistoryObserver = cFactory.Ctip2ControllerCommandsFactory.GetAutoChangeReqCmd();
                    AutoChangeHistoryObserver.Param.SyncType = ETypeOfSync.HistoryCall;
                    AutoChangeHistoryObserver.Execute();
                }
            }

            // get deleted records
            String marker = AppUser.Marker;

            if (App.BRUTEFORCE_NUMBER != null)
            {
                marker = null;
                for (int i = 0; i < App.BRUTEFORCE_NUMBER; i++)
                {
                    SyncReqCmd withoutmarker = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(marker, SyncReq.NUMBER_OF_SYNC_RECORDS);
                    withoutmarker.Param.SyncType = ETypeOfSync.Book;
                    withoutmarker.Execute();
                }
            }
            else
            {
                // Each request asks for SyncReq.NUMBER_OF_SYNC_RECORDS records starting at the
                // marker; a null marker, as after a failed load, starts from the beginning.
                SyncReqCmd withoutmarker = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(marker, SyncReq.NUMBER_OF_SYNC_RECORDS);
                withoutmarker.Param.SyncType = ETypeOfSync.Book;
                withoutmarker.Execute();
            }

            // History uses its own marker with the same rules as the book above.
            String hmarker = AppUser.HistoryMarker;
            if (App.BRUTEFORCE_NUMBER != null)
            {
                hmarker = null;
                for (int i = 0; i < App.BRUTEFORCE_NUMBER; i++)
                {
                    SyncReqCmd hwithoutmarker = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(hmarker, SyncReq.NUMBER_OF_SYNC_RECORDS);
                    hwithoutmarker.Param.SyncType = ETypeOfSync.HistoryCall;
                    hwithoutmarker.Execute();
                }
            }
            else
            {
                SyncReqCmd hwithoutmarker = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(hmarker, SyncReq.NUMBER_OF_SYNC_RECORDS);
                hwithoutmarker.Param.SyncType = ETypeOfSync.HistoryCall;
                hwithoutmarker.Execute();
            }
        }

        /// <summary>
        /// Link-lost handler: arms the four one-shot forwarding pushes for the next services
        /// report, marks every tracked contact as UNKNOWN and UNAVAILABLE, and drops queued
        /// lookups. The id map itself is kept.
        /// </summary>
        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
            canSendFWDstatus = true;
            canSendFWDAllstatus = true;
            canSendFWDNoAnswerstatus = true;
            canSendFWDOnBusystatus = true;
            List<Contact> lAll = new List<Contact>();
            foreach (IProtocolObjectId id in lIdCBRelation.Keys)
            {
                lAll.AddRange(lIdCBRelation[id]);
            }

            objestsModiffer.SetPhoneState(lAll, ESubscriberState.UNKNOWN, false, EAppState.UNAVAILABLE, string.Empty, null);

            // Clear also marks the queue idle, so the next AskPBX registers the DB observer again.
            FindCmdQueue.Instance().Clear();

        }

        /// <summary>
        /// Handles a subscriber state update. Bound contacts are refreshed only while IsLampEnabled
        /// is set. For the user's own id, state, app info, custom state and time are copied, and
        /// the app state goes through the BRB and SetAppState rules below. The settings are saved
        /// on every call.
        /// </summary>
        private void UpdateSubscriber(ISubscriber subscriber)
        {
            if (lIdCBRelation.Keys.Contains(subscriber.Id))
            {
                if (IsLampEnabled)
                {
                    List<Contact> relatedContacts = lIdCBRelation[subscriber.Id];
                    if (relatedContacts != null && relatedContacts.Count > 0)
                    {
                        try
                        {
                            objestsModiffer.UpdateContactButtons(subscriber, relatedContacts);
                        }
                        catch
                        {
                            // After a failed button update, the first bound contact whose IdInPBX
                            // no longer matches is unbound and passed through Add, which binds it
                            // again or looks it up. The loop breaks right after, because the list
                            // it walks has just changed.
                            foreach (var c in relatedContacts)
                            {
                                if (c.IdInPBX != subscriber.Id.Id)
                                {
                                    lIdCBRelation[subscriber.Id].Remove(c);
                                    Add(c, null);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The user's own state follows the exchange only while lamps are enabled.
            if (AppUser.Id.ToString() == subscriber.Id.Id && !string.IsNullOrEmpty(subscriber.State.ToString()))
            {
                if (IsLampEnabled)
                    AppUser.State = subscriber.State.ToString();
            }

            if (AppUser.Id.ToString() == subscriber.Id.Id && subscriber.AppInfo != null)
            {
                AppUser.AppInfo = subscriber.AppInfo;
                GalroliaSettings.Default.AppInfo = subscriber.AppInfo;
            }

            if (AppUser.Id.ToString() == subscriber.Id.Id && subscriber.CustomState != null)
            {
                AppUser.CustomState = subscriber.CustomState;
            }

            if (AppUser.Id.ToString() == subscriber.Id.Id && subscriber.AppInfoTime != null)
            {
                AppUser.AppInfoTime = subscriber.AppInfoTime;
                GalroliaSettings.Default.AppInfoTime = subscriber.AppInfoTime;
            }

            // AppState is nullable, and its ToString is empty without a value, so this branch
            // needs a value. Without one, the last else below sets the local AppState to the empty
            // string.
            if (appUser.Id.ToString() == subscriber.Id.Id && !string.IsNullOrEmpty(subscriber.AppState.ToString()) && subscriber.AppState.HasValue)
            {
                // Leaving BRB with SetStateBRB set sends AVAILABLE to the exchange, using the
                // saved previous info and time and falling back to the incoming info and the
                // current time. PrevAppSet is cleared only while CTIP2 is connected. Without
                // SetStateBRB, the incoming state is taken.
                if (appUser.AppState == EAppState.BRB.ToString() && subscriber.AppState.ToString() != EAppState.BRB.ToString())
                {
                    if (GalroliaSettings.Default.SetStateBRB)
                    {
                        var cmd = cFactory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
                        cmd.Param = new SetStateParam
                        {
                            AppInfo =
                                string.IsNullOrEmpty(GalroliaSettings.Default.PrevAppInfo)
                                    ? !string.IsNullOrEmpty(subscriber.AppInfo) ? subscriber.AppInfo : string.Empty
                                    : GalroliaSettings.Default.PrevAppInfo,
                            AppInfoTime =
                                string.IsNullOrEmpty(GalroliaSettings.Default.PrevAppInfoTime)
                                    ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                    : GalroliaSettings.Default.PrevAppInfoTime,
                            AppState = EAppState.AVAILABLE,
                            Id = appUser.Id.ToString()
                        };
                        if (CTIController.CTIP2Connected)
                        {
                            GalroliaSettings.Default.PrevAppSet = false;
                        }
                        cmd.Execute();
                    }
                    else
                    {
                        appUser.AppState = subscriber.AppState.ToString();
                    }
                }
                else if (subscriber.AppState.ToString() != EAppState.BRB.ToString() && GalroliaSettings.Default.PrevAppSet && (string.IsNullOrEmpty(subscriber.AppInfo) || (!string.IsNullOrEmpty(subscriber.AppInfo) &&
                            subscriber.AppInfo == GalroliaSettings.Default.AppInfo)))
                {
                    // Reached when neither side is BRB, a previous state is still pending, and the
                    // incoming info is empty or equals the saved AppInfo. The same restore is then
                    // sent, with an empty info as fallback.
                    if (GalroliaSettings.Default.SetStateBRB)
                    {
                        var cmd = cFactory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
                        cmd.Param = new SetStateParam
                        {
                            AppInfo =
                                string.IsNullOrEmpty(GalroliaSettings.Default.PrevAppInfo)
                                    ? string.Empty
                                    : GalroliaSettings.Default.PrevAppInfo,
                            AppInfoTime =
                                string.IsNullOrEmpty(GalroliaSettings.Default.PrevAppInfoTime)
                                    ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                    : GalroliaSettings.Default.PrevAppInfoTime,
                            AppState = EAppState.AVAILABLE,
                            Id = appUser.Id.ToString()
                        };
                        if (CTIController.CTIP2Connected)
                        {
                            GalroliaSettings.Default.PrevAppSet = false;
                        }
                        cmd.Execute();
                    }
                }
                else if (subscriber.AppState.Value != EAppState.BRB)
                {
                    // Any other non-BRB update just clears the pending flag while connected.
                    if (CTIController.CTIP2Connected)
                    {
                        GalroliaSettings.Default.PrevAppSet = false;
                    }
                }

                // When neither side is BRB, each service flagged in its OnExit setting is switched
                // off on the exchange.
                if (appUser.AppState != EAppState.BRB.ToString() && subscriber.AppState.ToString() != EAppState.BRB.ToString())
                {
                    if (GalroliaSettings.Default.DNDonExit)
                    {
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.Dnd;
                        setServiceCmd.IsOn = false;
                        setServiceCmd.Execute();
                    }
                    if (GalroliaSettings.Default.FWDonExit)
                    {
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.Fwd;
                        setServiceCmd.IsOn = false;
                        setServiceCmd.Execute();
                    }
                    if(GalroliaSettings.Default.FwdAllOnExit)
                    {
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.FwdAll;
                        setServiceCmd.IsOn = false;
                        setServiceCmd.Execute();
                    }
                    if(GalroliaSettings.Default.FwdOnBusyOnExit)
                    {
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.FwdOnBusy;
                        setServiceCmd.IsOn = false;
                        setServiceCmd.Execute();
                    }
                    if(GalroliaSettings.Default.FwdNoAnswerOnExit)
                    {
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd(); 
                        setServiceCmd.ServiceName = EServices.FwdNoAnswer;
                        setServiceCmd.IsOn = false;
                        setServiceCmd.Execute();
                    }
                }

                // An empty SetAppState, or AVAILABLE in any letter case, lets the exchange state
                // through; any other SetAppState is forced onto the local state. Example:
                // SetAppState "available" becomes AVAILABLE after ToUpper, so the incoming state
                // is copied.
                if (string.IsNullOrEmpty(appUser.SetAppState) ||
                    (!string.IsNullOrEmpty(appUser.SetAppState) && appUser.SetAppState.ToUpper() ==
                     EAppState.AVAILABLE.ToString()))
                {
                    appUser.AppState = subscriber.AppState.ToString();
                }
                else if (!string.IsNullOrEmpty(appUser.SetAppState) && (appUser.AppState != appUser.SetAppState))
                {
                    appUser.AppState = appUser.SetAppState;
                }
            }
            else if (AppUser.Id.ToString() == subscriber.Id.Id)
            {
                appUser.AppState = subscriber.AppState.ToString();
            }
            GalroliaSettings.Default.Save();
        }

        /// <summary>
        /// Binds every pending contact whose Number equals the record's PhoneNumber; pending
        /// contacts with a null Number never match. FindAll returns a new list, so NewMethod can
        /// remove entries from lJustAdded inside the loop. An ArgumentNullException during matching
        /// is ignored.
        /// </summary>
        private void MenageSubscriber(IDBResult dbSub)
        {
            if (dbSub != null)
            {
                try
                {
                    List<Contact> lCbRemoved = new List<Contact>();
                    var lCbAdded = lJustAdded.FindAll(i =>
                    {
                        bool value = false;
                        if (i.Number != null)
                        {
                            value = i.Number.Equals(dbSub.RowBook.PhoneNumber);
                        }
                        return value;
                    });
                    foreach (Contact cb in lCbAdded)
                    {
                        NewMethod(dbSub, cb);
                        if (!lCbRemoved.Contains(cb))
                            lCbRemoved.Add(cb);
                    }
                }
                catch (ArgumentNullException)
                {

                }
            }
        }

        /// <summary>
        /// Stores the exchange id in the contact when it differs, binds the contact in the id map
        /// and takes it out of the pending list.
        /// </summary>
        private Group NewMethod(IDBResult dbSub, Contact cb)
        {
            Group isRemoved = null;
            if (cb.IdInPBX != dbSub.RowBook.Id.Id)
            {
                cb.IdInPBX = dbSub.RowBook.Id.Id;
                isRemoved = null;
            }
            AddToIdCBRelation(dbSub.RowBook.Id, cb);
            lJustAdded.Remove(cb);
            return isRemoved;
        }

        public void DoOnAltSubscriber(object sender, DataEventArgs<ISubscriber> e)
        {
            UpdateSubscriber(e.Data);
        }

        /// <summary>
        /// When no lookup is queued or running, the observer is removed before handling, since this
        /// is then the last awaited record.
        /// </summary>
        public void DoOnIDBRecord(object sender, DataEventArgs<IDBResult> e)
        {
            if (!FindCmdQueue.Instance().IsInProgress)
            {
                RemoveFindObservation();
            }
            MenageSubscriber(e.Data);
        }

        /// <summary>
        /// Adding the same observer twice is ignored.
        /// </summary>
        public void AddObserver(ICBAddAndRemoveObserver observer)
        {
            if (!lCBAddAndRemObservers.Contains(observer))
            {
                lCBAddAndRemObservers.Add(observer);
            }
        }

        public void RemoveObserver(ICBAddAndRemoveObserver observer)
        {
            if (lCBAddAndRemObservers.Contains(observer))
            {
                lCBAddAndRemObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Applies a services report. Plain forwarding is handled only when the PBX type does not
        /// contain NCP, and the all, no-answer and on-busy forwardings only when it does. For each
        /// one, if the user has a stored number and the matching flag is armed, the stored on/off
        /// state is pushed once without showing config. Otherwise the report is adopted. DND is
        /// copied on every report.
        /// </summary>
        public void DoOnServices(object sender, DataEventArgs<IServicesCollection> e)
        {
            if (AppUser != null)
            {
                if (e.Data.Fwd != null && !ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                {
                    if (AppUser.Fwd != null && !AppUser.Fwd.Number.IsEmpty() && canSendFWDstatus)
                    {
                        canSendFWDstatus = false;
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.Fwd;
                        setServiceCmd.IsOn = AppUser.Fwd.IsOn;
                        setServiceCmd.ShowConfig = false;
                        setServiceCmd.Execute();
                    }
                    else
                    {
                        // Adopting replaces the whole UserFwd with the report, number included,
                        // even when forwarding is off.
                        AppUser.Fwd = new UserFwd
                        {
                            RingCount = e.Data.Fwd.RingCount,
                            Number = e.Data.Fwd.Number,
                            IsOn = e.Data.Fwd.OnOff == EOnOff.On,
                            Status = e.Data.Fwd.FwdStatus.ToString(),
                            Type = e.Data.Fwd.FwdType.ToString()
                        };
                    }
                }

                if (e.Data.FwdAll != null && ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                {
                    if (AppUser.FwdAll != null && !AppUser.FwdAll.Number.IsEmpty() && canSendFWDAllstatus)
                    {
                        canSendFWDAllstatus = false;
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.FwdAll;
                        setServiceCmd.IsOn = AppUser.FwdAll.IsOn;
                        setServiceCmd.ShowConfig = false;
                        setServiceCmd.Execute();
                    }
                    else
                    {
                        // Unlike plain forwarding, an off report keeps the previously stored
                        // number. An on report takes the exchange number and clears the
                        // on-inactivity and on-exit settings for this forwarding.
                        string previousNumber = string.Empty;
                        if (AppUser.FwdAll != null && !AppUser.FwdAll.Number.IsEmpty())
                            previousNumber = AppUser.FwdAll.Number;
                        AppUser.FwdAll = new UserFwdAll { IsOn = e.Data.FwdAll.OnOff == EOnOff.On };
                        if (e.Data.FwdAll.OnOff == EOnOff.On)
                        {
                            AppUser.FwdAll.Number = e.Data.FwdAll.Number;
                            if (GalroliaSettings.Default.FwdAllOnInactivity)
                            {
                                GalroliaSettings.Default.FwdAllOnInactivity = false;
                                GalroliaSettings.Default.Save();
                            }
                            if (GalroliaSettings.Default.FwdAllOnExit)
                            {
                                GalroliaSettings.Default.FwdAllOnExit = false;
                                GalroliaSettings.Default.Save();
                            }
                        }
                        else
                        {
                            AppUser.FwdAll.Number = previousNumber;
                        }
                    }
                }

                if (e.Data.FwdNoAnswer != null && ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                {
                    if (AppUser.FwdNoAnswer != null && !AppUser.FwdNoAnswer.Number.IsEmpty() && canSendFWDNoAnswerstatus)
                    {
                        canSendFWDNoAnswerstatus = false;
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.FwdNoAnswer;
                        setServiceCmd.IsOn = AppUser.FwdNoAnswer.IsOn;
                        setServiceCmd.ShowConfig = false;
                        setServiceCmd.Execute();
                    }
                    else
                    {
                        // Same rule as forwarding all, with RingTime taken from the report.
                        string previousNumber = string.Empty;
                        if (AppUser.FwdNoAnswer != null && !AppUser.FwdNoAnswer.Number.IsEmpty())
                            previousNumber = AppUser.FwdNoAnswer.Number;
                        AppUser.FwdNoAnswer = new UserFwdNoAnswer
                        {
                            RingTime = e.Data.FwdNoAnswer.RingTime,
                            IsOn = e.Data.FwdNoAnswer.OnOff == EOnOff.On
                        };
                        if (e.Data.FwdNoAnswer.OnOff == EOnOff.On)
                        {
                            AppUser.FwdNoAnswer.Number = e.Data.FwdNoAnswer.Number;
                            if (GalroliaSettings.Default.FwdNoAnswerOnInactivity)
                            {
                                GalroliaSettings.Default.FwdNoAnswerOnInactivity = false;
                                GalroliaSettings.Default.Save();
                            }
                            if (GalroliaSettings.Default.FwdNoAnswerOnExit)
                            {
                                GalroliaSettings.Default.FwdNoAnswerOnExit = false;
                                GalroliaSettings.Default.Save();
                            }
                        }
                        else
                        {
                            AppUser.FwdNoAnswer.Number = previousNumber;
                        }
                    }
                }

                if (e.Data.FwdOnBusy != null && ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                {
                    if (AppUser.FwdOnBusy != null && !AppUser.FwdOnBusy.Number.IsEmpty() && canSendFWDOnBusystatus)
                    {
                        canSendFWDOnBusystatus = false;
                        var setServiceCmd = cFactory.AppCommandFactory.GetSetServiceCmd();
                        setServiceCmd.ServiceName = EServices.FwdOnBusy;
                        setServiceCmd.IsOn = AppUser.FwdOnBusy.IsOn;
                        setServiceCmd.ShowConfig = false;
                        setServiceCmd.Execute();
                    }
                    else
                    {
                        // Same rule as forwarding all, using the on-busy settings.
                        string previousNumber = string.Empty;
                        if (AppUser.FwdOnBusy != null && !AppUser.FwdOnBusy.Number.IsEmpty())
                            previousNumber = AppUser.FwdOnBusy.Number;
                        AppUser.FwdOnBusy = new UserFwdOnBusy { IsOn = e.Data.FwdOnBusy.OnOff == EOnOff.On };
                        if (e.Data.FwdOnBusy.OnOff == EOnOff.On)
                        {
                            AppUser.FwdOnBusy.Number = e.Data.FwdOnBusy.Number;
                            if (GalroliaSettings.Default.FwdOnBusyOnInactivity)
                            {
                                GalroliaSettings.Default.FwdOnBusyOnInactivity = false;
                                GalroliaSettings.Default.Save();
                            }
                            if (GalroliaSettings.Default.FwdOnBusyOnExit)
                            {
                                GalroliaSettings.Default.FwdOnBusyOnExit = false;
                                GalroliaSettings.Default.Save();
                            }
                        }
                        else
                        {
                            AppUser.FwdOnBusy.Number = previousNumber;
                        }
                    }
                }

                if (e.Data.Dnd != null)
                {
                    AppUser.Dnd = e.Data.Dnd.OnOff == EOnOff.On;
                }
            }
        }

        #endregion

        /// <summary>
        /// Process-wide queue that runs find requests one at a time. Add starts the first request
        /// when idle, each result starts the next, and when the list runs out the queue goes idle
        /// and raises DoOnResult. Example: Add A while idle runs A; Add B while A runs queues B;
        /// A's result runs B; B's result finds nothing left and reports.
        /// </summary>
        private class FindCmdQueue
        {
            /// <summary>
            /// Single callback, replaced by each AskPBX call.
            /// </summary>
            public EventHandler<DataEventArgs<ICmdResult>> DoOnResult;
            public static FindCmdQueue Instance()
            {
                return instance;
            }

            public void Add(FindSubCmd cmd)
            {
                lCmd.Add(cmd);
                if (!isInProgress)
                {
                    Execute();
                }
            }

            /// <summary>
            /// Drops waiting requests and marks the queue idle; the stored result is left as it is.
            /// </summary>
            internal void Clear()
            {
                isInProgress = false;
                if (lCmd != null)
                {
                    lCmd.Clear();
                }
            }

            private bool isInProgress = false;
            private List<FindSubCmd> lCmd = new List<FindSubCmd>();
            /// <summary>
            /// Starts positive and takes each negative request result, so one refused lookup makes
            /// the report negative.
            /// </summary>
            private ICmdResult result = new CmdPositiveResult();
            public bool IsInProgress
            {
                get
                {
                    return isInProgress;
                }
            }

            /// <summary>
            /// Instances come only from the static field below.
            /// </summary>
            protected FindCmdQueue()
            {
            }

            private static readonly FindCmdQueue instance = new FindCmdQueue();

            /// <summary>
            /// The request is taken out of the list before it runs, and its OnResult drives the
            /// next step.
            /// </summary>
            private void Execute()
            {
                if (lCmd.Count > 0)
                {
                    isInProgress = true;
                    FindSubCmd cmd = lCmd.First();
                    lCmd.Remove(cmd);
                    cmd.OnResult += DoOnFindSubResult;
                    cmd.Execute();
                }
                else
                {
                    isInProgress = false;
                    if (DoOnResult != null)
                    {
                        DoOnResult(this, new DataEventArgs<ICmdResult>(result));
                    }
                }
            }

            /// <summary>
            /// Records a negative result, then moves on to the next request or to the final report.
            /// </summary>
            private void DoOnFindSubResult(object sender, DataEventMultiArgs<
                IFindSubCmd, ICmdResult> e)
            {
                if (e.Data2 is ICmdNegativeResult)
                {
                    result = e.Data2;
                }
                Execute();
            }
        }
    }
}
