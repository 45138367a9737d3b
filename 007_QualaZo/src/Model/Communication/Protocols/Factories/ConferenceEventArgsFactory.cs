/*
 * Builds the conference event-args object that matches a conference kind, passing the same
 * conference number, extension, comment, state and role to each subclass constructor.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Conference;
using QualaZo.Model.ModelApi.Communication.Telephone;

namespace QualaZo.Model.Communication.Protocols.Factories
{
    class ConferenceEventArgsFactory
    {
        internal enum Type { Private, Group, Room };

        internal ConferenceEventArgs MakeEvent(Type type, uint confNo, String extNo, String comment, ConferenceState state, ConferenceRole role)
        {
            ConferenceEventArgs returned = null;
            switch (type)
            {
                case Type.Group: returned = new ConferenceGroupEventArgs(confNo, extNo, comment, state, role); break;
                case Type.Private: returned = new ConferencePrivateEventArgs(confNo, extNo, comment, state, role); break;
                case Type.Room: returned = new ConferenceRoomEventArgs(confNo, extNo, comment, state, role); break;
            }
            // An enum value outside the three named cases matches no branch, so callers get null
            // back.
            return returned;
        }
    }
}
