/*
 * Holds a server's version, type and serial number as text, readable through IServerInfo and
 * IServerInfoPart.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2 {

    #region Using Directives
    using ModelApi.Communication.Ctip2;
    using System;
    #endregion //Using Directives

    internal class ServerInfo : IServerInfo, IServerInfoPart {

        #region Private Members

        private String version;
        private String type;
        private String serialNumber;
        #endregion //Private Members

        #region Constructors
        /// <summary>
        /// The values are stored exactly as passed, including null; the setters are private, so
        /// only code in this class can change them later.
        /// </summary>
        public ServerInfo(String version, String type, String serialNumber) {

            Version = version;
            Type = type;
            SerialNumber = serialNumber;
        }
        #endregion //Constructors

        #region Public Properties

        public String Version {
            get { return this.version; }
            private set { this.version = value; }
        }

        public String Type {
            get { return this.type; }
            private set { this.type = value; }
        }

        public String SerialNumber {
            get { return this.serialNumber; }
            private set { this.serialNumber = value; }
        }
        #endregion //Public Properties

        #region Public Methods

        /// <summary>
        /// For the values "v", "t" and "s" this gives "v, t, s"; a null value prints as an empty
        /// string between the commas.
        /// </summary>
        public override string ToString() {
            return String.Format("{0}, {1}, {2}", Version, Type, SerialNumber);
        }

        #endregion //Public Methods
    }
}
