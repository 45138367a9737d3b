using QualaZo.QualaZo_II;


namespace QualaZo.Model.ModelApi.Communication.Conference
{
    class ConferenceElemRemove : ConferenceElemBaseEventArgs
    {

        /// <summary>
        /// Id do contacto na conferencia
        /// </summary>
        public uint IdInConference { get; private set; }

        /// <summary>
        /// Estado do contacto na conferencia
        /// </summary>
        public ElementState State { get; private set; }



        /// <summary>
        /// Event data for a participant leaving a conference; confPosition becomes IdInConference,
        /// confNo goes to the base.
        /// </summary>
        internal ConferenceElemRemove(uint confNo, uint confPosition, ElementState state) : base(confNo)
        {
            IdInConference = confPosition;
            State = state;
        }
    }
}
