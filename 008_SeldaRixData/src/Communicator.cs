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

    public enum CommunicatorType
    {
        Phone,
        IM,
        XMPP,
        XMPP_JID,
        eXMPP,
        eSMS,
        AppUser,
        Ctip1,
        CtipIM,
        Sipaxx,
        Telephone
    }
}
