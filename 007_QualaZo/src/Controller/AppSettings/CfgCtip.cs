/*
 * Maps one flat set of XML attributes in the application's configuration file onto typed
 * properties, so the rest of the program reads and writes its settings through a single
 * ConfigurationSection object. Each property pairs a ConfigurationProperty attribute with a getter
 * and setter that both go through the base class indexer under the same key string. The .NET
 * configuration system converts the attribute text to the declared type when the section loads,
 * and back to text when it is saved. No property declares a default value, options or validator,
 * so whatever the type conversion accepts is passed through unchanged.
 */
using System.Configuration;

namespace QualaZo.Controller.AppSettings
{
    /// <summary>
    /// The configuration system creates this section itself when its section name is read, which
    /// relies on the implicit public parameterless constructor; if a constructor with parameters is
    /// added, a parameterless one must be kept beside it. Setters only change the in-memory
    /// element, and nothing here writes the file, so a change lasts only if the owning
    /// Configuration object is saved.
    /// </summary>
    public class CfgCtip : ConfigurationSection
    {
        #region API POLA

        /// <summary>
        /// The string in the attribute is the XML attribute name in the file, not the C# property
        /// name, and the indexer looks the value up by that same string, so the two must always
        /// change together. Renaming only the C# property is harmless. Renaming the key leaves
        /// existing files with an attribute the section no longer declares, which the configuration
        /// system rejects when it loads the section.
        /// </summary>
        [ConfigurationProperty("number")]
        public string PhoneNumber
        {
            get { return (string)base["number"]; }
            // Writing goes through the base indexer, which throws ConfigurationErrorsException
            // when the section is read-only, as it is when obtained through
            // ConfigurationManager.GetSection. Writes need the section taken from a Configuration
            // opened for editing, which is then saved.
            set { base["number"] = value; }
        }

        /// <summary>
        /// The value is held and returned as the raw attribute text; this class neither transforms
        /// nor checks it.
        /// </summary>
        [ConfigurationProperty("pin")]
        public string Pin
        {
            get { return (string)base["pin"]; }
            set { base["pin"] = value; }
        }

        /// <summary>
        /// The address is kept as a string, so nothing parses or validates it when the section
        /// loads; a malformed value only shows up where a caller parses it.
        /// </summary>
        [ConfigurationProperty("address")]
        public string IpAddress
        {
            get { return (string)base["address"]; }
            set { base["address"] = value; }
        }

        /// <summary>
        /// The getter casts whatever the indexer holds to AppHotKeySettings. How that value is
        /// turned into and out of file text is left to the configuration system and that type, not
        /// to this class.
        /// </summary>
        [ConfigurationProperty("AppHotKey")]
        public Properties.AppHotKeySettings AppHotKey
        {
            get { return (Properties.AppHotKeySettings)base["AppHotKey"]; }
            set { base["AppHotKey"] = value; }
        }

        [ConfigurationProperty("Language")]
        public int Language
        {
            // The getter unboxes to int. For value-type properties without a declared default, the
            // configuration system supplies the type's default, so a missing attribute reads as 0
            // rather than failing the cast; in the same way, a missing bool reads as false.
            get { return (int)base["Language"]; }
            set { base["Language"] = value; }
        }

        /// <summary>
        /// The keys mix casing, here "brbtimer" beside "SetStateBRB". XML attribute names are
        /// case-sensitive, so a file that writes BRBTimer="5" would not match this key.
        /// </summary>
        [ConfigurationProperty("brbtimer")]
        public int BRBTimer
        {
            get { return (int)base["brbtimer"]; }
            set { base["brbtimer"] = value; }
        }

        /// <summary>
        /// SetStateBRB, SetStateBRBText and SetStateBRBTime are separate attributes. The section
        /// does not tie them together, so any combination of them can be stored.
        /// </summary>
        [ConfigurationProperty("SetStateBRB")]
        public bool SetStateBRB
        {
            get { return (bool)base["SetStateBRB"]; }
            set { base["SetStateBRB"] = value; }
        }

        [ConfigurationProperty("SetStateBRBText")]
        public string SetStateBRBText
        {
            get { return (string)base["SetStateBRBText"]; }
            set { base["SetStateBRBText"] = value; }
        }

