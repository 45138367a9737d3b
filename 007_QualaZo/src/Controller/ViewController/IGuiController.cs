/*
 * Main GUI controller that serves both app and main UI commands and switches multi, contacts, full
 * screen, mouse and touch display.
 */
namespace QualaZo.Controller.ViewController
{
    internal interface IGuiController : IUIController, IGuiControllerElement, IMainUIControllerElement
    {
        void MultiVisibility(bool isVislible);
        void ContactsVisibility(bool isVislible);
        void SetFullScreen(bool? FullScreenOn);
        void SetMouse(bool? touchMode);
        void ApplyTouchMode();
    }
}
