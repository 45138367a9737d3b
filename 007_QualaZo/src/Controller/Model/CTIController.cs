#region

using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Conferences;
using QualaZo.Controller.Model.Conferences.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.CTIControllerCommands;
using QualaZo.Controller.Model.BookSearchControllerCommands;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Controller.ViewController;
using QualaZo.Main;
using QualaZo.Model.Actions;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using log4net;

#endregion

namespace QualaZo.Controller.Model {
  /// <summary>
  /// CTIController
  /// </summary>
  internal class CTIController : ICTIController, ICTIControllerElement, IServicesControllerElement, ICtip2ControllerElement, IDisposable {
    #region ICTIController Members

    /// <summary>
    /// Raised with a null sender on every assignment of CTIP2Connected, even when the value does
    /// not change, so handlers may see repeated false or true values.
    /// </summary>
    public static event EventHandler<DataEventArgs<bool>> OnConnectedChange;

    /// <summary>
    /// Shared by all instances because the backing field is static; the constructor resets it to
    /// false and raises the event.
    /// </summary>
    public static bool CTIP2Connected {
      get => ctip2Connected;
      set {
        ctip2Connected = value;
        OnConnectedChange?.Invoke(null, new DataEventArgs<bool>(value));
      }
    }

    public void ServeServicesController(IServicesCmd command) {
      servicesController.ServeServicesController(command);
    }

    #endregion

    #region fields

    private static bool ctip2Connected;

    /// <summary>
    /// Used to create commands used by IController
    /// </summary>
    private readonly CommandFactory commandFactory;

    private ICtip2ControllerTimeout ctip2Controller = null;
    private IServicesController servicesController = null;
    private IConferencesController conferencesController = null;
    private IBookSearchController bookSearchController = null;
    private ICtip2CommandsController ctip2CommandsController = null;

    #endregion

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="CTIController"/> class.
    /// </summary>
    /// <param name="commandFactory">isn't null</param>
    public CTIController(CommandFactory commandFactory) {
      // The factory must be set before the Init methods run, since each one builds its
      // sub-controller from it and stores a command factory back on it.
      if (commandFactory != null) {
        this.commandFactory = commandFactory;
        // Must run before any other step, because it creates ctip2Controller, which SetIP, Login,
        // Dispose and the error path dereference without a null check.
        InitCtip2Controller();
        InitServicesController();
        InitConferencesController();
        InitBookSearchController();
        // Set last, so listeners are told the link is down only after every sub-controller exists.
        CTIP2Connected = false;
      } else {
        throw new ArgumentNullException();
      }
    }

    #endregion

    #region ICTIControllerElement Members

    /// <summary>
    /// Set IP address for connection.
    /// </summary>
    /// <param name="ip"></param>
    public void SetIP(string ip) {
      ctip2Controller.SetIP(ip);
    }

    /// <summary>
    /// Tell controller to login to host;
    /// controller have to be in disconnected state!
    /// </summary>
    /// <param name="login"></param>
    /// <param name="pin"></param>
    public void Login(string login, string pin) {
      ctip2Controller.Login(login, pin);
    }

    /// <summary>
    /// Return true if is logged in
    /// </summary>
    public bool IsLogedIn => ctip2Controller.IsLogedIn;


    /// <summary>
    /// Does nothing; ending the session goes through TryToDisconnect instead.
    /// </summary>
    public void Logout() { }


    /// <summary>
    /// If controller is in any state expect disconnect state then
    /// try to disconnect, if it will success will go to disconnect state.
    /// </summary>
    public void TryToDisconnect() {
      // Pending command state is cleared before the disconnect is requested.
      ctip2CommandsController.Reset();
      ctip2Controller.TryToDisconnect();
    }

    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose() {
      ctip2Controller.Dispose();
    }

    #endregion

    #region ICTIControllerElement Members



    /// <summary>
    /// On log - communication with Ctip1 server
    /// </summary>
    public event EventHandler<DataEventArgs<ILogItem>> OnLogCtipEvent {
      // Ctip1 events keep no subscribers, so adding a handler here has no effect and it is never
      // called.
      add {
      }
      remove {
      }
    }

