/*
 * Conference participant that is also an IContact, adding a read-only key and local flag, settable
 * position, acoustics, identify and state, and Clone returning object.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Conference;

namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    public interface IConferenceElement : IContact
    {
        UInt32 UniqueKey { get; }
        UInt32 Position { get; set; }
        ElementAcoustics Acoustic { get; set; }
        ElementIdentify Identify { get; set; }
        ElementState State { get; set; }
        object Clone();
        bool IsLocal { get; }
    }
}