        [ConfigurationProperty("SetStateBRBTime")]
        public bool SetStateBRBTime
        {
            get { return (bool)base["SetStateBRBTime"]; }
            set { base["SetStateBRBTime"] = value; }
        }

        /// <summary>
        /// The port is parsed as an int when the section loads, so non-numeric text fails there. No
        /// range is declared, so a value such as 70000 or -1 loads without complaint.
        /// </summary>
        [ConfigurationProperty("webport")]
        public int WebPort
        {
            get { return (int)base["webport"]; }
            set { base["webport"] = value; }
        }

        /// <summary>
        /// The enum is written to the file by member name and parsed back by name when the section
        /// loads. A name that is not in the enum fails the load, so renaming an enum member breaks
        /// files that still hold the old name.
        /// </summary>
        [ConfigurationProperty("DoubleClickingAction")]
        public View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DoubleClickAction DoubleClickingAction
        {
            get { return (View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DoubleClickAction)base["DoubleClickingAction"]; }
            set { base["DoubleClickingAction"] = value; }
        }

        /// <summary>
        /// Converted the same way as DoubleClickingAction, but with its own enum type, so the two
        /// attributes accept different sets of names.
        /// </summary>
        [ConfigurationProperty("TrayClickingAction")]
        public View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.TrayClickAction TrayClickingAction
        {
            get { return (View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.TrayClickAction)base["TrayClickingAction"]; }
            set { base["TrayClickingAction"] = value; }
        }

        /// <summary>
        /// The inactivity times are plain ints with no unit, range or validator attached here; 0
        /// and negative numbers load as they are.
        /// </summary>
        [ConfigurationProperty("DndInactivityTime")]
        public int DndInactivityTime
        {
            get { return (int)base["DndInactivityTime"]; }
            set { base["DndInactivityTime"] = value; }
        }

        /// <summary>
        /// The forwarding settings come in parallel sets, each under its own keys: Fwd, FwdAll,
        /// FwdOnBusy and FwdNoAnswer. When one block is copied to make another, every key string
        /// must be changed as well as the property names, or two properties would point at one
        /// attribute.
        /// </summary>
        [ConfigurationProperty("FwdInactivityTime")]
        public int FwdInactivityTime
        {
            get { return (int)base["FwdInactivityTime"]; }
            set { base["FwdInactivityTime"] = value; }
        }

        /// <summary>
        /// FwdOnOff belongs with FwdInactivityTime and FwdOnExit, while FwdOnInactivity for the
        /// same set is declared further down beside the Dnd flags. Declaration order has no effect
        /// on how the attributes are read.
        /// </summary>
        [ConfigurationProperty("FwdOnOff")]
        public bool FwdOnOff
        {
            get { return (bool)base["FwdOnOff"]; }
            set { base["FwdOnOff"] = value; }
        }

        [ConfigurationProperty("FwdOnExit")]
        public bool FwdOnExit
        {
            get { return (bool)base["FwdOnExit"]; }
            set { base["FwdOnExit"] = value; }
        }

        [ConfigurationProperty("FwdAllInactivityTime")]
        public int FwdAllInactivityTime
        {
            get { return (int)base["FwdAllInactivityTime"]; }
            set { base["FwdAllInactivityTime"] = value; }
        }

        [ConfigurationProperty("FwdAllOnExit")]
        public bool FwdAllOnExit
        {
            get { return (bool)base["FwdAllOnExit"]; }
            set { base["FwdAllOnExit"] = value; }
        }

        [ConfigurationProperty("FwdAllOnOff")]
        public bool FwdAllOnOff
        {
            get { return (bool)base["FwdAllOnOff"]; }
            set { base["FwdAllOnOff"] = value; }
        }

        /// <summary>
        /// This flag, FwdAllOnOff and FwdAllOnExit are independent bools; nothing in the section
        /// stops several of them being true at once.
        /// </summary>
        [ConfigurationProperty("FwdAllOnInactivity")]
        public bool FwdAllOnInactivity
        {
            get { return (bool)base["FwdAllOnInactivity"]; }
            set { base["FwdAllOnInactivity"] = value; }
        }

