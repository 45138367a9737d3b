/*
 * Command that reads the user's number from the properties controller. Execute hands it to the
 * facade, which calls back VisitPropertiesController to store the number and set the done flag, so
 * callers read UserNumber after Execute returns true.
 */
namespace QualaZo.Controller.Model.PropertiesControllerCommands {
  using System;
  using QualaZo.Controller.Commands;

  internal class GetUserNumberCmd : IPropertiesCmd, IAbstractCommand {
    private IContentFacade cFacade = null;
    private bool isDone = false;
    private string number;

    public GetUserNumberCmd(IContentFacade cFacade) {
      if (cFacade != null) {
        this.cFacade = cFacade;
      }
      else {
        throw new ArgumentNullException();
      }
    }

    public string UserNumber {
      get => number;
      private set => number = value;
    }

    public void VisitPropertiesController(IPropertiesController controller) {
      UserNumber = controller.GetUserNumber();
      isDone = true;
    }

    public bool Execute() {
      cFacade.ServePropertiesController(this);
      return isDone;
    }
  }
} // end of namespace QualaZo.Controller.Model.PropertiesControllerCommands
