/*
 * Bindable model of an XMPP account in a subscription list. Each setter stores its value and
 * raises PropertyChanged with the property's name, so a bound view can refresh.
 */
using System;
using System.ComponentModel;

namespace QualaZo.Controller.Model
{
    public class XMPPAccountForSubscribe : INotifyPropertyChanged
    {


        #region INotifyPropertyChanged Members
        public virtual event PropertyChangedEventHandler PropertyChanged;
        #endregion 

        /// <summary>
        /// Being nullable, this can hold no value as well as true or false, and it starts as null.
        /// </summary>
        public Nullable<bool> CanSubscribe
        {
            get { return canSubscribe; }
            // The event is raised on every set, even when the new value equals the old one.
            set
            {
                canSubscribe = value;
                RaisePropertyChanged("CanSubscribe");
            }
        }

        public Boolean Subscribe
        {
            get { return subscribe; }
            set
            {
                subscribe = value;
                RaisePropertyChanged("Subscribe");
            }
        }

        public String AccountName
        {
            get { return accountName; }
            set
            {
                accountName = value;
                RaisePropertyChanged("AccountName");
            }
        }

        public String SubscribeStatus
        {
            get { return subscribeStatus; }
            set
            {
                subscribeStatus = value;
                RaisePropertyChanged("SubscribeStatus");
            }
        }


        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps a subscriber removed on another thread, between
            // the check and the call, from leaving a null to invoke.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Attributes
        private Nullable<bool> canSubscribe;
        private String accountName;
        private String subscribeStatus;
        /// <summary>
        /// Subscribe starts false, while CanSubscribe and the string fields start as null.
        /// </summary>
        private Boolean subscribe = false;
        #endregion
    }
}
