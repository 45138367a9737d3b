/*
 * Conference controller contract. Participant changes, acoustic settings and dialing return
 * nothing and report through the passed EventHandler, which receives an ICmdResult.
 * CreateConference takes no handler. New and removed conferences arrive on two events.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Conferences
{
    interface IConferencesController : IConferencesControllerElement
    {
        /// <summary>
        /// AddPart, RemovePart, SetPartAcustic and the first Dial overload act on one participant
        /// of the given conference, and each reports through its own resultHandler.
        /// </summary>
        void AddPart(IConference conf, IConferencePart part, EventHandler<DataEventArgs<ICmdResult>> resultHandler);
        void RemovePart(IConference conf, IConferencePart part, EventHandler<DataEventArgs<ICmdResult>> resultHandler);
        void SetPartAcustic(IConference conf, IConferencePart part, ECPAcoustic acustic, EventHandler<DataEventArgs<ICmdResult>> resultHandler);
        void Dial(IConference conf, IConferencePart part, EventHandler<DataEventArgs<ICmdResult>> resultHandler);
        /// <summary>
        /// This overload has no participant argument, so it targets the conference as a whole.
        /// </summary>
        void Dial(IConference conf, EventHandler<DataEventArgs<ICmdResult>> resultHandler);
        /// <summary>
        /// CreateConference takes no result handler, so its only feedback is the OnNewConference
        /// event.
        /// </summary>
        void CreateConference(IConference conf);

        event EventHandler<DataEventArgs<IConference>> OnNewConference;
        event EventHandler<DataEventArgs<IConference>> OnConferenceRemoved;
    }
}
