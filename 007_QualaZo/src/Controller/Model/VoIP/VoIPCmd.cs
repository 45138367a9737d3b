namespace QualaZo.Controller.Model.VoIP
{
    /// <summary>
    /// Class for managment commands for VoIP controller
    /// </summary>
    internal abstract class VoIPCmd : IVoIPCmd
    {
        /// <summary>
        /// The facade must be non-null: Execute calls it without a check.
        /// </summary>
        private IContentFacade facade;
        /// <summary>
        /// Subclasses set this during the visit; it stays false unless they do.
        /// </summary>
        protected bool done;
        /// <summary>
        /// Executes command
        /// </summary>
        /// <returns>True if command success</returns>
        internal bool Execute()
        {
            // The facade hands the VoIP controller back to VisitVoIPController; the result is read
            // only after that call returns.
            facade.ServeVoIPController(this);
            return done;
        }

        /// <summary>
        /// Visits VoIP Controller
        /// </summary>
        public abstract void VisitVoIPController(IVoIPController controller);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">Command services</param>
        internal VoIPCmd(IContentFacade cFacade)
        {
            done = false;
            facade = cFacade;
        }
    }
}