    /// <summary>
    /// On error state - communication with Ctip1 server
    /// </summary>
    public event EventHandler<DataEventArgs<IError>> OnErrorStateCtipEvent {
      add {
      }
      remove {
      }
    }

    /// <summary>
    ///On connection open - communication with Ctip1 server
    /// </summary>
    public event EventHandler<DataEventArgs<ConnectionOpened>>
      OnConnectionOpenedCtipEvent {
      add {
      }
      remove {
      }
    }

    /// <summary>
    ///On connection closed -  communication with Ctip1 server
    /// </summary>
    public event EventHandler<DataEventArgs<ConnectionClosed>>
      OnConnectionClosedCtipEvent {
      add {
      }
      remove {
      }
    }

    /// <summary>
    /// On log - communication with Ctip2 server
    /// </summary>
    public event EventHandler<DataEventArgs<ILogItem>> OnLogCtip2Event;

    /// <summary>
    /// On error state - communication with Ctip2 server
    /// </summary>
    public event EventHandler<DataEventArgs<IError>> OnErrorStateCtip2Event;

    /// <summary>
    ///On connection open - communication with Ctip2 server
    /// </summary>
    public event EventHandler<DataEventArgs<ConnectionOpened>>
      OnConnectionOpenedCtip2Event;

    /// <summary>
    ///On connection closed -  communication with Ctip2 server
    /// </summary>
    public event EventHandler<DataEventArgs<ConnectionClosed>>
      OnConnectionClosedCtip2Event;

    #endregion

    /// <summary>
    /// Serves the ctip2 controller.
    /// </summary>
    public void ServeCtip2Controller(ICtip2Cmd command) {
      // A null command is a request to set the watchdog flag and send the first timeout frame, not
      // a missing command.
      if (command != null) {
        ctip2Controller.ServeCtip2Controller(command);
      } else
      {
        App.WdEnabled = App.WdEnabledSET;
        ctip2Controller.SendFirstTimeOutFrame();
      }
    }

    /// <summary>
    /// Servers the CTI controller.
    /// </summary>
    /// <param name="command">The command.</param>
    public void ServeCTIController(ICtiCmd command) {
      command.VisitCtiController(this);
    }

    #region Private Members

    /// <summary>
    /// Initializes the ctip2 controller.
    /// </summary>
    private void InitCtip2Controller() {
      // The guard keeps a second call from subscribing the handlers twice; the commands controller
      // and its factory below are still rebuilt on every call.
      if (ctip2Controller == null) {
        ctip2Controller = new Ctip2Controller(commandFactory);

        ctip2Controller.OnLogEvent +=
          ctip2Controller_OnLogEvent;
        ctip2Controller.OnErrorStateEvent +=
          ctip2Controller_OnErrorStateEvent;
        ctip2Controller.OnConnectionOpenedStateEvent +=
          ctip2Controller_OnConnectionOpenedStateEvent;
        ctip2Controller.OnConnectionClosedStateEvent +=
          ctip2Controller_OnConnectionClosedStateEvent;
        ctip2Controller.OnContactSyncEnded +=
          ctip2Controller_OnContactSyncEnded;
      }

      ctip2CommandsController = new Ctip2CommandsController(new CIdGenerator());
      commandFactory.Ctip2ControllerCommandsFactory =
        new Ctip2ControllerCommandsFactory(
          ctip2Controller, ctip2CommandsController);
    }

    public event EventHandler OnContactSyncEnded;

    private void ctip2Controller_OnContactSyncEnded(object sender, EventArgs e) {
      OnContactSyncEnded?.Invoke(sender, e);
    }

    /// <summary>
    /// Null when the commands controller has not been created yet.
    /// </summary>
    public ushort? FreeCid {
      get {
        ushort? r = null;
        if (ctip2CommandsController != null) {
          r = ctip2CommandsController.FreeCid;
        }

        return r;
      }
    }

    /// <summary>
    /// Only negative results are reported; the code is appended to the translated failure text.
    /// </summary>
    private void ctip2Controller_OnLoginResult(object sender, DataEventArgs<ICmdResult> e) {
      if (e.Data is ICmdNegativeResult) {
        DoOnError(new DataEventArgs<IError>(new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error(
                                              Galrolia.Localization.I18N._("Login failure, reason: ") +
                                              ((ICmdNegativeResult) e.Data).Code.ToString())));
      }
    }

