/*
 * Conference record: id, comment, PBX id, number, and current and removed contact lists; State and
 * Role are the only settable members.
 */
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication.Conference;

namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    public interface IConference
    {
        ConferenceID ID { get;}
        string Comment{ get;}
        List<IConferenceElement> Contacts { get;}
        List<IConferenceElement> RemovedContacts { get;}
        uint PBXId { get; }
        string Number { get; }
        ConferenceState State { get; set; }
        ConferenceRole Role { get; set; }
        string ToString();
    }
}
