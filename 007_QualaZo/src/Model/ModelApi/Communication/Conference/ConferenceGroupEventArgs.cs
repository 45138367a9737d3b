/*
 * Conference event arguments that add nothing to ConferenceEventArgs.
 */
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Telephone;

namespace QualaZo.Model.ModelApi.Communication.Conference
{
    class ConferenceGroupEventArgs : ConferenceEventArgs
    {
        #region Constructors

        /// <summary>
        /// Conference number, extension, comment, state and role go to the base unchanged.
        /// </summary>
        public ConferenceGroupEventArgs(uint confNo, string extNo, string comment, ConferenceState state, ConferenceRole role)
            : base(confNo, extNo, comment, state, role)
        {
        }

                #endregion

    
    }
}
