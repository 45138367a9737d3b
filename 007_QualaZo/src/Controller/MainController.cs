/*
 * Declares the main controller's contract: access to the main, crash and mail-progress windows,
 * shutdown, connection setup and message display. It also declares ServeMainController, which
 * accepts an IMainCtrlCmd whose VisitMainController takes the controller back.
 */
using QualaZo.Controller.MainControllerCommands;

using QualaZo.View.ViewApi;

using QualaZo.QualaZo_II.Mail;

namespace QualaZo.Controller
{
    internal interface IMainController : IMainControllerElement
    {
        IMainWindow GetMainWindow();

        /// <returns>True if could be terminated. False if something prevent proper shutdown of application</returns>
        bool Shutdown();

        void ShowMainWindow();

        void KillMainWindow();

        void EstablishConnection();

        ICrashWindow GetCrashWindow();

        IMailSenderObserver GetMailProgressWindow();

        void ShowMessage(string message);
    }

    internal interface IMainControllerElement
    {
        void ServeMainController(IMainCtrlCmd cmd);
    }
}
