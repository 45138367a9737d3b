using System;

namespace SeldaRix.Data
{
    /// <summary>
    /// A way to reach a contact (extension, IM or XMPP address...). Contact.NotifyCommunicatorsChanged
    /// tells listeners about edits.
    /// </summary>
    [Serializable]
    public class Communicator
    {
        public string Name { get; set; }
        public CommunicatorType Typ { get; set; }
        public bool CanSeeStatus { get; set; }
        public bool IsOnline { get; set; }
    }

    /// <summary>
    /// XMPP, XMPP_JID, eXMPP and CtipIM are other names of IM, a contact's outer XMPP address;
    /// Ctip1 is another name of Phone, a contact's extension;
    /// the other names keep the numbers the saved contacts file holds.
    /// </summary>
    public enum CommunicatorType
    {
        Phone,
        IM,
        XMPP = IM,
        XMPP_JID = IM,
        eXMPP = IM,
        eSMS = 5,
        AppUser,
        Ctip1 = Phone,
        CtipIM = IM,
        Sipaxx = 9,
        Telephone
    }
}
