using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SeldaRix.Data
{
    /// <summary>
    /// One XMPP (Jabber) account of the user, kept in the client's settings. State and StateType
    /// are the live connection state and are not saved.
    /// </summary>
    [Serializable]
    public class XMPPAccount : INotifyPropertyChanged, ICloneable
    {
        private string userName;
        private string server;
        private string state;
        private XMPPState stateType;

        public int? Id { get; set; }
        public string UserName { get { return userName; } set { userName = value; RaisePropertyChanged("UserName"); } }
        public string Server { get { return server; } set { server = value; RaisePropertyChanged("Server"); } }
        public int Port { get; set; }
        public string Password { get; set; }
        public string Login { get { return DisplayInfo; } }
        /// <summary>
        /// The account as shown to the user: UserName@Server.
        /// </summary>
        public string DisplayInfo { get { return UserName + "@" + Server; } }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        [XmlIgnore]
        public string State { get { return state; } set { state = value; RaisePropertyChanged("State"); } }
        [XmlIgnore]
        public XMPPState StateType { get { return stateType; } set { stateType = value; RaisePropertyChanged("StateType"); } }

        /// <summary>
        /// A copy with the same values and no subscribers.
        /// </summary>
        public object Clone()
        {
            XMPPAccount copy = (XMPPAccount)this.MemberwiseClone();
            copy.PropertyChanged = null;
            return copy;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The user's XMPP accounts as one settings value.
    /// </summary>
    [Serializable]
    public class XMPPAccounts
    {
        public List<XMPPAccount> Accounts = new List<XMPPAccount>();
    }

    /// <summary>
    /// A known kind of XMPP server offered when an account is edited.
    /// </summary>
    public class XMPPAccountsType
    {
        public int id { get; set; }
        public string name { get; set; }
        public string server { get; set; }
        public int? port { get; set; }
        public bool expandAdvancedSettings { get; set; }
    }

    /// <summary>
    /// Connected and Online are other names of CONNECTED.
    /// </summary>
    public enum XMPPState
    {
        NONE,
        CONNECTED,
        DISCONNECTED,
        ERROR,
        Connected = CONNECTED,
        Online = CONNECTED
    }
}
