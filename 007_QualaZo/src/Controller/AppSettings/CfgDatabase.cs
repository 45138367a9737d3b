/*
 * Reads the database section of the application configuration: a required mode, Local by default,
 * plus nested local and remote settings elements, each kept in the base ConfigurationSection
 * property bag under its attribute name.
 */
using System.Configuration;
namespace QualaZo.Controller.AppSettings
{
    public class CfgDatabase : ConfigurationSection
    {
        [ConfigurationProperty("mode", IsRequired = true, DefaultValue = DatabaseMode.Local)]
        public DatabaseMode Mode
        { 
            get {return (DatabaseMode)base["mode"];}
            set {base["mode"] = value;} 
        }

        [ConfigurationProperty("localSettings", IsRequired = true)]
        public CfgLocalDatabase LocalSettings 
        { 
            get {return (CfgLocalDatabase)base["localSettings"];}
            set { base["localSettings"] = value; }
        }

         /// <summary>
         /// Unlike the local settings, the remote settings element may be left out of the
         /// configuration.
         /// </summary>
         [ConfigurationProperty("remoteSettings", IsRequired = false)]
        public CfgRemoteDatabase RemoteSettings
        { 
            get {return (CfgRemoteDatabase)base["remoteSettings"];}
            set { base["remoteSettings"] = value; }
        }
    }
}
