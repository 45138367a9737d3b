/*
 * Holds one client's number, comment, alias, protocol id, terminal type and subscriber state. Only
 * the PhoneType and State setters raise PropertyChanged, so listeners see changes to those two but
 * not to the auto-properties.
 */
using System.ComponentModel;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Controller.Model
{
    class ClientInfo : IClientInfo, INotifyPropertyChanged
    {
        #region IClientInfo implementation

        #region Properties

        private ETerminalType? phoneType = null;

        public string Number { get; set; }

        public string Comment { get; set; }

        public string Alias { get; set; }

        public IProtocolObjectId Id { get; set; }

        public ETerminalType? PhoneType
        {
            get { return phoneType; }
            set
            {
                phoneType = value;
                // Raised on every assignment, even when the new value equals the old one.
                RisePropertyChanged("PhoneType");
            }
        }

        private ESubscriberState? state = null;

        public ESubscriberState? State
        {
            get { return state; }
            set
            {
                state = value;
                RisePropertyChanged("State");
            }
        }

        #endregion

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Backing delegate for the explicit event accessors below, so RisePropertyChanged can
        /// invoke it directly.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        private void RisePropertyChanged(string property)
        {
            // The delegate is null while no handler is subscribed.
            if (PropertyChangedEvent != null)
            {
                PropertyChangedEvent(this, new PropertyChangedEventArgs(property));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { PropertyChangedEvent += value; }
            remove { PropertyChangedEvent -= value; }
        }

        #endregion
    }
}
