/*
 * Forwarded tab controller with only a visibility switch.
 */
namespace QualaZo.Controller.ViewController
{
    internal interface IForwardedTabController : IUIController
    {
        void SetVisibility(bool isVisible);
    }
}
