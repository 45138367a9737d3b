namespace QualaZo.Controller.Model.Conferences.Commands
{
    /// <summary>
    /// Factory for commands for conferences controller
    /// </summary>
    internal class ConfControllerCmdFactory
    {
        /// <summary>
        /// Shared by every command this factory creates; set once in the constructor and never null
        /// afterwards.
        /// </summary>
        private IConferencesControllerElement cFasade = null;

        /// <summary>
        /// A null facade is rejected at once, so every command built later receives a usable
        /// facade.
        /// </summary>
        public ConfControllerCmdFactory(IConferencesControllerElement cFasade)
        {
            if (cFasade != null)
            {
                this.cFasade = cFasade;
            }
            else
            {
                // No parameter name is passed, so the exception message does not name the
                // argument.
                throw new System.ArgumentNullException();
            }
        }
        /// <summary>
        /// Gets command of setting observer for model intityies for conferences managment
        /// </summary>
        /// <returns>Command</returns>
        internal AddConferencesObserverCmd GetAddConferencesObserverCmd()
        {
            // Each call returns a new command instance; commands are not reused between calls.
            return new AddConferencesObserverCmd(cFasade);
        }
        /// <summary>
        /// Gets command of delete observer for model intityies for conferences managment
        /// </summary>
        /// <returns>Command</returns>
        internal RemoveConferencesObserverCmd GetRemoveConferencesObserverCmd()
        {
            return new RemoveConferencesObserverCmd(cFasade);
        }
        /// <summary>
        /// Gets command of removing part
        /// </summary>
        /// <returns>Command</returns>
        internal RemovePartCmd GetRemovePartCmd()
        {
            return new RemovePartCmd(cFasade);
        }
        /// <summary>
        /// Gets command of adding part
        /// </summary>
        /// <returns>Command</returns>
        internal AddPartCmd GetAddPartCmd()
        {
            return new AddPartCmd(cFasade);
        }
        /// <summary>
        /// Gets command of setting acoustic
        /// </summary>
        /// <returns>Command</returns>
        internal SetAcousticCmd GetSetPartAcusticCmd()
        {
            // The method name says part acoustic, but the command built is SetAcousticCmd.
            return new SetAcousticCmd(cFasade);
        }
        /// <summary>
        /// Gets command of executing dial
        /// </summary>
        /// <returns>Command</returns>
        internal DialCmd GetDialCmd()
        {
            return new DialCmd(cFasade);
        }
        /// <summary>
        /// Gets command of creating conference
        /// </summary>
        /// <returns>Command</returns>
        internal CreateConferenceCmd GetCreateConferenceCmd()
        {
            return new CreateConferenceCmd(cFasade);
        }
    }
}