        [ConfigurationProperty("FwdOnBusyInactivityTime")]
        public int FwdOnBusyInactivityTime
        {
            get { return (int)base["FwdOnBusyInactivityTime"]; }
            set { base["FwdOnBusyInactivityTime"] = value; }
        }

        [ConfigurationProperty("FwdOnBusyOnExit")]
        public bool FwdOnBusyOnExit
        {
            get { return (bool)base["FwdOnBusyOnExit"]; }
            set { base["FwdOnBusyOnExit"] = value; }
        }

        [ConfigurationProperty("FwdOnBusyOnOff")]
        public bool FwdOnBusyOnOff
        {
            get { return (bool)base["FwdOnBusyOnOff"]; }
            set { base["FwdOnBusyOnOff"] = value; }
        }

        [ConfigurationProperty("FwdOnBusyOnInactivity")]
        public bool FwdOnBusyOnInactivity
        {
            get { return (bool)base["FwdOnBusyOnInactivity"]; }
            set { base["FwdOnBusyOnInactivity"] = value; }
        }

        [ConfigurationProperty("FwdNoAnswerInactivityTime")]
        public int FwdNoAnswerInactivityTime
        {
            get { return (int)base["FwdNoAnswerInactivityTime"]; }
            set { base["FwdNoAnswerInactivityTime"] = value; }
        }

        [ConfigurationProperty("FwdNoAnswerOnExit")]
        public bool FwdNoAnswerOnExit
        {
            get { return (bool)base["FwdNoAnswerOnExit"]; }
            set { base["FwdNoAnswerOnExit"] = value; }
        }

        [ConfigurationProperty("FwdNoAnswerOnOff")]
        public bool FwdNoAnswerOnOff
        {
            get { return (bool)base["FwdNoAnswerOnOff"]; }
            set { base["FwdNoAnswerOnOff"] = value; }
        }

        [ConfigurationProperty("FwdNoAnswerOnInactivity")]
        public bool FwdNoAnswerOnInactivity
        {
            get { return (bool)base["FwdNoAnswerOnInactivity"]; }
            set { base["FwdNoAnswerOnInactivity"] = value; }
        }

        /// <summary>
        /// Only the no-answer set has a ring time. Like the other times here it is an int with no
        /// declared range.
        /// </summary>
        [ConfigurationProperty("FwdNoAnswerRingTime")]
        public int FwdNoAnswerRingTime
        {
            get { return (int)base["FwdNoAnswerRingTime"]; }
            set { base["FwdNoAnswerRingTime"] = value; }
        }

        /// <summary>
        /// DndOnExit and DndOnInactivity pair with DndInactivityTime above, in the same shape as
        /// the forwarding sets.
        /// </summary>
        [ConfigurationProperty("DndOnExit")]
        public bool DndOnExit
        {
            get { return (bool)base["DndOnExit"]; }
            set { base["DndOnExit"] = value; }
        }

        [ConfigurationProperty("DndOnInactivity")]
        public bool DndOnInactivity
        {
            get { return (bool)base["DndOnInactivity"]; }
            set { base["DndOnInactivity"] = value; }
        }

        [ConfigurationProperty("FwdOnInactivity")]
        public bool FwdOnInactivity
        {
            get { return (bool)base["FwdOnInactivity"]; }
            set { base["FwdOnInactivity"] = value; }
        }

        [ConfigurationProperty("DoNotShowFwdSetup")]
        public bool DoNotShowFwdSetup
        {
            get { return (bool)base["DoNotShowFwdSetup"]; }
            set { base["DoNotShowFwdSetup"] = value; }
        }

        [ConfigurationProperty("AutoPhone")]
        public bool AutoPhone
        {
            get { return (bool)base["AutoPhone"]; }
            set { base["AutoPhone"] = value; }
        }

        [ConfigurationProperty("HideTransferAlerting")]
        public bool HideTransferAlerting
        {
            get { return (bool)base["HideTransferAlerting"]; }
            set { base["HideTransferAlerting"] = value; }
        }

        [ConfigurationProperty("HideTransferDone")]
        public bool HideTransferDone
        {
            get { return (bool)base["HideTransferDone"]; }
            set { base["HideTransferDone"] = value; }
        }

