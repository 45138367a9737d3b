/*
 * Command that starts a new book search and then runs a follow-up find command. Execute hands the
 * command to the facade, which calls back VisitBookSearchController. That visit starts the search
 * when Criteria is set and marks the step done, and only then is FindCmd executed, its result
 * becoming the overall result.
 */
namespace QualaZo.Controller.Model.BookSearchControllerCommands {
    using System;
    using QualaZo.Controller.Commands;
    using QualaZo.Controller.ViewController;
    using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;
    using QualaZo.Controller.ViewController.Common;

  internal class FindInBookCmd : IBookSearchControllerCmd, IAbstractCommand {
        #region fields

        private IBookSearchControllerElement facade = null;
    private BookSearchCriteria criteria;
    private bool isDone = false;
    private FindSubCmd findCmd;

    #endregion

    #region constructor

    /// <summary>
    /// Initializes a new instance of
    /// the <see cref="FindInBookCmd"/> class.
    /// </summary>
    /// <param name="facade">The facade.</param>
    public FindInBookCmd(IBookSearchControllerElement facade) {
            // A null facade is rejected at construction, so Execute can call it without a check.
            if (facade != null) {
                this.facade = facade;
            }
            else {
                throw new ArgumentNullException();
            }
        }

    #endregion

    #region Public methods

    public BookSearchCriteria Criteria {
      get => criteria;
      set => criteria = value;
    }

    public FindSubCmd FindCmd {
      get => findCmd;
      set => findCmd = value;
    }

    /// <summary>
    /// Visitations the function.
    /// </summary>
    /// <param name="controller">The
    /// controller.</param>
    public void VisitBookSearchController
      (IBookSearchController controller) {
      if (Criteria != null) {
        controller.NewSearch(Criteria);
        isDone = true;
      }
    }

    /// <summary>
    /// Executes this instance.
    /// </summary>
    /// <returns></returns>
    public bool Execute() {
      facade.ServeBookSearchController(this);

      // Both steps are required: with Criteria set but FindCmd null, the search has already
      // started yet Execute returns false.
      if (isDone && FindCmd != null) {
        isDone = FindCmd.Execute();
      }
      else {
        isDone = false;
      }

      return isDone;
    }

    #endregion
  }
}