    private void ctip2Controller_OnConnectionClosedStateEvent(
      object sender, DataEventArgs<ConnectionClosed> e) {
      // Cleared before the event is forwarded, so handlers already read CTIP2Connected as false.
      CTIP2Connected = false;

      OnConnectionClosedCtip2Event?.Invoke(sender, e);
    }

    private void ctip2Controller_OnLogEvent(object sender,
                                            DataEventArgs<ILogItem> e) {
      OnLogCtip2Event?.Invoke(sender, e);
    }

    private void ctip2Controller_OnConnectionOpenedStateEvent(
      object sender, DataEventArgs<ConnectionOpened> e) {
      OnConnectionOpenedCtip2Event?.Invoke(sender, e);

      // The opened event is always forwarded, but the link counts as connected only when the
      // protocol version check passes; a mismatch leaves CTIP2Connected false.
      if ((ctip2Controller as Ctip2Controller).IsProtocolVersionCorrect()) {
        CTIP2Connected = true;
        // On a good open, command state left over from an earlier session is cleared.
        ctip2CommandsController.Reset();
      }
    }

    private void ctip2Controller_OnErrorStateEvent(object sender,
                                                   DataEventArgs<IError> e) {
      
      // Only socket, login and watchdog timeout errors tear the link down; other errors are just
      // forwarded to listeners.
      if (e.Data is QualaZo.Model.Connections.TCPIP.Error.SocketError ||
          e.Data is QualaZo.Model.Communication.Protocols.Telephone.Error.LoginError || // blad logowania
          e.Data is QualaZo.Model.Communication.Protocols.Ctip2.Error.WatchdogTimeoutError) {
        // DoOnError runs while CTIP2Connected is still true, so it asks the controller to
        // disconnect; setting the flag first would skip that step.
        DoOnError(e);
        // The flag is cleared here regardless of whether the disconnect succeeded.
        CTIP2Connected = false;
      }

      OnErrorStateCtip2Event?.Invoke(sender, e);
    }

    /// <summary>
    /// Initializes the ws controller.
    /// </summary>
    private void InitServicesController() {
      servicesController = new ServicesController(commandFactory);
      servicesController.OnErrorStateEvent +=
        servicesController_OnErrorStateEvent;
    }

    /// <summary>
    /// Servicees the controller_ on error state event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="QualaZo.QualaZo_II.Tools.DataEventArgs{IError}"/> instance containing the event data.</param>
    private void servicesController_OnErrorStateEvent(object sender,
                                                      DataEventArgs<IError>
                                                        e) {
      // Service errors go through the same path, so they also drop a live ctip2 link.
      DoOnError(e);
    }

    private void InitBookSearchController() {
      bookSearchController = new BookSearchController(commandFactory);
      commandFactory.BookSearchCmdFactory =
        new BookSearchCmdFactory(bookSearchController);
    }

    /// <summary>
    /// Initializes the Conferences controller.
    /// </summary>
    private void InitConferencesController() {
      conferencesController = new ConferencesController(commandFactory);

      commandFactory.ConfControllerCmdFactory =
        new ConfControllerCmdFactory(conferencesController);
    }

    /// <summary>
    /// Does the on error.
    /// </summary>
    /// <param name="e">The <see cref="QualaZo.QualaZo_II.Tools.DataEventArgs{IError}"/> instance containing the event data.</param>
    private void DoOnError(DataEventArgs<IError> e) {
      // A disconnect is requested only when the link is marked connected, avoiding a redundant
      // disconnect.
      if (CTIP2Connected) {

        ctip2Controller.TryToDisconnect();
      }

      // The error text always comes from the error object's ToString and is reported as a logging
      // message.
      ErrorCmd errorCmd = commandFactory.GetErrorCmd();
      errorCmd.Message = e.Data.ToString();
      errorCmd.MessageSource = EMsgSource.LOGGING;
      errorCmd.Execute();
    }

    #endregion
  }
}
