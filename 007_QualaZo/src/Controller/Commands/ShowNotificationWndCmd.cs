/*
 * Command that hands itself to the facade, which is expected to call back
 * VisitNotificationsController with the notifications controller. That visit shows the control
 * window and sets done, and Execute returns that flag.
 */
namespace QualaZo.Controller.Commands {
  using QualaZo.Controller.Model;
  using QualaZo.Controller.ViewController;
  using QualaZo.Controller.ViewController.PhoneCTI;
  using QualaZo.View.ViewApi;

  internal class ShowNotificationWndCmd : BaseCmd {
    private IGUIDialog dia;

    public ShowNotificationWndCmd(IContentFacade fcd, IGUIDialog guiDialog)
      : base(fcd) {
      IGUIDialog = guiDialog;
    }

    protected IGUIDialog IGUIDialog {
      get => dia;
      set => dia = value;
    }

    public override bool Execute() {
      facade.ServeNotificationsController(this);
      return done;
    }

    public override void VisitNotificationsController(INotificationsController controller) {
      controller.ShowControlWnd();
      done = true;
    }
  }
} // end of namespace QualaZo.Controller.Commands
