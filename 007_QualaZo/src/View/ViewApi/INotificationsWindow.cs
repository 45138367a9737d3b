/*
 * Declares the notifications window: AddMessage adds a text tagged with an EMessageType and an
 * EMsgSource, and Clear removes the messages.
 */
using System;
using QualaZo.Controller.ViewController;

namespace QualaZo.View.ViewApi
{
    public interface INotificationsWindow : IWindow
    {
        void AddMessage (String message, EMessageType type, EMsgSource errorType);
        void Clear();
    }
}
