/*
 * Keeps the application's per-user settings as typed properties over a store keyed by setting
 * name, and every caller reaches them through the one instance returned by Default. Most
 * properties read by casting the stored object to their type and write by putting the value back
 * under the same key. When no value has been stored, the string in the DefaultSettingValue
 * attribute is converted to the property type. A few properties do more: the info-text setters
 * turn escaped control sequences into real characters, Pin wraps its value in a marked Base64
 * form, ConnIpAddressString rebuilds itself from the VoIP settings on each read, and several audio
 * and video setters also pass the value to SIPhone.SIPhone.
 */
using System.Configuration;
using System;
using System.Text;
using System.Text.RegularExpressions;
using SIPhone;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System.Windows;

namespace QualaZo.Properties
{
	/// <summary>
	/// Every key string passed to the indexer matches its property's name. The attribute-based
	/// settings machinery registers each setting under the property name, so renaming a property
	/// without its key string (or the key without the property) stops the getter and setter from
	/// finding the entry.
	/// </summary>
	public class GalroliaSettings : global::QualaZo.Properties.GalroliaSettingsBase
	{
        /// <summary>
        /// Shared instance behind Default. It stays null until Default is first read.
        /// </summary>
        static GalroliaSettings _default;

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PrevAppInfoTime
        {
            get
            {
                // The default is an empty string, so this returns "" rather than null until
                // something is assigned.
                return ((String)(this["PrevAppInfoTime"]));
            }
            set
            {
                this["PrevAppInfoTime"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PrevAppInfo
        {
            get
            {
                // Returns the text exactly as stored, with the real control characters that the
                // setter put in.
                return ((string)(this["PrevAppInfo"]));
            }
            set
            {
                // Null and empty values are stored unchanged because Replace cannot be called on
                // null. Otherwise the two-character sequences backslash-r, backslash-n and
                // backslash-t become carriage return, newline and tab. For example, the typed text
                // a\nb becomes "a", a newline, then "b". None of the replacements produces a
                // backslash, so the three calls cannot affect one another and their order does not
                // matter.
                if (string.IsNullOrEmpty(value))
                    this["PrevAppInfo"] = value;
                else
                    this["PrevAppInfo"] = value.Replace(@"\r", "\r").Replace(@"\n", "\n").Replace(@"\t", "\t");
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AppInfoTime
        {
            get
            {
                return ((String)(this["AppInfoTime"]));
            }
            set
            {
                this["AppInfoTime"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AppInfo
        {
            get
            {
                return ((string)(this["AppInfo"]));
            }
            set
            {
                // Uses the same unescaping as PrevAppInfo, so both info texts are kept with real
                // line breaks and tabs and can be shown without further processing.
                if (string.IsNullOrEmpty(value))
                    this["AppInfo"] = value;
                else
                    this["AppInfo"] = value.Replace(@"\r", "\r").Replace(@"\n", "\n").Replace(@"\t", "\t");
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrevAppSet
        {
            get
            {
                // The bool cast is an unboxing cast, so the stored object must be a boxed bool.
                // The "False" default is converted to one before the first read.
                return ((bool)(this["PrevAppSet"]));
            }
            set
            {
                this["PrevAppSet"] = value;
            }
        }



   

        /// <summary>
        /// LastContactPublicSetting and LastGroupPublicSetting store this enum by member name and
        /// default to "Private". The member names must stay in step with any text already saved in
        /// the user settings, or those saved values will no longer match a member.
        /// </summary>
        public enum PrivateSetting 
        { 
            Private,
            Public,
            Internal 
        };
        

        /// <summary>
        /// The constructor has no access modifier, so it is private. Code outside the class can
        /// reach the settings only through Default.
        /// </summary>
        GalroliaSettings()
        {
            
        }

        /// <summary>
        /// Lazy creation. The first read builds the instance and later reads return that same
        /// object, so a value written through one reference is seen by every other caller.
        /// </summary>
        public static GalroliaSettings Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new GalroliaSettings();
                }
                return _default;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PhoneNumber
        {
            get
            {
                // Plain stored text. Nothing here checks the format of the number.
                return ((String)(this["PhoneNumber"]));
            }
            set
            {
                this["PhoneNumber"] = value;
            }
        }

        /// <summary>
        /// Converts the text to UTF-8 bytes, Base64-encodes them and wraps the result in a leading
        /// "+=" and a trailing "=+". The markers let IsBase64String tell an encoded value from
        /// plain text. For example, "1234" gives the bytes 31 32 33 34 hex, which encode to
        /// "MTIzNA==", so the method returns "+=MTIzNA===+". An empty string gives "+==+". A null
        /// argument makes GetBytes throw.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return "+=" + System.Convert.ToBase64String(plainTextBytes) + "=+";
        }

        /// <summary>
        /// Removes every "+=" and then every "=+" before decoding. Tracing "+=MTIzNA===+": the
        /// first Replace leaves "MTIzNA===+", and the second finds the "=+" at the end and leaves
        /// "MTIzNA==", which decodes back to "1234". Convert.FromBase64String throws a
        /// FormatException if what remains is not valid Base64, which is why Pin only calls this
        /// after IsBase64String has passed.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData.Replace("+=", "").Replace("=+", ""));
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Accepts only marked values. After trimming and removing both markers, the rest must have
        /// a length divisible by 4 and consist of letters, digits, '+' and '/' followed by at most
        /// three '='. The trimmed text must also contain both "+=" and "=+". Plain "1234" passes
        /// the length and character checks but fails the marker test. "+==+" strips to "", which
        /// has length 0 and matches the pattern, so it passes. A null argument throws at Trim.
        /// </summary>
        public static bool IsBase64String(string s)
        {
            s = s.Trim();
            return (s.Replace("+=", "").Replace("=+", "").Length % 4 == 0) && Regex.IsMatch(s.Replace("+=", "").Replace("=+", ""), @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None) && s.Contains("=+") && s.Contains("+=");
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Pin
        {
            get
            {
                // The stored value is decoded only when it carries the markers. An unmarked value,
                // such as the empty default, is returned exactly as stored.
                string retPin = ((String)(this["Pin"]));
                if (IsBase64String(retPin))
                {
                   retPin = Base64Decode(retPin);
                }

                return retPin;
            }
            set
            {
                string savedValue = ((String)(value));
                // The value must not be null, because IsBase64String trims it. Plain text is
                // wrapped, so "1234" is stored as "+=MTIzNA===+". A value that already passes
                // IsBase64String is stored unchanged, so assigning the stored form back does not
                // wrap it twice. An empty string is stored as "+==+" and reads back as "".
                if (!IsBase64String(value))
                {
                    savedValue = Base64Encode(value);
                }

                this["Pin"] = savedValue;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string IpAddress
        {
            get
            {
                // The address as the user entered it. ConnIpAddressString falls back to it when
                // the alternative VoIP server is not in use.
                return ((String)(this["IpAddress"]));
            }
            set
            {
                this["IpAddress"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ConnIpAddressString
        {
            get
            {
                // The stored value is cleared and rebuilt on every read, so anything assigned
                // through the setter is replaced the next time this is read, and each read also
                // writes through the indexer. When IsUsingVOIP is false, the empty string set here
                // is the result.
                this["ConnIpAddressString"] = string.Empty;

                if (IsUsingVOIP)
                {
                    // The alternative server is used only when UseAlternativeVoIPAddress is on and
                    // VOIPServerIP is not empty. The port is added after a ':' only when it is not
                    // empty: server "srv" with port "5060" gives "srv:5060", and with port ""
                    // gives "srv". In every other VoIP case IpAddress is appended exactly as
                    // stored.
                    if (UseAlternativeVoIPAddress && !string.IsNullOrEmpty(VOIPServerIP))
                    {
                        // The indexer returns object, so += concatenates the stored object with
                        // the string and stores the resulting string. The empty string written
                        // above is the starting point.
                        this["ConnIpAddressString"] += VOIPServerIP;
                        if (!string.IsNullOrEmpty(VOIPServerPort))
                            this["ConnIpAddressString"] += ":" + VOIPServerPort;
                    }
                    else
                        this["ConnIpAddressString"] += IpAddress;
                }
                return ((String)(this["ConnIpAddressString"]));
            }
            set
            {
                // Whatever is stored here lasts only until the next read of the getter, which
                // overwrites it.
                this["ConnIpAddressString"] = value;
            }
        }
        
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ApplicationVersion
        {
            get
            {
                // Plain stored text. Nothing in this class fills it in.
                return ((String)(this["ApplicationVersion"]));
            }
            set
            {
                this["ApplicationVersion"] = value;
            }
        }
        
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public Boolean AutoPhone
        {
            get
            {
                // A boxed Boolean. The "True" default applies until a value is saved.
                return ((Boolean)(this["AutoPhone"]));
            }
            set
            {
                this["AutoPhone"] = value;
            }
        }
        
        /// <summary>
        /// This setting has only a getter, so its value comes from the stored settings or the 10000
        /// default. Several settings below (AutoDial, the timeouts, the transfer flags, AppType,
        /// UseLocalComment and others) are read-only in the same way. The uint cast unboxes, so the
        /// stored object must be a uint.
        /// </summary>
        [global::System.Configuration.SettingsDescription("timeout poganiajacy obsluge polaczen")]
        [UserScopedSetting]
        [DefaultSettingValue("10000")]
        public uint TimeOut
        {
            get
            {
                return ((uint)(this["TimeOut"]));
            }
        }
        
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AutoDial
        {
            get
            {
                return ((bool)(this["AutoDial"]));
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ProtocolTimeOutOn
        {
            get
            {
                return ((bool)(this["ProtocolTimeOutOn"]));
            }
        }

        [global::System.Configuration.SettingsDescription("czy pokazywac usuwać przekazane na alerting (T) czy dopiero natychmiast po transferz(F)")]
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool HideTransferAlerting
        {
            get
            {
                return ((bool)(this["HideTransferAlerting"]));
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [global::System.Configuration.SettingsDescription("jawnym po zaparkowaniu aplikacja ma odlozyc sluchawke(bo w centrali sie nie da)")]
        [UserScopedSetting]
        public bool PutHandsetDownAfterPark
        {
            get
            {
                return ((bool)(this["PutHandsetDownAfterPark"]));
            }
        }


        /// <summary>
        /// Read-only like TimeOut, defaulting to 5000. The unit is not stated here.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("5000")]
        [UserScopedSetting]
        [global::System.Configuration.SettingsDescription("wyłączenie przycisku transfer w connect, gdy nie zrealizowano akcji")]
        public uint TransferTimeout
        {
            get
            {
                return ((uint)(this["TransferTimeout"]));
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        [global::System.Configuration.SettingsDescription("okno kolejki polaczen: nadpisywanie drogi zaholdowanej przez wywolanie (powiazanie nie wprost jednej operacji transferu)")]
        public bool RouteAleringOverHolded
        {
            get
            {
                return ((bool)(this["RouteAleringOverHolded"]));
            }
        }

        /// <summary>
        /// This is a read-write flag, unlike the read-only settings around it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseDBClickInContacts
        {
            get
            {
                return ((bool)(this["UseDBClickInContacts"]));
            }
            set
            {
                this["UseDBClickInContacts"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [global::System.Configuration.SettingsDescription("czy aplikacja ma dzwonic dzwonkiem (wave'owym) i sygnalizowac piknieciem nowe polaczenia gdy romowa")]
        [UserScopedSetting]
        public bool GenerateSoftRing
        {
            get
            {
                return ((bool)(this["GenerateSoftRing"]));
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool HideTransferDone
        {
            get
            {
                return ((bool)(this["HideTransferDone"]));
            }
        }
        
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseAutostart
        {
            get
            {
                return ((bool)(this["UseAutostart"]));
            }
            set
            {
                this["UseAutostart"] = value;
            }
        }
        
        /// <summary>
        /// Read-only uint that defaults to 5000. ReconnectTimeout, CommandTimeout and
        /// KeepAliveTimeout are independent values; nothing relates one to another.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("5000")]
        [global::System.Configuration.SettingsDescription("timeout ponownej proby polaczenia")]
        [UserScopedSetting]
        public uint ReconnectTimeout
        {
            get
            {
                return ((uint)(this["ReconnectTimeout"]));
            }
        }

        [global::System.Configuration.DefaultSettingValue("5000")]
        [UserScopedSetting]
        [global::System.Configuration.SettingsDescription("czas oczekiwania na odpowiedz na polecenie")]
        public uint CommandTimeout
        {
            get
            {
                return ((uint)(this["CommandTimeout"]));
            }
        }
        
        [global::System.Configuration.SettingsDescription("oczekiwanie na ramke utrzymaniową")]
        [UserScopedSetting]
        [DefaultSettingValue("15000")]
        public uint KeepAliveTimeout
        {
            get
            {
                return ((uint)(this["KeepAliveTimeout"]));
            }
        }

        /// <summary>
        /// Settable, unlike HideTransferAlerting above, which shares the same default but has only
        /// a getter.
        /// </summary>
        [global::System.Configuration.SettingsDescription("nie pokazuj polaczen przekazywany w kolejce polaczen przychodzacych")]
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool HideTransferAlertingInQueue
        {
            get
            {
                return ((bool)(this["HideTransferAlertingInQueue"]));
            }
            set
            {
                this["HideTransferAlertingInQueue"] = value;
            }
        }

        /// <summary>
        /// Read-only uint. Its default of 1 cannot be changed through this class.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        [global::System.Configuration.SettingsDescription("Liczba dni do przechowywania w historii")]
        public uint DBHistoryBorderDayPeriod
        {
            get
            {
                return ((uint)(this["DBHistoryBorderDayPeriod"]));
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [global::System.Configuration.SettingsDescription("czy na kontakcie wyswietlać też datę ostatniej rozmowy, czy czylko do 24h do tylu")]
        [UserScopedSetting]
        public bool ShowActivityDate
        {
            get
            {
                return ((bool)(this["ShowActivityDate"]));
            }
            set
            {
                this["ShowActivityDate"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        [global::System.Configuration.SettingsDescription("czy pokazywac czas ostatniej rozmowy")]
        public bool ShowActivityTime
        {
            get
            {
                return ((bool)(this["ShowActivityTime"]));
            }
            set
            {
                this["ShowActivityTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [global::System.Configuration.SettingsDescription("Uruchamiać aplikacje w trybie dotykowym")]
        [UserScopedSetting]
        public bool TouchMode
        {
            get
            {
                return ((bool)(this["TouchMode"]));
            }
            set
            {
                this["TouchMode"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [global::System.Configuration.SettingsDescription("Informacja o pierwszym uruchomieniu aplikacji")]
        [UserScopedSetting]
        public bool FirstStart
        {
            get
            {
                return ((bool)(this["FirstStart"]));
            }
            set
            {
                this["FirstStart"] = value;
            }
        }

        /// <summary>
        /// A double that defaults to 50. The setter accepts any number without clamping it to a
        /// range.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public double PlaybackVolumeLevel
        {
            get
            {
                return ((double)(this["PlaybackVolumeLevel"]));
            }
            set
            {
                this["PlaybackVolumeLevel"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool ShowContactAvatar
        {
            get
            {
                return ((bool)(this["ShowContactAvatar"]));
            }
            set
            {
                this["ShowContactAvatar"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool MouseVisible
        {
            get
            {
                return ((bool)(this["MouseVisible"]));
            }
            set
            {
                this["MouseVisible"] = value;
            }
        }

        /// <summary>
        /// Read-only string that defaults to "PhoneCTI". It can only change through the stored
        /// settings.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("PhoneCTI")]
        public string AppType
        {
            get
            {
                return ((String)(this["AppType"]));
            }
        }

        /// <summary>
        /// This setting has no default attribute, so the stored entry can be null. In that case the
        /// getter returns a new AppHotKeySettings without storing it, and changes made to that
        /// object are kept only if it is assigned back through the setter.
        /// </summary>
        [UserScopedSetting]
        public AppHotKeySettings AppHotKey
        {
            get
            {
                return ((this["AppHotKey"] == null) ? new AppHotKeySettings() : (AppHotKeySettings)(this["AppHotKey"]));
            }
            set
            {
                this["AppHotKey"] = value;
            }
        }

        /// <summary>
        /// Window geometry is stored as doubles that default to -1000. The B window, the call
        /// window, the small call window, the browser and the lines window use the same default, so
        /// code reading any of them sees -1000 until a real value is saved.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowPosX
        {
            get
            {
                return ((double)(this["WindowPosX"]));
            }
            set
            {
                this["WindowPosX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowPosY
        {
            get
            {
                return ((double)(this["WindowPosY"]));
            }
            set
            {
                this["WindowPosY"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowSizeX
        {
            get
            {
                return ((double)(this["WindowSizeX"]));
            }
            set
            {
                this["WindowSizeX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowSizeY
        {
            get
            {
                return ((double)(this["WindowSizeY"]));
            }
            set
            {
                this["WindowSizeY"] = value;
            }
        }

        /// <summary>
        /// An int that defaults to -1. The setter stores any value without checking that it names
        /// an existing tab; ActionTab below behaves the same way.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("-1")]
        [UserScopedSetting]
        public int FilterTab
        {
            get
            {
                return ((int)(this["FilterTab"]));
            }
            set
            {
                this["FilterTab"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1")]
        [UserScopedSetting]
        public int ActionTab
        {
            get
            {
                return ((int)(this["ActionTab"]));
            }
            set
            {
                this["ActionTab"] = value;
            }
        }

        /// <summary>
        /// The exit, off and inactivity flags for DND and for each forwarding mode (FWD, FwdAll,
        /// FwdOnBusy, FwdNoAnswer) are stored independently. Nothing here stops several of them
        /// being set at once.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool DNDonExit
        {
            get
            {
                return ((bool)(this["DNDonExit"]));
            }
            set
            {
                this["DNDonExit"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FWDonExit
        {
            get
            {
                return ((bool)(this["FWDonExit"]));
            }
            set
            {
                this["FWDonExit"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FWDonoff
        {
            get
            {
                return ((bool)(this["FWDonoff"]));
            }
            set
            {
                this["FWDonoff"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool DNDturnOnAfterInactivity
        {
            get
            {
                return ((bool)(this["DNDturnOnAfterInactivity"]));
            }
            set
            {
                this["DNDturnOnAfterInactivity"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FWDturnOnAfterInactivity
        {
            get
            {
                return ((bool)(this["FWDturnOnAfterInactivity"]));
            }
            set
            {
                this["FWDturnOnAfterInactivity"] = value;
            }
        }

        /// <summary>
        /// The inactivity times for DND and the forwarding modes default to 1 and accept any int,
        /// including zero or negative values. Nothing in this class checks their range.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("1")]
        [UserScopedSetting]
        public int DNDinactivityTime
        {
            get
            {
                return ((int)(this["DNDinactivityTime"]));
            }
            set
            {
                this["DNDinactivityTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("1")]
        [UserScopedSetting]
        public int FWDinactivityTime
        {
            get
            {
                return ((int)(this["FWDinactivityTime"]));
            }
            set
            {
                this["FWDinactivityTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FWDonInactivity
        {
            get
            {
                return ((bool)(this["FWDonInactivity"]));
            }
            set
            {
                this["FWDonInactivity"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("1")]
        [UserScopedSetting]
        public int FwdAllInactivityTime
        {
            get
            {
                return ((int)(this["FwdAllInactivityTime"]));
            }
            set
            {
                this["FwdAllInactivityTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdAllOnExit
        {
            get
            {
                return ((bool)(this["FwdAllOnExit"]));
            }
            set
            {
                this["FwdAllOnExit"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdAllOnOff
        {
            get
            {
                return ((bool)(this["FwdAllOnOff"]));
            }
            set
            {
                this["FwdAllOnOff"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdAllOnInactivity
        {
            get
            {
                return ((bool)(this["FwdAllOnInactivity"]));
            }
            set
            {
                this["FwdAllOnInactivity"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("1")]
        [UserScopedSetting]
        public int FwdOnBusyInactivityTime
        {
            get
            {
                return ((int)(this["FwdOnBusyInactivityTime"]));
            }
            set
            {
                this["FwdOnBusyInactivityTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdOnBusyOnExit
        {
            get
            {
                return ((bool)(this["FwdOnBusyOnExit"]));
            }
            set
            {
                this["FwdOnBusyOnExit"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdOnBusyOnOff
        {
            get
            {
                return ((bool)(this["FwdOnBusyOnOff"]));
            }
            set
            {
                this["FwdOnBusyOnOff"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdOnBusyOnInactivity
        {
            get
            {
                return ((bool)(this["FwdOnBusyOnInactivity"]));
            }
            set
            {
                this["FwdOnBusyOnInactivity"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("1")]
        [UserScopedSetting]
        public int FwdNoAnswerInactivityTime
        {
            get
            {
                return ((int)(this["FwdNoAnswerInactivityTime"]));
            }
            set
            {
                this["FwdNoAnswerInactivityTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdNoAnswerOnExit
        {
            get
            {
                return ((bool)(this["FwdNoAnswerOnExit"]));
            }
            set
            {
                this["FwdNoAnswerOnExit"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdNoAnswerOnOff
        {
            get
            {
                return ((bool)(this["FwdNoAnswerOnOff"]));
            }
            set
            {
                this["FwdNoAnswerOnOff"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool FwdNoAnswerOnInactivity
        {
            get
            {
                return ((bool)(this["FwdNoAnswerOnInactivity"]));
            }
            set
            {
                this["FwdNoAnswerOnInactivity"] = value;
            }
        }

        /// <summary>
        /// Defaults to 0, unlike the inactivity times, which default to 1. Any int is stored.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("0")]
        [UserScopedSetting]
        public int FwdNoAnswerRingTime
        {
            get
            {
                return ((int)(this["FwdNoAnswerRingTime"]));
            }
            set
            {
                this["FwdNoAnswerRingTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool DNDonInactivity
        {
            get
            {
                return ((bool)(this["DNDonInactivity"]));
            }
            set
            {
                this["DNDonInactivity"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool DisplayCallWindow
        {
            get
            {
                return ((bool)(this["DisplayCallWindow"]));
            }
            set
            {
                this["DisplayCallWindow"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool StartVideoCall
        {
            get
            {
                return ((bool)(this["StartVideoCall"]));
            }
            set
            {
                // The stored value is written before the SIPhone update, so it is kept even if
                // that update fails. If assigning SIPhone.SIPhone.StartVideoCall throws, the catch
                // sets it to true instead, and an exception from that second assignment leaves the
                // setter.
                this["StartVideoCall"] = value;
                try
                {
                    SIPhone.SIPhone.StartVideoCall = value;
                }
                catch
                {
                    SIPhone.SIPhone.StartVideoCall = true;
                }
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool ShowIncomingVideo
        {
            get
            {
                return ((bool)(this["ShowIncomingVideo"]));
            }
            set
            {
                // Follows the same pattern as StartVideoCall: the value is stored first, then
                // passed to SIPhone, with true written to SIPhone if the first assignment throws.
                this["ShowIncomingVideo"] = value;
                try
                {
                    SIPhone.SIPhone.ShowIncomingVideo = value;
                }
                catch
                {
                    SIPhone.SIPhone.ShowIncomingVideo = true;
                }
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowOutgoingVideo
        {
            get
            {
                return ((bool)(this["ShowOutgoingVideo"]));
            }
            set
            {
                // Follows the same store-then-push pattern for outgoing video, with the same
                // fallback to true on the SIPhone side only.
                this["ShowOutgoingVideo"] = value;
                try
                {
                    SIPhone.SIPhone.ShowOutgoingVideo = value;
                }
                catch
                {
                    SIPhone.SIPhone.ShowOutgoingVideo = true;
                }
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool ACenabled
        {
            get
            {
                return ((bool)(this["ACenabled"]));
            }
            set
            {
                this["ACenabled"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool DoNotShowFwdSetup
        {
            get
            {
                return ((bool)(this["DoNotShowFwdSetup"]));
            }
            set
            {
                this["DoNotShowFwdSetup"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowBSizeX
        {
            get
            {
                return ((double)(this["WindowBSizeX"]));
            }
            set
            {
                this["WindowBSizeX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowBSizeY
        {
            get
            {
                return ((double)(this["WindowBSizeY"]));
            }
            set
            {
                this["WindowBSizeY"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowBPosX
        {
            get
            {
                return ((double)(this["WindowBPosX"]));
            }
            set
            {
                this["WindowBPosX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double WindowBPosY
        {
            get
            {
                return ((double)(this["WindowBPosY"]));
            }
            set
            {
                this["WindowBPosY"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool ShowBroken
        {
            get
            {
                return ((bool)(this["ShowBroken"]));
            }
            set
            {
                this["ShowBroken"] = value;
            }
        }

        /// <summary>
        /// An int that defaults to 35 and is stored without a range check. SmsNotificationTime
        /// below defaults to -1.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("35")]
        public int SmsValidity
        {
            get
            {
                return ((int)(this["SmsValidity"]));
            }
            set
            {
                this["SmsValidity"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1")]
        [UserScopedSetting]
        public int SmsNotificationTime
        {
            get
            {
                return ((int)(this["SmsNotificationTime"]));
            }
            set
            {
                this["SmsNotificationTime"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool InBook
        {
            get
            {
                return ((bool)(this["InBook"]));
            }
            set
            {
                this["InBook"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool KeepInTray
        {
            get
            {
                return ((bool)(this["KeepInTray"]));
            }
            set
            {
                this["KeepInTray"] = value;
            }
        }

        /// <summary>
        /// An int filter selector that defaults to 2. Any int is accepted.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("2")]
        [UserScopedSetting]
        public int GroupsFilter
        {
            get
            {
                return ((int)(this["GroupsFilter"]));
            }
            set
            {
                this["GroupsFilter"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("")]
        [UserScopedSetting]
        public string BuildDate
        {
            get
            {
                return ((String)(this["BuildDate"]));
            }
            set
            {
                this["BuildDate"] = value;
            }
        }

        /// <summary>
        /// An int that defaults to 5. SetStateBRB, SetStateBRBTime and SetStateBRBText are stored
        /// beside it as separate values.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("5")]
        [UserScopedSetting]
        public int BRBTimer
        {
            get
            {
                return ((int)(this["BRBTimer"]));
            }
            set
            {
                this["BRBTimer"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool SetStateBRB
        {
            get
            {
                return ((bool)(this["SetStateBRB"]));
            }
            set
            {
                this["SetStateBRB"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool SetStateBRBTime
        {
            get
            {
                return ((bool)(this["SetStateBRBTime"]));
            }
            set
            {
                this["SetStateBRBTime"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("")]
        [UserScopedSetting]
        public string SetStateBRBText
        {
            get
            {
                return ((String)(this["SetStateBRBText"]));
            }
            set
            {
                this["SetStateBRBText"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool UseEnterToSend
        {
            get
            {
                return ((bool)(this["UseEnterToSend"]));
            }
            set
            {
                this["UseEnterToSend"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool KeepOnTop
        {
            get
            {
                return ((bool)(this["KeepOnTop"]));
            }
            set
            {
                this["KeepOnTop"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double CallWindowSizeX
        {
            get
            {
                return ((double)(this["CallWindowSizeX"]));
            }
            set
            {
                this["CallWindowSizeX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double CallWindowSizeY
        {
            get
            {
                return ((double)(this["CallWindowSizeY"]));
            }
            set
            {
                this["CallWindowSizeY"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double CallWindowPosX
        {
            get
            {
                return ((double)(this["CallWindowPosX"]));
            }
            set
            {
                this["CallWindowPosX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double CallWindowPosY
        {
            get
            {
                return ((double)(this["CallWindowPosY"]));
            }
            set
            {
                this["CallWindowPosY"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool ClearFilters
        {
            get
            {
                return ((bool)(this["ClearFilters"]));
            }
            set
            {
                this["ClearFilters"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool ClearGroupFilters
        {
            get
            {
                return ((bool)(this["ClearGroupFilters"]));
            }
            set
            {
                this["ClearGroupFilters"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("")]
        [UserScopedSetting]
        public string SetupFilePath
        {
            get
            {
                return ((String)(this["SetupFilePath"]));
            }
            set
            {
                this["SetupFilePath"] = value;
            }
        }

        /// <summary>
        /// GridLength is a WPF struct. The "100" default is converted to a pixel length of 100, and
        /// the getter unboxes the stored struct.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("100")]
        [UserScopedSetting]
        public GridLength CallWindowSplitterLocation
        {
            get
            {
                return ((GridLength)(this["CallWindowSplitterLocation"]));
            }
            set
            {
                this["CallWindowSplitterLocation"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("False")]
        [UserScopedSetting]
        public bool HideCallWnd
        {
            get
            {
                return ((bool)(this["HideCallWnd"]));
            }
            set
            {
                this["HideCallWnd"] = value;
            }
        }

        /// <summary>
        /// An int that defaults to 5 and is stored without a check. It sits beside HideCallWnd,
        /// which defaults to False.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("5")]
        [UserScopedSetting]
        public int CallWndShowingTime
        {
            get
            {
                return ((int)(this["CallWndShowingTime"]));
            }
            set
            {
                this["CallWndShowingTime"] = value;
            }
        }

        /// <summary>
        /// The enum is stored by member name. The "ShowCallWnd" default must name a member of
        /// DoubleClickAction for the conversion to succeed.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("ShowCallWnd")]
        [UserScopedSetting]
        public DoubleClickAction DoubleClickingAction
        {
            get
            {
                return ((DoubleClickAction)(this["DoubleClickingAction"]));
            }
            set
            {
                this["DoubleClickingAction"] = value;
            }
        }

        /// <summary>
        /// Stored by member name in the same way, with "ShowBoth" as the default member of
        /// TrayClickAction.
        /// </summary>
        [global::System.Configuration.DefaultSettingValue("ShowBoth")]
        [UserScopedSetting]
        public TrayClickAction TrayClickingAction
        {
            get
            {
                return ((TrayClickAction)(this["TrayClickingAction"]));
            }
            set
            {
                this["TrayClickingAction"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public Double SmallCallWndPosX
        {
            get
            {
                return ((Double)(this["SmallCallWndPosX"]));
            }
            set
            {
                this["SmallCallWndPosX"] = value;
            }
        }

        [global::System.Configuration.DefaultSettingValue("-1000")]
        [UserScopedSetting]
        public double SmallCallWndPosY
        {
            get
            {
                return ((double)(this["SmallCallWndPosY"]));
            }
            set
            {
                this["SmallCallWndPosY"] = value;
            }
        }

        /// <summary>
        /// An int that defaults to 80. The setter does not check that the value is a valid port
        /// number.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("80")]
        public int WebPort
        {
            get
            {
                return ((int)(this["WebPort"]));
            }
            set
            {
                this["WebPort"] = value;
            }
        

    }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool RememberPassword
        {
            get
            {
                // A boxed bool that defaults to True.
                return ((bool)(this["RememberPassword"]));
            }
            set
            {
                this["RememberPassword"] = value;
            }
        }


        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public double BrowserPosX
        {
            get
            {
                return ((double)(this["BrowserPosX"]));
            }
            set
            {
                this["BrowserPosX"] = value;
            }
        }


        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public double BrowserPosY
        {
            get
            {
                return ((double)(this["BrowserPosY"]));
            }
            set
            {
                this["BrowserPosY"] = value;
            }
        }

        /// <summary>
        /// The sound flags (general, ringtone, new message, first message) are stored as separate
        /// bools that all default to True. Nothing here links one to another.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsSoundNotfifycationEnabled
        {
            get
            {
                return ((bool)(this["IsSoundNotfifycationEnabled"]));
            }
            set
            {
                this["IsSoundNotfifycationEnabled"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool WatchClipboard
        {
            get
            {
                return ((bool)(this["WatchClipboard"]));
            }
            set
            {
                this["WatchClipboard"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool UseLocalComment
        {
            get
            {
                return ((bool)(this["UseLocalComment"]));
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseRingtoneSoundNotification
        {
            get
            {
                return ((bool)(this["UseRingtoneSoundNotification"]));
            }
            set
            {
                this["UseRingtoneSoundNotification"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseNewMsgSoundNotification
        {
            get
            {
                return ((bool)(this["UseNewMsgSoundNotification"]));
            }
            set
            {
                this["UseNewMsgSoundNotification"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseFirstMsgSoundNotification
        {
            get
            {
                return ((bool)(this["UseFirstMsgSoundNotification"]));
            }
            set
            {
                this["UseFirstMsgSoundNotification"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowNumbers
        {
            get
            {
                return ((bool)(this["ShowNumbers"]));
            }
            set
            {
                this["ShowNumbers"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowSplashScreenOnStartup
        {
            get
            {
                return ((bool)(this["ShowSplashScreenOnStartup"]));
            }
            set
            {
                this["ShowSplashScreenOnStartup"] = value;
            }
        }

        /// <summary>
        /// A file name kept as text, defaulting to "pl-PL.dic". SpellCheckEnabled below is stored
        /// separately.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("pl-PL.dic")]
        public string Dictionary
        {
            get
            {
                return ((string)(this["Dictionary"]));
            }
            set
            {
                this["Dictionary"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SpellCheckEnabled
        {
            get
            {
                return ((bool)(this["SpellCheckEnabled"]));
            }
            set
            {
                this["SpellCheckEnabled"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public XMPPAccounts XMPPAccounts
        {
            get
            {
                // The stored object must be an XMPPAccounts for the cast to succeed.
                return ((XMPPAccounts)(this["XMPPAccounts"]));
            }
            set
            {
                this["XMPPAccounts"] = value;
            }
        }

        /// <summary>
        /// A number kept as a string with a default of "500". The setter accepts any text, so code
        /// that uses it as a count has to parse it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("500")]
        public string PhoneCTIhistoryMaxRowCount
        {
            get
            {
                return ((string)(this["PhoneCTIhistoryMaxRowCount"]));
            }
            set
            {
                this["PhoneCTIhistoryMaxRowCount"] = value;
            }
        }

        /// <summary>
        /// An int that defaults to -1. CheckLanguage below has the same default and is stored
        /// separately.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("-1")]
        public int Language
        {
            get
            {
                return ((int)(this["Language"]));
            }
            set
            {
                this["Language"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("-1")]
        public int CheckLanguage
        {
            get
            {
                return ((int)(this["CheckLanguage"]));
            }
            set
            {
                this["CheckLanguage"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowLines
        {
            get
            {
                return ((bool)(this["ShowLines"]));
            }
            set
            {
                this["ShowLines"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool BusyStatePhone
        {
            get
            {
                return ((bool)(this["BusyStatePhone"]));
            }
            set
            {
                this["BusyStatePhone"] = value;
            }
        }

        /// <summary>
        /// The lines window position and size use the same -1000 default as the other windows.
        /// LinesOnTop and ShowLines are stored beside them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public double LinesPosX
        {
            get
            {
                return ((double)(this["LinesPosX"]));
            }
            set
            {
                this["LinesPosX"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public double LinesPosY
        {
            get
            {
                return ((double)(this["LinesPosY"]));
            }
            set
            {
                this["LinesPosY"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public double LinesSizeX
        {
            get
            {
                return ((double)(this["LinesSizeX"]));
            }
            set
            {
                this["LinesSizeX"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public double LinesSizeY
        {
            get
            {
                return ((double)(this["LinesSizeY"]));
            }
            set
            {
                this["LinesSizeY"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LinesOnTop
        {
            get
            {
                return ((bool)(this["LinesOnTop"]));
            }
            set
            {
                this["LinesOnTop"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool HandlingXMPPInBrowsers
        {
            get
            {
                return ((bool)(this["HandlingXMPPInBrowsers"]));
            }
            set
            {
                this["HandlingXMPPInBrowsers"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool HandlingCallToTel
        {
            get
            {
                return ((bool)(this["HandlingCallToTel"]));
            }
            set
            {
                this["HandlingCallToTel"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsPeldavexStyle
        {
            get
            {
                return ((bool)(this["IsPeldavexStyle"]));
            }
            set
            {
                this["IsPeldavexStyle"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowInfo
        {
            get
            {
                return ((bool)(this["ShowInfo"]));
            }
            set
            {
                this["ShowInfo"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int ApllicationIcons
        {
            get
            {
                return ((int)(this["ApllicationIcons"]));
            }
            set
            {
                this["ApllicationIcons"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SetState
        {
            get
            {
                return ((int)(this["SetState"]));
            }
            set
            {
                this["SetState"] = value;
            }
        }

        /// <summary>
        /// Stored as an int rather than a double, but with the same -1000 default as the window
        /// sizes.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("-1000")]
        public int MessageColumnWidth
        {
            get
            {
                return ((int)(this["MessageColumnWidth"]));
            }
            set
            {
                this["MessageColumnWidth"] = value;
            }
        }

        
        /// <summary>
        /// Defaults to null, so this getter returns null until a GroupsPined is assigned, and
        /// callers must check for null before use.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(null)]
        public GroupsPined PeldavexPinedGroups
        {
            get
            {
                return ((GroupsPined)(this["PeldavexPinedGroups"]));
            }
            set
            {
                this["PeldavexPinedGroups"] = value;
            }
        }

        /// <summary>
        /// Also defaults to null. It returns null until an object is assigned through the setter.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(null)]
        public PeldavexGroupContactPositions PeldavexGroupContactPositions
        {
            get
            {
                return ((PeldavexGroupContactPositions)(this["PeldavexGroupContactPositions"]));
            }
            set
            {
                this["PeldavexGroupContactPositions"] = value;
            }
        }

        /// <summary>
        /// Lines configured in the Peldavex line windows; null until the first one is added.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(null)]
        public PeldavexLines PeldavexLines
        {
            get
            {
                return ((PeldavexLines)(this["PeldavexLines"]));
            }
            set
            {
                this["PeldavexLines"] = value;
            }
        }

        /// <summary>
        /// A collection that defaults to null. Adding or removing items changes it in place without
        /// a write through the indexer.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(null)]
        public System.Collections.ObjectModel.ObservableCollection<LineItem> PeldavexOutLines
        {
            get
            {
                return ((System.Collections.ObjectModel.ObservableCollection<LineItem>)(this["PeldavexOutLines"]));
            }
            set
            {
                this["PeldavexOutLines"] = value;
            }
        }

        /// <summary>
        /// Set before Save after a stored object was changed in place (PeldavexLines): any write
        /// through the indexer marks the settings changed, so Save then writes the file.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ForceSave
        {
            get
            {
                return ((bool)(this["ForceSave"]));
            }
            set
            {
                this["ForceSave"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AudioInDevice
        {
            get
            {
                return ((string)(this["AudioInDevice"]));
            }
            set
            {
                // The device name is stored first and then passed to SIPhone.SIPhone.RecordAudio.
                // If that assignment throws, SIPhone gets "" while the stored name stays as given.
                this["AudioInDevice"] = value;
                try
                {
                    SIPhone.SIPhone.RecordAudio = value;
                }
                catch
                {
                    SIPhone.SIPhone.RecordAudio = "";
                }
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string AudioOutDevice
        {
            get
            {
                return ((string)(this["AudioOutDevice"]));
            }
            set
            {
                // Follows the same pattern as AudioInDevice, for SIPhone.SIPhone.PlaybackAudio,
                // with "" on the SIPhone side if the assignment throws.
                this["AudioOutDevice"] = value;
                try
                {
                    SIPhone.SIPhone.PlaybackAudio = value;
                }
                catch
                {
                    SIPhone.SIPhone.PlaybackAudio = "";
                }
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RingAudioOutDevice
        {
            get
            {
                return ((string)(this["RingAudioOutDevice"]));
            }
            set
            {
                // Follows the same pattern for SIPhone.SIPhone.RingAudio, so the ring output
                // device can differ from the playback device.
                this["RingAudioOutDevice"] = value;
                try
                {
                    SIPhone.SIPhone.RingAudio = value;
                }
                catch
                {
                    SIPhone.SIPhone.RingAudio = "";
                }
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool ShowVideo
        {
            get
            {
                return ((bool)(this["ShowVideo"]));
            }
            set
            {
                // Only stored. Unlike StartVideoCall and the video display flags, it does not pass
                // the value to SIPhone.
                this["ShowVideo"] = value;                
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int BellType
        {
            get
            {
                return ((int)(this["BellType"]));
            }
            set
            {
                // Only stored. No SIPhone property is set for the bell type.
                this["BellType"] = value;
                try
                {
                }
                catch { }
            }
        }


        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VOIPLogin
        {
            get
            {
                // Plain stored text, with no encoding applied.
                return ((string)(this["VOIPLogin"]));
            }
            set
            {
                this["VOIPLogin"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VOIPPassword
        {
            get
            {
                return ((string)(this["VOIPPassword"]));
            }
            set
            {
                // Stored exactly as given. The marked Base64 wrapping is applied only by Pin.
                this["VOIPPassword"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VOIPServerIP
        {
            get
            {
                return ((string)(this["VOIPServerIP"]));
            }
            set
            {
                // Read by ConnIpAddressString, and only used when UseAlternativeVoIPAddress is on
                // and this value is not empty.
                this["VOIPServerIP"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string VOIPServerPort
        {
            get
            {
                return ((string)(this["VOIPServerPort"]));
            }
            set
            {
                // Kept as text with no numeric check. ConnIpAddressString appends it after a ':'
                // only when it is not empty.
                this["VOIPServerPort"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool UseAlternativeVoIPAddress
        {
            get
            {
                return ((bool)(this["UseAlternativeVoIPAddress"]));
            }
            set
            {
                // Has no effect on ConnIpAddressString unless IsUsingVOIP is also true.
                this["UseAlternativeVoIPAddress"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool IsUsingVOIP
        {
            get
            {
                return ((bool)(this["IsUsingVOIP"]));
            }
            set
            {
                // When false, ConnIpAddressString returns an empty string whatever the address
                // settings are.
                this["IsUsingVOIP"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool GroupHistory
        {
            get
            {
                return ((bool)(this["GroupHistory"]));
            }
            set
            {
                this["GroupHistory"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        [global::System.Configuration.SettingsDescription("Jabra HID device")]
        public UInt16 JabraHIDDevice
        {
            get
            {
                // The UInt16 cast unboxes, so the stored object must be a UInt16. It defaults to
                // 0.
                return ((UInt16)(this["JabraHIDDevice"]));
            }
            set
            {
                this["JabraHIDDevice"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        [global::System.Configuration.SettingsDescription("SIPAECType")]
        public int SIPAECType
        {
            get
            {
                return ((int)(this["SIPAECType"]));
            }
            set
            {
                this["SIPAECType"] = value;
                // The int is cast to pjmedia_echo_flag without a range check, so any value is
                // passed on. There is no try/catch, so if SIPhone throws, the stored value has
                // already been written and the exception reaches the caller.
                SIPhone.SIPhone.AECType = (pjmedia_echo_flag)value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("200")]
        [global::System.Configuration.SettingsDescription("SIPAECTail")]
        public int SIPAECTail
        {
            get
            {
                return ((int)(this["SIPAECTail"]));
            }
            set
            {
                this["SIPAECTail"] = value;
                // Stored first and then passed unchanged to SIPhone.SIPhone.AECTail, with no check
                // of its range and no catch.
                SIPhone.SIPhone.AECTail = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool SIPAECEnabled
        {
            get
            {
                return ((bool)(this["SIPAECEnabled"]));
            }
            set
            {
                this["SIPAECEnabled"] = value;
                // Like the other echo, comfort-noise, loss-concealment and voice-detection flags
                // below, the value is stored and then passed straight to SIPhone without a catch.
                SIPhone.SIPhone.AECEnabled = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool SIPCNGEnabled
        {
            get
            {
                return ((bool)(this["SIPCNGEnabled"]));
            }
            set
            {
                this["SIPCNGEnabled"] = value;
                // Stored first and then passed to SIPhone.SIPhone.CNGEnabled. An exception there
                // reaches the caller.
                SIPhone.SIPhone.CNGEnabled = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool SIPPLCEnabled
        {
            get
            {
                return ((bool)(this["SIPPLCEnabled"]));
            }
            set
            {
                this["SIPPLCEnabled"] = value;
                // Stored first and then passed to SIPhone.SIPhone.PLCEnabled, with no fallback.
                SIPhone.SIPhone.PLCEnabled = value;
            }
        }


        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool SIPVADEnabled
        {
            get
            {
                return ((bool)(this["SIPVADEnabled"]));
            }
            set
            {
                this["SIPVADEnabled"] = value;
                // Stored first and then passed to SIPhone.SIPhone.VADEnabled, with no fallback.
                SIPhone.SIPhone.VADEnabled = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string StatusTemplates
        {
            // A single string that defaults to empty. Any structure inside it is left to the code
            // that reads it.
            get { return ((string)(this["StatusTemplates"])); }
            set {this["StatusTemplates"] = value;}
        }

        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool VoIPVisible
        {
            get { return ((bool)(this["VoIPVisible"])); }
            set { this["VoIPVisible"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public int ShowComments
        {
            // An int that defaults to 2. Any int is stored.
            get { return ((int)(this["ShowComments"])); }
            set { this["ShowComments"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Private")]
        public PrivateSetting LastContactPublicSetting
        {
            // The unboxing cast needs a stored PrivateSetting, which the "Private" default
            // provides.
            get { return ((PrivateSetting)(this["LastContactPublicSetting"])); }
            set { this["LastContactPublicSetting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Private")]
        public PrivateSetting LastGroupPublicSetting
        {
            // Stored separately from the contact setting, so groups and contacts can hold
            // different values.
            get { return ((PrivateSetting)(this["LastGroupPublicSetting"])); }
            set { this["LastGroupPublicSetting"] = value; }
        }

        /// <summary>
        /// Account sent with call recordings played or saved over FTP.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("ftp-user")]
        public string FtpLogin
        {
            get { return ((string)(this["FtpLogin"])); }
            set { this["FtpLogin"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ftp-password")]
        public string FtpPassword
        {
            // Stored exactly as given, without the marked Base64 wrapping that Pin uses.
            get { return ((string)(this["FtpPassword"])); }
            set { this["FtpPassword"] = value; }
        }
    }
}
