using System;
using System.Xml.Serialization;


namespace QualaZo.QUALAVIK.Control
{
    /// <summary>
    /// Opis urządzenia USR modelu 1wszego - IPElement i WatcherPanel
    /// </summary>
    public class USRv1
    {
        #region Variables
        private Service _Service;
        private string _IPAddress;
        private string _Port;
        #endregion

        #region Constructor
        /// <summary>
        /// Parameterless form for XmlSerializer; every property starts empty rather than null.
        /// </summary>
        public USRv1()
        {
            this.Port = "";
            this.Service = Service.NONE;
            this.IPAddress = "";
        }

        public USRv1(Service srcvType, string sIPAndPort)
        {
            this.Service = srcvType;
            this.IPAddressAndPort = sIPAndPort;
        }

        #endregion

        #region Properties
        public Service Service { get => _Service; set => _Service = value; }

        [XmlIgnore]
        public string IPAddressAndPort
        {
            set
            {
                // Only the first two parts are kept: "host:80" gives IPAddress "host" and Port
                // "80", and "a:b:c" drops "c". Input without ':' leaves Port empty.
                string[] values = value.Split(':');
                IPAddress = values[0];
                Port = values.Length > 1 ? values[1] : "";
            }
        }

        /// <summary>
        /// Excluded from XML, so Service is the only property of this class that gets serialized.
        /// </summary>
        [XmlIgnore]
        public string IPAddress { get => _IPAddress; private set => _IPAddress = value; }
        [XmlIgnore]
        public string Port { get => _Port; private set => _Port = value; }

        #endregion

        #region Methods
        public override string ToString()
        {
            return IPAddress;
        }
        #endregion
    }
}
