using System.Threading;
using System.Windows;

namespace QualaZo.Main
{
    /// <summary>
    /// The client's WPF application. These static members hold what the start read from the
    /// command line and what the parts share for the whole run; Main and the start are in App.Main.cs.
    /// </summary>
    internal partial class App : Application
    {
        /// <summary>CTIP2 version of this client: a server must have the same major version...</summary>
        public const string CTIP_PROTOCOL_VERSION = "3.2";
        /// <summary>...and at least this version.</summary>
        public const string CTIP_MIN_PROTOCOL_VERSION = "3.0";

        /// <summary>First words of a parameter handed on through NamedPipesCommunication. XMPP's
        /// is the link's own scheme: PhoneCTIContactsController opens a chat for text starting "xmpp:".</summary>
        public const string CALLTO_PARAM = "--callto";
        public const string XMPP_PARAM = "xmpp:";
        public const string SLICANIM_PARAM = "--slicanim";

        /// <summary>Settings and log folder, ending with a backslash.</summary>
        public static string RootConfigPath;

        /// <summary>Number, contact or JID given on the command line, replayed after login.</summary>
        public static string CALLTO_NUMBER;
        public static string WRITETOXMPP_CONTACT;
        public static string WRITETOPHONECTI_CONTACT;

        /// <summary>Login given on the command line; used instead of the saved one when all three are set.</summary>
        public static string LOGIN_ID;
        public static string LOGIN_IP;
        public static string LOGIN_PIN;

        public static bool UPDATE_DISABLED;
        public static bool LINES_ENABLED;
        public static bool DBSAVE_OFF;
        public static bool DUMP_ENABLED;
        public static bool SOFTWARE_RENDERING_ENABLED;
        /// <summary>Repeat count of the full book sync, when set.</summary>
        public static int? BRUTEFORCE_NUMBER;
        /// <summary>0: v4 contact state icons, 1: v3.</summary>
        public static int TypeOfIcons;

        /// <summary>Keep-alive (WDTest/WDOk) in use; WdEnabledSET is the value each connection starts with.</summary>
        public static bool WdEnabled = true;
        public static bool WdEnabledSET = true;

        public static bool IsConnectionEncrypted { get; set; }

        /// <summary>Held while this instance runs; a second instance hands its parameters over instead.</summary>
        private static Mutex mutex;

        public static void ReleaseMutex()
        {
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex = null;
            }
        }
    }
}
