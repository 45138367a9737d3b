namespace QualaZo.Controller
{
  /// <summary>
  /// Old entry over GUIFactory.GetGui(); nothing creates it. Not named Controller, which inside
  /// QualaZo.Controller would hide the namespace from every Controller.X name.
  /// </summary>
  internal class DefaultController
  {
    QualaZo.Controller.ViewController.DisplayController displayControler;
    public DefaultController()
    {
      // The same GUI instance is passed to both initialisers, so every controller works against
      // one view.
      View.ViewApi.IGUI iGui = QualaZo.View.ViewApi.GUIFactory.GetGui();
      InitPhoneCallControler(iGui);
      InitDisplayController(iGui);
    }

    private void InitPhoneCallControler(View.ViewApi.IGUI iGui)
    {}

    private void InitDisplayController(View.ViewApi.IGUI iGui)
    {
      // The display controller is bound to the phone-call display of the GUI built in the
      // constructor.
      displayControler = new ViewController.DisplayController(iGui.GetPhoneCallDisplay());
    }
  }
}
