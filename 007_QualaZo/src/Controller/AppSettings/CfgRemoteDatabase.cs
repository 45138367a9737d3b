/*
 * Maps a configuration element's login, password, path and machine attributes to typed string
 * properties, reading and writing each one through the ConfigurationElement indexer by its
 * attribute name. The validators on the attributes are applied by the System.Configuration
 * framework.
 */
using System;
using System.Configuration;

namespace QualaZo.Controller.AppSettings
{
    public class CfgRemoteDatabase : ConfigurationElement
    {
        /// <summary>
        /// Login must be 1 to 16 characters long and may contain none of the listed punctuation
        /// characters; a missing attribute falls back to "user".
        /// </summary>
        [ConfigurationProperty("login", DefaultValue = "user", IsRequired = true)]
        [StringValidator(MinLength = 1, MaxLength = 16, InvalidCharacters = "~`!@#$%^&*()|\\{}[]';:.,></?\"")]
        public string Login
        {
            get
            {
                return (string)this["login"];
            }
            set
            {
                this["login"] = value;
            }
        }        

        /// <summary>
        /// Password bans the same characters as Login but needs at least 4 characters.
        /// </summary>
        [ConfigurationProperty("password", DefaultValue = "pass", IsRequired = true)]
        [StringValidator(MinLength = 4, MaxLength = 16, InvalidCharacters = "~`!@#$%^&*()|\\{}[]';:.,></?\"")]
        public string Password
        {
            get
            {
                return (string)this["password"];
            }
            set
            {
                this["password"] = value;
            }
        }

        /// <summary>
        /// Path carries no validator, unlike the other attributes.
        /// </summary>
        [ConfigurationProperty("path", DefaultValue = ".", IsRequired = true)]
        public string Path
        {
            get
            {
                String path = (string)this["path"];

                return path;
            }
            set
            {
                this["path"] = value;
            }
        }

        /// <summary>
        /// Machine only needs to be non-empty.
        /// </summary>
        [ConfigurationProperty("machine", DefaultValue = "localhost", IsRequired = true)]
        [StringValidator(MinLength = 1)]
        public string Machine
        {
            get
            {
                return (string)this["machine"];
            }
            set
            {
                this["machine"] = value;
            }
        }
    }
}
