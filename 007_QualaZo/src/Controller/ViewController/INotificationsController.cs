/*
 * Notifications controller: AddMessage records text with an EMessageType, an NACode and an
 * EMsgSource, and Clear and ShowControlWnd act on them.
 */
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Controller.ViewController
{
    public enum EMessageType
    {
        Warrning,
        Error,
        Information
    }
    public enum EMsgSource
    {
        LOGGING,
        AUDIO
    }
    internal interface INotificationsController : INotificationsControllerElement
    {
        void AddMessage(string message, EMessageType type, NACode code, EMsgSource errorType);
        void Clear();
        void ShowControlWnd();
    }
}