        /// <summary>
        /// As with every key, the key string is used exactly as spelled; changing its spelling
        /// changes which attribute in the file is read.
        /// </summary>
        [ConfigurationProperty("UseDBClickInContacts")]
        public bool UseDBClickInContacts
        {
            get { return (bool)base["UseDBClickInContacts"]; }
            set { base["UseDBClickInContacts"] = value; }
        }

        [ConfigurationProperty("ClearFilters")]
        public bool ClearFilters
        {
            get { return (bool)base["ClearFilters"]; }
            set { base["ClearFilters"] = value; }
        }

        [ConfigurationProperty("RememberPassword")]
        public bool RememberPassword
        {
            get { return (bool)base["RememberPassword"]; }
            set { base["RememberPassword"] = value; }
        }

        [ConfigurationProperty("ShowNumbers")]
        public bool ShowNumbers
        {
            get { return (bool)base["ShowNumbers"]; }
            set { base["ShowNumbers"] = value; }
        }

        [ConfigurationProperty("ShowLines")]
        public bool ShowLines
        {
            get { return (bool)base["ShowLines"]; }
            set { base["ShowLines"] = value; }
        }

        [ConfigurationProperty("BusyStatePhone")]
        public bool BusyStatePhone
        {
            get { return (bool)base["BusyStatePhone"]; }
            set { base["BusyStatePhone"] = value; }
        }

        [ConfigurationProperty("ShowInfo")]
        public bool ShowInfo
        {
            get { return (bool)base["ShowInfo"]; }
            set { base["ShowInfo"] = value; }
        }

        /// <summary>
        /// The icon choice is stored as a plain int rather than an enum, so any integer loads;
        /// mapping the number to an icon set is left to whoever reads it.
        /// </summary>
        [ConfigurationProperty("ApllicationIcons")]
        public int ApllicationIcons
        {
            get { return (int)base["ApllicationIcons"]; }
            set { base["ApllicationIcons"] = value; }
        }

        /// <summary>
        /// The state is also a plain int, so the file text must be a whole number. A name such as
        /// "Busy" fails to parse when the section loads.
        /// </summary>
        [ConfigurationProperty("SetState")]
        public int SetState
        {
            get { return (int)base["SetState"]; }
            set { base["SetState"] = value; }
        }

        [ConfigurationProperty("HandleXMPPInBrowsers")]
        public bool HandleXMPPInBrowsers
        {
            get { return (bool)base["HandleXMPPInBrowsers"]; }
            set { base["HandleXMPPInBrowsers"] = value; }
        }

        [ConfigurationProperty("HandleCallToInBrowsers")]
        public bool HandleCallToInBrowsers
        {
            get { return (bool)base["HandleCallToInBrowsers"]; }
            set { base["HandleCallToInBrowsers"] = value; }
        }

        [ConfigurationProperty("ShowSplashScreenOnStartup")]
        public bool ShowSplashScreenOnStartup
        {
            get { return (bool)base["ShowSplashScreenOnStartup"]; }
            set { base["ShowSplashScreenOnStartup"] = value; }
        }

        [ConfigurationProperty("WatchClipboard")]
        public bool WatchClipboard
        {
            get { return (bool)base["WatchClipboard"]; }
            set { base["WatchClipboard"] = value; }
        }

        [ConfigurationProperty("ClearGroupFilters")]
        public bool ClearGroupFilters
        {
            get { return (bool)base["ClearGroupFilters"]; }
            set { base["ClearGroupFilters"] = value; }
        }

        [ConfigurationProperty("HideTransferAlertingInQueue")]
        public bool HideTransferAlertingInQueue
        {
            get { return (bool)base["HideTransferAlertingInQueue"]; }
            set { base["HideTransferAlertingInQueue"] = value; }
        }

        [ConfigurationProperty("ShowActivityDate")]
        public bool ShowActivityDate
        {
            get { return (bool)base["ShowActivityDate"]; }
            set { base["ShowActivityDate"] = value; }
        }

        [ConfigurationProperty("ShowActivityTime")]
        public bool ShowActivityTime
        {
            get { return (bool)base["ShowActivityTime"]; }
            set { base["ShowActivityTime"] = value; }
        }

        [ConfigurationProperty("UseAutostart")]
        public bool UseAutostart
        {
            get { return (bool)base["UseAutostart"]; }
            set { base["UseAutostart"] = value; }
        }

