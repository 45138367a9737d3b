namespace QualaZo.Controller.Model.DatabaseControllerCommands {
    using QualaZo.Controller.Commands;
    using QualaZo.Controller.Model.PhoneCTI;
    using QualaZo.Controller.ViewController;
  using QualaZo.Model.Logs;
  using QualaZo.Model.ModelApi.Communication;

  /// <summary>
  /// Base for history commands: keeps the database facade and a done flag that subclasses set in
  /// their visit method.
  /// </summary>
  internal abstract class BaseHistoryCmd : DatabaseCmd, IAbstractCommand
    {

        /// <summary>
        /// The facade - assigned in constructor
        /// </summary>
        protected IDatabaseControllerElement facade = null;

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns>True if execute is successfull</returns>
        public abstract bool Execute();

        /// <summary>
        /// Visitation function.
        /// </summary>
        /// <param name="controller">Ref to DatabaseController</param>
        public abstract void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller);

        protected bool done = false;

        /// <summary>
        /// The facade is not checked, so a null value is stored and fails only when it is used.
        /// </summary>
        internal BaseHistoryCmd(IDatabaseControllerElement cFacade) {
            facade = cFacade;
        }
    }
}
