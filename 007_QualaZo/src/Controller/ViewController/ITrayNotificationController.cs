using SeldaRix.Data;

namespace QualaZo.Controller.ViewController
{
    /// <summary>
    /// Tray notifications (SMS and chat receiver).
    /// </summary>
    internal interface ITrayNotificationController : ITrayNotificationControllerElement, IUIController
    {
        void UpdateAppUser(AppUser appUser);
    }
}
