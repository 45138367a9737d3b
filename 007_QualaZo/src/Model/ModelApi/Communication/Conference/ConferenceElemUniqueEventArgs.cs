/*
 * Carries one conference element's data in event arguments: the conference number goes to the base
 * class, and the rest is stored here at construction.
 */
namespace QualaZo.Model.ModelApi.Communication.Conference
{
    internal class ConferenceElemUniqueEventArgs : ConferenceElemBaseEventArgs
    {
        public uint IdInConference { get; private set; }

        /// <summary>
        /// Unlike most properties here, this one can be reassigned by any holder after
        /// construction.
        /// </summary>
        public ElementAcoustics Acoustic { get; set; }

        public string SubscriberNo { get; private set; }

        public string Comment { get; private set; }

        //состояние элемента конференции
        public ElementState State { get; set; }

        public bool Forward { get; private set; }

        /// <summary>
        /// The confPosition argument becomes IdInConference; no argument is checked, so null
        /// strings pass through.
        /// </summary>
        internal ConferenceElemUniqueEventArgs(uint confNo, uint confPosition, ElementAcoustics acoustic, string subscriberNo, string comment, ElementState state, bool forward)
            : base(confNo)
        {
            Acoustic = acoustic;
            SubscriberNo = subscriberNo;
            Comment = comment;
            State = state;
            Forward = forward;
            IdInConference = confPosition;
        }
    }
}
