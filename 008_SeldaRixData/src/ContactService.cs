using System;

namespace SeldaRix.Data
{
    /// <summary>
    /// A PBX service shown as a button among the contacts (a Contact in a services group).
    /// IsOn is the state the PBX reports; IsConfigurable shows the settings of the service.
    /// </summary>
    [Serializable]
    public class ContactService : Contact
    {
        private bool isOn;
        private bool isConfigurable;

        public bool IsOn { get { return isOn; } set { isOn = value; RaisePropertyChanged("IsOn"); } }
        public bool IsConfigurable { get { return isConfigurable; } set { isConfigurable = value; RaisePropertyChanged("IsConfigurable"); } }
    }

    /// <summary>
    /// A service that acts on a call (transfer, park, hold...).
    /// </summary>
    [Serializable]
    public class ContactCallOrder : ContactService { }

    [Serializable]
    public class ContactTransfer : ContactCallOrder { }

    [Serializable]
    public class ContactReject : ContactCallOrder { }

    [Serializable]
    public class ContactRetrieve : ContactCallOrder { }

    [Serializable]
    public class ContactPark : ContactCallOrder { }

    [Serializable]
    public class ContactHold : ContactCallOrder { }

    [Serializable]
    public class ContactMCID : ContactCallOrder { }

    [Serializable]
    public class ContactStopRinging : ContactCallOrder { }

    [Serializable]
    public class ContactIgnore : ContactCallOrder { }

    [Serializable]
    public class ContactRecord : ContactCallOrder
    {
        public string RecordingState { get; set; }
    }

    [Serializable]
    public class ContactDnd : ContactService { }

    [Serializable]
    public class ContactAcc : ContactService
    {
        public string Pass { get; set; }
    }

    [Serializable]
    public class ContactLock : ContactService
    {
        public string Pass { get; set; }
    }

    /// <summary>
    /// Call forwarding of each kind.
    /// </summary>
    [Serializable]
    public class ContactFwdService : ContactService { }

    [Serializable]
    public class ContactFwd : ContactFwdService
    {
        public int RingCount { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The forwarding type's name; hides Contact.Type.
        /// </summary>
        public new string Type { get; set; }
        public bool ShowConfOnActiv { get; set; }
    }

    [Serializable]
    public class ContactFwdAll : ContactFwdService { }

    [Serializable]
    public class ContactFwdNoAnswer : ContactFwdService
    {
        public int RingTime { get; set; }
    }

    [Serializable]
    public class ContactFwdOnBusy : ContactFwdService { }

    /// <summary>
    /// The user's own forwarding settings as the PBX last reported them (AppUser.Fwd...).
    /// </summary>
    [Serializable]
    public class UserFwd
    {
        public bool IsOn { get; set; }
        public string Number { get; set; }
        public uint? RingCount { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
    }

    [Serializable]
    public class UserFwdAll
    {
        public bool IsOn { get; set; }
        public string Number { get; set; }
    }

    [Serializable]
    public class UserFwdNoAnswer
    {
        public bool IsOn { get; set; }
        public string Number { get; set; }
        public uint? RingTime { get; set; }
    }

    [Serializable]
    public class UserFwdOnBusy
    {
        public bool IsOn { get; set; }
        public string Number { get; set; }
    }
}
