namespace QualaZo.Controller.Model.VoIP {
    using QualaZo.Controller.Commands;

    /// <summary>
    /// GetDevicesCmd
    /// </summary>
    internal class GetDevicesCmd : VoIPCmd {

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GetDevicesCmd"/> class.
        /// </summary>
        /// <param name="cFacade">The facade.</param>
        internal GetDevicesCmd(IContentFacade cFacade)
            : base(cFacade) {
        }

        #endregion

        #region IVoipCommand Members

        /// <summary>
        /// Visitations the function.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public override void VisitVoIPController(IVoIPController controller) {
            // Only marks the command done; it reads nothing from the controller.
            done = true;
        }
        #endregion
    }
}
