/*
 * Holds one phone number of a contact as a bindable, serializable object. Each setter stores its
 * value and raises PropertyChanged with the property's name, even when the value did not change.
 * Clone makes a shallow memberwise copy and clears the copy's subscribers, so listeners of the
 * original do not hear about changes to the copy. The event's backing field is skipped when the
 * object is serialized.
 */
using System;
using System.ComponentModel;

namespace SeldaRix.Data
{
    /// <summary>
    /// One number of a contact. Every setter raises PropertyChanged, which Contact.Add passes on
    /// as a change of the contact.
    /// </summary>
    [Serializable]
    public class Phone : INotifyPropertyChanged, ICloneable
    {
        private int? id;
        private string number;
        private bool clir;
        private bool isDefault;
        private string comment;
        private string cmtType;
        private bool mobilePhone;
        private string serviceId;

        public int? Id { get { return id; } set { id = value; RaisePropertyChanged("Id"); } }
        public string Number { get { return number; } set { number = value; RaisePropertyChanged("Number"); } }
        public bool CLIR { get { return clir; } set { clir = value; RaisePropertyChanged("CLIR"); } }
        public bool Default { get { return isDefault; } set { isDefault = value; RaisePropertyChanged("Default"); } }
        public string Comment { get { return comment; } set { comment = value; RaisePropertyChanged("Comment"); } }
        public string CmtType { get { return cmtType; } set { cmtType = value; RaisePropertyChanged("CmtType"); } }
        public bool MobilePhone { get { return mobilePhone; } set { mobilePhone = value; RaisePropertyChanged("MobilePhone"); } }
        public string ServiceId { get { return serviceId; } set { serviceId = value; RaisePropertyChanged("ServiceId"); } }

        /// <summary>
        /// A copy with the same values (and type) and no subscribers.
        /// </summary>
        public object Clone()
        {
            Phone copy = (Phone)this.MemberwiseClone();
            // Without this line the copy would share the original's handler list, and setting a
            // property on the copy would notify the original's listeners.
            copy.PropertyChanged = null;
            return copy;
        }

        /// <summary>
        /// The field: target puts NonSerialized on the event's generated delegate field, so
        /// serializing a phone does not also try to serialize its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate into a local before the null check means a handler removed
            // between the check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Adds no members. Cloning a MobilePhone still returns a MobilePhone, because MemberwiseClone
    /// keeps the runtime type.
    /// </summary>
    [Serializable]
    public class MobilePhone : Phone
    {
    }
}
