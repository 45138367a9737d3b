namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf {
    using QualaZo.Controller.Commands;
  using QualaZo.Model.Logs;
  using QualaZo.Model.ModelApi.Communication.Ctip2;
  using QualaZo.QualaZo_II.Tools;
  using System;

  /// <summary>
  /// RemoveConfObserverCmd
  /// </summary>
  internal class RemoveConfObserverCmd : ICtip2Cmd, IAbstractCommand {
        #region fields

        private readonly ICtip2ControllerElement cFacade = null;
        private bool isDone = false;

        /// <summary>
        /// Handler for conference updates
        /// </summary>
        public EventHandler<DataEventArgs<IConference>> Handler;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RemoveConfObserverCmd"/> class.
        /// </summary>
        /// <param name="cFacade">The facade.</param>
        public RemoveConfObserverCmd(ICtip2ControllerElement cFacade) {
            if (cFacade != null) {
                this.cFacade = cFacade;
            }
            else {
                throw new ArgumentNullException();
            }
        }

        #endregion

        #region ICtip2CommandsCmd Members

        /// <summary>
        /// Visitations the function.
        /// </summary>
        /// <param name="controler">The Ctip2 controller.</param>
        public void VisitCtip2Controller(ICtip2Controller controler) {
            // With no handler set the visit does nothing and Execute returns false.
            if (Handler != null) {
                controler.OnConference -= Handler;
                isDone = true;
            }
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Execute() {
            // Reset on every run, so the result reflects only this dispatch and not an earlier
            // one.
            isDone = false;
            // A command passed here is non-null, so the controller takes the dispatch branch
            // rather than the timeout-frame branch.
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        #endregion
    }
}