        [ConfigurationProperty("TouchMode")]
        public bool TouchMode
        {
            get { return (bool)base["TouchMode"]; }
            set { base["TouchMode"] = value; }
        }

        [ConfigurationProperty("DisplayCallWindow")]
        public bool DisplayCallWindow
        {
            get { return (bool)base["DisplayCallWindow"]; }
            set { base["DisplayCallWindow"] = value; }
        }

        [ConfigurationProperty("StartVideoCall")]
        public bool StartVideoCall
        {
            get { return (bool)base["StartVideoCall"]; }
            set { base["StartVideoCall"] = value; }
        }

        [ConfigurationProperty("ShowIncomingVideo")]
        public bool ShowIncomingVideo
        {
            get { return (bool)base["ShowIncomingVideo"]; }
            set { base["ShowIncomingVideo"] = value; }
        }

        [ConfigurationProperty("ShowOutgoingVideo")]
        public bool ShowOutgoingVideo
        {
            get { return (bool)base["ShowOutgoingVideo"]; }
            set { base["ShowOutgoingVideo"] = value; }
        }

        [ConfigurationProperty("HideCallWnd")]
        public bool HideCallWnd
        {
            get { return (bool)base["HideCallWnd"]; }
            set { base["HideCallWnd"] = value; }
        }

        /// <summary>
        /// An int with no declared range, like the other times; it is stored separately from
        /// HideCallWnd, which decides whether hiding happens at all.
        /// </summary>
        [ConfigurationProperty("CallWndShowingTime")]
        public int CallWndShowingTime
        {
            get { return (int)base["CallWndShowingTime"]; }
            set { base["CallWndShowingTime"] = value; }
        }

        /// <summary>
        /// The configuration system parses this double with the invariant culture, so the file uses
        /// a dot as the decimal separator, for example 0.75, whatever the user's locale.
        /// </summary>
        [ConfigurationProperty("PlaybackVolumeLevel")]
        public double PlaybackVolumeLevel
        {
            get { return (double)base["PlaybackVolumeLevel"]; }
            set { base["PlaybackVolumeLevel"] = value; }
        }

        /// <summary>
        /// The general sound flag and the three Use...SoundNotification flags below are separate
        /// attributes; this class does not make the specific flags depend on the general one.
        /// </summary>
        [ConfigurationProperty("IsSoundNotfifycationEnabled")]
        public bool IsSoundNotfifycationEnabled
        {
            get { return (bool)base["IsSoundNotfifycationEnabled"]; }
            set { base["IsSoundNotfifycationEnabled"] = value; }
        }

        [ConfigurationProperty("UseNewMsgSoundNotification")]
        public bool UseNewMsgSoundNotification
        {
            get { return (bool)base["UseNewMsgSoundNotification"]; }
            set { base["UseNewMsgSoundNotification"] = value; }
        }

        [ConfigurationProperty("UseFirstMsgSoundNotification")]
        public bool UseFirstMsgSoundNotification
        {
            get { return (bool)base["UseFirstMsgSoundNotification"]; }
            set { base["UseFirstMsgSoundNotification"] = value; }
        }

        [ConfigurationProperty("UseRingtoneSoundNotification")]
        public bool UseRingtoneSoundNotification
        {
            get { return (bool)base["UseRingtoneSoundNotification"]; }
            set { base["UseRingtoneSoundNotification"] = value; }
        }

        [ConfigurationProperty("ShowBroken")]
        public bool ShowBroken
        {
            get { return (bool)base["ShowBroken"]; }
            set { base["ShowBroken"] = value; }
        }

        [ConfigurationProperty("KeepInTray")]
        public bool KeepInTray
        {
            get { return (bool)base["KeepInTray"]; }
            set { base["KeepInTray"] = value; }
        }

        [ConfigurationProperty("KeepOnTop")]
        public bool KeepOnTop
        {
            get { return (bool)base["KeepOnTop"]; }
            set { base["KeepOnTop"] = value; }
        }

        /// <summary>
        /// The SMS validity and notification times are plain ints; nothing here fixes their units
        /// or limits.
        /// </summary>
        [ConfigurationProperty("SmsValidity")]
        public int SmsValidity
        {
            get { return (int)base["SmsValidity"]; }
            set { base["SmsValidity"] = value; }
        }

