using System;
using global::log4net;
using global::log4net.Appender;
using global::log4net.Config;
using global::log4net.Layout;
using global::log4net.Util;

namespace QualaZo.QualaZo_II.log4net
{
    /// <summary>
    /// The application log: a log4net rolling file named LogFileName in the settings folder
    /// (App.RootConfigPath, through SpecialFolderPattenrConverter). Configure runs again when the
    /// settings folder changes after login, and the log then moves to the new folder.
    /// </summary>
    public static class CLogger
    {
        public const string LogFileName = "QualaZo.log";

        private static readonly ILog log = LogManager.GetLogger(typeof(CLogger));

        public static void Configure()
        {
            PatternString file = new PatternString("%specialfolder" + LogFileName);
            file.AddConverter("specialfolder", typeof(SpecialFolderPattenrConverter));
            file.ActivateOptions();

            PatternLayout layout = new PatternLayout("%date [%thread] %-5level %message%newline");
            layout.ActivateOptions();
            RollingFileAppender appender = new RollingFileAppender
            {
                File = file.Format(),
                AppendToFile = true,
                MaxSizeRollBackups = 5,
                MaximumFileSize = "2MB",
                LockingModel = new FileAppender.MinimalLock(),
                Layout = layout
            };
            appender.ActivateOptions();

            LogManager.ResetConfiguration();
            BasicConfigurator.Configure(appender);
        }

        public static void WriteLog(ELogLevel level, string message)
        {
            switch (level)
            {
                case ELogLevel.DEBUG: log.Debug(message); break;
                case ELogLevel.INFO: log.Info(message); break;
                case ELogLevel.WARN: log.Warn(message); break;
                case ELogLevel.ERROR: log.Error(message); break;
                case ELogLevel.FATAL: log.Fatal(message); break;
            }
        }
    }
}
