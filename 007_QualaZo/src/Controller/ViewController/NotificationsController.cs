/*
 * Forwards notification work to a notifications window. Commands reach it through
 * ServeNotificationsController, which hands this controller back to the command so that the
 * command chooses which method to call. AddMessage puts the text for the code on its own line
 * after the message before passing it on. ShowControlWnd and Clear call the window directly, so
 * they need a non-null window.
 */
using System;
using System.Windows;

using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II;
using Galrolia.Localization;
using System.Windows.Threading;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.Model.ModelApi;
using QualaZo.Model;
using Newtonsoft.Json;
using System.Windows.Controls;
using QualaZo.Properties;
using SeldaRix.Data;
using QualaZo.View.ViewApi;

namespace QualaZo.Controller.ViewController
{
    class NotificationsController : INotificationsController, INotificationsControllerElement
    {

        private INotificationsWindow notificationsWindow = null;
        private CommandFactory commandFactory = null;

        public NotificationsController(INotificationsWindow notificationsWindow,
            CommandFactory commandFactory)
        {
            this.notificationsWindow = notificationsWindow;
            this.commandFactory = commandFactory;
        }

        /// <param name="command">Command to be executed</param>
        public void ServeNotificationsController(BaseCmd command)
        {
            // Double dispatch: the command's VisitNotificationsController decides what to do with
            // this controller.
            command.VisitNotificationsController(this);
        }

        public void AddMessage(string message, EMessageType type, NACode code, EMsgSource errorType)
        {
            string fullMessage = message;
            // A null or empty code text leaves the message as it is. Otherwise "Call failed" with
            // code text "T" becomes "Call failed\nT".
            string codeMsg = GetHumanNA(code);
            if (codeMsg != null && !codeMsg.Equals(string.Empty))
            {
                fullMessage = fullMessage + "\n" + codeMsg;
            }
            // When there is no window, the message is dropped.
            if (notificationsWindow != null)
            {
                notificationsWindow.AddMessage(fullMessage, type, errorType);
            }
        }

        public void ShowControlWnd()
        {
            notificationsWindow.ShowWindow(true);
        }

        public void Clear()
        {
            notificationsWindow.Clear();
        }

        private String GetHumanNA(NACode code)
        {
            return HumanNA.Get(code);
        }
    }
}