        [ConfigurationProperty("SmsNotificationTime")]
        public int SmsNotificationTime
        {
            get { return (int)base["SmsNotificationTime"]; }
            set { base["SmsNotificationTime"] = value; }
        }

        [ConfigurationProperty("Dictionary")]
        public string Dictionary
        {
            get { return (string)base["Dictionary"]; }
            set { base["Dictionary"] = value; }
        }

        [ConfigurationProperty("IsSpellCheckEnabled")]
        public bool IsSpellCheckEnabled
        {
            get { return (bool)base["IsSpellCheckEnabled"]; }
            set { base["IsSpellCheckEnabled"] = value; }
        }

        /// <summary>
        /// The audio devices are stored as free-form strings. The section does not check that a
        /// named device exists, so a device that has been removed still loads as a name.
        /// </summary>
        [ConfigurationProperty("AudioInDevice")]
        public string AudioInDevice
        {
            get { return (string)base["AudioInDevice"]; }
            set { base["AudioInDevice"] = value; }
        }

        [ConfigurationProperty("AudioOutDevice")]
        public string AudioOutDevice
        {
            get { return (string)base["AudioOutDevice"]; }
            set { base["AudioOutDevice"] = value; }
        }

        [ConfigurationProperty("RingAudioOutDevice")]
        public string RingAudioOutDevice
        {
            get { return (string)base["RingAudioOutDevice"]; }
            set { base["RingAudioOutDevice"] = value; }
        }

        /// <summary>
        /// The value is unboxed as ushort, so the file must hold a whole number from 0 to 65535;
        /// for example, 70000 fails conversion when the section loads.
        /// </summary>
        [ConfigurationProperty("JabraHIDDevice")]
        public ushort JabraHIDDevice
        {
            get { return (ushort)base["JabraHIDDevice"]; }
            set { base["JabraHIDDevice"] = value; }
        }

        [ConfigurationProperty("VOIPPassword")]
        public string VOIPPassword
        {
            get { return (string)base["VOIPPassword"]; }
            set { base["VOIPPassword"] = value; }
        }

        [ConfigurationProperty("VOIPServerIP")]
        public string VOIPServerIP
        {
            get { return (string)base["VOIPServerIP"]; }
            set { base["VOIPServerIP"] = value; }
        }

        /// <summary>
        /// Unlike WebPort, this port is a string, so it is not parsed at load. Text such as "abc"
        /// loads and only fails where a caller converts it to a number.
        /// </summary>
        [ConfigurationProperty("VOIPServerPort")]
        public string VOIPServerPort
        {
            get { return (string)base["VOIPServerPort"]; }
            set { base["VOIPServerPort"] = value; }
        }

        [ConfigurationProperty("UseAlternativeVoIPAddress")]
        public bool UseAlternativeVoIPAddress
        {
            get { return (bool)base["UseAlternativeVoIPAddress"]; }
            set { base["UseAlternativeVoIPAddress"] = value; }
        }

        [ConfigurationProperty("IsUsingVOIP")]
        public bool IsUsingVOIP
        {
            get { return (bool)base["IsUsingVOIP"]; }
            set { base["IsUsingVOIP"] = value; }
        }

        [ConfigurationProperty("VOIPLogin")]
        public string VOIPLogin
        {
            get { return (string)base["VOIPLogin"]; }
            set { base["VOIPLogin"] = value; }
        }

        [ConfigurationProperty("BellType")]
        public int BellType
        {
            get { return (int)base["BellType"]; }
            set { base["BellType"] = value; }
        }

        [ConfigurationProperty("GroupHistory")]
        public bool GroupHistory
        {
            get { return (bool)base["GroupHistory"]; }
            set { base["GroupHistory"] = value; }
        }

        /// <summary>
        /// Unlike the other Show* settings, which are bools, this one is an int and can hold more
        /// than two states. A file value of "true" fails to parse as an int when the section loads.
        /// </summary>
        [ConfigurationProperty("ShowComments")]
        public int ShowComments
        {
            get { return (int)base["ShowComments"]; }
            set { base["ShowComments"] = value; }
        }
        #endregion
    }
}
