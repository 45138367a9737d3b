/*
 * Opens the per-user roaming configuration of the running executable once, when the object is
 * built, and hands out its "database" and "pbx" sections as typed section objects. Update writes
 * that same configuration back to disk. The local database element checks its login and password
 * against length and character rules. Its Path getter turns an empty or directory-only value into
 * a default file name and makes relative paths absolute.
 */
using log4net;
using System;
using System.Configuration;
using System.IO;

namespace QualaZo.Controller.AppSettings
{
    class AppConfiguration
    {
        Configuration _config = null;

        internal AppConfiguration()
        {
            // PerUserRoaming reads and writes the user's roaming copy of the configuration rather
            // than the application's own config file, so saved changes apply per user.
            _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
        }

        internal void Update()
        {
            // ConfigurationSaveMode.Modified writes only the properties that changed since
            // loading.
            _config.Save(ConfigurationSaveMode.Modified);
        }

        internal CfgDatabase GetDatabase()
        {
            // The "as" cast returns null when the section is absent or has another type, so
            // callers must check for null.
            return _config.GetSection("database") as CfgDatabase;

        }


        internal CfgCtip GetPbx()
        {
            return _config.GetSection("pbx") as CfgCtip;

        }
    }

    /// <summary>
    /// Localdatabase Configuration Element
    /// </summary>
    public class CfgLocalDatabase : ConfigurationElement
    {
        /// <summary>
        /// This file name is used whenever the stored path names no file.
        /// </summary>
        private static readonly string DBNAME = @"contact.dbf";

        #region LOGIN,PASSWORD,PATH

        /// <summary> Get/set the LOGIN of LocalDatabase</summary>
        [ConfigurationProperty("login", DefaultValue = "user", IsRequired = true)]
        [StringValidator(InvalidCharacters = @"~`!@#$%^&*()|\{}[]';:.,></?""", MinLength = 1, MaxLength = 16)]
        public string Login
        {
            get {return (String)base["login"];}
            set {base["login"] = value;}
        }


        /// <summary> Get/set the PASSWORD of LocalDatabase</summary>
        [ConfigurationProperty("password", DefaultValue = "pass", IsRequired = true)]
        [StringValidator(InvalidCharacters = @"~`!@#$%^&*()|\{}[]';:.,></?""", MinLength = 4, MaxLength = 16)]
        public string Password
        {
            get {return (String)base["password"];}
            set {base["password"] = value;}
        }


        /// <summary> Get/set the PATH of LocalDatabase</summary>
        [ConfigurationProperty("path")]
        public string Path
        {
            get 
            { 
                var path = (String)base["path"];
                // Examples: "", "." or "C:\data\" all become "contact.dbf", because GetFileName
                // returns an empty string for a value ending in a separator.
                if (System.IO.Path.GetFileName(path) == String.Empty || path == ".") 
                {
                    path = DBNAME;
                }
                // A relative value such as "db\x.dbf" is prefixed with the data directory by plain
                // string concatenation, while a rooted path is returned unchanged.
                if (!System.IO.Path.IsPathRooted(path))
                    path = DefaultSettings.GetDataDir() + path;
                return path;
            }
            set { base["path"] = value; }
        }

        [ConfigurationProperty("historypath")]
        public string HistoryPath
        {
            get
            {
                var path = "history.dat";
                if (!System.IO.Path.IsPathRooted(path))
                    path = DefaultSettings.GetDataDir() + path;
                return path;
            }
            set { base["historypath"] = value; }
        }
        #endregion
    }

   
}
