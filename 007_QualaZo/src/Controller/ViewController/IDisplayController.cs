/*
 * Display controller: events through IController, AppCommand through its element; AssignData takes
 * the same IDisplayData that IPhoneStateChange.PutOnDisplay carries.
 */
using QualaZo.Controller.Events;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface IDisplayController : IController, IDisplayControllerElement, IUIController
    {
        bool IsDisplayReady();
        void AssignData(IDisplayData data);
    }
}
