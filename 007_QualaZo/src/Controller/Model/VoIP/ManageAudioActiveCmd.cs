namespace QualaZo.Controller.Model.VoIP
{
    /// <summary>
    /// Command setting audio active state of VoIP controller
    /// </summary>
    internal class ManageAudioActiveCmd : VoIPCmd
    {
        /// <summary>
        /// (Singleton) Returns/Sets audio active state
        /// </summary>
        internal bool AudioActive { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">Commands services</param>
        internal ManageAudioActiveCmd(IContentFacade cFacade)
            : base(cFacade)
        {
            
        }

        /// <inheritdoc cref="VoIPCmd"/>
        public override void VisitVoIPController(IVoIPController controller)
        {
            // Never sets done, so Execute on this command returns false even when the audio state
            // was applied.
            controller.SetAudioActive(this.AudioActive);
        }
    }
}
