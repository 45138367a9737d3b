/*
 * A command that registers an ISubsStateObserver on a Ctip2 controller. The caller first sets
 * AltSubsStateObserver. Execute then hands the command to the content facade, and
 * VisitCtip2Controller adds the observer and sets bDone, which Execute returns.
 */
using QualaZo.Model.ModelApi;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
  internal class AddSubsStateObserverCmd : ICtip2Cmd, QualaZo.Controller.Commands.IAbstractCommand
  {
    private ISubsStateObserver altSubsStateObserver;
    private IContentFacade cFacade = null;
    private bool bDone = false;

    public AddSubsStateObserverCmd(IContentFacade cFacade)
    {
      // A null facade is rejected here, so Execute can call it without its own check.
      if (cFacade == null)
        throw new ArgumentNullException();
      this.cFacade = cFacade;
      this.AltSubsStateObserver = (ISubsStateObserver) null;
    }

    public void VisitCtip2Controller(ICtip2Controller controler)
    {
      controler.AddSubsStateObserver(this.AltSubsStateObserver);
      this.bDone = true;
    }

    public bool Execute()
    {
      // With no observer set, the facade is not called and Execute returns false, unless an
      // earlier visit already set bDone, which is never cleared.
      if (this.AltSubsStateObserver != null)
        this.cFacade.ServeCtip2Controller((ICtip2Cmd) this);
      return this.bDone;
    }

    public ISubsStateObserver AltSubsStateObserver
    {
      get
      {
        return this.altSubsStateObserver;
      }
      set
      {
        this.altSubsStateObserver = value;
      }
    }
  }
}
