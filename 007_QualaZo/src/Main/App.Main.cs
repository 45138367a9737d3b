using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using QualaZo.Controller;
using QualaZo.Controller.AppSettings;
using QualaZo.Properties;
using QualaZo.QualaZo_II.General;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Mail;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GuiDefault.Logs;
using QualaZo.View.ViewApi;

namespace QualaZo.Main
{
    /// <summary>
    /// The start: command line, one instance per user, settings, log, language, crash window, then
    /// the application controller.
    /// </summary>
    internal partial class App
    {
        /// <summary>
        /// Name of the single-instance mutex and of the pipe a second start hands its link through.
        /// </summary>
        private const string INSTANCE_NAME = "Galrolia.QualaZo";

        [STAThread]
        static void Main(string[] args)
        {
            ReadArguments(args);

            bool firstInstance;
            mutex = new Mutex(true, INSTANCE_NAME, out firstInstance);
            if (!firstInstance)
            {
                // The running client gets them as Ctip2Controller replays the ones of its own
                // start after login: "<parameter> <value>".
                HandOver(CALLTO_PARAM, CALLTO_NUMBER);
                HandOver(XMPP_PARAM, WRITETOXMPP_CONTACT);
                HandOver(SLICANIM_PARAM, WRITETOPHONECTI_CONTACT);
                return;
            }
            NamedPipesCommunication.InitServer(INSTANCE_NAME);

            RootConfigPath = DefaultSettings.GetDataDir();
            Directory.CreateDirectory(RootConfigPath);
            GalroliaSettings.Default.SetConfigPath(RootConfigPath);
            GalroliaSettings.Default.Load();
            CLogger.Configure();

            AppLanguage language;
            if (!StoreLanguage.HasForcedLang(out language))
            {
                StoreLanguage.GetLanguage(out language);
            }
            StoreLanguage.StartLocale(language);

            // The kill path ends the application itself (Application.Current.Shutdown()).
            App app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            PhoneCTIAppController appController = new PhoneCTIAppController();
            // WPF made the splash, created first, the main window; the views look for the CTI window.
            app.MainWindow = appController.GetMainWindow().GetWindow();

            ICrashWindow crashWindow = appController.GetCrashWindow();
            crashWindow.OnSendEmailRequest += (sender, e) => SendReport(crashWindow, e.Data, appController);
            // The exception stays unhandled: once the window is closed the process ends.
            app.DispatcherUnhandledException += (sender, e) =>
            {
                CLogger.WriteLog(ELogLevel.FATAL, e.Exception.ToString());
                crashWindow.ShowWindow(true, e.Exception, false);
            };

            appController.EstablishConnection();
            app.Run();
        }

        /// <summary>
        /// Links come as FWSettings registers them ("--callto" or "--tel", then the callto:/tel:
        /// link; "--slicanim", then the slicanim: link); a browser passes an xmpp: link alone. The
        /// login and the switches take AppArgsParser's "/name=value" form; "-l=" is StoreLanguage's.
        /// </summary>
        private static void ReadArguments(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == CALLTO_PARAM || args[i] == "--tel")
                {
                    // "callto:123", "callto://123" and "tel:+48123" give the number.
                    CALLTO_NUMBER = args[i + 1].Substring(args[i + 1].IndexOf(':') + 1).TrimStart('/');
                }
                else if (args[i] == SLICANIM_PARAM)
                {
                    WRITETOPHONECTI_CONTACT = args[i + 1];
                }
            }
            WRITETOXMPP_CONTACT = Value(args, XMPP_PARAM);

            LOGIN_ID = Value(args, "/id=");
            LOGIN_IP = Value(args, "/ip=");
            LOGIN_PIN = Value(args, "/pin=");

            int number;
            if (int.TryParse(Value(args, "/bruteforce="), out number))
            {
                BRUTEFORCE_NUMBER = number;
            }
            UPDATE_DISABLED = AppArgsParser.Contains(args, "/update=off");
            LINES_ENABLED = AppArgsParser.Contains(args, "/lines=on");
            DBSAVE_OFF = AppArgsParser.Contains(args, "/dbsave=off");
            DUMP_ENABLED = AppArgsParser.Contains(args, "/dump=on");
            SOFTWARE_RENDERING_ENABLED = AppArgsParser.Contains(args, "/render=software");
            WdEnabledSET = WdEnabled = !AppArgsParser.Contains(args, "/wd=off");
        }

        /// <summary>
        /// The rest of the first argument starting with prefix, or null.
        /// </summary>
        private static string Value(string[] args, string prefix)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(prefix, StringComparison.Ordinal));
            return arg == null ? null : arg.Substring(prefix.Length);
        }

        private static void HandOver(string parameter, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                NamedPipesCommunication.SendMessageToServer(INSTANCE_NAME, parameter + " " + value);
            }
        }

        /// <summary>
        /// The crash window's "send": the user's note and the error, with the application and
        /// CTIP2 logs attached.
        /// </summary>
        private static void SendReport(ICrashWindow crashWindow, bool isReport, PhoneCTIAppController appController)
        {
            string subject = (isReport ? "Error report from " : "Crash report from ") + Environment.MachineName;
            string body = crashWindow.Message + Environment.NewLine + Environment.NewLine + crashWindow.ErrorMessageText;
            List<string> logs = new List<string> { RootConfigPath + CLogger.LogFileName, RootConfigPath + FormLogMonitor.LogFileName };
            new MailGenerator(crashWindow.OptionalEmail).Perform(subject, body, appController.GetMailProgressWindow(), logs);
        }
    }
}
